/*
 * Loads card icon sprites for the pause screen and builds it once they arrive. Init, guarded by
 * mInit, starts the setup coroutine, then requests one icon per distinct card ID: up to three
 * special-attack cards per player into mTexLoad slots 0 to 2 and one extra-attack card per player
 * into slot 3. Every request is kept in mSpAtkTexLoad and each card ID's texture name in mTexDic.
 * The coroutine waits for the root and window objects, then on each load flag, and finally calls
 * SetUp and sets mInit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public partial class ActionSystemUI
{
	public partial class ActionUI_PauseButton : ActionUI_Base
	{
		private const int SKILL_MAX = 4;
		public GameObject mWindowObj = null;
		public Animator mAnimator = null;

		/// <summary>
		/// Sized by SKILL_MAX, the same four slots that mTexLoad uses.
		/// </summary>
		GameObject[] CardPartsObj = new GameObject[SKILL_MAX];
		GameObject[] ButtonObj = new GameObject[SKILL_MAX];
		Image[] CardImage = new Image[SKILL_MAX];

		// ボタン状態.
		private State mState;	/// ボタン状態.

		/// <summary>
		/// ボタン状態.
		/// </summary>
		public State GetState()
		{
			return mState;
		}

		public Animator mEffAnimator = null;
		Text mTextBack = null;
		Text mTextRetire = null;
		Text mTextOption = null;

		public ActionUI_SpriteLoadSystem.LoadCheck[] mTexLoad;
		/// <summary>
		/// Card ID to texture name; an ID already present is skipped, so a card shared by several
		/// players is requested once.
		/// </summary>
		public Dictionary<int, string> mTexDic = new Dictionary<int, string>();
		/// <summary>
		/// One LoadCheck per card icon request, so each request is waited for.
		/// </summary>
		private List<ActionUI_SpriteLoadSystem.LoadCheck> mSpAtkTexLoad = new List<ActionUI_SpriteLoadSystem.LoadCheck>();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ActionUI_PauseButton()
		{
			mTexDic.Clear();
			// Every slot starts not pending, so the coroutine does not wait on slots that Init
			// never fills.
			mTexLoad = new ActionUI_SpriteLoadSystem.LoadCheck[SKILL_MAX];
			for(int i = 0; i < SKILL_MAX; ++i)
			{
				mTexLoad[i] = new ActionUI_SpriteLoadSystem.LoadCheck();
				mTexLoad[i].isLoadDone = false;
			}
		}

		static readonly string UI_BUNDLE_NAME = "textures/Card_Icon/Card_{0}_i.assetbundle";
		static readonly string UI_TEX_NAME = "Card_{0}_i";
		/// <summary>
		/// カードアイコンのリソースを読み込み開始する.
		/// </summary>
		public override void Init()
		{
			if(mInit)
				return;

			// The setup coroutine starts only if a CoroutineManager exists; without one, this path
			// never sets mInit.
			if(Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.IsInstance)
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCoroutine(CoroutineSetupData());

			mSpriteLoadSys = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mSpriteLoadSystem;

			// カードデータ
			var spAtkMaster = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
			var exAtkMaster = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
			
			if(App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList != null
				&& App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList.Length > 0)
			{
				for(int playerNo = 0; playerNo < App.LocalSystem<ActionSystem>.Instance.mParameter.mPlayerNum; ++playerNo)
				{
					// Each player has three special-attack cards. Slot i is shared by all players,
					// so each request gets its own LoadCheck, kept in mSpAtkTexLoad.
					for(int i = 0; i < 3; ++i)
					{
						// Skips missing players, empty card slots and IDs already requested; an
						// unknown card ID ends this player's loop and leaves their later cards
						// unrequested.
						if(App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList[playerNo] == null
							|| App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList[playerNo].mSpAtkCardData[i] == null
							|| mTexDic.ContainsKey(App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList[playerNo].mSpAtkCardData[i].mCardID)) continue;

						var spAtkInfo = spAtkMaster.GetSpAtkInfoFromID(App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList[playerNo].mSpAtkCardData[i].mCardID);
						if(spAtkInfo == null) break;

						// The icon ID fills both templates, e.g. icon 12 gives bundle
						// textures/Card_Icon/Card_12_i.assetbundle and texture Card_12_i.
						var tSupportTexBundleName = string.Format(UI_BUNDLE_NAME, spAtkInfo.baseData.iconId);
						var tSupportTexName = string.Format(UI_TEX_NAME, spAtkInfo.baseData.iconId);
						mTexLoad[i] = new ActionUI_SpriteLoadSystem.LoadCheck();
						// The flag is true while the request is pending; the coroutine waits until
						// it is no longer true.
						mTexLoad[i].isLoadDone = true;
						mSpAtkTexLoad.Add(mTexLoad[i]);
						mSpriteLoadSys.LoadSupportIcon(tSupportTexName, tSupportTexBundleName, mTexLoad[i] );
						mTexDic.Add(App.LocalSystem<ActionSystem>.Instance.mParameter.mSpAtkCardList[playerNo].mSpAtkCardData[i].mCardID, tSupportTexName);
					}
				}
			}

			if(App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList != null
				&& App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList.Length > 0)
			{
				for(int playerNo = 0; playerNo < App.LocalSystem<ActionSystem>.Instance.mParameter.mPlayerNum; ++playerNo)
				{
					if(App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList[playerNo] == null
						|| App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList[playerNo].mExAtkCardData == null
						|| mTexDic.ContainsKey(App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList[playerNo].mExAtkCardData.mCardID)) continue;

					var exAtkInfo = exAtkMaster.GetExAtkInfoFromID(App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList[playerNo].mExAtkCardData.mCardID);
					// Here break ends the whole player loop, so an unknown extra-attack card stops
					// requests for every later player.
					if(exAtkInfo == null) break;

					var tSupportTexBundleName = string.Format(UI_BUNDLE_NAME, exAtkInfo.baseData.iconId);
					var tSupportTexName = string.Format(UI_TEX_NAME, exAtkInfo.baseData.iconId);
					mTexLoad[3] = new ActionUI_SpriteLoadSystem.LoadCheck();
					mTexLoad[3].isLoadDone = true;
					mSpAtkTexLoad.Add(mTexLoad[3]);
					mSpriteLoadSys.LoadSupportIcon(tSupportTexName, tSupportTexBundleName, mTexLoad[3] );
					mTexDic.Add(App.LocalSystem<ActionSystem>.Instance.mParameter.mExAtkCardList[playerNo].mExAtkCardData.mCardID, tSupportTexName);
				}
			}
		}

		/// <summary>
        /// カードアイコンの読み込み完了を待ってセットアップする.
        /// </summary>
        /// <returns></returns>
		protected override IEnumerator CoroutineSetupData()
		{
			// オブジェクト参照の取得を待つ.
			while(mObj == null || mWindowObj == null)
			{
				yield return null;
			}

			var wait = new Zenlavan.EndEnumerator();

			for(int i = 0; i < SKILL_MAX; ++i)
			{
				// The array is checked first, then the full request list, which also covers
				// earlier requests whose slot a later player overwrote.
				while(mTexLoad[i].isLoadDone)
				{
					// 読み込み中.
					yield return wait;
				}
			}

			for(int i = 0; i < mSpAtkTexLoad.Count; ++i)
			{
				while(mSpAtkTexLoad[i].isLoadDone)
				{
					// 読み込み中.
					yield return wait;
				}
			}

			// SetUp runs only after every tracked request has stopped being pending.
			SetUp(mObj, mWindowObj);

			// UI全体を有効に.
			mInit = true;
		}
		public ActionUI_SpriteLoadSystem mSpriteLoadSys = null;

		private string[] IOSpriteListTbl = 
			{
				"",
				"UI_Card_Icon_System_01",
				"UI_Card_Icon_System_02",
				"",
				"UI_Card_Icon_System_03",
				"UI_Card_Icon_System_04",
				"UI_Card_Icon_System_05",
			};
		List<Animator> mArrowAnimator_AT = new List<Animator>();
		List<Animator> mArrowAnimator_SP = new List<Animator>();
		private UnityEngine.UI.Image _chrOutStateMark = null;
		public GameObject mUiPauseBtn = null;
	}
}
