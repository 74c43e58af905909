// Stands in for NGUI: UIWidget, a drawn element; its color is kept, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}
