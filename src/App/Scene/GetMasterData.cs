/*
 * Loads the master data, requests it, then exits the scene with its EntryParam; each step starts
 * from the previous step's completion callback on an App.GetMasterData component added to this
 * object.
 */
using UnityEngine;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class GetMasterData : Zenlavan.SceneBase
	{
		private App.GetMasterData m_GetMasterData;

		protected override void StartScene()
		{
			// マスターデータロード＋リクエスト
			m_GetMasterData = gameObject.AddComponent< App.GetMasterData >();
			m_GetMasterData.Initialize();
			m_GetMasterData.Load( LoadComplete );
		}

		protected override void UpdateScene()
		{
	
		}

		private object LoadComplete()
		{
			Zenlavan.DebugLog.PrintNC( "LoadComplete" );

			m_GetMasterData.Request( RequestComplete );

			return null;
		}

		private object RequestComplete()
		{
			Zenlavan.DebugLog.PrintNC( "RequestComplete" );

			// 終了
			this.Exit( EntryParam );
			
			return null;
		}
	}
}
