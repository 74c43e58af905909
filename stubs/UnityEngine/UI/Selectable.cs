// Stands in for the Unity engine: UnityEngine.UI.Selectable, the base of the controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		// A CanvasGroup above that isn't interactable blocks the control, as in Unity.
		public virtual bool IsInteractable()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable)
						return false;
					if (g.enabled && g.ignoreParentGroups)
						return interactable;
				}
			}
			return interactable;
		}
	}
}
