/*
 * Holds the master data used to build the main menu, stored as MainMenuInfo records in a
 * dictionary whose keys are strings. GetMainMenuInfo looks a record up by that key. GetMenuKey
 * goes the other way and finds the key of the first record whose sceneType equals a scene name.
 * Both return null when nothing is loaded or nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

/*
 * メインメニュー生成のために使用するマスターデータ
 */
namespace App
{
	/// <summary>
	/// マスター情報
	/// </summary>
	public class MstMainMenu : MasterDataAccess<MstMainMenu.MstData> 
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MstMainMenu()
		{
			
		}

		/// <summary>
		/// メインメニューの情報取得
		/// </summary>
		/// <param name="index">取得したい番号(mstMainMenuの添え字)</param>
		public MainMenuInfo GetMainMenuInfo(string index)
		{
			if(1 > _masterDataList.Count)
			{
				return null;
			}
			
			MasterDataAccessBase.DataInfo dataInfo = _masterDataList[0] as MasterDataAccessBase.DataInfo ;
			Dictionary<object,object> dictionary = dataInfo.dictionary ; 
			// Checking ContainsKey first makes a missing key give null rather than a
			// KeyNotFoundException; a null index would still throw inside ContainsKey.
			if( false==dictionary.ContainsKey(index) ){ return null ; }
			
			return dictionary[index] as MainMenuInfo;
		}

		public string GetMenuKey(string sceneName)
		{
			if(1 > _masterDataList.Count)
			{
				return null;
			}

			MasterDataAccessBase.DataInfo dataInfo = _masterDataList[0] as MasterDataAccessBase.DataInfo ;
			Dictionary<object,object> dictionary = dataInfo.dictionary ; 
			// Reverse lookup by scan; a value that is not a MainMenuInfo would make menuInfo null,
			// and the sceneType read would then throw.
			foreach(var info in dictionary) 
			{
				var menuInfo = info.Value as MainMenuInfo;
				if (sceneName == menuInfo.sceneType)
				{
					// The as cast yields null if the matching key is not a string.
					return info.Key as string;
				}
			}
			return null;
		}

		[Serializable]
		public class MstData : MasterDataBase
		{

			public int dataNum;								// 件数
			public MainMenuInfo[] dataList;							// リスト

			public MstData() : base() { }
			public MstData(SerializationInfo info, StreamingContext context) : base(info, context) { }

			public override int RecordCount() { return dataList != null ? dataList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return dataList; }							// レコードを取得
		}

		protected override ProxyType useProxyType
		{
			get { return ProxyType.None; }
		}
	}
}
