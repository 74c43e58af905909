// Stands in for the Unity engine: UnityEngine.CanvasGroup. Nothing is drawn; the settings are kept.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
