/*
 * Holds a UIPartsItemIconChild wrapper. Init and Awake each build it only when none exists, so
 * whichever runs first decides the transform used.
 */
using UnityEngine;
namespace App
{
	public class UIItemIconController : MonoBehaviour
    {
		public UIPartsItemIconChild ui;
        public void Init(Transform transform)
        {
			if (ui == null)
			{
	            ui = new UIPartsItemIconChild(transform);
			}
        }
		void Awake()
		{
            if (ui == null)
            {
                ui = new UIPartsItemIconChild(transform);
            }
		}
	}
}
