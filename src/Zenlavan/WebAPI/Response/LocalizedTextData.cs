using System;
using System.Runtime.Serialization;
using SLua;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// テキストリストの要素情報
	/// </summary>
	[Serializable]
	public class LocalizedTextInfo : MasterDataRecord
	{
		/// <summary>
		/// API が識別する名前
		/// </summary>
		public string textId;

		/// <summary>
		/// テキスト
		/// </summary>
		public string text;

		public override object PrimaryKey
		{
			// Records are identified by textId.
			get{ return textId; }

		}

	}

	/// <summary>
	/// アプリケーションで使用するテキストのデータ
	/// </summary>
	[Serializable]
	public class LocalizedTextData : MasterDataBase
	{
		/// <summary>
		/// テキスト情報の数
		/// </summary>
		public string info;

		/// <summary>
		/// カテゴリ
		/// </summary>
		public int category;

		/// <summary>
		/// サブカテゴリ
		/// </summary>
		public string subcategory;

		/// <summary>
		/// テキスト数（解凍前）
		/// </summary>
		public int textNum;

		/// <summary>
		/// テキストリスト
		/// </summary>
		/// <code>
		/// category : アプリケーション定義のカテゴリ
		/// subcategory : アプリケーション定義のサブカテゴリ
		/// textList : 必要なテキストのキーから取得するモジュールを作る
		/// </code>
		public LocalizedTextInfo[] textList;


		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		public LocalizedTextData() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[DoNotToLua]
		public LocalizedTextData( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}


		public override object ListKey
		{
			// Entries are keyed by category, not subcategory, so two entries with the same
			// category share a key.
			get{ return category; }
		}

		public override MasterDataRecord[] GetRecords(){
			// Returns the parsed array itself, which is null when the JSON had no textList.
			return textList;
		}
	}


	/// <summary>
	/// テキストのリスト
	/// </summary>
	[Serializable]
	public class LocalizedTextList : MasterDataListBase
	{
		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		public LocalizedTextList() {}
	}
}
