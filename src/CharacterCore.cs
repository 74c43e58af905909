/*
 * Holds the state of one combat character as a Unity component: input thresholds, movement speeds
 * and accelerations, bit flag words, damage, throw and stiffness data, collision lists, network
 * timing and animation bookkeeping, most of it exposed as public fields. The behaviour shown here
 * is the animation update. anmUpdate returns at once when the character's time-slow rate is near
 * zero. Otherwise it runs anmUpdateCondition, asks anmUpdateCheck for an animation number and
 * speed, and lets isAnmChange decide whether to request that number, either as a skill animation
 * or as an "Anim" plus enum-name request. It then clears the bounce counter and bound flag unless
 * life-motion, kaisen or explosion-ignore flags are reported.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenlavan;

/// <summary>
/// キャラクターコアクラス
/// </summary>
public partial class CharacterCore : MonoBehaviour {
    /// <summary>
    /// 振り向き高低差閾値
    /// </summary>
    public const float TURN_THRESHOULD_HEIGHT = 1.0f;

    /// <summary>
    /// 打ち上げ硬直変更上限
    /// </summary>
    public const float THROWFLOAT_LIMITHEIGHT = 30.0f;

    /// <summary>
    /// 初回受け身入力可能時間
    /// </summary>
    public const float GUARDFIRST_TIME = 45.0f;

    public const int METEOR_TIME = 20;      //滞空時間
    public const int METEOR_TIMEOFS = 0;    //滞空猶予

    public const float METEOR_DIST = 20.0f; //吹き飛び量
    public const float METEOR_SPEED = -10.0f;   //飛距離モーション速度
    public const float METEOR_SELFYSPEED = 20f; //Y方向速度（上昇速度）
    public const float METEOR_SELFYACCEL = -0.98f;  //加速度

    public const float LEVER_JUMP_THRESHOULD = 0.3f;  //↑の入力値閾値
    public const float LEVER_X_FRONT_BACK_JUMP_THRESHOULD = 0.3f;  //→or←の入力値閾値
    public const float LEVER_SIT_THRESHOULD = -0.3f;  //↓の入力値閾値

    //! @name 公開パラメータ

    //公開要素
    public string mCpuParamName = string.Empty;
    public string mCpiParamLastLoadName = string.Empty;

    public int mType;
    public int mBody;
    public Information mInformation;
    public int mLastAttacker = -1;
    public int mLastAttackerOld = -1;
    public List<CharacterCore> mHitChrCtrl = new List<CharacterCore>();
    /// <summary>
    /// mUniqueId is the key anmUpdate passes to ActionSystem.getTimeSlowRate, so it selects which
    /// slow rate freezes this character's animation update. It starts at 999, the same value mPadId
    /// and mTargetUniqueId start at.
    /// </summary>
    public int mUniqueId = 999;
    public int mPadId = 999;
    public int mTeamId = -1;
    public int mMemberId = -1;
    public ChrDefine.eProcessLevel mProcessLevel = ChrDefine.eProcessLevel.FULL;
    public int mUseParamId = -1;
    /// <summary>
    /// Reused scratch buffer with an initial capacity of 128 characters. In the non-skill branch of
    /// anmUpdate it is cleared and then filled with the animation request name, so its contents
    /// only matter until the following animReq call.
    /// </summary>
    public System.Text.StringBuilder mStringWork = new System.Text.StringBuilder(128);
    public int mPlayerSide = -1;

    public int mFrontVecInput;         //正面ベクトル入力
    public int mFrontVec = 1;          //正面ベクトル（左：-1 右：1）
    public int mFrontVecInputAbs = 1;  //前面ベクトル入力の絶対値
    public bool mbStartWalkLoop = false;   //前歩きモーションスタート
    public bool mbStartWalkStop = false;

    private AssetBundlesLoader.ReqFile reqAnim;
    public bool bLoadAnim = false;
    [SerializeField] private bool isOwnerChr = false;
    [SerializeField] private int mTargetUniqueId = 999;
    [SerializeField] private int mTargetUniqueIdCounter;

    /// <summary>
    /// The same six body joints as checkJointIgnoreY, plus J_Y as a seventh entry, so a check over
    /// this array also tests the body height.
    /// </summary>
    private ChrDefine.eJoint[] checkJoint = new ChrDefine.eJoint[] {
        ChrDefine.eJoint.J_HEAD,    //頭
        ChrDefine.eJoint.J_HANDR,   //右手
        ChrDefine.eJoint.J_HANDL,   //左手
        ChrDefine.eJoint.J_LLEGR,   //右足
        ChrDefine.eJoint.J_LLEGL,   //左足
        ChrDefine.eJoint.J_HIP,     //腰
		ChrDefine.eJoint.J_Y,    //本体の高さで判定
	};

    /// <summary>
    /// Identical to checkJoint except that J_Y is left out, so a check over this array uses only
    /// the six limb, head and hip joints.
    /// </summary>
    private ChrDefine.eJoint[] checkJointIgnoreY = new ChrDefine.eJoint[] {
        ChrDefine.eJoint.J_HEAD,    //頭
        ChrDefine.eJoint.J_HANDR,   //右手
        ChrDefine.eJoint.J_HANDL,   //左手
        ChrDefine.eJoint.J_LLEGR,   //右足
        ChrDefine.eJoint.J_LLEGL,   //左足
        ChrDefine.eJoint.J_HIP,     //腰
	};

    //------ キャラクター情報ここから ------

    public ActionSystemParameter.CharacterData mCharacterInfoData;      //キャラクター情報
    //------ キャラクター情報ここまで ------

    private CharacterCore mAtkChr;          //攻撃側キャラコア
    private CharacterCore mDmgChr;          //被害側キャラコア
    private CharacterCore mThrowChr;        //投げ側キャラコア
    private CharacterCore mTdownChr;        //倒れ側キャラコア
    private CharacterCore mThrowPairChr;    //投げ関係のペアキャラコア
    private float mThrowDir;                //投げ方向
    private bool mbAirThrow;                //空投げかどうか

    private float mNTDownTimer = 0.0f;      //ダウンタイマー

    private TDownInfo mTDownInfo;           //吹っ飛び情報

    public AnimBase.eANIMNO mAnimNoOld = AnimBase.eANIMNO.NONE; //前回アニメ番号
    public int mAnmNoTakeon = -1;   //受身アニメ番号

    //TDWon情報
    public float mAnimSpeed = 1.0f;
    public float mMotSpeed = 1.0f;

    //! @name 本体処理系公開パラメータ

    public float mJCancelOrder;
    public int mJumpCount;
    public int mAirDashCount;
    public int mAirSpatk;

    //def
    public AnimBase mCurrentAnim;
    public bool mbChangeAnmRoll;

    public bool mDefaultAnim = false;
    public UnityEngine.AnimationState mNullAnimation = null;
    public bool mIsCmnAnimation = false;
    public Quaternion mAnimOldRotation = new Quaternion();
    public bool mAnimInitOldRotation = false;

    public bool mAnimSyncUpdate = false;
    public ChrDefine.eKENGEKI_STATUS mKengekiStatus;
    public float mKengekiRate = 1.0f;
    /// <summary>
    /// Gates the skill approach in anmUpdate: while this is false, no approach is started even if
    /// an approach type and a lock-on target are set.
    /// </summary>
    private bool mKengekiSuccess = false;
    private ChrDefine.eKENGEKI_STATUS mKengekiSuccessStatus;
    public Vector3 mKengekiMove = Vector3.zero;
    public int mKengekiCount = 0;
    public int mKengekiChainCount = 0;

    //move
    private Vector3 bodyOffset;
    private Vector3 leftShoulderOffset;
    private Vector3 rightShoulderOffset;
    private Vector3 leftThighOffset;
    private Vector3 rightThighOffset;
    private Vector3 leftHandOffset;
    private Vector3 leftFootOffset;
    private Vector3 rightFootOffset;
    private float mIKTime = 0.0f;
    private float mInIKTime = 0.0f;
    private float mOutIKTime = 0.0f;

    public CmnMotWork mCmnMotWork = new CmnMotWork();
    public Vector3 mPosOld = Vector3.zero;
    public Vector3 mMove = Vector3.zero;
    public Vector3 mvInfluence = Vector3.zero;
    public Vector3 mMoveDestination = Vector3.zero;
    private Vector3 mvIceFloorMove = Vector3.zero;

    //anm

    private RuntimeAnimatorController mDefaultAnimatorController;
    private RuntimeAnimatorController mSkillAnimatorControllerSkill;
    private RuntimeAnimatorController mCmnAnimatorControllerSkill;

    public AnimBase.eANIMNO mIdleAnimNo;

    [SerializeField] private eMoveControlType mMoveControlType;

    //throw
    [SerializeField] private AnimBase.eANIMNO mThrowAnimNo = AnimBase.eANIMNO.NONE;
    private AnimBase.eANIMNO mTdownAnimNo = AnimBase.eANIMNO.NONE;
    public Vector3 mThrowPosition = Vector3.zero;
    public int mThrowPlayerSide;

    private AnimBase.eANIMNO mThrowAnimNoTmp = AnimBase.eANIMNO.NONE;
    private AnimBase.eANIMNO mTdownAnimNoTmp = AnimBase.eANIMNO.NONE;
    private ChrDefine.eAutoType mThrowEscType; //投げ抜けタイプ

    //on life evt
    private AnimBase.eANIMNO mLastHitAnimNo = AnimBase.eANIMNO.NONE;
    private AnimBase.eANIMNO mLastDmgAnimNo = AnimBase.eANIMNO.NONE;

    //comboお待ち処理
    private float mGaugeAdd;

    //anm sync
    public float mMotHokanFrame = 0; //補間開始Frame
    public float mPrevNormalizeTime = 0.0f; //前回ステートの経過時間
    protected Animator mAnimator;
    public AnimLayerCtrl mAnimLayerCtrl;
    public AnimReserveCtrl[] mAnimReserveCtrl;

    public ActionList.eACTIONTYPE mActionType;

    //action system flags
    public uint mChrF;
    /// <summary>
    /// anmUpdate tests this word for NOW_DURING_SKILL (whether to promote the staged skill),
    /// NOW_MOVE_Y (whether a jump skill animation may start) and NOW_LIFEMOT, NOW_KAISEN and
    /// NOW_IGNEXPLOSION (whether bound state is kept).
    /// </summary>
    public uint mAnmF;
    public uint mAn2F;
    public uint mPrgF;
    public uint mPr2F;
    public uint mNotF;
    public uint mNo2F;
    /// <summary>
    /// IS_BOUND in this word is cleared by anmUpdate together with the reset of mBoundCount
    /// whenever the life-motion, kaisen and explosion-ignore flags are not reported.
    /// </summary>
    public uint mDmgF;
    public uint mEtcF;
    public uint mEt2F;
    public uint mUsrF;
    public uint mEnemyF;
    public uint mEnableF;

    //anm old flag
    public uint mAnmFOld;
    public uint mPrgFOld;

    //speed & accel
    public float mFSpd;
    public float mFAcl;
    public float mSSpd;
    public float mSAcl;
    public float mYSpd;
    public float mYAcl;
    public float mOtherYSpd;
    public float mOtherYAcl;
    public float mDSpd;
    public float mDAcl;
    public float mDSSpd;
    public float mDSAcl;
    public float mBSpd;
    public float mBAcl;
    public float mWSpd;
    public float mWAcl;
    public float mJSpd;
    public float mJDir;
    public float mISpd;
    public float mIAcl;
    public float mIDir;

    //acc order
    public float mYAclOrder;
    public float mFAclOrder;

    //dmg
    public float mDmgTurnDir;
    public float mRollYSpd;
    public float mRollYAcl;
    public float mRollTargetSpd;
    public float mRollTargetTime;
    public bool mbInfluence;
    public bool mbInfluenceY;
    bool mbIceFloor;
    public GameObject mIceEffect;

    public AtkCtrl.eDMGSTA mDmgSta;
    public AtkCtrl.ePOWLV mDmgPowLv;
    public AtkCtrl.eMATERIAL mDmgMaterial;
    public AtkCtrl.ePOINT mDmgPoint;
    public float mStiffDmg;
    public float mStiffGuard;
    public float mStiffUkemi;
    public float mStiffDown;
    public float mStiffTakeOn;
    public float mStiffSousai;
    public float mStiffRushTime; //連打硬直引き延ばし時間

    public float mDmgDir;
    public int mAirTime;
    public int mAirTimeOfs;
    public float mAirDist;
    public float mAirSpeed;
    public int mAirTimeSave;
    public int mAirTimeOfsSave;
    public float mAirDistSave;
    public float mAirSpeedSave;
    public float mAirFallAcl;
    public float mNDmgTimer;
    public float mNCliffTimer;
    public float mDmgTime;
    public bool mWeakStart;
    bool mbDmgAir = false;
    public float mDmgAirTime = 0.0f;
    public int mHitTotal;
    public int mHitTotalReceive;
    public float mHitTimer;

    public float mNAdvGTimer = 0.0f;
    public bool mbGuardRand = false;

    float mLastDComboRate;

    int mDmgHitCount;
    float mDmgGravityFrame;
    float mDmgGravityRate;

    public ChrDefine.eSTIFF mStiffWait = ChrDefine.eSTIFF.NONE;
    public ChrDefine.eSTIFF mStiffWaitRes = ChrDefine.eSTIFF.NONE;
    float mComboDmgRate = 1.0f;
    public float mAdvancingGuardFrame;

    public DispAnim mDispAnim;
    public DispFlag mDispFlag;
    public DispPower mDispPower;
    public DispAtkCol mDispAtkCol;
    public DispParameter mDispParam;

    public int mCameraPlayerNo = -1;

    public List<CharacterSkillCtrl> mSkillCtrlList = new List<CharacterSkillCtrl>();
    public List<CharacterSupportCtrl> mSupportCtrlList = new List<CharacterSupportCtrl>();

    /// <summary>
    /// mNowSkillAction is the skill being played and mNextSkillAction the staged one. When a
    /// skill-range animation is requested while NOW_DURING_SKILL is clear, the staged one is copied
    /// into the current one and then re-initialised, so each staged action is consumed once.
    /// </summary>
    public SkillActionParam mNowSkillAction = new SkillActionParam();
    public SkillActionParam mNextSkillAction = new SkillActionParam();
    public float mSkillApproachDistNear = 1.0f;
    public float mSkillApproachDistFar = -1.0f;
    public float mSkillApproachTimeLimit = 10.0f;
    public Vector3 mSkillApproachStartPos = Vector3.zero;

    public ChrMessage mMsgDmg = new ChrMessage();
    public bool mbAtkSame = true;

    public List<ChrParam.AirPlayCount> mAirPlayCountList = new List<ChrParam.AirPlayCount>();

    [SerializeField] private int mColDamageListId = -1;
    private int mColDamageListIdOld = -1;
    private string mColDamageListName = "DEFAULT";
    private string mColDamageListNameOld = "DEFAULT";

    public List<PushWork> mPushList = new List<PushWork>();

    //触れた壁の情報
    Vector3 mPushNormal = Vector3.zero;

    //壁接触判定に使用するX座標値
    public float mWallHitCheckX = 0.1f;

    public FloorWork mFloorHit = new FloorWork();
    public float mFloorHitDist = 1.5f;
    public float mFloorHitOffset = 1.0f;
    public ChrDefine.eFLOORTYPE mCurrentFloor = ChrDefine.eFLOORTYPE.NONE;

    //バフエフェクトリスト
    public List<GameObject> mChargeEft = new List<GameObject>();

    public List<CharacterCore> mTargetList = new List<CharacterCore>();

    //オプション
    List<GameObject> mOptionObjList = new List<GameObject>();

    public int mGuardEftRequest = -1;
    public int mGuardAct = -1; //ガードに関わる決められているアクション セットされていたら優先的に処理される。基本はここから格闘技のみ 格闘技ボタン同時押しでここでの設定情報が制限される

    public List<PartsMoveInfo> mPartsMoveReserveList = new List<PartsMoveInfo>();
    public List<PartsMoveInfo> mPartsMoveFixReserveList = new List<PartsMoveInfo>();

    //IK位置保存用
    Vector3 mInIKVec = Vector3.zero;
    Vector3 mOutIKVec = Vector3.zero;

    //! @name 変更する値
    //! @{
    /// <summary>
    /// カメラロックオン
    /// </summary>
    private bool mIsMoveLockOn = true;

    /// <summary>
    /// 影がでているかどうか
    /// </summary>
    public bool isShadow = true;
    public bool isMoveShadow = true;
    //! @}


    //! @name ジョイント辞書
    //! @{
    private Dictionary<string, string> mJointDictionary = new Dictionary<string, string>();
    private Dictionary<string, string> mModelDictionary = new Dictionary<string, string>();
    private Dictionary<string, string> mOtherModelDictionary = new Dictionary<string, string>();
    //! @}

    /// <summary>
    /// 戦闘距離判定モード
    /// </summary>
    [SerializeField]
    private eFightDistMode mFightDistMode = eFightDistMode.SHORT;

    //! @name ボタン情報構造体

    int Button_Max = 16;
    PadCore.NGUIInputParam mNGUIInputParam = default(PadCore.NGUIInputParam);
    public InputWork mInput = new InputWork();

    //! @name ネットワーク関連

    [Header("<< CharacterCoreNetwork >>")]
    public NetChara mNet = null;

    //MonoBehaviorの遅延を調整する値
    [Disable] public float mSendTimer = 0f;

    //キャラクターのステートを送るときのタイミング
    float SendTime_FORWARD_STEP = 1.0f;  //1秒間に1回
    /// <summary>
    /// Field initializers run when the component instance is constructed, so AppSystem.Instance
    /// must already exist at that point and its fps value at that moment is captured, not read
    /// again later.
    /// </summary>
    float SendTime_OTHER = AppSystem.Instance.fps;

    /// <summary>
    /// 相手のステートを反映させるときのステップ
    /// </summary>
    int SendStateStep = 0;

    //モーション補間の時間調整用
    float mInterpolationTime;
    Vector3 mInterpolationVec = Vector3.zero;
    /// <summary>補間処理に使用する巻き戻し座標</summary>
    Vector3 mRevPosition = Vector3.zero;

    /// <summary>
    /// These statics are shared by every CharacterCore instance, so changing one affects all
    /// characters. TAKEON_RADIUS has no initializer and starts at the float default of 0.
    /// </summary>
    static float DEFSTIFF_DOWN = 10.0f;
    static float BUTTON_SAME = 3.0f;
    static float AERIAL_YSPD = 6.0f;
    static float GRAV_BASE = -0.98F;
    static float TAKEON_BASE = 0.1f;
    static float TAKEON_DELTA = 0.1f;
    static float TAKEON_RADIUS;

    int ReqSavePosition;
    Vector3 mSavePosition;
    int ReqSaveAngle;
    float mSaveAngle;

    public bool Host;
    public float PlayerComboTime;
    public int PlayerCombo;
    [HideInInspector]
    public int PlayerAirCombo;
    [HideInInspector]
    public int mHitAirCount2;
    [HideInInspector]
    public int mHitAnmCount;
    [HideInInspector]
    public int mHitAnmCount2;
    [HideInInspector]
    public int mHitAnmSerial;

    /*
     * パーツの座標変更
     * 
     * */
    private PartsList mPartsList;

    public ActionList mActionList;

    public CmdBaseAtk mCmdBaseAtk = null;
    public CmdSPAtk mCmdSPAtk = null;
    public CmdCombo mCmdCombo = null;
    public CmdList mCmdList = null;

    private NullMove mNullMove;

    /// <summary>
    /// A 4 by 4 multiplier table indexed as [row, column]. Row 0 is all 1.0, and every diagonal
    /// entry is 1.0. Each of rows 1 to 3 has one 2.0 and one 0.5 in a rotating pattern. For
    /// example, row 1 has 2.0 in column 2 and 0.5 in column 3, while row 2 has 2.0 in column 3 and
    /// 0.5 in column 1.
    /// </summary>
    private float[,] ChrTypeDamage = new float[,] {
        { 1.0f, 1.0f, 1.0f, 1.0f },
        //ハンマー
        { 1.0f, 1.0f, 2.0f, 0.5f },
        //グローブ
        { 1.0f, 0.5f, 1.0f, 2.0f },
        //ハルバード
        { 1.0f, 2.0f, 0.5f, 1.0f },
    };


    public ChrParam.AtkCondition mChainComboAtkContion;
    public ChrParam.AtkCondition.CHAIN_COMBO_CHECK mChainCombo;

    public ChrParam.AtkCondition mNowAtkCondition;
    public int mChainCount;

    private int mLifeState;

    #region public変数

    public List<string> mAtkReserveList;

    public int mNowAtk;
    public int mNextAtk;

    /// <summary>発射受付リスト</summary>
    public List<string> mShotReserveList;

    /// <summary>現在発射</summary>
    public int mNowShot;

    /// <summary>次弾発射</summary>
    public int mNextShot;

    #endregion

    [HideInInspector]
    public CPUCore mCPU;
    [HideInInspector]
    public CPUProfile mCPUProfile;

    private List<Collision.GeomSphere> mColAtkList;
    public List<Collision.GeomSphere> mColDamageList;
    public List<Collision.GeomSphere> mColPushList;    //押し矩形

    //暫定的にキャラクターHit判定
    Collision.GeomSphere mSupportColAtk = null;
    Collision.GeomSphere mColThrowField = null;

    //壁接触のフラグ
    bool mbWallHitX = false;
    bool mbWallHitZ = false;

    //床
    public float mFloorY = 0.0f;
    public float mOldHitObjPosY = 0.0f;

    //判定感知物が床なのか判定する
    bool mbHitObj = false;
    public bool mbEscapceReserve;
    public PadCore mPad;

    bool mEnabelAutoChain;
    bool mEnabelAutoChain2;

    public bool mbJumpFront;
    public int mUkemiDir;
    public int mAirUkemiDir;
    public bool mbThroughJump;//実験にてすり抜けをオン・オフにしてあげたい
    public bool mbFly;
    /// <summary>
    /// Reset to 0 by anmUpdate whenever none of the life-motion, kaisen or explosion-ignore
    /// animation flags are reported, even on frames where no new animation is requested.
    /// </summary>
    public float mBoundCount;
    public bool mbWallThrough;

    //ロックオンしているターゲット
    public GameObject mLockonTarget;

    //意味のあるロックオン
    public GameObject mMoveLockonTarget;

    /// <summary>
    /// This is the character passed to CheckSKillAprroach in anmUpdate, while the approach itself
    /// is gated on mLockonTarget being non-null, so both need to be set for an approach to begin.
    /// </summary>
    public CharacterCore mTargetChrCore;

    OptionList mOptionList;
    ShotList mShotList;

    public bool mbSetUpEnd = false;
    GameObject mGuardEffectObj;
    public bool mbFallEffEnd = false;
    public DynamicBoneCtrl mDynamicBoneCtrl;

    public int mSkillCutinDir = 0;

    public GameObject mSmashEff;
    public List<BuffEffect> mBuffEftList;

    public bool mbDispFlyText = false;
    public float mDispFlyTextTimer = 0.0f;
    public bool mbDispFlyTextDmg = false;
    public float mDispFlyTextDmgTimer = 0.0f;


    public bool mbSupport = false;

    /// <summary>壁衝突情報</summary>
    public PUSHWALL mPushWall;

    CriAtomSource mAtmSrcChr = null;
    public AudioSource mAudioSource;

    public ChrStatus mStatus;
    public ChrAbility mAbility;

    #region チーム間距離

    /// <summary>チーム間距離タイマー</summary>
    public float mBothSideGuardTimer;

    #endregion

    HandList mHandList;
    SkinnedMeshRenderer[] mHandRenderLeft;
    SkinnedMeshRenderer[] mHandRenderRight;

    FaceList mFaceList;
    SkinnedMeshRenderer[] mFaceRenderEye;
    SkinnedMeshRenderer[] mFaceRenderEyeLine;
    SkinnedMeshRenderer[] mFaceRenderMouth;

    public AtkCtrl mAtkCtrl;
    AtkList mAtkList;
    AnimList mAnimList;
    EffectList mEffectList;
    AudioList mAudioList;
    public ChrParam.AudioParam mAudioParam;

    /// <summary>
    /// In anmUpdate, NONE disables the skill approach, and KENGEKI_JUMP makes a skill request use
    /// AnimJUMP_SKILL instead of AnimSKILL_BASE when no approach starts and the character is not
    /// moving vertically.
    /// </summary>
    public ChrDefine.eSKILL_APPROACH mSkillApporachType;
    public ChrParam.JumpParams mSkillJumpParm;
    public float mSKillApproachTimer;

    public ActionSystemParameter.SkillCardData[] mSpatkInfoList;
    public ActionSystemParameter.SkillCardData mExSkillInfo;
    public int[] mSkillLevelList;
    public int[] mSkillLevelExep;
    public CharacterSupportCtrl mFriendSupportCtrl;

    public ChrParam.AnimParam mAnimParam;
    public ChrParam.EffectParam mEffectParam;

    public CmnAnimDirects.Substance mCmnAnimDirects;
    public ChrParam.AnimParam.CancelMoveOrder mCancelMoveOrder;

    public Vector3 mWallRayPos = Vector3.zero;

    GameObject mCamObj;

    bool mLongCmdPadRev;

    ButtonNormal mButtonNormal;

    #region アニメ系スクリプト

    /// <summary>
    /// Defaults to FORWARD_WALK. For comparison, a request for that animation number through the
    /// non-skill path of anmUpdate would be named "AnimFORWARD_WALK".
    /// </summary>
    public AnimBase.eANIMNO mMoveAnimNo = AnimBase.eANIMNO.FORWARD_WALK;    //待機移動に使用されるアニメ

    /// <summary>
    /// アニメリクエスト番号
    /// </summary>
    AnimBase.eANIMNO mAnmNoReq = AnimBase.eANIMNO.NONE;

    #region メソッド

    /// <summary>
    /// アニメ更新
    /// </summary>
    void anmUpdate() {
        // A rate below 0.0001 is treated as stopped time: the whole update is skipped. No
        // animation is requested, AnimSpeed keeps its old value, and the bound state is not
        // cleared on that call.
        if (ActionSystem.Instance.getTimeSlowRate(mUniqueId) < 0.0001f) {
            return;
        }

        //特殊な条件によるアニメの変更を確認
        anmUpdateCondition();

        // dSpd starts at 1.0 and is passed by ref, so if anmUpdateCheck does not write it, a
        // changed animation is played at normal speed.
        int nAnmNo = -1;
        float dSpd = 1.0f;
        //アニメ番号
        nAnmNo = anmUpdateCheck(ref dSpd);

        //モーションを変更してみる
        if (isAnmChange(nAnmNo)) {
            // The enum form is only used to build the request name in the non-skill branch, so the
            // NONE initialiser is always overwritten before use.
            AnimBase.eANIMNO eAnm = AnimBase.eANIMNO.NONE;
            eAnm = (AnimBase.eANIMNO)nAnmNo;

            bool bSkillAction = false;
            // Both range ends are inclusive, and the current skill's anime type must not be NONE.
            // For example, 10500 with a set anime type takes the skill path, while 10500 with type
            // NONE, or 9999 with any type, builds a plain "Anim" name instead.
            if (nAnmNo >= 10000 && nAnmNo <= 11708 && (mNowSkillAction.mSkillAnimeType != ChrDefine.eANIMTYPE.NONE)) {
                bSkillAction = true;
            }

            if (bSkillAction) {
                bool bSkillAnmReq = false;
                bool bSkillApproach = false;
                // While a skill is already running, the staged skill stays staged and the current
                // one is kept, so a new skill-range request does not replace the skill in
                // progress.
                if (!Utility.tstFLAG(mAnmF, ActionList.eFLAG.NOW_DURING_SKILL)) {
                    mNowSkillAction.set(mNextSkillAction);
                    mNextSkillAction.init();
                }

                //スキル接近チェック
                if (mKengekiSuccess && mSkillApporachType != ChrDefine.eSKILL_APPROACH.NONE && mLockonTarget != null) {
                    CharacterCore ccCheckChr = mTargetChrCore;
                    if (CheckSKillAprroach(ccCheckChr)) {
                        bSkillApproach = true;
                        // Starting an approach only suppresses the jump-skill choice below.
                        // bSkillAnmReq stays false, so AnimSKILL_BASE is still requested after the
                        // approach is set up.
                        startSKillAprroach();
                        setSKillAprroachPos();
                    }
                }
                if (bSkillApproach == false) {
                    // The jump skill animation is only used when no approach started and
                    // NOW_MOVE_Y is clear. In every other case the base skill animation is
                    // requested below.
                    if (mSkillApporachType == ChrDefine.eSKILL_APPROACH.KENGEKI_JUMP && !Utility.tstFLAG(mAnmF, ActionList.eFLAG.NOW_MOVE_Y)) {
                        bSkillAnmReq = true;
                        animReq("AnimJUMP_SKILL", true, false);
                    }
                }

                if (bSkillAnmReq == false) {
                    animReqSkill("AnimSKILL_BASE", true, false);
                }
            } else {
                // Setting REQ_FRAME_RESET here means that, if the flag is still set on a later
                // call, isAnmChange returns true even for the same animation number.
                Utility.orFLAG(ref mChrF, ChrDefine.eCHR.REQ_FRAME_RESET);
                // The buffer is cleared before appending, so the name is exactly "Anim" followed
                // by the enum name, with no text left over from an earlier call.
                ClearStringWork();
                mStringWork.Append("Anim");
                mStringWork.Append(eAnm.ToString());
                animReq(mStringWork.ToString(), false, false);
            }

            // The speed from anmUpdateCheck is applied only when a new request is made, in either
            // branch. When isAnmChange returns false, the previous speed stays in effect.
            AnimSpeed = dSpd;
        }

        //吹っ飛び回転
        if (!Utility.tstFLAG(mAnmF, ActionList.eFLAG.NOW_LIFEMOT | ActionList.eFLAG.NOW_KAISEN | ActionList.eFLAG.NOW_IGNEXPLOSION)) {
            // This block sits outside the change check, so it runs on every call that passes the
            // slow-rate test, whether or not an animation was requested.
            mBoundCount = 0;
            Utility.clrFLAG(ref mDmgF, ActionList.eFLAG.IS_BOUND);
        }
    }


    /// <summary>
    /// 再生すべきアニメかどうかの判定
    /// </summary>
    bool isAnmChange(int nAnmNo) {
        // A negative number means no candidate, for example the -1 that anmUpdate starts with, so
        // nothing is requested, even when no animation is playing.
        if (nAnmNo < 0) {
            return false;
        }
        // With no current animation, any non-negative number is accepted, so the first request
        // always goes through.
        if (mCurrentAnim == null) {
            return true;
        }
        // The comparison is against the number of the animation currently held in mCurrentAnim.
        // For example, a current FORWARD_WALK with a request for a different number returns true.
        if (nAnmNo != (int)mCurrentAnim.getAnimNo()) {
            return true;
        }
        // Same number with REQ_FRAME_RESET set still returns true, which lets the same animation
        // be requested again. Same number with the flag clear falls through to false, so an
        // unchanged animation is not requested again.
        if (Utility.tstFLAG(mChrF, ChrDefine.eCHR.REQ_FRAME_RESET)) {
            return true;
        }
        return false;
    }

    #endregion

    #endregion
}
