/*
 * Base for master-data requests that adds a version parameter to the named API.
 */
namespace Zenlavan.WebAPI.Request
{
	/// <summary>
	/// マスター取得系 API の引数基底クラス
	/// </summary>
	public class GetMasterDataRequest : RequestBase
	{
		/// <param name="version">現在サーバーで管理されているバージョン</param>
		/// <param name="paramList">APIParam の配列</param>
		public GetMasterDataRequest( string apiName, string version, APIParam[] paramList = null,
			IAPIRequestNotification requestNotification = null, IAPIResponseNotification responseNotification = null )
			: base( apiName, paramList, requestNotification, responseNotification, 0 )
		{
			// A null or empty version is simply not sent, so the request then has no version
			// parameter.
			if( !string.IsNullOrEmpty( version ) ){
				SetParam( "version", version, false );
			}
		}
	}
}
