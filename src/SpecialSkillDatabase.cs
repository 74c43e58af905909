/*
 * Component listing special skills, each with a name, a type from eSSTYPE where NONE is -1, and a
 * list of float values.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialSkillDatabase : MonoBehaviour {
	public enum eSSTYPE{
		NONE = -1,

		ATKCHAIN = 0,
		BLOWUP,
	}

	[System.Serializable]
	public class SpecialSkillData{

		public string mSSName;

		public eSSTYPE mSSType;
		public List<float> mSSValue = new List<float>();
	}

	public List<SpecialSkillData> mSSkillList = new List<SpecialSkillData>();
}
