/*
 * Gives access to the character master table, keyed by charaId. Unlike the card tables, the values
 * in its dictionary are read as SecureValue<CharacterInfo> and unwrapped through Value before use.
 * Lookups by ID and by chrKind scan every value of the first entry in _masterDataList, so that
 * entry must be loaded first. ID 0 and kind 0 are treated as requests for an empty result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
	/// <summary>
	/// キャラクターのマスターデータアクセス
	/// </summary>
	public class Character : MasterDataAccess<Character.CharacterData>
	{
		/// <summary>
		/// キャラクター情報
		/// </summary>
		[Serializable]
		public class CharacterInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return charaId; } }	// 主キー

			// キャラクター情報
			public int		charaId;			// 固有id
			public string	name;				// キャラクター名
			public int		attribute;			// 属性値
			public int		chrKind;			// 人間/機械系で使うキャラのkind情報
			public string	eftAssetBundle;		// エフェクトのasset_bundle
			public string	typeId;				// キャラクタタイプのID
			public string	bodyId;				// キャラクター外見のID
			public string	paramaterId;		// キャラクター内部のID
			public int		sphereId;			// 召喚像のID
			public int		libraryId;			// ライブラリで使うキャラクターのid情報
			public string	pupilUpStatus;		// 瞳のサイズテーブル情報
			public string	endAttackState;		// アタック終了時に更新されるテーブル情報
			public int		comboMax;			// 攻撃コンボ数
			public int		hpBase;				// HP基本値
			public int		atkBase;			// 攻撃力基本値
			public int		defBase;			// 防御力基本値
			public int		moveBase;			// 身軽さ基本値
			public int		criticalBase;		// 必殺率基本値
			public string	profile;			// キャラクタープロフィール
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだキャラクターデータ
		/// </summary>
		[Serializable]
		public class CharacterData : MasterDataBase
		{
			/// <summary>
			/// RecordCount counts charaList and does not use this field.
			/// </summary>
			public int				charaNum;	// キャラクター件数
			public CharacterInfo[]	charaList;	// キャラクターリスト
			public CharacterData() : base(){}
			public CharacterData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			public override int RecordCount() { return charaList != null ? charaList.Length : 0; }				// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return charaList; }								// レコードを取得
		}
		
		//==============================================================
		// ■ プロパティ
		//==============================================================
		protected override ProxyType useProxyType { get { return ProxyType.None; } }			// プロキシの種類

		//==============================================================
		// ■ メソッド
		//==============================================================

		/// <summary>
		/// データリスト取得
		/// </summary>
		public CharacterInfo[] GetCharacterList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// Sized from dataInfo.Count; a value that is not a SecureValue<CharacterInfo> makes
			// the as cast null, and the .Value access then throws.
			CharacterInfo[] retList = new CharacterInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = (dictionary[key] as SecureValue<CharacterInfo>).Value;
			}
			return retList;
		}
		public CharacterInfo GetCharacterInfoFromID( int chrID )
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			CharacterInfo retInfo = null;
			foreach( object key in dictionary.Keys ){
				// The first record whose charaId matches wins, and null is returned when none
				// does.
				CharacterInfo chrInfo = (dictionary[key] as SecureValue<CharacterInfo>).Value;
				if (chrInfo.charaId == chrID)
				{
					retInfo = chrInfo;
					break;
				}
			}
			return retInfo;
		}

		/// <summary>
		/// 渡されたIDのキャラクターデータ取得(無い場合は空の値を返すnewメソッド)
		/// </summary>
		/// <param name="chrID">キャラクターのID</param>
		/// <returns>キャラクターInfo</returns>
		public CharacterInfo GetCharacterInfoFromIDNew( int chrID )
		{
			// 0の場合、新規作成
			if (chrID == 0)
			{
				// ID 0 returns a new CharacterInfo with default fields (charaId 0, strings null)
				// instead of searching; any other ID runs the same scan as GetCharacterInfoFromID.
				CharacterInfo retData = new CharacterInfo();
				return retData;
			}

			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			CharacterInfo retInfo = null;
			foreach( object key in dictionary.Keys ){
				CharacterInfo chrInfo = (dictionary[key] as SecureValue<CharacterInfo>).Value;
				if (chrInfo.charaId == chrID)
				{
					retInfo = chrInfo;
					break;
				}
			}
			return retInfo;
		}
		/// <summary>
		/// 渡されたkindのキャラクターデータ取得(人間/機械系)
		/// </summary>
		/// <param name="chrKind">キャラIDのみを引くのではなく、出てくるだろうリストを取得して、
		///		１つ１つにキャラのkindを照らし合わせる</param>
		/// <returns>キャラクターInfoのリスト</returns>
		public List<CharacterInfo> GetCharacterInfoFromChrKind( int chrKind )
		{
			// 0の場合、空のリストを返す
			if (chrKind == 0)
			{
				// Kind 0 returns an empty list straight away, without touching the table.
				return new List<CharacterInfo>();
			}

			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			List<CharacterInfo> retInfo = new List<CharacterInfo>();
			foreach( object key in dictionary.Keys ){
				CharacterInfo chrInfo = (dictionary[key] as SecureValue<CharacterInfo>).Value;
				// Every record of the requested kind is collected, so the result can hold several
				// characters; when none match, the caller gets an empty list rather than null.
				if (chrInfo.chrKind == chrKind)
				{
					retInfo.Add(chrInfo);
				}
			}
			return retInfo;
		}
	}
}
