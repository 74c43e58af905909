using UnityEngine;

namespace App
{
	/// <summary>
	/// Holds the UIPartsCardChild view of a card object. Init replaces it; Awake builds it when
	/// still unset.
	/// </summary>
	public class UICardController : MonoBehaviour
	{
		public UIPartsCardChild ui;

		public void Init(Transform transform)
		{
			ui = new UIPartsCardChild(transform);
		}

		void Awake()
		{
			if (ui == null)
			{
				ui = new UIPartsCardChild(transform);
			}
		}
	}
}
