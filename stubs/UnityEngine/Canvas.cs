// Stands in for the Unity engine: UnityEngine.Canvas. Nothing is drawn; the settings are kept.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public Camera worldCamera;
	}
}
