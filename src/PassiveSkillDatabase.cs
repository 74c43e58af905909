/*
 * Component storing passive skills as data: each entry has a name, a list of conditions with a
 * float list beside it, and a list of actions with a float list beside it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillDatabase : MonoBehaviour {
	public enum ePSACTION{
		ATKUP = 0,
		LIFERECOVER,
		SPRATEUP,

		ATKINVALID,
		MOVESPDUP,
		ATKSPDUP,
		DMGCUT,
		BUFFINVALID,

		ELEMENTUP,
	}
	public enum ePSCONDITION{
		OVER_LIFE = 0,
		LESS_LIFE,
		INTERVAL_TIME,
		PROB_ATKHIT,
		PROB_ATKRECEIVE,
		PROB_ATKCHECK,
	}
	public enum ePSCALC{
		ADD = 0,
		MULTI,
	}

	[System.Serializable]
	public class PassiveSkillData{

		public string mPSName;
		public List<ePSCONDITION> mPSConditions = new List<ePSCONDITION>();
		public List<float> mPSCsValue = new List<float>();

		public List<ePSACTION> mPSActions = new List<ePSACTION>();
		public List<float> mPSAsValue = new List<float>();
	}

	public List<PassiveSkillData> mPSkillList = new List<PassiveSkillData>();
}
