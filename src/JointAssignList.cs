/*
 * Builds a list of slash-joined paths for the child named Y and every transform beneath it, in
 * depth-first order with each parent before its children. It runs from the inspector context menu
 * on mList.
 */
using UnityEngine;
using System.Collections.Generic;

public class JointAssignList : MonoBehaviour {
	[ContextMenuItem("SearchJoint","SearchJoint")]
	public List<string> mList = new List<string>();

	private void SearchJoint()
	{
		mList.Clear();
		// A plain name finds only a direct child; without one the list stays empty.
		Transform centerTrans = this.gameObject.transform.Find("Y");
		if (centerTrans != null)
		{
			checkChild(centerTrans, string.Empty);
		}
	}

	private void checkChild(Transform joint,string path)
	{
		string str = string.Empty;
		// The root entry is just its name, and its descendants get paths such as
		// Y/child/grandchild.
		if (path.Equals(string.Empty))
		{
			str = joint.name;
		}
		else
		{
			str = path + "/" + joint.name;
		}

		mList.Add(str);

		for (int i = 0; i < joint.childCount; i++)
		{
			Transform child = joint.GetChild(i);
			checkChild(child, str);
		}
	}
}
