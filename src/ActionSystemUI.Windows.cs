/*
 * Drives several battle-screen windows of ActionSystemUI: button handlers for the continue window,
 * a tutorial dialog that waits for its loaded objects before setting up a tutorial controller, and
 * a two-stage battle result window. The result window's Init starts a coroutine that waits for
 * mResultObj, then SetUp finds child objects by fixed paths and builds two category objects that
 * share this parent's dialog bundle and prefabs. SetUI pushes the end-of-battle data into both
 * categories. InAnim shows the window and starts category one, which the parent's per-frame Update
 * steps through rank, score, reward dialogs, drop boxes and unlocked characters. The Next button
 * then switches Update over to category two.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine.UI;
using App;
using App.Scene;
using App.WebAPI;

public partial class ActionSystemUI
{
	public partial class ActionUI_ContinueWindow : ActionSystemUI.ActionUI_Base
	{
		/// <summary>
		/// Plays the OK sound, then leaves for the main menu, passing true to GotoMainMenu.
		/// </summary>
		private void OnButtonThreeNo()
		{
			App.SoundPlayer.OK();
			App.LocalSystem<ActionSystem>.Instance.GotoMainMenu(true);
		}

		/// <summary>
		/// Restarts the window request through the CoroutineManager under the name "RequestWindow"
		/// with the NORMAL window type.
		/// </summary>
		private void OnButtonThreeBack()
		{
			App.SoundPlayer.OK();
			SingletonGO<CoroutineManager>.Instance.StartCO("RequestWindow", RequestWindow(WINDOW_TYPE.NORMAL), null, null, false);
		}

		/// <summary>
		/// Reads layer 0 only. It returns true only while the animator is in Open or Close and
		/// normalizedTime has reached 1, meaning at least one full play. Any other state returns
		/// false, so a caller polling this keeps waiting.
		/// </summary>
		public bool isEndAnim()
		{
			AnimatorStateInfo animatorStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);

			if (animatorStateInfo.fullPathHash == Animator.StringToHash("Base Layer.Open")
					|| animatorStateInfo.fullPathHash == Animator.StringToHash("Base Layer.Close"))
			{
				return animatorStateInfo.normalizedTime >= 1f;
			}

			return false;
		}

		public void ReqShopSelectWindow()
		{
			// Uses the same "RequestWindow" coroutine name as the back button, but with the SHOP
			// window type.
			SingletonGO<CoroutineManager>.Instance.StartCO("RequestWindow", RequestWindow(WINDOW_TYPE.SHOP), null, null, false);
		}

		/// <summary>
		/// Sets all five buttons of the two-button and three-button layouts at once, so both
		/// layouts lock and unlock together.
		/// </summary>
		private void SetButtonInteractable(bool flag)
		{
			mButtonTwoOk.interactable = flag;
			mButtonTwoNo.interactable = flag;
			mButtonThreeOk.interactable = flag;
			mButtonThreeNo.interactable = flag;
			mButtonThreeBack.interactable = flag;
		}
	}

	public class ActionUI_TutorialDialog : ActionSystemUI.ActionUI_Base
	{
		public GameObject mTutorialObj;
		public TutorialDialogCtrl mTutorialDialogCtrl;
		Animator mAnimator = null;
		Text mTipsTxt = null;
		Text mBtnTxt = null;
		Text mPageTxt = null;
		Image mTipsImgae = null;

		/// <summary>
		/// Does nothing once mInit is set. If no CoroutineManager exists yet, setup does not start
		/// and mInit stays false, so a later Init call can try again.
		/// </summary>
		public override void Init()
		{
			if(mInit)
				return;

			if (SingletonGO<CoroutineManager>.IsInstance)
			{
				SingletonGO<CoroutineManager>.Instance.StartCoroutine(CoroutineSetupData());
			}
		}

		protected override IEnumerator CoroutineSetupData()
		{
			// ローディング終了待ち
			while (this.mObj == null || this.mTutorialObj == null)
			{
				// Polls once per frame until both the layout object and the tutorial object have
				// been assigned.
				yield return null;
			}

			// ポーズボタンを外す
			GameObject btn = this.mObj.transform.FindChild("UI_Layout_Battle/Button_Pause").gameObject;

			if(btn)
				btn.SetActive(false);

			TutorialManager tuManager = SingletonGO<TutorialManager>.Instance;

			// A new TutorialDialogCtrl is added to the tutorial object and registered with the
			// TutorialManager before its Init enumerator runs.
			mTutorialDialogCtrl = this.mTutorialObj.AddComponent<TutorialDialogCtrl>();
			tuManager.SetTutorialDialog(mTutorialDialogCtrl);

			// Until the ZAKO_CLEAR step is cleared, the dialog is set up for BATTLE_ZAKO; after
			// that it uses BATTLE_BOSS.
			EnhancedEnumerator e = null;
			// 現在のステップにあったゲームデータの設定
			if (!tuManager.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR))
			{
				e = mTutorialDialogCtrl.Init(TutorialManager.TUTORIAL_TYPE.BATTLE_ZAKO);
			}
			else
			{
				e = mTutorialDialogCtrl.Init(TutorialManager.TUTORIAL_TYPE.BATTLE_BOSS);
			}

			// The controller's enumerator is stepped by hand, one MoveNext per frame, rather than
			// yielded to Unity. mInit is set only after it finishes.
			while(e.MoveNext())
			{
				yield return null;
			}

			// チュートリアルオブジェクトのセットアップが完了
			mInit = true;
		}
	}
	
	public partial class ActionUI_ResultWindow : ActionSystemUI.ActionUI_Base
	{
		/// <summary>
		/// Shared base for the result categories. It keeps the parent window, the UI root and an
		/// animator. Its hooks are empty, so a subclass overrides only what it needs. The parent
		/// calls them in the order SetUp, SetUI, Start, then Update every frame.
		/// </summary>
		public class ResultCategoryBase
		{
			protected ActionSystemUI.ActionUI_ResultWindow mParent;
			protected GameObject mUiObj;
			protected Animator mAnimator;

			public ResultCategoryBase(ActionSystemUI.ActionUI_ResultWindow parent)
			{
				mParent = parent;
			}

			public virtual void SetUp(GameObject uiObj)
			{
			}

			public virtual void SetUI(API_EndBattle.SendEndQuestInfo info, API_EndBattle.ResultData result, SmashModeParameter smashModeParam=null)
			{
			}

			public virtual void Update()
			{
			}

			public virtual void Start()
			{
			}

			/// <summary>
			/// Returns quietly if the object is null or has no Text component.
			/// </summary>
			public void setTextUI(GameObject txtObj, string str)
			{
				if(txtObj == null)
				{
					return;
				}

				Text text = txtObj.GetComponent<Text>();

				if(text != null)
				{
					text.text = str;
				}
			}

			/// <summary>
			/// Returns quietly on a null object; otherwise it just toggles the object's active
			/// state.
			/// </summary>
			public void setVisibleUI(GameObject uiObj, bool visible)
			{
				if(uiObj == null)
				{
					return;
				}

				uiObj.SetActive(visible);
			}
		}

		public class ResultCardInfo
		{
			public string name;
			public CardData cardData;
			public GrowthData growthData;
			public Queue<LevelUpInfo> levelUpInfoQueue;
		}

		public partial class ResultCategoryOne : ResultCategoryBase
		{
			/// <summary>
			/// This many drop boxes are created in SetUp and filled in SetUI. Drop entries past
			/// index 9 get no box.
			/// </summary>
			public const int MAX_ITEM_BOX = 10;

			/// <summary>
			/// C1Step is the outer stage. mRewardStep, mOpenItemBoxStep and mUnlockedCharaStep
			/// remember where each stage is across frames.
			/// </summary>
			private eCATEGORY1_STEP mC1Step;
			public eCATEGORY1_STEP C1Step{get {return mC1Step;} set { mC1Step = value;}}
			private eREWARD_STEP mRewardStep;
			private eOPEN_ITEMBOX_STEP mOpenItemBoxStep;
			private eUNLOCKED_CHARA_STEP mUnlockedCharaStep;

			public API_EndBattle.ResultData mResult;
			public Queue<RewardInfo> mRewardInfoQueue;

			GameObject mNextButtonObj = null;

			protected Animator mRankAnimator = null;
			protected Image[] mRankImages = null;

			/// <summary>
			/// Built only when the result carries unlocked character ids.
			/// </summary>
			private Queue<int> mUnlockedCharaIds;

			private GameObject mNoDamageObj;
			private GameObject mNoContinueObj;
			private GameObject mAllSurviveObj;

			public List<DropItemBox> mDropItemBoxList = new List<DropItemBox>();

			private GameObject mDropItemContentObj;
			private GameObject mDropItemBoxPref;

			/// <summary>
			/// Reset to 0 when the score animation finishes and the reward stage begins.
			/// </summary>
			public int mRewardCount = 0;
			public readonly int REWARD_TYPE_NUM = 2;
			/// <summary>
			/// Index of the next drop box that OpenDropItemBox will open.
			/// </summary>
			private int opendCount = 0;

			public ResultCategoryOne(ActionSystemUI.ActionUI_ResultWindow parent) : base(parent){}

			/// <summary>
			/// A null uiObj leaves every field null. SetUI then returns early because mUiObj is
			/// null.
			/// </summary>
			public override void SetUp(GameObject uiObj)
			{
				if(uiObj == null)
					return;

				// ベーストランスフォーム
				mAnimator = uiObj.GetComponentInChildren<Animator>();
				// Each FindChild result is dereferenced directly, so the prefab must contain every
				// path used here.
				mUiObj = uiObj.transform.FindChild("UI_Layout_BattleResult/Category").gameObject;

				// ドロップアイテム
				mDropItemContentObj = mUiObj.transform.FindChild("Item/Content").gameObject;
				// Child_00 is stored as the box template before the loop below deactivates it, so
				// the reference stays valid while the object is hidden.
				mDropItemBoxPref = mDropItemContentObj.transform.FindChild("UI_Parts_ItemBox_Child_00").gameObject;
				string[] itemObjNames = {
					"UI_Parts_ItemBox_Child_00",
					"UI_Parts_ItemBox_Child_01",
					"UI_Parts_ItemBox_Child_02",
					"UI_Parts_ItemBox_Child_03",
					"UI_Parts_ItemBox_Child_04"
				};
				for(int i=0;i<itemObjNames.Length;++i)
				{
					if(mDropItemContentObj.transform.FindChild(itemObjNames[i]) != null)
					{
						mDropItemContentObj.transform.FindChild(itemObjNames[i]).gameObject.SetActive(false);
					}
				}

				// SetUI fills boxes only when this list holds at least MAX_ITEM_BOX entries.
				AddDropItemBox(MAX_ITEM_BOX);

				// ランク表示
				GameObject rankObj = mUiObj.transform.FindChild("Rank").gameObject;
				// Two rank images; SetRankImage later receives result.rank.
				mRankImages = new Image[2];
				mRankImages[0] = rankObj.transform.FindChild("ImaTex_Master_00").gameObject.GetComponent<Image>();
				mRankImages[1] = rankObj.transform.FindChild("ImaTex_Master_01").gameObject.GetComponent<Image>();
				mRankAnimator = rankObj.GetComponent<Animator>();

				// 次へボタン
				mNextButtonObj = uiObj.transform.FindChild("UI_Layout_BattleResult/Category/Button_Next").gameObject;

				// The three badge labels are localized once here, not on every SetUI call.
				LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance(true).TextMapper;

				// ノーダメージ
				mNoDamageObj = mUiObj.transform.FindChild("No/NoDamage").gameObject;
				mNoDamageObj.transform.FindChild("Text_NoDamage").GetComponent<Text>().text = textMapper.GetText("3000.InGame_Result_Clear_NoDamage");

				// ノーコンティニュー
				mNoContinueObj = mUiObj.transform.FindChild("No/NoContinue").gameObject;
				mNoContinueObj.transform.FindChild("Text_NoContinue").GetComponent<Text>().text = textMapper.GetText("3000.InGame_Result_Clear_NoContinue");

				// オール生存
				mAllSurviveObj = mUiObj.transform.FindChild("No/AllSurvival").gameObject;
				mAllSurviveObj.transform.FindChild("Text_AllSurvival").GetComponent<Text>().text = textMapper.GetText("3000.InGame_Result_Clear_AllSurvive");
			}

			/// <summary>
			/// Returns before storing the result if SetUp found no UI.
			/// </summary>
			public override void SetUI(API_EndBattle.SendEndQuestInfo info, API_EndBattle.ResultData result, SmashModeParameter smashModeParam=null)
			{
				if (mUiObj == null)
				{
					return;
				}

				mResult = result;

				// 評価基準
				bool isTimeSucces = false;
				bool isDamageSucces = false;
				bool isComboSucces = false;
				// All three flags default to false, so with no smash parameter every icon shows
				// the Cros sprite. Time passes when clear_time is at or below EvaluationTime;
				// damage and combo pass when they reach their thresholds. For example, with
				// EvaluationTime 120 and clear_time 95, time passes; with EvaluationCombo 50 and
				// max_kengeki 49, combo fails.
				if(smashModeParam != null && smashModeParam.mSubstance != null)
				{
					isTimeSucces = smashModeParam.mSubstance.EvaluationTime >= info.clear_time;
					isDamageSucces = smashModeParam.mSubstance.EvaluationDamage <= info.total_damage;
					isComboSucces = smashModeParam.mSubstance.EvaluationCombo <= info.max_kengeki;
				}

				// 評価アイコン画像
				UISpriteList spriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_RESULT);

				// クリアタイム
				GameObject txtObj= mUiObj.transform.FindChild("ClearTime/Text_ClearTime_Num").gameObject;
				this.setTextUI(txtObj, info.clear_time.ToString());
				GameObject iconObj = mUiObj.transform.FindChild("ClearTime/Icon").gameObject;
				iconObj.GetComponent<Image>().sprite = isTimeSucces ? spriteList.Get("UI_BattleResult_Icon_Rank_Stone") :
					spriteList.Get("UI_BattleResult_Icon_Rank_Cros");

				// 最大コンボ数
				txtObj= mUiObj.transform.FindChild("Combo/Text_Combo_Num").gameObject;
				this.setTextUI(txtObj, info.max_kengeki.ToString());
				iconObj = mUiObj.transform.FindChild("Combo/Icon").gameObject;
				iconObj.GetComponent<Image>().sprite = isComboSucces ? spriteList.Get("UI_BattleResult_Icon_Rank_Stone") :
					spriteList.Get("UI_BattleResult_Icon_Rank_Cros");

				// 総ダメージ
				txtObj= mUiObj.transform.FindChild("Damage/Text_Damage_Num").gameObject;
				this.setTextUI(txtObj, info.total_damage.ToString());
				iconObj = mUiObj.transform.FindChild("Damage/Icon").gameObject;
				iconObj.GetComponent<Image>().sprite = isDamageSucces ? spriteList.Get("UI_BattleResult_Icon_Rank_Stone") :
					spriteList.Get("UI_BattleResult_Icon_Rank_Cros");

				// スコア
				txtObj= mUiObj.transform.FindChild("TotalScore/Text_Score_Num").gameObject;
				this.setTextUI(txtObj, info.score.ToString());
				txtObj = mUiObj.transform.FindChild("TotalCredit/Text_Score_Num").gameObject;
				// The credit row shows result.rewardMoney from the server result, not a value from
				// info.
				this.setTextUI(txtObj, result.rewardMoney.ToString());

				// NoDamage follows is_no_damage directly, but the other two are inverted:
				// NoContinue shows when is_continue is false, and AllSurvival shows when is_death
				// is false.
				this.setVisibleUI(mNoDamageObj, info.is_no_damage);
				this.setVisibleUI(mNoContinueObj, !info.is_continue);
				this.setVisibleUI(mAllSurviveObj, !info.is_death);

				// ランク
				this.SetRankImage(result.rank);

				// ドロップアイテム
				if (mDropItemBoxList != null && mDropItemBoxList.Count >= MAX_ITEM_BOX)
				{
					// With 3 drops, boxes 0 to 2 get SetUI and boxes 3 to 9 are hidden. A null
					// dropList hides all ten boxes.
					for (int i = 0; i < MAX_ITEM_BOX; i++)
					{
						if (result.dropList != null && result.dropList.Length > i)
						{
							mDropItemBoxList[i].SetUI( result.dropList[i] );
						}
						else
						{
							mDropItemBoxList[i].SetVisible( false );
						}
					}
				}

				// 各報酬演出まとめ
				mRewardInfoQueue = new Queue<RewardInfo>();
				// Rewards are queued in the order RANK, REPEAT, EVENT, and UpdateRewardDisp opens
				// one dialog per entry in that order. Null or empty arrays add no entry. The
				// single repeat reward is wrapped in a one-element list.
				if (result.rankReward != null && 0 < result.rankReward.Length)
				{
					RewardInfo info2 = new RewardInfo();
					info2.type = Reward.eRewardType.RANK;
					info2.rewards = new List<Reward>(result.rankReward);
					mRewardInfoQueue.Enqueue(info2);
				}
				if (result.repeatReward != null)
				{
					RewardInfo info2 = new RewardInfo();
					info2.type = Reward.eRewardType.REPEAT;
					Reward[] rewards = {result.repeatReward};
					info2.rewards = new List<Reward>(rewards);
					mRewardInfoQueue.Enqueue(info2);
				}
				if (result.eventReward != null && 0 < result.eventReward.Length)
				{
					RewardInfo info2 = new RewardInfo();
					info2.type = Reward.eRewardType.EVENT;
					info2.rewards = new List<Reward>(result.eventReward);
					mRewardInfoQueue.Enqueue(info2);
				}

				// The queue keeps the server's id order. When there are no ids, the field is left
				// as it was.
				if (result.unlockCharaIds != null && 0 < result.unlockCharaIds.Length)
				{
					mUnlockedCharaIds = new Queue<int>();
					for (int i = 0; i < result.unlockCharaIds.Length; ++i)
					{
						mUnlockedCharaIds.Enqueue(result.unlockCharaIds[i]);
					}
				}
			}

			/// <summary>
			/// Fires the IN trigger; UpdateScoreDisp waits for that state to finish. Resetting to
			/// SETUP_RANK lets the sequence replay from the start.
			/// </summary>
			public override void Start()
			{
				if(mAnimator != null)
				{
					mAnimator.SetTrigger("IN");
				}
				
				C1Step = ActionUI_ResultWindow.ResultCategoryOne.eCATEGORY1_STEP.SETUP_RANK;
			}

			/// <summary>
			/// Called every frame by the parent while mState is CATECORY1. Each handler moves
			/// C1Step on by itself. NEXT_WAIT does nothing, so the sequence stops there.
			/// </summary>
			public override void Update()
			{
				switch(C1Step)
				{
				case eCATEGORY1_STEP.SETUP_RANK:
					SetupRank();
					break;
				case eCATEGORY1_STEP.SCORE_DISP:
					UpdateScoreDisp();
					break;
				case eCATEGORY1_STEP.REWARD_DISP:
					UpdateRewardDisp();
					break;
				case eCATEGORY1_STEP.DROPITEM_DISP:
					UpdateDropItemBoxDisp();
					break;
				case eCATEGORY1_STEP.UNLOCKED_CHARA_DISP:
					UpdateUnlockedCharaDisp();
					break;
				case eCATEGORY1_STEP.NEXT_WAIT:
					break;
				}
			}

			/// <summary>
			/// Only a rank of exactly "C" fires Beginner. Any other rank, including a null rank or
			/// null result, fires Master. This stage lasts one frame.
			/// </summary>
			private void SetupRank()
			{
				//"C"・・・ビギナー
				if(mRankAnimator != null)
				{
					if (mResult != null
						  && mResult.rank != null
							&& mResult.rank == "C" )
					{
						mRankAnimator.SetTrigger("Beginner");
					}
					else
					{
						mRankAnimator.SetTrigger("Master");
					}
				}

				C1Step = eCATEGORY1_STEP.SCORE_DISP;
			}

			/// <summary>
			/// Moves on only once layer 0 is in "Base Layer.IN" and normalizedTime has reached 1.
			/// With a null animator, C1Step stays at SCORE_DISP.
			/// </summary>
			private void UpdateScoreDisp()
			{
				if(mAnimator != null)
				{
					AnimatorStateInfo animatorStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);

					if (animatorStateInfo.fullPathHash == Animator.StringToHash("Base Layer.IN"))
					{
						if(animatorStateInfo.normalizedTime >= 1.0f)
						{
							mRewardCount = 0;
							C1Step = eCATEGORY1_STEP.REWARD_DISP;
						}
					}
				}
			}

			/// <summary>
			/// In DATA_SET one RewardInfo is dequeued and its dialog opened, then the step idles in
			/// DIALOG_DISP until that dialog's Closed callback sets DATA_SET again. Dialogs
			/// therefore appear one at a time. For rank plus event rewards, two dialogs show in
			/// turn, then an empty queue moves on to the drop boxes.
			/// </summary>
			private void UpdateRewardDisp()
			{
				switch (mRewardStep)
				{
				case eREWARD_STEP.DATA_SET:
					// 未確認の報酬情報を取得
					if (mRewardInfoQueue == null || 0 >= mRewardInfoQueue.Count)
					{
						// 報酬演出無し
						C1Step = eCATEGORY1_STEP.DROPITEM_DISP;
						return;
					}
					RewardInfo info = mRewardInfoQueue.Dequeue();
					if (info == null)
					{
						C1Step = eCATEGORY1_STEP.DROPITEM_DISP;
						return;
					}
					mRewardStep = eREWARD_STEP.DIALOG_DISP;

					OpenRewardDialog(info.type, ref info.rewards);
					break;

				case eREWARD_STEP.DIALOG_DISP:
					break;
				}
			}

			/// <summary>
			/// Types other than RANK, REPEAT and EVENT keep the name "dialog". The parent's bundle
			/// handle and reward prefabs are passed through, so the parent must have them set
			/// first.
			/// </summary>
			private void OpenRewardDialog(Reward.eRewardType rewardType, ref List<Reward> rewards)
			{
				String dialogUniqueName = "dialog";
				switch (rewardType)
				{
				case Reward.eRewardType.RANK:
					dialogUniqueName = "RankRewardDialog";
					break;
				case Reward.eRewardType.REPEAT:
					dialogUniqueName = "RepeatRewardDialog";
					break;
				case Reward.eRewardType.EVENT:
					dialogUniqueName = "EventRewardDialog";
					break;
				}

				ResultRewardDialogCtrl dialog = ResultRewardDialogCtrl.GetInstance(dialogUniqueName, mParent.mDialogBundleHandle, mParent.mRewardCardPref, mParent.mRewardItemPref);

				if(dialog == null)
					return;

				dialog.SetData(rewardType, ref rewards);
				// Only the Closed callback matters: it resumes reward processing. Other callback
				// types are ignored, and the delegate returns null.
				dialog.SetCallback(delegate(DialogBase instance, DialogBase.CallbackType type, object[] param)
				   {
					   if (type == DialogBase.CallbackType.Closed)
					   {
						   mRewardStep = eREWARD_STEP.DATA_SET;
					   }
					   return null;
				   }, null);
				dialog.StartDisplay();
			}

			/// <summary>
			/// With no drops, this skips straight to the unlocked character stage. Otherwise it
			/// alternates between opening a box and waiting for it.
			/// </summary>
			private void UpdateDropItemBoxDisp()
			{
				if (mResult.dropList == null || mResult.dropList.Length <= 0)
				{
					C1Step = eCATEGORY1_STEP.UNLOCKED_CHARA_DISP;
					return;
				}

				switch (mOpenItemBoxStep)
				{
				case eOPEN_ITEMBOX_STEP.OPENBOX:
					this.OpenDropItemBox();
					break;
				case eOPEN_ITEMBOX_STEP.WAITOPEND:
					this.WaitOpenItemBox();
					break;
				}
			}

			private void OpenDropItemBox()
			{
				if(mDropItemBoxList == null)
				{
					C1Step = eCATEGORY1_STEP.UNLOCKED_CHARA_DISP;
					return;
				}

				// Stops at whichever is smaller, the drop count or the box count. With 3 drops and
				// 10 boxes, only indices 0 to 2 are opened.
				if(opendCount >= mResult.dropList.Length ||
				   opendCount >= mDropItemBoxList.Count)
				{
					C1Step = eCATEGORY1_STEP.UNLOCKED_CHARA_DISP;
					return;
				}

				mDropItemBoxList[opendCount].Open();
				mOpenItemBoxStep = eOPEN_ITEMBOX_STEP.WAITOPEND;
			}
		}

		/// <summary>
		/// Selects which category Update forwards to; InAnim and OnNextButtonClick set it.
		/// </summary>
		private eRESULT_STATE mState;

		public GameObject mResultObj = null;

		public Animator mAnimator;

		public Text mStageNameText;

		public API_EndBattle.SendEndQuestInfo mInfo;

		public API_EndBattle.ResultData mResult = null;

		/// <summary>
		/// Index 0 holds ResultCategoryOne and index 1 holds ResultCategoryTwo, added in SetUp.
		/// Update, SetUI, InAnim and OnNextButtonClick index them directly, so SetUp must have run
		/// first.
		/// </summary>
		private List<ResultCategoryBase> mResultCategories = new List<ResultCategoryBase>();

		public AssetBundleHandleBase mDialogBundleHandle = null;

		public readonly string RESULT_BUNDLE_NAME = "ui/battleresult.assetbundle";

		public GameObject mRewardCardPref = null;

		public GameObject mRewardItemPref = null;

		private Text mQuestChoiceBtnText;

		public bool IsTutorial { get; set;}

		public ActionUI_ResultWindow()
		{
			this.mInit=false;
		}

		public override void Init()
		{
			if(mInit)
				return;

			if (SingletonGO<CoroutineManager>.IsInstance)
			{
				SingletonGO<CoroutineManager>.Instance.StartCoroutine(CoroutineSetupData());
			}
		}

		/// <summary>
		/// SetUp runs only once the result object has been assigned; mInit is set right after it.
		/// </summary>
		protected override IEnumerator CoroutineSetupData()
		{
			// ローディング終了待ち
			while (this.mResultObj==null)
			{
				yield return null;
			}

			SetUp(mResultObj);
			mInit = true;


			// オブジェクトのセットアップが完了
		}

		/// <summary>
		/// Does nothing while the result object is missing or inactive, so neither category
		/// advances before InAnim activates it.
		/// </summary>
		public override void Update()
		{
			if(mResultObj == null || mResultObj.activeSelf == false)
			{
				return;
			}

			switch(mState)
			{
			case eRESULT_STATE.CATECORY1:
				if(mResultCategories[0] != null)
				{
					mResultCategories[0].Update();
				}
				break;

			case eRESULT_STATE.CATECORY2:
				if(mResultCategories[1] != null)
				{
					mResultCategories[1].Update();
				}
				break;
			}
		}

		public void SetUp(GameObject uiObj)
		{
			// タイムアニメーション
			mAnimator = uiObj.GetComponentInChildren<Animator>();

			// ステージ名
			GameObject stageNameObj = uiObj.transform.FindChild("UI_Layout_BattleResult/Base_StageName/Text_StageName").gameObject;
			mStageNameText = stageNameObj.GetComponent<Text>();

			// 次へボタン
			GameObject nextBtn = uiObj.transform.FindChild("UI_Layout_BattleResult/Category/Button_Next").gameObject;
			// The Next button fires on PointerDown through setupButton. The quest button below
			// uses PointerClick.
			this.setupButton(nextBtn, delegate (BaseEventData x)
				{
					OnNextButtonClick(null, null);
				}
			);

			// ゲームクリア演出が終了して最初に見えるボタン
			// クエスト選択に戻る / ホームへ戻る(チュートリアル終了)
			GameObject questChoiceBtn = uiObj.transform.FindChild("UI_Layout_BattleResult/Category_2/Button/Btn_QuestChoice").gameObject;
			// A fresh EventTrigger with a single PointerClick entry is added to the quest choice
			// button.
			EventTrigger eventTrigger = questChoiceBtn.AddComponent<EventTrigger>();
			eventTrigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry3 = new EventTrigger.Entry();
			entry3.eventID = EventTriggerType.PointerClick;
			entry3.callback.AddListener(delegate(BaseEventData x)
				{
					OnQuestChoiceButtonClick();
				}
			);
			eventTrigger.triggers.Add(entry3);
			mQuestChoiceBtnText = questChoiceBtn.transform.FindChild("Pos/Text").GetComponent<Text>();

			// 次のステージへボタン
			GameObject nextStageBtn = uiObj.transform.FindChild("UI_Layout_BattleResult/Category_2/Button/Btn_NextStage").gameObject;
			// The next stage button is hidden during setup.
			nextStageBtn.SetActive(false);

			// The order of these Add calls fixes the list indices that every other method relies
			// on.
			ResultCategoryOne category1 = new ResultCategoryOne(this);
			category1.SetUp(uiObj);
			mResultCategories.Add(category1);

			ResultCategoryTwo category2 = new ResultCategoryTwo(this);
			category2.SetUp(uiObj);
			mResultCategories.Add(category2);
		}

		/// <summary>
		/// Category one receives the smash parameter, and category two receives null for it. The
		/// quest button label depends on IsTutorial at the time of this call, so IsTutorial must
		/// already be set.
		/// </summary>
		public void SetUI(ActionSystemParameter.Parameter parameter, SmashModeParameter smashModeParameter, API_EndBattle.SendEndQuestInfo info, API_EndBattle.ResultData result)
		{
			if (mResultObj == null)
			{
				return;
			}

			// ステージ名
			if (mStageNameText != null && smashModeParameter != null && smashModeParameter.mSubstance != null)
			{
				mStageNameText.text = smashModeParameter.mSubstance.QuestName;
			}
			
			mInfo = info;
			mResult = result;

			//カテゴリー1
			if (mResultCategories[0] != null)
			{
				mResultCategories[0].SetUI(info, result, smashModeParameter);
			}

			if (mResultCategories[1] != null)
			{
				mResultCategories[1].SetUI(info, result, null);
			}

			if (mQuestChoiceBtnText != null)
			{
				mQuestChoiceBtnText.text = Singleton<LocalizeManager>.GetInstance(true).TextMapper.
					GetText(IsTutorial ? "3000.InGame_Result_HomeButton" : "3000.InGame_Result_NextButton");
			}
		}

		/// <summary>
		/// Activates the window, which lets Update run, then starts category one and points Update
		/// at it.
		/// </summary>
		public void InAnim()
		{
			mResultObj.SetActive(true);

			if(mResultCategories[0] != null)
			{
				mResultCategories[0].Start();
			}

			mState = eRESULT_STATE.CATECORY1;
		}

		/// <summary>
		/// Starts category two and switches Update to forward to index 1, whatever stage category
		/// one has reached.
		/// </summary>
		public object OnNextButtonClick(GameObject target, object[] param)
		{

			if(mResultCategories[1] != null)
			{
				mResultCategories[1].Start();
			}

			mState = eRESULT_STATE.CATECORY2;

			App.SoundPlayer.OK();
			return null;
		}

		public void OnHomeButtonClick()
		{
			App.SoundPlayer.OK();
			App.LocalSystem<ActionSystem>.Instance.GotoMainMenu(false);
		}

		/// <summary>
		/// In the tutorial it goes home to the main menu; otherwise it returns to quest selection.
		/// This matches the label chosen in SetUI.
		/// </summary>
		public void OnQuestChoiceButtonClick()
		{
			App.SoundPlayer.OK();

			if (IsTutorial)
			{
				App.LocalSystem<ActionSystem>.Instance.GotoMainMenu(false);
			}
			else
			{
				App.LocalSystem<ActionSystem>.Instance.GotoQuest(false);
			}
		}

		public void OnNextStageButtonClick()
		{
			App.SoundPlayer.OK();
			App.LocalSystem<ActionSystem>.Instance.GotoNextStage();
		}

		/// <summary>
		/// Adds a new EventTrigger whose list is replaced with one PointerDown entry, so the
		/// callback fires on press rather than on release. A null object is ignored.
		/// </summary>
		private void setupButton(GameObject btnObj, UnityAction<BaseEventData> callback)
		{
			if (btnObj == null)
			{
				return;
			}

			// イベント登録
			EventTrigger eventTrigger = btnObj.gameObject.AddComponent<EventTrigger>();
			eventTrigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry3 = new EventTrigger.Entry();
			entry3.eventID = EventTriggerType.PointerDown;

			entry3.callback.AddListener(callback);
			eventTrigger.triggers.Add(entry3);
		}
	}
}
