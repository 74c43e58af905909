/*
 * Lists quests and starts the mission step of the selection chain. StartScene takes the shared
 * QuestMain as the entry parameter, borrows its navigation bar, quest list view and selection
 * info, then fills the list from the quest master data and slides it in. Picking a row stores the
 * quest ID and enters SelectMission over the same QuestMain. Null results coming back from below
 * re-show this list; a filled selection info is passed upward through Exit, one level at a time.
 */
using System;
using UnityEngine;
using SLua;
using Zenlavan;
using App;

namespace App.Scene
{
	[DoNotToLua]
	public class SelectQuest : SceneBase {
		private QuestMain parent = null;
		// メインメニュー.
		private MenuTop.UIMenuTop uiMainMenu = null;
		// UI参照
		private QuestMain.QuestUI questUI = null;
		// リストビュー.
		private ListView listView = null;
		// 選択されてきた情報
		private QuestMain.QuestSelectInfo questSelectInfo = null;


		/// <summary>
		/// シーンの開始.
		/// </summary>
		protected override void StartScene() {
			//親参照取得
			parent = EntryParam as QuestMain;
			// EntryParam must be a QuestMain, since its members are read here without a null
			// check.
			uiMainMenu = parent.uiMainMenu;
			//選択情報参照取得
			questSelectInfo = parent.questSelectInfo;
			questUI = parent.questUI;

			listView = questUI.questListView;

			// 左ボタンハンドラをセット.
			uiMainMenu.navigationBar.SetButtonHandler(onLeftButton, null);

			createQuestList(questSelectInfo.category);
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

			// Null from the mission screen means back: the list slides back in reversed and the
			// back button is set again; any other result is forwarded up.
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
		/// クエストリストの作成.
		/// </summary>
		private void createQuestList(int category)
		{
			MasterData.Quest questManager = MasterDataManager.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Quest)) as MasterData.Quest;

			MasterData.Quest.QuestInfo[] questList = questManager.GetQuestList();


			//まずnullの回避する
			if (questList == null || null == listView)
				return;


			listView.SetPointerClickCallback(onItemSelectCallback);
			listView.SetItemDataChangedCallback(itemDataChangedCallback);


			//キーをユニークなものにしてItemDataに登録する
			MasterData.Quest.QuestInfo _work;

			for (int i = 0; i < questList.Length; i++)
			{
				_work = questList[i];
				//リスト要素の追加と構成
				listView.AddItemData<ListItemData>(_work.questId.ToString(), _work);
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
			// The handler is cleared first so the button cannot trigger a second exit during the
			// reverse slide-out.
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
			// The row's item data is the QuestInfo stored when the list was built.
			MasterData.Quest.QuestInfo quest = itemData.ItemData as MasterData.Quest.QuestInfo;

            //先にボタンOFFフェード
            uiMainMenu.navigationBar.SetButtonHandler(null, null);

			// The quest ID is stored as a string, and the raw questId is passed as the argument;
			// the mission screen turns it into a string.
			easeOutRequest(false, listView, 0.25f, () => {
				//選択情報に指定されたクエストidをセット
				questSelectInfo.questId = quest.questId.ToString();
				//次の画面の引数としてクエストIDを渡す
				EntrySubScene<SelectMission>(parent, quest.questId);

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

			MasterData.Quest.QuestInfo quest = itemData.ItemData as MasterData.Quest.QuestInfo;
		
			// Only Label_Name is filled, with the questId text.
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Name", quest.questId.ToString());
			return null;
		}

		/// <summary>
		/// リストのフェードイン開始.
		/// </summary>
		private void easeInRequest(bool isReverse, ListView listView, float time, System.Action callback)
		{
			// activeListView is set on slide-in and cleared on slide-out, so it names the list
			// currently on screen.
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
