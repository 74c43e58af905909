/*
 * Shows a helper list inside the quest screen and reports the chosen helper upward. StartScene
 * takes the QuestMain given as the entry parameter and borrows its navigation bar, helper list
 * view and shared selection info. It then fills the list and slides it in. Picking a row slides
 * the list out, writes the helper ID into the shared selection info and exits with that object.
 * The back button slides the list out in the reverse direction and exits with null.
 */
using System;
using UnityEngine;
using SLua;
using Zenlavan;
using App;
namespace App.Scene
{
	[DoNotToLua]
	public class SelectHelper : SceneBase
	{
		private QuestMain parent = null;
		// メインメニュー.
		private MenuTop.UIMenuTop uiMainMenu = null;
		private QuestMain.QuestUI questUI = null;
		// リストビュー.
		private ListView listView = null;
		//選択してきた情報
		private QuestMain.QuestSelectInfo questSelectInfo = null;

		/// <summary>
		/// Row payload stored as each list item's ItemData, read back by both list callbacks.
		/// </summary>
		private class HelperData
		{
			public string  helperId = null;
			public string  nickname = null;
			public int rank = 0;
		}
		/// <summary>
		/// シーンの開始.
		/// </summary>
		protected override void StartScene()
		{
			//親参照取得
			parent = EntryParam as QuestMain;
			// EntryParam must be a QuestMain, since its members are read here without a null
			// check.
			uiMainMenu = parent.uiMainMenu;
			//選択情報参照取得
			questSelectInfo = parent.questSelectInfo;
			questUI = parent.questUI;
			listView = questUI.helperListView;

			// 左ボタンハンドラをセット.
			uiMainMenu.navigationBar.SetButtonHandler(onLeftButton, null);

			createHelperList();
		}

		/// <summary>
		/// サブシーンの終了を呼び出し元のシーンに報告.
		/// </summary>
		protected override void EndSubSceneNotify(SceneBase endScene, SceneBase.EndStatus endStatus, object resultParam)
		{
			if(SceneBase.EndStatus.Succeeded != endStatus)
			{
				return;
			}

			// A null result re-shows this list with the reversed slide and restores the back
			// button; any other result is forwarded upward through Exit.
			if(null == resultParam)
			{
				easeInRequest(true, listView, 0.25f, null);
				// 左ボタンハンドラをセット.
				uiMainMenu.navigationBar.SetButtonHandler(onLeftButton, null);
			}
			else
			{
				Exit(resultParam);
			}
		}

		/// <summary>
		/// ヘルパーリストの作成.
		/// </summary>
		private void createHelperList()
		{
			if(null == listView)
				return;
			listView.SetPointerClickCallback(onItemSelectCallback);
			listView.SetItemDataChangedCallback(itemDataChangedCallback);

			// リストアイテムを追加.
			//仮ヘルパーを10ほど作る
			for (int i = 0; i < 10; i++)
			{
				HelperData helper = new HelperData();
				// For i = 7 the key is G0100_0007 and the nickname helper_0007; four-digit padding
				// keeps the ten keys distinct.
				helper.helperId = string.Format("G0100_{0:D4}",i);
				helper.nickname = string.Format("helper_{0:D4}",i);
				helper.rank = i;

				//キーはユニークであること
				listView.AddItemData<ListItemData>(helper.helperId, helper);
			}
				
			listView.RepositionItem();

			// 初期スクロール位置.
			listView.ScrollPosition = new Vector2(0.0f, 1.0f);

			easeInRequest(false, listView, 0.25f, null);
		}

		/// <summary>
		/// 左ボタン.
		/// </summary>
		private object onLeftButton(GameObject target, object[] cbParams)
		{
			// The handler is cleared before the slide-out so a second press cannot start another
			// exit while the animation runs.
			uiMainMenu.navigationBar.SetButtonHandler(null, null);

			easeOutRequest(true, listView, 0.25f, () => {
				Exit(null);
			});

			return null;
		}

		/// <summary>
		/// リストアイテムが押された時のコールバック.
		/// </summary>
		private object onItemSelectCallback(GameObject target, object[] cbParams)
		{
			ListItem listItem = cbParams[0] as ListItem;
			ListItemData itemData = cbParams[1] as ListItemData;
			if (null == listItem || null == itemData)
				return null;

			HelperData helper = itemData.ItemData as HelperData;

			//先にボタンOFFフェード
			uiMainMenu.navigationBar.SetButtonHandler(null, null);

			// The helper ID is written and Exit called only in the completion callback, after the
			// list has finished sliding out; isReverse is false here, unlike the back path.
			easeOutRequest(false, listView, 0.25f, () => {

				//選択情報にヘルパーIDをセット
				questSelectInfo.helperId = helper.helperId;
				Exit(questSelectInfo);
			});

			return null;
		}

		/// <summary>
		/// リストの項目をセットする.
		/// </summary>
		private object itemDataChangedCallback(GameObject target, object[] cbParams)
		{
			ListItem listItem = cbParams[0] as ListItem;
			ListItemData itemData = cbParams[1] as ListItemData;
			if (null == listItem || null == itemData)
				return null;

			HelperData helper = itemData.ItemData as HelperData;
		
			// Labels are found by name on the row, so the row prefab needs Label_Name and
			// Label_Rank children.
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Name", helper.nickname);
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Rank", helper.rank.ToString());
			return null;
		}
		/// <summary>
		/// リストのフェードイン開始.
		/// </summary>
		private void easeInRequest(bool isReverse, ListView listView, float time, System.Action callback)
		{
			// activeListView holds the list currently on screen: set when a list slides in,
			// cleared when one slides out.
			questUI.activeListView = listView;
			ListViewUtility.LVUtil_easeInRequest(this, questUI.contentRoot.rect.width, isReverse, listView, time, callback);
		}
		private void easeOutRequest(bool isReverse, ListView listView, float time, System.Action callback)
		{
			questUI.activeListView = null;
			ListViewUtility.LVUtil_easeOutRequest(this, questUI.contentRoot.rect.width, isReverse, listView, time, callback);
		}
	}
}
