/*
 * Keeps a fixed pool of six ability slots (Prim) for one character. Each slot holds a type,
 * end-condition bits, two ability flag words, rate and additive modifiers, and four int and four
 * float work values. Start fills empty array entries, and reset frees every slot and then, when a
 * character is set, seeds a BASE and a KENKI slot. create then claims a free slot or, with bOver,
 * merges bits into a slot of the same type. LateUpdate updates each slot every frame, and the
 * getters OR flag words or sum and multiply modifiers across active slots, so overlapping
 * abilities combine.
 */
using System;
using UnityEngine;

//==============================================================================
// キャラパラメータクラス
// 概要：アビリティ、アビビットが重なることもあるのでフラグ管理
// 概要：それぞれのアビリティ/ビットが動作し終わるタイミングが違うのでプリム管理
//==============================================================================
public class ChrAbility : MonoBehaviour {
  //===================================================================
  // タイプ
  //===================================================================
  public enum eType {
    /// <summary>
    /// NONE marks a slot as free: isActive tests only for this value, and reset puts a slot back to
    /// it.
    /// </summary>
    NONE,     // 空に設定
    BASE,     // 初期化専用
    ACTION,   // アビリティ
    KENKI,    // オリジナル
    MAX,    // 最大数
  }

  //-------------------------------------------------------------------
  // フラグ
  //-------------------------------------------------------------------
  public class cFlag {
    /// <summary>
    /// Within this class, updateEnd tests END_BTLEND, END_ANMCHG, END_DMG, END_GUARD, END_DEAD,
    /// END_NOTATK, END_TAKEON, END_EXATK and END_ACTIONCNT against a slot's mFlag, and setNoActive
    /// reads END_ASSIST.
    /// </summary>
    public const uint END_BTLEND   = 1u <<  0;    // 終了条件BTLEND
    public const uint END_ANMCHG   = 1u <<  1;    // 終了条件ANMCHG
    public const uint END_DMG      = 1u <<  2;    // 終了条件DMG
    public const uint END_GUARD    = 1u <<  3;    // 終了条件GUARD
    public const uint END_DEAD     = 1u <<  4;    // 終了条件DEAD
    public const uint END_NOTATK   = 1u <<  5;    // 終了条件NOTATK
    public const uint END_GAUGENONE = 1u <<  6;    // 終了条件GAUGENONE
    public const uint END_TAKEON   = 1u <<  7;    // 終了条件TAKEON

    public const uint ATTACKCON    = 1u <<  8;    // 条件ATTACKCON
    public const uint ROUNDCON     = 1u <<  9;    // 条件ROUNDCON
    public const uint SURVIVALCON  = 1u << 10;    // 条件SURVIVALCON

    public const uint END_ASSIST     = 1u << 11;    // 終了条件ASSIST
    public const uint END_EXATK      = 1u << 12;    // 終了条件EXATK
    public const uint END_RLIFENONE  = 1u << 13;    // 終了条件RLIFENONE
    public const uint END_GAUGEUSE   = 1u << 14;    // 終了条件END_GAUGEUSE

    /// <summary>
    /// While the owning component has no character set, getLifeAdd and getGaugeAdd leave out the
    /// additive value of any slot carrying CURRENTRECOVER.
    /// </summary>
    public const uint CURRENTRECOVER = 1u << 15;  // 回復タイプ
    public const uint RESERVECOUNT   = 1u << 16;  // 保留進行タイプ
    public const uint RECOVERNTIME   = 1u << 17;  // アビリティが動かないので、実際の値に加算しにいく
    public const uint NBATTLE_STOP   = 1u << 18;  // nBattleが終わった時用
    public const uint END_TARGETDMG  = 1u << 19;  // 終了条件DMG
    public const uint SASHIELDSUB    = 1u << 20;  // SA防御力ゲージリダクション差分処理


    public const uint END_ACTIONCNT  = 1u << 21;  // 終了条件ACTIONCNT

    public const uint FLAG_22 = 1u << 22;
    public const uint FLAG_23 = 1u << 23;
    public const uint FLAG_24 = 1u << 24;
    public const uint FLAG_25 = 1u << 25;
    public const uint FLAG_26 = 1u << 26;
    public const uint FLAG_27 = 1u << 27;
    public const uint FLAG_28 = 1u << 28;
    public const uint FLAG_29 = 1u << 29;
    public const uint FLAG_30 = 1u << 30;
    public const uint FLAG_31 = 1u << 31;
  }
  // プリム数
  public const int PRIM_MAX = 6;

  //-------------------------------------------------------------------
  // プリムクラス
  // serialize 対象にするために public
  //-------------------------------------------------------------------
  [Serializable]
  public class Prim {
    /// <summary>
    /// WORK_MAX sizes mUserI and mUserF and bounds the clearing loop in reset. The range checks in
    /// the user accessors use the literal 4, which matches this value.
    /// </summary>
    enum ePARAM {
      WORK_MAX = 4, 
    }

    /// <summary>
    /// The constructor runs reset with no character, so a new slot starts inactive with the
    /// multipliers at 1 and the armor values at -1.
    /// </summary>
    public Prim() {
      reset();
    }

    public bool isActive() {
      return (Type != ChrAbility.eType.NONE);
    }

    //-----------------------------------------------------------------
    // プロパティ
    //-----------------------------------------------------------------
    public ChrAbility.eType Type {
      get {return mType;}
      set {mType = value;}
    }
    /// <summary>
    /// Flag has no setter. Within this class, only setEndActionCnt and reset write mFlag.
    /// </summary>
    public uint Flag {
      get {return mFlag;}
    }
    public float Count {
      get {return mCount;}
    }
    public AnimBase.eANIMNO StartAnmNo {
      get {return mStartAnmNo;}
      set {mStartAnmNo = value;}
    }

    //-----------------------------------------------------------------
    // フラグ操作用
    //-----------------------------------------------------------------
    public uint getAblF() {
      return mAblF;
    }
    /// <summary>
    /// Both groups of flag operations pass the field by ref to the Utility helpers, so the helpers
    /// change the slot's word in place.
    /// </summary>
    public void setAblF(uint i0) {
      Utility.setFLAG(ref mAblF, i0);
    }
    public void orAblF(uint i0) {
      Utility.orFLAG(ref mAblF, i0);
    }
    public void clrAblF(uint i0) {
      Utility.clrFLAG(ref mAblF, i0);
    }
    public void xorAblF(uint i0) {
      Utility.xorFLAG(ref mAblF, i0);
    }
    //-----------------------------------------------------------------
    // フラグ操作用
    //-----------------------------------------------------------------
    public uint getAb2F() {
      return mAb2F;
    }
    public void setAb2F(uint i0) {
      Utility.setFLAG(ref mAb2F, i0);
    }
    public void orAb2F(uint i0) {
      Utility.orFLAG(ref mAb2F, i0);
    }
    public void clrAb2F(uint i0) {
      Utility.clrFLAG(ref mAb2F, i0);
    }
    public void xorAb2F(uint i0) {
      Utility.xorFLAG(ref mAb2F, i0);
    }

    /// <summary>
    /// These modifiers are read-only from outside. In this class, only reset writes them, setting
    /// the additive terms to 0, LifeMaxRate, AtkRate, DmgRate and ActRate to 1, and the armor pair
    /// to -1.
    /// </summary>
    public float LifeAdd      { get { return mLifeAdd; } }
    public float LifeSub      { get { return mLifeSub; } }
    public float GaugeAdd     { get { return mGaugeAdd; } }
 
    public float LifeMaxRate  { get { return mLifeMaxRate; } }
    public float GaugeAddRate { get { return mGaugeAddRate; } }
    public float AtkRate      { get { return mAtkRate; } }
    public float DmgRate      { get { return mDmgRate; } }
    public float ActRate      { get { return mActRate; } }
    public float SpArmorDmgRate    { get { return mSpArmorDmgRate; } }
    public int SpArmorShield      { get { return mSpArmorShield; } }
    public int SpArmorShieldAddChr      { get { return mSpArmorShieldAddChr; } }

    /// <summary>
    /// An index outside 0..3 logs a message and yields 0 instead of throwing. For example,
    /// getUserI(4) prints and returns 0.
    /// </summary>
    public int getUserI(int id) {
      if ((id < 0) || (4 <= id)) {
        print("ChrAbility.Prim : getUserI : 範囲外");
        return 0;
      }else{
        return mUserI[id];
      }
    }

    /// <summary>
    /// The value comes first and the index second. An out-of-range write is dropped after the log
    /// message.
    /// </summary>
    public void setUserI(int param, int id) {
      if ((id < 0) || (4 <= (int)id)) {
        print("ChrAbility.Prim : setUserI : 範囲外");
      } else {
        mUserI[id] = param;
      }
    }

    /// <summary>
    /// Mirrors getUserI for the float array, giving 0.0f for a bad index.
    /// </summary>
    public float getUserF(int id) {
      if ((id < 0) || (4 <= id)) {
        print("ChrAbility.Prim : getUserI : 範囲外");
        return 0.0f;
      } else {
        return mUserF[id];
      }
    }

    public void setUserF(float param, int id) {
      if ((id < 0) || (4 <= id)) {
        print("ChrAbility.Prim : setUserI : 範囲外");
      } else {
        mUserF[id] = param;
      }
    }

    //-----------------------------------------------------------------
    // 更新
    //-----------------------------------------------------------------
    public void update(CharacterCore Chr) {

      // Free slots are skipped entirely, so their flag words stay as reset left them.
      if (!isActive()) {
        return;
      }

      // 攻撃修正をクリア
      clrAblF(12u);

      // 有効/無効の判定
      if (updateEnd(Chr)) {
        // 無効になっていた場合リセット
        reset(Chr);
      }
    }

    /// <summary>
    /// Checks the end conditions in a fixed order and returns true at the first one met; update
    /// then frees the slot. The action-count check comes last and changes mUserI[2], so that
    /// counter only advances on frames where no earlier condition ended the slot.
    /// </summary>
    public bool updateEnd(CharacterCore Chr) {

      // ラウンド終了チェック
      if (Utility.tstFLAG(mFlag, cFlag.END_BTLEND)) {
        // END_BTLEND ends the slot as soon as the global step is anything other than BATTLE.
        if (ActionSystem.Instance.getStep() != ActionSystem.GStep.BATTLE) {
          return true;
        }
      }

      // アニメーションの切り替わりチェック
      if (Utility.tstFLAG(mFlag, cFlag.END_ANMCHG)) {
        // Compares against the StartAnmNo that create captured. If no animation was available at
        // creation, the slot compares against IDLE, the value reset left.
        if (Chr.mCurrentAnim.getAnimNo() != mStartAnmNo) {
          return true;
        }
      }

      // 被打撃時
      if (Utility.tstFLAG(mFlag, cFlag.END_DMG)) {
        // END_DMG ends the slot when either the animation-flag test or the progress-flag test
        // succeeds.
        if (Utility.tstFLAG(Chr.mAnmF, 2228224u) || Utility.tstFLAG(Chr.mPrgF, 256u)) {
          return true;
        }
      }

      // ガード終了時
      if (Utility.tstFLAG(mFlag, cFlag.END_GUARD)) {
        if (Utility.tstFLAG(Chr.mAnmF, 16384u)) {
          return true;
        }
      }

      // EXATK終了
      if (Utility.tstFLAG(mFlag, cFlag.END_EXATK)) {
        if (Utility.tstFLAG(Chr.mAnmF, 8192u)) {
          return true;
        }
      }

      // 死亡時
      if (Utility.tstFLAG(mFlag, cFlag.END_DEAD)) {
        if (Utility.tstFLAG(Chr.mChrF, 16u)) {
          return true;
        }
      }

      // 攻撃中でなくなった時
      if (Utility.tstFLAG(mFlag, cFlag.END_NOTATK)) {
        // The test is inverted here: the slot ends when the animation bit is absent.
        if (!Utility.tstFLAG(Chr.mAnmF, 2048u)) {
          return true;
        }
      }

      // TAKEON終了
      if (Utility.tstFLAG(mFlag, cFlag.END_TAKEON)) {
        // END_TAKEON keeps the slot alive while either of the two bits is present and ends it only
        // when both are clear.
        if (!Utility.tstFLAG(Chr.mAnmF, 32u) && !Utility.tstFLAG(Chr.mPrgF, 4u)) {
          return true;
        }
      }

      // アクション回数に達したら終了
      if (Utility.tstFLAG(mFlag, cFlag.END_ACTIONCNT)) {
        // Counting happens only while this character's time slow rate is at least 0.0001, so
        // near-zero frames neither count nor end the slot. Example: after setEndActionCnt(3), each
        // qualifying frame with the progress bit set adds one to mUserI[2], and on the third such
        // frame 3 >= 3 ends the slot. A target of 0 ends the slot on the first frame that passes
        // the rate check.
        if (ActionSystem.Instance.getTimeSlowRate(Chr.mUniqueId) >= 0.0001f) {
          if (Utility.tstFLAG(Chr.mPrgF, 33554432u)) {
            mUserI[2]++;
          }
          if (mUserI[2] >= mUserI[3]) {
            return true;
          }
        }
      }

      return false;
    }

    //-----------------------------------------------------------------
    // リセット
    //-----------------------------------------------------------------
    public void reset(CharacterCore Chr = null) {
      mFlag   = 0;
      // Setting Type to NONE is what frees the slot for create and excludes it from every
      // aggregate getter.
      mType   = ChrAbility.eType.NONE;
      mCount  = 0.0f;
      mStartAnmNo = AnimBase.eANIMNO.IDLE;
      mAblF = 0;
      mAb2F = 0;
      mLifeAdd = 0.0f;
      mLifeSub = 0.0f;
      mGaugeAdd = 0.0f;
      mLifeMaxRate = 1.0f;
      mAtkRate = 1.0f;
      mDmgRate = 1.0f;
      mDmgRate = 1.0f;
      mAtkRate = 1.0f;
      mDmgRate = 1.0f;
      mActRate = 1.0f;
      // The armor damage rate and shield go back to -1, unlike the other rates, which go back to
      // 1.
      mSpArmorDmgRate = -1f;
      mSpArmorShield = -1;
      mSpArmorShieldAddChr = 0;

      // Clears all four entries of both work arrays, including the counter and target pair that
      // END_ACTIONCNT uses.
      for (int i0 = 0; i0<(int)ePARAM.WORK_MAX; i0++) {
        mUserI[i0] = 0;
        mUserF[i0] = 0.0f;
      }
    }

    /// <summary>
    /// Resets the counter and ORs END_ACTIONCNT into mFlag. Any end conditions already in mFlag
    /// stay in force alongside the count.
    /// </summary>
    public void setEndActionCnt(int cntNum) {
      // 回数カウント終了までに相手に攻撃が当たった数
      mUserI[2] = 0;
      // アビ１アクション回数
      mUserI[3] = cntNum;
      Utility.orFLAG(ref mFlag, cFlag.END_ACTIONCNT);
    }

    //-----------------------------------------------------------------
    // メンバ変数
    //-----------------------------------------------------------------
    [SerializeField] private ChrAbility.eType mType   = ChrAbility.eType.NONE;
    [SerializeField] private uint    mFlag;
    [SerializeField] private float   mCount;
    /// <summary>
    /// The constructor's reset replaces this initializer with IDLE.
    /// </summary>
    [SerializeField] private AnimBase.eANIMNO    mStartAnmNo = AnimBase.eANIMNO.NONE;

    /// <summary>
    /// This field is public, so code can also write it directly without going through the flag
    /// helpers.
    /// </summary>
    [SerializeField] public uint mAblF  = 0;
    [SerializeField] public uint mAb2F = 0;

    [SerializeField] private float mLifeAdd     = 0.0f;
    [SerializeField] private float mLifeSub     = 0.0f;
    [SerializeField] private float mGaugeAdd    = 0.0f;

    [SerializeField] private float mLifeMaxRate  = 1.0f;
    [SerializeField] private float mGaugeAddRate = 1.0f;
 
    [SerializeField] private float mAtkRate     = 1.0f;
    [SerializeField] private float mDmgRate     = 1.0f;
    [SerializeField] private float mActRate     = 1.0f;
    [SerializeField] private float mSpArmorDmgRate = -1f;
    [SerializeField] private int mSpArmorShield  = -1;
    [SerializeField] private int mSpArmorShieldAddChr  = 0;


    [SerializeField] private int[]   mUserI = new int[(int)ePARAM.WORK_MAX];
    [SerializeField] private float[] mUserF = new float[(int)ePARAM.WORK_MAX];
  }

  //-------------------------------------------------------------------
  // メンバ変数
  //-------------------------------------------------------------------
  private CharacterCore   mChr;           // キャラクタ参照

  //-------------------------------------------------------------------
  // プロパティ
  //-------------------------------------------------------------------
  public CharacterCore Chr {
    // Set this before Start runs. With no character, reset returns before seeding BASE and KENKI,
    // and LateUpdate does no slot work.
    get {return mChr;} 
    set {mChr = value;} 
  }

  //-------------------------------------------------------------------
  // プリムへのアクセス
  //-------------------------------------------------------------------
  [SerializeField] private Prim[]  mPrim = new Prim[PRIM_MAX];

  /// <summary>
  /// Returns the component's own array, so changes to its entries affect this component.
  /// </summary>
  public Prim[] getPrimArray() {
    return(mPrim);
  }


  /// <summary>
  /// The index is unsigned, so it cannot be negative. Indexes of 6 or more give null, and an entry
  /// can also be null before Start fills the array.
  /// </summary>
  public Prim getPrim(uint id) {
    if (id >= PRIM_MAX) {
      return(null);
    }else{
      return(mPrim[id]);
    }
  }

  /// <summary>
  /// LateUpdate sets this to true and reset sets it to false. Callers can therefore tell whether a
  /// LateUpdate has run since the last reset.
  /// </summary>
  [SerializeField] private bool mbExecUpdate;
  public bool bExecUpdate {get {return mbExecUpdate;}}
  //-------------------------------------------------------------------
  // 主処理
  //-------------------------------------------------------------------
  public void Awake() {
  }

  //-------------------------------------------------------------------
  // 開始
  //-------------------------------------------------------------------
  public void Start() {

    // プリム
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      // Start fills null entries so the later loops, including those without null checks, find a
      // slot object at every index.
      if (mPrim[i0] == null) {
        mPrim[i0] = new Prim();
      }
    }
    
    // リセット
    reset();

  }

  //-------------------------------------------------------------------
  // 更新
  //-------------------------------------------------------------------
  public void LateUpdate() {
    
    // The flag is raised before the character check, so it turns true even when no character is
    // set.
    mbExecUpdate = true;

    if (mChr == null) {
      return;
    }

    // 各プリムを更新
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      mPrim[i0].update(mChr);
    }
  }

  //-------------------------------------------------------------------
  // 情報を作成
  //-------------------------------------------------------------------
  public Prim create(ChrAbility.eType Type, uint AblF, uint Ab2F, bool bOver) {

    // With bOver, the first slot of the same type is reused and the new bits are ORed into its
    // existing words. Otherwise, or when no slot matches, the first inactive slot is taken. If all
    // six slots are active, null comes back and nothing is written. Without bOver, a second slot
    // of an existing type can be created, and get then finds the one at the lower index.
    Prim        l_Prim = null;
    bool        l_bOver = false;

    // bOverが立っていたらタイプが同じ物を探す
    if (bOver == true) {
      l_Prim = get(Type);
      if (l_Prim != null) {
        l_bOver = true;
      }
    }

    // 上書きする情報がなかったので、空いているのを探す
    if (l_bOver == false) {
      for (int i0 = 0; i0<PRIM_MAX; i0++) {
        if (mPrim[i0] == null) {
          continue;
        }
        // 空きが見つかった
        if (mPrim[i0].isActive() == false) {
          l_Prim = mPrim[i0];
          break;
        }
      }
    }

    //-----------------------------------------------------------------
    // 情報を書き込む
    //-----------------------------------------------------------------
    if (l_Prim != null) {
      l_Prim.Type         = Type;
      // A free slot's words are 0 after reset, so ORing here sets exactly AblF and Ab2F on a fresh
      // slot but merges them on a reused one.
      l_Prim.setAblF(l_Prim.getAblF() | AblF);
      l_Prim.setAb2F(l_Prim.getAb2F() | Ab2F);
      if ((mChr != null) && (mChr.mCurrentAnim != null)) {
        // Records the animation at creation for END_ANMCHG. When no character or animation is
        // present, the slot's previous value stays.
        l_Prim.StartAnmNo = mChr.mCurrentAnim.getAnimNo();
      }
    }

    return(l_Prim);
  }

  //-------------------------------------------------------------------
  // 強制終了
  //-------------------------------------------------------------------
  public void kill(ChrAbility.eType Type) {
    // Ends only the first slot of that type; other slots of the same type remain active.
    Prim    p = get(Type);
    if (p != null) {
      p.reset(mChr);
    }
  }

  //-------------------------------------------------------------------
  // アビリティを消す
  //-------------------------------------------------------------------
  public void setNoActive() {

    // Frees every active slot whose mFlag carries END_ASSIST, whatever its type, and leaves all
    // other slots untouched.
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      // 空きがあるか
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      // 無効にするフラグが立っている
      if (Utility.tstFLAG(mPrim[i0].Flag, ChrAbility.cFlag.END_ASSIST)) {
        mPrim[i0].reset();
      }
    }
  }

  //-------------------------------------------------------------------
  // タイプだけ拾う
  //-------------------------------------------------------------------
  public Prim get(ChrAbility.eType Type) {
    // Scans in index order and returns the first match, including inactive slots. Because of this,
    // get(NONE) returns the first free slot.
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      if (mPrim[i0].Type == Type) {
        return(mPrim[i0]);
      }
    }
    return(null);
  }

  //-------------------------------------------------------------------
  // リセット
  //-------------------------------------------------------------------
  public void reset() {

    // The flag is cleared even when no character is set and the rest of reset is skipped.
    mbExecUpdate     = false;

    if (mChr == null) {
      return;
    }

    // プリム初期化
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      mPrim[i0].reset(mChr);
    }

    // 初期化情報を作る
    Prim p = create(ChrAbility.eType.BASE, (uint)0, (uint)0, false);

    // Every slot was just freed, so the two create calls take the first two non-null slots, with
    // BASE placed before KENKI.
    p = create(ChrAbility.eType.KENKI, (uint)0, (uint)0, false);
  }

  //-------------------------------------------------------------------
  // フラグを全て見て返す
  //-------------------------------------------------------------------
  public uint getAblF() {

    // Returns the union of mAblF over active slots, or 0 when none is active.
    uint    l_Ret = 0;

    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      Utility.orFLAG(ref l_Ret, mPrim[i0].getAblF());
    }

    return(l_Ret);
  }

  //-------------------------------------------------------------------
  // フラグを全て見て返す
  //-------------------------------------------------------------------
  public uint getAb2F() {

    // Returns the union of the second flag word over active slots, with the same rules as getAblF.
    uint    l_Ret = 0;

    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      Utility.orFLAG(ref l_Ret, mPrim[i0].getAb2F());
    }

    return(l_Ret);
  }

  //-------------------------------------------------------------------
  // 体力
  //-------------------------------------------------------------------
  public float getLifeAdd() {

    // Returns the sum of LifeAdd over active slots, starting from 0. For example, BASE at 0 plus
    // another slot at 5 gives 5.
    float   l_Ret = 0.0f;
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0] == null) {
        continue;
      }
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      float l_Param = mPrim[i0].LifeAdd;
      // 現在の回復と保留状態の回復
      if (Utility.tstFLAG(mPrim[i0].Flag, ChrAbility.cFlag.CURRENTRECOVER) && (mChr == null)) {
        // Reaching this skip means the slot is a CURRENTRECOVER slot and the component has no
        // character.
        continue;
      }

      l_Ret += l_Param;
    }
    return(l_Ret);
  }

  //-------------------------------------------------------------------
  // 気力作用
  //-------------------------------------------------------------------
  public float getGaugeAddRate() {
    // Returns the product of the slot rates, starting from 1. For example, active rates of 1.5 and
    // 0.8 give 1.2. This loop has no null check, so it relies on Start having filled every entry.
    float l_Ret = 1.0f;
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      l_Ret *= mPrim[i0].GaugeAddRate;
    }
    return(l_Ret);
  }


  //-------------------------------------------------------------------
  // 気力固定倍率
  //-------------------------------------------------------------------
  public float getGaugeAdd() {

    // Returns the sum of GaugeAdd over active slots, with the same CURRENTRECOVER rule as
    // getLifeAdd. Like getGaugeAddRate, it indexes every entry without a null check.
    float   l_Ret = 0.0f;
    for (int i0 = 0; i0<PRIM_MAX; i0++) {
      if (mPrim[i0].isActive() == false) {
        continue;
      }
      float l_Param = mPrim[i0].GaugeAdd;
      // 現在の回復と保留状態の回復
      if (Utility.tstFLAG(mPrim[i0].Flag, ChrAbility.cFlag.CURRENTRECOVER) && (mChr == null)) {
        continue;
      }

      l_Ret += l_Param;
    }
    return(l_Ret);
  }

  //-------------------------------------------------------------------
  // デバッグ用
  //-------------------------------------------------------------------
  public void debugSetUndead() {
  }

}
