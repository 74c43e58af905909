namespace App.WebAPI
{
	/// <summary>
	/// API のエラーコード (result_code)
	/// </summary>
	public static class NetworkApi
	{
		public enum API_ERROR
		{
			ERR_270000 = 270000,	// 購入履歴なし
			ERR_270001 = 270001,	// 使用履歴なし
		}
	}
}
