/*
 * A list view that turns row events into calls to four callbacks set from outside, each given this
 * view's GameObject and an object array. The array is {item} for initialization, {item, data} for
 * data changes and clicks, and {item, data, dt} for updates. Clicks are dropped when InputDisabled
 * is set or when the CanvasGroup scan run at Start found a blocking group.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;
using Zenlavan;

namespace App {
	//-------------------------------------------------
	/** ListView
	 */
	[SLua.DoNotToLua]
	public class ListView : ListViewBase_uGUI
	{
		/** InputDisabled
		 */
		public virtual bool InputDisabled {
			get; set;
		}

		/** IsInteractable
		 */
		public virtual bool IsInteractable {
			get {
				// False if InputDisabled is set or the last CanvasGroup scan found a
				// non-interactable group.
				return (!InputDisabled && isGroupAllowInteraction)
				; }
		}
		
		//1項目の初期化
		//各項目にデータを反映させて表示するなど
		public void OnItemInitialize(ListItem listItem)
		{
			if (initializeItemCallback != null)
			{
				initializeItemCallback(gameObject, new object[] { listItem });
			}
		}

		//項目のクリック時の挙動
		public void OnPointerClickHandler(ListItem listItem, ListItemData itemData)
		{
			// Only clicks check IsInteractable; data changes and updates still go through.
			if (!IsInteractable)
			{
				return;
			}

			if (onPointerClickCallback != null)
			{
				onPointerClickCallback(gameObject, new object[] { listItem, itemData });
			}
		}

		//項目に対するデータ反映プロセスイベント
		public void OnItemDataChanged(ListItem listItem, ListItemData itemData)
		{
			if (itemDataChangedCallback != null)
			{
				itemDataChangedCallback(gameObject, new object[] { listItem, itemData });
			}
		}

		public void OnUpdateItem(ListItem listItem, ListItemData itemData, float dt)
		{
			if (updateItemCallback != null)
			{
				updateItemCallback(gameObject, new object[] { listItem, itemData, dt });
			}
		}

		/** setInitializeItemCallback
		 * //1項目の初期化
		//各項目にデータを反映させて表示するなど
		 */
		public void SetInitializeItemCallback(UIManager.EventCallback callback)
		{
			initializeItemCallback = callback;
		}

		/** setItemDataChangedCallback
		 */
		public void SetItemDataChangedCallback(UIManager.EventCallback callback)
		{
			itemDataChangedCallback = callback;
		}

		/** SetUpdateItemCallback
		 */
		public void SetUpdateItemCallback(UIManager.EventCallback callback)
		{
			updateItemCallback = callback;
		}

		public void SetPointerClickCallback(UIManager.EventCallback callback)
		{
			onPointerClickCallback = callback;
		}

		protected virtual void Start()
		{
			OnCanvasGroupChanged();
		}
		
		//---------------------------------------------------------
		// ！GameObjectを隠したときに入力を抜ける処理
		protected virtual void OnCanvasGroupChanged()
		{
			var allow = true;
			// Walks from this transform up toward the root, checking every CanvasGroup at each
			// level. Any non-interactable group disables input, and a level that has a
			// non-interactable or ignoreParentGroups group ends the walk. For example, if the
			// child ignores parent groups and the parent is non-interactable, the walk stops at
			// the child and allow stays true.
			for (var t = cachedTransform; null != t; t = t.parent)
			{
				t.GetComponents<UnityEngine.CanvasGroup>(_canvasGroupCache);
				var ignoreParent = false;
				for (var i = 0; i < _canvasGroupCache.Count; ++i)
				{
					if (!_canvasGroupCache[i].interactable)
					{
						allow = false;
						ignoreParent = true;
					}

					if (_canvasGroupCache[i].ignoreParentGroups)
					{
						ignoreParent = true;
					}
				}

				if (ignoreParent)
				{
					break;
				}
			}

			if (allow != isGroupAllowInteraction)
			{
				isGroupAllowInteraction = allow;
			}


			// The cache is static and shared by every list view, so it is emptied after each scan.
			_canvasGroupCache.Clear();
		}
		private static readonly List<UnityEngine.CanvasGroup> _canvasGroupCache = new List<UnityEngine.CanvasGroup>(); //＠一時的に利用するだけ

		//--[メンバ変数]------------------------------------------------------------
		// Callback
		// ※オブジェクトのイベント登録ではなく、ゲームオブジェクト外から設定する
		protected UIManager.EventCallback initializeItemCallback;
		protected UIManager.EventCallback itemDataChangedCallback;
		protected UIManager.EventCallback updateItemCallback;
		protected UIManager.EventCallback onPointerClickCallback;
		
		/// <summary>
		/// Starts true and is changed only by OnCanvasGroupChanged.
		/// </summary>
		protected bool isGroupAllowInteraction = true;
	}
}
