/*
 * Holds the current game mode in one static field shared by all callers. The multi and quest
 * checks each accept two of the four modes, and the online and host checks return false whatever
 * the mode is.
 */
using UnityEngine;

public class GameInformation
{
	public static GameInformation.eGameMode GameMode = eGameMode.SingleBattle;

	public static bool isMultiMode()
	{
		if ( GameMode == eGameMode.MultiBattle
			|| GameMode == eGameMode.MultiQuest ) {
			return true;
		}
		return false;
	}

	public static bool isQuestMode()
	{
		if ( GameMode == eGameMode.SingleQuest
			|| GameMode == eGameMode.MultiQuest ) {
			return true;
		}
		return false;
	}

	public static bool isOnlinePlay()
	{
		return false;
	}

	public static bool isOnline()
	{
		return false;
	}

	public static bool isHost()
	{
		return false;
	}

	//ゲームモード
	public enum eGameMode
	{
		SingleBattle = 0,     //シングルバトル
		MultiBattle   = 1,    //マルチバトル
		SingleQuest    = 2,    //シングルクエスト
		MultiQuest    = 3,    //マルチクエスト
	};
}
