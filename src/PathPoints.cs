/*
 * Picks the child point with the smallest distance a to point plus point to b, returning a
 * three-point route, or a straight two-point route when there are no children.
 */
using UnityEngine;

/// <summary>
/// ステージの経路点(子オブジェクトの位置)。壁越しの移動は経路点を経由する
/// </summary>
public class PathPoints : MonoBehaviour
{
	// AからBへ: 両方から最も近い経路点を一つ経由する(経路点が無ければ直線)
	public Vector3[] GetAtoBPoint(Vector3 a, Vector3 b)
	{
		Transform via = null;
		float best = float.MaxValue;
		foreach (Transform point in transform)
		{
			float length = Vector3.Distance(a, point.position) + Vector3.Distance(point.position, b);
			// Strict less-than means that on a tie the earlier child is kept.
			if (length < best)
			{
				best = length;
				via = point;
			}
		}
		return via != null ? new Vector3[] { a, via.position, b } : new Vector3[] { a, b };
	}
}
