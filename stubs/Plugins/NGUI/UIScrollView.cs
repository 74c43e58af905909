// Stands in for NGUI: UIScrollView (nothing scrolls by itself).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
