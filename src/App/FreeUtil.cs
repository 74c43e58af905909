using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// Small helpers shared by the menus: animator triggers, waits, list views, banners.
	/// </summary>
	public static class FreeUtil
	{
		/// <summary>A horizontal drag longer than this swipes.</summary>
		public const float DRAG_SCROLL_DISTANCE = 50f;

		/// <summary>
		/// Sets a trigger of the given layer's state machine; an inactive animator drops it.
		/// </summary>
		public static void SetTrigger(Animator animator, string trigger, int layer = 0)
		{
			if (animator == null || !animator.isActiveAndEnabled) return;
			animator.SetTrigger(trigger);
		}

		/// <summary>
		/// Sets the trigger, then waits until the layer's state has played once.
		/// </summary>
		public static IEnumerator SetTriggerAndWait(Animator animator, string trigger, int layer = 0)
		{
			SetTrigger(animator, trigger, layer);
			yield return null;
			while (animator != null && animator.isActiveAndEnabled && animator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1.0f)
			{
				yield return null;
			}
		}

		/// <summary>
		/// SetTriggerAndWait, then the callback.
		/// </summary>
		public static IEnumerator SetTriggerAndWaitPlus(Animator animator, string trigger, int layer = 0, Action callback = null)
		{
			IEnumerator wait = SetTriggerAndWait(animator, trigger, layer);
			while (wait.MoveNext()) yield return wait.Current;
			if (callback != null) callback();
		}

		/// <summary>
		/// Waits one frame, then calls the callback.
		/// </summary>
		public static IEnumerator WaitOneTime(Action callback = null)
		{
			yield return null;
			if (callback != null) callback();
		}

		public static IEnumerator WaitAnyTime(float seconds, Action callback)
		{
			yield return new WaitForSeconds(seconds);
			if (callback != null) callback();
		}

		/// <summary>
		/// Shows the texture of the bundle at path (kept in dict) in the image.
		/// </summary>
		public static IEnumerator LoadImage(Dictionary<string, AssetBundleHandleBase> dict, string path, string assetName, Image image)
		{
			AssetBundleHandleBase handle;
			if (!dict.TryGetValue(path, out handle) || handle == null)
			{
				EnhancedEnumerator load = ResourceLoader.LoadAssetBundlePPF(path);
				while (load.MoveNext()) yield return load.Current;
				handle = load.Current as AssetBundleHandleBase;
				if (handle == null) yield break;
				dict[path] = handle;
			}
			EnhancedEnumerator asset = handle.LoadAssetAsync<Texture2D>(assetName);
			while (asset.MoveNext()) yield return asset.Current;
			AssetBundleAssetObject obj = asset.Current as AssetBundleAssetObject;
			Texture2D tex = obj != null ? obj.Asset as Texture2D : null;
			if (tex != null && image != null)
			{
				image.sprite = Utility.CreateSpriteFromTex2D(tex);
				image.enabled = true;
			}
		}

		/// <summary>
		/// "3日", "5時間" or "12分": the largest unit of the span.
		/// </summary>
		public static string GetRemainingTimeString(TimeSpan span)
		{
			if (0 < span.Days) return span.Days + "日";
			if (0 < span.Hours) return span.Hours + "時間";
			return Math.Max(0, span.Minutes) + "分";
		}

		public static T InitListView<T>(ListViewBase.Direction direction, RectTransform listViewTrans, string objName, GameObject itemPrefab, Type itemType = null, int maxPerLine = 1, int maxItem = 10) where T : ListView
		{
			return LVUtil.InitListView<T>(direction, listViewTrans, objName, itemPrefab, itemType, maxPerLine, maxItem);
		}

		/// <summary>
		/// InitListView with the grid cells scaled to itemScale of the item's size.
		/// </summary>
		public static T InitListViewEX<T>(ListViewBase.Direction direction, RectTransform listViewTrans, string objName, GameObject itemPrefab, Type itemType, int maxPerLine, int maxItem, float itemScale) where T : ListView
		{
			T lv = InitListView<T>(direction, listViewTrans, objName, itemPrefab, itemType, maxPerLine, maxItem);
			RectTransform itemRt = itemPrefab.transform as RectTransform;
			if (lv == null || itemRt == null) return lv;
			int gridW = (int)(itemRt.rect.width * itemScale);
			int gridH = (int)(itemRt.rect.height * itemScale);
			if (direction == ListViewBase.Direction.Vertical)
				lv.SetGridLayout(direction, gridW, -gridH, maxPerLine);
			else
				lv.SetGridLayout(direction, -gridW, gridH, maxPerLine);
			return lv;
		}
	}
}
