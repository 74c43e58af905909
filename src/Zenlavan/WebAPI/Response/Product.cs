/*
 * Serializable data classes that hold parsed web API responses for purchasable products and
 * payment outcomes. PaymentResult embeds an array of PaymentResultInfo entries, and the date
 * fields use the DateTimePHP type.
 */
using System;

/// <summary>
/// Response.
/// </summary>
namespace Zenlavan.WebAPI.Response
{	
	/// <summary>
	/// Product detail.
	/// </summary>
	[Serializable]
	public class ProductDetail
	{
		public int id;
		public int game_id;
		public int sale_type;//!< 決済種別
		public int provider_id;
		public string product_id;
		public int price;
		public int	item_type;
		public int item_id;
		public int item_quantity;
		public string name;
		/// <summary>
		/// start_date and end_date, like create_date, are DateTimePHP values rather than
		/// System.DateTime.
		/// </summary>
		public DateTimePHP start_date;
		public DateTimePHP end_date;
		public int development_data;
		public DateTimePHP create_date;
		public int tier_num;//!< ティアろ判定用
		public string image_name;//!< 画像リソース.
		public string comment;// ゲーム内ユーザー向けの説明文
	}

	/// <summary>
	/// Payment result info.
	/// </summary>
	[Serializable]
	public class PaymentResultInfo
	{
		public int result;
		public string info;
		public string product_id;
		public string order_id;
		public int    addPaidPoint;		/*有償点追加分*/
	}

	/// <summary>
	/// Payment result.
	/// </summary>
	[Serializable]
	public class PaymentResult
	{
		public int status;
		public uint paidPoint;
		public string product_id;
		public string order_id;
		public int    addPaidPoint;//!< 有償点追加分
		public int    paymentNum;
		/// <summary>
		/// Holds one PaymentResultInfo per listed payment, each with its own result code, product
		/// identifier and order identifier.
		/// </summary>
		public PaymentResultInfo[] paymentList;
		public int	 bonusPaidPoint;
		public DateTimePHP lastPaymentDate;
		public int periodPaymentPrice;
	}
}
