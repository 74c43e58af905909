/*
 * Drives two stages of the battle result screen as step machines that are polled once per frame.
 * The first category's helpers take unlocked character ids from a queue and show one unlock dialog
 * at a time; the dialog's close callback returns to the data step, and the next button is enabled
 * once the queue runs dry. They also lay drop item boxes out in a row and pick the rank sprites.
 * The second category finds growth widgets under a fixed UI hierarchy in SetUp, attaches growth
 * data and level-up tables in SetUI, and then Update moves C2Step through the card animation, the
 * gauge fill or skip, an optional friend request dialog and the next button animation. Dialog and
 * web API callbacks move C2Step forward from outside the frame loop, which only idles in
 * FRIEND_PROMOTION_DISP and NEXT_WAIT.
 */
using System.Collections.Generic;
using Zenlavan;
using App;
using App.Scene;
using App.WebAPI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class ActionSystemUI
{
	public partial class ActionUI_ResultWindow : ActionUI_Base
	{
		#region CategoryOne
		public partial class ResultCategoryOne : ResultCategoryBase
		{
			/// <summary>
			/// Phases of the first result category; in this code the unlocked character phase hands
			/// control to NEXT_WAIT once there are no more ids to show.
			/// </summary>
			public enum eCATEGORY1_STEP
			{
				SETUP_RANK,              // 使用カード達成度ランク初期化
				SCORE_DISP,              // 達成度ランク表示
				REWARD_DISP,             // クリア報酬表示
				DROPITEM_DISP,           // 獲得アイテム表示
				UNLOCKED_CHARA_DISP,     // 解放キャラ表示
				NEXT_WAIT,               // 次へボタン待ち
			}
			public enum eREWARD_STEP
			{
				DATA_SET,                // クリア報酬設定
				DIALOG_DISP,             // クリア報酬表示
				END,                     // ステップ終了
			}
			/// <summary>
			/// Sub-steps for opening the drop boxes one by one; WaitOpenItemBox returns to OPENBOX
			/// after each box reports that it is open.
			/// </summary>
			public enum eOPEN_ITEMBOX_STEP
			{
				OPENBOX,                 // BOXを開く
				WAITOPEND,               // 開封演出終了待ち
				END,                     // ステップ終了
			}
			/// <summary>
			/// DATA_SET takes the next id from the queue, and DIALOG_DISP idles until the dialog
			/// close callback sets DATA_SET again.
			/// </summary>
			public enum eUNLOCKED_CHARA_STEP
			{
				DATA_SET,                // 解放キャラ設定
				DIALOG_DISP,             // 解放キャラ表示
				END,                     // ステップ終了
			}

			/// <summary>
			/// Groups a list of rewards under a single reward type.
			/// </summary>
			public class RewardInfo
			{
				public Reward.eRewardType type;				// 種類
				public List<Reward> rewards;				// 報酬
			}

			/**
			 * 宝箱が開かれたら次の宝箱を開ける
			 */
			private void WaitOpenItemBox()
			{
				// opendCount is the index of the box being opened, so raising it and returning to
				// OPENBOX targets the next box in mDropItemBoxList order.
				if (mDropItemBoxList[opendCount].IsOpened())
				{
					++opendCount;
					mOpenItemBoxStep = eOPEN_ITEMBOX_STEP.OPENBOX;
				}
			}

			/**
			* 解放キャラ演出
			*/
			private void UpdateUnlockedCharaDisp()
			{
				// One id is consumed per dialog. With a queue of [12, 34], id 12 is taken and its
				// dialog opens; closing it returns to DATA_SET, id 34 is taken and shown; after
				// that close the queue is empty and the step becomes NEXT_WAIT.
				switch (mUnlockedCharaStep)
				{
					case eUNLOCKED_CHARA_STEP.DATA_SET:

						// キューが無い場合は解放キャラはなかったものとして処理する(MALITH-474)
						if (mUnlockedCharaIds == null || mUnlockedCharaIds.Count <= 0)
						{
							C1Step = eCATEGORY1_STEP.NEXT_WAIT;

							// 次へボタンを有効化する
							SetNextButtonEnable();
							break;
						}

						// 解放ダイアログを開く
						int charaId = mUnlockedCharaIds.Dequeue();


						// 解放キャラが存在しなくなったならば次へ
						if (charaId == 0)
						{
							// An id of 0 ends the display the same way an empty queue does, even
							// if more ids are queued behind it.
							C1Step = eCATEGORY1_STEP.NEXT_WAIT;

							// 次へボタンを有効化する
							SetNextButtonEnable();
							break;
						}

						// The step is set before the dialog opens so later frames idle in
						// DIALOG_DISP instead of taking another id.
						mUnlockedCharaStep = eUNLOCKED_CHARA_STEP.DIALOG_DISP;
						OpenUnlockedCharaDialog(charaId);

						break;

					case eUNLOCKED_CHARA_STEP.DIALOG_DISP:
						// ダイアログのコールバックを待つ
						break;
				}
			}

			/** 
			 *  解放キャラ演出
			 */
			private void OpenUnlockedCharaDialog(int charaId)
			{
				// The dialog gets a fresh CharaData in which only the id and a level of 1 are
				// filled in.
				CharaData chardata = new CharaData();
				chardata.charaId = charaId;
				chardata.level = 1;

				// The close callback passed here is what brings the step back to DATA_SET.
				DialogBase dlg = CmnDialogUtil.CreateCharacterUnlockDialog(
					chardata,
					onClosedCharacterUnlockDialog,
					LocalSystem<UISystem>.Instance.GetUIRoot.transform,
					50
				);

				dlg.StartDisplay();

				// ユーザー情報を更新する
				SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(2u);
			}

			/* ダイアログ終了時のコールバック
			*/
			private object onClosedCharacterUnlockDialog(DialogBase instance, DialogBase.CallbackType status, object[] cbParam)
			{
				// The callback also fires for statuses other than Closed; those return at once and
				// leave the step at DIALOG_DISP.
				if (status != DialogBase.CallbackType.Closed)
				{
					return null;
				}

				// 解放キャラダイアログが閉じたので次の解放キャラを確認
				mUnlockedCharaStep = eUNLOCKED_CHARA_STEP.DATA_SET;

				return null;
			}

			/* 次へボタンを有効化する
			 */
			private void SetNextButtonEnable()
			{
				// Without the button object, or without a CanvasGroup on it, nothing is changed.
				if (mNextButtonObj == null)
				{
					return;
				}

				CanvasGroup cg = mNextButtonObj.GetComponent<CanvasGroup>();

				if (cg != null)
				{
					// Both flags are set: interactable lets controls under the group respond, and
					// blocksRaycasts lets the group receive pointer hits.
					cg.interactable = true;
					cg.blocksRaycasts = true;
				}
			}

			/* 達成度ランクの画像を設定する
			 */ 
			private void SetRankImage(string rank)
			{
				UISpriteList spriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_RESULT);

				// The sprite list and both image slots are required. Each known rank sets a
				// matching _00 and _01 sprite pair, and any other rank string leaves the current
				// sprites as they are.
				if (spriteList != null && mRankImages[0] != null && mRankImages[1] != null)
				{
					if (rank == "S")
					{
						mRankImages[0].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Master_00");
						mRankImages[1].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Master_01");
					}
					else if (rank == "A")
					{
						mRankImages[0].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Expert_00");
						mRankImages[1].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Expert_01");
					}
					else if (rank == "B")
					{
						mRankImages[0].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Stalwart_00");
						mRankImages[1].sprite = spriteList.Get("UI_BattleResult_Text_Rank_Stalwart_01");
					}
				}
			}

			/* ドロップアイテム箱を指定分追加する
			 */ 
			private void AddDropItemBox(int count)
			{
				// Returns at once when the container or the template is missing, so no boxes are
				// added.
				if (mDropItemContentObj == null || mDropItemBoxPref == null)
				{
					return;
				}

				// Each box is placed one template width to the right of the one before. With the
				// template at x = -200 and width 120, boxes land at -200, -80 and 40. The gapX
				// term is added at most once (zero for box 0) and is 0 here.
				float gapX = 0f;

				for (int i = 0; i < count; ++i)
				{
					// ゲームオブジェクトを生成する
					GameObject obj = (GameObject)GameObject.Instantiate(
						mDropItemBoxPref
					);
					// The clone is activated whether or not the template is active.
					obj.SetActive(true);

					// 名前を変更する
					obj.name = string.Format("ItemBox{0:D2}", i + 1);

					// リザルト二種のカテゴリ１配置位置のオブジェクトを親にする
					obj.transform.SetParent(mDropItemContentObj.transform);

					// ボックス間の間隔を計算する
					float width = mDropItemBoxPref.GetComponent<RectTransform>().sizeDelta.x;
					Vector3 pos = mDropItemBoxPref.transform.localPosition;

					float x = pos.x + width * i + gapX * Mathf.Min(1f, (float)i);

					// 座標を元オブジェクトに合わせる
					obj.transform.localPosition = new Vector3(x, pos.y, pos.z);
					// SetParent keeps the world position by default, so the local position and
					// scale are copied from the template after parenting. Names run ItemBox01,
					// ItemBox02 and so on; since i starts at 0 on every call, a second call reuses
					// the same names and positions.
					obj.transform.localScale = mDropItemBoxPref.transform.localScale;

					// アイテム箱制御クラスを生成する
					DropItemBox settled = new DropItemBox(
						obj,
						mParent.mRewardCardPref,
						mParent.mRewardItemPref
					);

					// List order matches creation order, which is the order opendCount walks
					// through.
					mDropItemBoxList.Add(settled);
				}
			}
		}
		#endregion CategoryOne

		#region CategoryTwo
		public partial class ResultCategoryTwo : ResultCategoryBase
		{
			/// <summary>
			/// Normal path: CARD_DISP, GAUGE_UPDATE, FRIEND_PROMOTION, optionally
			/// FRIEND_PROMOTION_DISP, then NEXT_DISP and NEXT_WAIT. Skip path: GAUGE_UPDATE_SKIP
			/// and GAUGE_UPDATE_SKIP_DISP, which rejoin at FRIEND_PROMOTION.
			/// </summary>
			public enum eCATEGORY2_STEP
			{
				CARD_DISP,            // 使用カードの表示
				GAUGE_UPDATE,         // 使用カードの経験値ゲージ増加
				GAUGE_UPDATE_SKIP,    // 経験値ゲージ増加スキップ
				GAUGE_UPDATE_SKIP_DISP,  // 経験値ゲージスキップから表示演出へ
				FRIEND_PROMOTION,     // 共闘フレンド昇格判定
				FRIEND_PROMOTION_DISP, // 共闘フレンド昇格ダイアログ中
				NEXT_DISP,            // 次へボタンの表示
				NEXT_WAIT,            // 次へボタンの押下待ち
			}

			/**
			 * ゲッター・セッター
			 */ 
			public eCATEGORY2_STEP C2Step { get; set; }			// カテゴリ２
			public Image mImageIcon;							// アイコン
			public Image mWaitingImageIcon;						// 待機アイコン
			public GameObject mCh1GrowthResultObj;				// 成長時効果オブジェクト
			public GameObject mCh2GrowthResultObj;				// 成長時効果オブジェクト
			public GameObject mSupportGrowthResultObj;			// 成長時効果オブジェクト
			public GameObject mLayoutBattleResultObj;			// リザルトレイアウト

			/// <summary>
			/// The support card array has four entries, but SetUI only reads the first
			/// MAX_SUPPORT_SLOT of them.
			/// </summary>
			public readonly int MAX_CARD_SLOT = 4;						// カードスロットの最大数	
			public readonly int MAX_SUPPORT_SLOT = 2;					// サポートスロットの最大数
			public ResultCardInfo[] mCh1EquipCards = new ResultCardInfo[4];         // Character1の装備カード
			public ResultCardInfo[] mCh2EquipCards = new ResultCardInfo[4];         // Character2の装備カード
			public ResultCardInfo[] mSupportEquipCards = new ResultCardInfo[4];     // サポートの装備カード

			/// <summary>
			/// SetUp fills these lists, four entries per character and two for support, and SetUI
			/// indexes them directly, so SetUp must run first. They are appended to and never
			/// cleared.
			/// </summary>
			public List<GrowthResult> mCh1GrowthResultList = new List<GrowthResult>();			// １Ｐの成長結果
			public List<GrowthResult> mCh2GrowthResultList = new List<GrowthResult>();			// ２Ｐの成長結果
			public List<GrowthResult> mSupportGrowthResultList = new List<GrowthResult>();		// サポートの成長結果


			public ResultCategoryTwo(ActionUI_ResultWindow parent) : base(parent)
			{
			}

			public override void SetUp(GameObject uiObj)
			{
				// A null root leaves every list empty.
				if (uiObj == null) {
					return;
				}

				CreatePlayerDeckInfo();

				// Only layers 1 and 2 of this animator are queried later, for the card intro and
				// the next button.
				mAnimator = uiObj.GetComponentInChildren<Animator>();
				mLayoutBattleResultObj = uiObj.transform.FindChild("UI_Layout_BattleResult").gameObject;
				mUiObj = uiObj.transform.FindChild("UI_Layout_BattleResult/Category_2").gameObject;

				// Child names are listed in slot order, so list index i pairs with equip card
				// index i, and SP is index 3.
				string[] objnames = new string[] { "TR_1", "TR_2", "TR_3", "SP" };
				string[] subobjnames = new string[] { "Support_1", "Support_2" };

				mCh1GrowthResultObj = mUiObj.transform.FindChild("Null_TR_SP_Ch1").gameObject;
				if (mCh1GrowthResultObj != null)
				{
					GameObject obj_icon = mCh1GrowthResultObj.transform.FindChild("Icon_Set/Face").gameObject;
					// The first character's face goes to mImageIcon and the second character's
					// face goes to mWaitingImageIcon.
					mImageIcon = obj_icon.GetComponent<Image>();
				
					for (int i = 0; i < objnames.Length; i++)
					{
						GameObject obj = mCh1GrowthResultObj.transform.FindChild(objnames[i]).gameObject;
				
						GrowthResult gr = new GrowthResult(obj);
						mCh1GrowthResultList.Add(gr);
					}
				}
				
				mCh2GrowthResultObj = mUiObj.transform.FindChild("Null_TR_SP_Ch2").gameObject;
				if (mCh2GrowthResultObj != null) {
					GameObject obj_icon = mCh2GrowthResultObj.transform.FindChild("Icon_Set/Face").gameObject;
					mWaitingImageIcon = obj_icon.GetComponent<Image>();

					for (int i = 0; i < objnames.Length; i++)
					{
						GameObject obj = mCh2GrowthResultObj.transform.FindChild(objnames[i]).gameObject;

						GrowthResult gr = new GrowthResult(obj);
						mCh2GrowthResultList.Add(gr);
					}
				}

				mSupportGrowthResultObj = mUiObj.transform.FindChild("Null_Support").gameObject;

				if (mSupportGrowthResultObj != null)
				{
					for (int i = 0; i < subobjnames.Length; i++)
					{
						GameObject obj = mSupportGrowthResultObj.transform.FindChild(subobjnames[i]).gameObject;
				
						GrowthResult gr = new GrowthResult(obj);
						mSupportGrowthResultList.Add(gr);
					}
				}
			}

			/* 結果をUIに設定する
			 */ 
			public override void SetUI(API_EndBattle.SendEndQuestInfo info, API_EndBattle.ResultData result, SmashModeParameter smashModeParam = null)
			{
				// プレイヤーキャラクターのリストを取得する
				ActionSystemParameter.Parameter actSysParam = LocalSystem<ActionSystem>.Instance.mParameter;
				// Index 0 is read without a length check; a second entry is optional.
				ActionSystemParameter.CharacterData[] chrDataList = actSysParam.mPlayerChrDataList;
				
				// １キャラ目とＰ２があれば２キャラ目のIDを取得
				int playerId_1st = chrDataList[0].mChrID;
				// -1 marks the absence of a second player and later hides that player's panel.
				int playerId_2nd = (chrDataList.Length >= 2) ? chrDataList[1].mChrID : -1;

				// １キャラ目分の成長情報を取得する
				List<GrowthData> growthData_1st = SelectGrowthCardDataByCharaId(result.growthCardList, playerId_1st);
				
				// カード数分ループ
				for (int i = 0; i < MAX_CARD_SLOT; i++)
				{
					// 使用カードが無い場合は飛ばす
					if (mCh1EquipCards[i] == null || mCh1EquipCards[i].cardData == null)
					{
						// Each slot is skipped when the card or its growth data is missing.
						// Otherwise the growth data is attached and a level-up table is built from
						// the rarity, the current level, the added levels and the cap for the
						// awake count.
						continue;
					}

					// 成長データを検索
					if (growthData_1st[i] == null)
					{
						continue;
					}

					// カードの結果情報を上書きする
					mCh1EquipCards[i].growthData = growthData_1st[i];

					// カードのレア度を取得
					int cardRarity = CardParamUtil.GetCardRarity(mCh1EquipCards[i].cardData);

					// 最大レベルを取得
					int targetLimitLevel = CardParamUtil.GetMaxLevelByAWakeCount(mCh1EquipCards[i].cardData.awakeCnt); 

					// カードレベルの経験値テーブルを修正する
					mCh1EquipCards[i].levelUpInfoQueue = CardParamUtil.CreateLevelUpExpTable(cardRarity, mCh1EquipCards[i].cardData.level,
																 growthData_1st[i].addLevel, targetLimitLevel);
				}

				// ２キャラ目分の成長情報を取得する
				List<GrowthData> growthData_2nd = SelectGrowthCardDataByCharaId(result.growthCardList, playerId_2nd);

				// カード数分ループ
				for (int i = 0; i < MAX_CARD_SLOT; i++)
				{
					// 使用カードが無い場合は飛ばす
					if (mCh2EquipCards[i] == null || mCh2EquipCards[i].cardData == null)
					{
						// Same per-slot work as for the first character, using the second
						// character's growth data.
						continue;
					}

					// 成長データを検索
					if (growthData_2nd[i] == null)
					{
						continue;
					}

					// カードの結果情報を上書きする
					mCh2EquipCards[i].growthData = growthData_2nd[i];

					// カードのレア度を取得
					int cardRarity = CardParamUtil.GetCardRarity(mCh2EquipCards[i].cardData);

					// 最大レベルを取得
					int targetLimitLevel = CardParamUtil.GetMaxLevelByAWakeCount(mCh2EquipCards[i].cardData.awakeCnt); 

					// カードレベルの経験値テーブルを修正する
					mCh2EquipCards[i].levelUpInfoQueue = CardParamUtil.CreateLevelUpExpTable(cardRarity, mCh2EquipCards[i].cardData.level,
								 												 growthData_2nd[i].addLevel, targetLimitLevel);
				}

				// サポート成長情報を取得する
				List<GrowthData> growthData_Support = SelectGrowthCardDataBySupport(result.growthCardList);

				// カード数分ループ
				for (int i = 0; i < MAX_SUPPORT_SLOT; i++)
				{
					// 使用カードが無い場合は飛ばす
					if (mSupportEquipCards[i] == null || mSupportEquipCards[i].cardData == null)
					{
						// Only the first MAX_SUPPORT_SLOT support cards are processed.
						continue;
					}

					// 成長データを検索
					if (growthData_Support[i] == null)
					{
						continue;
					}

					// カードの結果情報を上書きする
					mSupportEquipCards[i].growthData = growthData_Support[i];

					// カードのレア度を取得
					int cardRarity = CardParamUtil.GetCardRarity(mSupportEquipCards[i].cardData);

					// 最大レベルを取得
					int targetLimitLevel = CardParamUtil.GetMaxLevelByAWakeCount(mSupportEquipCards[i].cardData.awakeCnt); 

					// カードレベルの経験値テーブルを修正する
					mSupportEquipCards[i].levelUpInfoQueue = CardParamUtil.CreateLevelUpExpTable(cardRarity, mSupportEquipCards[i].cardData.level,
																 growthData_Support[i].addLevel, targetLimitLevel);
				}


				// キャラクター画像を取得する
				if (chrDataList[0] != null && mImageIcon != null) {

					// アイコンの画像名を作成
					string file_name = "mdl" + chrDataList[0].mTypeId.PadLeft(4, '0');

					// アイコン取得してセット
					mImageIcon.sprite = LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get(file_name);
				}

				// ２キャラ目との間でOSを分割して表示を設定する
				for (int i = 0; i < 3; i++) {
					// Slots 0 to 2 and slot 3 are set in separate statements, but list index and
					// card index still match one to one.
					mCh1GrowthResultList[i].SetUI(mCh1EquipCards[i]);
				}
				mCh1GrowthResultList[3].SetUI(mCh1EquipCards[3]);

				if (mCh2GrowthResultObj != null) {
					// Hiding the panel does not remove its entries, so they still run in
					// UpdateExpGauge and must report done for IsUpdatedAll.
					if (playerId_2nd != -1) {
						setVisibleUI(mCh2GrowthResultObj, true);

						// キャラクター画像を取得する
						if (chrDataList[1] != null && mWaitingImageIcon != null) {
							// アイコンの画像名を作成
							string file_name = "mdl" + chrDataList[1].mTypeId.PadLeft(4, '0');

							// アイコン取得してセット
							mWaitingImageIcon.sprite = LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get(file_name);
						}

						for (int i = 0; i < 3; i++) {
							mCh2GrowthResultList[i].SetUI(mCh2EquipCards[i]);
						}
					
						mCh2GrowthResultList[3].SetUI(mCh2EquipCards[3]);
					}
					else {
						setVisibleUI(mCh2GrowthResultObj, false);
					}
				} 

				// Support widgets are set from the first two support cards.
				for (int i = 0; i < MAX_SUPPORT_SLOT; i++) {
					mSupportGrowthResultList[i].SetUI(mSupportEquipCards[i]);
				}
			}

			/* ステップを開始する
			 */ 
			public override void Start()
			{
				// The step always restarts at the card intro.
				C2Step = eCATEGORY2_STEP.CARD_DISP;
	
				/**
				 * スキップ対応のため、タッチコラムを追加する
				 * ※設定したオブジェクトが空になってもタッチコラムが残るため、ゲームオブジェクトを制御はしない
				 */ 
				SetTouchScreen();
			}

			public override void Update()
			{
				// Steps without work here wait for a callback or an outside change of C2Step.
				switch (C2Step)
				{
					// カード表示
					case eCATEGORY2_STEP.CARD_DISP:
						UpdateCardDisp();
						break;
					// カード経験値更新
					case eCATEGORY2_STEP.GAUGE_UPDATE:
						UpdateExpGauge();
						break;
					case eCATEGORY2_STEP.GAUGE_UPDATE_SKIP:
						UpdateSkipExpGauge();
						break;

					// スキップから普通表示へ戻る
					case eCATEGORY2_STEP.GAUGE_UPDATE_SKIP_DISP:
						UpdateSkipNextDisp();
						break;

					// 共闘フレンド昇格判定
					case eCATEGORY2_STEP.FRIEND_PROMOTION:
						UpdateFriendPromotion();
						break;

				
					case eCATEGORY2_STEP.FRIEND_PROMOTION_DISP:
						break;

					// 次へボタン表示
					case eCATEGORY2_STEP.NEXT_DISP:
						UpdateNextDisp();
						break;
					// 次へボタンを押せる状態になったかどうか
					case eCATEGORY2_STEP.NEXT_WAIT:
						break;
				}	
			}

			private void UpdateCardDisp()
			{
				// カード表示演出が終わったかどうか
				if (mAnimator != null)
				{
					// Waits until layer 1 is in the intro state and has played through once
					// (normalized time 1 or more). With no animator, the step stays in CARD_DISP.
					AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(1);
			
					if (stateInfo.fullPathHash == Animator.StringToHash("Category_2.Category2_IN_1")
						&& stateInfo.normalizedTime >= 1.0f)
					{
						C2Step = eCATEGORY2_STEP.GAUGE_UPDATE;
					}
				}
			}

			/// <summary>
			/// Every growth entry is ticked each frame, and the step moves on only after all of
			/// them report done.
			/// </summary>
			private void UpdateExpGauge()
			{
				if (mCh1GrowthResultList != null) {
					for (int i = 0; i < mCh1GrowthResultList.Count; ++i) {
						mCh1GrowthResultList[i].Update();
					}
				}
				if (mCh2GrowthResultList != null) {
					for (int i = 0; i < mCh2GrowthResultList.Count; ++i) {
						mCh2GrowthResultList[i].Update();
					}
				}
				if (mSupportGrowthResultList != null) {
					for (int i = 0; i < mSupportGrowthResultList.Count; ++i) {
						mSupportGrowthResultList[i].Update();
					}
				}

				if (IsUpdatedAll()) {
					C2Step = eCATEGORY2_STEP.FRIEND_PROMOTION;
				}
			}


			/// <summary>
			/// Returns false at the first unfinished entry; empty or null lists count as finished.
			/// </summary>
			private bool IsUpdatedAll()
			{
				if (mCh1GrowthResultList != null) {
					for (int i = 0; i < mCh1GrowthResultList.Count; ++i) {
						if (!mCh1GrowthResultList[i].IsUpdated()) {
							return false;
						}					
					}
				}
				if (mCh2GrowthResultList != null) {
					for (int i = 0; i < mCh2GrowthResultList.Count; ++i) {
						if (!mCh2GrowthResultList[i].IsUpdated()) {
							return false;
						}					
					}
				}
				if (mSupportGrowthResultList != null) {
					for (int i = 0; i < mSupportGrowthResultList.Count; ++i) {
						if (!mSupportGrowthResultList[i].IsUpdated()) {
							return false;
						}					
					}
				}
				
				return true;
			}

			private void UpdateSkipExpGauge()
			{
				// 演出終了
				int animHashCode = Animator.StringToHash("Category_2.Category2_IN_1");
				// Jumps the layer 1 intro to its end so UpdateSkipNextDisp can see a finished
				// state on a later frame.
				mAnimator.Play(animHashCode, 1, 1.0f);

				// 経験値の変動を即終了する処理
				if (mCh1GrowthResultList != null) {
					for (int i = 0; i < mCh1GrowthResultList.Count; ++i) {
						// Each gauge is driven straight to its final value instead of being
						// animated.
						mCh1GrowthResultList[i].FinalUpdate();
					}
				}
				if (mCh2GrowthResultList != null) {
					for (int i = 0; i < mCh2GrowthResultList.Count; ++i) {
						mCh2GrowthResultList[i].FinalUpdate();
					}
				}
				if (mSupportGrowthResultList != null) {
					for (int i = 0; i < mSupportGrowthResultList.Count; ++i) {
						mSupportGrowthResultList[i].FinalUpdate();
					}
				}

				// 次へボタンの表示へ移行
				C2Step = eCATEGORY2_STEP.GAUGE_UPDATE_SKIP_DISP;
			}

			private void UpdateNextDisp()
			{
				// 次へボタン表示演出が終わったかどうか
				if (mAnimator != null)
				{
					// Watches layer 2 until the next button ON state has played through once, then
					// leaves the result screen by setting the global step.
					AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(2);

					if (stateInfo.fullPathHash == Animator.StringToHash("NextStage_Button.ON")
						&& stateInfo.normalizedTime >= 1.0f)
					{
						C2Step = eCATEGORY2_STEP.NEXT_WAIT;

						// 戦果画面を抜ける
						LocalSystem<ActionSystem>.Instance.GSTEP = ActionSystem.GStep.RESULT_END;

					}
				}
			}

			// パートナー昇格を考慮する処理
			private void UpdateSkipNextDisp()
			{
				if (mAnimator != null)
				{
					// Same finish check as UpdateCardDisp, but the skip path goes on to the friend
					// promotion check.
					AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(1);
			
					if (stateInfo.fullPathHash == Animator.StringToHash("Category_2.Category2_IN_1")
						&& stateInfo.normalizedTime >= 1.0f)
					{
						C2Step = eCATEGORY2_STEP.FRIEND_PROMOTION;
					}
				}
			}


			/// <summary>
			/// Kept so the request error callback can put the friend's name into its messages.
			/// </summary>
			private string mRequestFriendName = null;


			/**
			 * 共闘フレンドの昇格を確認する
			 */
			private void UpdateFriendPromotion()
			{
				// The helper record needs at least six fields: 0 is the user id, 3 is compared to
				// 3, 4 is the name and 5 is a bool. bool.Parse and int.Parse throw a
				// FormatException on malformed text.
				bool isFriendPromoting = false;

				// ヘルパーの情報を取得する
				string[] helperInfo = LocalSystem<ActionSystem>.Instance.GetSelectedHelperData();

				if (helperInfo != null && helperInfo.Length >= 6)
				{
					bool isFriend = bool.Parse(helperInfo[5]);
					if (isFriend)
					{
						int lastfriend = int.Parse(helperInfo[3]);
						// A dialog opens only when field 5 is true and field 3 equals 3; every
						// other case goes straight to the next button.
						if (lastfriend == 3)
						{
							string gameUserId = helperInfo[0];
							var friendName = mRequestFriendName = helperInfo[4];

							// フレンド申請の確認ダイアログを出す
							LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
							string winTitle = string.Empty;
							string winMes = textMapper.GetText("3000.InGame_FriendPromotion_DialogMessage");
							winMes = string.Format(winMes, friendName);
							LocalDialogCtrl dlgCtrl = LocalDialogCtrl.GetInstance(SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP"),
																				  LocalSystem<UISystem>.Instance.GetUIRoot.transform);
							// The left button carries the No text and the right button carries the
							// Yes text, matching the Left and Right cases in the callback.
							dlgCtrl.OpenTwoButton(winTitle,
												  winMes,
												  textMapper.GetText("3000.InGame_FriendRequestDialogNo"),
												  textMapper.GetText("3000.InGame_FriendRequestDialogYes"));
							// ダイアログの閉じるコールバックを無効化する
							dlgCtrl.setCloseButtonVisible(false);
							dlgCtrl.SetCallback(delegate (DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
							{
								// The first callback parameter is the pressed button; any button
								// type other than Left or Right does nothing.
								LocalDialogCtrl.CallbackButtonType btnType = (LocalDialogCtrl.CallbackButtonType)dialogCbParams[0];
								switch (btnType)
								{
									case LocalDialogCtrl.CallbackButtonType.Right:
										// はい
										CallRequestFriendAPI(gameUserId);
										// The loading overlay starts here, and the API success,
										// error and network callbacks each end it.
										LocalSystem<NowLoading>.Instance.StartLoading_S();
										break;
									case LocalDialogCtrl.CallbackButtonType.Left:
										// いいえ
										NextStageButtonDisp();
										break;
								}
								return null;
							}
							, null);
							isFriendPromoting = true;

						}

					}

				}

				// 昇格中の処理
				if (isFriendPromoting)
				{
					// The step idles in FRIEND_PROMOTION_DISP until a dialog or API callback calls
					// NextStageButtonDisp.
					C2Step = eCATEGORY2_STEP.FRIEND_PROMOTION_DISP;
				}
				else
				{
					// 次へボタンに移行
					NextStageButtonDisp();
				}
			}

			private void CallRequestFriendAPI(string gameuserId)
			{
				var api = new API_RequestFriend(
					gameuserId,
					RequestFriendApiCBComplete,
					RequestFriendApiCBError,
					NetworkSystemErrorCB
				);

				api.Call(false);

			}

			/// <summary>
			/// A successful request goes straight to the next button.
			/// </summary>
			private void RequestFriendApiCBComplete(string result_info, int result_code, API_RequestFriend.ResultData result)
			{
				// 次へボタンへ
				NextStageButtonDisp();

				// ローディング終了
				LocalSystem<NowLoading>.Instance.EndLoading_S();
			}


			/// <summary>
			/// Known error codes map to localized messages, and two of them format in the stored
			/// friend name. When there is a message, the next button waits for the common window's
			/// close delegate; for an empty or unknown code it is shown at once.
			/// </summary>
			private EnhancedEnumerator RequestFriendApiCBError(string result_info, int result_code)
			{
				if (!string.IsNullOrEmpty(result_info))
				{
					string win_mes = string.Empty;

					switch (result_info)
					{
						case "max_value":                   //フレンドいっぱい
							win_mes = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("1500.Friend_List_Max");
							break;
						case "max_value_target":            //相手がフレンドいっぱい
							win_mes = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("1500.Friend_List_Max_Target");
							break;
						case "friend_status_request":       //リクエストされて止まっている
							string reqWinMes = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("3000.InGame_FriendRequest_Came");
							win_mes = string.Format(reqWinMes, mRequestFriendName);
							break;
						case "friend_status_waiting":       //待機中
							string waitingWinMes = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("3000.InGame_Friend_Requested");
							win_mes = string.Format(waitingWinMes, mRequestFriendName);
							break;
						default:

							break;
					}

					// CommandListに送れないのでコールバックで代替する
					if (!string.IsNullOrEmpty(win_mes))
					{
						SingletonGO<CommonWindow>.Instance.SetUp(
							null,
							win_mes,
							Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("1500.Friend_List_Max_Pop_Close"),
							delegate()
							{
								// 共通ウィンドウボタン音再生
								SoundPlayer.OK();
								NextStageButtonDisp();
							}
					);
						// ローディング終了
						LocalSystem<NowLoading>.Instance.EndLoading_S();

						return EnhancedEnumerator.NOP();
					}

				}

				// 次へボタンに戻る
				NextStageButtonDisp();

				// ローディング終了
				LocalSystem<NowLoading>.Instance.EndLoading_S();
				
				return null;
			}

			/// <summary>
			/// A network failure is treated like a declined request: the next button appears and
			/// loading ends.
			/// </summary>
			private void NetworkSystemErrorCB()
			{
				// 次へボタンに移行
				NextStageButtonDisp();

				// ローディング終了
				LocalSystem<NowLoading>.Instance.EndLoading_S();
			}

			/// <summary>
			/// Every path out of the friend check ends here: no promotion, the No button, API
			/// success, an API error or a network error. The trigger starts the animation that
			/// UpdateNextDisp watches.
			/// </summary>
			private void NextStageButtonDisp()
			{
				// 次へボタンに移行
				if (mAnimator != null)
				{
					mAnimator.SetTrigger("NextStage");
				}
				C2Step = eCATEGORY2_STEP.NEXT_DISP;
			}


		}
		#endregion CategoryTwo
	}
}
