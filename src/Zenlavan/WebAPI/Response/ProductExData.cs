using System;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// 課金パック一覧の追加データ (中身は参照されない)
	/// </summary>
	[Serializable]
	public class ProductExData
	{
	}
}
