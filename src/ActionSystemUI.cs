public partial class ActionSystemUI
{
	/// <summary>
	/// Holds the per-frame elements in registration order. Initialize fills it, Update walks it and
	/// Clear empties it, so it is empty before Initialize and after Clear.
	/// </summary>
	private System.Collections.Generic.List<ActionUI_Base> mActUIList = new System.Collections.Generic.List<ActionUI_Base>();	//UI描画物リスト

	/// <summary>
	/// Root of the battle layout. The CreateBattleUIAsset callback sets it, hands it to every
	/// registered element as mObj, and Clear destroys it last.
	/// </summary>
	public UnityEngine.GameObject mBattleUIObj;				//UI読み込み用オブジェクト
	/// <summary>
	/// Each of these window roots is assigned only when its matching Create...UIAsset load
	/// completes, so it stays null until then. Clear destroys whichever of them were loaded.
	/// </summary>
	public UnityEngine.GameObject mPauseUIObj;                 //SettingUI読み込み用オブジェクト
    public UnityEngine.GameObject mResultUIObj;             //ResultUI読み込み用オブジェクト
    public UnityEngine.GameObject mAnnounceUIObj; //anounceUI読み込み用オブジェクト
    public UnityEngine.GameObject mCutInExSkillUIObj; //ExSkillCutinUI読み込み用オブジェクト
    public UnityEngine.GameObject mCutInExNameUIObj; //ExSkillNameUI読み込み用オブジェクト
    public UnityEngine.GameObject mContinueUIObj; //ContinueUI読み込み用オブジェクト
    public UnityEngine.GameObject mTutorialUIObj; //TutorialUI読み込み用オブジェクト

    //プレイヤーゲージ
    public ActionUI_PlayerGauge mPlayerGauge = new ActionUI_PlayerGauge();
	//エネミーゲージ
	public ActionUI_BossGauge mBossGauge = new ActionUI_BossGauge();
	//アクションボタン
	public ActionUI_ActButton mActButton = new ActionUI_ActButton();
	//SpriteロードSYSTEM
	public ActionUI_SpriteLoadSystem mSpriteLoadSystem = new ActionUI_SpriteLoadSystem();
    /// <summary>
    /// Both sprite lists are read from the sprite manager only after the battle layout finishes
    /// loading, and Clear releases the references.
    /// </summary>
    public App.UISpriteList mUISpriteListFace; //顔画像のSpriteList
    public App.UISpriteList mUISpriteListBattle; //バトルUIのSpriteList
    //サポートボタン
    public ActionUI_SupportCardButton mSupprotCardButton = new ActionUI_SupportCardButton();
	//コンボ表示
	public ActionUI_ComboDisp mComboDisp = new ActionUI_ComboDisp();
	//見切りコンボ表示
	public ActionUI_KengekiChainCountDisp mKengekiChainCountDisp = new ActionUI_KengekiChainCountDisp();
	//見切りダメージ量(の倍率)表示
	public ActionUI_KengekiChainDamageRate mKengekiChainCountDamageRate = new ActionUI_KengekiChainDamageRate();
	//敵のカウンター表示
	public ActionUI_EnemyCounter mEnemyCounter = new ActionUI_EnemyCounter();
	//ドロップ表示
	public ActionUI_DropCount mDropCount = new ActionUI_DropCount();
	//バトル時間表示
	public ActionUI_BattleTimer mBattleTimer = new ActionUI_BattleTimer();
	//エネミー方向表示
	public ActionUI_EnemyArrow mEnemyArrow = new ActionUI_EnemyArrow();
	//仮想パッド
	public ActionUI_VirtualPad mVirtualPad = new ActionUI_VirtualPad();
	//部位破壊
	public ActionUI_PartsHit mPartsHit = new ActionUI_PartsHit();

    //エネミーのミニゲージ
    public ActionUI_EnemyMiniGauge mEnemyMiniGauge = new ActionUI_EnemyMiniGauge();

    //ポーズボタン
    public ActionUI_PauseButton mPauseButton = new ActionUI_PauseButton();

    //コンティニューUi
    public ActionUI_ContinueWindow mContinueWindow = new ActionUI_ContinueWindow();

    // チュートリアル時の講習UI
    public ActionUI_TutorialDialog mTutorialDialog = new ActionUI_TutorialDialog();

    //リザルトウインドウ
    public ActionUI_ResultWindow mResultWindow = new ActionUI_ResultWindow(); 
	
    //エリア移動領域UI
    public ActionUI_Announce mAnnounce = new ActionUI_Announce();
    //カットインUI
    public ActionUI_CutInSkill mCutInSkill = new ActionUI_CutInSkill();
    //カットインUI
    public ActionUI_CutInSupport mCutInSupport = new ActionUI_CutInSupport();
    //カットインUI
    public ActionUI_CutInKenki mCutInKenki = new ActionUI_CutInKenki();

    /// <summary>
    /// These two cut-ins are registered in Initialize like the others. Their root objects arrive
    /// later through CreateCutInExSkillUIAsset and CreateCutInExNameUIAsset.
    /// </summary>
    public ActionUI_CutInExSkill mCutInExSkill = new ActionUI_CutInExSkill();
    public ActionUI_CutInExName mCutInExName = new ActionUI_CutInExName();

    /// <summary>
    /// Built in Initialize from whichever EventSystem is current at that moment, so it is null
    /// until Initialize has run.
    /// </summary>
    UnityEngine.EventSystems.PointerEventData mPointerEventData;
    /// <summary>
    /// Returns the live list, not a copy. Adding or removing through it changes what Update and
    /// isLoadUIDoneFinish walk.
    /// </summary>
    public System.Collections.Generic.List<ActionUI_Base> GetActUIList() { return mActUIList; }

    public UnityEngine.EventSystems.PointerEventData GetPointerEventData() { return mPointerEventData; }



    //初期化
    public void Initialize()
	{
        // Registration order is also the Update order, so elements added earlier are ticked first
        // each frame.
        mActUIList.Add(mPlayerGauge);
        mActUIList.Add(mBossGauge);
        mActUIList.Add(mActButton);
		mActUIList.Add(mSupprotCardButton);
		mActUIList.Add(mComboDisp);
		mActUIList.Add(mKengekiChainCountDisp);
		mActUIList.Add(mKengekiChainCountDamageRate);
		mActUIList.Add(mEnemyCounter);
		mActUIList.Add(mDropCount);
		mActUIList.Add(mBattleTimer);
		mActUIList.Add(mEnemyArrow);
		mActUIList.Add(mVirtualPad);
		mActUIList.Add(mEnemyMiniGauge);
        mActUIList.Add(mAnnounce);
        mActUIList.Add(mCutInSkill);
        mActUIList.Add(mCutInSupport);
        mActUIList.Add(mCutInKenki);
        mActUIList.Add(mCutInExSkill);
        mActUIList.Add(mCutInExName);

        mActUIList.Add(mPartsHit);

		// Until the in-game tutorial step is cleared, only the tutorial dialog is registered. The
		// pause button, continue window and result window join only once that step is cleared, so
		// in a tutorial battle they are neither initialised nor updated.
		if (false == Zenlavan.SingletonGO<App.TutorialManager>.Instance.ClearCheck(App.TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
		{
    		mActUIList.Add(mTutorialDialog);
		}
        else
        {
            mActUIList.Add(mPauseButton);
            mActUIList.Add(mContinueWindow);
            mActUIList.Add(mResultWindow);
        }

        // Init runs only after the list is complete. Initialize appends without emptying the list
        // first, so calling it twice without Clear would register, initialise and update each
        // element twice.
        for (int i = 0; i < mActUIList.Count; i++)
		{
			mActUIList[i].Init();
		}

		mPointerEventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
	}

	//終了
	public void Clear()
	{
		// Emptying the list stops Update from ticking any element, and it makes isLoadUIDoneFinish
		// return true until Initialize runs again.
		if (mActUIList != null)
		{
			mActUIList.Clear();
		}

        // The overlay windows are destroyed before the battle layout root. SafeDestroy skips any
        // root whose load never finished and so is still null.
        SafeDestroy(mPauseUIObj);
        SafeDestroy(mResultUIObj);
        SafeDestroy(mAnnounceUIObj);
        SafeDestroy(mCutInExSkillUIObj);
        SafeDestroy(mCutInExNameUIObj);
        SafeDestroy(mContinueUIObj);
        SafeDestroy(mTutorialUIObj);

        SafeDestroy(mBattleUIObj);

        // Only the references are dropped here; the sprite lists themselves are left to the sprite
        // manager that supplied them.
        if (mUISpriteListFace) { mUISpriteListFace = null; }
        if (mUISpriteListBattle) { mUISpriteListBattle = null; }
    }

	/// <summary>
	/// Unity's implicit bool check skips a null or already destroyed object.
	/// UnityEngine.Object.Destroy removes the object at the end of the current frame rather than
	/// immediately.
	/// </summary>
	private void SafeDestroy(UnityEngine.GameObject obj)
	{
		if (obj)
		{
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}
	}

	//アップデート
	public void Update()
	{
		// Ticks every registered element once per call, in registration order. With an empty list,
		// as after Clear, this does nothing.
		for (int i = 0; i < mActUIList.Count; i++)
		{
			mActUIList[i].Update();
		}
	}

	/// <summary>
	/// UI生成(基本系)
	/// </summary>
	public void CreateBattleUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string ui_name)
	{
        string load_ui_name = ui_name;	// クロージャに対応しているかどうか分からないのでローカル化(画面遷移せずとも何度もバトルをするためインスタンスがローカルのままで参照され続けてしまう可能性がある)
       
		// The load runs as a coroutine through a serializer, and the callback below fires only
		// once the load yields its object. Until then mBattleUIObj is null, so SetAllVisible
		// called before the load completes would fail.
		Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
			.Add(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true),
				(obj) =>
			{
				mBattleUIObj = obj as UnityEngine.GameObject;
				// A failed load or cast logs an error and hands a Break object back to the
				// serializer instead of null, leaving every step below undone.
				if(mBattleUIObj == null)
				{
					UnityEngine.Debug.LogError("!!! ---- mBattleUIObj is null ----!!!");
					return new Zenlavan.CoroutineManager.Break();
				}

				mBattleUIObj.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
				// Position and rotation are local to the UI root. The short overload passes zero
				// and identity, which places the layout at the root's origin.
				mBattleUIObj.transform.localPosition = pos;
				mBattleUIObj.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                mBattleUIObj.transform.localScale = UnityEngine.Vector3.one;
                //名前のセット
                if (!string.IsNullOrEmpty(load_ui_name) && 0 < load_ui_name.Length)
				{
					mBattleUIObj.name = load_ui_name;
				}

				// Every element registered at this moment receives the layout as its mObj, so
				// Initialize must have run before this callback fires. An element added to the
				// list afterwards gets no root from here.
				for (int i = 0; i < mActUIList.Count; i++)
				{
					mActUIList[i].mObj = mBattleUIObj;
				}

                // The sprite lists are fetched only here, after the layout exists, so they are
                // null before the load completes and again after Clear.
                mUISpriteListFace = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData(App.SpriteManager.SPRITE_TYPE.CHR_FACE);
                mUISpriteListBattle = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData(App.SpriteManager.SPRITE_TYPE.BATTLE_ICON);
                return null;
			}
		), "Load CreateBattleUIAsset");
	}

	public void CreateBattleUIAsset(string assetName, string uiPath)
	{
		// Uses the origin, no rotation, and uiPath as the object's name.
		CreateBattleUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
	}

    public void CreatePauseUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {
        // The settings dialog singleton is created if it is missing, and either way it ends up
        // parented to the UI root. When it is created here, the parenting runs inside the callback
        // given to createInstance, so it happens whenever that creation calls back.
        if (App.SettingDialogCtrl.isCreateInstance() == false)
        {
            System.Action action = () =>
            {
                App.SettingDialogCtrl.getInstance().setParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
            };
            App.SettingDialogCtrl.createInstance(action);
        }
        else
        {
            App.SettingDialogCtrl.getInstance().setParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);

        }



        // Unlike the battle UI, this load uses the AsStart overload that takes a completion
        // callback directly. There is no serializer and no null check on the cast.
        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreatePauseUIAsset",
            (obj) =>
            {

                UnityEngine.GameObject pauseWindow = obj as UnityEngine.GameObject;
                pauseWindow.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                pauseWindow.transform.localPosition = pos;
                pauseWindow.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                pauseWindow.transform.localScale = UnityEngine.Vector3.one;

                // name.Length is read without a null check, so name must be non-null. An empty
                // string keeps the prefab's own name.
                if (0 < name.Length)
                {
                    pauseWindow.name = name;
                }

                // The loaded window is stored so Clear can destroy it, and it is passed to the
                // pause button as the window that button controls.
                mPauseUIObj = pauseWindow;

                // ポーズボタンに渡し
                mPauseButton.mWindowObj = mPauseUIObj;

                return null;
            }
        );
    }

    public void CreatePauseUIAsset(string assetName, string uiPath)
    {
        // Defaults to the origin and no rotation, and reuses uiPath as the window name.
        CreatePauseUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateContinueUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {
        // Follows the same load-then-place sequence as the pause window, without the settings
        // dialog step.
        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreateContinueUIAsset",
            (obj) =>
            {

                UnityEngine.GameObject continueWindow = obj as UnityEngine.GameObject;
                continueWindow.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                continueWindow.transform.localPosition = pos;
                continueWindow.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                continueWindow.transform.localScale = UnityEngine.Vector3.one;

                if (0 < name.Length)
                {
                    continueWindow.name = name;
                }

                mContinueUIObj = continueWindow;

                // The continue element has no window object until this callback runs after the
                // load.
                mContinueWindow.mContinueObj = mContinueUIObj;

                return null;
            }
        );
    }

    public void CreateContinueUIAsset(string assetName, string uiPath)
    {
        CreateContinueUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateTutorialUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {
        // Loads from Resources rather than through LoadPrefab. In this call the path comes first
        // and the asset name second, the reverse of the LoadPrefab calls.
        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefabFromResources(uiPath, assetName, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreateTutorialUIAsset",
            (obj) =>
            {

				UnityEngine.GameObject tutoDialog = obj as UnityEngine.GameObject;
                tutoDialog.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                tutoDialog.transform.localPosition = pos;
                tutoDialog.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                tutoDialog.transform.localScale = UnityEngine.Vector3.one;

                if (0 < name.Length)
                {
					tutoDialog.name = name;
                }

                mTutorialUIObj = tutoDialog;

                // Handing the dialog to mTutorialDialog only has an effect on updates when
                // Initialize registered that element. That happens only while the in-game tutorial
                // step is uncleared.
                mTutorialDialog.mTutorialObj = mTutorialUIObj;

                return null;
            }
        );
    }

    public void CreateTutorialUIAsset(string assetName, string uiPath)
    {
        CreateTutorialUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateResultUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {

        // Four loads run in sequence through one serializer: the card-icon prefab, the item-icon
        // prefab, the asset bundle handle, and finally the main result layout. The reward prefabs
        // and the handle are therefore set on mResultWindow before its root object is.
        Zenlavan.CoroutineExtensions.AsStart(
           Zenlavan.CoroutineManager.BeginSerializer()
			.Add(
           Zenlavan.ResourceLoader.LoadPrefab(assetName, "UI_Parts_Card_Child"), //カードアイコン用
               (obj) =>
               {
                   // If a load does not yield an AssetBundleAssetObject, the prefab field is left
                   // as it was and the chain continues by returning null.
                   var assetObj = obj as Zenlavan.AssetBundleAssetObject;
                   if (assetObj != null)
                   {
                       mResultWindow.mRewardCardPref = assetObj.Asset as UnityEngine.GameObject;
                   }
                   return null;
               }
            )
			.Add(
           Zenlavan.ResourceLoader.LoadPrefab(assetName, "UI_Parts_Item_Icon_Child"), //アイテムカードアイコン用
               (obj) =>
               {
                   var assetObj = obj as Zenlavan.AssetBundleAssetObject;
                   if (assetObj != null)
                   {
                       mResultWindow.mRewardItemPref = assetObj.Asset as UnityEngine.GameObject;
                   }
                   return null;

               }
            )
			.Add(
           Zenlavan.ResourceLoader.LoadAssetBundlePPF(assetName),
               (handle) =>
               {
                   // The bundle handle is kept on the result window. A load that yields anything
                   // other than an AssetBundleHandleBase stores null.
                   mResultWindow.mDialogBundleHandle = handle as Zenlavan.AssetBundleHandleBase;
                   return null;
               }
            )
			.Add(
           Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), //メインのレイアウト用
               (obj) =>
               {

                   // The main layout goes through the same placement, scale reset and naming steps
                   // as the other windows.
                   UnityEngine.GameObject resultWindow = obj as UnityEngine.GameObject;
                   resultWindow.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                   resultWindow.transform.localPosition = pos;
                   resultWindow.transform.localRotation = rot;
                   //オブジェクトのサイズを初期化（Scaleのみの初期化）
                   resultWindow.transform.localScale = UnityEngine.Vector3.one;

                   if (0 < name.Length)
                   {
                       resultWindow.name = name;
                   }

                   mResultUIObj = resultWindow;

                   // The result layout is deactivated right after loading, so it stays hidden
                   // until something activates it.
                   mResultUIObj.SetActive(false);

                   mResultWindow.mResultObj = mResultUIObj;

                   return null;
               }
            )
        );

    }

    public void CreateResultUIAsset(string assetName, string uiPath)
    {
        CreateResultUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateAnnounceUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {

        // The announce window and both ex cut-ins follow one pattern. Each loads under the UI
        // root, resets its local transform and scale, is optionally renamed, and then has its root
        // stored and passed to its element.
        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreateAnnounceUIAsset",
            (obj) =>
            {
                UnityEngine.GameObject announceObj = obj as UnityEngine.GameObject;
                announceObj.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                announceObj.transform.localPosition = pos;
                announceObj.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                announceObj.transform.localScale = UnityEngine.Vector3.one;

                if (0 < name.Length)
                {
                    announceObj.name = name;
                }

                mAnnounceUIObj = announceObj;

                // mAnnounce receives its object only here, after the load completes.
                mAnnounce.mAnnounceObj = mAnnounceUIObj;

                return null;
            }
        );
    }

    public void CreateAnnounceUIAsset(string assetName, string uiPath)
    {
        CreateAnnounceUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateCutInExSkillUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {

        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreateCutInExSkillUIAsset",
            (obj) =>
            {

                UnityEngine.GameObject cutInExSkillObj = obj as UnityEngine.GameObject;
                cutInExSkillObj.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                cutInExSkillObj.transform.localPosition = pos;
                cutInExSkillObj.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                cutInExSkillObj.transform.localScale = UnityEngine.Vector3.one;

                if (0 < name.Length)
                {
                    cutInExSkillObj.name = name;
                }

                mCutInExSkillUIObj = cutInExSkillObj;

                // The ex-skill cut-in element gets this object as its mRootObj.
                mCutInExSkill.mRootObj = mCutInExSkillUIObj;

                return null;
            }
        );
    }

    public void CreateCutInExSkillUIAsset(string assetName, string uiPath)
    {
        CreateCutInExSkillUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    public void CreateCutInExNameUIAsset(string assetName, string uiPath, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, string name)
    {

        Zenlavan.CoroutineExtensions.AsStart(Zenlavan.ResourceLoader.LoadPrefab(assetName, uiPath, App.LocalSystem<UISystem>.Instance.GetUIRoot.transform, true), "Load CreateCutInExNameUIAsset",
            (obj) =>
            {

                UnityEngine.GameObject cutInExNameObj = obj as UnityEngine.GameObject;
                cutInExNameObj.transform.SetParent(App.LocalSystem<UISystem>.Instance.GetUIRoot.transform);
                cutInExNameObj.transform.localPosition = pos;
                cutInExNameObj.transform.localRotation = rot;
                //オブジェクトのサイズを初期化（Scaleのみの初期化）
                cutInExNameObj.transform.localScale = UnityEngine.Vector3.one;

                if (0 < name.Length)
                {
                    cutInExNameObj.name = name;
                }

                mCutInExNameUIObj = cutInExNameObj;

                // The ex-name cut-in element gets this object as its mRootObj.
                mCutInExName.mRootObj = mCutInExNameUIObj;

                return null;
            }
        );
    }

    public void CreateCutInExNameUIAsset(string assetName, string uiPath)
    {
        CreateCutInExNameUIAsset(assetName, uiPath, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, uiPath);
    }

    /// <summary>
    /// UIの表示、非表示を（バトルシーン内処理が走っていれば）全て切り替える
    /// </summary>
    public void SetAllVisible(bool visible, bool isExCutin = false)
    {
      
        // Visibility is toggled through the CanvasGroup on the UI_Layout_Battle child of the
        // battle layout. mBattleUIObj must already be loaded and must have that child carrying a
        // CanvasGroup, otherwise this line throws.
        var cvGroup = mBattleUIObj.transform.FindChild("UI_Layout_Battle").GetComponent<UnityEngine.CanvasGroup>();
        // Showing restores full opacity, turns input back on and resumes raycast blocking.
        if (visible == true)
        {
   
            cvGroup.alpha = 1;
            cvGroup.interactable = true;
            cvGroup.blocksRaycasts = true;
        }
        else
        {
            cvGroup.alpha = 0;
            // During an ex cut-in, hiding only zeroes alpha. The group's interactable and
            // blocksRaycasts flags stay as they were. For example, SetAllVisible(false, true) on a
            // visible layout gives alpha 0 while it stays interactable and keeps blocking
            // raycasts.
            if(!isExCutin)
                cvGroup.interactable = false;
            if(!isExCutin)
                cvGroup.blocksRaycasts = false;
        }
    }

    public bool isLoadUIDoneFinish()
    {
        // Returns true only when every registered element reports getInit, stopping at the first
        // that does not. An empty list, as before Initialize or after Clear, also yields true.
        bool finish = true;
		for (int i = 0; i < mActUIList.Count; i++)
        {
            if(mActUIList[i].getInit == false)
            {
                finish = false;
                break;
            }
        }
        return finish;
    }

    private App.MasterData.CardSupport.CardSupportInfo getCardSupport(int listNo)
    {
        // A slot index at or beyond the end of the support card array, or an empty slot, yields
        // null.
        if (App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData.Length <= listNo) return null;
        if (App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[listNo] == null) return null;
        App.MasterData.CardSupport.CardSupportInfo card = null;
        // The card is looked up in the CardSupport master data by the slot's mCardID. Slot 2 takes
        // its own branch, but both branches make the same lookup.
        App.MasterData.CardSupport data = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
        //財宝カードだった場合普通のMasterData経由では取得できないため個別の処理
        if (listNo == 2)
        {
            //マスタデータからIconIDを取り出す
            card = data.GetSupportInfoFromID(App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[2].mCardID);
        
        }
        else
        {
            //マスタデータからIconIDを取り出す
            card = data.GetSupportInfoFromID(App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[listNo].mCardID);
        }

        return card;
    }

    private string getCardNoString(int listNo)
    {
        // Returns the master icon id for the slot. It returns an empty string when the slot is out
        // of range, empty, or its card is not found in the master data.
        App.MasterData.CardSupport.CardSupportInfo card = getCardSupport(listNo);
        if (card != null)
        {
            return card.baseData.iconId;
        }
        return string.Empty;
    }

    private ActionSystemParameter.SupportCardData getSupportCardData(int listNo)
    {

        //エラーチェック
        //ないとは思うが念のため
        if (App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData.Length <= listNo) return null;
        // Returns the slot object itself. Slot 2 and every other index reach the same array
        // element.
        if (App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[listNo] == null) return null;

        //財宝カード
        if (listNo == 2)
        {

            return App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[2];
        }
        else
        {
            return App.LocalSystem<ActionSystem>.Instance.mParameter.mSupportCardList.mSupportCardData[listNo];
        }

    }

    /// <summary>
    /// コンフィグで保存されたボタンの位置調整をオフセットとして反映します。
    /// </summary>
    public void setConfigButtonOffset(UnityEngine.GameObject obj, int btnNo)
    {
        // Does nothing when no ConfigManager instance exists, so the button stays where the layout
        // put it.
        if (Zenlavan.SingletonGO<App.ConfigManager>.IsInstance)
        {
            // btnNo indexes the cached custom button info directly, so it must be within that
            // collection's range.
            var btnInfo = Zenlavan.SingletonGO<App.ConfigManager>.Instance.Cache.atc_button_custom_info[btnNo];
            if (btnInfo != null)
            {
                // The offsets are added to the world position rather than assigned, so each call
                // shifts the button again. For example, a button at x 100 with offsetX 12 moves to
                // 112 after one call and to 124 after a second.
                var pos = obj.transform.position;
                pos.x += btnInfo.offsetX;
                pos.y += btnInfo.offsetY;
                obj.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// 発動するアクションに対応するインパクト画像を出力
    /// </summary>
    public void setActBtnInImage(UnityEngine.UI.Image imageObj, ChrDefine.eKENGEKI_STATUS[] statuses)
    {
        // Statuses are folded into bits: ATTACK sets 2 and GUARD sets 1. Any other status adds
        // nothing.
        int actionFlag = 0;
        if (statuses != null)
        {
            foreach (var status in statuses)
            {
                switch (status)
                {
                    case ChrDefine.eKENGEKI_STATUS.ATTACK:
                        actionFlag |= 2;
                        break;
                    case ChrDefine.eKENGEKI_STATUS.GUARD:
                        actionFlag |= 1;
                        break;
                }
            }
        }
        var bgSprites = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData(App.SpriteManager.SPRITE_TYPE.ICON_TRICK_BG);
        // A flag of 0 (null, empty, or neither attack nor guard) picks the first sprite, 1 (guard
        // only) the second, and 2 or 3 the third, so attack wins when both are present. For
        // example, {GUARD, ATTACK} gives 3 and therefore the third sprite.
        if (actionFlag == 0)
        {
            imageObj.sprite = bgSprites.Get("UI_battle_btn_ac_tr_bl_t");
        }
        else if (actionFlag == 1)
        {
            imageObj.sprite = bgSprites.Get("UI_battle_btn_ac_tr_gr_t");
        }
        else
        {
            imageObj.sprite = bgSprites.Get("UI_battle_btn_ac_tr_re_t");
        }

    }

    /// <summary>
    /// 発動するアクションに対応するアクションボタン画像を出力
    /// </summary>
    public void setActBtnOutImage(UnityEngine.UI.Image imageObj, ChrDefine.eKENGEKI_STATUS state)
    {
        // TATA and any status without its own case share the first icon; only UKI and BUTT get
        // icons of their own.
        var sprites = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData(App.SpriteManager.SPRITE_TYPE.ICON_TRICK_STATUS);
        switch (state)
        {
            case ChrDefine.eKENGEKI_STATUS.TATA:
            default:
                imageObj.sprite = sprites.Get("UI_battle_btn_ac_trick_icon1");
                break;
            case ChrDefine.eKENGEKI_STATUS.UKI:
                imageObj.sprite = sprites.Get("UI_battle_btn_ac_trick_icon2");
                break;
            case ChrDefine.eKENGEKI_STATUS.BUTT:
                imageObj.sprite = sprites.Get("UI_battle_btn_ac_trick_icon3");
                break;
        }
    }

    /// <summary>
    /// Maps an ActionStatus value, passed as an int, to a state icon taken from buffSpriteList.
    /// Only the sprite of changeImage is changed.
    /// </summary>
    public void ChangeBuffSprite(App.UISpriteList buffSpriteList, ref UnityEngine.UI.Image changeImage, int buffType)
    {

        /////////////////////////
        // バフ / デバフアイコン //
        /////////////////////////
        switch (buffType)
        {
            //PHYS
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0001");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK2:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0002");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK3:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0003");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK4:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0004");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK5:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0005");
                break;
            // The END variants of attack and magic reuse their first-level icon, while the regen
            // and defence END variants each get a separate icon.
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_ATK_END:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0001");
                break;

            //PHYS
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_ATK:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0006");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_ATK1:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0007");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_ATK2:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0008");
                break;


            //MAGI
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0009");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC2:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0010");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC3:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0011");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC4:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0012");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC5:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0013");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_MAGIC_END:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0009");
                break;

            //MAGI
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_MAGIC:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0014");
                break;

            //REGD
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0015");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN1:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0016");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN2:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0017");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN3:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0018");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN4:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0019");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_REGEN_END:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0020");
                break;

            //FORT
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0021");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF1:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0022");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF2:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0023");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF3:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0024");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF4:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0025");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_BUFF_DEF_END:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0026");
                break;

            //STUN
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_STUN:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0027");
                break;
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_STUN_ANTI:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0028");
                break;

            // FREEZE
            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_FREEZE:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0029");
                break;

            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_DOWN:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0030");
                break;

            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_KNOCKBACK:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0031");
                break;

            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_POISON:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0032");
                break;

            case (int)ActionInfo.ActionStatus.ACTION_DEBUFF_DARK:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0034");
                break;
            
            // Any value without a case of its own falls back to the default icon.
            default:
                changeImage.sprite = buffSpriteList.Get("UI_StateIcon_0000");
                break;
        }

    }

    /// <summary>
    /// Picks which buff and which debuff to show next. The two ref values hold the types shown now,
    /// and each is advanced to the next higher active type, wrapping to the lowest, so repeated
    /// calls rotate through all active types.
    /// </summary>
    public void SettingBuffType(CharacterCore plCore, ref int mPlBuffType, ref int mPlDebuffType)
    {
        System.Collections.Generic.List<int> buffList = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> debuffList = new System.Collections.Generic.List<int>();

        //バフ / デバフの格納
        for (int t = 0; t < plCore.mStatus.mBuffList.Count; t++)
        {
            // Passive buffs are skipped. checkBuffIcon decides whether a type counts as a buff
            // (UP) or a debuff (DOWN), and a type that is neither is dropped.
            if (plCore.mStatus.mBuffList[t].mIsPassiveBuff == false)
            {
                int buffType = (int)plCore.mStatus.mBuffList[t].mBuffType;
                int buffCheckFlag = -1;
                buffCheckFlag = checkBuffIcon(buffType);
                if (buffCheckFlag == (int)ChrDefine.eSTATUS.UP)
                {
                    // The duplicate scan keeps each type only once, even when several buff entries
                    // share it.
                    bool duplCheck = true;

                    for (int j = 0; j < buffList.Count; j++)
                    {
                        //重複なし
                        if (buffList[j] == buffType)
                        {
                            duplCheck = false;
                            break;
                        }
                    }

                    if (duplCheck == true)
                    {
                        buffList.Add(buffType);
                    }
                }

                if (buffCheckFlag == (int)ChrDefine.eSTATUS.DOWN)
                {
                    bool duplCheck = true;

                    for (int j = 0; j < debuffList.Count; j++)
                    {
                        //重複なし
                        if (debuffList[j] == buffType)
                        {
                            duplCheck = false;
                            break;
                        }
                    }

                    if (duplCheck == true)
                    {
                        debuffList.Add(buffType);
                    }
                }
            }
        }

        //ソート
        buffList.Sort();
        // Sorting ascending is what turns the next-higher search below into a rotation in type
        // order.
        debuffList.Sort();

        //バフ
        if (buffList.Count > 0)
        {
            //0以外
            for (int i = 0; i < buffList.Count; i++)
            {
                // The first type above the current one wins; if none is higher, the last iteration
                // wraps to the smallest. For example, with sorted [3, 5, 8], a current value of 5
                // gives 8, 8 gives 3, and -1 gives 3.
                if (buffList[i] > mPlBuffType)
                {
                    mPlBuffType = buffList[i];
                    break;
                }
                if (i == buffList.Count - 1)
                {
                    mPlBuffType = buffList[0];
                    break;
                }
            }
        }
        else
        {
            // With no active buffs the value becomes -1.
            mPlBuffType = -1;
        }

        //デバフ
        if (debuffList.Count > 0)
        {
            //0以外
            for (int i = 0; i < debuffList.Count; i++)
            {
                // Debuffs rotate by the same rule, independently of the buff value.
                if (debuffList[i] > mPlDebuffType)
                {
                    mPlDebuffType = debuffList[i];
                    break;
                }
                if (i == debuffList.Count - 1)
                {
                    mPlDebuffType = debuffList[0];
                    break;
                }
            }
        }
        else
        {
            mPlDebuffType = -1;
        }
    }
}
