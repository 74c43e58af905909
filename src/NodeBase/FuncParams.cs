namespace NodeBase
{
	/// <summary>
	/// ファンクションが取るパラメータの定義(nullはパラメータなし)
	/// </summary>
	public class FuncParams
	{
	}
}
