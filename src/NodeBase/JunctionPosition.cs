/*
 * Values 0 to 3 index NodeFunction.Nodes directly, so this order must match eFunc.
 */
namespace NodeBase
{
	/// <summary>
	/// ノードの接続口(四角)の位置。NodeFunction.eFuncと同じ並び
	/// </summary>
	public enum JunctionPosition
	{
		Top,
		Right,
		Bottom,
		Left,
	}
}
