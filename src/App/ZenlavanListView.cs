/*
 * Helpers that set up ListView components and slide them sideways. InitListView adds a ListView to
 * an existing RectTransform and sizes its grid from the item prefab. LVUtil_initListView instead
 * instantiates a prefab, places it one parent width to the right and uses a fixed capacity of 10.
 * The ease requests move a list in from off-side or out to one side by running a sine or cosine
 * coroutine on the caller's MonoBehaviour.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;

namespace App {
	//-------------------------------------------------
	/** LVUtil
	 */
	internal static class LVUtil
	{
		public static T InitListView<T>( 
			ListViewBase.Direction 	direct
			, RectTransform 		listViewTrans
			, string 				objName
			, GameObject 			itemPrefab
			, Type 					itemType = null
			, int 					maxPerLine = 1
			, int 					maxItem = 10 ) where T : ListView
		{
			// A null item type falls back to ListItem.
			if (null == itemType)
			{
				itemType = typeof(ListItem);
			}

			UIManager uiMng = SingletonGO<UIManager>.GetInstance();
			GameObject goOfListView = listViewTrans.gameObject;
			uiMng.AddObject( objName, goOfListView );
			T lv = goOfListView.AddComponent<T>();

			RectTransform rt = lv.GetComponent<RectTransform>();
			// These early returns give null even though the component has already been added and
			// registered.
			if (null == rt)
			{
				return null;
			}

			RectTransform itemRt = itemPrefab.transform as RectTransform;
			if (null == itemRt)
			{
				return null;
			}

			// The cell size comes from the item prefab's rect, truncated to int.
			int gridW = (int)itemRt.rect.width;
			int gridH = (int)itemRt.rect.height;

			Rect rect = rt.rect;
			Vector2 min = rect.min;
			Vector2 max = rect.max;
			// The view rect is grown by one cell at both ends along the scroll axis. For example,
			// a 400 px tall view with 100 px items gives a 600 px rect.
			if (direct == ListViewBase.Direction.Vertical) {
				min.y -= gridH;
				max.y += gridH;
			}
			else {
				min.x -= gridW;
				max.x += gridW;
			}
			rect.min = min;
			rect.max = max;
			
			lv.AutoPixelPerfect = false;
			lv.Initialize(itemPrefab, itemType, maxItem, rect);
			
			if (direct == ListViewBase.Direction.Vertical)
			{
				// The step along the scroll axis is negated: rows step down by gridH, and columns
				// step by -gridW.
				lv.SetGridLayout(ListViewBase.Direction.Vertical, gridW, -gridH, maxPerLine);
			}
			else
			{
				lv.SetGridLayout(ListViewBase.Direction.Horizontal, -gridW, gridH, maxPerLine);
			}

			return lv;
		}
	}

	//-------------------------------------------------
	/** ListViewUtility
	 */
	internal static class ListViewUtility
	{
		public static T LVUtil_initListView<T>(
			UIManager			uiMng,
			RectTransform		parent,
			string				objName,
			GameObject			prefab,
			GameObject			itemPrefab,
			int					gridW,
			int					gridH,
			Type				itemType) where T : ListView
		{
			GameObject o = UnityEngine.Object.Instantiate(prefab) as GameObject;
			T lv = null;
			
			if( null == o )
			{
				return null;
			}

			o.name = objName;
			o.transform.SetParent(parent, false);
			
			uiMng.AddObject( objName, o );
			
			lv = o.AddComponent<T>();

			RectTransform rt = lv.GetComponent<RectTransform>();
			if( null == rt )
			{
				return null;
			}
			
			Rect	rect		= rt.rect;
			Vector2	min			= rect.min;
			Vector2	max			= rect.max;
			
			min.y -= gridH;
			max.y += gridH;
			
			rect.min		= min;
			rect.max		= max;
			
			//---------------------------------------------------------
			// ★位置はUIに合わせて右へ生成
			Vector2 pos		= lv.LocalPosition;
			// Starts one parent width to the right, ready to be eased in.
			pos.x			= parent.rect.width;
			lv.LocalPosition= pos;

			lv.AutoPixelPerfect = false;
			lv.Initialize( itemPrefab, itemType, 10, rect );
			// Rows are spaced 4 units beyond the item height; for example, gridH 80 gives a step
			// of -84.
			lv.SetGridLayout( ListViewBase.Direction.Vertical, gridW, -(gridH+4), 1 );
			
			return lv;
		}

		public static T LVUtil_initListView<T>(
			UIManager			uiMng,
			RectTransform		parent,
			string				objName,
			GameObject			prefab,
			GameObject			itemPrefab,
			int					gridW,
			int					gridH) where T : ListView
		{
			return ListViewUtility.LVUtil_initListView<T>( uiMng, parent, objName, prefab, itemPrefab, gridW, gridH, typeof(ListItem));
		}
		//-------------------------------------------------
		public static UnityEngine.UI.Text LVUtil_setListItemLabel( ListItem	listItem, string labelName, string text )
		{
			if( null == listItem ) return null;
			var	go	= listItem.GetCachedGraphic( labelName ) as UnityEngine.UI.Text;
			if( null == go ) return null;
			go.text	= text;
			return go;
		}

		/** LVUtil_easeCoroutine
		 */
		private static IEnumerator LVUtil_easeCoroutine(	bool isEaseIn,
															ListView listView,
															float fromX,
															float toX,
															float time,
															Action callback )
		{
			Vector2 pos = listView.LocalPosition;
			float t = 0f;
			float tmp	= 0;

			// 90度
			const float pi_h = Mathf.PI * 0.5f;

			// Progress p is clamped so the last frame lands exactly on toX. Both weights, 1 -
			// sin(p·π/2) for ease-in and cos(p·π/2) for ease-out, fall from 1 to 0. At p = 0.5
			// they are about 0.29 and 0.71. If time is 0 or less, the loop is skipped and only the
			// callback and deactivation run.
			while(t < time)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}

				tmp = t / time;

				if (isEaseIn)
				{
					tmp = 1f - Mathf.Sin(pi_h * tmp);
				}
				else
				{
					tmp = Mathf.Cos(pi_h * tmp);
				}
				
				pos.x = (fromX * tmp) + (toX * (1f - tmp));
				listView.LocalPosition = pos;
				
				yield return null;
			}

			// The callback runs before an eased-out list is deactivated.
			if (callback != null)
			{
				callback();
			}

			if (!isEaseIn)
			{
				listView.gameObject.SetActive(false);
			}

		}

		public static void LVUtil_easeInRequest(	MonoBehaviour owner,
													float width,
													bool isReverse,
													ListView listView,
													float time,
													Action callback )
		{
			if (null == listView)
			{
				return;
			}

			Vector2 pos = listView.LocalPosition;

			// With isReverse the list starts at -width, otherwise at +width; either way it ends at
			// x = 0.
			if (isReverse)
			{
				pos.x = -width;
			}
			else
			{
				pos.x = width;
			}

			listView.gameObject.SetActive(true);
			listView.InputDisabled = false;
			
			// The coroutine runs on owner, so disabling or destroying owner stops the slide, and
			// its callback never runs.
			owner.StartCoroutine(
				ListViewUtility.LVUtil_easeCoroutine(	true,
														listView,
														pos.x,
														0,
														time,
														callback));
		}

		public static void LVUtil_easeOutRequest(	MonoBehaviour owner,
													float width,
													bool isReverse,
													ListView listView,
													float time,
													Action callback )
		{
			if (null == listView)
			{
				return;
			}
			
			Vector2 pos = listView.LocalPosition;

			// Without isReverse the list leaves toward -width, with it toward +width. Input is
			// disabled at once, and the list is deactivated after the slide.
			if (!isReverse)
			{
				width *= -1f;
			}

			listView.InputDisabled = true;
			
			owner.StartCoroutine(
				ListViewUtility.LVUtil_easeCoroutine(	false,
														listView,
														pos.x,
														width,
														time,
														callback));
		}
	}

} //App
