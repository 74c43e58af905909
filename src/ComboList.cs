/*
 * Holds Inspector-edited combos, each a named list of action entries; the Unity lifecycle methods
 * are empty, so the component carries data only.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboList : MonoBehaviour {

    [System.Serializable]

    public class ComboData
    {
        public string Name;

        public List<ActionList.ActionData> mList = new List<ActionList.ActionData>();
    }

    public List<ComboData> mComboList = new List<ComboData>();
	
    void OnDestroy () {
    }
	
	void Start () {
	}
	
	void Update () {
	}
}
