/*
 * Gathers the DynamicBone components found on one transform and turns them all on or off together
 * by setting their weight to 1 or 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicBoneCtrl : MonoBehaviour {

	public List<DynamicBone> mDBoneList = new List<DynamicBone>();
	public bool mbEnable = true;

	public void SerachDynamicBones(Transform trans)
	{
		mDBoneList.Clear();

		// GetComponents reads only this transform, not its children.
		DynamicBone[] dboneList = trans.GetComponents<DynamicBone>();
		for (int i = 0; i < dboneList.Length; i++)
		{
			mDBoneList.Add(dboneList[i]);
		}
	}

	public void SetEnableDynamicBones(bool enable)
	{
		// mbEnable starts true, so calling with true before any disable does nothing.
		if (mbEnable == enable)
		{
			return;
		}
		for (int i = 0; i < mDBoneList.Count; i++)
		{
			mDBoneList[i].SetWeight(enable ? 1.0f : 0.0f);
		}
		mbEnable = enable;
	}
}
