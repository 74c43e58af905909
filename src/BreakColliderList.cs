/*
 * Disables every collider in mList when Break is called, leaving their GameObjects untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakColliderList : UnityEngine.MonoBehaviour
{
	public List<UnityEngine.Collider> mList=new List<UnityEngine.Collider>();

	public void Break()
	{
		for (int i=0; i < mList.Count; i++)
		{
			mList[i].enabled=false;
		}
	}
}
