using System;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// 課金パック一覧取得で返却される商品データの定義
	/// </summary>
	[Serializable]
	public class PaymentProductList
	{
		/// <summary>
		/// 商品データ
		/// </summary>
		public ProductData[] data;
	}
}
