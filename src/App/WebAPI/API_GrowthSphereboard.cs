using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// 強化球盤を成長.
	/// </summary>
	public class API_GrowthSphereboard : API_Base<API_GrowthSphereboard.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// データのリスト
		/// </summary>
		public class ResultList
		{
			public string	releaseId;			// 呼び出し先API
			public string	paramater;			// 呼び出し先API
			/// <summary>
			/// point is the amount spent. Error 160007 covers the case where there is not enough.
			/// </summary>
			public int		point;				// 使用した興石エーテルの値
		}
		
		/// <summary>
		/// データのリスト
		/// </summary>
		public class UnlockList
		{
			public string	id;					// 開放したソケットのキャラIDまたは印章ID
			public int		status;				// 開放済みのソケットID
		}
		
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			/// <summary>
			/// releaseList lists the steps applied. unlockList lists sockets opened as a result.
			/// </summary>
			public ResultList[]	releaseList;		// 実行した楔情報
			public UnlockList[]	unlockList;			// 開放済みのソケットIDリスト
		}
		
		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// Parameter `sphere_id` is Required.
			/// </summary>
			public const int	_ERR00		= 160001;
			/// <summary>
			/// The specified sphere data does not exist.
			/// </summary>
			public const int	_ERR01		= 160002;
			/// <summary>
			/// Character ID of the chair does not match.
			/// </summary>
			public const int	_ERR02		= 160003;
			/// <summary>
			/// More than the maximum acquisition limit.
			/// </summary>
			public const int	_ERR03		= 160004;
			/// <summary>
			/// The material parameter does not exist.
			/// </summary>
			public const int	_ERR04		= 160005;
			/// <summary>
			/// 実行条件を満たしていない為成長しない。
			/// </summary>
			public const int	_ERR05		= 160006;
			/// <summary>
			/// 所持エーテルが足りない
			/// </summary>
			public const int	_ERR06		= 160007;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		private SendGrowthSphere mSendGrowthSphere;
		
		/// <summary>
		/// The parameterless constructor leaves mSendGrowthSphere null.
		/// </summary>
		public API_GrowthSphereboard()
		{
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GrowthSphereboard(SendGrowthSphere sendGrowthSphere, Action<string,int,ResultData> cbComplete, Func<string,int,EnhancedEnumerator> cbError)
		{
			mSendGrowthSphere	= sendGrowthSphere;
			this.OnComplete	= cbComplete;
			this.OnError	= cbError;
		}
		
		public override string APIName{
			get{ return "GrowthSphereboard";}
		}
		
		/// <summary>
		/// Reads all four fields from mSendGrowthSphere. With the parameterless constructor it is
		/// null and this throws.
		/// </summary>
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam (request);
			request.SetParam ("chara_id", mSendGrowthSphere.chara_id);
			request.SetParam ("sphere_id", mSendGrowthSphere.sphere_id);
			request.SetParam ("sphere_ins_id", mSendGrowthSphere.sphere_ins_id);
			request.SetParam ("type", mSendGrowthSphere.type);
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				
				if (d != null)
				{
					// The loading indicator is ended on error, because a growth request is shown
					// with it.
					d.IsNormalBack = true;
					d.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}

		public class SendGrowthSphere
		{
			public int	chara_id;			
			public int	sphere_id;			
			public int	sphere_ins_id;			
			/// <summary>
			/// The type selects which board is grown: 1 or 2, as listed.
			/// </summary>
			public int	type;			// 1:共闘, 2:育成
		}
	}
}
