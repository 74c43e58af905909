using System;
using SLua;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// API診断クラス
	/// </summary>
	[Serializable]
	public class ListedMasterDataBase : MasterDataBase
	{
		/// <summary>
		/// テキスト情報の数
		/// </summary>
		public string info;

		/// <summary>
		/// ListedMasterDataBase::listKeyはJSONからデシリアライズ直後のデータから
		/// 派生クラスに参照出来るとは限らない
		/// </summary>
		public object listKey;

		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		public ListedMasterDataBase() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[DoNotToLua]
		public ListedMasterDataBase( System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext ctx ) : base( si, ctx ) {}

	}
}
