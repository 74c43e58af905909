/*
 * Holds the quest selection state shared by the quest, party and battle scenes, and sends the
 * player into a quest. Load reads the master lists and the deck list, then chains the map progress
 * request, the helper request and the pop-up prefab load before it runs the callback. The lists
 * and dialogGO are therefore ready only once that callback runs. Sortie and GoNextQuest both end
 * in startQuest, which posts the start request and passes the result to the adventure entry or the
 * battle entry. The event-ended error code opens a notice dialog instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App.Scene
{
	/// <summary>
	/// クエスト・パーティ・戦闘の各シーンが共有するクエストの状態と出撃処理
	/// </summary>
	public class QuestGO : MonoBehaviour
	{
		public const string QUEST_BUNDLE_NAME = "ui/menu/quest.assetbundle";

		// 状態値からアイコンのトリガー名(パート 1:ロック 2:解除、ステージ 10:ロック 20:解除 50:クリア)
		public static readonly Dictionary<int, string> STATUS_TRIGGER_NAME = new Dictionary<int, string>()
		{
			{ 0, "New" }, { 1, "Lock" }, { 2, "Open" }, { 10, "Lock" }, { 20, "Open" }, { 50, "Clear" },
		};

		// 開催曜日の表示(0は制限なし)
		public static readonly string[] WEEK_TBL = { string.Empty, "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

		// 直接遷移で選んだクエストまで開くか
		public static bool keepQuestAtDirecSend;

		public Map.MapInfo[] mapList;
		public Part.PartInfo[] partList;
		public Quest.QuestInfo[] questList;
		public List<API_GetMapPlayList.MapData> mapDataList;
		public List<API_GetHelperList.HelperData> helperList;
		public List<DeckData> deckList;
		public API_GetQuestPlayList.QuestPlayList questPlayList;

		public API_GetMapPlayList.MapData selectingMapData;
		public API_GetQuestPlayList.QuestStageData selectingStageData;
		public DeckData selectingDeckData;
		public API_GetHelperList.HelperData selectingHelper;
		public API_GetHelperList.SupportCardData selectingSupportCard;
		public int selectingDetailTab;

		// 直接遷移先の map,part,quest,hard
		public List<int> directSendIdList = new List<int>() { 0, 0, 0, 0 };

		// ダイアログのプレハブ
		public GameObject dialogGO;

		private Home _home;

		/// <summary>
		/// マスターとデッキを取り込み、マップ進捗と助っ人を取得してからcallback
		/// </summary>
		public void Load( Home home, Action callback )
		{
			_home = home;
			MasterDataManager master = Singleton<MasterDataManager>.GetInstance();
			mapList = master.GetAccessObject<Map>().GetMapList();
			partList = master.GetAccessObject<Part>().GetPartList();
			questList = master.GetAccessObject<Quest>().GetQuestList();
			deckList = new List<DeckData>( SingletonGO<UserDataManager>.Instance.GetData<UDDeckData>().GetDeckList() );
			// The player's main deck is selected at first, looked up in the deck list that was
			// just copied.
			selectingDeckData = API_GetDeckUserDataAllList.GetDeckDataFromId( deckList, SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.mainDeckId );

			new API_GetMapPlayList( ( mapInfo, mapCode, maps ) =>
			{
				mapDataList = maps.dataList;
				new API_GetHelperList( ( helperInfo, helperCode, helpers ) =>
				{
					// A null helper list is replaced by an empty one, so later code can read it
					// without a null check.
					helperList = helpers.helperList ?? new List<API_GetHelperList.HelperData>();
					// The prefab load is the last step, so the callback runs only after both
					// requests and the load have finished.
					loadDialog( callback );
				}, null ).Call();
			}, null ).Call();
		}

		/// <summary>
		/// 選択中のマップ進捗(一覧の最新)
		/// </summary>
		public API_GetMapPlayList.MapData GetMapData()
		{
			if( mapDataList != null )
			{
				// Looks up the entry with the same map and part as the current selection, so the
				// newest progress is returned. selectingMapData must be set. With no list or no
				// match, the selection itself is returned.
				API_GetMapPlayList.MapData data = mapDataList.Find( x => x.mapId == selectingMapData.mapId && x.partId == selectingMapData.partId );
				if( data != null ) return data;
			}
			return selectingMapData;
		}

		/// <summary>
		/// 選択中のデッキと助っ人でクエストへ出撃する
		/// </summary>
		public void Sortie( Quest.QuestInfo questInfo )
		{
			string[] helperData = null;
			// Helper data is sent only for a chosen helper with a non-empty user id. In that case
			// selectingSupportCard must also be set, because its id is read.
			if( selectingHelper != null && !string.IsNullOrEmpty( selectingHelper.gameuserId ) )
			{
				// The fields go in this order: user id, helper type, then support card id.
				helperData = new string[] { selectingHelper.gameuserId, selectingHelper.type.ToString(), selectingSupportCard.id.ToString() };
			}
			startQuest( questInfo, selectingDeckData.deckId, helperData, selectingSupportCard, _home.EntryBattle, _home.EntryAdventure );
		}

		/// <summary>
		/// 戦闘後に続けて次のクエストへ出撃する
		/// </summary>
		public void GoNextQuest( NextBattle scene, Quest.QuestInfo questInfo, int deckId, string[] helperData, API_GetHelperList.SupportCardData supportCard )
		{
			// The pop-up prefab is loaded again first, so dialogGO is set before startQuest can
			// open the event-ended dialog.
			loadDialog( () => startQuest( questInfo, deckId, helperData, supportCard, scene.EntryBattle, scene.EntryAdventure ) );
		}

		/// <summary>
		/// イベント終了のお知らせ
		/// </summary>
		public void OpenEventEndedDialog()
		{
			LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance( dialogGO );
			dialog.needShowCloseButton = false;
			dialog.OpenOneButton( string.Empty, textMapper.GetText( "1100.Quest_Event_Ended" ), textMapper.GetText( "1100.Quest_Close" ) );
			dialog.SetCallback( ( dialogTarget, dialogType, dialogCbParams ) =>
			{
				// The menu title button is re-enabled only while the Home given to Load still
				// exists; touch blocking is lifted in either case.
				if( _home ) _home.SetMenuTitleButtonInteractable( true );
				LocalSystem<FadeCtrl>.Instance.SetDontTouch( false );
				return null;
			} );
		}

		// ダイアログのプレハブを読んでからcallback
		private void loadDialog( Action callback )
		{
			CoroutineManager.BeginSerializer()
				.Add( ResourceLoader.LoadPrefabFromResources( "UI/Common/", "UI_Canvas_Window_PopUP", SingletonGO<UIManager>.GetInstance().GetRootContent( "UIRootMain" ).parent, false ), obj =>
				{
					dialogGO = obj as GameObject;
					callback();
					return null;
				} )
				.AsStart( "QuestGO" );
		}

		// StartQuestの結果で冒険(冒険付きのクエスト)か戦闘へ
		private void startQuest( Quest.QuestInfo questInfo, int deckId, string[] helperData, API_GetHelperList.SupportCardData supportCard,
			Action<Battle.BattleStartParam> toBattle, Action<Adventure.AdventureStartParam> toAdventure )
		{
			API_StartBattle.SendStartQuestInfo send = new API_StartBattle.SendStartQuestInfo();
			send.map_id = questInfo.mapId;
			send.part_id = questInfo.partId;
			send.quest_id = questInfo.questId;
			send.is_hard = questInfo.isHard;
			send.deck_id = deckId;
			// helperData is null when no helper was chosen.
			send.helper_data = helperData;

			new API_StartBattle( send, ( resultInfo, resultCode, result ) =>
			{
				Battle.BattleStartParam param = new Battle.BattleStartParam();
				param.mQuestInfo = send;
				param.mBattleInfo = result;
				param.mSelectingSupportCard = supportCard;
				// Holds the quest that getNextQuest finds. It is null when this quest has the
				// highest order in its part and difficulty.
				param.mNextQuestInfo = getNextQuest( questInfo );
				// A positive index sends the player to the adventure first, with mIsGoBattle set.
				// For example, index 0 goes straight to battle and index 2 goes to the adventure.
				param.mIsGoAdv = 0 < questInfo.index;
				if( param.mIsGoAdv )
				{
					Adventure.AdventureStartParam adv = new Adventure.AdventureStartParam();
					adv.mBattleStartParam = param;
					adv.mIsGoBattle = true;
					toAdventure( adv );
				}
				else
				{
					toBattle( param );
				}
			}, ( resultInfo, resultCode ) =>
			{
				// Any other error code returns null here. The event-ended code opens the notice
				// and returns a no-op enumerator.
				if( resultCode != API_StartBattle.QUEST_EVENT_ENDED ) return null;
				OpenEventEndedDialog();
				return EnhancedEnumerator.NOP();
			} ).Call();
		}

		// 同じパート・難易度で表示順が次のクエスト(無ければnull)
		private Quest.QuestInfo getNextQuest( Quest.QuestInfo questInfo )
		{
			Quest.QuestInfo next = null;
			// Uses the master quest list when questList is null.
			foreach( Quest.QuestInfo info in questList ?? Singleton<MasterDataManager>.GetInstance().GetAccessObject<Quest>().GetQuestList() )
			{
				// Keeps only quests with the same map, part and difficulty whose order is higher
				// than the current one.
				if( info.mapId != questInfo.mapId || info.partId != questInfo.partId || info.isHard != questInfo.isHard || info.questOrder <= questInfo.questOrder ) continue;
				// Picks the smallest order above the current one, whatever order the list is in.
				// With orders 5, 1 and 3 and a current order of 1, the quest with order 3 is
				// returned.
				if( next == null || info.questOrder < next.questOrder ) next = info;
			}
			return next;
		}
	}
}
