// Stands in for NGUI: TweenAlpha (no tween runs).
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
}
