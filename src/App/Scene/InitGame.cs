/*
 * Initializes the player on the server: API_InitGame is called with the nickname from EnterName,
 * its completion starts API_InitFriend, and that completion exits the scene. Neither callback
 * checks result_info or result_code before moving on.
 */
using UnityEngine;
using System.Collections;
using Zenlavan;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class InitGame : Zenlavan.SceneBase
	{
		protected override void StartScene()
		{
			// 各プレイヤー情報の初期化
			SingletonGO<CoroutineManager>.GetInstance().StartCO( "InitGameProc", this.InitGameProc() );
		}

		private IEnumerator InitGameProc()
		{
			// InitGame
			var api_init =  new WebAPI.API_InitGame(EnterName.ResultNickname, this.ApiInitGameCBComplete);
			api_init.Call();
			yield break;
		}

		// APIの完了コールバック
		private void ApiInitGameCBComplete( string result_info, int result_code, WebAPI.API_InitGame.ResultList result )
		{
			// InitFriend
			var api_friend = new WebAPI.API_InitFriend( this.ApiInitFriendCBComplete );
			api_friend.Call();
		}

		private void ApiInitFriendCBComplete( string result_info, int result_code, WebAPI.API_InitFriend.ResultData result )
		{
			// 終了
			Exit( null );
		}
	}
}
