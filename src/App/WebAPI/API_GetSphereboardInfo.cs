using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// 指定したキャラクターの強化球盤情報を取得.
	/// </summary>
	public class API_GetSphereboardInfo : API_Base<API_GetSphereboardInfo.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 楔情報.
		/// </summary>
		public class Type
		{
			public int	typeId;			// 楔ID
		}
		
		/// <summary>
		/// データのリスト
		/// </summary>
		public class DataList
		{
			public int			sphereId;			// 強化球ID
			public int			sphereInsId;		// 強化球インスタンスID
			public string		name;				// 名前
			/// <summary>
			/// nextInsIds and releaseInsIds are strings. Their format is not parsed here.
			/// </summary>
			public string		nextInsIds;			// 次のインスタンス
			public string		releaseInsIds;		// 解除可能なインスタンス
			public int			materialId1;		// 素材ID1
			public int			point1;				// ポイント1
			public int			materialId2;		// 素材ID2
			public int			point2;				// ポイント2
			public int			materialId3;		// 素材ID3
			public int			point3;				// ポイント3
			public int			materialId4;		// 素材ID4
			public int			point4;				// ポイント4
			public int			materialId5;		// 素材ID5
			public int			point5;				// ポイント5
			public int			status;				// 状態
			/// <summary>
			/// The cost fields come in five fixed materialId/point pairs. A board node uses as many
			/// pairs as the server fills.
			/// </summary>
			public int			needPaidPoint;		// 開放に必要な有料石の数
			
			public Type[]		typeList;			// 楔の情報
		}
		
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public DataList[]		dataList;
		}
		
		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// 指定したキャラクターに対して強化球盤情報を取得をしようとしたが対象となる強化球盤情報が存在しない
			/// </summary>
			public const int	_ERR00		= 160002;
			/// <summary>
			/// 強化球盤設定情報がbaseのまま
			/// </summary>
			public const int	_ERR01		= 160014;
			/// <summary>
			/// 強化球盤設定情報がbaseのまま
			/// </summary>
			public const int	_ERR02		= 160014;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		public int SendChrID;

		/// <summary>
		/// The parameterless constructor sends chara_id 0 and sets no callbacks.
		/// </summary>
		public API_GetSphereboardInfo()
		{
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetSphereboardInfo(int sendChrID, Action<string,int,ResultData> cbComplete, Func<string,int,EnhancedEnumerator> cbError)
		{
			SendChrID		= sendChrID;
			this.OnComplete	= cbComplete;
			this.OnError	= cbError;
		}
		
		public override string APIName{
			get{ return "GetSphereboardInfo";}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam (request);
			// Only the character id is sent. The whole board for that character comes back.
			request.SetParam ("chara_id", SendChrID);
		}
	}
}
