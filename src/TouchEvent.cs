/*
 * Holds only the GameObject that this object's touch input goes to.
 */
using UnityEngine;

/// <summary>
/// タッチ入力を受けるオブジェクト(タグPlayerInput)。受けた入力の渡し先がtarget
/// </summary>
public class TouchEvent : MonoBehaviour
{
	public GameObject target;
}
