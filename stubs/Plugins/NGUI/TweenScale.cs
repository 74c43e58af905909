// Stands in for NGUI: TweenScale (no tween runs).
using UnityEngine;

public class TweenScale : MonoBehaviour
{
}
