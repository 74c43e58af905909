/*
 * Lists missions for the chosen quest and hands off to helper selection. StartScene takes the
 * shared QuestMain as the entry parameter and the quest ID as the argument, then loads two
 * localized captions and fills the mission list from the quest master data. Picking a row stores
 * the mission ID in the shared selection info and enters SelectHelper over the same QuestMain.
 * When the helper screen ends, a null result re-shows this list, and a filled result is passed on
 * through Exit. The back button exits with null.
 */
using System;
using UnityEngine;
using SLua;
using Zenlavan;
using App;

namespace App.Scene
{
	[DoNotToLua]
	public class SelectMission : SceneBase
	{

		// UI親.
		private QuestMain parent = null;
		// メインメニュー.
		private MenuTop.UIMenuTop uiMainMenu = null;
		private QuestMain.QuestUI questUI = null;
		//受け渡された,選ばれたメニューのID
		private string questId;
		// リストビュー.
		private ListView listView = null;
		//選択してきた情報
		private QuestMain.QuestSelectInfo	questSelectInfo = null;
		//テキスト用
		private string textStamina;
		private string textBattle;

		/// <summary>
		/// シーンの開始.
		/// </summary>
		protected override void StartScene()
		{
			//親参照取得
			parent = EntryParam as QuestMain;
			uiMainMenu = parent.uiMainMenu;
			//選択情報参照取得
			questSelectInfo = parent.questSelectInfo;
			//引数としてクエストIDを受け取る
			questId = (null != Argument) ? Argument.ToString() : null;
			questUI = parent.questUI;


			var sceneContainer = Singleton<LocalizeManager>.GetInstance(true);
			var localizedTextMapper = sceneContainer.TextMapper;
			listView = questUI.missionListView;

			//ローカライズで読みやすく参照
			textStamina = localizedTextMapper.GetText("1100.Quest_Stamina");
			textBattle = localizedTextMapper.GetText("1100.Quest_BattleNum");


			// 左ボタンハンドラをセット.
			uiMainMenu.navigationBar.SetButtonHandler(onLeftButton, null);

			createMissionList(questId);
		}

		/// <summary>
		/// サブシーンの終了を呼び出し元のシーンに報告.
		/// </summary>
		protected override void EndSubSceneNotify(SceneBase endScene, SceneBase.EndStatus endStatus, object resultParam)
		{
			// Only a Succeeded end of the helper screen is acted on; any other status leaves the
			// screen as it is.
			if(SceneBase.EndStatus.Succeeded != endStatus)
			{
				return;
			}

			// Null from the helper screen means back: the list slides back in and the back button
			// is set again.
			if(null == resultParam)
			{
				easeInRequest(true, listView, 0.25f, null);
				// 左ボタンハンドラをセット.
				uiMainMenu.navigationBar.SetButtonHandler(onLeftButton, null);
			}
			else
			{
				// A non-null result is the selection info filled by the helper screen, passed up
				// unchanged.
				Exit(resultParam);
			}
		}

		/// <summary>
		/// ミッションリストの作成.
		/// </summary>
		private void createMissionList(string questId)
		{

			MasterData.Quest questManager = MasterDataManager.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Quest)) as MasterData.Quest;

			MasterData.Quest.QuestInfo[] missionList = questManager.GetQuestList();

			// A null array or missing listView returns before any callback is set; an empty array
			// adds no rows but still slides the empty list in.
			if(missionList == null || null == listView)
				return;


			// Caption labels are set by the initialise callback from the localized texts, while
			// the data-changed callback sets the per-row values.
			listView.SetInitializeItemCallback(onItemInitializeCallback);

			listView.SetPointerClickCallback(onItemSelectCallback);
			listView.SetItemDataChangedCallback(itemDataChangedCallback);


		
			// リストアイテムを追加.
			MasterData.Quest.QuestInfo work;
			for (int i = 0; i < missionList.Length; i++)
			{
				work = missionList[i];
				// Rows are keyed by the questId text, and the list needs these keys to be unique.
				listView.AddItemData<ListItemData>(work.questId.ToString(), work);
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
			ListItem listItem1 = cbParams[0] as ListItem;
			ListItemData itemData = cbParams[1] as ListItemData;
			if (null == listItem1 || null == itemData)
				return null;
			MasterData.Quest.QuestInfo mission = itemData.ItemData as MasterData.Quest.QuestInfo;

            //先にボタンOFFフェード
            uiMainMenu.navigationBar.SetButtonHandler(null, null);

			// After the slide-out, the mission ID is stored and SelectHelper is entered with the
			// same QuestMain, so both screens share one selection info; its result returns through
			// EndSubSceneNotify.
			easeOutRequest(false, listView, 0.25f, () => {
				//選択情報にミッションのIDセット
				questSelectInfo.missionId = mission.questId.ToString();
				EntrySubScene<SelectHelper>(parent);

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

			MasterData.Quest.QuestInfo mission = itemData.ItemData as MasterData.Quest.QuestInfo;
		
			// The name label shows the questId, while the stamina and battle counts are fixed
			// text.
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Name", mission.questId.ToString());
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_StaminaNum", "10");
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_BattleNum", "3");
			return null;
		}

		/// <summary>
		/// リストの項目を初期化する.
		/// </summary>
		private object onItemInitializeCallback(GameObject target, object[] cbParams)
		{
			ListItem listItem = cbParams[0] as ListItem;
			if (null == listItem)
				return null;

			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Stamina", textStamina);
			ListViewUtility.LVUtil_setListItemLabel(listItem, "Label_Battle", textBattle);
			
			return null;
		}

		/// <summary>
		/// リストのフェードイン開始.
		/// </summary>
		private void easeInRequest(bool isReverse, ListView listView, float time, System.Action callback)
		{
			// Setting activeListView when a list slides in and clearing it on slide-out keeps the
			// shared QuestUI pointing at the visible list.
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
