/*
 * Fetches the shop's product list. The server endpoint is "GetPaymentProductList", so its name
 * differs from the class name. Each request sends the current APIEnvironment.ProviderId. Products
 * and extra product data are decoded into ResultList.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;
using System;


namespace App.WebAPI
{
	/// <summary>
	/// ショップ商品一覧取得クラス.
	/// </summary>
	public class API_GetShopList : API_Base<API_GetShopList.ResultList>
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetShopList ()
		{
		}
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetShopList(System.Action<string, int, ResultList> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError 	= cbError;
		}
		
		public override string APIName 
		{
			// The server endpoint name, which differs from the class name.
			get { return "GetPaymentProductList"; }
		}
		
		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			// ProviderId is read when the request is built, not when the instance is constructed.
			request.SetParam("provider_id", APIEnvironment.ProviderId);
		}

		/// <summary>
		/// データクラス.
		/// </summary>
		[Serializable]
		public class ResultList
		{
			public ProductData[]		data;
			public int					exDataNum;
			public ProductExData[]		exDataList;
		}
	}
}
