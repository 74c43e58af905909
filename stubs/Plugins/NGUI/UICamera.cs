// Stands in for NGUI: UICamera, which sends touches to NGUI widgets. Nothing is drawn, so no touch hits one.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool Raycast(Vector3 inPos)
	{
		return false;
	}
}
