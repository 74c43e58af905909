using UnityEngine;
using UnityEngine.EventSystems;

namespace Zenlavan
{
	/// <summary>
	/// Passes a click on its object to the owning UI part.
	/// </summary>
	public class UIClickEventNotifier : MonoBehaviour, IPointerClickHandler
	{
		public UIComponentBase Owner { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			if (Owner != null) Owner.OnPointerClickHandler(gameObject);
		}
	}
}
