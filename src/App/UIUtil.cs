/*
 * Static helpers that register one shared click handler and parameter array on buttons through the
 * UIManager singleton, hide buttons chosen by a predicate, remove registrations, and poll the
 * Escape key. The EventInfo objects collected by AddEventHandler are what RemoveEventHandler needs
 * to undo those registrations.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using App;
using App.MasterData;
using Zenlavan;
using System;

namespace App
{
	/*
	 * 共通処理.
	 */
	internal static class UIUtil
	{
		/*
		 * ボタンイベントの追加.
		 */
		public static void AddEventHandler(List<Behaviour> uiList, UIManager.EventCallback handler, object[] obj, List<UIManager.EventInfo> eventInfo = null)
		{
			// A null list is ignored. Each element's GameObject gets the same handler and obj, and
			// when eventInfo is given, every returned EventInfo is appended to it for later
			// removal.
			if (uiList == null) return;
			
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			
			for (int i=0;i<uiList.Count;i++) {
				GameObject btnGo = uiList[i].gameObject;
				
				UIManager.EventInfo data = uiManager.SetButtonEvent(UIManager.LibraryType.uGUI, btnGo, handler, null, obj);
				
				if (eventInfo != null) {
					eventInfo.Add(data);
				}
			}
		}
		
		/// <summary>
		/// Array form of the same registration; obj defaults to null here.
		/// </summary>
		public static void AddEventHandler(Button[] btnList, UIManager.EventCallback handler, object[] obj = null, List<UIManager.EventInfo> eventInfo = null)
		{
			if (btnList == null) return;
			
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			
			for (int i=0;i<btnList.Length;i++) {
				GameObject btnGo = btnList[i].gameObject;
				
				UIManager.EventInfo data = uiManager.SetButtonEvent(UIManager.LibraryType.uGUI, btnGo, handler, null, obj);
				
				if (eventInfo != null) {
					eventInfo.Add(data);
				}
			}
		}
		
		public static void AddEventHandler(Button btn, UIManager.EventCallback handler, object[] obj = null, List<UIManager.EventInfo> eventInfo = null)
		{
			if (null == btn) return;
			
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			
			GameObject btnGo = btn.gameObject;
			UIManager.EventInfo data = uiManager.SetButtonEvent(UIManager.LibraryType.uGUI, btnGo, handler, null, obj);
			
			if (eventInfo != null) {
				eventInfo.Add(data);
			}
		}
		
		/// <summary>
		/// Takes the GameObject itself instead of a component, with the same null check and
		/// EventInfo collection.
		/// </summary>
		public static void AddEventHandler(GameObject btnGo, UIManager.EventCallback handler, object[] obj = null, List<UIManager.EventInfo> eventInfo = null)
		{
			if (null == btnGo) return;
			
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			
			UIManager.EventInfo data = uiManager.SetButtonEvent(UIManager.LibraryType.uGUI, btnGo, handler, null, obj);
			
			if (eventInfo != null) {
				eventInfo.Add(data);
			}
		}
		
      	public static void SetButtonDisable( List<Behaviour> uiList, Func<GameObject, bool> isDisable)
        {
            // Only ever deactivates: buttons for which isDisable returns true are turned off, the
            // rest keep their state, and a null predicate changes nothing.
            if (uiList == null) return;

			for (int i=0;i<uiList.Count;i++) {
				GameObject btnGo = uiList[i].gameObject;

                if (isDisable != null) {
                    if (isDisable(btnGo)) {
                        if (btnGo.activeSelf) btnGo.SetActive(false);
                    }
                }
			}
        }

        public static void SetButtonDisable( Button[] btnList, Func<GameObject, bool> isDisable)
        {
            if (btnList == null) return;

			for (int i=0;i<btnList.Length;i++) {
				GameObject btnGo = btnList[i].gameObject;

                if (isDisable != null) {
                    if (isDisable(btnGo)) {
                        if (btnGo.activeSelf) btnGo.SetActive(false);
                    }
                }
			}
        }



		/*
		 * ボタンイベントの削除.
		 */
		public static void RemoveEventHandler(List<UIManager.EventInfo> eventInfo)
		{
			// Unregisters each EventInfo recorded by AddEventHandler. The list itself is left as
			// it is.
			if (eventInfo == null) return;
			
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			
			for (int i=0;i<eventInfo.Count;i++) {
				UIManager.EventInfo data = eventInfo[i];
				
				uiManager.RemoveButtonEvent(data);
			}
		}

		/// <summary>
		/// True only in the frame the Escape key is released, which is also how Unity reports the
		/// Android back key.
		/// </summary>
		public static bool CheckBackButton()
		{
			//キーバック押した.
			if (Input.GetKeyUp(KeyCode.Escape))
				return true;

			return false;
		}
	}
}
