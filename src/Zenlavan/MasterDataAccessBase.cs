using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace Zenlavan
{
	/// <summary>
	/// What every master data table holds: its data infos, built from the records
	/// </summary>
	public abstract class MasterDataAccessBase
	{
		/// <summary>
		/// Records of one table by primary key
		/// </summary>
		public class DataInfo
		{
			public string version;
			public Dictionary<object, object> dictionary = new Dictionary<object, object>();

			public int Count { get { return dictionary.Count; } }
		}

		protected List<DataInfo> _masterDataList = new List<DataInfo>();

		protected virtual ProxyType useProxyType { get { return ProxyType.None; } }

		/// <summary>
		/// Stores the records by PrimaryKey. secureFunc may wrap them (ending with one object per
		/// record); the wrapped objects are then stored instead.
		/// </summary>
		protected EnhancedEnumerator setDataInfoDictionary( Dictionary<object, object> dictionary, MasterDataRecord[] records, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg )
		{
			return _setDataInfoDictionary( dictionary, records, secureFunc, funcArg ).AsEnhanced();
		}

		private IEnumerator _setDataInfoDictionary( Dictionary<object, object> dictionary, MasterDataRecord[] records, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg )
		{
			if( records == null ) yield break;
			object[] values = records;
			EnhancedEnumerator coroutine = secureFunc != null ? secureFunc( records, funcArg ) : null;
			if( coroutine != null )
			{
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				object[] secured = coroutine.Current as object[];
				if( secured != null && secured.Length == records.Length ) values = secured;
			}
			for( int i = 0; i < records.Length; ++i )
			{
				dictionary[records[i].PrimaryKey] = values[i];
			}
		}
	}
}
