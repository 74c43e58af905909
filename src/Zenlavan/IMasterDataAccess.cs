using System;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace Zenlavan
{
	/// <summary>
	/// A master data table as MasterDataManager drives it. The process steps end with bool success.
	/// </summary>
	public interface IMasterDataAccess
	{
		// Version held; islist tells whether the table is requested as a list
		string GetVersion( out bool islist );
		ProxyType UseProxyType { get; }
		EnhancedEnumerator CryptedMasterDataProcess( MasterDataBase masterData, bool fromServer, Func<object[], object, EnhancedEnumerator> func, object funcArg );
		EnhancedEnumerator CryptedMasterDataListProcess( MasterDataListBase masterDataList, bool fromServer, Func<object[], object, EnhancedEnumerator> func, object funcArg );
		EnhancedEnumerator ProxyDataProcess( APIResponse response, Func<object[], object, EnhancedEnumerator> func, object funcArg );
		EnhancedEnumerator OnGetMasterData( bool updateFromAPI, bool sameVersion, bool isCompleteCB, object resultInstance );
		void Clear();
	}
}
