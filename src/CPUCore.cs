/*
 * Drives one AI-controlled character by writing virtual stick and button input (mLever, mMoveDir,
 * mButton_Dat) each frame instead of moving it directly. Update runs a fixed pipeline: clear
 * input, stop on pause or debug switches, find or refresh a target, validate it, update the
 * leader, collect reaction requests by priority in CheckReaction, then ExecRequest swaps in a
 * CPUSeq component named after the chosen sequence. The lever helpers turn target, leader,
 * placement, path or escape directions into input, with directions in degrees where 0 points along
 * +Z and 90 along +X. ScoutingOperation and the Get*Target helpers choose targets by view cone,
 * random pick, life ratio or distance. Update does nothing until Init has run, and Start needs
 * mCtrl already assigned.
 */
using UnityEngine;
using App;
using Debug = App.Debug;
using System;
using System.Collections.Generic;

/**
 * @file CPUCore.cs
 * @brief CPUコアクラス.
 */
public class CPUCore : MonoBehaviour
{
	/// <summary>
	/// Range that means "unlimited": ScoutingWork.Init sets both cone lengths to it, and
	/// ScoutingWork.isActive treats a 180-degree cone at this length as no scouting at all.
	/// </summary>
	public static readonly float ScoutingLimit = 1000.0f;
	public static readonly float PredictionTime = 0.25f;

	/// <summary>
	/// Lower bound for the friend's path start radius in SetEnable: start = end + max(1,
	/// FriendLimitMin - end).
	/// </summary>
	public static readonly float FriendLimitMin = 3.0f;
	/// <summary>
	/// Distance from the parent past which CheckReaction queues PathMove for a friend CPU;
	/// Standard_TargetSearch also uses it as the search radius for friends.
	/// </summary>
	public static readonly float FriendLimitMax = 8.0f;
	
	public enum eATK
	{
		ATK_NONE = -1,
		ATK_A = 0,
		ATK_B,
		ATK_C,
		ATK_D,
		ATK_E,
		ATK_F,
		ATK_G,
		ATK_H,
		ATK_I,

		NUM,
	};
	
	/// <summary>
	/// SetEnable picks among Enemy, Standard and Friend when enabling, and Disable stops Update
	/// entirely.
	/// </summary>
	public enum eCPUMODE
	{
		Disable = 0,
		Standard,
		Friend,
		Enemy,
		Profile,
		State,
	};

	public eCPUMODE	mMode;
	/// <summary>
	/// Bit flags for this CPU: Start clears a fixed mask, and CheckStateChange tests a fixed value
	/// to decide whether losing the target also ends the running sequence.
	/// </summary>
	public uint		mCpuF;

	public CharacterCore	mCtrl;

	/// <summary>
	/// Virtual stick, cleared by InputReset at the start of each Update, so a sequence must write
	/// it again every frame it wants movement.
	/// </summary>
	protected Vector2	mLever = Vector2.zero;
	/// <summary>
	/// Facing or move angle in degrees, computed as Atan2(x, z); the helpers do not always
	/// normalize it.
	/// </summary>
	protected float		mMoveDir;

	/// <summary>
	/// Button bit set built with SetDat, OrDat and ClearDat, and zeroed every frame by InputReset.
	/// </summary>
	protected UInt16	mButton_Dat;

	/// <summary>
	/// Set only by Init; until then Update returns immediately.
	/// </summary>
	private bool		mbInitEnd;

	// Status.
	public CharacterCore	mParent;
	/// <summary>
	/// Only normal enemies (see CheckNormalEnemy) search for a leader; bosses, leaders and TEMP
	/// characters leave this untouched.
	/// </summary>
	public CharacterCore	mLeader;
	public float			mLeaderDir;
	/// <summary>
	/// XZ offset to the leader, with y holding the Z difference, filled by LeaderDistUpdate.
	/// </summary>
	public Vector2		mLeaderSub = Vector2.zero;
	/// <summary>
	/// x holds the planar distance to the leader and y is always zero.
	/// </summary>
	public Vector2		mLeaderDist = Vector2.zero;

	public GameObject	mTarget;
	public CharacterCore	mTCtrl;
	
	public float		mTargetDir;
	/// <summary>
	/// XZ offset to the target, with y holding the Z difference, filled by TargetDistUpdate.
	/// </summary>
	public Vector2	mTargetSub = Vector2.zero;
	/// <summary>
	/// x holds the planar distance to the target and y is always zero.
	/// </summary>
	public Vector2	mTargetDist = Vector2.zero;

	/// <summary>
	/// Sequence component currently attached to this GameObject; ReqSeq destroys the previous one
	/// before adding a new one.
	/// </summary>
	public CPUSeq			mSeq;
	/// <summary>
	/// Logical sequence slot, used as an index into mSeqNoList.
	/// </summary>
	public CPUSystem.eSEQ	mSeqNo;
	/// <summary>
	/// Character-specific sequence mapped from mSeqNoList[mSeqNo]; its name becomes the CPUSeq
	/// class name.
	/// </summary>
	public CPUSystem.eSEQ	mChrSeqNo;
	/// <summary>
	/// Winning request from CheckReaction, or NONE when nothing was queued or the running sequence
	/// outranks it.
	/// </summary>
	public CPUSystem.eSEQ	mReqSeqNo;
	/// <summary>
	/// While above zero, CheckReaction counts it down and throws away every queued request.
	/// </summary>
	public float			mReactWait;
	public string			mSeqName = String.Empty;
	/// <summary>
	/// Priority of the running sequence; requests with a lower priority are dropped in
	/// CheckReaction.
	/// </summary>
	public int				mPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];
	public int				mReqPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];

	/// <summary>
	/// Maps each logical eSEQ index to a character-specific eSEQ; Start expects exactly 10 entries.
	/// </summary>
	public List<CPUSystem.eSEQ>	mSeqNoList;

	public List<CPUParam.Attack>	mAttackList;
	public List<CPUCore.ScoutingWork>	mScoutingList;
	/// <summary>
	/// Requests gathered during one CheckReaction call (plus fallbacks queued by ExecRequest);
	/// cleared after each selection.
	/// </summary>
	public List<ReactionQue>		mQueList = new List<ReactionQue>();
	/// <summary>
	/// Percentage weights for the weighted pick in GetLifeTarget.
	/// </summary>
	public int[]					mLifeList;

	public CPUParam.Basic	mCPUParamBasic;
	public CPUParam.Think	mCPUParamThink;

	/// <summary>
	/// Ray work object reused by checkHellFloor, so its contents describe the last probe.
	/// </summary>
	public CharacterCore.FloorWork	mHellHit = new CharacterCore.FloorWork();
	/// <summary>
	/// Ray work object reused by checkHighFloor.
	/// </summary>
	public CharacterCore.FloorWork	mHighHit = new CharacterCore.FloorWork();
	/// <summary>
	/// How far ahead EscapeInputJump probes for missing floor.
	/// </summary>
	private float mMoveCheckRate = 3.0f;

	// Parameters.
	public int			mType;						///< CPU情報 行動パターン.
	public eTYPE		mAttckType;					///< CPU情報 攻撃.
	public eTYPE		mScoutingType;				///< CPU情報 索敵.
	public eTYPE		mTargetType;				///< CPU情報 ターゲット.
	/// <summary>
	/// Taken from the BOSS enemy flag in SetCpuParam; makes ExecRequest fall back to Independent
	/// instead of Idle.
	/// </summary>
	public bool			isBoss;
	/// <summary>
	/// Extra difficulty passed to CPUSystem.GetDifficultyRate in isDifficulty.
	/// </summary>
	public int			AddDifficulty;

	/// <summary>
	/// Reset on every TargetSearch and set only when Standard_TargetSearch picks an item.
	/// </summary>
	public bool			isTargetItem = false;
	public bool			isFindTarget = false;
	/// <summary>
	/// Active view cone for enemy target search, filled by SetScoutingWork from mScoutingList.
	/// </summary>
	public ScoutingWork mScoutingWork;
	
	/// <summary>
	/// When set, a targetless enemy starts DestinationMove in TargetUpdate.
	/// </summary>
	public bool			isNoTargetMove = false;
	
	public CPUDataBaseTarget		mDBSelf;
	public CPUDataBaseTarget		mDBTarget;
	public CPUDataBaseTarget.Placement	mPlacement = new CPUDataBaseTarget.Placement();

	/// <summary>
	/// While true, CheckTarget and CheckLeader skip their death and active checks; ClearSeq resets
	/// it.
	/// </summary>
	public bool			mMoveReq;
	public PathMoveWork	mPath;

	public float		mGuardRand;
	public float		mSideEscapeRand;
	private ChrDefine.eGUARDTYPE guardType;
	
	public bool			mErrNoChange;

	/// <summary>
	/// Spawn position recorded in Start.
	/// </summary>
	public Vector3		mEntryPos = Vector3.zero;
	/// <summary>
	/// A friend starts PathMove once its parent is farther than this; SetEnable recalculates it for
	/// friends.
	/// </summary>
	public float		mPathMoveStartRadius = 3.0f;
	/// <summary>
	/// Recalculated for friends from both push radii in SetEnable.
	/// </summary>
	public float		mPathMoveEndRadius = 1.2f;

	public CPUParam.Attack GetAttackListIndex(int aOfs)
	{
		// Out-of-range offsets return a new Attack without calling Init, unlike GetParamAttack.
		if(mAttackList != null && mAttackList.Count>0 && mAttackList.Count > aOfs)
		{
			CPUParam.Attack retVal = mAttackList[aOfs];
			return retVal;
		}
		return new CPUParam.Attack();
	}
	
	/**
	* @brief CPU・レバー値取得.
	* @return レバー.
	*/
	public Vector2 Lever
	{
		set {
			mLever = value;
		}
		
		get {
			return mLever;
		}
	}

	/**
	* @brief CPU・移動方向取得.
	* @return 方向.
	*/
	public float MoveDir
	{
		set {
			mMoveDir = value;
		}
		
		get {
			return mMoveDir;
		}
	}

	/**
	* @brief CPU・ボタン情報取得.
	* @return 情報.
	*/
	public UInt16 Dat
	{
		get {
			return mButton_Dat;
		}
	}

	public float MoveCheckRate
	{
		get {
			return mMoveCheckRate;
		}
	}

	public void SetDat(UInt16 dat)
	{
		mButton_Dat = dat;
	}

	public void OrDat(UInt16 dat)
	{
		mButton_Dat |= dat;
	}

	public void ClearDat(UInt16 dat)
	{
		// Inverts the mask and ANDs it, so only the bits given are cleared; e.g. data 0110 with
		// mask 0010 leaves 0100.
		dat = (UInt16)~dat;
		mButton_Dat &= dat;
	}

	public bool TstDat(UInt16 dat)
	{
		UInt16 w = mButton_Dat;

		w &= dat;
		// True if any bit in dat is set, not only when all of them are.
		return w > 0;
	}

	public Vector3 TargetPosition
	{
		get {
			// With no target this yields the origin, so TargetDistUpdate then measures against the
			// world origin.
			if (mTarget == null) {
				return Vector3.zero;
			}
			return mTarget.transform.position;
		}
	}
	
	public Vector3 ParentPosition
	{
		get {
			if (mParent == null) {
				return Vector3.zero;
			}
			return mParent.transform.position;
		}
	}

	void Start()
	{
		// Clears input before anything else, so the first frame starts with a neutral stick.
		InputReset();

		// 情報ファイルに記載されているパラメータをセットする
		SetPersonalInformation();
		
		// The default list is used only when the loaded CPUParam supplied none.
		if(mSeqNoList==null)
		{
			mSeqNoList = new List<CPUSystem.eSEQ>();
			CPUSystem.SetDefaultSeqList(mSeqNoList);
		}

		// 必ず停止から始まる事が前提
		if (mSeqNoList.Count != 10)
		{
			// Only logs; processing continues with the wrong-sized list.
			Debug.LogError("Cpu SeqNoList Error!!");
		}

		// Must follow parameter loading so mScoutingList and mScoutingType are in place.
		SetScoutingWork();

		// データベース
		CPUSystem.GetDataBaseType(mCtrl.mType);
		// Registers this character with the CPUSystem database and seeds its position and yaw.
		mDBSelf = CPUSystem.GetDataBaseTarget(mCtrl.gameObject);
		mDBSelf.AddArgument((int)CPUDataBaseTarget.eARGSETPOS.Position,mCtrl.transform.position,mCtrl.transform.rotation.eulerAngles.y);
		// No target yet; SetTarget fills this when a target is chosen.
		mDBTarget = null;
		mPlacement.Init();
		
		// Clears a fixed set of mCpuF bits so the CPU starts from known flags.
		Utility.clrFLAG(ref mCpuF, 458753u);

		mEntryPos = transform.position;
	}

	void Update()
	{
		// Returns before InputReset, so during pause the previous frame's input stays as it was.
		if (PauseBase.GetPause() || PadCore.GetSyncPause()) {
			return;
		}

		// Disable || 初期化未.
		if (mMode == eCPUMODE.Disable || !mbInitEnd) {
			return;
		}
		
		// Input Reset.
		InputReset();
		
		// --------------------------------

		// エネミーソフトディップ取得.
		bool aIsDebugStop = false;
		// Either the global AI-off switch or the character's own DEBUG_STOP flag halts the AI.
		if (SoftdipManager.isDip(SoftdipData.SoftdipList.AI_OFF))
		{
			aIsDebugStop = true;
		}
		if (Utility.tstFLAG(mCtrl.mChrF, ChrDefine.eCHARACTER.DEBUG_STOP))
		{
			aIsDebugStop = true;
		}

		// デバッグでの停止.
		if (aIsDebugStop) {
			// Destroys the running sequence so nothing keeps driving input while stopped.
			ClearSeq();
			return;
		}

		// Targetless CPUs search every frame; an existing target is kept until CheckTarget rejects
		// it.
		if (mTarget == null) {
			TargetSearch();
		}

		// ターゲット更新
		if (!TargetUpdate()) {
			// TargetUpdate returns false only when there is still no target, so nothing after this
			// runs without one.
			return;
		}

		// ターゲットチェック
		if (!CheckTarget()) {
			// Drops a target that is inactive or dead.
			SetTarget(null);
			
			// Unless the fixed state flag in mCpuF is set, the current sequence is removed along
			// with the target.
			if (!CheckStateChange()) {
				ClearSeq();
			}

			return;
		}

		// リーダー更新
		UpdateLeader();
		
		// 自分が死亡してたら処理はしない
		if (mCtrl.isDead(false)) {
			// Requests Idle only once, so the Idle sequence is not recreated every frame while
			// dead.
			if (mSeqNo != CPUSystem.eSEQ.Idle) {
				ExecRequest(CPUSystem.eSEQ.Idle);
			}
			return;
		}

		// When touching another body, a draw of 90 or more switches to the nearest opponent.
		if (isChrBodyTouch(false))
		{
			// 近い敵をターゲットにする
			if (CPUSystem.GetRandom(0, 100) >= 90)
			 {
				// If the near search finds nothing, the frame ends with no target.
				if (!TargetSearch(true))
				{
					return;
				}
			}
		}
		
		// Refreshes offset, distance and direction before CheckReaction and the sequences read
		// them.
		TargetDistUpdate();
		
		CheckReaction();
		
		// シーケンス実行
		ExecRequest();
	}
	
	// =============================================================

	// 設定IDからcpuファイル名を取得する
	public static string GetCpuParamName(int enemyID)
	{
		// Reads the cpu name for an enemy ID from the master data; returns null when the manager,
		// the enemy table or the entry is missing.
		if (Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance() != null) {
			App.MasterData.MasterEnemy enemyCpu = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.MasterEnemy)) as App.MasterData.MasterEnemy;
			if (enemyCpu != null) {
				App.MasterData.MasterEnemy.EnemyInfo enemyInfo = enemyCpu.GetEnemyInfoFromID(enemyID);
				if (enemyInfo != null) {
					return enemyInfo.cpu;
				}
			}
		}
		return null;
	}

	/**
	 * @brief CPU情報セット.
	 * @return なし.
	 */
	private void SetPersonalInformation()
	{
		// キャラクターコアがセットされていない.
		if (mCtrl == null) {
			// Without a CharacterCore there is nothing to load parameters for.
			return;
		}

		// パラメータセット.
		SetCpuParam(null);
	}

	// ファイル名組み立て
	public string GetCpuParamName(string aName, string aAdd = null)
	{
		// An empty name falls back to the character's mCpuParamName, then the suffix is appended;
		// e.g. "cpu_a" with "_b" gives "cpu_a_b".
		string aPath = String.IsNullOrEmpty(aName) ? mCtrl.mCpuParamName : aName;
		if (String.IsNullOrEmpty(aAdd) == false) {
			aPath += aAdd;
		}

		return aPath;
	}

	// cpu情報読み込み
	public bool SetCpuParam(string aName, string aAdd = null)
	{
		// Loads the CPUParam prefab named by GetCpuParamName from ActionSystem's asset handle and
		// copies its tables into this CPU.
		if (mCtrl == null) {
			return false;
		}

		string aPath = GetCpuParamName(aName, aAdd);

		CPUParam cpu = null;

		// Loading needs both the ActionSystem instance and its cpuParamHundle; otherwise cpu stays
		// null.
		if (LocalSystem<ActionSystem>.isInstance() && (LocalSystem<ActionSystem>.Instance.cpuParamHundle != null)) {
			var assetObject = string.IsNullOrEmpty(aPath) == false ? LocalSystem<ActionSystem>.Instance.cpuParamHundle.LoadAsset<GameObject> (aPath) : null;
			if (assetObject != null) {
				var prefab = assetObject.Asset as GameObject;
				if (prefab != null) {
					cpu = prefab.GetComponent<CPUParam> ();
				}

				// The attempted name is recorded whenever the asset loaded, even if the prefab has
				// no CPUParam component.
				if (mCtrl) {
					mCtrl.mCpiParamLastLoadName = aPath;
				}
			}
		}

		// On failure the previous lists stay as they were; on success the lists are shared with
		// the prefab's CPUParam, not copied.
		if (cpu != null) {
			mSeqNoList = cpu.mSeqNoList;
			mAttackList = cpu.mAttackList;
			mScoutingList = cpu.mScoutingList;
			mCPUParamBasic = cpu.mBasicInfo;
			mCPUParamThink = cpu.mThinkInfo;
		}
		
		// The boss flag and type setup run whether or not loading succeeded.
		isBoss = Utility.tstFLAG(mCtrl.mEnemyF, (uint)ChrDefine.eEnemy.BOSS);
		if (isBoss) {
			Debug.Log(" Entry Boss ");
		}
		if (isCPUEnemy()) {
			Enemy_SetType();
		} else {
			Standard_SetType();
		}

		// True only when a CPUParam component was found.
		return cpu != null;
	}
	
	/**
	 * @brief 情報チェック.
	 * @return 有効 true.
	 */
	public bool isEnable()
	{
		// Any mode other than Disable counts as enabled.
		return !(mMode == eCPUMODE.Disable);
	}

	/**
	 * @brief モード設定.
	 * @param enable 有効.
	 * @return なし.
	 */
	public void SetEnable(bool enable)
	{
		// Enabling re-evaluates the mode only from Disable, from Standard when there is a parent
		// or the character is not TEMP, or from Friend when the parent is gone.
		if (enable) {
			bool bEnable = false;
			if (mMode == eCPUMODE.Disable) {
				bEnable = true;
			} else if (mMode == eCPUMODE.Standard) {
				if ((mParent != null) || (Utility.tstFLAG (mCtrl.mChrF, ChrDefine.eCHARACTER.TEMP)) == false) {
					bEnable = true;
				}
			} else if (mMode == eCPUMODE.Friend) {
				if (mParent == null) {
					bEnable = true;
				}
			}

			if (bEnable) {
				// Non-TEMP characters become Enemy; TEMP characters become Standard, or Friend
				// when they have a parent.
				if ((mCtrl != null) && (Utility.tstFLAG (mCtrl.mChrF, ChrDefine.eCHARACTER.TEMP) == false)) {
					mMode = eCPUMODE.Enemy;
				} else {
					mMode = eCPUMODE.Standard;
					if (mParent != null) {
						mMode = eCPUMODE.Friend;
					}
				}
				
				// Max距離の設定.
				if (isCPUFriend()) {
					// End radius = 2 × own push radius + parent push radius + 0.25; e.g. radii 0.5
					// and 0.5 give 1.75, then balanceMin 3 − 1.75 = 1.25 and start radius 3.0.
					mPathMoveEndRadius = mCtrl.GetPushRadius() * 2f + mParent.GetPushRadius () + 0.25f;
					float balanceMin = FriendLimitMin - mPathMoveEndRadius;
					// Keeps at least one unit between end and start radius so PathMove does not
					// start and stop on the same boundary.
					if (balanceMin < 1f) {
						balanceMin = 1f;
					}
					mPathMoveStartRadius = mPathMoveEndRadius + balanceMin;
				}
			}

			return;
		}

		// Disabling also clears input so the character does not keep the last lever and buttons.
		if (mMode != eCPUMODE.Disable) {
			mMode = eCPUMODE.Disable;
			InputReset();
		}
		return;
	}

	/**
	 * @brief 初期化.
	 * @param ctrl キャラクターコア.
	 * @return なし.
	 */
	public void Init(CharacterCore ctrl)
	{
		// コアの保存.
		mCtrl = ctrl;
		
		// 初期化完了.
		mbInitEnd = true;

		// 稼働していたら.
		if (mMode != eCPUMODE.Disable) {
			// A mode set before Init is passed through SetEnable so it settles to Enemy, Standard
			// or Friend.
			SetEnable(true);
		}
	}

	// ==============================================================

	// リクエスト
	public bool ReqSeq(string reqName)
	{
		// Unity destroys the old component at frame end, so old and new sequences briefly coexist
		// on the GameObject.
		if(mSeq!=null)
		{
			Destroy(mSeq);
		}

		// Resolves the class by name at runtime; a name that resolves to no CPUSeq type leaves
		// mSeq null.
		mSeq = gameObject.AddComponent(System.Type.GetType(reqName)) as CPUSeq;

		if(mSeq!=null)
		{
			mSeq.Init(this);
			if(mPath!=null)
			{
				// The path curve and retry count are cleared so the new sequence starts with an
				// empty path.
				mPath.Init();
			}
		}
		else
		{
			Debug.LogError("Error : " + reqName);
			// Callers such as ExecRequest queue Idle when this fails.
			return false;
		}
		return true;
	}

	public void AddReqSeq(CPUSystem.eSEQ reqNo, int priority = -1)
	{
		// A negative priority means "use the default for this sequence" from
		// CPUSystem.DefPriority.
		if (priority < 0) {
			priority = CPUSystem.DefPriority[(int)reqNo];
		}
		mQueList.Add (new ReactionQue (reqNo, priority));
	}


	// クリア
	public void ClearSeq(CPUSeq destroy = null)
	{
		// With no argument the current sequence is destroyed; in every case mSeq is set to null
		// afterwards.
		if(destroy == null){
			destroy = mSeq;
		}

		if(destroy!=null)
		{
			Destroy(destroy);
			destroy = null;
		}

		mSeq=null;
		
		// パスリクエスト状態をクリア
		mMoveReq = false;
	}

	// シーケンス実行
	public void ExecRequest(CPUSystem.eSEQ req = 0)
	{
		// An explicit request replaces the running sequence immediately; the rest of the method
		// then builds it from mSeqNoList.
		if (req != CPUSystem.eSEQ.NONE) {
			ClearSeq();
			mReqSeqNo = req;
		}

		// シーケンス情報がセットされていない場合は、IDLEへ
		if (mSeqNo == CPUSystem.eSEQ.NONE) {
			// The first run goes to Idle regardless of any request.
			mSeqNo = CPUSystem.eSEQ.Idle;
		} else if ((mReqSeqNo == CPUSystem.eSEQ.NONE) || (mSeqNo == mReqSeqNo)) {
			// リクエスト情報がなく、現在の状態に変化がない
			// もしくはIDLEになる予定だったがシーケンス実行情報がなかったら
			if (mSeq == null) {
				// With no request and no running sequence, a fallback is queued for the next
				// CheckReaction, and the current slot's sequence is still rebuilt below.
				if (isBoss) {
					AddReqSeq(CPUSystem.eSEQ.Independent);
				} else {
					AddReqSeq(CPUSystem.eSEQ.Idle);
				}
			} else {
				// シーケンスが実行していたら何もしない
				return;
			}
		} else {
			// リクエスト情報に基づいてシーケンス情報でセットする
			mSeqNo = mReqSeqNo;
		}

		// 今のモードよりもインデックスが小さかったら
		if (mSeqNoList.Count <= (int)mSeqNo) {
			// A slot index past the end of mSeqNoList cannot be mapped, so Idle is queued instead.
			AddReqSeq(CPUSystem.eSEQ.Idle);
			return;
		}

		// 新しいリクエストのシーケンスデータを取得し、リクエストシーケンスの名前を作成する
		mChrSeqNo = mSeqNoList[(int)mSeqNo];
		// An Idle mapping resets the priority to the NONE default so any request can interrupt it.
		if (mChrSeqNo == CPUSystem.eSEQ.Idle) {
			mPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];
		} else {
			mPriority = mReqPriority;
		}
		// The class name is "CPUSeq" plus the enum name, e.g. Idle becomes "CPUSeqIdle".
		mSeqName = "CPUSeq" + mChrSeqNo.ToString();
		if (!ReqSeq(mSeqName)) {
			AddReqSeq(CPUSystem.eSEQ.Idle);
		}
	}

	/**
	 * @brief 攻撃待ちをセット.
	 * @param タイマー.
	 * @return なし.
	 */
	public void SetReactWait(float timer)
	{
		// CheckReaction counts this down and ignores reactions until it reaches zero.
		mReactWait = timer;
	}

	// 条件チェック
	public bool isParamAttack()
	{
		// True only when an attack table exists and holds at least one entry.
		if (mAttackList == null) {
			return false;
		}
		
		return (mAttackList.Count > 0);
	}

	public int GetParamAttackCount()
	{
		if (mAttackList == null) {
			return 0;
		}

		return mAttackList.Count;
	}
	public CPUParam.Attack GetParamAttack(eTYPE type = eTYPE.NUM)
	{
		// The NUM default means "use mAttckType"; the enum value is used directly as the list
		// index.
		if (mAttackList != null) {
			if (type == eTYPE.NUM) {
				type = mAttckType;
			}
			
			int num = (int)type;
			if (num < mAttackList.Count) {
				return mAttackList[num];
			}
		}
		
		// Any miss returns a fresh, initialized Attack so callers always get a usable value.
		CPUParam.Attack work;
		work = new CPUParam.Attack();
		work.Init();
		return work;
	}
	public void SetScoutingWork(eTYPE type = eTYPE.NUM)
	{
		// Same indexing as GetParamAttack; a miss sets the cone to unlimited, which isActive
		// reports as inactive.
		if (mScoutingList != null) {
			if (type == eTYPE.NUM) {
				type = mScoutingType;
			}
			
			int num = (int)type;
			if (num < mScoutingList.Count) {
				mScoutingWork.Set(mScoutingList[num]);
			} else {
				mScoutingWork.Init();
			}
		} else {
			mScoutingWork.Init();
		}
	}

	// DBに対する引数追加
	public bool SetSeqFuncDBArgument(CPUSystem.eSEQ seq,CPUSeq.Function func,int id)
	{
		// Returns true without using its arguments, so the DestinationMove request in TargetUpdate
		// always proceeds.
		return true;
	}

	/**
	 * @brief スティック入力から方向に変換
	 * @return なし.
	 */
	public void SetMoveDir(Vector2 lever, float offs = 0.0f)
	{
		// Atan2(x, y) gives degrees clockwise from +Y; e.g. lever (1, 0) gives 90, then offs is
		// added with no wrapping.
		mMoveDir = Mathf.Atan2(lever.x, lever.y) * Mathf.Rad2Deg;
		mMoveDir += offs;
	}

	// シーケンスリクエスト
	public void CheckReaction()
	{
		// Each call starts with no request; only this frame's queue decides the result.
		mReqPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];
		mReqSeqNo = CPUSystem.eSEQ.NONE;
		// During a reaction wait every queued request is discarded; the wait ends early when
		// isChrDmg reports the GUARD_ON flag.
		if (mReactWait > 0.0f) {
			mReactWait = CPUSystem.UpdateTime(mReactWait);
			if (isChrDmg(false)) {
				mReactWait = 0.0f;
			}
			mQueList.Clear ();
			return;
		}
		// A Standard CPU with no recognized floor below it asks to escape.
		if (mMode == eCPUMODE.Standard) {
			if (checkHellFloor (Vector3.zero)) {
				AddReqSeq(CPUSystem.eSEQ.EscapeHell);
			}
		}
		// Own DOWN animation flag queues Down.
		if(isChrDown(false))
		{
			AddReqSeq(CPUSystem.eSEQ.Down);
		}
		if (mMode == eCPUMODE.Standard) {
			// Standard CPUs react to being attacked only when a difficulty roll passes.
			if (isDifficulty (1f)) {
				if (GameInformation.isQuestMode ()) {
					// In quest mode the target must be within 2 units and more than one attacker
					// must be aiming here; otherwise any attacker is enough.
					if (mTargetDist.x < 2f) {
						if (isEnemyAttack (1)) {
							AddReqSeq (CPUSystem.eSEQ.EnemyAttack);
						}
					}
				} else {
					if (isEnemyAttack (0)) {
						AddReqSeq (CPUSystem.eSEQ.EnemyAttack);
					}
				}
			}
		}
		// The target being down queues EnemyDown.
		if(isChrDown(true))
		{
			AddReqSeq(CPUSystem.eSEQ.EnemyDown);
		}

		// A friend farther than FriendLimitMax from its parent asks to path back.
		if(isCPUFriend() && mDBSelf.ParentDist > FriendLimitMax)
		{
			AddReqSeq(CPUSystem.eSEQ.PathMove);
		}

		if (mQueList.Count > 0) {
			ReactionQue sset = mQueList[0];
			// Takes the highest priority; on ties the earlier request wins because the comparison
			// is strict.
			for (int Index = 1; Index < mQueList.Count; Index ++) {
				if (sset.ReqPriority < mQueList [Index].ReqPriority) {
					sset = mQueList [Index];
				}
			}
			mReqSeqNo = sset.ReqNo;
			mReqPriority = sset.ReqPriority;
		}
		mQueList.Clear ();
		// A running sequence with higher priority blocks the request; equal priority lets it
		// through.
		if (mPriority > mReqPriority) {
			mReqSeqNo = CPUSystem.eSEQ.NONE;
		}
	}

	// 入力情報リセット
	public void InputReset()
	{
		// Called at the start of every active Update and when disabling.
		mLever = Vector2.zero;
		mButton_Dat = 0;
	}

	// -------------------------------------------------------------------
	public CharacterCore ScoutingOperation(ref ScoutingWork work,List<CharacterCore> list = null)
	{
		// The In cone is used while searching and the Out cone once something has been seen, so a
		// different pair can keep a target longer than it takes to find one.
		float angle = work.InAngle;
		float length = work.InLength;
		if(work.isTarget){
			angle = work.OutAngle;
			length = work.OutLength;
		}
		
		// A near-zero length turns scouting off and resets the seen state.
		if(length < 0.0001f){
			work.isTarget = false;
			return null;
		}
		
		CharacterCore result = null;
		// Facing vector from this character's yaw.
		Vector2 direction = Utility.GetDirectionVector(mCtrl.transform.rotation.eulerAngles.y);
		if(list != null){
			// The output list is cleared first, so it holds only this call's matches.
			list.Clear();
		}
		
		float tmp = float.MaxValue;
		bool bCheck = false;
		for(int loop = 0; loop < mCtrl.mTargetList.Count; ++loop)
		{
			CharacterCore battle = mCtrl.mTargetList[loop];
			
			Vector3 vec = battle.transform.position - mCtrl.transform.position;
			Vector2 dir = new Vector2(vec.x,vec.z);
			
			// ベクトルを出す
			float cross = Vector2.Angle(direction, dir);
			
			// Vector2.Angle returns 0 to 180, so the cone angle is a half-width and 180 accepts
			// every direction.
			if(cross <= angle)
			{
				float mag = dir.magnitude;
				if(mag <= length)
				{
					bCheck = true;
					if(list != null)
					{
						list.Add(battle);
					}
					// Stays set while anything is in range; cleared below only when nothing
					// matched.
					if(!work.isTarget)
					{
						work.isTarget = true;
					}
					// Keeps the nearest match as the return value while the list collects all
					// matches.
					if(tmp > mag)
					{
						tmp = mag;
						result = battle;
					}
				}
			}
		}

		if(!bCheck)
		{
			work.isTarget = false;
		}
		
		return result;
	}

	public bool TargetUpdate()
	{
		bool bTarget = true;

		// No target: a friend too far from its parent starts PathMove unless it is already
		// running.
		if(mTarget == null){
			if(isCPUFriend())
			{
				if(mDBSelf.ParentDist > mPathMoveStartRadius)
				{
					if(mSeq == null || mSeqNo != CPUSystem.eSEQ.PathMove)
					{
						ExecRequest( CPUSystem.eSEQ.PathMove );
					}
				}
			}
			else if(isCPUEnemy())
			{
				// A targetless enemy with isNoTargetMove starts DestinationMove unless it is
				// already running.
				if(isNoTargetMove)
				{
					if(mSeq == null || mSeqNo != CPUSystem.eSEQ.DestinationMove)
					{
						if(SetSeqFuncDBArgument(CPUSystem.eSEQ.DestinationMove,CPUSeqIndependentEnemy.FuncDestination,0))
						{
							ExecRequest( CPUSystem.eSEQ.DestinationMove );
						}
					}
				}
			}
			// The caller stops processing this frame when this is false.
			bTarget = false;
		}else if(Utility.tstFLAG(mCtrl.mPrgF, ChrDefine.ePROGRESS.ATTACK_HIT)){
			// 攻撃が当たったら、ヒットしたキャラクターコアをターゲットにする
			// キャラクターコアは伸びていく
			if (mCtrl.mHitChrCtrl.Count > 0){
				// On a hit, the most recently added hit character becomes the target.
				int numIdx = mCtrl.mHitChrCtrl.Count - 1;
				SetTarget(mCtrl.mHitChrCtrl[numIdx].gameObject);
			}
		}

		return bTarget;
	}

	private bool SetTarget(GameObject gObj)
	{
		// Clearing also clears the cached CharacterCore and database entry so no stale target data
		// remains.
		if(gObj == null)
		{
			mTarget = null;
			mTCtrl = null;
			mDBTarget = null;
			return false;
		}

		mTarget = gObj;
		// Can be null for non-character targets such as items or damage objects.
		mTCtrl = mTarget.GetComponent<CharacterCore>();
		mDBTarget = CPUSystem.GetDataBaseTarget(mTarget);
		return true;
	}

	private bool CheckTarget()
	{
		// During a move request the target is kept even if inactive or dead.
		if (!mMoveReq) {
			if (!mTarget.activeSelf) {
				return false;
			}
			if ((mTCtrl != null) && (mTCtrl.isDead (false))) {
				return false;
			}
		}
		return true;
	}
	
	// ターゲット検索
	public bool TargetSearch(bool near = false)
	{
		// Reset on every search so it reflects only the latest pick.
		isTargetItem = false;

		bool bSearch = false;
		bool bTarget = false;
		// An empty opponent list clears the target and returns false.
		if(mCtrl.mTargetList.Count > 0)
		{
			bSearch = true;
			if(isCPUEnemy()){
				bTarget = Enemy_TargetSearch();
			}else{
				bTarget = Standard_TargetSearch(near);
			}
		}

		if(bSearch){
			return bTarget;
		}

		return SetTarget(null);
	}

	/// <summary>
	/// Starts at a random index and walks forward with wrap-around, skipping null or dead entries;
	/// e.g. with 3 entries, start 1, entry 1 dead and entry 2 alive, it returns entry 2. Returns
	/// null after a full lap with no living entry; every caller here passes a non-empty list.
	/// </summary>
	private GameObject GetRandomTarget(ref List<CharacterCore> targetList)
	{
		GameObject gt = null;
		int start = CPUSystem.GetRandom(0,targetList.Count);
		int Idx = start;
		do
		{
			CharacterCore ch = targetList[Idx];
			bool bNext = false;
			if(ch != null)
			{
				gt = ch.gameObject;
				// 倒された敵キャラは、ターゲットの対象外。
				if(ch.isDead(false))
				{
					gt = null;
					bNext = true;
				}
			}else{
				bNext = true;
			}
			if(bNext)
			{
				++Idx;
				if(Idx>=targetList.Count)
				{
					Idx = 0;
				}
			}
		}while(gt==null && Idx != start);
		
		return gt;
	}
	
	/// <summary>
	/// length is both the search cap and the result: only living targets closer than the incoming
	/// value qualify, and it ends as the best 3D distance found.
	/// </summary>
	private GameObject GetNearTarget(ref float length)
	{
		GameObject retObj = null;

		foreach (CharacterCore ch in mCtrl.mTargetList)
		{
			if(!ch.isDead(false))
			{
				float tmpLength = Vector3.Magnitude(ch.transform.position - mCtrl.transform.position);
				if(tmpLength < length)
				{
					length = tmpLength;
					retObj = ch.gameObject;
				}
			}
		}

		return retObj;	
	}

	private GameObject GetNearDamageObj(ref float length)
	{
		GameObject retObj = null;

		// Active, enabled damage objects closer than the incoming length win, and length shrinks
		// as they do.
		if( LocalSystem<ActionSystem>.Instance.DamageObjs.Length > 0 ){
			GimmickDamageObject[] aDamageObjArray  = LocalSystem<ActionSystem>.Instance.DamageObjs;
			foreach( GimmickDamageObject damageObj in aDamageObjArray )
			{
				if( damageObj.gameObject.activeSelf && damageObj.isEnable ){
					float tmpLength = Vector3.Magnitude(damageObj.transform.position - mCtrl.transform.position);
					if(tmpLength < length)
					{
						length = tmpLength;
						retObj = damageObj.gameObject;
					}
				}
			}
		}
		return retObj;
	}

	private GameObject GetNearStgObj(ref float length)
	{
		GameObject retObj = null;
		// ここから宝箱とキーを組み合わせて比較する
		if (LocalSystem<StgObjSystem>.isInstance ()) {
			List<GameObject> treasureList = new List<GameObject> ();
			LocalSystem<StgObjSystem>.Instance.GetTreasureList (ref treasureList);
			for (int i = 0; i < treasureList.Count; i++) {
				var tr = treasureList [i].GetComponent<StgObj_Treasure> ();
				if ((tr != null) && (tr.gameObject.activeSelf) == true) {
					float tmpLength = Vector3.Magnitude (tr.transform.position - mCtrl.transform.position);
					if (tmpLength < length) {
						length = tmpLength;
						retObj = treasureList [i];
					}
				}
			}
		}
		return retObj;
	}

	private GameObject GetNearItemObj(ref float length)
	{
		GameObject retObj = null;

		// Scans every ItemCore in the scene and keeps the nearest active, getable one within
		// length.
		var itemArray  = GameObject.FindObjectsOfType<ItemCore>();
		if( itemArray.Length > 0 ){
			foreach( var item in itemArray )
				{
					if( item.gameObject.activeSelf && item.IsGetable() ){
						float tmpLength = Vector3.Magnitude(item.transform.position - mCtrl.transform.position);
						if(tmpLength < length)
						{
							length = tmpLength;
							retObj = item.gameObject;
						}
					}
				}
		}
		return retObj;
	}
	
	private GameObject GetLifeTarget(List<CharacterCore> LifeList,int[] limit = null)
	{
		// Reorders the caller's list in place; the sort puts the lowest LifeRate first.
		LifeList.Reverse();
		LifeList.Sort(delegate(CharacterCore l,CharacterCore r){
			int ret = 0;
			float tmp = l.LifeRate - r.LifeRate;
			if(tmp<0.0f)
			{
				ret = -1;
			}else if(tmp>0.0f)
			{
				ret = 1;
			}
			return ret;
		});
		
		GameObject gt = null;
		
		// Without weights the lowest-life living entry is taken.
		if(limit == null)
		{
			for(int loop=0;loop<LifeList.Count;++loop)
			{
				CharacterCore ch = LifeList[loop];
				if(!ch.isDead(false))
				{
					gt = ch.gameObject;
					break;
				}
			}
		}else{
			
			// Weighted pick over living entries in life order: with limits {50, 30}, a draw of 10
			// takes the first, 60 the second, and 90 the third living entry once the weights run
			// out.
			int lot = CPUSystem.GetRandom(0,100);

			int totalRate = 0;
			int Idx = 0;

			for(int loop=0;loop<LifeList.Count;++loop)
			{
				CharacterCore ch = LifeList[loop];
				if(!ch.isDead(false))
				{
					// If the draws never hit and the list ends, the first living entry is kept.
					if(gt == null)
					{
						gt = ch.gameObject;
					}
					
					if(Idx < limit.Length)
					{
						totalRate += limit[Idx];
						if(lot < totalRate)
						{
							gt = ch.gameObject;
							break;
						}
						++Idx;
					}else{
						gt = ch.gameObject;
						break;
					}
				}
			}
		}
	
		return gt;
	}
	
	private GameObject GetScoutingTarget(ref ScoutingWork scoutingWork,eTYPE type)
	{
		GameObject ret = null;
		// TYPE_B picks randomly and TYPE_C by life among characters inside the cone; other types
		// take the nearest inside the cone.
		switch (type) {
		case eTYPE.TYPE_B:
			{
				List<CharacterCore> Subselect = new List<CharacterCore> ();
				ScoutingOperation (ref scoutingWork, Subselect);
				if (Subselect.Count > 0) {
					ret = GetRandomTarget (ref Subselect);
				}
			}
			break;
		case eTYPE.TYPE_C:
			{
				List<CharacterCore> Subselect = new List<CharacterCore> ();
				ScoutingOperation (ref scoutingWork, Subselect);
				if (Subselect.Count > 0) {
					ret = GetLifeTarget (Subselect, mLifeList);
				}
			}
			break;
		default:
			{
				CharacterCore gt = ScoutingOperation (ref scoutingWork);
				if (gt != null) {
					ret = gt.gameObject;
				}
			}
			break;
		}
		
		return ret;
	}

	/// <summary>
	/// Planar offset and distance to the target, e.g. self (0,0,0) and target (3,0,4) give sub
	/// (3,4), distance 5 and direction about 36.9 degrees.
	/// </summary>
	public void TargetDistUpdate()
	{
		Vector3 parentPosition = mCtrl.transform.position;
		
		Vector3 targetPosition = TargetPosition;		
		
		mTargetSub.x = targetPosition.x - parentPosition.x;
		mTargetSub.y = targetPosition.z - parentPosition.z;
		
		mTargetDist.x = mTargetSub.magnitude;
		mTargetDist.y = 0.0f;
		
		mTargetDir = (Mathf.Atan2(mTargetSub.x,mTargetSub.y) * Mathf.Rad2Deg);
	}
	
	// =======================================================================

	// ガードしないプレイヤー対応
	public void SetNoGuardType(bool reset = false)
	{
	}
	
	// =======================================================================

	/**
	 * @brief レバー位置をセット.
	 * @param 方向.
	 * @return なし.
	 */
	public void TurnInputLeverInfo(float direction, bool rev = false, float rate = 1f) {
		// mMoveDir is recomputed from the vector rather than copied from direction, so it comes
		// out in Atan2 form.
		Vector2 data = Utility.GetDirectionVector(direction);
		mLever = data.normalized;
		mMoveDir = (Mathf.Atan2(data.x,data.y) * Mathf.Rad2Deg);
		
		// Reversing flips the lever and turns the angle by 180 degrees.
		if (rev) {
			mLever *= -1;
			mMoveDir = Utility.changeAngle (mMoveDir + 180f);
		}

		// rate scales only the lever length, e.g. 0.5 gives a half tilt; the angle is unchanged.
		mLever *= rate;
	}
	public void TurnInputLever(float direction, bool rev = false) {
		TurnInputLeverInfo (direction, rev, 1);
	}

	/**
	 * @brief ターゲットへの方向にレバー位置をセット.
	 * @param 反転.
	 * @return なし.
	 */
	public void TargetInputLever(bool rev = false) {
		// Uses values cached by TargetDistUpdate, so calling it before that step in a frame uses
		// last frame's offset.
		if (mTarget != null) {
			mLever = mTargetSub.normalized;
			mMoveDir = mTargetDir;

			if (rev) {
				mLever *= -1;
				mMoveDir = Utility.changeAngle (mMoveDir + 180f);
			}
		}
	}
	public void TargetInputLeverOfs(float aOfsDir, bool rev = false, float rate = 1f) {
		// Same as TurnInputLeverInfo, measured from the target direction plus an offset.
		TurnInputLeverInfo (mTargetDir + aOfsDir, rev, rate);
	}
	
	/**
	 * @brief ターゲットの移動方向にレバー位置をセット.
	 * @param rate 予測係数.
	 * @param rev 反転.
	 * @return なし.
	 */
	public void TargetPredictionInputLever(float rate = 5.0f,bool rev = false) {
		// ターゲットが存在しなければ、何もしない
		if(mTarget != null){
			// 攻撃予測でベクトルを作成して、角度変更できるならレバー入力
			if (mTCtrl != null) {
				// Aims at the target's position plus its database movement times rate; e.g. offset
				// (0,10) with movement (1,0,0) and rate 5 gives (5,10), about 27 degrees off the
				// direct line.
				Vector2 pre = new Vector2 (mDBTarget.Move.x * rate + mTargetSub.x, mDBTarget.Move.z * rate + mTargetSub.y);
				float vector = Vector2.Angle (mTargetSub, pre);
				// A prediction 100 degrees or more away from the direct line is dropped in favour
				// of aiming straight at the target.
				if (vector < 100f) {
					mLever = pre.normalized;
					mMoveDir = (Mathf.Atan2 (pre.x, pre.y) * Mathf.Rad2Deg);
				} else {
					mLever = mTargetSub.normalized;
					mMoveDir = mTargetDir;
				}
				if (rev) {
					mLever *= -1;
					mMoveDir = Utility.changeAngle (mMoveDir + 180f);
				}
			} else {
				// A target without a CharacterCore has no prediction, so plain aiming is used.
				TargetInputLever (rev);
			}
		}
	}
	
	/**
	 * @brief ターゲットへの方向を基準に横移動の方向にレバー位置をセット.
	 * @param deg 移動方向へのランダム度数.
	 * @param isRand ランダムで左右方向.
	 * @param isLeft ランダムで無い時、true時左方向.
	 * @return なし.
	 */
	public void TargetSideInputLever(float deg = 0.0f,bool isRand = true,bool isLeft = false){
		// Circles the target: 90 degrees from its direction plus a random jitter in [−deg, deg];
		// reversing gives the other side.
		if(mTarget != null){
			
			float add = 90.0f;
			if(deg > 0.0f)
			{
				add += CPUSystem.GetRandom(-deg,deg);
			}
			mMoveDir = mTargetDir + add;
				
			mLever = Utility.GetDirectionVector(mMoveDir);
			
			bool bRev = false;
			
			if(isRand){
				// With isRand each side is chosen by a 50-point draw; otherwise isLeft picks the
				// reversed side.
				if(CPUSystem.GetRandom(0, 100) >= 50) {
					bRev = true;
				}
			}else if(isLeft){
				bRev = true;
			}
			
			if(bRev)
			{
				mLever *= -1;
				mMoveDir = Utility.changeAngle(mMoveDir + 180f);
			}
		}
	}
	
	/**
	 * @brief エスケープ方向にレバー位置をセット.
	 * @param 反転.
	 * @return なし.
	 */
	public void EscapeInputLever(bool rev = false) {
		// Points toward the world origin in XZ; at the origin the lever is zero and the angle is
		// 0.
		Vector2 data = new Vector2(-mCtrl.transform.position.x,-mCtrl.transform.position.z);
		mLever = data.normalized;

		float dir = Mathf.Atan2(data.x, data.y) * Mathf.Rad2Deg;

		mMoveDir = dir;
		
		if (rev) {
			mLever *= -1;
			mMoveDir = Utility.changeAngle (mMoveDir + 180f);
		}
	}
	
	/**
	 * @brief エスケープでジャンプ
	 * @wait ジャンプ待機時間
	 * @return 結果.
	 */
	public bool EscapeInputJump(float wait = 1.0f) {
		// No jump while either this character or its target carries the HELLFLOOR flag.
		if(isChrHellFloor(true))
		{
			return false;
		}
		if(isChrHellFloor(false))
		{
			return false;
		}

		// Probes MoveCheckRate units ahead along mMoveDir; if no recognized floor is there and the
		// character is falling or not floating, it heads for the origin, jumps and waits.
		if(checkHellFloorDirection(mMoveDir, MoveCheckRate))
		{
			if (isChrFall(false) || !isChrFloat(false))
			{
				EscapeInputLever(false);
				OrDat((UInt16)CPUSystem.eBUTTON.JUMP);
				SetReactWait(wait);
				return true;
			}
		}
		return false;
	}

	/**
	 * @brief エスケープでターゲットに接近
	 * @return なし.
	 */
	public void EscapeInputTarget() {
		// A draw of 75 or more jumps away from the target instead of toward it.
		bool bRev = false;
		
		// 脱出ロジック.
		if (CPUSystem.GetRandom(0, 100) >= 75) {
			bRev = true;
		}
		
		// 回避アクション.
		TargetInputLever (bRev);
		OrDat ((UInt16)CPUSystem.eBUTTON.JUMP);
	}
	
	/**
	 * @brief エスケープで横移動
	 * @deg  移動方向へのランダム度数.
	 * @return なし.
	 */
	public void EscapeSideInputTarget(float deg = 0.0f) {
		// 回避アクション.
		TargetSideInputLever (deg);
		// Side step with a jump, on a randomly chosen side.
		OrDat ((UInt16)CPUSystem.eBUTTON.JUMP);
	}
	
	public void InterMoveDir(float moveDir,float deltaMax = 20.0f,float rate = 0.75f)
	{
		// Pulls the angle toward moveDir: result = moveDir + clamp((mMoveDir − moveDir) × rate,
		// ±deltaMax); e.g. a 10-degree difference with rate 0.75 leaves 7.5 degrees.
		float delta = Utility.changeAngle(mMoveDir - moveDir);
		float fix = delta * rate;
		if(fix < -deltaMax)
		{
			fix = -deltaMax;
		}else if(fix > deltaMax)
		{
			fix = deltaMax;
		}
		mMoveDir = moveDir + fix;
	}
	
	public float PlacementInputLever(Vector3 placement,bool rev = false){
		// Needs a target even though it steers toward placement; without one it returns 0 and
		// leaves input unchanged.
		float dist = 0f;
		
		// ターゲットが存在しなければ、何もしない
		if(mTarget != null){
				
			Vector3 posS = mCtrl.transform.position;
			Vector3 posE = placement;
			
			Vector2 data = new Vector2(posE.x - posS.x,posE.z - posS.z);
			mLever = data.normalized;
			
			float dir = Mathf.Atan2(data.x, data.y) * Mathf.Rad2Deg;

			mMoveDir = dir;
			
			if (rev) {
				mLever *= -1;
				mMoveDir = Utility.changeAngle (mMoveDir + 180f);
			}

			// Returns the planar distance to the placement point.
			dist = data.magnitude;
		}
		
		return dist;
	}

	public float GetDistance(Vector3 placement){
		// Planar distance only; height is ignored.
		if(mCtrl != null){
			Vector3 posS = mCtrl.transform.position;
			Vector3 posE = placement;
			
			Vector2 data = new Vector2(posE.x - posS.x,posE.z - posS.z);
			return data.magnitude;
		}
		return 0f;
	}
	
	public float PlacementPredictionInputLever(Vector3 placement,float rate = 5.0f,bool rev = false) {
		float dist = 0f;
		
		// ターゲットが存在しなければ、何もしない
		if(mTarget != null){
			
			{
				Vector3 tpos = Vector3.zero;
				// Without a database entry the prediction term is zero and this steers straight at
				// the placement.
				if(mDBTarget!=null)
				{
					tpos = mDBTarget.Move;
				}
				Vector3 mpos = mCtrl.transform.position;
				
				Vector2 sub = new Vector2(placement.x - mpos.x,placement.z - mpos.z);
				Vector2 pre = new Vector2(tpos.x * rate + sub.x,tpos.z * rate + sub.y);
				float vector = Vector2.Angle(sub, pre);
				// Same 100-degree rule as TargetPredictionInputLever; the returned distance is the
				// length of whichever vector was used.
				if(vector < 100f){
					
					mLever = pre.normalized;
					
					float dir = Mathf.Atan2(pre.x, pre.y) * Mathf.Rad2Deg;
					
					mMoveDir = dir;
					
					dist = pre.magnitude;
				}else{
					mLever = sub.normalized;
					
					float dir = Mathf.Atan2(sub.x, sub.y) * Mathf.Rad2Deg;
					
					mMoveDir = dir;
					
					dist = sub.magnitude;
				}
				if (rev) {
					mLever *= -1;
					mMoveDir = Utility.changeAngle (mMoveDir + 180f);
				}
			}
		}
		return dist;
	}

	public bool isCPU()
	{
		// True when the target is driven by an enabled CPU.
		if(mTCtrl != null)
		{
			if(mTCtrl.mCPU != null)
			{
				return !(mTCtrl.mCPU.mMode == eCPUMODE.Disable);
			}
		}
		return false;
	}

	public bool isCPUIdle()
	{
		if (mSeqNo == CPUSystem.eSEQ.Idle) {
			return true;
		}
		return false;
	}

	public bool isCPUFriend()
	{
		// Friend mode counts only while a parent exists.
		return (mMode == eCPUMODE.Friend) && (mParent != null);
	}

	public bool isCPUEnemy()
	{
		return (mMode == eCPUMODE.Enemy);
	}

	public bool isDifficulty(float min = 1f, float max = 0.0f)
	{
		// Passes when a draw between 0 and 1 falls below the rate CPUSystem returns for min, max
		// and AddDifficulty.
		float lot = CPUSystem.GetRandom(0.0f, 1.0f);
		float rate = CPUSystem.GetDifficultyRate (min, max, AddDifficulty);
		if (rate > lot) {
			return true;
		}

		return false;
	}

	public bool isRandomRate(float aVal)
	{
		// Passes when a draw between 0 and 1 falls below aVal, so 0.3 passes about three times in
		// ten.
		float lot = CPUSystem.GetRandom(0.0f, 1.0f);
		if (aVal > lot) {
			return true;
		}
		
		return false;
	}
	
	public bool isPlayer(bool bTarget)
	{
		// bTarget selects the target's CharacterCore, otherwise this CPU's own; the is* predicates
		// below follow the same pattern.
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			if(tCtrl.mProcessLevel == ChrDefine.eProcessLevel.FULL)
			{
				return true;
			}
		}
		return false;
	}

	public bool checkCPUBossPhase(out CPUCore.eTYPE atkType)
	{
		if(isCPUEnemy() && isBoss && isParamAttack())
		{
			// Life is turned into a truncated percentage, e.g. LifeRate 0.507 gives 50.
			int hp  = (int)(mCtrl.LifeRate * 100f);
			// Scans phases from the last entry down; the first whose paramI[0] threshold is at or
			// above current life decides. E.g. thresholds {100, 60, 30}, life 50 and current
			// TYPE_A: entry 2 fails, entry 1 matches and returns TYPE_B.
			for(int Loop = GetParamAttackCount() - 1;Loop >= 0;--Loop)
			{
				atkType = (CPUCore.eTYPE)Loop;
				CPUParam.Attack attack = GetParamAttack(atkType);
				if(attack.paramI.Count>0 && hp <= attack.paramI[0])
				{
					// Only a later phase than the current one is reported; matching the current or
					// an earlier phase stops the scan.
					if(mAttckType < atkType)
					{
						return true;
					}else{
						break;
					}
				}
			}
		}
		atkType = CPUCore.eTYPE.NUM;
		return false;
	}

	// 敵から自分に対して攻撃中の判定
	public bool isEnemyAttack(int check = 0)
	{
		// Compares against the attacker count stored by SetDataBaseEnemyAttack.
		return (mDBSelf.mEnemyAttackCnt > check);
	}
	public void SetDataBaseEnemyAttack()
	{
		// Counts opponents whose CPU targets this character and is attacking, winding up or has a
		// follow-up queued, then stores the count in the database.
		int setNum = 0;
		if (mCtrl.mTargetList.Count > 0){
			foreach (var enemyEntry in mCtrl.mTargetList){
				CPUCore enemy = enemyEntry.mCPU;
				if(enemy != null)
				{
					if(enemy.mTarget!=null && enemy.mTCtrl != null && enemy.mTCtrl == mCtrl)
					{
						if(enemy.isChrAtk(false) || enemy.isChrAtkBefore(false) || enemy.isChrNextAtkExist(false))
						{
							++setNum;
						}
					}
				}
			}
		}
		mDBSelf.mEnemyAttackCnt = setNum;
	}
	public int GetEnemyAttack(bool bTarget)
	{
		if (bTarget) {
			// No target entry means no attackers are counted.
			if(mDBTarget == null){
				return 0;
			}
			return mDBTarget.mEnemyAttackCnt;
		}else{
			return mDBSelf.mEnemyAttackCnt;
		}
	}

	public bool isChrKamae(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Compares the current animation number with ChrAnimation.A_KAMAE_1.
			if( tCtrl.CurrentAnimNo == ChrAnimation.A_KAMAE_1 )
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrBodyTouch(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the MYHIT progress flag; Update uses it to switch to a nearer opponent.
			if(Utility.tstFLAG( tCtrl.mPrgF, ChrDefine.ePROGRESS.MYHIT ) )
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrAtkAnime(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			if(Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.ATK))
			{
				return true;
			}
		}
		return false;
		
	}
	
	public bool isChrNextAtkExist(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Unlike the other predicates, a missing CharacterCore returns true here.
			return tCtrl.IsNextAtkExist ();
		}
		return true;
	}
	
	public bool isChrAtkBefore(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Startup phase: the ATK flag is set, the attack is not yet enabled, and either a
			// delay remains or it has not started.
			if( Utility.tstFLAG( tCtrl.mAnmF , ChrDefine.eANIM.ATK ) &&
			   !tCtrl.mAtkCtrl.isEnable() )
			{
				if( tCtrl.mAtkCtrl.DelayTime > 0.0001f ||
				   !tCtrl.mAtkCtrl.AtkStart )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool isChrAtk(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// True for the whole attack until mAtkCtrl reports it ended.
			if( Utility.tstFLAG( tCtrl.mAnmF , ChrDefine.eANIM.ATK ) &&
			   !tCtrl.mAtkCtrl.isEnd() )
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrAtkEnable(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Active phase: ATK flag set and the attack enabled.
			if( Utility.tstFLAG( tCtrl.mAnmF , ChrDefine.eANIM.ATK) &&
			   tCtrl.mAtkCtrl.isEnable() )
			{
				return true;
			}
		}
		return false;	
	}

	public bool isChrAtkAfter(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Recovery phase: ATK flag still set after the attack ended.
			if( Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.ATK) &&
			    tCtrl.mAtkCtrl.isEnd() )
			{
				return true;
			}
		}
		return false;	
	}

	public bool isChrAtkEx(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the HD_EXA animation flag.
			if( Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.HD_EXA))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrAtemiAnime(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the ATEMI etc flag.
			if( Utility.tstFLAG( tCtrl.mEtcF, ChrDefine.eETC.ATEMI))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrStun(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the STUN damage flag.
			if( Utility.tstFLAG( tCtrl.mDmgF, ChrDefine.DMGF.STUN))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrChargeEnd(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			if(tCtrl.IsChargeEnd())
			{
				return true;
			}
		}
		return false;
	}

	public bool isParalysis(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Looks up a paralysis ailment timer; any timer found means paralysed.
			if(tCtrl.mStatus.checkMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.AILMENT,
				(int)ChrDefine.eAILMENT.PARALYSIS,-1,true,true) != null)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrDmg(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the GUARD_ON animation flag; CheckReaction uses it to end a reaction wait
			// early.
			if( Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.GUARD_ON))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrDown(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the DOWN animation flag.
			if( Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.DOWN))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrWakeup(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the DOWN_ID_END animation flag.
			if( Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.DOWN_ID_END))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrDash(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			if(Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.DASH))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrJump(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			
			// Tests the JUMP animation flag.
			if(Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.JUMP))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrUkemi(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the UKEMI animation flag.
			if(Utility.tstFLAG( tCtrl.mAnmF, ChrDefine.eANIM.UKEMI))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isChrFloat(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the FLOAT progress flag; EscapeInputJump jumps only when this is false or the
			// character is falling.
			if(Utility.tstFLAG( tCtrl.mPrgF , ChrDefine.ePROGRESS.FLOAT))
			{
				return true;
			}
		}
		return false;
	}

	// 落下中
	public bool isChrFall(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			if(Utility.tstFLAG( tCtrl.mPrgF , ChrDefine.ePROGRESS.FALL))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrHellFloor(bool bTarget)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Tests the HELLFLOOR etc flag.
			if(Utility.tstFLAG( tCtrl.mEtcF , ChrDefine.eETC.HELLFLOOR))
			{
				return true;
			}
		}
		return false;
	}

	public bool isChrWall(bool bTarget = false)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Reads the wall contact state kept by CharacterCore.
			if(tCtrl.isWallHit)
			{
				return true;
			}
		}
		return false;
	}

	// ----------------------------------------------------------

	public bool isSkillOK(bool bTarget,int skillNo)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// A positive skill number checks the O3 button's cooldown; zero or negative checks C.
			if(skillNo > 0){
				if(isAttackOK(bTarget, ChrDefine.eButton.O3))
				{
					return true;
				}
			}else if(isAttackOK(bTarget, ChrDefine.eButton.C)){
				return true;
			}
		}
		return false;
	}

	public bool isAttackOK(bool bTarget,ChrDefine.eButton button)
	{
		CharacterCore tCtrl;
		if(bTarget)
		{
			tCtrl = mTCtrl;
		}else{
			tCtrl = mCtrl;
		}
		if(tCtrl != null)
		{
			// Usable when no cooldown timer exists for that button.
			ChrStatus.CoolTimer cool = tCtrl.mStatus.checkCoolTimer(button);
			if(cool == null)
			{
				return true;
			}
		}
		return false;
	}

	public bool checkHellFloor(Vector3 Offs)
	{
		Vector3 pos = mCtrl.transform.position;
		pos += Offs;

		// Casts 20 units down from the position plus offset; only hits tagged Floor, FloatFloor or
		// RevivalFloor count as safe, and any other hit or a miss returns true.
		mHellHit.Set(pos, Vector3.down, 20.0f, 0.0f);
		if(CharacterCore.checkFloor(ref mHellHit))
		{
			if( mHellHit.HitObj.transform.tag.Equals("Floor") ||
			    mHellHit.HitObj.transform.tag.Equals("FloatFloor") ||
				mHellHit.HitObj.transform.tag.Equals("RevivalFloor")){
				return false;
			}
		}

		return true;
	}

	public bool checkHellFloorDirection(float deg, float dist)
	{
		Vector2 data = Utility.GetDirectionVector(deg);
		// Same probe moved dist units along direction deg.
		Vector3 offs = new Vector3(data.x * dist, 0.0f, data.y * dist);
		return checkHellFloor(offs);
	}

	public bool checkHeight(float height)
	{
		// True when this character is below the given height.
		if (mCtrl.transform.position.y < height) {
			return true;
		}
		return false;
	}

	public bool checkHighFloor(float Radius = 0.0f,float OffsX = 0.0f,float OffsY = 2.5f)
	{
		// Casts down from OffsY + Radius above the feet, shifted OffsX on x, over OffsY units; a
		// Floor or FloatFloor hit above foot level means higher ground.
		Vector3 pos = mCtrl.transform.position;
		pos.x += OffsX;
		pos.y += OffsY + Radius;

		mHighHit.Set(pos, Vector3.down, OffsY, 0.0f);
		if(CharacterCore.checkFloor(ref mHighHit))
		{
			if( mHighHit.HitObj.transform.tag.Equals("Floor") ||
			    mHighHit.HitObj.transform.tag.Equals("FloatFloor")){
				if(mHighHit.HitObj.point.y - mCtrl.transform.position.y > 0.0001f){
					return true;
				}
			}
		}

		return false;
	}
	
	public bool checkTargetBack()
	{
		float cripDir = Utility.changeAngle(mCtrl.transform.rotation.eulerAngles.y);
		
		// True when the target lies 135 degrees or more from this character's facing, i.e. behind
		// it.
		float checkDir = Mathf.Abs(Utility.changeAngle(mTargetDir - cripDir));
		
		if(checkDir >= 135.0f){
			return true;
		}

		return false;
	}

	public bool checkTargetLookBack()
	{
		if((mTarget != null) && (mTCtrl != null))
		{
			float cripDir = Utility.changeAngle(mTCtrl.transform.rotation.eulerAngles.y);
			
			// True when the target faces within 45 degrees of the direction from here to it, i.e.
			// it faces away from this character.
			float checkDir = Mathf.Abs(Utility.changeAngle(mTargetDir - cripDir));
			
			if(checkDir <= 45.0f){
				return true;
			}
		}
		
		return false;
	}

	public Vector3 CalcDestination(GameObject target, Vector3 pos) {
		if( target == null ){
			return pos;
		}
		
		// Rotates a local offset by the target's rotation and adds its position, without scale;
		// e.g. a 90-degree yaw maps (0,0,1) to (1,0,0).
		var aMatrix = Matrix4x4.identity;
		aMatrix.SetTRS( Vector3.zero, target.transform.rotation, Vector3.one );
		var aPos = target.transform.position + aMatrix.MultiplyPoint3x4( pos );
		return aPos;
	}
	
	public float GetLastPathLength()
	{
		if (mPath == null) {
			return 0.0f;
		}
		
		// 3D distance to the curve point returned for −1; 0 when there is no path.
		return (mPath.Curve.GetPos(-1) - mCtrl.transform.position).magnitude;
	}
	
	public Vector3 GetPathTargetPosition()
	{
		// Friends follow their parent; others follow the target.
		if (mParent != null) {
			return ParentPosition;
		}

		return TargetPosition;
	}

	public bool isPathTargetPosition()
	{
		if ((mParent != null) || (mTarget != null)) {
			return true;
		}
		
		return false;
	}

	/**
	 * @brief 壁判定を取得
	 * @param  way パスの方向.
	 * @param  hitObj 結果.
	 * @return　結果.
	 */	
	public bool CalcPathWallHit(Vector3 myPos,Vector3 tgPos,out Vector3 way, out RaycastHit hitObj)
	{
		// way is returned unnormalized; the wall probe uses 90 percent of the game's wall
		// thickness.
		way = tgPos - myPos;
		float thick = LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * 0.9f;
		return CharacterCore.checkWall (myPos, thick, way.normalized, way.magnitude, out hitObj);
	}

	/**
	 * @brief パスの移動先に進行方向を向ける.
	 * @param 　pathWork　パスワーク.
	 * @return 進行時間.
　	 */
	public float UpdatePath(ref PathWork pathWork)
	{
		// Without a path this returns 1, which marks the path as finished.
		if (mPath == null) {
			return 1.0f;
		}

		float time = pathWork.Time;
		Vector3 myPos = mCtrl.transform.position;
		Vector3 tgPos = mPath.Curve.GetPos(time);
		Vector2 pathS = new Vector2(tgPos.x - myPos.x,tgPos.z - myPos.z);

		// One frame of own movement is the "reached" threshold; the floor of 0.0001 keeps it above
		// zero.
		float wall = mCtrl.mMove.magnitude;
		if (wall < 0.0001f) {
			wall = 0.0001f;
		}
		
		// 止まっていたら加算
		if ((pathS.magnitude < wall) || (!mPath.isRetry ()) || (mCtrl.isWallHit)) {
			// Point reached, wall hit or retries used up: advance time by the frame time until the
			// next curve point is at least one frame of movement away or time hits 1; with retries
			// used up it jumps straight to 1.
			do {
				time += Time.deltaTime;
				if ((time > 1.0f) || (!mPath.isRetry ())) {
					time = 1.0f;
				}
				Vector3 tgNext = mPath.Curve.GetPos (time);
				pathS = new Vector2 (tgNext.x - tgPos.x, tgNext.z - tgPos.z);
			} while ((time != 1.0f) && (pathS.magnitude < wall));

			mPath.ResetRetryCount ();
		} else {
			// Still heading for the current point; after 128 frames isRetry fails and the next
			// call forces progress.
			mPath.AddRetryCount ();
		}

		// Steers along the chosen segment: the next span after advancing, otherwise straight
		// toward the current point.
		Lever = pathS.normalized;
		MoveDir = (Mathf.Atan2(pathS.x, pathS.y) * Mathf.Rad2Deg);

		pathWork.Idx = mPath.Curve.Idx;
		pathWork.Time = time;
		
		return time;
	}
	
	/**
	 * @brief リーダー更新
	 * @return なし.
	 */
	private void UpdateLeader()
	{
		// Only normal enemies follow a leader.
		if( CheckNormalEnemy() == false ){
			return;
		}
		
		// リーダーがいないなら
		if(mLeader == null)
		{
			if(!LeaderSearch())
			{
				return;
			}
		}
		
		// リーダーチェック
		if(!CheckLeader()){
			// A dead leader is dropped; the next frame searches again.
			SetLeader(null);
			return;
		}
		
		LeaderDistUpdate();
	}
	
	/**
	 * @brief 通常エネミーチェック
	 * @return 結果.
	 */
	private bool CheckNormalEnemy()
	{
		// Normal means not TEMP, not BOSS and not itself a LEADER.
		bool ret = false;
		if(mCtrl != null)
		{
			if(!Utility.tstFLAG( mCtrl.mChrF , ChrDefine.eCHARACTER.TEMP )
			   && !Utility.tstFLAG( mCtrl.mEnemyF, ChrDefine.eEnemy.BOSS )
			   && !Utility.tstFLAG( mCtrl.mEnemyF, ChrDefine.eEnemy.LEADER) )
			{
				ret = true;
			}
		}
		return ret;
	}
	
	/**
	 * @brief リーダー検索
	 * @return 結果.
	 */
	private bool LeaderSearch()
	{
		bool hit = false;
		
		// Takes the first living LEADER in the current enemy list.
		for(int loop = 0;loop < LocalSystem<ActionSystem>.Instance.mSmashModeParameter.CurrentEnemyList.Count; loop++)
		{
			SmashModeParameter.CurrentEnemyInfo info = LocalSystem<ActionSystem>.Instance.mSmashModeParameter.CurrentEnemyList[loop];
			if(Utility.tstFLAG( info.ChrCore.mEnemyF, ChrDefine.eEnemy.LEADER) &&
			   !info.ChrCore.isDead(false))
			{
				mLeader = info.ChrCore;
				hit = true;
				break;
			}
		}

		return hit;
	}
	
	/**
	 * @brief リーダー状態チェック
	 * @return 有効 true.
	 */
	private bool CheckLeader()
	{
		// 移動リクエスト時の判定回避
		if (!mMoveReq) {
			// During a move request a dead leader is kept.
			if ((mLeader != null) && (mLeader.isDead (false))) {
				return false;
			}
		}
		
		return true;
	}

	/**
	 * @brief リーダーをセットする.
	 * @param setCore Battle_Core.
	 * @return なし.
	 */
	private bool SetLeader(CharacterCore setCore){
		if(setCore == null)
		{
			mLeader = null;
			return false;
		}
		mLeader = setCore;
		
		return true;
	}
	
	/**
	 * @brief リーダーの位置・距離・方向を更新
	 * @return なし.
	 */
	public void LeaderDistUpdate() {
		// Called only after UpdateLeader has confirmed a leader, so mLeader is set here.
		Vector3 parentPosition = mCtrl.transform.position;
		Vector3 leaderPosition = mLeader.transform.position;
		
		mLeaderSub.x = leaderPosition.x - parentPosition.x;
		mLeaderSub.y = leaderPosition.z - parentPosition.z;
		
		mLeaderDist.x = mLeaderSub.magnitude;
		mLeaderDist.y = 0.0f;
		
		mLeaderDir = (Mathf.Atan2(mLeaderSub.x,mLeaderSub.y) * Mathf.Rad2Deg);
	}
	
	/**
	 * @brief リーダーへの方向にレバー位置をセット.
	 * @param 反転.
	 * @return なし.
	 */
	public void LeaderInputLever(bool rev = false) {
		
		// Uses values cached by LeaderDistUpdate and does not check for a leader.
		mLever = mLeaderSub.normalized;
		mMoveDir = mLeaderDir;

		if (rev) {
			mLever *= -1;
			mMoveDir = Utility.changeAngle (mMoveDir + 180f);
		}
		
	}
	
	/**
	 * @brief シーケンス結果チェック
	 * @return 有効 true.
	 */
	public bool CheckStateChange()
	{
		// Tests a fixed value in mCpuF; when set, Update keeps the running sequence after dropping
		// a target.
		if(Utility.tstFLAG( mCpuF, 262144u)){
			return true;
		}
		
		return false;
	}
	
	/**
	 * @brief 敵ターゲット検索
	 * @return 結果.
	 */
	private bool Enemy_TargetSearch()
	{
		GameObject gt = null;

		// An active cone restricts the candidates; otherwise the target type alone decides.
		if(mScoutingWork.isActive()){
			gt = GetScoutingTarget(ref mScoutingWork,mTargetType);
		}else{
			switch (mTargetType) {
			case eTYPE.TYPE_B:
			{
				gt = GetRandomTarget(ref mCtrl.mTargetList);
			}
			break;
			case eTYPE.TYPE_C:
			{
				// A copy, because GetLifeTarget reorders the list it receives.
				var targetList = new List<CharacterCore>(mCtrl.mTargetList);
				gt = GetLifeTarget(targetList,mLifeList);
			}
			break;
			default:
			{
				// Unlimited range picks the nearest living opponent.
				float length = float.PositiveInfinity;
				gt = GetNearTarget(ref length);
			}
			break;
			}
		}

		return SetTarget(gt);
	}

	/**
	 * @brief 敵設定セット
	 * @return なし.
	 */
	private void Enemy_SetType()
	{
	}

	/**
	 * @brief 通常ターゲット検索
	 * @return 結果.
	 */
	private bool Standard_TargetSearch(bool near)
	{
		float length = float.PositiveInfinity;

		// Friends always look near, capped at FriendLimitMax; others go near on request or on a
		// draw of 75 or more, and otherwise pick at random.
		if (isCPUFriend()) {
			near = true;
			length = FriendLimitMax;
		} else if (!near) {
			// ランダムターゲット決定
			if (CPUSystem.GetRandom (0, 100) >= 75) {
				near = true;
			}
		}
		
		if (near) {
			GameObject gt = GetNearTarget(ref length);
			// エネミーだったら攻撃判定オブジェでターゲットを変更
			if( !isCPUFriend() ){
				// A damage object closer than the nearest character replaces it.
				GameObject dmgObj = GetNearDamageObj( ref length);
				if(  dmgObj != null ){
					gt = dmgObj;
				}
				// A draw of 25 or more lets an item at any distance win; otherwise the item must
				// be closer than the current pick.
				if (CPUSystem.GetRandom (0, 100) >= 25) {
					length = float.PositiveInfinity;
				}
				GameObject itemObj = GetNearItemObj(ref length);
				if(itemObj != null){
					gt = itemObj;
					isTargetItem = true;
				}
			}
			return SetTarget(gt);
		}

		return SetTarget(GetRandomTarget(ref mCtrl.mTargetList));
	}

	private void Standard_SetType()
	{
	}

	// リアクション部

	[System.Serializable]
	public class ReactionQue
	{
		/// <summary>
		/// Candidate sequence for CheckReaction; the highest ReqPriority wins.
		/// </summary>
		public CPUSystem.eSEQ	ReqNo;
		public int				ReqPriority;

		public ReactionQue(CPUSystem.eSEQ no, int priority)
		{
			ReqNo = no;
			ReqPriority = priority;
		}
	}

	/// <summary>
	/// Progress along mPath's curve; UpdatePath writes back the curve index and a time clamped to
	/// 1.
	/// </summary>
	public struct PathWork
	{
		public int Idx;
		public float Time;

		public void Init()
		{
			Idx = 0;
			Time = 0.0f;
		}
	};

	/// <summary>
	/// View cone for scouting: the In pair is used while searching and the Out pair once a target
	/// has been seen; angles are half-widths in degrees.
	/// </summary>
	[Serializable]
	public struct ScoutingWork
	{
		public float InAngle;
		public float InLength;
		public float OutAngle;
		public float OutLength;

		[HideInInspector]
		public bool isTarget;

		public void Init(){
			// Full circle at ScoutingLimit, which isActive reports as inactive.
			InAngle = 180.0f;
			InLength = CPUCore.ScoutingLimit;
			OutAngle = 180.0f;
			OutLength = CPUCore.ScoutingLimit;
			isTarget = false;
		}
		
		public void Set(float inAngle, float inLength)
		{
			InAngle = inAngle;
			InLength = inLength;
			// The single-pair overload uses the same cone for both phases.
			OutAngle = inAngle;
			OutLength = inLength;
			isTarget = false;
		}
		
		public void Set(float inAngle, float inLength,float outAngle, float outLength)
		{
			InAngle = inAngle;
			InLength = inLength;
			OutAngle = outAngle;
			OutLength = outLength;
			isTarget = false;
		}

		public void Set(ScoutingWork src)
		{
			InAngle = src.InAngle;
			InLength = src.InLength;
			OutAngle = src.OutAngle;
			OutLength = src.OutLength;
			// Copies only the cone; the seen state always restarts.
			isTarget = false;
		}

		public bool isActive(bool bArg = false, bool bTarget = false)
		{
			// Without bArg the current seen state picks the cone; with it the caller chooses via
			// bTarget.
			if(!bArg){
				bTarget = isTarget;
			}
			float angle = InAngle;
			float length = InLength;
			if(bTarget){
				angle = OutAngle;
				length = OutLength;
			}
			// An unrestricted cone counts as inactive, so Enemy_TargetSearch falls back to
			// type-based search.
			if (angle >= 180.0f && length >= CPUCore.ScoutingLimit) {
				return false;
			}

			return true;
		}
	};

	/// <summary>
	/// Indexes mAttackList and mScoutingList by value; NUM means "use the current type" in
	/// GetParamAttack and SetScoutingWork.
	/// </summary>
	public enum eTYPE
	{
		TYPE_A = 0,	///< 自由.
		TYPE_B,		///< ランダム.
		TYPE_C,		///< HP高い..
		TYPE_D,		///< 距離近い.

		TYPE_BA,	///< ランダム範囲狭.
		TYPE_BB,
		TYPE_BC,
		
		TYPE_CA,

		NUM,
	};

	/// パス情報
	[Serializable]
	public class PathMoveWork{
		/// <summary>
		/// Frames UpdatePath may keep heading for the same point before it forces progress.
		/// </summary>
		private const int PathRetryMax = 128;
		private int PathRetryCount;

		public Utility.Curve Curve = new Utility.Curve();
		
		public bool isWallHit;
		public bool isWallNormal90;
		public Vector3 WallNormal90 = Vector3.zero;
		
		/// <summary>
		/// ReqSeq calls this for every new sequence, clearing the curve and retry count.
		/// </summary>
		public void Init()
		{
			Curve.Clear();
			PathRetryCount = 0;
		}

		public bool isRetry()
		{
			// True until 128 consecutive frames pass without reaching the path point.
			return PathRetryCount < PathRetryMax;
		}

		public void ResetRetryCount()
		{
			PathRetryCount = 0;
		}

		public void AddRetryCount()
		{
			PathRetryCount ++;
		}
	}

	public enum eSTEP
	{
		AWAKE = 0,	///< 初期化.
		START,		///< スタート.
		MAIN,		///< メイン.
		EXIT,		///< 終了.

		STEP_NUM,
	};
}
