using UnityEngine;

namespace App
{
	/// <summary>
	/// Holds the UIPartsCardChild view of a card object. Init replaces it; Awake builds it when
	/// still unset, as does the first use before Awake (on an object not yet active).
	/// </summary>
	public class UICardController : MonoBehaviour
	{
		private UIPartsCardChild _ui;

		public UIPartsCardChild ui
		{
			get
			{
				if (_ui == null)
				{
					_ui = new UIPartsCardChild(transform);
				}
				return _ui;
			}
		}

		public void Init(Transform transform)
		{
			_ui = new UIPartsCardChild(transform);
		}

		void Awake()
		{
			if (_ui == null)
			{
				_ui = new UIPartsCardChild(transform);
			}
		}
	}
}
