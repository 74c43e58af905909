/*
 * Holds a list of bool switches next to the SoftdipList names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoftdipData : MonoBehaviour
{
	public List<bool>	DipList;

	public enum SoftdipList{
		LOG_EXCEPTION_ON,
		AI_OFF,
		GUARD_OFF,
		LIFE_INFINITY,
		SKILL_INFINITY,
		TIME_INFINITY,
		ATTACK_X10,
		DIP_007,
		DIP_008,
		DIP_009,
		DIP_010,
		DIP_011,
		DIP_012,
		DIP_013,
		DIP_014,
		DIP_015,
		DIP_016,
		DIP_017,
		DIP_018,
		DIP_019,
		/// <summary>
		/// SOFTDIP_NUM equals 20, the number of members declared before it.
		/// </summary>
		SOFTDIP_NUM,
	}
}
