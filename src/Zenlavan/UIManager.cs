using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenlavan
{
	/// <summary>
	/// Keeps the UI roots and named UI parts, the dialog list (the top open dialog is the one
	/// shown) and the button events; the back key cancels the shown dialog or calls the cancel
	/// handler.
	/// </summary>
	public class UIManager : SingletonGO<UIManager>
	{
		public enum LibraryType
		{
			uGUI,
		}

		public enum RootContentType
		{
			RootMain,
		}

		public delegate object EventCallback(GameObject target, params object[] cbParams);

		/// <summary>
		/// One button's event. A forced event fires even while EventEnabled is off.
		/// </summary>
		public class EventInfo
		{
			internal GameObject target;
			internal EventCallback callback;
			internal object[] cbParams;
			internal bool forceEnable;
			internal UnityAction action;

			public void SetForceEnable(bool enable)
			{
				forceEnable = enable;
			}

			internal void Invoke()
			{
				if (!forceEnable && !GetInstance().EventEnabled) return;
				try
				{
					callback(target, cbParams);
				}
				catch (Exception e)
				{
					if (ExceptionDelegate == null) throw;
					ExceptionDelegate(e);
				}
			}
		}

		public static ExceptionDelegateType ExceptionDelegate;

		public bool EventEnabled = true;
		public bool DialogAndroidBackKeyEnabled = true;

		private readonly List<KeyValuePair<string, Transform>> _rootContents = new List<KeyValuePair<string, Transform>>();
		private readonly Dictionary<string, UIPartsRoot> _objects = new Dictionary<string, UIPartsRoot>();
		private readonly List<DialogBase> _dialogList = new List<DialogBase>();
		private readonly Dictionary<GameObject, EventInfo> _events = new Dictionary<GameObject, EventInfo>();
		private readonly List<EventInfo> _cancelEvents = new List<EventInfo>();
		private EventCallback _defaultCancel;
		private GameObject _dialogPrefab;

		public void Initialize()
		{
			_objects.Clear();
			_dialogList.Clear();
			_events.Clear();
			_cancelEvents.Clear();
			_defaultCancel = null;
			EventEnabled = true;
			DialogAndroidBackKeyEnabled = true;
		}

		/// <summary>
		/// Registers a UI root by its name; content is where its parts go.
		/// </summary>
		public void AddRootObject(GameObject root, Transform content)
		{
			_rootContents.RemoveAll(pair => pair.Key == root.name);
			_rootContents.Add(new KeyValuePair<string, Transform>(root.name, content));
		}

		public Transform GetRootContent(string name)
		{
			foreach (KeyValuePair<string, Transform> pair in _rootContents)
			{
				if (pair.Key == name) return pair.Value;
			}
			return null;
		}

		/// <summary>
		/// RootMain is the first root registered.
		/// </summary>
		public Transform GetRootContent(RootContentType type = RootContentType.RootMain)
		{
			return 0 < _rootContents.Count ? _rootContents[0].Value : null;
		}

		/// <summary>
		/// The cover for debug displays, on top of the root (debug builds only).
		/// </summary>
		public void CreateDebugContent(GameObject root)
		{
			GameObject go = new GameObject("DebugContent");
			go.transform.SetParent(root.transform, false);
		}

		public T AddObject<T>(string name, GameObject go) where T : UIPartsRoot
		{
			return AddObject(name, go, typeof(T)) as T;
		}

		/// <summary>
		/// Makes go a UI part of the type (UIPartsRoot when none) kept under name.
		/// </summary>
		public UIPartsRoot AddObject(string name, GameObject go, Type type = null)
		{
			if (type == null) type = typeof(UIPartsRoot);
			UIPartsRoot parts = go.GetComponent(type) as UIPartsRoot;
			if (parts == null) parts = go.AddComponent(type) as UIPartsRoot;
			_objects[name] = parts;
			return parts;
		}

		public void DestroyObject(string name)
		{
			UIPartsRoot parts;
			if (!_objects.TryGetValue(name, out parts)) return;
			_objects.Remove(name);
			if (parts != null) Destroy(parts.gameObject);
		}

		/// <summary>
		/// The prefab for dialogs made without one.
		/// </summary>
		public void InitDialog(GameObject prefab)
		{
			_dialogPrefab = prefab;
		}

		/// <summary>
		/// Makes a dialog from the prefab under parent (the main root when null); it stays hidden
		/// until it is displayed.
		/// </summary>
		public T CreateDialog<T>(GameObject prefab, Transform parent, float animationDuration = 0f, DialogBase.Callback callback = null, string name = null) where T : DialogBase
		{
			if (parent == null && GetRootContent() != null) parent = GetRootContent().parent;
			GameObject go = Instantiate(prefab != null ? prefab : _dialogPrefab);
			if (name != null) go.name = name;
			go.transform.SetParent(parent, false);
			T dialog = go.GetComponent<T>();
			if (dialog == null) dialog = go.AddComponent<T>();
			go.SetActive(false);
			dialog.AnimationDuration = animationDuration;
			dialog.SetCallback(callback);
			_dialogList.Add(dialog);
			return dialog;
		}

		public void OpenDialog(DialogBase dialog)
		{
			SetDialogListTop(dialog);
			dialog.StartDisplay();
		}

		public void SetDialogListTop(DialogBase dialog)
		{
			_dialogList.Remove(dialog);
			_dialogList.Insert(0, dialog);
		}

		public void SetDialogListLast(DialogBase dialog)
		{
			_dialogList.Remove(dialog);
			_dialogList.Add(dialog);
		}

		/// <summary>
		/// The top dialog that is open and not finished, or null.
		/// </summary>
		public DialogBase GetDisplayDialog()
		{
			_dialogList.RemoveAll(dialog => dialog == null);
			foreach (DialogBase dialog in _dialogList)
			{
				if (!dialog.IsFinishState() && dialog.gameObject.activeInHierarchy) return dialog;
			}
			return null;
		}

		/// <summary>
		/// Calls callback with cbParams when the button on target is pressed (replacing its
		/// earlier event). uGUI buttons have no long press.
		/// </summary>
		public EventInfo SetButtonEvent(LibraryType type, GameObject target, EventCallback callback, EventCallback longPressCallback = null, params object[] cbParams)
		{
			EventInfo old;
			if (_events.TryGetValue(target, out old)) RemoveButtonEvent(old);
			EventInfo info = new EventInfo();
			info.target = target;
			info.callback = callback;
			info.cbParams = cbParams;
			info.action = info.Invoke;
			Button button = target.GetComponent<Button>();
			if (button == null) button = target.AddComponent<Button>();
			button.onClick.AddListener(info.action);
			_events[target] = info;
			return info;
		}

		/// <summary>
		/// As SetButtonEvent; the back key also presses the button while it is shown.
		/// </summary>
		public EventInfo SetButtonEventWithCancel(LibraryType type, GameObject target, EventCallback callback, EventCallback longPressCallback = null, params object[] cbParams)
		{
			EventInfo info = SetButtonEvent(type, target, callback, longPressCallback, cbParams);
			_cancelEvents.Add(info);
			return info;
		}

		public void RemoveButtonEvent(EventInfo info)
		{
			if (info == null) return;
			_cancelEvents.Remove(info);
			if (info.target == null) return;
			_events.Remove(info.target);
			Button button = info.target.GetComponent<Button>();
			if (button != null) button.onClick.RemoveListener(info.action);
		}

		public void SetDefaultCancelDelegate(EventCallback callback)
		{
			_defaultCancel = callback;
		}

		public Font GetFont(string name)
		{
			return Resources.Load<Font>(name);
		}

		/// <summary>
		/// The back key: cancels the shown dialog, else presses the last shown cancel button,
		/// else calls the default cancel handler.
		/// </summary>
		private void Update()
		{
			if (!Input.GetKeyDown(KeyCode.Escape)) return;
			DialogBase dialog = GetDisplayDialog();
			if (dialog != null)
			{
				if (DialogAndroidBackKeyEnabled) dialog.Cancel();
				return;
			}
			_cancelEvents.RemoveAll(info => info.target == null);
			for (int i = _cancelEvents.Count - 1; i >= 0; --i)
			{
				if (_cancelEvents[i].target.activeInHierarchy)
				{
					_cancelEvents[i].Invoke();
					return;
				}
			}
			if (_defaultCancel != null && EventEnabled) _defaultCancel(null, null);
		}
	}
}
