/*
 * Sends a new nickname to the server's "InitGame" endpoint. The request always carries a type of 0
 * along with the nickname. The result type has no fields, so completion only signals success.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using System;
using UnityEngine;

namespace App.WebAPI
{
	/// <summary>
	/// ゲーム初期化API.
	/// </summary>
	public class API_InitGame : API_Base<API_InitGame.ResultList>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultList
		{

		}

		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// 世界観ID未登録エラー
			/// </summary>
			public const int	_ERR00		= 122000;
			/// <summary>
			/// 世界観ID不正エラー
			/// </summary>
			public const int	_ERR01		= 122001;
			/// <summary>
			/// 不完全なカスタマイズを行うとした
			/// </summary>
			public const int	_ERR02		= 122002;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		public API_InitGame()
		{
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_InitGame(string newNickName, System.Action<string, int, ResultList> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError = null)
		{
			// The nickname is sent as given; this class neither trims nor validates it.
			m_NewNickName = newNickName;
			this.OnComplete 		= cbComplete;
			// cbError is optional and defaults to null.
			this.OnError			= cbError;
		}

		public override string APIName
		{
			get { return "InitGame"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			// The type value is fixed here and cannot be chosen by the caller.
			request.SetParam("type", 0);
			request.SetParam("nickname", m_NewNickName);
		}

		/// <summary>
		/// The parameterless constructor leaves this null.
		/// </summary>
		private string m_NewNickName;
	}
}
