/*
 * Holds a UIPartsChaChild wrapper: Awake builds one from its own transform only if none exists,
 * while Init always replaces it with one for the given transform.
 */
using UnityEngine;
namespace App
{
	public class UIChaController : MonoBehaviour
    {
		public UIPartsChaChild ui;
        public void Init(Transform transform)
        {
            ui = new UIPartsChaChild(transform);
        }
		void Awake()
		{
            if (ui == null)
            {
                ui = new UIPartsChaChild(transform);
            }
		}
	}
}
