/*
 * Holds a single path string set in the Inspector; nothing here reads it.
 */
using UnityEngine;

public class LoadAnimations : MonoBehaviour
{
    public string mPath;
}
