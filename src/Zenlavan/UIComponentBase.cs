using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Base of the UI parts: set up once in initializeObject, told of clicks through a notifier.
	/// </summary>
	public class UIComponentBase : InitializedObjectBase
	{
		private Transform _cachedTransform;

		public Transform cachedTransform
		{
			get
			{
				if (_cachedTransform == null) _cachedTransform = transform;
				return _cachedTransform;
			}
		}

		public void SetParent(Transform parent)
		{
			cachedTransform.SetParent(parent, false);
		}

		/// <summary>
		/// Puts a notifier of type T on go that reports to owner.
		/// </summary>
		public T AddEventNotifier<T>(GameObject go, UIComponentBase owner) where T : UIClickEventNotifier
		{
			T notifier = go.GetComponent<T>();
			if (notifier == null) notifier = go.AddComponent<T>();
			notifier.Owner = owner;
			return notifier;
		}

		public virtual void OnPointerClickHandler(GameObject go)
		{
		}
	}
}
