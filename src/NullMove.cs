/*
 * Returns how far the child named Null moved locally since the last call, or zero without that
 * child; the first call returns its whole offset from zero.
 */
using UnityEngine;

/// <summary>
/// 「Null」モーションが動かす子ノードの移動量を、地形による移動としてキャラクターに渡す
/// </summary>
public class NullMove : MonoBehaviour
{
	public Vector3 NullOldPos = Vector3.zero;
	Transform mNull;

	void Awake()
	{
		mNull = transform.Find("Null");
	}

	public Vector3 NullMoveUpdate()
	{
		if (mNull == null) return Vector3.zero;
		Vector3 pos = mNull.localPosition;
		Vector3 move = pos - NullOldPos;
		NullOldPos = pos;
		return move;
	}
}
