/*
 * Loads and wires one fighting-game character, and runs its per-frame Unity callbacks. Awake makes
 * sure the status, ability, attack, movement and CPU components exist. Start runs Setup once, and
 * Setup sets up everything else from asset bundles: the parameters, the attack, animation, effect,
 * audio and shot lists, the skill controllers, support card data and the collision spheres. It
 * builds the skill controllers before it registers their action lists into the base attack,
 * special attack and combo command lists. Update runs the main routine only after loading has
 * finished, and LateUpdate applies animator motion, refreshes collision and advances reserved
 * animations and guard effects. The getters expose what Setup loaded, and the shot lookups search
 * the character's own list before the skills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Collision;

// キャラクターの基本
public partial class CharacterCore : MonoBehaviour
{
    //###############################################
    // ゲームのメインルーチンから呼ばれる関数
    //###############################################

    /// <summary>
    /// 指定カテゴリのダメージコリジョンを生成する（名前が空なら最初のカテゴリ）
    /// </summary>
    public List<GeomSphere> GenerateColDamageCategoryGeomList(string _name)
    {
        // Each missing link in the status, parameter and collision chain returns null, not an
        // empty list, so callers must handle null.
        if (mStatus == null)
        {
            return null;
        }
        if (mStatus.Param == null)
        {
            return null;
        }
        if (mStatus.Param.mCollisions == null)
        {
            return null;
        }
        if (mStatus.Param.mCollisions.mColDamageCategoryList == null)
        {
            return null;
        }

        List<GeomSphere> _geomList = new List<GeomSphere>();
        // Only one category is ever used: the method returns on the first non-null category that
        // matches. For categories [null, "A", "B"], a name of "B" skips the null and "A" and
        // returns B's spheres. An empty name returns A's spheres. When no category matches, the
        // result is null.
        foreach (ChrParam.ColCategory _category in mStatus.Param.mCollisions.mColDamageCategoryList)
        {
            if (_category == null)
            {
                continue;
            }
            // A null name is not equal to string.Empty, so it is not treated as "first category".
            // It only matches a category whose mApplyName is also null.
            if (_name != string.Empty && _category.mApplyName != _name)
            {
                continue;
            }
            foreach (Collision.HIT_SPHERE _hitSphere in _category.mColList)
            {
                // A new GeomSphere bound to this gameObject is built on every call, so the
                // returned list is fresh each time and nothing is cached.
                _geomList.Add(new GeomSphere(_hitSphere, gameObject));
            }
            return _geomList;
        }
        return null;
    }

    /// <summary>
    /// 押し合いコリジョン
    /// </summary>
    public GeomSphere GetColPush(int index)
    {
        // Only the upper bound is checked. An index at or past Count logs an error and returns
        // null instead of a sphere.
        if (index >= mColPushList.Count)
        {
            LogError(" Over Flow ColPush ");
            return null;
        }
        return mColPushList[index];
    }

    /// <summary>
    /// 押し合いコリジョンリスト
    /// </summary>
    public List<GeomSphere> GetColPushList()
    {
        // Returns the list itself, not a copy, so any change a caller makes alters this
        // character's push collision.
        return mColPushList;
    }

    /// <summary>
    /// 投げの領域
    /// </summary>
    public GeomSphere GetColThrowField()
    {
        // Setup copies this sphere's joint, radius and offset from the parameter's thrown-field
        // entry.
        return mColThrowField;
    }

    public AtkList getAtkList()
    {
        // Setup loads this from the asset named "AtkList" plus the four-digit type number.
        return mAtkList;
    }

    public List<CharacterSkillCtrl> getSkillCtrlList()
    {
        // Holds one controller per skill slot set up by setupSkill, in the order they were added:
        // the special attack slots first, then the EX skill.
        return mSkillCtrlList;
    }

    public AnimList getAnimList()
    {
        return mAnimList;
    }

    public PartsList getPartsList()
    {
        return mPartsList;
    }

    public OptionList getOptionList()
    {
        return mOptionList;
    }

    public HandList getHandList()
    {
        return mHandList;
    }

    public EffectList getEffectList()
    {
        return mEffectList;
    }

    public AudioList getAudioList()
    {
        return mAudioList;
    }

    public ShotList getShotList()
    {
        return mShotList;
    }

    /// <summary>
    /// 飛び道具データ（本体に無ければスキルから探す）
    /// </summary>
    public ShotList.ShotData getShotData(string name)
    {
        // The lookup order is the character's own shot list first, then each skill controller in
        // list order, and the first hit wins. A name defined both on the body and in a skill
        // resolves to the body's entry.
        ShotList.ShotData _data = null;
        if (mShotList != null)
        {
            _data = mShotList.getShotData(name);
        }
        if (_data == null)
        {
            List<CharacterSkillCtrl> _skillList = getSkillCtrlList();
            if (_skillList != null)
            {
                for (int _count = 0; _count < _skillList.Count; ++_count)
                {
                    // A skill without a shot list is skipped rather than ending the search.
                    if (_skillList[_count].mShotList == null)
                    {
                        continue;
                    }
                    _data = _skillList[_count].mShotList.getShotData(name);
                    if (_data != null)
                    {
                        break;
                    }
                }
            }
        }
        return _data;
    }

    /// <summary>
    /// 飛び道具パラメータ（本体に無ければスキルから探す）
    /// </summary>
    public ChrParam.ShotParam getShotParam(string name)
    {
        // Searches in the same order as getShotData, so the data and the parameter for one name
        // come from the same source when both lists agree.
        ChrParam.ShotParam _param = null;
        if (mShotList != null)
        {
            _param = mShotList.getShotParam(name);
        }
        if (_param == null)
        {
            List<CharacterSkillCtrl> _skillList = getSkillCtrlList();
            if (_skillList != null)
            {
                for (int _count = 0; _count < _skillList.Count; ++_count)
                {
                    if (_skillList[_count].mShotList == null)
                    {
                        continue;
                    }
                    _param = _skillList[_count].mShotList.getShotParam(name);
                    if (_param != null)
                    {
                        break;
                    }
                }
            }
        }
        return _param;
    }

    /// <summary>
    /// ガードタイプ
    /// </summary>
    public ChrDefine.eGUARDTYPE getGuardType()
    {
        // Reads the guard type stored on the ChrStatus component that SetupComponent attaches in
        // Awake.
        return mStatus.mNowGuardType;
    }

    //##############################################################
    //### accessor[ ### 

    //### 押し合いの法線 ### 
    public Vector3 PushNormal
    {
        get { return mPushNormal; }
        set { mPushNormal = value; }
    }

    /// <summary>
    /// 生命 体力減る
    /// </summary>
    public int LifeState { get { return mLifeState; } }

    /// <summary>
    /// 体力ゲージバー
    /// </summary>
    public float LifeRate { get { return (float)mStatus.mLife / (float)mStatus.MaxLife; } }

    /// <summary>
    /// ゲージ
    /// </summary>
    public float GaugeRate { get { return (float)mStatus.mGauge / (float)mStatus.mGaugeOne; } }

    /// <summary>
    /// 使用可能なゲージの割合
    /// </summary>
    public float GaugeUseRate { get { return (float)mStatus.mGauge / (float)mStatus.mMaxGauge; } }

    /// <summary>
    /// 位置保存リクエスト
    /// </summary>
    public bool isSavePosition
    {
        // True while the save-position request counter is positive. Setup resets the counter to 0,
        // so a newly set-up character reports false.
        get { return ReqSavePosition > 0; }
    }

    /// <summary>
    /// 角度保存リクエスト
    /// </summary>
    public bool isSaveAngle
    {
        // Same rule as isSavePosition, driven by the separate angle request counter.
        get { return ReqSaveAngle > 0; }
    }

    /// <summary>
    /// 自キャラ　所有権
    /// </summary>
    public bool IsOwnerChr
    {
        get { return isOwnerChr; }
        // Setup reads this flag to choose between the owner and non-owner parameter directories,
        // so it must be set before Setup runs for it to affect loading.
        set { isOwnerChr = value; }
    }
    //### ] accessor ### 

    //### getter[ ### 

    /// <summary>
    /// カメラゲームオブジェクト
    /// </summary>
    public GameObject CamObj
    {
        get
        {
            // The camera is looked up by tag on first access and then cached. If no object has the
            // tag, the field stays null and the search is repeated on the next access.
            if (mCamObj == null)
            {
                mCamObj = GameObject.FindGameObjectWithTag(App.TagNames.MainCamera);
            }
            return mCamObj;
        }
    }

    /// <summary>
    /// ジョイント対応表
    /// </summary>
    public Dictionary<string, string> JointDictionary
    {
        // createJointDictionary fills this near the end of Setup.
        get { return mJointDictionary; }
    }

    /// <summary>
    /// モデル対応表
    /// </summary>
    public Dictionary<string, string> ModelDictionary
    {
        get { return mModelDictionary; }
    }

    /// <summary>
    /// その他モデル対応表
    /// </summary>
    public Dictionary<string, string> OtherModelDictionary
    {
        get { return mOtherModelDictionary; }
    }

   /// <summary>
   /// オプションオブジェクトリスト
   /// </summary>
    public List<GameObject> OptionObjList
    {
        // Setup fills this with each option object it creates. Entries whose creation returned
        // null are left out, so indices need not match the option list.
        get { return mOptionObjList; }
    }
   #region [戦闘距離モード]

    /// <summary>
   /// 戦闘距離モード
   /// </summary>
    public eFightDistMode FightDistMode
    {
        get { return mFightDistMode; }
        set { mFightDistMode = value; }
    }

    /// <summary>
    /// 戦闘距離モードが遠距離かどうか
    /// </summary>
    public bool isFightDistModeLong
    {
        get { return mFightDistMode == eFightDistMode.LONG; }
    }

    /// <summary>
    /// 戦闘距離モードが遠距離かどうか (CPUもOK）
    /// </summary>
    public bool isFightDistModeLongCpu
    {
        get
        {
            // Makes the same comparison as isFightDistModeLong. Nothing in this body depends on
            // whether the character is CPU controlled.
            bool _bLong = mFightDistMode == eFightDistMode.LONG;
            return _bLong;
        }
    }

    /// <summary>
    /// 遠距離の時のパッドを基準にする X 軸方向を反転
    /// </summary>
    public bool LongCmdPadRev
    {
        get { return mLongCmdPadRev; }
        set { mLongCmdPadRev = value; }
    }
    #endregion
    //### ] getter ### 

    //---------------------------------------------------------------

    private void Awake()
    {        
        // A preassigned Information is kept. Components are attached here in Awake so they exist
        // before Start calls Setup.
        if (mInformation == null)
        {
            mInformation = new Information();
        }
        SetupComponent();
    }

    private void Start()
    {
        // mbSetUpEnd is set to true inside Setup, so Setup is skipped here when it has already
        // completed.
        if (!mbSetUpEnd)
        {
            Setup();
        }
        // Only the character whose unique id equals the player number gets a CPUProfile. An
        // existing one is reused rather than duplicated.
        if (mUniqueId == CharacterSystem.mPlayerNo)
        {
            mCPUProfile = gameObject.GetComponent<CPUProfile>();
            if (mCPUProfile == null)
            {
                mCPUProfile = gameObject.AddComponent<CPUProfile>();
            }
        }
    }

    // 破棄	
    private void OnDestroy()
    {
        // Unity's implicit bool test is false for destroyed objects as well as null. The cut-in is
        // cleared before the animation object is destroyed, and the reference is dropped
        // afterwards.
        if (mCurrentAnim)
        {
            //>カットインのクリア
            mCurrentAnim.ForceClearCutin();
            //>現在のアニメクリップを破棄する
            UnityEngine.Object.Destroy(mCurrentAnim);
            mCurrentAnim = null;
        }
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    // メンバ関数
    //--------------------------------------------------------------
    //--------------------------------------------------------------

    //-----------------------------------------------
    // コンポーネントのセットアップ
    //-----------------------------------------------
    private void SetupComponent()
    {
        // Each of these five components is taken from the gameObject if present, or added
        // otherwise, so this object never gets a second copy of any of them.
        if ((mStatus = gameObject.GetComponent<ChrStatus>()) == null)
        {
            mStatus = gameObject.AddComponent<ChrStatus>();
        }
        if ((mAbility = gameObject.GetComponent<ChrAbility>()) == null)
        {
            mAbility = gameObject.AddComponent<ChrAbility>();
        }
        if ((mAtkCtrl = gameObject.GetComponent<AtkCtrl>()) == null)
        {
            mAtkCtrl = gameObject.AddComponent<AtkCtrl>();
        }
        if ((mNullMove = gameObject.GetComponent<NullMove>()) == null)
        {
            mNullMove = gameObject.AddComponent<NullMove>();
        }
        if ((mCPU = gameObject.GetComponent<CPUCore>()) == null)
        {
            mCPU = gameObject.AddComponent<CPUCore>();
        }
    }

    private void Setup()
    {
        //------------------------------------
        // キャラクター固有のデータをﾛｰﾄﾞ
        //------------------------------------
        string assetpath;
        // The same type number resolves to a different directory depending on ownership, and every
        // later load in Setup uses this path.
        if (isOwnerChr)
        {
            assetpath = CharacterSystem.createParamOwnerDir(mType);
        }
        else
        {
            assetpath = CharacterSystem.createParamDir(mType);
        }

        // パラメータ
        string assetname = "Parameter" + string.Format("{0:D4}", mType);

        //パラメータIDがあればアセット名に付け加えて読み込みをする
        if (mUseParamId > 0)
        {
            // For example, mType 12 with mUseParamId 3 gives "Parameter0012_03". With mUseParamId
            // 0 the name stays "Parameter0012".
            assetname += "_" + string.Format("{0:D2}", mUseParamId);
        }
        // The ability component gets its character reference before the status is initialised from
        // the loaded parameter.
        mAbility.Chr = this;
        // The same asset name is loaded again as a Transform, and only its local scale is copied
        // onto this character.
        ChrParam param = CharacterSystem.loadResource<ChrParam>(assetpath, assetname);
        mStatus.Init(param, CharacterInfoData, this);

        // スケール
        gameObject.transform.localScale = CharacterSystem.loadResource<Transform>(assetpath, assetname).localScale;

        // 攻撃リスト
        assetname = "AtkList" + string.Format("{0:D4}", mType);
        mAtkList = CharacterSystem.loadResource<AtkList>(assetpath, assetname);

        // アニメリスト
        assetname = "AnimList" + string.Format("{0:D4}", mType);
        mAnimList = CharacterSystem.loadResource<AnimList>(assetpath, assetname);
        mAnimParam = new ChrParam.AnimParam();

        // エフェクトリスト
        assetname = "EffectList" + string.Format("{0:D4}", mType);
        mEffectList = CharacterSystem.loadResource<EffectList>(assetpath, assetname);
        mEffectParam = new ChrParam.EffectParam();

        // オーディオリスト
        assetname = "AudioList" + string.Format("{0:D4}", mType);
        mAudioList = CharacterSystem.loadResource<AudioList>(assetpath, assetname);
        mAudioParam = new ChrParam.AudioParam();
         
        // 共通アニメ演出リスト
        assetname = "CmnAnimDirects" + string.Format("{0:D4}", mType);
        // Only the inner substance of the common animation direction asset is kept.
        mCmnAnimDirects = CharacterSystem.loadResource<CmnAnimDirects>(assetpath, assetname).mSubstance;

        // ハンドリスト
        mHandList = GetComponent<HandList>();
        if (mHandList != null)
        {
            // Both renderer arrays are sized to the hand entry count so setupHand can store
            // renderers at the same index as their entries. Skipped or unfound entries stay null.
            mHandRenderLeft = new SkinnedMeshRenderer[mHandList.mHandsList.Count];
            mHandRenderRight = new SkinnedMeshRenderer[mHandList.mHandsList.Count];
            setupHand();
        }
        // 顔リスト
        mFaceList = GetComponent<FaceList>();
        if (mFaceList != null)
        {
            // Each face renderer array matches the length of its name list, and setupFace fills
            // them index for index.
            mFaceRenderEye = new SkinnedMeshRenderer[mFaceList.mEyeList.Count];
            mFaceRenderEyeLine = new SkinnedMeshRenderer[mFaceList.mEyeLineList.Count];
            mFaceRenderMouth = new SkinnedMeshRenderer[mFaceList.mMouthList.Count];
            setupFace();
        }

        // アクションリスト
        assetname = "ActionList" + string.Format("{0:D4}", mType);
        mActionList = CharacterSystem.loadResource<ActionList>(assetpath, assetname);

        // コントローラ----------------
        assetname = "AnimatorAction" + string.Format("{0:D4}", mType);
        Animator anim = CharacterSystem.loadResource<Animator>(assetpath, assetname);
        // Only the runtime controller of the loaded Animator is used to set up the default
        // animator.
        SetupDefaultAnimator(anim.runtimeAnimatorController);

        //*** オプションの設定

        // オプションリスト
        assetname = "OptionList" + string.Format("{0:D4}", mType) + "_" + string.Format("{0:D2}", mBody);
        // The option list name adds the body number, for example mType 12 and mBody 1 give
        // "OptionList0012_01".
        mOptionList = CharacterSystem.loadResource<OptionList>(assetpath, assetname);
        if (mOptionList != null)
        {
            foreach (OptionList.OptionInfo _list in mOptionList.mOptionInfo)
            {
                // Each option is created on the named joint of this character, then its local
                // position, rotation and scale are taken from the list entry.
                GameObject _option = App.LocalSystem<CharacterSystem>.Instance.createOption(mType, mBody, gameObject, _list.joint, _list.optionName);
                if(_option != null)
                {
                    _option.transform.localPosition = _list.localPos;
                    _option.transform.localRotation = _list.localRotate;
                    _option.transform.localScale = _list.localScale;

                    mOptionObjList.Add(_option);
                }
            }
        }

        // カメラリスト
        if (param != null && param.mCameraName != string.Empty)
        {            
            // A camera asset is loaded only when the parameter names a camera.
            assetname = "Camera" + string.Format("{0:D4}", mType);

            ActionTopCamera _mCamera = App.LocalSystem<ActionSystem>.Instance.GameCamera;
            if (_mCamera != null)
            {
                GameObject _assetSetObj = (GameObject)App.LocalSystem<CharacterSystem>.Instance.createGameObject(assetpath, Vector3.zero, Quaternion.identity, assetname, true);
                // The demo camera registers the camera prefab, and the number it returns is kept
                // in mCameraPlayerNo.
                mCameraPlayerNo = _mCamera.DemoCamera.SetPrefab(_assetSetObj, Quaternion.AngleAxis(0, Vector3.up), _mCamera.DemoCameraData);
            }
            else
            {
                Debug.Log("Camera System NotFound ");
            }
        }

        //============================================
        // スペシャルアタックセットアップ
        //============================================
        if (mSpatkInfoList != null && mSpatkInfoList.Length > 0)
        {
            // _holeType starts at -1 and is incremented before each call, so it always equals the
            // loop index. With three entries this calls setupSkill(0, 0), (0, 1) and (0, 2).
            int _holeType = -1;
            for (int _allcount = 0; _allcount < mSpatkInfoList.Length; ++_allcount)
            {
                ++_holeType;
                setupSkill(0, _holeType);
            }
        }

        if (mExSkillInfo != null)
        {
            // The EX skill is set up after the special attack slots, so its controller is the last
            // one in mSkillCtrlList.
            setupSkill(1, 0);
        }

        //-----------------------------------
        // サポートカードの個人データロード
        //-----------------------------------
        string support_assetpath = string.Empty;
        for (int _scount = 0; _scount < mSupportCtrlList.Count; ++_scount)
        {
            // Each support card has its own bundle path built from its card id plus "support_" and
            // its bundle name. The effect, audio and shot lists inside are named after the
            // controller.
            support_assetpath = CharacterSystem.createSupportParamDir(mSupportCtrlList[_scount].mCardData.mCardID) + (string.Format("support_{0}.assetbundle", mSupportCtrlList[_scount].mCardData.mAssetBundleName));

            assetname = "EffectList" + (mSupportCtrlList[_scount].name);
            mSupportCtrlList[_scount].mEffectList = CharacterSystem.loadResource<EffectList>(support_assetpath, assetname);

            assetname = "AudioList" + (mSupportCtrlList[_scount].name);
            mSupportCtrlList[_scount].mAudioList = CharacterSystem.loadResource<AudioList>(support_assetpath, assetname);
            
            assetname = "ShotList" + (mSupportCtrlList[_scount].name);
            mSupportCtrlList[_scount].mShotList = CharacterSystem.loadResource<ShotList>(support_assetpath, assetname);
        }

        //フレンドサポートのエフェクト、サウンド、飛び道具
        if (mFriendSupportCtrl != null)
        {
            // The friend support card loads the same three lists with the same naming rule as the
            // regular support cards.
            support_assetpath = CharacterSystem.createSupportParamDir(mFriendSupportCtrl.mCardData.mCardID) + (string.Format("support_{0}.assetbundle", mFriendSupportCtrl.mCardData.mAssetBundleName));

            assetname = "EffectList" + (mFriendSupportCtrl.name);
            mFriendSupportCtrl.mEffectList = CharacterSystem.loadResource<EffectList>(support_assetpath, assetname);

            assetname = "AudioList" + (mFriendSupportCtrl.name);
            mFriendSupportCtrl.mAudioList = CharacterSystem.loadResource<AudioList>(support_assetpath, assetname);

            assetname = "ShotList" + (mFriendSupportCtrl.name);
            mFriendSupportCtrl.mShotList = CharacterSystem.loadResource<ShotList>(support_assetpath, assetname);
        }


        //===========================================
        // 基本攻撃　初期化	
        //===========================================
        mCmdBaseAtk = new CmdBaseAtk();
        GameObject _baseAtkObj = this.gameObject;
        // The command lists are added as new components on this gameObject.
        mCmdBaseAtk.List = _baseAtkObj.AddComponent<BaseAtkList>();

        // Entries are passed by ref into the shared list. The body registers first and each skill
        // follows in controller order.
        mActionList.setAction(ActionList.eACTIONTYPE.BASEATK, ref mCmdBaseAtk.List.mList);

        //#################################
        // スキルカードの基本攻撃リストを登録
        //#################################
        foreach (CharacterSkillCtrl _list in mSkillCtrlList)
        {
            _list.mActionList.setAction(ActionList.eACTIONTYPE.BASEATK, ref mCmdBaseAtk.List.mList);
        }
        // init is called only after every base attack registration into the shared list is done.
        mCmdBaseAtk.init(this);

        //===========================================
        // スペシャルアタック　初期化
        //===========================================
        mCmdSPAtk = new CmdSPAtk();
        mCmdSPAtk.List = _baseAtkObj.AddComponent<SPAtkList>();

        // Special attacks and EX attacks go into the same SPAtkList, from the body first and then
        // from each skill.
        mActionList.setAction(ActionList.eACTIONTYPE.SPATK, ref mCmdSPAtk.List.mList);

        //#################################
        // スキルカードの必殺技リストを登録
        //#################################
        foreach (CharacterSkillCtrl _list in mSkillCtrlList)
        {
            _list.mActionList.setAction(ActionList.eACTIONTYPE.SPATK, ref mCmdSPAtk.List.mList);
        }

        //#### EX必殺技をセット####
        mActionList.setAction(ActionList.eACTIONTYPE.EXATK, ref mCmdSPAtk.List.mList);
        foreach (CharacterSkillCtrl _list in mSkillCtrlList)
        {
            _list.mActionList.setAction(ActionList.eACTIONTYPE.EXATK, ref mCmdSPAtk.List.mList);
        }
        //#### EX必殺技をセット####
        mCmdSPAtk.init(this);
        //===========================================
        // コンボ攻撃	
        //===========================================
        mCmdCombo = new CmdCombo();
        mCmdCombo.List = _baseAtkObj.AddComponent<ComboList>();

        // Combos are registered through the command object itself, the body first and then every
        // skill, before init.
        mActionList.setActionCombo(ref mCmdCombo);

        //#################################
        // スキルカードのコンボリストを登録
        //#################################
        foreach (CharacterSkillCtrl _list in mSkillCtrlList)
        {
            _list.mActionList.setActionCombo(ref mCmdCombo);
        }
        mCmdCombo.init(this);

        //===========================================
        mAtkReserveList = new List<string>();
        mShotReserveList = new List<string>();

        // コリジョンリスト
        if (mStatus.Param)
        {
            // Everything in this block needs the loaded parameter. Without it, the attack, damage
            // and push collision lists, the throw field, the pad and the shot list are not set
            // here.
            mColAtkList = new List<GeomSphere>();

            // ダメージコリジョン
            mColDamageList = new List<GeomSphere>();
            // Each damage sphere from the parameter becomes a GeomSphere bound to this gameObject.
            foreach (Collision.HIT_SPHERE _hitSphere in mStatus.Param.mCollisions.mColDamageList)
            {
                mColDamageList.Add(new GeomSphere(_hitSphere, gameObject));
            }

            // 押し合いコリジョン
            mColPushList = new List<GeomSphere>();
            foreach (Collision.HIT_SPHERE _hitSphere in mStatus.Param.mCollisions.mColPushList)
            {
                mColPushList.Add(new GeomSphere(_hitSphere, gameObject));
            }

            // 投げの 領域 と 表示に含まれる距離情報
            mColThrowField = new GeomSphere(gameObject);
            {
                // The throw field is copied field by field from the parameter's thrown-field
                // entry.
                mColThrowField.joint = mStatus.Param.mCollisions.mColThrownField.joint;
                mColThrowField.radius = mStatus.Param.mCollisions.mColThrownField.radius;
                mColThrowField.ofs = mStatus.Param.mCollisions.mColThrownField.ofs;
            }

            // パッド
            GameObject findPad = null;
            // The pad is found by object name. If it is missing, an error is logged and mPad is
            // not assigned.
            findPad = GameObject.Find("pad");
            if (findPad == null)
            {
                Debug.LogError("CharacterCore : pad が見つかりません");
            }
            else
            {
                mPad = findPad.GetComponent<PadCore>();
            }

            // 飛び道具リスト
            assetname = "ShotList" + string.Format("{0:D4}", mType);
            mShotList = CharacterSystem.loadResource<ShotList>(assetpath, assetname);
        }


        // エフェクトのプリロード(エフェクトを最初だけ表示させるのを防止するため)
        App.LocalSystem<EffectSystem>.Instance.loadPreloadEffectCharacter(this);

        // 共通モーションの初期化
        if (mCmnAnimDirects != null)
        {
            // The common motion work is initialised with the hip rate from the common animation
            // directions, or 1.0 when none were loaded.
            mCmnMotWork.Init(transform, mCmnAnimDirects.mCmnMotionParam.HipRate);
        }
        else
        {
            mCmnMotWork.Init(transform, 1.0f);
        }

        SetTargetList();
        if (mCPU != null)
        {
            // mCPU is always assigned in SetupComponent, so this runs unless that component is
            // missing.
            CPUInit();
        }
        InputReset();

        ReqSavePosition = 0; 
        // Once this flag is set, the guard in Start skips Setup, even though the rest of this
        // method still runs below.
        mbSetUpEnd = true;

        //---------------------------------
        //影の生成
        //---------------------------------
        Zenlavan.AssetBundleAssetObject _assetBundle = App.LocalSystem<ActionSystem>.Instance.battleCmnHundle.LoadAsset<GameObject>("Shadow");
        // The shadow prefab comes from the shared battle bundle, and nothing is created if the
        // asset or its GameObject is missing.
        if (_assetBundle != null)
        {
            GameObject loadAssetGameObjct = _assetBundle.Asset as GameObject;

            if (loadAssetGameObjct)
            {
                GameObject _gameObj = (GameObject)Instantiate(loadAssetGameObjct);
                if(_gameObj != null)
                {
                    Shadow _shawdw = _gameObj.GetComponent<Shadow>();
                    _shawdw.basemObj = gameObject;

                    // The hip height is the hip rate scaled by this character's vertical scale.
                    // For example, a hip rate of 0.9 and a scale y of 1.2 give 1.08.
                    _shawdw.HipHeight = (mCmnAnimDirects != null ? mCmnAnimDirects.mCmnMotionParam.HipRate : 1.0f) * gameObject.transform.localScale.y;
                    _shawdw.scaleOrgLocal = _gameObj.transform.localScale;

                    // Setting transform.parent keeps the world scale by changing localScale. The
                    // prefab's own local scale is saved first and reapplied, times ShadowRate,
                    // after parenting.
                    _gameObj.transform.parent = gameObject.transform;
                    _gameObj.transform.localScale = _shawdw.scaleOrgLocal * (mCmnAnimDirects != null ? mCmnAnimDirects.mCmnMotionParam.ShadowRate : 1.0f);
                }
            }
        }

        //---------------------------------
        //アクションダメージを流す
        //---------------------------------
        if (mMsgDmg != null)
        {
            // Registers this character with the damage message object when one is present.
            mMsgDmg.setChr(this, 6);
        }

        if (mAudioSource == null)
        {
            // An AudioSource is added only when none is assigned, with linear rolloff out to a
            // maximum distance of 35.
            mAudioSource = gameObject.AddComponent<AudioSource>();
            if (mAudioSource != null)
            {
                mAudioSource.rolloffMode = AudioRolloffMode.Linear;
                mAudioSource.maxDistance = 35;
            }
        }
        // The joint and model dictionaries are built only at this point, so they are not filled
        // until Setup reaches here.
        createJointDictionary();
        createModelDictionary();

        setupModelBoundingBox();

        mColDamageListId = -1;
        mColDamageListIdOld = -1;
        // A CPU character starts with the default move control type, and Update reapplies it every
        // frame.
        if (isCPU())
        {
            mMoveControlType = eMoveControlType.DEFAULT;
        }
        // The first branch takes priority: if either of its flag tests passes, no mini gauge is
        // assigned even when the later enemy flags are also set.
        if (Utility.tstFLAG(mChrF, 0x10000000u) ||
            Utility.tstFLAG(mEnemyF, 0x1u))
        {
            // 何もしない
        }
        else if (Utility.tstFLAG(mEnemyF, 0x2u) ||
                    Utility.tstFLAG(mEnemyF, 0x4u))
        {
            // ミニゲージセッティング
            App.LocalSystem<ActionSystem>.Instance.ActSysUI.mEnemyMiniGauge.GaugeAssign(this);
        }
    }

    /// <summary>
    /// 手のをセットアップをする関数
    /// </summary>
    void setupHand()
    {
        if (mHandList != null)
        {
            for (int _allcount = 0; _allcount < mHandList.mHandsList.Count; ++_allcount)
            {
                // An entry is processed when either hand name is non-empty. Entries with both
                // names empty leave their slots null.
                if (!mHandList.mHandsList[_allcount].LeftHandName.Equals(string.Empty) ||
                    !mHandList.mHandsList[_allcount].rigitHandName.Equals(string.Empty))
                {
                    GameObject _model = gameObject;
                    // The hand is looked up under this object's "model" child. Its
                    // SkinnedMeshRenderer, if any, goes into the slot matching the entry index.
                    GameObject _handL = _model.transform.Find("model/" + mHandList.mHandsList[_allcount].LeftHandName ) ? _model.transform.Find("model/" + mHandList.mHandsList[_allcount].LeftHandName).gameObject : null;

                    if (_handL != null)
                    {
                        SkinnedMeshRenderer _render = _handL.GetComponent<SkinnedMeshRenderer>();
                        mHandRenderLeft[_allcount] = _render;
                    }
                    else
                    {
                        // When the hand is missing, the error is logged and the slot stays null.
                        LogError("Not Found Hand : " + mHandList.mHandsList[_allcount].LeftHandName);
                    }

                    GameObject _handR = _model.transform.Find("model/" + mHandList.mHandsList[_allcount].rigitHandName) ? _model.transform.Find("model/" + mHandList.mHandsList[_allcount].rigitHandName).gameObject : null;
                    if (_handR != null)
                    {
                        SkinnedMeshRenderer _render = _handR.GetComponent<SkinnedMeshRenderer>();
                        mHandRenderRight[_allcount] = _render;
                    }
                    else
                    {
                        LogError("Not Found Hand : " + mHandList.mHandsList[_allcount].rigitHandName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 顔のをセットアップをする関数
    /// </summary>
    void setupFace()
    {
        if (mFaceList != null)
        {
            // The eye, eye line and mouth loops all store renderers at the index of their name.
            // Empty names and missing objects leave that slot null.
            for (int _allcount = 0; _allcount < mFaceList.mEyeList.Count; ++_allcount)
            {
                if (!mFaceList.mEyeList[_allcount].Equals(string.Empty) )
                {
                    GameObject _model = gameObject;
                    GameObject _faceEye = _model.transform.Find("model/" + mFaceList.mEyeList[_allcount]) ? _model.transform.Find("model/" + mFaceList.mEyeList[_allcount]).gameObject : null;

                    if (_faceEye != null)
                    {
                        SkinnedMeshRenderer _render = _faceEye.GetComponent<SkinnedMeshRenderer>();
                        mFaceRenderEye[_allcount] = _render;
                    }
                    else
                    {
                        LogError("Not Found Face Eye : " + mFaceList.mEyeList[_allcount]);
                    }
                }
            }

            // The eye line renderers follow the same lookup and null rule as the eyes.
            for (int _allcount = 0; _allcount < mFaceList.mEyeLineList.Count; ++_allcount)
            {
                if (!mFaceList.mEyeLineList[_allcount].Equals(string.Empty))
                {
                    GameObject _model = gameObject;
                    GameObject _faceEye = _model.transform.Find("model/" + mFaceList.mEyeLineList[_allcount]) ? _model.transform.Find("model/" + mFaceList.mEyeLineList[_allcount]).gameObject : null;

                    if (_faceEye != null)
                    {
                        SkinnedMeshRenderer _render = _faceEye.GetComponent<SkinnedMeshRenderer>();
                        mFaceRenderEyeLine[_allcount] = _render;
                    }
                    else
                    {
                        LogError("Not Found Face EyeLine : " + mFaceList.mEyeLineList[_allcount]);
                    }
                }
            }

            // The mouth renderers are filled the same way into mFaceRenderMouth.
            for (int _allcount = 0; _allcount < mFaceList.mMouthList.Count; ++_allcount)
            {
                if (!mFaceList.mMouthList[_allcount].Equals(string.Empty))
                {
                    GameObject _model = gameObject;
                    GameObject _faceEye = _model.transform.Find("model/" + mFaceList.mMouthList[_allcount]) ? _model.transform.Find("model/" + mFaceList.mMouthList[_allcount]).gameObject : null;

                    if (_faceEye != null)
                    {
                        SkinnedMeshRenderer _render = _faceEye.GetComponent<SkinnedMeshRenderer>();
                        mFaceRenderMouth[_allcount] = _render;
                    }
                    else
                    {
                        LogError("Not Found Face EyeLine : " + mFaceList.mMouthList[_allcount]);
                    }
                }
            }
        }
    }
    /// <summary>
    /// スキルのセットアップ
    /// </summary>
    /// <param name="skilltype">SpecialAttack 0 ExSkill 1</param>
    /// <param name="skillno">スキル番号</param>
    void setupSkill(int skilltype, int skillno)
    {
        string assetpath;
        // A negative slot number ends setup without adding a controller.
        if (0 > skillno)
        {
            return;
        }
        string assetname;

        string mAnimname_root = string.Empty;
        string skill_assetname = string.Empty;

        ActionSystemParameter.SkillCardData spatkinfoList = null;

        switch (skilltype)
        {
            // Type 0 and every value other than 1 read the special attack info for the slot.
            case 0:
            default:
                if (mSpatkInfoList != null)
                {
                    if (mSpatkInfoList.Length < skillno)
                    {
                        return;
                    }
                    // A null entry for this slot ends setup for it without adding a controller.
                    spatkinfoList = mSpatkInfoList[skillno];
                    if (spatkinfoList == null)
                    {
                        return;
                    }
                    // When mSpatkInfoList is null, the root name stays empty and the check below
                    // returns.
                    mAnimname_root = spatkinfoList.mAnimName;
                }
                break;
            case 1:
                if (mExSkillInfo == null)
                {
                    return;
                }
                mAnimname_root = mExSkillInfo.mAnimName;
                break;
        }
       
        // An empty animation root name means there is no skill bundle to load, so no controller is
        // added.
        if (mAnimname_root == string.Empty)
        {
            return;
        }

        // The bundle path is the skill directory plus the root name plus ".assetbundle", and every
        // asset name below is built from the same root.
        assetpath = CharacterSystem.createSKillParamDir(mType) + mAnimname_root + ".assetbundle";
        Debug.Log(string.Empty + assetpath);

        CharacterSkillCtrl _skillCtrl = new CharacterSkillCtrl();
        // The controller name adds the slot number, so the same root in slots 0 and 1 gets two
        // distinct names.
        _skillCtrl.mName = mAnimname_root + skillno;

        // コントローラ----------------
        assetname = "Animator" + mAnimname_root;
        Animator anim = CharacterSystem.loadResource<Animator>(assetpath, assetname);
        if (anim)
        {
            // This field is overwritten on every call, so after Setup it holds the controller of
            // the last skill that had an Animator.
            mSkillAnimatorControllerSkill = anim.runtimeAnimatorController;
        }

        // アクションリスト
        assetname = "ActionList" + mAnimname_root;
        ActionList _skillActionList = CharacterSystem.loadResource<ActionList>(assetpath, assetname);
        ActionList _actionList;
        if (_skillActionList)
        {
            // The loaded action list is instantiated and parented to this character, so each skill
            // works on its own copy. It then receives the slot number, the controller and the
            // skill data for the EX or special attack case.
            _actionList = (ActionList)Instantiate(_skillActionList);
            _actionList.transform.parent = this.transform;
            RuntimeAnimatorController _rac = anim ? anim.runtimeAnimatorController : null;
            switch (skilltype)
            {
                case 1:
                    _actionList.setExSkillEquip(skillno, _rac);
                    _actionList.setExSkillMastarDate(skillno, mExSkillInfo);
                    break;
                default:
                    _actionList.setSkillEquip(skillno, _rac);
                    _actionList.setSkillMastarDate(skillno, spatkinfoList);
                    break;
            }
            _skillCtrl.mActionList = _actionList;
        }
        // 攻撃リスト
        assetname = "AtkList" + mAnimname_root;
        _skillCtrl.mAtkList = CharacterSystem.loadResource<AtkList>(assetpath, assetname);

        // アニメリスト
        assetname = "AnimList" + mAnimname_root;
        _skillCtrl.mAnimList = CharacterSystem.loadResource<AnimList>(assetpath, assetname);

        // エフェクトリスト
        assetname = "EffectList" + mAnimname_root;
        _skillCtrl.mEffectList = CharacterSystem.loadResource<EffectList>(assetpath, assetname);

        // オーディオリスト
        assetname = "AudioList" + mAnimname_root;
        _skillCtrl.mAudioList = CharacterSystem.loadResource<AudioList>(assetpath, assetname);

        // 飛び道具リスト
        assetname = "ShotList" + mAnimname_root;
        _skillCtrl.mShotList = CharacterSystem.loadResource<ShotList>(assetpath, assetname);

		// カメラリスト
        assetname = "Camera" + mAnimname_root;

        ActionTopCamera _mActionTopCamera = App.LocalSystem<ActionSystem>.Instance.GameCamera;

        if (_mActionTopCamera != null)
        {
            // The skill's camera prefab is registered with the demo camera only when the game
            // camera exists and the asset was created.
            GameObject _assetSetObj = App.LocalSystem<CharacterSystem>.Instance.createGameObject(assetpath, Vector3.zero, Quaternion.identity, assetname, true);
            if (_assetSetObj != null)
            {
                _skillCtrl.mCameraPlayerNo = _mActionTopCamera.DemoCamera.SetPrefab(_assetSetObj, Quaternion.AngleAxis(0, Vector3.up), _mActionTopCamera.DemoCameraData);
            }
        }
        else
        {
            Debug.Log("この時点でかめらがない・・・");
        }

        if (mOptionList)
        {
            foreach (OptionList.OptionInfo _list in mOptionList.mOptionInfo)
            {
                // One OptionAnim is added per option entry even when its animator is missing, so
                // mOptionAnimList stays index-aligned with mOptionInfo. Missing animators leave
                // the name and controller unset.
                CharacterSkillCtrl.OptionAnim _optionAnim = new CharacterSkillCtrl.OptionAnim();
                assetname = "Animator" + mAnimname_root + "_" + _list.optionName;
                Animator _optionRac = CharacterSystem.loadResource<Animator>(assetpath, assetname);
                if (_optionRac)
                {
                    _optionAnim.mName = _list.optionName;
                    _optionAnim.Rac = _optionRac.runtimeAnimatorController;
                }
                _skillCtrl.mOptionAnimList.Add(_optionAnim);
            }
        }

        // Controllers are appended, and this order is the search order used by getShotData and
        // getShotParam.
        mSkillCtrlList.Add(_skillCtrl);
    }

    private void Update()
    {
        //---------------------------------
        //アクションセットアップが完了してないときは何もしない
        //---------------------------------
        if (!isLoadDone())
        {
            return;
        }

        // This flag is cleared every frame after loading completes, including frames that then
        // stop on the sync pause below.
        mAnimSyncUpdate = false;

        if (PadCore.GetSyncPause()) { return; }

        UpdateMain();

        if (isCPU())
        {
            mMoveControlType = eMoveControlType.DEFAULT;
        }
    }

    private void LateUpdate()
    {
        //==============================================
        //共通アニメ動作
        //==============================================
        if (mCurrentAnim != null)
        {
            // The current motion frame is converted to seconds, for example frame 30 at 60 fps
            // gives 0.5. This runs before the pause check, so common motion keeps updating while
            // paused.
            float animTime = mCurrentAnim.MotFrame / App.LocalSystem<AppSystem>.Instance.fps;
            mCmnMotWork.Update(animTime);
        }

        PartsMoveLateUpdate();

        // While paused, collision is still refreshed, but animator motion, reserved animations and
        // guard effects are skipped.
        if (PauseBase.GetPause() || PadCore.GetSyncPause())
        {
            updateCollision();
            return;
        }

        //==============================================
        // animator Parts が付いている場合は 
        // animator.deltaPosition をつかって移動を行う
        //==============================================
        if (keepAnimator != null)
        {
            Vector3 _handDelta = keepAnimator.deltaPosition;

            //誤差が生じるので小数点以下3桁に丸める
            _handDelta.x = Utility.ToRound(_handDelta.x, 3);
            _handDelta.y = Utility.ToRound(_handDelta.y, 3);
            _handDelta.z = Utility.ToRound(_handDelta.z, 3);

            // The rounded animator delta is added to the world position, so the character moves by
            // the animator's motion each frame.
            transform.position += _handDelta; 
        }
        // Collision is refreshed after the position change, so the spheres follow this frame's
        // final position.
        updateCollision();

        //---------------------------------
        //予約アニメーション
        //---------------------------------
        if (mTargetChrCore != null)
        {
            if (mAnimReserveCtrl != null)
            {

                // Reserved animations advance only while a target exists. Their time step is
                // DeltaTime times THROWFLOAT_LIMITHEIGHT times the slow rate ActionSystem gives
                // for the target's unique id.
                int callback_num = mAnimReserveCtrl.Length;

                for (int _count = 0; _count < callback_num; ++_count)
                {
                    mAnimReserveCtrl[_count].update(DeltaTime * THROWFLOAT_LIMITHEIGHT * App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(mTargetChrCore.mUniqueId));
                }
            }
        }

        if (mAnimLayerCtrl != null)
        {
            // Layer animation uses the same step but without the target's slow rate.
            mAnimLayerCtrl.update(DeltaTime * THROWFLOAT_LIMITHEIGHT);
        }

        // -1 means there is no pending guard effect request. A shared common animation direction
        // found by name takes priority over this character's own, and the request is cleared even
        // when neither exists.
        if (mGuardEftRequest != -1)
        {
            CmnAnimDirects.Substance _subAnimDirects = null;
            if (App.LocalSystem<EffectSystem>.Instance != null && mCmnAnimDirects != null)
            {
                _subAnimDirects = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftGuard.Name);
            }

            if (_subAnimDirects != null)
            {
                requestEftFromParam(_subAnimDirects.mEftGuard);
            }
            else if (mCmnAnimDirects != null)
            {
                requestEftFromParam(mCmnAnimDirects.mEftGuard);
            }
            mGuardEftRequest = -1;
        }

        // ステータスの不正検査
        if (
            App.LocalSystem<ActionSystem>.Instance != null &&
            App.LocalSystem<ActionSystem>.Instance.mGameParameter != null &&
            App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbCrypt == true &&
            mStatus != null
            )
        {
            // The status check runs only when the game parameter's crypt flag is on.
            mStatus.CheckIllegal();
        }
    }

}
