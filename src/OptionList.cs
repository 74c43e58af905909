/*
 * Component whose Inspector-editable list describes options by name, joint, local transform and a
 * display flag; the transform defaults to zero position, identity rotation and unit scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionList : MonoBehaviour {

	[System.Serializable]
	public class OptionInfo{
		public string optionName;
		public ChrDefine.eJoint joint    =   ChrDefine.eJoint.J_NULL;
		public Vector3 localPos     =   new Vector3( 0.0f, 0.0f, 0.0f );
		public Quaternion localRotate=  new Quaternion( 0.0f, 0.0f, 0.0f, 1.0f );
		public Vector3 localScale   =   new Vector3( 1.0f, 1.0f, 1.0f );
		public bool disp;
	}
	public List<OptionInfo>     mOptionInfo;


}
