/*
 * Holds per-object animation options: a default animator controller, a default bone object, a flag
 * and the name of the next animation. It has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionCtrl : MonoBehaviour {

	private RuntimeAnimatorController mDefaultAnimatorController;
	/// <summary>
	/// Plain get and set over the private field, so it does not appear as a serialized inspector
	/// field.
	/// </summary>
	public RuntimeAnimatorController DefaultAnimatorController { get { return mDefaultAnimatorController; } set { mDefaultAnimatorController = value; } }
	private List<RuntimeAnimatorController> mSkillAnimatorControllerList = new List<RuntimeAnimatorController>();

	public GameObject boneDefault = null;

	public bool bPearentAnmChange = false;
	public string nextAnimName = null;
}
