/*
 * Component holding a public list of ActionList.ActionData entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class SPAtkList : MonoBehaviour {
    public List<ActionList.ActionData> mList = new List< ActionList.ActionData >();



	void Start () {
	
	}
	
	void Update () {
	
	}
}
