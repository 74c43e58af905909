/*
 * Static tables and enums numbering the drama camera players and basic animations. GetPlayerLength
 * returns the boss table size for the QUEST_BOSS number and the drama table size for any other
 * number.
 */
using UnityEngine;
using System.Collections.Generic;


public class DramaCameraDefine {

	public static string[] DramaList = {
		"NONE"      ,                         
	};
	
	public static string[] BossList = {
		"NONE"      ,
	};
	
	public enum ePLAYER{
		WINNER=0,
		SKILL1,
		SKILL2,
		ULTIMATESPELL,
		ENTRY,
		QUEST_BOSS,
	};
	
	public enum eBASICANMNO{
		WIN = 0,
		ENTRY = 1,
	};

	public static int GetPlayerLength(int no)
	{
		int retNum = 0;
		
		if(no == (int)ePLAYER.QUEST_BOSS){
			retNum = BossList.Length;
		}else{	
			retNum = DramaList.Length;
		}

		return retNum;
	}
	
	public static int GetDramaNo(int type)
	{
		// Identity mapping: the type value is used directly as the drama number.
		return type;
	}
	
	public static int GetBossNo(int type)
	{
		for(int j=0;j<BossList.Length;j++){
		}
		
		return -1;
	}
	
	public class demoCameraLinker{
		private string Name;
		private int AnmNo;
	}
	
	public List<demoCameraLinker> getDemoCameraLinker( int No )
	{
		return null;
	}

}
