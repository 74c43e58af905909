/*
 * Serializable holder that exposes an inspector-assigned GameObject as a read-only property.
 */
using UnityEngine;
using System;


[Serializable]
public class ECC_Prefab
{
    [SerializeField]
    private GameObject _gameObject;
    public GameObject gameObject
    {
        get { return _gameObject; }
    }
}
