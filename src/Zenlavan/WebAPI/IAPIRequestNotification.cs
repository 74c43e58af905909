/*
 * Declares the hook that builds the form sent with an API request and can append debug text.
 */
using System.Text;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// リクエスト送信時の通知: 送信するフォームを作る
	/// </summary>
	public interface IAPIRequestNotification
	{
		UnityEngine.WWWForm RequestNotifyHandler( APIRequest request, SessionData sessionData, StringBuilder outDebugLog );
	}
}
