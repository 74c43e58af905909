/*
 * Provides the training material master table keyed by id, plus MATERIAL_TYPE, which names the
 * values of MaterialInfo.type. GetMaterialList copies every record out of the dictionary of the
 * first _masterDataList entry. GetMaterialInfoFromID scans those records for a matching id, so
 * both methods need the table loaded.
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
	/// 育成素材マスターデータアクセス
	/// </summary>
	public class MasterMaterial : MasterDataAccess<MasterMaterial.MaterialData>
	{
		/// <summary>
		/// 育成素材用の情報
		/// </summary>
		[Serializable]
		public class MaterialInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return id; } }	// 主キー

			// 育成素材情報
			public int		id;				// ユーザーに見える固有id
			public int		type;			// 種類
			public string	name;			// 名前
			public string	description;	// 説明
			public string	optionParam;	// 特殊パラメータ
			public string	iconName;		// アイコンの名前
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだ育成素材データ
		/// </summary>
		[Serializable]
		public class MaterialData : MasterDataBase
		{
			public int				materialNum;							// 件数
			public MaterialInfo[]	materialList;							// リスト
			public MaterialData() : base(){}
			public MaterialData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			public override int RecordCount() { return materialList != null ? materialList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return materialList; }							// レコードを取得
		}

		/// <summary>
		/// 育成素材の種類(MaterialInfo.type)
		/// </summary>
		public enum MATERIAL_TYPE
		{
			/// <summary>
			/// The numbering starts at 1, so EVOLUTION_JP is 2 and a type of 0 matches no member.
			/// </summary>
			EVOLUTION = 1,		// 進化素材
			EVOLUTION_JP,		// 進化素材(JP)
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
		public MaterialInfo[] GetMaterialList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// Length from dataInfo.Count; any value that is not a MaterialInfo lands as null.
			MaterialInfo[] retList = new MaterialInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as MaterialInfo;
			}
			return retList;
		}

		/// <summary>
		/// データ取得
		/// </summary>
		public MaterialInfo GetMaterialInfoFromID(int id)
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			MaterialInfo retInfo = null;
			// Walks all values and stops at the first whose id equals the argument; returns null
			// when there is none.
			foreach (object key in dictionary.Keys)
			{
				MaterialInfo info = dictionary[key] as MaterialInfo;
				
				if (info.id == id)
				{
					retInfo = info;
					break;
				}
			}
			
			return retInfo;
		}
	}
}
