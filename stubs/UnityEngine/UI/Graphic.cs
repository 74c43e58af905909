// Stands in for the Unity engine: UnityEngine.UI.Graphic, the base of what the UI draws (nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}
}
