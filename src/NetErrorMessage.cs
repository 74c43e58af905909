/*
 * Turns an eCode into a display message by using the code's integer value as an index into
 * ErrorMsg, so entry order must follow the enum order starting from CommunicateError at 0.
 */
using UnityEngine;

/// <summary>
/// ネットワークエラーメッセージ.
/// </summary>
public class NetErrorMessage
{
	public enum eCode
	{
		None					= -1,
		CommunicateError		,//通信エラー.
		DisConnectedHostInRoom	,//ルーム内　ホスト通信切断（→トップ）.
		DisConnectedHostInGame	,//対戦中　ホスト通信切断（→トップ）.
		DisConnectedAllClientInRoom,//ルーム内　ホスト消失でルーム崩壊（→トップ）.
		DisConnectedAllClientInGame,//対戦中　ホスト消失でルーム崩壊（→トップ）.

		Debug					= 100,

		DebugTimeout			= Debug,		
	}

	public static string[] ErrorMsg = new string[]
	{
		"通信エラーが発生しました",
		"ホストとの通信が\n切断したため\nルームから退出しました",		
		"ホストとの通信が\n切断したため\n対戦を終了します",
		"通信が切断したため\nルーム作成を中断しました",
		"通信エラーが発生したため\n対戦を終了します",
	};
	public static string GetNetErrorMessage(eCode errCode)
	{
		if (ErrorMsg.Length == 0) {
			Debug.LogError("No ErrorMessage");
			return string.Empty;
		}
		
		int code = (int)errCode;
		// None (-1) and the Debug codes (100) fall outside the array, log an error and get
		// ErrorMsg[0].
		if (code < 0 || code >= ErrorMsg.Length) {
			Debug.LogError("No ErrorMessage Code : " + errCode);
			return ErrorMsg[0];
		}
		return ErrorMsg[code];
	}
}
