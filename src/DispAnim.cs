/*
 * A debug inspector component that mirrors one CharacterCore's current animation state, movement,
 * stiffness, hit counts and button input into public fields every frame. Update first passes the
 * Owner to the sibling DispFlag, DispPower, DispAtkCol and optional DispParameter components
 * whenever it changes. It then calls Exec, which copies the values, or resets them through Init
 * when there is no owner or no current animation. Joint selection and the GUI hooks act only after
 * debug is switched on through the button field.
 */
using UnityEngine;

/// <summary>
/// 情報表示
/// </summary>
public class DispAnim : MonoBehaviour
{
    public CharacterCore Owner = null;
    /// <summary>
    /// Last owner passed to the sibling components; Update compares it with Owner to detect a
    /// change.
    /// </summary>
    private CharacterCore OldOwner = null;

    /// <summary>
    /// Animation object seen last; mAnimName is refreshed only when the current animation differs
    /// from it, so ToString runs once per animation change.
    /// </summary>
    private AnimBase mOldAnimBase = null;
    public string mAnimName = "AnimIDLE";
    public float mAnimTime = 0.0f;
    public float mAnimTimePass = 0.0f;
    [Tooltip("1フレーム毎にAnimTimeに加算する、実時間")]
    public float mAnimAddTimePerFrame = 0.0f;
    public int mAnimStep = 0;
    public float mAnimStepTime = 0.0f;
    public float mAnimEndTime = 0.0f;
    public string mAnimReqName = "AnimIDLE";
    [Header("")]
    public float mAnimFrameOrigin = 0.0f;
    public float mAnimFramePassOrigin = 0.0f;
    public float mAnimEndFrameOrigin = 0.0f;
    [Header("")]
    public float mAnimFrame = 0.0f;               //アニメーション(フレーム）
    public float mAnimFramePass = 0.0f;
    public float mAnimEndFrame = 0.0f;
    [Header("")]
    public float mMotFrame = 0.0f;
    public float mMotEndFrame = 0.0f;
    public float mNormalizeTime = 0.0f;

    public string mAnimatorStateName = string.Empty;
    public string mAnimatorMotName = string.Empty;

    public float mFSpd = 0.0f;                      //前進速度
    public float mFAcl = 0.0f;                      //前進加速度
    public float mYSpd = 0.0f;                      //落下/上昇速度
    public float mYAcl = 0.0f;                      //落下/上昇加速度

    public float mComboFrame = 0.0f;                //コンボ有効期間
    public float mDmgAirTime = 0.0f;                //attack_airでやられ状態になったとき（ダメージ状態ではない）の浮かせ時間

    public float mStiffDmg = 0.0f;
    public float mStiffGuard = 0.0f;
    public float mStiffUkemi = 0.0f;
    public float mStiffDown = 0.0f;
    public float mStiffTakeOn = 0.0f;
    public float mAdvancingGuard = 0.0f;

    public int mHitTotal = 0;                       //連続ヒットカウント
    public int mHitTotalReceive = 0;                //連続ヒットカウント（受けた）

    //キー状態
    public int mButton_Dat = 0;
    public int mButton_Old = 0;
    public int mButton_Trg = 0;
    public int mButton_Pop = 0;

    /// <summary>
    /// The Button attribute names ChangeDebug, the method that toggles isDebug.
    /// </summary>
    [Button("ChangeDebug","Debug")]
    public int DebugButton = 0;

    public string AnimName { get { return mAnimName; } set { mAnimName = value; } }

    public float AnimTime { get { return mAnimTime; } set { mAnimTime = value; } }
    public float AnimTimePass { get { return mAnimTimePass; } set { mAnimTimePass = value; } }
    public float AnimAddTimePerFrame { get { return mAnimAddTimePerFrame; } set { mAnimAddTimePerFrame = value; } }
    public int AnimStep { get { return mAnimStep; } set { mAnimStep = value; } }
    public float AnimStepTime { get { return mAnimStepTime; } set { mAnimStepTime = value; } }

    public string AnimReqName { get { return mAnimReqName; } set { mAnimReqName = value; } }

    public float AnimEndTime { get { return mAnimEndTime; } set { mAnimEndTime = value; } }

    public float MotFrame { get { return mMotFrame; } set { mMotFrame = value; } }
    public float MotEndFrame { get { return mMotEndFrame; } set { mMotEndFrame = value; } }

    public float NormalizeTime { get { return mNormalizeTime; } set { mNormalizeTime = value; } }


    public float AnimFrame { get { return mAnimFrame; } set { mAnimFrame = value; } }
    public float AnimFramePass { get { return mAnimFramePass; } set { mAnimFramePass = value; } }

    public float AnimEndFrame { get { return mAnimEndFrame; } set { mAnimEndFrame = value; } }

    public float FSpd { get { return mFSpd; } set { mFSpd = value; } }
    public float FAcl { get { return mFAcl; } set { mFAcl = value; } }

    public float YSpd { get { return mYSpd; } set { mYSpd = value; } }
    public float YAcl { get { return mYAcl; } set { mYAcl = value; } }

    public int ButtonDat { get { return mButton_Dat; } set { mButton_Dat = value; } }
    public int ButtonOld { get { return mButton_Old; } set { mButton_Old = value; } }
    public int ButtonTrg { get { return mButton_Trg; } set { mButton_Trg = value; } }
    public int ButtonPop { get { return mButton_Pop; } set { mButton_Pop = value; } }

    /// <summary>
    /// Joint chosen for debugging; OnValidate sets it from mJointNo.
    /// </summary>
    public ChrDefine.eJoint mJoint = ChrDefine.eJoint.J_NULL;
    public int mJointNo = -1;
    /// <summary>
    /// Previous mJointNo, kept so that OnValidate recasts mJoint only when the number changes.
    /// </summary>
    private int mJointNoOld = -1;


    private void Awake()
    {

    }

    /// <summary>
    /// Start resets all mirrored values before the first Update.
    /// </summary>
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        // OldOwner is null on the first frame and after the owner has been cleared; the else
        // branch then passes Owner on unconditionally, even when it is null.
        if (OldOwner != null)
        {
            // A changed Owner, including one set to null, is passed to each sibling viewer;
            // DispParameter is optional and is checked first.
            if (Owner != OldOwner)
            {
                DispFlag disp_flag = gameObject.GetComponent<DispFlag>();
                disp_flag.Owner = Owner;

                DispPower disp_power = gameObject.GetComponent<DispPower>();
                disp_power.Owner = Owner;

                DispAtkCol disp_atk_col = gameObject.GetComponent<DispAtkCol>();
                disp_atk_col.Owner = Owner;

                DispParameter disp_param = gameObject.GetComponent<DispParameter>();
                if (disp_param)
                {
                    disp_param.Owner = Owner;
                }

                OldOwner = Owner;
            }
        }
        else
        {
            OldOwner = Owner;

            DispFlag disp_flag = gameObject.GetComponent<DispFlag>();
            disp_flag.Owner = Owner;

            DispPower disp_power = gameObject.GetComponent<DispPower>();
            disp_power.Owner = Owner;

            DispAtkCol disp_atk_col = gameObject.GetComponent<DispAtkCol>();
            disp_atk_col.Owner = Owner;

            DispParameter disp_param = gameObject.GetComponent<DispParameter>();
            if (disp_param)
            {
                disp_param.Owner = Owner;
            }

            OldOwner = Owner;
        }

        // Exec runs after the owner hand-off, so this frame's copy uses the current Owner.
        Exec();
    }
    /// <summary>
    /// Runs when inspector values change; it does nothing without an owner or while debug is off.
    /// </summary>
    void OnValidate()
    {
        if (Owner == null)
            return;

        if (!isDebug)
            return;

        // Clamps the joint number to the range -1 to 21 before it is cast to eJoint; for example,
        // 30 becomes 21 and -5 becomes -1.
        if (mJointNo < -1)
            mJointNo = -1;
        else if (mJointNo > 21)
            mJointNo = 21;
        
        if (mJointNoOld != mJointNo)
        {
            mJointNoOld = mJointNo;
            mJoint = (ChrDefine.eJoint)mJointNo;
        }
    }

    void OnRenderObject()
    {
        if (Owner == null)
            return;

        if (!isDebug)
            return;

    }

    void OnGUI()
    {
        if (Owner == null)
            return;

        if (!isDebug)
            return;

        Color old_color = GUI.color;
        GUI.color = Color.cyan;
        GUI.color = old_color;
    }

    //==============================================================================
    /*!
    @brief  ジョイントかどうか
    */
    //==============================================================================
    private bool isJoint(ChrDefine.eJoint joint)
    {
        // Returns false for exactly these three enum values and true for every other value,
        // including out-of-range numbers cast to eJoint.
        if (joint == ChrDefine.eJoint.J_NULL
            || joint == ChrDefine.eJoint.J_BASEMAX
            || joint == ChrDefine.eJoint.J_MAX)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts false, so the debug-only hooks stay idle until ChangeDebug is called.
    /// </summary>
    private bool isDebug = false;

    private void ChangeDebug()
    {
        if (isDebug)
            isDebug = false;
        else
            isDebug = true;
    }

    /// <summary>
    /// Resets the mirrored animation, movement, stiffness, hit and button fields to their declared
    /// defaults; mAnimatorStateName, mAnimatorMotName and the joint fields are left unchanged.
    /// </summary>
    public void Init()
    {
        // Clearing this makes the next Exec with a current animation treat it as changed and
        // refresh mAnimName.
        mOldAnimBase = null;
        mAnimName = "AnimIDLE";
        mAnimTime = 0.0f;
        mAnimTimePass = 0.0f;
        mAnimAddTimePerFrame = 0.0f;
        mAnimStep = 0;
        mAnimStepTime = 0.0f;
        mAnimEndTime = 0.0f;
        mAnimReqName = "AnimIDLE";

        mAnimFrameOrigin = 0.0f;
        mAnimFramePassOrigin = 0.0f;
        mAnimEndFrameOrigin = 0.0f;

        mAnimFrame = 0.0f;
        mAnimFramePass = 0.0f;
        mAnimEndFrame = 0.0f;

        mMotFrame = 0.0f;
        mMotEndFrame = 0.0f;

        mNormalizeTime = 0.0f;

        mFSpd = 0.0f;
        mFAcl = 0.0f;
        mYSpd = 0.0f;
        mYAcl = 0.0f;

        mComboFrame = 0.0f;
        mDmgAirTime = 0.0f;
        mStiffDmg = 0.0f;
        mStiffGuard = 0.0f;
        mStiffUkemi = 0.0f;
        mStiffDown = 0.0f;
        mStiffTakeOn = 0.0f;
        mAdvancingGuard = 0.0f;

        mHitTotal = 0;
        mHitTotalReceive = 0;

        mButton_Dat = 0;
        mButton_Old = 0;
        mButton_Trg = 0;
        mButton_Pop = 0;
    }

    public void Exec()
    {
        if (Owner != null)
        {
            if (Owner.mCurrentAnim != null)
            {
                if (!Owner.mCurrentAnim.Equals(mOldAnimBase))
                {
                    mAnimName = Owner.mCurrentAnim.ToString();
                    mOldAnimBase = Owner.mCurrentAnim;
                }

                mAnimTime = Owner.mCurrentAnim.mAnimTime;
                mAnimTimePass = Owner.mCurrentAnim.mAnimTimePass;
                mAnimAddTimePerFrame = Owner.mCurrentAnim.mAnimAddTimePerFrame;
                mAnimStep = Owner.mCurrentAnim.mAnimStep;
                mAnimStepTime = Owner.mCurrentAnim.mAnimStepTime;
                mAnimEndTime = Owner.mCurrentAnim.mAnimEndTime;
                mAnimReqName = Owner.mCurrentAnim.mAnimReqName;

                mAnimFrameOrigin = Mathf.Round(Owner.mCurrentAnim.mAnimFrameOrigin);
                mAnimFramePassOrigin = Mathf.Round(Owner.mCurrentAnim.mAnimFramePassOrigin);
                mAnimEndFrameOrigin = Owner.mCurrentAnim.mAnimEndFrameOrigin;

                // These three come from properties of the current animation rather than from its
                // fields, unlike the origin values above.
                mAnimFrame = Owner.mCurrentAnim.AnimFrame;
                mAnimFramePass = Owner.mCurrentAnim.AnimFramePass;
                mAnimEndFrame = Owner.mCurrentAnim.AnimEndFrame;

                mMotFrame = Mathf.RoundToInt(Owner.mCurrentAnim.mMotFrame);
                mMotEndFrame = Owner.mCurrentAnim.mMotEndFrame;

                mNormalizeTime = Owner.mCurrentAnim.mNormalizeTime;

                mAnimatorStateName = Owner.mCurrentAnim.AnimatorStateName;
                mAnimatorMotName = Owner.mCurrentAnim.AnimatorMotName;

                mFSpd = Owner.mFSpd;
                mFAcl = Owner.mFAcl;
                mYSpd = Owner.mYSpd;
                mYAcl = Owner.mYAcl;

                // mComboFrame takes Owner.mDmgTime.
                mComboFrame = Owner.mDmgTime;
                mDmgAirTime = Owner.mDmgAirTime;
                // Each product turns the stored time into a frame count at the app's fps, then
                // rounds it; for example, 0.5 at fps 60 shows 30.
                mStiffDmg = Mathf.Round(Owner.mStiffDmg * App.LocalSystem<AppSystem>.Instance.fps);
                mStiffGuard = Mathf.Round(Owner.mStiffGuard * App.LocalSystem<AppSystem>.Instance.fps);
                mStiffUkemi = Mathf.Round(Owner.mStiffUkemi * App.LocalSystem<AppSystem>.Instance.fps);
                mStiffDown = Mathf.Round(Owner.mStiffDown * App.LocalSystem<AppSystem>.Instance.fps);
                // Take-on stiffness is only rounded, not scaled by fps.
                mStiffTakeOn = Mathf.Round(Owner.mStiffTakeOn);
                mAdvancingGuard = Owner.mAdvancingGuardFrame;

                mHitTotal = Owner.mHitTotal;
                mHitTotalReceive = Owner.mHitTotalReceive;

                mButton_Dat = Owner.mInput.mButton_Dat;
                mButton_Old = Owner.mInput.mButton_Old;
                mButton_Trg = Owner.mInput.mButton_Trg;
                mButton_Pop = Owner.mInput.mButton_Pop;
            }
            else
            {
                // Without a current animation, every mirrored value falls back to its default
                // instead of keeping stale values.
                Init();
            }
        }
        else
        {
            // The same reset happens when no owner is assigned, which Update hits every frame
            // until Owner is set.
            Init();
        }
    }
}
