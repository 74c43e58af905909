/*
 * Runs one projectile's life in a Unity scene: SetShotParam loads a parameter set into per-shot
 * state, starts an AtkCtrl and builds capsule hit volumes, and each frame Update calls Move and
 * LateUpdate calls MoveAfter. Move advances the frame timer, steps the eSHOT_STEP state machine,
 * runs hit tests against characters, other shots, floors and walls, and fires timed effect and
 * sound requests. The hit tests only raise bits in mSystemFlag, and MoveAfter reads those bits in
 * the same frame to pick end events, spread creation and the life countdown. Move clears most of
 * them at the start of the next frame after copying them to mOldHitFlag. Virtual Ev* hooks let
 * derived shots react at each stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotCore : MonoBehaviour
{

	/// <summary>
	/// Sentinels for mLifeFrame. MoveAfter compares negative values after truncating to int, so -1
	/// means no countdown and -2 ends the shot on the next MoveAfter.
	/// </summary>
	static float LIFE_INFINITY = -1f;
	static float LIFE_ENDIMMEDIATELY = -2f;
	//継承用
	public ChrParam.ShotParam mShotParam = new ChrParam.ShotParam();
	/// <summary>
	/// Holds the copy source when copyShot resolves, otherwise the same values as mShotParam.
	/// Attack data, floor and wall effects, bullet costs and spread parameters are read from here
	/// later.
	/// </summary>
	public ChrParam.ShotParam mOriginalParam = new ChrParam.ShotParam();
	/// <summary>
	/// Added in Awake. SetParentOfsQuat and LateUpdate copy its ShootPos and ShootWay onto the
	/// transform.
	/// </summary>
	public ShotArm mShotArm;
	public int mId;
	public int mShotTeamId;
	/// <summary>
	/// Counts frames, not seconds: UpdateTimer scales delta time by fps. It is compared with
	/// mDelayTime and with each effect and audio request's Frame.
	/// </summary>
	public float mTimer;
	public float mDelayTime;
	public float mAutoAddDivStartTime;
	public bool mbActive;
	public bool mbHantei;
	/// <summary>
	/// Per-frame hit and result bits. Move clears the bits in 0x030033BF each frame, but bit 31
	/// (end requested) and bit 26 (push mode) survive that clear.
	/// </summary>
	public uint mSystemFlag;
	public uint mFlag;
	public uint mFlag2;
	public uint mNotFlag;
	public uint mDelayFlag;
	public uint mContactFieldFlag;
	/// <summary>
	/// Snapshot of this frame's cleared hit bits, taken before Move wipes them.
	/// </summary>
	public uint mOldHitFlag;
	/// <summary>
	/// 終了理由を保持する
	/// SystemFlagは終了処理に入ると消されるので、その時のフラグを覚えておくと便利
	/// </summary>
	public uint mEndSystemFlag;
	///出現したキャラ情報
	public CharacterCore mOwner;
	/// <summary>
	/// 現時点での所持者
	/// </summary>
	public CharacterCore mNowOwner;
	/// <summary>
	/// 現時点での所持者オブジェクト
	/// </summary>
	public GameObject mOwnerObj;
	/// <summary>
	/// Set from the current owner's target in SetShotParam. GetTurnTargetWayMatrix reads its
	/// transform.
	/// </summary>
	public CharacterCore mTarget;
	public CharacterCore mLastHitChar;
	public float mLastHitElapsedTime;
	public uint mShotPriority;
	/// <summary>
	/// Extra speed built up while two shots push each other. updatePushSpeed grows it and
	/// UpdateSpeed adds it.
	/// </summary>
	public float mShotPushSpdFuka;
	/// <summary>
	/// Reset to zero by UpdateStatus at the start of each Move, added to by execHitShot during the
	/// frame, and read by updatePushSpeed in MoveAfter.
	/// </summary>
	public float mShotPushSpdPowerTmp;
	public float mSpeed;
	public float mGravity;
	public float mAddGravity;
	public float mMoveDistance;
	/// <summary>
	/// Lerp fraction per calcHorming2D call. For example, 0.1 turns a tenth of the way toward the
	/// target each call.
	/// </summary>
	public float mHormingTurn;
	public float mHormingAngle;
	public float mNoHormingTime;
	public float mTurnTime;
	/// <summary>
	/// Cap in degrees on the turning counted in mTotalHormingAngleCnt. When it is zero or less, the
	/// early return in calcHorming2D never fires.
	/// </summary>
	public float mTotalHormingAngle;
	/// <summary>
	/// Running total of degrees turned, weighted by mHormingTurn, and clamped to
	/// mTotalHormingAngle.
	/// </summary>
	public float mTotalHormingAngleCnt;
	public int mRequestAnmNo;
	public int mRequestAnmSerial;
	public float mCheckAnmTime;
	public int mWatchMotSeqPageIndex;
	public AtkCtrl mAtkCtrl;
	public bool mbAlreadyKilled;
	public List<Collision.GeomCapsule> mColAtkList;
	public List<CollisionForGimmick> mColforGimmickList;
	public ChrParam.EffectParam mEffectParam;
	public ChrParam.AudioParam mAudioParam;
	/// <summary>
	/// Largest capsule radius built in SetShotParam. When it is zero, isActive treats the shot as
	/// having no hit volume.
	/// </summary>
	float mRadiusMax;
	bool isColUpdate;

	/// <summary>
	/// Only compared against LASER. Laser shots are not ended when they touch a character's attack
	/// spheres.
	/// </summary>
	public ShotDefine.eSHOT_TYPE mType = ShotDefine.eSHOT_TYPE.NUM;
	//耐久力
	public float mDurabilitySub = 1;
	/// <summary>
	/// Reduced by the clashing shot's mDurabilitySub on an equal-priority clash; the shot is
	/// destroyed once it reaches zero.
	/// </summary>
	public float mDurability = 1;
	public float mShotPushMaxSpeed = 10;
	public float mShotPushSpdPower = 1;
	public float mShotPushSpdFrontPower = 1;
	//強制キャンセル判定
	//ショットの場合は時間
	public float mLifeFrame = -1;
	/// <summary>
	/// Speed multiplier that UpdateSpeed lerps toward. EvHitEnd and EvLifeEnd replace it with
	/// mVanishAccele.
	/// </summary>
	public float mAccele = 1;
	public float mVanishAccele = 1;
	public float mCameraEdgeDistance = -1;
	public int mTurnHit = -1;
	/// <summary>
	/// CheckOwner overwrites its local mode from mFlag2 before using it, and stores NONE here once
	/// a watch end has run.
	/// </summary>
	public ShotDefine.eSHOTWATCHEND_MODE mWatchEndMode = ShotDefine.eSHOTWATCHEND_MODE.KILL;
	/// <summary>
	/// One entry per spread parameter, each starting false.
	/// </summary>
	public List<bool> mIsSpreadCreate = new List<bool>();              //拡散したか


	/// <summary>
	/// Step order is DELAYWAIT, then MAIN, then MAINEXT and NEXT once life ends, with END reached
	/// on a hit end or owner watch kill. Move and MoveAfter both turn MAINEXT into NEXT, so the
	/// step lasts at most one update phase.
	/// </summary>
	public enum eSHOT_STEP
	{
		PREMAIN = 0,
		DELAYWAIT = 1,
		MAIN = 2,
		MAINEXT = 3,
		NEXT = 4,
		END = 255,

	}
	/// <summary>
	/// Shots start waiting out mDelayTime.
	/// </summary>
	public eSHOT_STEP mStep = eSHOT_STEP.DELAYWAIT;


	public AudioSource mAudioSource;
	public AudioSource mAudioSourceHit;

	protected Matrix4x4 mOldWorldMatrix = Matrix4x4.identity;
	protected Matrix4x4 mBaseMatrix = Matrix4x4.identity;
	protected Matrix4x4 mAtkMatrix = Matrix4x4.identity;
	protected Matrix4x4 mAtkBaseMatrix = Matrix4x4.identity;

	/// <summary>
	/// Effects spawned parented to this shot. Kill destroys them before the shot so they do not
	/// linger.
	/// </summary>
	public List<GameObject> mEffectObjList = new List<GameObject>();

	public float RadiusMax
	{
		get
		{
			return mRadiusMax;
		}
	}

	/// <summary>
	/// Passed to the owner's atkExec. SetShotParam clears it when the current owner's mAnmF bit 13
	/// is set.
	/// </summary>
	public bool mSkillInc = true;

	/// <summary>
	/// Nesting count for SavePosition; the saved position is restored only when it falls back to
	/// zero.
	/// </summary>
	private int ReqSavePosition;
	private Vector3 mSavePosition;

	/// <summary>
	/// Recomputed by UpdateDeltaTime at the start of every Move, then used by GetDeltaTime for the
	/// timer, life countdown, speed and AtkCtrl.
	/// </summary>
	public float mDeltaTimeCoef = 1.0f;

	/// <summary>
	/// True while at least one SavePosition move is waiting for its reset.
	/// </summary>
	public bool isSavePosition
	{
		get { return ReqSavePosition > 0; }
	}

	//ユーザー毎に使われる予約データ
	public List<float> mUserDataF = new List<float>();
	public string mUserDataStr = string.Empty;

	/// <summary>
	/// Must run before SetShotParam when the parameter uses copyShot or the owner's power bit,
	/// since both read mOwner.
	/// </summary>
	public void SetOwner(CharacterCore owner)
	{
		mOwner = owner;
		OwnerSetUp();
	}

	/// <summary>
	/// The current owner can differ from mOwner. A reflecting clash in execHitShot reassigns it to
	/// the reflecting shot's owner.
	/// </summary>
	public void SetNowOwner(CharacterCore owner)
	{
		mNowOwner = owner;
	}

	public void SetOwnerObj(GameObject owner)
	{
		mOwnerObj = owner;
	}

	public void SetTarget(CharacterCore target)
	{
		mTarget = target;
	}

	/// <summary>
	/// Both values are in frames. With delayTime 10, the shot stays in DELAYWAIT until mTimer
	/// reaches 10.
	/// </summary>
	public bool IsDelay()
	{
		return mTimer < mDelayTime;
	}

	/// <summary>
	/// Bit 2 of mFlag, copied from the parameter flags in SetShotParam.
	/// </summary>
	public bool IsFloor()
	{
		return Utility.tstFLAG(mFlag, (1 << 2));
	}

	/// <summary>
	/// While mFlag bit 10 is set, MoveAfter skips the life countdown.
	/// </summary>
	public bool IsLifePause()
	{
		return Utility.tstFLAG(mFlag, (1 << 10));
	}

	public bool IsAirMove()
	{
		return Utility.tstFLAG(mFlag, (1 << 6));
	}

	/// <summary>
	/// mShotParam always keeps the passed param. Flags, attack, collision, effect, audio and user
	/// data come from srcParam, which becomes the owner's original shot when copyShot resolves,
	/// while life, delay and motion values always come from param.
	/// </summary>
	public void SetShotParam(ChrParam.ShotParam param)
	{
		mShotParam.Set(param);
		mOriginalParam.Set(param);
		ChrParam.ShotParam srcParam = param;
		// With no owner, or when the original shot is not found, srcParam stays the passed param.
		if (mShotParam.copyShot && mOwner != null)
		{
			ChrParam.ShotParam copyParam = mOwner.getShotList().getShotParam(mShotParam.originalShot);
			if (copyParam != null)
			{
				mOriginalParam.Set(copyParam);
				srcParam = copyParam;
			}
		}
		mbActive = true;
		// The flags come from srcParam, so a copied shot takes the original shot's behaviour bits.
		mFlag = srcParam.flag;
		mFlag2 = srcParam.flag2;
		mNotFlag = srcParam.notFlag;
		mDelayFlag = srcParam.delayFlag;
		// Motion and life values ignore the copy source and always come from the passed param.
		mLifeFrame = param.lifeFrame;
		mDelayTime = param.delayTime;
		mSpeed = param.speed;
		mAccele = param.accele;
		mGravity = param.gravity;
		mAddGravity = param.addGravity;
		mDurability = param.durability;
		mDurabilitySub = param.durabilitySub;
		mShotPriority = param.shotPriority;
		mShotPushMaxSpeed = param.shotPushMaxSpeed;
		mShotPushSpdPower = param.shotPushSpdPower;
		mShotPushSpdFrontPower = param.shotPushSpdFrontPower;
		mHormingTurn = param.hormingTurn;
		mHormingAngle = param.hormingAngle;
		mNoHormingTime = param.noHormingTime;
		mTotalHormingAngle = param.totalHormingAngle;
		mTurnTime = param.turnTime;
		mTurnHit = param.turnHit;
		// Appends one false per spread parameter; the list is not cleared first.
		for (int i = 0; i < param.spredParam.Count; ++i)
		{
			mIsSpreadCreate.Add(false);
			mIsSpreadCreate[i] = false;
		}

		// Attack, attribute and through flags are derived from the first attack entry only.
		ChrParam.AtkParamList atkList = srcParam.atkParam.getAtkParamList(0);
		uint atkF = AtkCtrl.setupAtkF(atkList);
		uint atrF = AtkCtrl.setupAtrF(atkList);
		// Every shot's attack gets attribute bits 2 and 8 added on top of its parameter flags.
		Utility.orFLAG(ref atrF, (1 << 2));
		Utility.orFLAG(ref atrF, (1 << 8));
		uint thrF = AtkCtrl.setupThrF(atkList);
		int power = srcParam.atkParam.mAtkParamList.Power;
		// When the owner has mAn2F bit 5, PowerKenki replaces the normal power.
		if (mOwner != null && Utility.tstFLAG(mOwner.mAn2F, (1 << 5)))
		{
			power = srcParam.atkParam.mAtkParamList.PowerKenki;
		}
		// Reset first so that a shot reused by a second SetShotParam call starts its attack from a
		// clean state.
		mAtkCtrl.reset();
		// Delay is started one frame early. Interval is given in frames and divided by fps to get
		// seconds, so an interval of 30 at fps 60 becomes 0.5.
		mAtkCtrl.start(srcParam.name, null, srcParam.atkParam.DelayFrame - 1f, srcParam.atkParam.LifeFrame, power, atkF, atrF, thrF,
			srcParam.atkParam.PowLv, srcParam.atkParam.Point, srcParam.atkParam.AddCombo, srcParam.atkParam.MaxCombo,
			srcParam.atkParam.Interval / App.LocalSystem<AppSystem>.Instance.fps,
			srcParam.atkParam.mAtkParamList.GaugeRate, srcParam.atkParam.mAtkParamList.GaugeRate2, srcParam.atkParam.mAtkParamList.SousaiPriority);

		// Each hit sphere becomes a capsule with both ends at the same offset and no joint, so it
		// acts as a sphere. mRadiusMax keeps the largest radius: radii 0.3 and 0.5 give 0.5.
		mRadiusMax = 0f;
		mColAtkList = new List<Collision.GeomCapsule>();
		for (int i = 0; i < srcParam.atkParam.mColAtkList.Count; ++i)
		{
			Collision.HIT_SPHERE sphere = srcParam.atkParam.mColAtkList[i];
			Collision.HIT_CAPSULE capsule = new Collision.HIT_CAPSULE();
			capsule.radius = sphere.radius;
			capsule.jointS = capsule.jointE = ChrDefine.eJoint.J_NULL;
			capsule.ofsS = capsule.ofsE = sphere.ofs;
			mColAtkList.Add(new Collision.GeomCapsule(capsule, gameObject));
			if (mRadiusMax < capsule.radius)
			{
				mRadiusMax = capsule.radius;
			}
		}
		// Starts empty. MoveUpdate and ColforGimmickUpdate only run entries that are active.
		mColforGimmickList = new List<CollisionForGimmick>();

		mEffectParam = new ChrParam.EffectParam();
		mEffectParam.Set(srcParam.eftParam);
		EffectSetUp();
		mUserDataStr = srcParam.userDataStr;
		mAudioParam = new ChrParam.AudioParam();
		mAudioParam.Set(srcParam.audioParam);
		mbHantei = true;

		// Cleared before copying so that a second call does not add to the old values.
		mUserDataF.Clear();
		for (int i = 0; i < srcParam.userDataF.Count; ++i)
		{
			mUserDataF.Add(srcParam.userDataF[i]);
		}

		// SetNowOwner must come before this call for the target, skill flag, bullet cost and
		// animation number to be applied.
		if (mNowOwner != null)
		{
			if (Utility.tstFLAG(mNowOwner.mAnmF, (1 << 13)))
			{
				mSkillInc = false;
			}
			SetTarget(mNowOwner.mTargetChrCore);
			// Bullet costs are deducted once per SetShotParam call and are read from srcParam.
			mNowOwner.mStatus.mRemainBullets_W -= srcParam.bulletCost_W;
			mNowOwner.mStatus.mRemainBullets_M -= srcParam.bulletCost_M;
			mNowOwner.mStatus.mRemainBullets_S -= srcParam.bulletCost_S;
			mAtkCtrl.AtkAnimNo = mNowOwner.mCurrentAnim.getAnimNo();
		}
		CpuSetActiveShot();
	}

	/// <summary>
	/// Places the shot at the joint-relative muzzle position and direction that ShotArm works out
	/// from the parent character.
	/// </summary>
	public void SetParentOfsQuat(CharacterCore parent, ChrDefine.eJoint jointPos, Vector3 ofs, ChrDefine.eJoint jointQuat, Quaternion quat, string jointPosName, string jointWayName)
	{
		mShotArm.SetShootParam(parent, jointPos, ofs, jointQuat, quat, jointPosName, jointWayName);
		transform.position = mShotArm.ShootPos;
		transform.rotation = mShotArm.ShootWay;
	}

	public void SetParentOfsQuat(GameObject parent, Vector3 ofs, Quaternion quat)
	{
		mShotArm.SetShootParam(parent, ofs, quat);
		transform.position = mShotArm.ShootPos;
		transform.rotation = mShotArm.ShootWay;
	}

	public void SHOTEFFECT_SET(string paramName)
	{
	}

	/// <summary>
	/// The components are added before Setup because Setup resets the AtkCtrl and links the ShotArm
	/// back to this shot. Sound uses linear rolloff out to 35 units.
	/// </summary>
	private void Awake()
	{
		mAtkCtrl = gameObject.AddComponent<AtkCtrl>();
		mShotArm = gameObject.AddComponent<ShotArm>();
		mAudioSource = gameObject.AddComponent<AudioSource>();
		if (mAudioSource != null)
		{
			mAudioSource.rolloffMode = AudioRolloffMode.Linear;
			mAudioSource.maxDistance = 35f;
		}
		Setup();
	}

	private void Start()
	{
	}

	/// <summary>
	/// A time slow rate near zero freezes both Update and LateUpdate. A sync pause skips only Move,
	/// so the timer and hit tests stop with it.
	/// </summary>
	private void Update()
	{
		if (App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(-1) < 0.0001f)
		{
			return;
		}
		if (!PadCore.GetSyncPause())
		{
			Move();
		}
	}

	private void LateUpdate()
	{
		if (App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(-1) < 0.0001f)
		{
			return;
		}
		// Late direction setup runs even during a sync pause, but not while time is frozen.
		if (mShotArm.mShootSetupLate)
		{
			mShotArm.LateUpdateWaySet();
			transform.rotation = mShotArm.ShootWay;
		}
		if (!PadCore.GetSyncPause())
		{
			MoveAfter();
		}
	}

	/// <summary>
	/// Also records the starting world matrix. Derived shots that override this should keep the
	/// reset and the ShotArm link.
	/// </summary>
	public virtual void Setup()
	{
		mAtkCtrl.reset();
		mShotArm.SelfShot = this;
		mOldWorldMatrix = transform.localToWorldMatrix;
	}

	//自殺処理
	public virtual void Kill()
	{
		//エフェクトがついたままだけ消えないと１秒ぐらいついたままになってしまうので、エフェクトは先に殺す
		for (int i = 0; i < mEffectObjList.Count; ++i)
		{
			GameObject effectObj = mEffectObjList[i];
			if (effectObj != null)
			{
				GameObject.Destroy(effectObj);
				effectObj = null;
			}
		}
		// Unity destroys the object at the end of the frame, so the rest of the current Move still
		// runs. mbAlreadyKilled stops the effect and sound requests from firing after a kill.
		GameObject.Destroy(gameObject);
		mbAlreadyKilled = true;

		CpuSetUp(false);
	}

	//エフェクトセットアップ
	public virtual void EffectSetUp()
	{
	}
	//オーナーが出現した時の処理	
	public virtual void OwnerSetUp()
	{
		CpuSetUp(true);
	}

	private bool CpuSetUp(bool isAdd)
	{
		return false;
	}

	private bool CpuSetActiveShot()
	{
		return false;
	}

	/// <summary>
	/// The order matters: delta coefficient first, then the flag clear, then status and timer, then
	/// the step, then hit tests, then the timed requests. Hit bits set here are read by MoveAfter
	/// later in the same frame.
	/// </summary>
	public virtual void Move()
	{
		UpdateDeltaTime();
		// Bits 0-5, 7-9, 12, 13, 24 and 25 are snapshotted and cleared. Bits 26 (push mode) and 31
		// (end requested) are outside the mask and stay set across frames.
		mOldHitFlag = mSystemFlag & 0x030033BFu;
		Utility.clrFLAG(ref mSystemFlag, 0x030033BFu);
		if (Utility.tstFLAG(mSystemFlag, (1 << 18)))
		{
			Utility.clrFLAG(ref mSystemFlag, (1 << 18));
		}
		// An inactive shot still gets its flags cleared but does not advance its timer or step.
		if (!mbActive)
		{
			return;
		}
		// Runs the owner watch, advances mTimer, and zeroes the push power gathered in the last
		// frame.
		UpdateStatus();

		bool isMove = true;
		switch (mStep)
		{
			// On the frame the delay ends, capsule endpoints collapse to the current position so
			// that the first hit sweep does not start from a stale spot. Z is zeroed when
			// bColZposOff is set, then MoveUpdate runs and the step becomes MAIN in the same
			// frame.
			case eSHOT_STEP.DELAYWAIT:
				if (IsDelay())
				{
					isMove = false;
				}
				if (isMove)
				{
					EvDelayEnd();
					for (int i = 0; i < mColAtkList.Count; ++i)
					{
						Collision.GeomCapsule col = mColAtkList[i];
						col.mWPosS = transform.position;
						col.mWPosE = transform.position;
						if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
						{
							col.mWPosS.z = col.mWPosE.z = 0f;
						}
					}
					MoveUpdate();
					mStep = eSHOT_STEP.MAIN;
				}
				break;
			case eSHOT_STEP.MAIN:
				MoveUpdate();
				break;
			case eSHOT_STEP.MAINEXT:
				mStep = eSHOT_STEP.NEXT;
				break;
			case eSHOT_STEP.NEXT:
				MoveNextUpdate();
				break;
			// Kill runs here, one frame after EvHitEnd or an owner watch kill set END.
			case eSHOT_STEP.END:
				Kill();
				break;
			default:
				Debug.LogError("InValid Step");
				break;
		}

		// This switch reads the step after the first switch updated it, so a shot leaving
		// DELAYWAIT gets hit tests on that same frame. mFlag bit 21 turns off floor and wall
		// tests. NEXT keeps floor and wall tests but not character or shot tests.
		switch (mStep)
		{
			case eSHOT_STEP.MAIN:
				if (isMove)
				{
					isColUpdate = true;
					CheckShotVsChar();
					if (!Utility.tstFLAG(mFlag, (1 << 21)))
					{
						checkFloorHit();
					}
				}
				break;
			case eSHOT_STEP.NEXT:
				if (!Utility.tstFLAG(mFlag, (1 << 21)))
				{
					checkFloorHit();
				}
				break;
		}

		// Each effect request fires once, on the first frame mTimer reaches its Frame. A negative
		// Frame never fires.
		if (!mbAlreadyKilled)
		{
			//エフェクトリクエスト
			for (int i = 0; i < mEffectParam.RequestList.Count; ++i)
			{
				ChrParam.EffectParam.EffectRequest request = mEffectParam.RequestList[i];
				if (request.Finished || request.Frame < 0f || mTimer < request.Frame)
				{
					continue;
				}
				// A stage effect for another stage type is marked finished without spawning, so it
				// is never retried.
				if (request.StgEffect && request.StageType != App.LocalSystem<ActionSystem>.Instance.StageType)
				{
					request.Finished = true;
					continue;
				}
				// The rarity filter applies only when both the owner's rarity and RareParam are
				// above zero. With rarity 3 and RareParam 2, OVER spawns the effect, while ONLY
				// and UNDER mark it finished without spawning.
				if (mOwner != null)
				{
					int rarity = mOwner.getNowSkillRarity();
					if (rarity > 0 && request.RareParam > 0)
					{
						bool isRareMatch = true;
						switch (request.RareType)
						{
							case ChrDefine.EffectRareType.ONLY:
								isRareMatch = rarity == request.RareParam;
								break;
							case ChrDefine.EffectRareType.OVER:
								isRareMatch = rarity >= request.RareParam;
								break;
							case ChrDefine.EffectRareType.UNDER:
								isRareMatch = rarity <= request.RareParam;
								break;
						}
						if (!isRareMatch)
						{
							request.Finished = true;
							continue;
						}
					}
				}

				EftController eft = null;
				// This one path spawns unparented at the current position and is not added to
				// mEffectObjList, so Kill leaves it alive. All other paths follow the transform
				// and are tracked.
				if (request.EftPath.Equals("eff_cm_4000_00"))
				{
					eft = App.LocalSystem<EffectSystem>.Instance.CreateNewEffectBase(request.EftPath, null, null, null, false, false, false, false, null);
					App.LocalSystem<EffectSystem>.Instance.SetNewPosOffset(eft, transform.position, null);
				}
				else
				{
					eft = App.LocalSystem<EffectSystem>.Instance.CreateNewEffectBase(request.EftPath, transform, transform, transform, true, true, false, false, null);
					App.LocalSystem<EffectSystem>.Instance.SetNewPosOffset(eft, request.PositionSetUp.Offset, transform);
					App.LocalSystem<EffectSystem>.Instance.SetNewRotOffset(eft, request.RotationSetUp.Offset);
					App.LocalSystem<EffectSystem>.Instance.SetNewSclOffset(eft, request.ScaleSetUp.Offset);
					mEffectObjList.Add(eft.gameObject);
				}
				// Each listed object in the effect takes the stage's effect colour as its start
				// colour.
				if (request.overStgColor.StgEffect_Color && App.LocalSystem<ActionSystem>.Instance != null)
				{
					for (int c = 0; c < request.overStgColor.mColorList.Count; ++c)
					{
						App.LocalSystem<EffectSystem>.Instance.SetOverrideStartColor(eft, request.overStgColor.mColorList[c].objName, App.LocalSystem<ActionSystem>.Instance.StageEffectColor);
					}
				}
				App.LocalSystem<EffectSystem>.Instance.SetRateActive(eft, request.OwnerRate, request.bHitStop, mOwner);
				request.Finished = true;
			}

			//サウンドリクエスト
			for (int i = 0; i < mAudioParam.RequestList.Count; ++i)
			{
				// Sound requests use the same timing rule as effects and are marked finished
				// whether or not they play.
				ChrParam.AudioParam.AudioRequest request = mAudioParam.RequestList[i];
				if (request.Finished || request.Frame < 0f || mTimer < request.Frame)
				{
					continue;
				}
				bool isPlay;
				if (!request.ProbOccur)
				{
					isPlay = true;
				}
				else
				{
					// Random.Range with ints returns 0 to 99, so Prob is a percentage: 30 plays
					// when the roll is 0 to 29, 100 always plays, and 0 never does.
					isPlay = request.Prob > Random.Range(0, 100);
				}
				request.Finished = true;
				if (isPlay)
				{
					App.LocalSystem<AudioSystem>.Instance.PlaySE(request.AudioName);
				}
			}
		}
		// Bits 10 and 21 are cleared only after the whole Move, so they can affect this frame's
		// work first.
		Utility.clrFLAG(ref mSystemFlag, (1 << 10) | (1 << 21));
	}

	/// <summary>
	/// Exact, case-sensitive match against four fixed names.
	/// </summary>
	public bool IsBombSE(string filename)
	{
		return filename.Equals("18_se_attack_05") ||
			   filename.Equals("018_bomb_middle-2") ||
			   filename.Equals("018_bomb_middle-3") ||
			   filename.Equals("018_bomb_middle-4");
	}

	/// <summary>
	/// Reads the hit bits that Move raised earlier in this frame and resolves them into end events,
	/// spreads and life countdown. It then checks the owner-linked kill.
	/// </summary>
	public virtual void MoveAfter()
	{
		if (!mbActive)
		{
			return;
		}
		switch (mStep)
		{
			case eSHOT_STEP.DELAYWAIT:
			case eSHOT_STEP.MAIN:
				if (IsDelay())
				{
					break;
				}
				MoveAfterUpdate();
				// The mask is Move's hit mask plus bit 31.
				if (Utility.tstFLAG(mSystemFlag, 0x830033BFu))
				{
					// Bit 31 means end requested. Without mFlag bit 3 the shot fully ends:
					// EvHitEnd sets END, one handler runs in the order shot clash (bits 1/12),
					// character attack (9), character (0/13), field (5), and the break skips the
					// life countdown.
					if (Utility.tstFLAG(mSystemFlag, (1u << 31)))
					{
						if (!Utility.tstFLAG(mFlag, (1 << 3)))
						{
							mEndSystemFlag = mSystemFlag;
							EvHitEnd();
							if (Utility.tstFLAG(mSystemFlag, (1 << 1) | (1 << 12)))
							{
								EvHitShotEnd();
							}
							else if (Utility.tstFLAG(mSystemFlag, (1 << 9)))
							{
								EvHitCharAtkEnd();
							}
							else if (Utility.tstFLAG(mSystemFlag, (1 << 0) | (1 << 13)))
							{
								EvHitCharEnd();
							}
							else if (Utility.tstFLAG(mSystemFlag, (1 << 5)))
							{
								EvHitFieldEnd();
							}
							if (App.LocalSystem<ShotSystem>.Instance != null)
							{
								App.LocalSystem<ShotSystem>.Instance.createSpread(ShotDefine.eSPREAD_CREATE.HITEND, this);
							}
							break;
						}
						// With mFlag bit 3 the shot survives: the end request is cleared, and
						// mbHantei goes false so it stops hitting while it keeps moving.
						mEndSystemFlag = mSystemFlag;
						Utility.clrFLAG(ref mSystemFlag, (1u << 31));
						mbHantei = false;
						EvHitEndHantei();
					}
					else
					{
						// A hit that does not end the shot spreads as HIT, or as HITFLD when the
						// field bit is the only hit bit.
						ShotDefine.eSPREAD_CREATE spread = ShotDefine.eSPREAD_CREATE.HIT;
						if (!Utility.tstFLAG(mSystemFlag, (1 << 1) | (1 << 12)) &&
							!Utility.tstFLAG(mSystemFlag, (1 << 9)) &&
							!Utility.tstFLAG(mSystemFlag, (1 << 0) | (1 << 13)) &&
							Utility.tstFLAG(mSystemFlag, (1 << 5)))
						{
							spread = ShotDefine.eSPREAD_CREATE.HITFLD;
						}
						if (App.LocalSystem<ShotSystem>.Instance != null)
						{
							App.LocalSystem<ShotSystem>.Instance.createSpread(spread, this);
						}
					}
				}

				// The countdown is in frames. If GetDeltaTime times fps times DiffFPS comes to 1
				// per frame, a life of 120 ends on the 120th frame. Hit handlers that set
				// mLifeFrame to 0 end the shot through this path on the next MoveAfter.
				if (mLifeFrame >= 0f)
				{
					if (!IsLifePause())
					{
						UpdateLifeTime();
						if (mLifeFrame <= 0.0001f)
						{
							EvLifeEnd();
							if (App.LocalSystem<ShotSystem>.Instance != null)
							{
								App.LocalSystem<ShotSystem>.Instance.createSpread(ShotDefine.eSPREAD_CREATE.TIME, this);
							}
							mEndSystemFlag = (1 << 19);
						}
					}
				}
				else if ((int)mLifeFrame == (int)LIFE_ENDIMMEDIATELY)
				{
					EvLifeEnd();
					if (App.LocalSystem<ShotSystem>.Instance != null)
					{
						App.LocalSystem<ShotSystem>.Instance.createSpread(ShotDefine.eSPREAD_CREATE.TIME, this);
					}
					mEndSystemFlag = (1 << 19);
				}
				else if ((int)mLifeFrame != (int)LIFE_INFINITY)
				{
					Debug.LogError("Life Error!!");
				}
				break;
			case eSHOT_STEP.MAINEXT:
				mStep = eSHOT_STEP.NEXT;
				break;
			case eSHOT_STEP.NEXT:
				MoveAfterNextUpdate();
				break;
			case eSHOT_STEP.END:
				break;
			default:
				Debug.LogError("InValid Step");
				break;
		}

		// mFlag2 bit 3 ties the shot to its current owner's state: it is killed when the owner has
		// mAnmF bit 17 or mPrgF bit 7.
		if (mNowOwner != null && Utility.tstFLAG(mFlag2, (1 << 3)))
		{
			if (Utility.tstFLAG(mNowOwner.mAnmF, (1 << 21)))
			{
				bool isKill = Utility.tstFLAG(mNowOwner.mAnmF, (1 << 17)) || Utility.tstFLAG(mNowOwner.mPrgF, (1 << 7));
				// While the owner has mAnmF bit 21, the kill is held off for the first 8 frames of
				// its animation unless mDmgF bit 16 is set. At AnimFramePass 5 with no bit 16, the
				// shot survives.
				if (!Utility.tstFLAG(mNowOwner.mDmgF, (1 << 16)) && mNowOwner.mCurrentAnim.AnimFramePass < 8f)
				{
					isKill = false;
				}
				if (isKill)
				{
					Kill();
				}
			}
			else if (Utility.tstFLAG(mNowOwner.mAnmF, (1 << 17)) || Utility.tstFLAG(mNowOwner.mPrgF, (1 << 7)))
			{
				Kill();
			}
		}
	}

	public virtual void MovePreMain()
	{
	}

	/// <summary>
	/// The attack and gimmick collisions advance only while the shot can hit; otherwise the attack
	/// is forced off so that it cannot deal damage. EvMove runs in both cases.
	/// </summary>
	public virtual void MoveUpdate()
	{
		if (mbHantei)
		{
			mAtkCtrl.Execute(GetDeltaTime());
			for (int i = 0; i < mColforGimmickList.Count; ++i)
			{
				CollisionForGimmick col = mColforGimmickList[i];
				if (col.isActive)
				{
					col.Execute(GetDeltaTime());
				}
			}
		}
		else
		{
			mAtkCtrl.ForceDisable();
		}
		EvMove();
		EffectUpdate();
	}

	/// <summary>
	/// The DAMAGE spread is requested on every frame the owner shows the damage bits, not once.
	/// </summary>
	public virtual void MoveAfterUpdate()
	{
		EvLateMove();
		if (mNowOwner != null)
		{
			if (Utility.tstFLAG(mNowOwner.mAnmF, (1 << 17)) || Utility.tstFLAG(mNowOwner.mPrgF, (1 << 7)))
			{
				if (App.LocalSystem<ShotSystem>.Instance != null)
				{
					App.LocalSystem<ShotSystem>.Instance.createSpread(ShotDefine.eSPREAD_CREATE.DAMAGE, this);
				}
			}
		}
		updatePushSpeed();
	}

	/// <summary>
	/// After the life ends the shot no longer hits but keeps moving through EvMove and EvLateMove.
	/// </summary>
	public virtual void MoveNextUpdate()
	{
		mbHantei = false;
		EvMove();
	}

	public virtual void MoveAfterNextUpdate()
	{
		mbHantei = false;
		EvLateMove();
	}

	public virtual void EffectUpdate()
	{
	}

	//現在位置のマトリクスから、アウトプット用の作る
	public Vector4 EvCreateShootPos(Vector3 PosOffset, Matrix4x4 BaseMatrix)
	{
		// MultiplyPoint applies the full matrix, translation included. The Vector3 result widens
		// to a Vector4 with w set to 0.
		Vector4 vRet = BaseMatrix.MultiplyPoint(PosOffset);
		return vRet;
	}

	/// <summary>
	/// Columns 2 and 1 of the matrix are its forward and up axes. WayOffset is multiplied on the
	/// left, so it rotates in world space, and an identity matrix returns WayOffset unchanged.
	/// </summary>
	public Quaternion EvCreateShootWay(Quaternion WayOffset, Matrix4x4 BaseMatrix)
	{
		Quaternion quatRet = WayOffset * Quaternion.LookRotation(new Vector3(BaseMatrix.m02, BaseMatrix.m12, BaseMatrix.m32), new Vector3(BaseMatrix.m01, BaseMatrix.m11, BaseMatrix.m21));
		return quatRet;
	}

	public virtual void EvDelayEnd()
	{
	}

	/// <summary>
	/// Capsule ends are reset to the spawn point. The danger UI is requested when the total bullet
	/// cost is above zero, for example W 1, M 0 and S 0 give 1.
	/// </summary>
	public virtual void EvCreateShot()
	{
		for (int i = 0; i < mColAtkList.Count; ++i)
		{
			mColAtkList[i].mWPosS = transform.position;
			mColAtkList[i].mWPosE = transform.position;
		}
		int bulletCnt = mOriginalParam.bulletCost_W + mOriginalParam.bulletCost_M + mOriginalParam.bulletCost_S;
		if (bulletCnt > 0)
		{
			RequestDangerUI();
		}
	}

	public virtual void EvMove()
	{
	}

	public virtual void EvLateMove()
	{
	}

	public virtual void EvHitEndHantei()
	{
	}

	public virtual void EvHitChar(CharacterCore target)
	{
	}

	public virtual void EvHitCharAtk(CharacterCore targetChar)
	{
	}

	public virtual void EvHitShot(ShotCore targetShot)
	{
	}

	public virtual void EvHitField()
	{
	}

	public virtual void EvHitFloor()
	{
	}
	public virtual void EvHitCeiling()
	{
	}
	public virtual void EvHitWall()
	{
	}

	/// <summary>
	/// END makes the next Move call Kill. An override that skips base must end the shot some other
	/// way.
	/// </summary>
	public virtual void EvHitEnd()
	{
		mStep = eSHOT_STEP.END;
		mAccele = mVanishAccele;
	}

	public virtual void EvHitCharEnd()
	{
	}
	public virtual void EvHitCharAtkEnd()
	{
	}
	public virtual void EvHitShotEnd()
	{
	}
	public virtual void EvHitFieldEnd()
	{
	}

	/// <summary>
	/// MAINEXT hands the shot to NEXT, where it keeps moving but no longer hits.
	/// </summary>
	public virtual void EvLifeEnd()
	{
		mStep = eSHOT_STEP.MAINEXT;
		mAccele = mVanishAccele;
	}

	public virtual void EvTurnOwnerStart()
	{
	}
	/// <summary>
	/// By default the shot turns back toward its first owner, using the turn parent joint from the
	/// parameters.
	/// </summary>
	public virtual void EvTurnOwnerRun(out CharacterCore target, out int turnJointNo)
	{
		target = mOwner;
		turnJointNo = mShotParam.turnParentNo;
	}
	public virtual void EvTurnOwner()
	{
	}

	public virtual void EvReflectSuccess()
	{
	}

	public virtual void EvReflect()
	{
	}

	/// <summary>
	/// Bit 31 also makes ExecHitChar and execHitShot ignore this shot for the rest of the frame.
	/// </summary>
	public virtual void EvHitDestroy()
	{
		//killではなく、次フレームでKillが呼ばれて破棄する
		Utility.orFLAG(ref mSystemFlag, (1u << 31));
	}

	public virtual void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
	{
	}

	/// <summary>
	/// Clash geometry is tested only when this returns true, so derived shots can filter which
	/// shots they meet.
	/// </summary>
	public virtual bool isContactShot(ShotCore targetShot)
	{
		return true;
	}

	/// <summary>
	/// Called once per active Move before the step switch, so CheckOwner can change the step first.
	/// </summary>
	private bool UpdateStatus()
	{
		CheckOwner();
		UpdateTimer();

		mShotPushSpdPowerTmp = 0;

		return true;
	}

	/// <summary>
	/// With mFlag2 bit 1, the shot watches its owner's animation and ends once it differs from
	/// mRequestAnmNo. mFlag2 bit 13 picks LIFEEND over KILL.
	/// </summary>
	private void CheckOwner()
	{
		if (mOwner == null)
		{
			return;
		}
		bool bWatchCheck = false;
		ShotDefine.eSHOTWATCHEND_MODE mode = mWatchEndMode;
		if (mOwner != null)
		{
			if (Utility.tstFLAG(mFlag2, (uint)(1 << 1)))
			{
				if ((int)mOwner.mCurrentAnim.getAnimNo() != mRequestAnmNo)
				{
					if (!Utility.tstFLAG(mFlag2, (uint)(1 << 13)))
					{
						bWatchCheck = true;
						mode = ShotDefine.eSHOTWATCHEND_MODE.KILL;
					}
					else
					{
						bWatchCheck = true;
						mode = ShotDefine.eSHOTWATCHEND_MODE.LIFEEND;
					}
				}
			}
		}

		if (bWatchCheck)
		{
			switch (mode)
			{
				case ShotDefine.eSHOTWATCHEND_MODE.NONE:
					break;
				case ShotDefine.eSHOTWATCHEND_MODE.KILL:
					{
						mStep = eSHOT_STEP.END;
						mEndSystemFlag = (1u << 31);
						Utility.orFLAG(ref mNotFlag, (uint)(1 << 16));
						// KILL ends now through END. The 0x7F mask includes watch bit 1, so the
						// watch does not fire again.
						Utility.clrFLAG(ref mFlag2, (uint)(0x7F | (1 << 8) | (1 << 15) | (1 << 17) | (1 << 19) | (1 << 22)));
						mbHantei = false;
						mWatchEndMode = ShotDefine.eSHOTWATCHEND_MODE.NONE;
					}
					break;
				case ShotDefine.eSHOTWATCHEND_MODE.LIFEEND:
					{
						// LIFEEND instead sets the -2 sentinel so that the next MoveAfter runs the
						// normal life end, and it sets mFlag2 bit 22 rather than clearing it.
						mLifeFrame = LIFE_ENDIMMEDIATELY;
						Utility.orFLAG(ref mNotFlag, (uint)(1 << 16));
						Utility.clrFLAG(ref mFlag2, (uint)(0x7F | (1 << 8) | (1 << 15) | (1 << 17) | (1 << 19)));
						Utility.orFLAG(ref mFlag2, (uint)(1 << 22));
						mbHantei = false;
						mWatchEndMode = ShotDefine.eSHOTWATCHEND_MODE.NONE;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Time scaled into frames: delta times fps times DiffFPS.
	/// </summary>
	private void UpdateTimer()
	{
		mTimer += GetDeltaTime() * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
	}

	private void UpdateLifeTime()
	{
		mLifeFrame -= GetDeltaTime() * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
	}

	private void UpdateVanishTime()
	{

	}

	/// <summary>
	/// AppFrame scaled by this shot's coefficient. The timer, life, speed lerp and AtkCtrl all use
	/// it.
	/// </summary>
	public float GetDeltaTime()
	{
		return App.LocalSystem<AppSystem>.Instance.AppFrame * mDeltaTimeCoef;
	}

	/// <summary>
	/// The coefficient multiplies the global shot rate, the owner's speed when flag bit 24 is set,
	/// and the owner's system rate when flag bit 7 is set. The bit-7 path is skipped when there is
	/// no owner.
	/// </summary>
	public virtual void UpdateDeltaTime()
	{
		// The factors multiply: a global shot rate of 0.5 with owner TotalSpeed 2 gives 1.0. The
		// owner check uses Unity's object truth test, so a destroyed owner counts as missing.
		float coef = 1.0f;
		coef *= App.LocalSystem<ShotSystem>.Instance.GetDeltaTimeCoef();
		if (Utility.tstFLAG(mFlag, 1 << 24) && mNowOwner)
		{
			coef *= mNowOwner.TotalSpeed;
		}
		if (Utility.tstFLAG(mFlag, 1 << 7) && mOwner != null)
		{
			coef *= App.LocalSystem<ActionSystem>.Instance.getSystemRate(mOwner.mUniqueId);
		}

		mDeltaTimeCoef = coef;
	}

	/// <summary>
	/// Expands rot * Vector3.forward without building a matrix: x = 2(xz+wy), y = 2(yz−wx), z =
	/// 1−2(x²+y²). The identity rotation gives (0,0,1).
	/// </summary>
	public Vector3 Quaternion_GetDirection(Quaternion rot)
	{
		Vector4 asVertices0 = new Vector4(rot.x, rot.y, rot.z, rot.w) * 2f;
		Vector4[] temp = new Vector4[3];
		temp[0] = asVertices0 * rot.w;
		temp[1] = asVertices0 * rot.x;
		temp[2] = asVertices0 * rot.y;
		Vector3 wkRet = new Vector3();
		wkRet.x = temp[1].z + temp[0].y;
		wkRet.y = temp[2].z - temp[0].x;
		wkRet.z = 1.0f - (temp[1].x + temp[2].y);
		return wkRet;
	}

	public Quaternion calcHorming(Vector3 targetPos)
	{
		return calcHorming2D(targetPos);
	}

	/// <summary>
	/// Returns a new rotation and does not apply it; the caller must assign it to the transform.
	/// </summary>
	public Quaternion calcHorming2D(Vector3 targetPos)
	{
		Vector3 NowDir, TargetDir;
		Quaternion retRot;
		float per, length;
		bool doHorming = true;
		// Once the turning cap is used up, the shot keeps its heading.
		if (mTotalHormingAngle > 0 && mTotalHormingAngleCnt >= mTotalHormingAngle)
		{
			return transform.rotation;
		}
		retRot = transform.rotation;
		NowDir = Quaternion_GetDirection(retRot);
		TargetDir = targetPos;
		TargetDir -= transform.position;
		length = TargetDir.magnitude;
		// A target within 0.01 units of the shot gives no usable direction, so the current
		// rotation is returned.
		if (TargetDir.sqrMagnitude >= 0.0001f)
		{
			TargetDir /= length;
			float cos;
			float dot = Vector3.Dot(NowDir, TargetDir);
			// Rounding can push the dot product of two unit vectors just above 1, where Acos
			// returns NaN.
			if (dot >= 1.0f)
			{
				dot = 1.0f;
			}
			cos = 57.29578f * Mathf.Acos(dot);

			float comLength = 0;

			if (doHorming)
			{
				per = mHormingTurn;
				// The angle counted is the angle between heading and target times the turn
				// fraction: 90 degrees at 0.1 adds 9.
				mTotalHormingAngleCnt += Mathf.Abs(cos) * per;
				if (mTotalHormingAngleCnt > mTotalHormingAngle)
				{
					mTotalHormingAngleCnt = mTotalHormingAngle;
				}
				// Because the count is clamped to the cap above, the ratio is at least 1 and is
				// then capped at 1.
				if (mTotalHormingAngle > 0)
				{
					float totalPer = mTotalHormingAngle / mTotalHormingAngleCnt;
					if (totalPer > 1.0f)
					{
						totalPer = 1.0f;
					}
					per *= totalPer;
				}
				if (length < comLength)
				{
					per += 1.0f - length / comLength;
					if (per > 1.0f)
					{
						per = 1.0f;
					}
				}
				// The lerp between unit vectors is normalized again: per 0.1 moves a tenth of the
				// way toward the target direction.
				TargetDir = Vector3.Lerp(NowDir, TargetDir, per);
				TargetDir = TargetDir.normalized;
				// A direction almost parallel to world up would make LookRotation with an up hint
				// degenerate, so it snaps to straight up or down with forward as the hint.
				if (Vector3.Cross(Vector3.up, TargetDir).sqrMagnitude < 0.0001f)
				{
					if (TargetDir.y > 0f)
					{
						TargetDir = Vector3.up;
					}
					else
					{
						TargetDir = -Vector3.up;
					}
					retRot.SetLookRotation(TargetDir, Vector3.forward);
				}
				else
				{
					retRot.SetLookRotation(TargetDir, Vector3.up);
				}
			}
		}
		return retRot;
	}

	/// <summary>
	/// Normal mode lerps toward speed times acceleration: speed 10, accele 1.2 and delta 0.5 give
	/// 11. Push mode lerps toward speed plus mShotPushSpdFuka and clamps the result to
	/// ±mShotPushMaxSpeed. Mathf.Lerp clamps t to the range 0 to 1.
	/// </summary>
	public void UpdateSpeed()
	{
		if (!Utility.tstFLAG(mSystemFlag, (1 << 26)))
		{
			float accele = mSpeed * mAccele;
			mSpeed = Mathf.Lerp(mSpeed, accele, GetDeltaTime());
		}
		else
		{
			float bulletSpeed = mSpeed + mShotPushSpdFuka;
			mSpeed = Mathf.Lerp(mSpeed, bulletSpeed, GetDeltaTime());
			if (mSpeed > mShotPushMaxSpeed)
			{
				mSpeed = mShotPushMaxSpeed;
			}
			else if (mSpeed < -mShotPushMaxSpeed)
			{
				mSpeed = -mShotPushMaxSpeed;
			}
		}
	}

	/// <summary>
	/// In push mode, pow comes from this frame's clash power. With no clash power and no clash
	/// bits, the front power is used. Fuka grows only while speed is below the max in that
	/// direction: front power 1, max 10 and speed 4 add 1.
	/// </summary>
	private void updatePushSpeed()
	{
		if (Utility.tstFLAG(mSystemFlag, 1 << 26))
		{
			float pow = 0.0f;
			if (mShotPushSpdPowerTmp == 0.0f)
			{
				if (!Utility.tstFLAG(mSystemFlag, (1 << 1) | (1 << 12)))
				{
					pow = mShotPushSpdFrontPower;
				}
			}
			else
			{
				pow = mShotPushSpdPowerTmp;
			}
			if ((pow != 0f && pow > 0f && mSpeed < mShotPushMaxSpeed) ||
				 (pow != 0f && pow < 0f && mSpeed > -mShotPushMaxSpeed))
			{
				mShotPushSpdFuka += pow;
			}
		}
	}

	///振り向き時に使用するターゲットのマトリクス
	public Matrix4x4 GetTurnTargetWayMatrix()
	{
		// Identity when there is no target. The target's root matrix is used when the way parent
		// joint is negative or its path is not found.
		Matrix4x4 mat = Matrix4x4.identity;
		if (mTarget)
		{
			ChrDefine.eJoint parentNo = mShotArm.mShootWayParentNo;
			if (parentNo < 0)
			{
				mat = mTarget.transform.localToWorldMatrix;
			}
			else
			{
				Transform jointTransform = mTarget.gameObject.transform.Find(ChrDefine.JointTbl(parentNo).jpath);
				if (jointTransform != null)
				{
					mat = jointTransform.localToWorldMatrix;
				}
				else
				{
					mat = mTarget.transform.localToWorldMatrix;
				}
			}
		}
		return mat;
	}


	/// <summary>
	/// Needs capsules, AtkCtrl flag bit 0 and mbHantei. Characters are hit from the owner's target
	/// list, shots are clashed unless mNotFlag bit 0, and characters from ActionSystem are also hit
	/// when mOwnerObj is set.
	/// </summary>
	public void CheckShotVsChar()
	{
		if (mColAtkList.Count == 0)
		{
			return;
		}
		if (!Utility.tstFLAG(mAtkCtrl.Flag, 1 << 0 | 1 << 1))
		{
			return;
		}
		if (!Utility.tstFLAG(mAtkCtrl.Flag, 1 << 0))
		{
			return;
		}
		if (!mbHantei)
		{
			return;
		}

		List<CharacterCore> chrList = App.LocalSystem<CharacterSystem>.Instance.ChrCtrlList();
		if (mOwner)
		{
			if (mOwner.mTargetList.Count > 0)
			{
				AtkHitCheck(mOwner.mTargetList);
			}
			if (!Utility.tstFLAG(mNotFlag, 1 << 0))
			{
				// A fresh list is built on every call and filled by reference from ShotSystem.
				List<ShotCore> shotList = new List<ShotCore>();
				for (int i = 0; i < chrList.Count; ++i)
				{
					CharacterCore chrT = chrList[i];
					// Shots of the owner's own team are skipped, so allies never clash.
					if (mOwner.mTeamId == chrT.mTeamId)
					{
						continue;
					}
					App.LocalSystem<ShotSystem>.Instance.GetShotCoreList(chrT.mTeamId, chrT.mUniqueId, ref shotList);
				}
				// Also adds the shots fetched with team and id both -1.
				App.LocalSystem<ShotSystem>.Instance.GetShotCoreList(-1, -1, ref shotList);
				SousaiCheck(shotList);
				// With mFlag bit 0, the shot also clashes with the attack spheres of the owner's
				// target characters.
				if (Utility.tstFLAG(mFlag, 1 << 0))
				{
					if (mOwner.mTargetList.Count > 0)
					{
						SousaiCheck(mOwner.mTargetList);
					}
				}
			}
		}
		else
		{
			if (!Utility.tstFLAG(mNotFlag, 1 << 0))
			{
				List<ShotCore> shotList = new List<ShotCore>();
				for (int i = 0; i < chrList.Count; ++i)
				{
					CharacterCore chrT = chrList[i];
					App.LocalSystem<ShotSystem>.Instance.GetShotCoreList(chrT.mTeamId, chrT.mUniqueId, ref shotList);
				}
				App.LocalSystem<ShotSystem>.Instance.GetShotCoreList(-1, -1, ref shotList);
				SousaiCheck(shotList);
				if (Utility.tstFLAG(mFlag, 1 << 0))
				{
					// On this branch mOwner is null, so the owner's target list is skipped.
					if (mOwner != null && mOwner.mTargetList.Count > 0)
					{
						SousaiCheck(mOwner.mTargetList);
					}
				}
			}
		}

		//ゲームオブジェクトがある時はそちらを当たり判定チェック
		if (mOwnerObj)
		{
			// Shots spawned from an object test every character ActionSystem lists, with no team
			// filter.
			List<CharacterCore> list = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			if (list != null)
			{
				AtkHitCheck(list);
			}
		}
	}

	/// <summary>
	/// Dead, unready and non-damageable characters are skipped. Each character takes at most one
	/// hit per call, from the first capsule and sphere pair that touch. A null capsule ends the
	/// whole scan.
	/// </summary>
	private void AtkHitCheck(List<CharacterCore> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			CharacterCore otherChr = list[i];
			if (otherChr.isDeadEnd(false))
			{
				continue;
			}

			if (!otherChr.mbSetUpEnd)
			{
				continue;
			}

			if (!otherChr.isDamagable(Utility.tstFLAG(mAtkCtrl.AtkF, 0x10200000)))
			{
				continue;
			}

			bool bHitEnd = false;
			for (int myIndex = 0; myIndex < mColAtkList.Count; ++myIndex)
			{
				Collision.GeomCapsule sca = mColAtkList[myIndex];
				if (sca == null)
				{
					return;
				}
				if (bHitEnd)
				{
					break;
				}

				//判定になるボーンの数だけループ
				List<Collision.GeomSphere> spheres = otherChr.GetColDamageList();
				for (int oi = 0; oi < spheres.Count; ++oi)
				{
					Collision.GeomSphere sphereOther = spheres[oi];
					if (sphereOther == null)
					{
						break;
					}

					Collision.HIT_RESULT result = new Collision.HIT_RESULT();

					if (Collision.CheckSphereCapsule(ref result, sphereOther, sca) == true)
					{
						// AtrF bit 0 or 1 marks the attack as a skill before the hit is applied.
						if (Utility.tstFLAG(mAtkCtrl.AtrF, (1 << 0x0) | (1 << 0x1)))
						{
							mAtkCtrl.setSkill();
						}
						ExecHitChar(otherChr, result.pos, this.transform.rotation.eulerAngles, sphereOther.joint);
						bHitEnd = true;
						break;
					}
				}
			}
		}
	}

	//剣圏チェック
	private void SousaiCheck(List<ShotCore> list)
	{
		// Other shots are skipped when their attack is off or their mNotFlag bit 0 is set. Each
		// other shot meets at most one execHitShot per call.
		for (int i = 0; i < list.Count; ++i)
		{
			ShotCore otherShot = list[i];
			if (!Utility.tstFLAG(otherShot.mAtkCtrl.Flag, 1 << 0))
			{
				continue;
			}
			if (Utility.tstFLAG(otherShot.mNotFlag, (1 << 0x00)))
			{
				continue;
			}

			bool bHitEnd = false;
			for (int myIndex = 0; myIndex < mColAtkList.Count; ++myIndex)
			{
				Collision.GeomCapsule sca = mColAtkList[myIndex];
				if (sca == null)
				{
					return;
				}
				// Z is zeroed on the stored capsules themselves, so the flattening stays for later
				// tests.
				if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
				{
					sca.mWPosE.z = 0;
					sca.mWPosS.z = 0;
				}

				if (bHitEnd)
				{
					break;
				}

				for (int oi = 0; oi < otherShot.mColAtkList.Count; ++oi)
				{
					Collision.GeomCapsule otherSca = otherShot.mColAtkList[oi];
					if (otherSca == null)
					{
						break;
					}
					if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
					{
						otherSca.mWPosE.z = 0;
						otherSca.mWPosS.z = 0;
					}
					Collision.HIT_RESULT result = new Collision.HIT_RESULT();
					// isContactShot is checked before the capsule test, so a filtered shot never
					// reaches execHitShot.
					if (isContactShot(otherShot) && Collision.CheckCapsule(ref result, sca, otherSca) == true)
					{
						execHitShot(otherShot);
						bHitEnd = true;
						break;
					}
				}
			}
		}
	}

	//剣圏チェック
	private void SousaiCheck(List<CharacterCore> list)
	{
		// Tests this shot's capsules against the attack spheres of characters whose attack is on,
		// so a character's attack can block the shot.
		for (int i = 0; i < list.Count; ++i)
		{
			CharacterCore otherChar = list[i];
			if (!Utility.tstFLAG(otherChar.mAtkCtrl.Flag, 1 << 0))
			{
				continue;
			}
			if (Utility.tstFLAG(otherChar.mAtkCtrl.AtrF, (1 << 0x3)))
			{ 
                return;
            }

			bool bHitEnd = false;
			for (int myIndex = 0; myIndex < mColAtkList.Count; ++myIndex)
			{
				Collision.GeomCapsule sca = mColAtkList[myIndex];
				if (sca == null)
				{
					return;
				}
				if (bHitEnd)
				{
					break;
				}

				List<Collision.GeomSphere> spheres = otherChar.GetColAtkList();
				for (int oi = 0; oi < spheres.Count; ++oi)
				{
					Collision.GeomSphere sphereOther = spheres[oi];
					if (sphereOther == null)
					{
						break;
					}

					Collision.HIT_RESULT result = new Collision.HIT_RESULT();
					if (Collision.CheckSphereCapsule(ref result, sphereOther, sca) == true)
					{
						if (mType != ShotDefine.eSHOT_TYPE.LASER)
						{
							// A life of 0 ends the shot through EvLifeEnd in the next MoveAfter;
							// the hit effect is spawned at the shot's position.
							mLifeFrame = 0f;
							App.LocalSystem<EffectSystem>.Instance.reqHit(mOriginalParam.atkParam.EftId_H, null, null, this.transform.position, Vector3.zero, null, string.Empty, false);
						}
						bHitEnd = true;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Per capsule, a foot ray starts at the start point's x and z with the end point's y, and a
	/// head ray starts at the start point. Both cast 1000 units down. Floor, ceiling and wall hits
	/// count only when head and foot do not hit the same object.
	/// </summary>
	public void checkFloorHit()
	{
		if (mColAtkList.Count == 0)
		{
			return;
		}
		if (!Utility.tstFLAG(mAtkCtrl.Flag, 1 << 0 | 1 << 1))
		{
			return;
		}
		if (!Utility.tstFLAG(mAtkCtrl.Flag, 1 << 0))
		{
			return;
		}

		for (int myIndex = 0; myIndex < mColAtkList.Count; ++myIndex)
		{
			Collision.GeomCapsule sca = mColAtkList[myIndex];

			CharacterCore.FloorWork work = new CharacterCore.FloorWork();
			CharacterCore.FloorWork work2 = new CharacterCore.FloorWork();
			Vector3 pos = sca.mWPosE;
			pos.x = sca.mWPosS.x;
			pos.z = sca.mWPosS.z;
			//頭の上から落とす
			work2.Set(sca.mWPosS, Vector3.down, 1000.0f, 0.0f);
			work.Set(pos, Vector3.down, 1000.0f, 0.0f);
			// When the end point is at or above the start point, a floor is looked for. A
			// FloatFloor is ignored when mNotFlag bit 7 is set.
			if (pos.y - sca.mWPosS.y >= 0.0f)
			{
				//足
				if (CharacterCore.checkFloor(ref work))
				{
					if (!Utility.tstFLAG(mNotFlag, (1 << 7)) || !work.HitObj.transform.CompareTag("FloatFloor"))
					{
						if (CharacterCore.checkFloor(ref work2))
						{
							if (work2.HitObj.transform != work.HitObj.transform)
							{
								HitFloor(work);
							}
						}
						else
						{
							HitFloor(work);
						}
					}
				}
			}
			else
			{
				// Otherwise a ceiling counts only for FloatFloor objects, and only with mFlag bit
				// 1.
				if (CharacterCore.checkFloor(ref work2))
				{
					if (Utility.tstFLAG(mFlag, (1 << 1)) && work2.HitObj.transform.CompareTag("FloatFloor"))
					{
						if (CharacterCore.checkFloor(ref work))
						{
							if (work2.HitObj.transform != work.HitObj.transform)
							{
								HitCeiling(work2);
							}
						}
						else
						{
							HitCeiling(work2);
						}
					}
				}
			}

			// Wall rays run 10 units from each capsule end along the direction from end to start.
			CharacterCore.FloorWork head = work2;
			CharacterCore.FloorWork foot = work;
			Vector3 dir = sca.mWPosS - sca.mWPosE;
			head.Set(sca.mWPosS, dir, 10.0f, 0.0f);
			foot.Set(sca.mWPosE, dir, 10.0f, 0.0f);
			// Only objects tagged Wall count, and mNotFlag bit 9 turns wall hits off.
			if (CharacterCore.checkWall(ref foot))
			{
				if (!Utility.tstFLAG(mNotFlag, (1 << 9)) && foot.HitObj.transform.CompareTag("Wall"))
				{
					if (CharacterCore.checkWall(ref head))
					{
						if (head.HitObj.transform != foot.HitObj.transform)
						{
							HitWall(foot);
						}
					}
					else
					{
						HitWall(foot);
					}
				}
			}
		}
	}

	//接地した
	void HitFloor(CharacterCore.FloorWork floor)
	{
		// The event runs first. Unless mNotFlag bit 11 is set, the life is zeroed and the floor
		// effect is placed at the floor object's height. A Gimmick on the floor gets the first
		// gimmick collision.
		EvHitFloor();
		if (!Utility.tstFLAG(mNotFlag, (1 << 11)))
		{
			mLifeFrame = 0;
			if (mOriginalParam.hitFloorEft.Length > 0)
			{
				GameObject obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase(mOriginalParam.hitFloorEft, gameObject, ChrDefine.eJoint.J_NULL, false, false);
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, floor.HitObj.transform.position.y, obj.transform.localPosition.z);
				obj.transform.rotation = Quaternion.identity;
			}
		}
		Gimmick _gimmick = floor.HitObj.transform.GetComponent<Gimmick>();
		if (_gimmick != null)
		{
			if ((mColforGimmickList.Count > 0) && (mColforGimmickList[0] != null))
			{
				_gimmick.GimmickHitShot(mColforGimmickList[0]);
			}
		}
	}

	/// <summary>
	/// Same life rule as floors, without an effect.
	/// </summary>
	void HitCeiling(CharacterCore.FloorWork ceilng)
	{
		EvHitCeiling();
		if (!Utility.tstFLAG(mNotFlag, (1 << 11)))
		{
			mLifeFrame = 0;
		}
	}

	void HitWall(CharacterCore.FloorWork wall)
	{
		// The shot is moved onto the hit point before EvHitWall runs, so handlers see the contact
		// position.
		transform.position = wall.HitObj.point;
		EvHitWall();
		if (!Utility.tstFLAG(mNotFlag, (1 << 11)))
		{
			mLifeFrame = 0;
		}
		if (!Utility.tstFLAG(mNotFlag, (1 << 11)))
		{
			if (mOriginalParam.hitWallEft.Length > 0)
			{
				GameObject obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase(mOriginalParam.hitWallEft, gameObject, ChrDefine.eJoint.J_NULL, false, false);
				obj.transform.localPosition = wall.HitObj.point;
				obj.transform.rotation = Quaternion.LookRotation(wall.HitObj.normal);
			}
		}
	}

	//キャラに与えた場合を実装
	public virtual void ExecHitChar(CharacterCore targetChr, Vector3 hitPos, Vector3 hitWay, ChrDefine.eJoint joint = ChrDefine.eJoint.J_NULL)
	{
		// Nothing happens for a missing target, a shot already asked to end, or a disabled attack.
		if (!targetChr)
		{
			return;
		}
		if (Utility.tstFLAG(mSystemFlag, (1u << 31)))
		{
			return;
		}
		if (!mAtkCtrl.isEnable())
		{
			return;
		}

		// Bit 0 is raised only on success; AtkExec may already have set end bit 31 either way.
		if (AtkExec(targetChr, hitPos, hitWay, joint))
		{
			Utility.orFLAG(ref mSystemFlag, 1);
			EvHitChar(targetChr);
		}

	}

	//他の弾に与えた場合を実装
	private void execHitShot(ShotCore target)
	{
		// Resolves a clash from both sides. The first half sets this shot's result against the
		// target, and the second half mirrors it onto the target. mFlag bit 8 on either shot
		// cancels a half.
		if (target == null)
		{
			return;
		}
		if (Utility.tstFLAG(mSystemFlag, (1u << 31)))
		{
			return;
		}
		if (!mbHantei)
		{
			return;
		}
		if (Utility.tstFLAG(target.mSystemFlag, (1u << 31)))
		{
			return;
		}
		if (!target.mbHantei)
		{
			return;
		}

		// mNotFlag bit 4 on either shot hides the clash effect.
		bool effectFlag = true;
		if (Utility.tstFLAG(mNotFlag, (1 << 4)))
		{
			effectFlag = false;
		}
		if (Utility.tstFLAG(target.mNotFlag, (1 << 4)))
		{
			effectFlag = false;
		}

		bool SousaiCheck = false;
		// Reflect case: the target's attack has AtrF bit 13 and this shot has mFlag bit 12. Equal
		// priority sets bits 12 and 25 here and 24 on the target. A lower priority also destroys
		// this shot when the target has mFlag bit 20.
		if (Utility.tstFLAG(target.mAtkCtrl.AtrF, (1 << 13)) &&     //相手の剣圏
			 Utility.tstFLAG(mFlag, (1 << 12)))                    //自分もリフレクト可能
		{
			SousaiCheck = true;
			if (Utility.tstFLAG(mFlag, (1 << 8)) || Utility.tstFLAG(target.mFlag, (1 << 8)))
			{
				SousaiCheck = false;
			}
			if (SousaiCheck)
			{
				uint myPri = mShotPriority;
				uint tarPri = target.mShotPriority;
				if (myPri == tarPri)
				{
					Utility.orFLAG(ref mSystemFlag, (1 << 12) | (1 << 25));
					Utility.orFLAG(ref target.mSystemFlag, (1 << 24));
				}
				else if (myPri > tarPri)
				{
					Utility.orFLAG(ref mSystemFlag, (1 << 12));
				}
				else
				{
					Utility.orFLAG(ref mSystemFlag, (1 << 12) | (1 << 25));
					Utility.orFLAG(ref target.mSystemFlag, (1 << 24));
					if (Utility.tstFLAG(target.mFlag, (1 << 20)))
					{
						EvHitDestroy();
					}
				}
				if (!Utility.tstFLAG(mNotFlag, (1 << 18)) &&
					 !Utility.tstFLAG(target.mNotFlag, (1 << 18)) &&
					 effectFlag)
				{
					//エフェクト出す
					App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0041_00", gameObject, "eff_cm_0041_00", true, false);
				}
			}
		}
		else
		{
			SousaiCheck = true;
			if (Utility.tstFLAG(mFlag, (1 << 8)) || Utility.tstFLAG(target.mFlag, (1 << 8)))
			{
				SousaiCheck = false;
			}
			if (SousaiCheck)
			{
				uint myPri = mShotPriority;
				uint tarPri = target.mShotPriority;
				// Normal clash when either shot lacks mFlag2 bit 23. On equal priority, durability
				// 3 with sub 1 survives two clashes and is destroyed on the third. Higher priority
				// wins with bit 12, and lower priority is destroyed with bit 1.
				if (!Utility.tstFLAG(mFlag2, (1 << 23)) || !Utility.tstFLAG(target.mFlag2, (1 << 23)))
				{
					if (myPri == tarPri)
					{
						//耐久値を見て消えるかどうかを決めるんやー
						if (updateDurability(target.mDurabilitySub))
						{
							//消滅
							EvHitDestroy();
						}
						Utility.orFLAG(ref mSystemFlag, (1 << 1));
					}
					else if (myPri > tarPri)
					{
						Utility.orFLAG(ref mSystemFlag, (1 << 12));
					}
					else
					{
						Utility.orFLAG(ref mSystemFlag, (1 << 1));
						EvHitDestroy();
					}
					if (effectFlag)
					{
						//エフェクト出す
						App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0041_00", gameObject, "eff_cm_0041_00", true, false);
					}
				}
				else
				{
					// When both shots have mFlag2 bit 23 they push instead. The first contact
					// zeroes speed and enters push mode through bit 26.
					if (!Utility.tstFLAG(mSystemFlag, (1 << 26)))
					{
						mSpeed = 0;
						mAccele = 1;
						Utility.orFLAG(ref mSystemFlag, (1 << 26));
					}
					// Timers are compared as ints. The shot with the smaller timer or higher
					// priority pushes forward and gives its max speed to the target, so timer 30
					// against 45 pushes. Equal timers only set bit 1.
					if ((int)mTimer < (int)target.mTimer || myPri > tarPri)
					{
						mShotPushSpdPowerTmp += mShotPushSpdPower;
						target.mShotPushMaxSpeed = mShotPushMaxSpeed;
						Utility.orFLAG(ref mSystemFlag, (1 << 12));
					}
					else if ((int)mTimer == (int)target.mTimer)
					{
						Utility.orFLAG(ref mSystemFlag, (1 << 1));
					}
					else
					{
						mShotPushSpdPowerTmp += -target.mShotPushSpdPower;
						mShotPushMaxSpeed = target.mShotPushMaxSpeed;
						Utility.orFLAG(ref mSystemFlag, (1 << 1));
					}
				}
			}
		}

		if (Utility.tstFLAG(mAtkCtrl.AtrF, (1 << 13)) &&     //相手の剣圏
			 Utility.tstFLAG(target.mFlag, (1 << 12)))                    //自分もリフレクト可能
		{
			// The target's current owner becomes this shot's owner before mFlag bit 8 can cancel
			// the reflect.
			target.SetNowOwner(mOwner);
			SousaiCheck = true;
			if (Utility.tstFLAG(mFlag, (1 << 8)) || Utility.tstFLAG(target.mFlag, (1 << 8)))
			{
				SousaiCheck = false;
			}

			if (SousaiCheck)
			{
				uint myPri = mShotPriority;
				uint tarPri = target.mShotPriority;
				if (myPri == tarPri)
				{
					Utility.orFLAG(ref target.mSystemFlag, (1 << 12) | (1 << 25));
					Utility.orFLAG(ref mSystemFlag, (1 << 24));
				}
				else if (tarPri > myPri)
				{
					Utility.orFLAG(ref target.mSystemFlag, (1 << 12));
				}
				else
				{
					Utility.orFLAG(ref target.mSystemFlag, (1 << 12) | (1 << 25));
					Utility.orFLAG(ref mSystemFlag, (1 << 24));
					if (Utility.tstFLAG(mFlag, (1 << 20)))
					{
						target.EvHitDestroy();
					}
				}
				if (!Utility.tstFLAG(mNotFlag, (1 << 18)) &&
					 !Utility.tstFLAG(target.mNotFlag, (1 << 18)) &&
					 effectFlag)
				{
					//エフェクト出す
					App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0041_00", target.gameObject, "eff_cm_0041_00", true, false);
				}
			}
		}
		else
		{
			SousaiCheck = true;
			if (Utility.tstFLAG(mFlag, (1 << 8)) || Utility.tstFLAG(target.mFlag, (1 << 8)))
			{
				SousaiCheck = false;
			}
			if (SousaiCheck)
			{
				uint myPri = mShotPriority;
				uint tarPri = target.mShotPriority;
				// The mirror of the clash above, with the target losing durability to this shot's
				// sub.
				if (!Utility.tstFLAG(mFlag2, (1 << 23)) || !Utility.tstFLAG(target.mFlag2, (1 << 23)))
				{
					if (myPri == tarPri)
					{
						//耐久値を見て消えるかどうかを決めるんやー
						if (target.updateDurability(mDurabilitySub))
						{
							//消滅
							target.EvHitDestroy();
						}
						Utility.orFLAG(ref target.mSystemFlag, (1 << 1));
					}
					else if (tarPri > myPri)
					{
						Utility.orFLAG(ref target.mSystemFlag, (1 << 12));
					}
					else
					{
						Utility.orFLAG(ref target.mSystemFlag, (1 << 1));
						target.EvHitDestroy();
					}
					if (effectFlag)
					{
						//エフェクト出す
						App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0041_00", target.gameObject, "eff_cm_0041_00", true, false);
					}
				}
				else
				{
					if (!Utility.tstFLAG(target.mSystemFlag, (1 << 26)))
					{
						target.mSpeed = 0;
						target.mAccele = 1;
						Utility.orFLAG(ref target.mSystemFlag, (1 << 26));
					}
					if ((int)mTimer < (int)target.mTimer || myPri > tarPri)
					{
						target.mShotPushSpdPowerTmp += target.mShotPushSpdPower;
						mShotPushMaxSpeed = target.mShotPushMaxSpeed;
						Utility.orFLAG(ref target.mSystemFlag, (1 << 12));
					}
					else if ((int)mTimer == (int)target.mTimer)
					{
						Utility.orFLAG(ref target.mSystemFlag, (1 << 1));
					}
					else
					{
						target.mShotPushSpdPowerTmp += -mShotPushSpdPower;
						target.mShotPushMaxSpeed = mShotPushMaxSpeed;
						Utility.orFLAG(ref target.mSystemFlag, (1 << 1));
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when durability is or becomes zero, and clamps it at zero. Starting at 1.0 with
	/// sub 0.4 gives 0.6, then 0.2, then 0 and true on the third call.
	/// </summary>
	private bool updateDurability(float sub)
	{
		if (mDurability <= 0)
		{
			return true;
		}
		mDurability -= sub;
		if (mDurability <= 0)
		{
			mDurability = 0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the character and asks for the shot to end on contact unless mFlag bit 9 is set.
	/// With mFlag bit 8 or mNotFlag bit 10 no damage is applied, yet success is reported.
	/// </summary>
	bool AtkExec(CharacterCore target, Vector3 hitPos, Vector3 hitWay,ChrDefine.eJoint joint = ChrDefine.eJoint.J_NULL)
	{
		bool success = false;
		mLastHitChar = target;
		if (target && !Utility.tstFLAG(mFlag, (1 << 9)))
		{
			Utility.orFLAG(ref mSystemFlag, (1u << 31));
		}
		if (!Utility.tstFLAG(mFlag, (1 << 8)) && !Utility.tstFLAG(mNotFlag, (1 << 10)))
		{
			if (!target)
			{
				return success;
			}

			if (mNowOwner)
			{
				success = mNowOwner.atkExec(target, mAtkCtrl, mOriginalParam.atkParam, hitPos, hitWay, mSkillInc, joint);
			}
			else if (mOwnerObj)
			{
				// The object path returns nothing, so success stays false and EvHitChar is not
				// raised.
				AtkExecFromObject(	target, mAtkCtrl, mOriginalParam.atkParam, hitPos, hitWay);
			}
		}
		else
		{
			success = true;
		}
		return success;
	}

	public void AtkExecFromObject(	CharacterCore ChrT, AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, Vector3 vPos, Vector3 vWay)
	{
	}

	/// <summary>
	/// Rejects targets with mNotF bit 0, 30 or 8, or that are not damageable for the AtkF mask.
	/// </summary>
	bool atkCheck(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, CharacterCore ChrT)
	{
		if (Utility.tstFLAG(ChrT.mNotF, (1 << 0)))
		{
			return false;
		}
		if (Utility.tstFLAG(ChrT.mNotF, (1 << 30 | 1 << 8)))
		{
			return false;
		}
		if (!ChrT.isDamagable(Utility.tstFLAG(atkCtrl.AtkF, 0x10200000)))
		{
			return false;
		}
		return true;
	}

	//ガードチェック
	bool checkGuard(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, CharacterCore ChrT)
	{
		// Returns false when mNotF bit 9 is set, true when none of mAnmF bits 11, 17 and 31 are
		// set or when bit 14 is, and false otherwise.
		if (Utility.tstFLAG(ChrT.mNotF, (1 << 9)))
		{
			return false;
		}
		if (!Utility.tstFLAG(ChrT.mAnmF, ((1u << 11) | (1u << 17) | (1u << 31))))
		{
			return true;
		}
		if (Utility.tstFLAG(ChrT.mAnmF, (1 << 14)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Marks the work as a hit, then copies the first attack entry's air, bound and damage motion
	/// values onto the target, scaled by the target's blow rates.
	/// </summary>
	void atkExecHit(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref CharacterCore.AtkWork Work)
	{
		Work.mbHit = true;
		Utility.orFLAG(ref Work.mPrgF, (1 << 4 | 1 << 5));
		Utility.orFLAG(ref Work.mPrgFT, (1 << 7));
		Utility.clrFLAG(ref ChrT.mNo2F, (1 << 12));
		Work.mEft = atkParam.EftId_H;
		Work.mEftSub = atkParam.EftIdSub_H;
		ChrT.mLastAttacker = mShotTeamId;
		if (Utility.tstFLAG(Work.mDmgF, (1 << 13)) && atkParam.getAtkParamList(0).AirTime > 0)
		{
			// AirTime 20 at rate 1.5 gives 30. AirTimeOfs 4 gives 6, then minus half of 30 gives
			// -9. An offset of zero is left unadjusted.
			ChrT.mAirTime = (int)(atkParam.getAtkParamList(0).AirTime * ChrT.mStatus.Param.mBlowGainTimeRate);
			ChrT.mAirTimeOfs = (int)(atkParam.getAtkParamList(0).AirTimeOfs * ChrT.mStatus.Param.mBlowGainTimeRate);
			if (ChrT.mAirTimeOfs != 0)
			{
				ChrT.mAirTimeOfs -= (int)(ChrT.mAirTime * 0.5f);
			}
			ChrT.mAirDist = atkParam.getAtkParamList(0).AirDist * ChrT.mStatus.Param.mBlowGainDistRate;
			ChrT.mAirSpeed = atkParam.getAtkParamList(0).AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;
		}
		else
		{
			ChrT.mAirTime = 0;
			ChrT.mAirDist = 0;
			ChrT.mAirSpeed = 0;
		}
		// The saved copies are written even when the target was not launched.
		ChrT.mAirTimeSave = (int)(atkParam.getAtkParamList(0).AirTime * ChrT.mStatus.Param.mBlowGainTimeRate);
		ChrT.mAirTimeOfsSave = (int)(atkParam.getAtkParamList(0).AirTimeOfs * ChrT.mStatus.Param.mBlowGainTimeRate);
		if (ChrT.mAirTimeOfsSave != 0)
		{
			ChrT.mAirTimeOfsSave -= (int)(ChrT.mAirTimeSave * 0.5f);
		}
		ChrT.mAirDistSave = atkParam.getAtkParamList(0).AirDist * ChrT.mStatus.Param.mBlowGainDistRate;
		ChrT.mAirSpeedSave = atkParam.getAtkParamList(0).AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;
		if (ChrT.mDmgSta == AtkCtrl.eDMGSTA.BOUND)
		{
			ChrT.mBSpd = atkParam.getAtkParamList(0).BoundSpd;
			ChrT.mBAcl = atkParam.getAtkParamList(0).BoundAcl;
			ChrT.mBoundCount += atkParam.getAtkParamList(0).BoundCounter;
		}
		// The UKEMI stiff is set before the DMG stiff, in that order.
		ChrT.setDamageStiff(ChrDefine.eSTIFF.UKEMI, null, atkCtrl, atkParam, ref Work);
		ChrT.setDamageStiff(ChrDefine.eSTIFF.DMG, null, atkCtrl, atkParam, ref Work);
		if (ChrT.mDmgSta != AtkCtrl.eDMGSTA.NOACTION)
		{
			ChrT.mDSpd = atkParam.getAtkParamList(0).DmgSpd;
			ChrT.mDAcl = atkParam.getAtkParamList(0).DmgAcl;
		}
	}

	void atkExecHitSlow(AtkCtrl Atk, ChrParam.AtkParam atkParam, CharacterCore ChrT, CharacterCore.AtkWork Work)
	{
		// HitSlow frames are rounded up, then turned into seconds: 5.2 at fps 60 gives 6/60 = 0.1.
		// With party-only hit stop, owner and target slow separately; otherwise one global slow is
		// set, and only when there is an owner.
		float fHitSlow = Mathf.Ceil(atkParam.getAtkParamList(0).HitSlow) / App.LocalSystem<AppSystem>.Instance.fps;
		if (fHitSlow >= 0)
		{
			if (!App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbHitStopOnlyParty)
			{
				if (mOwner != null)
				{
					App.LocalSystem<ActionSystem>.Instance.setHitSlow(0, 0, fHitSlow, atkParam.getAtkParamList(0).HitSlowRate, null, ChrT);
				}
			}
			else
			{
				if (mOwner != null)
				{
					App.LocalSystem<ActionSystem>.Instance.setHitSlow(mOwner.mUniqueId, 0, fHitSlow, atkParam.getAtkParamList(0).HitSlowRate, null, ChrT);
				}
				App.LocalSystem<ActionSystem>.Instance.setHitSlow(ChrT.mUniqueId, 0, fHitSlow, atkParam.getAtkParamList(0).HitSlowRate, null, ChrT);
			}
		}
	}

	/// <summary>
	/// On guard, power becomes chip damage only when KEZURI is set; otherwise it is zeroed.
	/// </summary>
	void atkExecGuard(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref CharacterCore.AtkWork Work)
	{
		Utility.orFLAG(ref Work.mPrgF, (1 << 6));
		Utility.orFLAG(ref Work.mPrgFT, (1 << 6 | 1 << 9));
		Utility.clrFLAG(ref ChrT.mNo2F, (1 << 12));
		Utility.clrFLAG(ref Work.mDmgF, ((1 << 2)));
		Work.mEft = atkParam.EftId_G;
		Work.mEftSub = atkParam.EftIdSub_G;
		bool bKezuri = false;
		if (atkParam.getAtkParamList(0).Flags.AtrF.KEZURI)
		{
			bKezuri = true;
		}
		if (bKezuri)
		{
			// A guard rate of exactly 0.125 is replaced by 0.3, so power 100 leaves 30 chip
			// damage; any other rate scales power directly.
			if (Mathf.Abs(atkParam.mAtkParamList.PowerGuardRate - 0.125f) < 0.0001f)
			{
				Work.mPow *= 0.3f;
			}
			else
			{
				Work.mPow *= atkParam.mAtkParamList.PowerGuardRate;
			}
		}
		else
		{
			Work.mPow = 0;
		}
		ChrT.setDamageStiff(ChrDefine.eSTIFF.GUARD, null, atkCtrl, atkParam, ref Work);
		ChrT.mFSpd = ChrT.mJSpd = 0;
		ChrT.mDSpd = atkParam.getAtkParamList(0).GuardSpd;
		ChrT.mDAcl = atkParam.getAtkParamList(0).GuardAcl;
		// NOKNOCKBACK zeroes the guard push-back that was just set.
		if (atkParam.getAtkParamList(0).Flags.AtkF.NOKNOCKBACK)
		{
			ChrT.mDSpd = ChrT.mDAcl = 0;
		}
	}

	void atkExecAfter(AtkCtrl Atk, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref CharacterCore.AtkWork Work, Vector3 vPos, Vector3 vWay)
	{
		// Life is cut by the truncated power but never below 1, so this path cannot kill: life 50
		// and power 80 leave 1.
		ChrT.mStatus.Life -= (int)Work.mPow;
		if (ChrT.mStatus.Life < 1)
		{
			ChrT.mStatus.Life = 1;
		}

		Utility.setFLAG(ref ChrT.mDmgF, Work.mDmgF);
		Utility.setFLAG(ref ChrT.mPrgF, Work.mPrgFT);
		if (Work.mbHit && !Utility.tstFLAG(Work.mPrgFT, (1 << 9)))
		{
			Utility.orFLAG(ref ChrT.mPrgF, (1 << 8));
		}
		App.LocalSystem<EffectSystem>.Instance.reqHit(Work.mEft, null, ChrT, vPos, vWay, null, string.Empty, false);
		App.LocalSystem<EffectSystem>.Instance.reqHit(Work.mEftSub, null, ChrT, vPos, vWay, null, string.Empty, false);

		// mPrgF bit 9 clears damage stiffness; otherwise bit 7 or 8 clears guard stiffness.
		if (Utility.tstFLAG(ChrT.mPrgF, (1 << 9)))
		{
			ChrT.mStiffDmg = 0;
		}
		else if (Utility.tstFLAG(ChrT.mPrgF, (1 << 7 | 1 << 8)))
		{
			ChrT.mStiffGuard = 0;
		}
	}

	/// <summary>
	/// Refreshes hit info only for active gimmick collisions, in list order.
	/// </summary>
	public void ColforGimmickUpdate()
	{
		//ギミック
		for (int colIndex = 0; colIndex < mColforGimmickList.Count; ++colIndex)
		{
			CollisionForGimmick oga = mColforGimmickList[colIndex];
			if (oga.isActive)
			{
				oga.HitInfoUpdate();
			}
		}
	}

	/// <summary>
	/// Moves are nested: the first move saves the real position, and each reset undoes one level.
	/// Two moves then two resets restore the saved spot on the second reset, and a reset at depth
	/// zero does nothing.
	/// </summary>
	public void SavePosition(Vector3 pos, bool isReset)
	{
		if (isReset)
		{
			if (ReqSavePosition > 0)
			{
				ReqSavePosition--;
				if (ReqSavePosition == 0)
				{
					transform.position = mSavePosition;
				}
			}
		}
		else
		{
			if (ReqSavePosition == 0)
			{
				mSavePosition = transform.position;
			}
			transform.position = pos;
			ReqSavePosition++;
		}
	}

	/// <summary>
	/// Inactive shots fail. A shot with no hit or no radius passes only when isSpredParam is set
	/// and spread parameters exist. A shot that can hit passes until its AtkCtrl ends.
	/// </summary>
	public bool isActive(bool isSpredParam = false)
	{
		//有効なショットであるか
		if (!mbActive)
		{
			return false;
		}
		//当たり判定が有効ではない
		if (!mbHantei || mRadiusMax <= 0)
		{
			if (!isSpredParam)
			{
				return false;
			}
			if (mOriginalParam.spredParam.Count <= 0)
			{
				return false;
			}
		}
		else
		{
			//攻撃データが終了している
			if (mAtkCtrl.isEnd())
			{
				return false;
			}
		}
		return true;
	}

	public void SetBulletRegulateObject(int team, int lv, GameObject obj)
	{
	}

	public void RequestDangerUI()
	{
	}

	#region デバック
	private void OnRenderObject()
	{
	}

	public void drawDebug()
	{
	}

	public virtual void drawDebugVirtual()
	{
	}
	#endregion
}
