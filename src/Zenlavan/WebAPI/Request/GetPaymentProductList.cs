namespace Zenlavan.WebAPI.Request
{
	/// <summary>
	/// 課金パック一覧取得 API のリクエスト情報
	/// </summary>
	public class GetPaymentProductList : RequestBase
	{
		/// <param name="paramList">APIParam の配列</param>
		public GetPaymentProductList( APIParam[] paramList, IAPIRequestNotification requestNotification, IAPIResponseNotification responseNotification )
			: base( "GetPaymentProductList", paramList, requestNotification, responseNotification, 0 )
		{}

		/// <summary>
		/// 初期化に必要なパラメータを持たすように Param を初期化
		/// </summary>
		public override bool InitParam()
		{
			// The base parameters (app_id, session_id, kpi_platform) are set first. A base failure
			// aborts before provider_id is added.
			if( !base.InitParam() ){
				return false;
			}

			SetParam( "provider_id", APIEnvironment.ProviderId );

			return true;
		}
	}
}
