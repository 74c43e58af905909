/*
 * Turns on-screen button presses and touch or mouse swipes into per-frame input for up to four
 * players. Those inputs are kept in 32-slot ring buffers keyed by a frame counter, so each one is
 * read back a fixed number of frames after it is written. Each battle Update advances both swipe
 * trackers and, unless paused, moves the frame on and clears the slot five frames behind. It then
 * stores the local player's button bits, a random value, an x position and a life value at the
 * delayed slot. receivePad parses another player's colon-separated history, in sendPad's token
 * order, into that player's buffers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Delay, DelayBase, OldFrame and mSyncIsPause are static, so every PadCore in the process shares
/// them, and SetDelayBase on one instance changes the delay seen by all.
/// </summary>
public class PadCore : MonoBehaviour
{
    /// <summary>
    /// Latest pressed state of each UI button, set by the Push* methods and packed bit by bit into
    /// mButton_Dat on each local pass of UpdateMain. UpdateMain packs no bit for isEscape or
    /// isBurst, so those two only change through initInputParam.
    /// </summary>
    public struct NGUIInputParam
    {
        public bool isLeft;
        public bool isRight;
        public bool isAtkA;
        public bool isAtkB;
        public bool isAtkC;
        public bool isAtkD;
        public bool isAtkE;
        public bool isAtkF;
        public bool isAtkG;
        public bool isAtkH;
        public bool isAtkI;
        public bool isSkill;
        public bool isEscape;
        public bool isBurst;
        public bool isChrChange;
        public bool isGuard;
    };
    [HideInInspector]
    private NGUIInputParam mNGUIInputParam = new NGUIInputParam();

    public ChrDefine.eFlickButton mFlickButton = ChrDefine.eFlickButton.NONE;


    /// <summary>
    /// Bit values of the 16-bit button word stored in the pools. Each button is one bit, so a
    /// frame's word is the OR of every held button: Left with AtkA held gives 0x0001 | 0x0004 =
    /// 0x0005.
    /// </summary>
    public enum coreButton
    {
        isNone = 0,
        isLeft = 0x0001,
        isRight = 0x0002,
        isAtkA = 0x0004,
        isAtkB = 0x0008,
        isAtkC = 0x0010,
        isAtkD = 0x0020,
        isAtkE = 0x0040,
        isAtkF = 0x0080,
        isAtkG = 0x0100,
        isAtkH = 0x0200,
        isAtkI = 0x0400,
        isSkill = 0x0800,
        isEscape = 0x1000,
        isBurst = 0x2000,
        isChrChange = 0x4000,
        isGuard = 0x8000,
        isALL = 0xdfff	/**< すべてON */
    };
    
    /// <summary>
    /// Each section of the string built by sendPad and parsed by receivePad carries this many
    /// consecutive frames, newest first.
    /// </summary>
    static int SendPoolNUM = 8;
    /// <summary>
    /// Ring length for every per-frame buffer: data for frame f lives at f % 32, so a slot is
    /// reused 32 frames later. A Delay of 32 would make the written slot and the read slot the same
    /// one, since (GameCount + 32) % 32 equals GameCount % 32.
    /// </summary>
    static int mButton_PoolNUM = 32;
    /// <summary>
    /// Button word per player for each ring slot, written at (frame + Delay) % 32 and read back by
    /// GetKey_xP at frame % 32.
    /// </summary>
    ushort[] mButton_Pool_1P = new ushort[mButton_PoolNUM];
    ushort[] mButton_Pool_2P = new ushort[mButton_PoolNUM];
    ushort[] mButton_Pool_3P = new ushort[mButton_PoolNUM];
    ushort[] mButton_Pool_4P = new ushort[mButton_PoolNUM];

    int Button_Max = 16;
    /// <summary>
    /// Button word built for the local player by UpdateMain; it is set to 0 at the start of each
    /// local pass before the held flags are ORed in.
    /// </summary>
    public ushort mButton_Dat;
    /// <summary>
    /// Slot that this frame's input goes to, (GameCount + Delay) % 32. It stays -1 after Setup or
    /// SetDelayBase until the next frame advance, and UpdateMain does nothing while it is -1.
    /// </summary>
    int InputNo = -1;
    /// <summary>
    /// Slot cleared each frame by PadDatainit, five frames behind GameCount; PadDatainit wraps it
    /// into 0..31 before use.
    /// </summary>
    int InputNo_Old = -1;
    /// <summary>
    /// Absolute frame number, advanced once per unpaused battle Update. Packets carry absolute
    /// frames built from it, and every ring index is this value (plus an offset) modulo 32.
    /// </summary>
    private int GameCount;

    /// <summary>
    /// The local player's last eight button words, newest first, staged by Pool_Key or
    /// PauseSendPoolInput.
    /// </summary>
    private ushort[] SendButton = new ushort[SendPoolNUM];
    /// <summary>
    /// Absolute frame of SendButton[0], always GameCount + Delay when set, and not reduced modulo
    /// 32 so a receiver can compare it with its own GameCount.
    /// </summary>
    private int SendKeyF = -1;
    /// <summary>
    /// Button words and their absolute newest frame as parsed by receivePad from the most recent
    /// packet.
    /// </summary>
    private ushort[] RevButton = new ushort[SendPoolNUM];
    private int RevKeyF = -1;
    /// <summary>
    /// X position of the local team per frame, written by Pool_Pos at GameCount % 32.
    /// </summary>
    private float[] SendPos = new float[mButton_PoolNUM];
    /// <summary>
    /// Received x positions per player. A value of exactly 0 marks an empty slot: PadDatainit
    /// writes 0, and PosSync skips slots that hold 0.
    /// </summary>
    private float[] RevPos1P = new float[mButton_PoolNUM];
    private float[] RevPos2P = new float[mButton_PoolNUM];
    private float[] RevPos3P = new float[mButton_PoolNUM];
    private float[] RevPos4P = new float[mButton_PoolNUM];

    /// <summary>
    /// Life values per frame, with -1 marking an empty slot. SendLife is the local team's life
    /// staged for sending, LifeLogxP is each team's life as observed locally, and RevLifeLogxP is
    /// the life reported by packets from that player.
    /// </summary>
    private int[] SendLife = new int[mButton_PoolNUM];
    private int[] LifeLog1P = new int[mButton_PoolNUM];
    private int[] LifeLog2P = new int[mButton_PoolNUM];
    private int[] LifeLog3P = new int[mButton_PoolNUM];
    private int[] LifeLog4P = new int[mButton_PoolNUM];
    private int[] RevLifeLog1P = new int[mButton_PoolNUM];
    private int[] RevLifeLog2P = new int[mButton_PoolNUM];
    private int[] RevLifeLog3P = new int[mButton_PoolNUM];
    private int[] RevLifeLog4P = new int[mButton_PoolNUM];

    /// <summary>
    /// Both are set by LifeSync when the local and reported life for the same frame differ.
    /// SyncDisconnect also shortens the DisconnectCheck threshold from 300 to 90 counts.
    /// </summary>
    private bool LifeSyncwait = false;
    private bool SyncDisconnect = false;
    private int PlayerDisconnectID = -1;

    private bool[] isSyncPlayer = { true, true, true, true };

    /// <summary>
    /// DisconnectCheck increments this once per call and compares it with DisconnectFrame.
    /// </summary>
    private int DisconnectCount = 0;
    private int DisconnectFrame = 300;


    /// <summary>
    /// Written into every pool slot that is cleared; since it is 0, a cleared slot reads as no
    /// button held.
    /// </summary>
    ushort mButton_Dummy = 0;
    public GUIStyle FPStext;
    public GUIStyle SYNCtext;
    public GUIStyle Disconnecttext;

    /// <summary>
    /// Tracks one pointer from press to release. It holds the start position, which is pulled
    /// toward the finger when a direction reversal is found, the current and previous positions,
    /// and the last non-zero offset from start. It also counts frames held before any move, latches
    /// once the drag passes the tap limit, and keeps a five-entry history used to spot reversals.
    /// Elements live in mSwipeWork and are changed through the array index, because calling reset
    /// on a local copy of the struct would only change the copy.
    /// </summary>
    public struct SwipeWork
    {
        public bool mStart;
        public int mCurrentTouchID;
        public Vector2 mStartPos;
        public Vector2 mDeltaPos;
        public Vector2 mNowPos;
        public Vector2 mOldPos;

        /// <summary>
        /// Counted in frames, as the sum of Time.deltaTime * fps, so it does not depend on the real
        /// frame rate; it stops growing once mMove is set.
        /// </summary>
        public float mTouchFrame;

        public bool mMove;
        public Vector2[] mNowPosLog;
        public int LogMax;

        /// <summary>
        /// Turn point found by the reversal check, and the number of frames, counted down each
        /// moved frame, during which the start keeps being pulled toward it.
        /// </summary>
        public Vector2 mReverberationPos;
        public float mReverberationFrame;

        /// <summary>
        /// Allocates a new five-entry history each call, so every press starts with an
        /// all-Vector2.zero log, where zero means an empty entry.
        /// </summary>
        public void reset()
        {
            mStart = false;
            mCurrentTouchID = -1;
            mStartPos = Vector2.zero;
            mDeltaPos = Vector2.zero;
            mNowPos = Vector2.zero;
            mOldPos = Vector2.zero;

            mTouchFrame = 0;
            mMove = false;
            LogMax = 5;
            mNowPosLog = new Vector2[LogMax];
            mReverberationPos = Vector2.zero;
            mReverberationFrame = 0;

        }
    };

    /// <summary>
    /// mFlickFrame is -1 while no flick is being timed and counts frames from when the drag first
    /// reaches the flick start distance. mFlick and mFlickVec hold a detected flick and are cleared
    /// only by reset.
    /// </summary>
    public struct FlickWork
    {
        public bool mFlick;
        public Vector2 mFlickVec;
        public float mFlickFrame;

        public Vector2 mFlickStartPos;
        public float mFlickDelta;

        public void reset()
        {
            mFlick = false;
            mFlickVec = Vector2.zero;
            mFlickFrame = -1;

            mFlickStartPos = Vector2.zero;
            mFlickDelta = 0;
        }
    };

    /// <summary>
    /// Indexed by eSwipeWorkType: 0 follows the move pad and 1 follows the guard button.
    /// </summary>
    public SwipeWork[] mSwipeWork = new SwipeWork[2];
    public FlickWork[] mFlickWork = new FlickWork[2];

    public float SWIPE_DIST = 30.0f;
    public float ARROW_YPOS_OFS = 150;

    public enum eSwipeWorkType
    {
        TYPE_MOVE = 0,
        TYPE_GUARD = 1,
        MAX,
    };

    [HideInInspector]
    public Vector2 mTurnPos = Vector2.zero;
    /// <summary>
    /// Pointer position of the swipe tracker updated last, moved so the screen centre is the origin
    /// and scaled by screenSizeAdjust. Update runs TYPE_GUARD second, so after a frame this usually
    /// holds the guard tracker's position.
    /// </summary>
    public Vector3 mTapUIPos = Vector3.zero;
    /// <summary>
    /// Reused for every UI raycast so each start check does not allocate a new list.
    /// </summary>
    private List<RaycastResult> mResult = new List<RaycastResult>();  /**< Rayの結果     */

    /// <summary>
    /// Sets the static input delay for every PadCore and puts both slot indices back to -1, so
    /// UpdateMain waits for the next frame advance before using the new Delay. Pool slots written
    /// under the old delay are left as they are.
    /// </summary>
    public void SetDelayBase(int db)
    {
        Delay = DelayBase = db;

        InputNo = InputNo_Old = -1;
    }

    /// <summary>
    /// Returns the word stored for the current frame, which was written Delay frames earlier. With
    /// Delay 3, input stored when GameCount is 10 goes to slot 13 and is returned here once
    /// GameCount reaches 13.
    /// </summary>
    public ushort GetKey_1P()
    {
        return mButton_Pool_1P[GameCount % mButton_PoolNUM];
    }
    public ushort GetKey_2P()
    {
        return mButton_Pool_2P[GameCount % mButton_PoolNUM];
    }
    public ushort GetKey_3P()
    {
        return mButton_Pool_3P[GameCount % mButton_PoolNUM];
    }
    public ushort GetKey_4P()
    {
        return mButton_Pool_4P[GameCount % mButton_PoolNUM];
    }

    public int GetGameCount()
    {
        return GameCount;
    }

    private int[] mNetIDs = new int[4];

    //////////////////////////////////////////////
    // 乱数値設定
    private float[] SendRand = new float[mButton_PoolNUM];
    /// <summary>
    /// Random value per player and frame, with 0 marking an empty slot; receivePad fills only slots
    /// that are still 0.
    /// </summary>
    private float[] mRandValue_1P = new float[mButton_PoolNUM];
    private float[] mRandValue_2P = new float[mButton_PoolNUM];
    private float[] mRandValue_3P = new float[mButton_PoolNUM];
    private float[] mRandValue_4P = new float[mButton_PoolNUM];
    /// <summary>
    /// Like GetKey_xP, each getter reads the value stored for the current frame.
    /// </summary>
    public float GetRand_1P() { return mRandValue_1P[GameCount % mButton_PoolNUM]; }
    public float GetRand_2P() { return mRandValue_2P[GameCount % mButton_PoolNUM]; }
    public float GetRand_3P() { return mRandValue_3P[GameCount % mButton_PoolNUM]; }
    public float GetRand_4P() { return mRandValue_4P[GameCount % mButton_PoolNUM]; }

    /// <summary>
    /// TouchSetup must run first because it sets InitEvent, which gates all of Update. Setup then
    /// empties the buffers, and both swipe and flick works are reset so that their history arrays
    /// exist before the first swipe update.
    /// </summary>
    void Start()
    {
        TouchSetup();
        Setup();
        // The component is looked up on an object with exactly this name; if no such object
        // exists, the GetComponent call on the null result throws.
        mAction = GameObject.Find("System(シングルン配置必須)").GetComponent<ActionSystem>();
        // While sync-paused, UpdateMain restages the local sends only once every SyncFrame Update
        // calls.
        SyncFrame = 30;
        DisconnectCount = 0;
        for (int i = 0; i < 2; i++)
        {
            mSwipeWork[i].reset();
            mFlickWork[i].reset();
        }
    }
    /// <summary>
    /// Returns every ring buffer to its empty marker: 0 for buttons, positions and random values,
    /// and -1 for lives. It also sets GameCount to 0 and both slot indices to -1, and reallocates
    /// the four pull-button flags. Delay is not touched, so a delay chosen with SetDelayBase
    /// survives a Setup.
    /// </summary>
    public void Setup()
    {
        for (int i = 0; i < mButton_PoolNUM; i++)
        {
            mButton_Pool_1P[i] = mButton_Dummy;
            mButton_Pool_2P[i] = mButton_Dummy;
            mButton_Pool_3P[i] = mButton_Dummy;
            mButton_Pool_4P[i] = mButton_Dummy;
            SendPos[i] = 0;
            RevPos1P[i] = 0;
            RevPos2P[i] = 0;
            RevPos3P[i] = 0;
            RevPos4P[i] = 0;
            SendLife[i] = -1;
            LifeLog1P[i] = -1;
            LifeLog2P[i] = -1;
            LifeLog3P[i] = -1;
            LifeLog4P[i] = -1;
            RevLifeLog1P[i] = -1;
            RevLifeLog2P[i] = -1;
            RevLifeLog3P[i] = -1;
            RevLifeLog4P[i] = -1;
            SendRand[i] = 0;
            mRandValue_1P[i] = 0;
            mRandValue_2P[i] = 0;
            mRandValue_3P[i] = 0;
            mRandValue_4P[i] = 0;
        }
        InputNo = -1;
        InputNo_Old = -1;

        for (int i = 0; i < SendPoolNUM; i++)
        {
            SendButton[i] = 0;
            RevButton[i] = 0;
        }

        GameCount = 0;

        SyncDisconnect = false;

        // Indexed by the local pad number when a flick is recognised, so it must exist before the
        // first swipe release; Start calls Setup before any Update.
        mbPullButtonState = new bool[4];
        for( int i = 0; i < 4; i++)
        {
            mbPullButtonState[i] = false;
        }
        PlayerDisconnectID = -1;
    }

    public bool mbRightButtonPressed = false;
    public bool mbLeftButtonPressed = false;
    public float mStartValidLine;
    [HideInInspector]
    public bool mbTurn = false;

    public string[] playerObjName;
    private GameObject[] playerInputObj;
    /// <summary>
    /// Collects every object tagged PlayerInput, points each TouchEvent found on them at the object
    /// named pad, and stores it at the same index. Tagged objects without a TouchEvent leave a null
    /// entry. InitEvent is set even when no objects are found.
    /// </summary>
    public void TouchSetup()
    {
        GameObject obj = GameObject.Find("pad") as GameObject;

        //オブジェクト群からTouchEventを取得
        playerInputObj = GameObject.FindGameObjectsWithTag("PlayerInput");
        // The TouchEvent array is sized to all tagged objects, not only those that carry the
        // component.
        int len = playerInputObj.Length;
        mTouchEvent = new TouchEvent[len];
        //タッチ用スクリプトコンポーネントに取得したオブジェクトを登録
        for (int i = 0; i < len; i++)
        {
            TouchEvent ev = playerInputObj[i].GetComponent<TouchEvent>();
            if (ev != null)
            {
                ev.target = obj;
                mTouchEvent[i] = ev;
            }
        }
        InitEvent = true;
    }
    public TouchEvent[] mTouchEvent;
    bool InitEvent = false;

    private bool mSyncReqPause = false;
    private bool mSyncPause = false;
    private int SyncFrame = 0;
    private int SyncCount = 0;

    /// <summary>
    /// SyncCount rises on every Update, paused or not, which drives the resend throttle. In a
    /// battle with at least one joined character, both trackers update and SyncCheck clears the
    /// sync pause. The frame then advances and its old slot is cleared only when neither the game
    /// pause nor the sync pause holds. UpdateMain runs either way and handles the paused cases
    /// itself.
    /// </summary>
    void Update()
    {
        SyncCount++;
        if (InitEvent && ActionSystem.GetJoinChrNum() > 0 && mAction.GSTEP == ActionSystem.GStep.BATTLE)
        {
            SwipeInputUpdate(PadCore.eSwipeWorkType.TYPE_MOVE, "Pad");
            SwipeInputUpdate(PadCore.eSwipeWorkType.TYPE_GUARD, "Button_DE");
            SyncCheck();
            if ((!PauseBase.GetPause()) && (!GetSyncPause()))
            {
                UpdateKeyF();
                PadDatainit();
            }
            UpdateMain();
        }
        else
        {
            // Outside a battle the sync pause is dropped, which restores Time.timeScale to 1 if it
            // had been set to 0 here.
            SetSyncPause(false);
        }
    }

    private ActionSystem mAction;

    /// <summary>
    /// For the local pad, the UI flags become mButton_Dat and, when the game is not paused, are
    /// stored and staged for sending along with random, position and life values. For every other
    /// joined player, only the life observed locally is logged. While sync-paused, remote players
    /// are skipped and the local player's last eight words are restaged once per SyncFrame calls.
    /// </summary>
    private void UpdateMain()
    {
        // -1 means no frame has advanced since Setup or SetDelayBase, because PadDatainit always
        // wraps InputNo_Old to 0..31 right after an advance.
        if (InputNo == -1 || InputNo_Old == -1)
        {
            return;
        }

        for (int i = 0; i < ActionSystem.GetJoinChrNum(); i++)
        {
            // The loop index is the player slot, so Pool_Key receives the same value as i in this
            // branch.
            if (i == (CharacterSystem.mPlayerPadNo))
            {
                mButton_Dat = 0;
                if (GetSyncPause() && !PauseBase.GetPause())
                {
                    // continue skips only this player. Because SyncCount counts Update calls, the
                    // resend happens once every 30 calls, with SyncFrame set in Start.
                    if (SyncCount < SyncFrame) continue;

                    SyncCount = 0;

                    // The default case covers slot 0 and any slot above 3, which all use player
                    // 1's pool.
                    switch (i)
                    {
                        default:
                            PauseSendPoolInput(mButton_Pool_1P);
                            break;
                        case 1:
                            PauseSendPoolInput(mButton_Pool_2P);
                            break;
                        case 2:
                            PauseSendPoolInput(mButton_Pool_3P);
                            break;
                        case 3:
                            PauseSendPoolInput(mButton_Pool_4P);
                            break;
                    }
                }
                else
                {
                    // 0x0001 and 0x0002 are the same bits as coreButton.isLeft and
                    // coreButton.isRight.
                    if (mNGUIInputParam.isLeft) mButton_Dat = (ushort)((ushort)mButton_Dat | 0x0001);
                    if (mNGUIInputParam.isRight) mButton_Dat = (ushort)((ushort)mButton_Dat | 0x0002);
                    if (mNGUIInputParam.isAtkA == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkA);
                    if (mNGUIInputParam.isAtkB == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkB);
                    if (mNGUIInputParam.isAtkC == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkC);
                    if (mNGUIInputParam.isAtkD == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkD);
                    if (mNGUIInputParam.isAtkE == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkE);
                    if (mNGUIInputParam.isAtkF == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkF);
                    if (mNGUIInputParam.isAtkG == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkG);
                    if (mNGUIInputParam.isAtkH == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkH);
                    if (mNGUIInputParam.isAtkI == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isAtkI);
                    if (mNGUIInputParam.isSkill == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isSkill);
                    if (mNGUIInputParam.isChrChange == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isChrChange);
                    if (mNGUIInputParam.isGuard == true) mButton_Dat = (ushort)((ushort)mButton_Dat | (ushort)coreButton.isGuard);

                    // While the game is paused nothing is stored, so this frame's input slot keeps
                    // whatever it already held.
                    if (!PauseBase.GetPause())
                    {
                        // Pool_Key must run before anything reads SendButton, because it writes
                        // this frame's word into the pool and then copies the newest eight slots
                        // including it.
                        Pool_Key(CharacterSystem.mPlayerPadNo);
                        Pool_Pos(i);

                        switch (i)
                        {
                            default:
                                SyncCheckPool(i, ref LifeLog1P);
                                break;
                            case 1:
                                SyncCheckPool(i, ref LifeLog2P);
                                break;
                            case 2:
                                SyncCheckPool(i, ref LifeLog3P);
                                break;
                            case 3:
                                SyncCheckPool(i, ref LifeLog4P);
                                break;
                        }
                    }
                }

            }
            else
            {
                // Remote lives are not logged while sync-paused, which matches the local branch
                // not storing input during that time.
                if (GetSyncPause() && !PauseBase.GetPause()) continue;

                switch (i)
                {
                    default:
                        SyncCheckPool(i, ref LifeLog1P, false);
                        break;
                    case 1:
                        SyncCheckPool(i, ref LifeLog2P, false);
                        break;
                    case 2:
                        SyncCheckPool(i, ref LifeLog3P, false);
                        break;
                    case 3:
                        SyncCheckPool(i, ref LifeLog4P, false);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// C# % keeps the sign of the left operand. With Delay 3 and OldFrame -5, GameCount 1 gives
    /// InputNo 4 and InputNo_Old -4, and GameCount 30 gives InputNo 1 (33 % 32) and InputNo_Old 25.
    /// At GameCount 4, InputNo_Old is exactly -1 until PadDatainit wraps it.
    /// </summary>
    private void UpdateKeyF()
    {
        GameCount++;
        InputNo = (GameCount + Delay) % mButton_PoolNUM;
        InputNo_Old = (GameCount + OldFrame) % mButton_PoolNUM;
    }

    /// <summary>
    /// Empties the slot five frames behind: every player's button, received position, life and
    /// random value. That slot was read as the current frame five frames ago. With Delay 3 it
    /// becomes the input slot again 24 frames later (32 - 5 - 3), so receivePad's fill-if-empty
    /// checks see it as empty.
    /// </summary>
    private void PadDatainit()
    {
        // Wraps the negative remainders of the first four frames, for example -4 becomes 28.
        if (InputNo_Old < 0) InputNo_Old = mButton_PoolNUM + InputNo_Old;

        mButton_Pool_1P[InputNo_Old] = mButton_Dummy;
        mButton_Pool_2P[InputNo_Old] = mButton_Dummy;
        mButton_Pool_3P[InputNo_Old] = mButton_Dummy;
        mButton_Pool_4P[InputNo_Old] = mButton_Dummy;

        // Any pad number other than 1 to 3 falls to the default case and clears player 1's pool.
        switch (CharacterSystem.mPlayerPadNo)
        {

            default:
                mButton_Pool_1P[InputNo_Old] = 0;
                break;
            case 1:
                mButton_Pool_2P[InputNo_Old] = 0;
                break;
            case 2:
                mButton_Pool_3P[InputNo_Old] = 0;
                break;
            case 3:
                mButton_Pool_4P[InputNo_Old] = 0;
                break;
        }

        RevPos1P[InputNo_Old] = 0;
        RevPos2P[InputNo_Old] = 0;
        RevPos3P[InputNo_Old] = 0;
        RevPos4P[InputNo_Old] = 0;

        LifeLog1P[InputNo_Old] = -1;
        LifeLog2P[InputNo_Old] = -1;
        LifeLog3P[InputNo_Old] = -1;
        LifeLog4P[InputNo_Old] = -1;
        RevLifeLog1P[InputNo_Old] = -1;
        RevLifeLog2P[InputNo_Old] = -1;
        RevLifeLog3P[InputNo_Old] = -1;
        RevLifeLog4P[InputNo_Old] = -1;

        mRandValue_1P[InputNo_Old] = 0;
        mRandValue_2P[InputNo_Old] = 0;
        mRandValue_3P[InputNo_Old] = 0;
        mRandValue_4P[InputNo_Old] = 0;
    }

    /// <summary>
    /// Stores mButton_Dat at this frame's input slot in the pool of the given player, then copies
    /// that slot and the seven before it, newest first, into SendButton. With InputNo 2 the copied
    /// slots are 2, 1, 0, 31, 30, 29, 28 and 27.
    /// </summary>
    private void Pool_Key(int PlayerID)
    {
        int PoolNo = 0;
        PoolNo = InputNo;

        switch (PlayerID)
        {
            default:
                mButton_Pool_1P[PoolNo] = mButton_Dat;
                for(int h = 0; h < SendPoolNUM; h++)
                {
                    // A single add of 32 is enough because h is at most 7 and PoolNo is at least
                    // 0.
                    int Hpool = PoolNo - h;
                    if(Hpool < 0)
                    {
                        Hpool = mButton_PoolNUM + Hpool;
                    }
                    SendButton[h] = mButton_Pool_1P[Hpool];
                }
                // Any PlayerID other than 1 to 3 takes this default path and uses player 1's pool.
                SendKeyF = GameCount + Delay;
                break;
            case 1:
                mButton_Pool_2P[PoolNo] = mButton_Dat;
                for (int h = 0; h < SendPoolNUM; h++)
                {
                    int Hpool = PoolNo - h;
                    if (Hpool < 0)
                    {
                        Hpool = mButton_PoolNUM + Hpool;
                    }
                    SendButton[h] = mButton_Pool_2P[Hpool];
                }
                SendKeyF = GameCount + Delay;
                break;
            case 2:
                mButton_Pool_3P[PoolNo] = mButton_Dat;
                for (int h = 0; h < SendPoolNUM; h++)
                {
                    int Hpool = PoolNo - h;
                    if (Hpool < 0)
                    {
                        Hpool = mButton_PoolNUM + Hpool;
                    }
                    SendButton[h] = mButton_Pool_3P[Hpool];
                }
                SendKeyF = GameCount + Delay;
                break;
            case 3:
                mButton_Pool_4P[PoolNo] = mButton_Dat;
                for (int h = 0; h < SendPoolNUM; h++)
                {
                    int Hpool = PoolNo - h;
                    if (Hpool < 0)
                    {
                        Hpool = mButton_PoolNUM + Hpool;
                    }
                    SendButton[h] = mButton_Pool_4P[Hpool];
                }
                SendKeyF = GameCount + Delay;
                break;
        }
    }

    /// <summary>
    /// Fills random values for the input slot. Players 2 to 4 not in the match get local random values. The local
    /// player's slot is then taken from SendRand at GameCount % 32, which is not the slot written
    /// just above.
    /// </summary>
    private void Pool_Pos(int PlayerNum)
    {
        // Joined counts of 1, 2 or 3 leave the higher player slots without a sender, so they get
        // local random values at the input slot.
        if (ActionSystem.GetJoinChrNum() <= 1) mRandValue_2P[InputNo] = UnityEngine.Random.value;
        if (ActionSystem.GetJoinChrNum() <= 2) mRandValue_3P[InputNo] = UnityEngine.Random.value;
        if (ActionSystem.GetJoinChrNum() <= 3) mRandValue_4P[InputNo] = UnityEngine.Random.value;

        SendRand[InputNo] = UnityEngine.Random.value;

        switch (PlayerNum)
        {
            case 0:
            default:
                // The team is chosen to match the player slot. Each member overwrites the same
                // SendPos entry, so the x position of the last member in the list is the one kept.
                List<CharacterCore> crcList1 = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList(ChrDefine.eTeam._ALFA);
                foreach (CharacterCore value in crcList1)
                {
                    SendPos[GameCount % mButton_PoolNUM] = value.transform.position.x;
                }
                mRandValue_1P[InputNo] = SendRand[GameCount % mButton_PoolNUM];
                break;
            case 1:
                List<CharacterCore> crcList2 = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList(ChrDefine.eTeam._BRAVO);
                foreach (CharacterCore value in crcList2)
                {
                    SendPos[GameCount % mButton_PoolNUM] = value.transform.position.x;
                }
                mRandValue_2P[InputNo] = SendRand[GameCount % mButton_PoolNUM];
                break;
            case 2:
                List<CharacterCore> crcList3 = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList(ChrDefine.eTeam._CHARLIE);
                foreach (CharacterCore value in crcList3)
                {
                    SendPos[GameCount % mButton_PoolNUM] = value.transform.position.x;
                }
                mRandValue_3P[InputNo] = SendRand[GameCount % mButton_PoolNUM];
                break;
            case 3:
                List<CharacterCore> crcList4 = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList(ChrDefine.eTeam._DELTA);
                foreach (CharacterCore value in crcList4)
                {
                    SendPos[GameCount % mButton_PoolNUM] = value.transform.position.x;
                }
                mRandValue_4P[InputNo] = SendRand[GameCount % mButton_PoolNUM];
                break;
        }
    }

    private void PushJumpButton(bool push)
    {
    }

    /// <summary>
    /// Stores the flag as given. It stays until changed again or cleared by initInputParam, and is
    /// packed into the button word on each local pass of UpdateMain; the other Push methods below
    /// work the same way.
    /// </summary>
    public void PushAttackAButton(bool push)
    {
        mNGUIInputParam.isAtkA = push;
    }

    public void PushAttackBButton(bool push)
    {
        mNGUIInputParam.isAtkB = push;
    }

    public void PushAttackCButton(bool push)
    {
        mNGUIInputParam.isAtkC = push;
    }

    public void PushAttackDButton(bool push)
    {
        mNGUIInputParam.isAtkD = push;
    }

    public void PushAttackEButton(bool push)
    {
        mNGUIInputParam.isAtkE = push;
    }

    public void PushAttackFButton(bool push)
    {
        mNGUIInputParam.isAtkF = push;
    }

    public void PushAttackGButton(bool push)
    {
        mNGUIInputParam.isAtkG = push;
    }

    public void PushAttackHButton(bool push)
    {
        mNGUIInputParam.isAtkH = push;
    }

    public void PushAttackIButton(bool push)
    {
        mNGUIInputParam.isAtkI = push;
    }

    /// <summary>
    /// Also called with false when a flick is recognised on release, which drops a held skill
    /// input.
    /// </summary>
    public void PushSkillButton(bool push)
    {
        mNGUIInputParam.isSkill = push;
    }

    public void PushDashButton(bool push)
    {
    }

    public void PushGuardButton(bool push)
    {
        mNGUIInputParam.isGuard = push;
    }

	public void PushChrChangeButton(bool push)
	{
		mNGUIInputParam.isChrChange = push;
	}
	
	public void PushRightButton(bool push)
	{
		mNGUIInputParam.isRight = push;
	}
	
	public void PushLeftButton(bool push)
	{
		mNGUIInputParam.isLeft = push;
	}

    /// <summary>
    /// While the move tracker is active, left and right are cleared so that a swipe does not also
    /// count as a held direction.
    /// </summary>
    public void SwipeInputModify()
    {
        if (mSwipeWork[0].mStart)
        {
            mNGUIInputParam.isRight = false;
            mNGUIInputParam.isLeft = false;
        }
    }

    /// <summary>
    /// True once the move touch has been held for at least mHoldFrame frames and IsTapChargeStart
    /// has already latched the charge.
    /// </summary>
    public bool IsTapHold()
    {
        if (mSwipeWork[0].mTouchFrame >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mHoldFrame && mbChargeStart)
        {
            return true;
        }
        return false;
    }

    public bool IsTapCharge()
    {
        return mbChargeStart;
    }

    /// <summary>
    /// One-shot check: returns true only on the call that sets mbChargeStart. The touch must be
    /// held longer than mSkillCircleStartFrame, have stayed within mHoldLimitDistance of its start,
    /// and never have moved. The latch is cleared only on release inside SwipeInputUpdate.
    /// </summary>
    public bool IsTapChargeStart()
    {
        if(!mbChargeStart)
        {
            if(mSwipeWork[0].mTouchFrame > App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSkillCircleStartFrame && 
               mSwipeWork[0].mDeltaPos.magnitude < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mHoldLimitDistance && 
               !mSwipeWork[0].mMove)
            {
                mbChargeStart = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A tap still counts as an attack only while its frame count is within mTapAttackLimitFrame
    /// and no charge has started.
    /// </summary>
    public bool IsTapAttackAble()
    {
        if( mSwipeWork[0].mTouchFrame <= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mTapAttackLimitFrame && 
            !IsTapCharge())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set by IsTapChargeStart and cleared on release of a tracked touch or the mouse.
    /// mbPullButtonState is allocated by Setup and indexed by pad number.
    /// </summary>
    public bool mbChargeStart = false;
    public bool[] mbPullButtonState;
    private bool mbTapCharge;

    /// <summary>
    /// The hold handlers only record which hold is active in mFlickButton; they change neither the
    /// button word nor the swipe state.
    /// </summary>
    private void HoldAttackAButton()
    {
        mFlickButton = ChrDefine.eFlickButton.FL_HOLD_A;
    }

    private void HoldAttackBButton()
    {
        mFlickButton = ChrDefine.eFlickButton.FL_HOLD_B;
    }

    private void HoldJumpButton()
    {
        mFlickButton = ChrDefine.eFlickButton.FL_HOLD_J;
    }

    private void HoldRightButton()
    {
    }

    private void HoldLeftButton()
    {
    }
    
    /// <summary>
    /// Clears every button flag. Passing false keeps a pending character change set through the
    /// reset.
    /// </summary>
    public void initInputParam(bool IsChrChange = true)
    {
        mNGUIInputParam.isLeft   = false;
        mNGUIInputParam.isRight  = false;
        mNGUIInputParam.isAtkA   = false;
        mNGUIInputParam.isAtkB   = false;
        mNGUIInputParam.isAtkC   = false;
        mNGUIInputParam.isAtkD   = false;
        mNGUIInputParam.isAtkE   = false;
        mNGUIInputParam.isAtkF   = false;
        mNGUIInputParam.isAtkG   = false;
        mNGUIInputParam.isAtkH   = false;
        mNGUIInputParam.isAtkI   = false;
        mNGUIInputParam.isAtkH   = false;
        mNGUIInputParam.isSkill  = false;
        mNGUIInputParam.isEscape = false;
        mNGUIInputParam.isBurst  = false;
        if (IsChrChange)
        {
            mNGUIInputParam.isChrChange = false;
        }
        mNGUIInputParam.isGuard  = false;
    }
    
    /// <summary>
    /// Empties only the four button pools. Received positions, lives and random values are kept, as
    /// is GameCount.
    /// </summary>
    public void initButtonPool()
    {
        for (int i = 0; i < mButton_PoolNUM ; i++)
        {
            mButton_Pool_1P[i] = mButton_Dummy;
            mButton_Pool_2P[i] = mButton_Dummy;
            mButton_Pool_3P[i] = mButton_Dummy;
            mButton_Pool_4P[i] = mButton_Dummy;
        }
    }

    /// <summary>
    /// Called at the top of each battle Update, so mSyncIsPause never stays set into the frame
    /// checks that follow. GetSyncPause can still return true there when Time.deltaTime is near
    /// zero.
    /// </summary>
    private void SyncCheck()
    {
        SetSyncPause(false);
    }

    /// <summary>
    /// Skips the local player by mPlayerNo and applies received positions to every other joined
    /// player's team.
    /// </summary>
    private void PosSyncCheck()
    {
        // 座標ズレチェック
        for (int i = 0; i < ActionSystem.GetJoinChrNum(); i++)
        {
            if (i == (CharacterSystem.mPlayerNo))
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    PosSync(RevPos1P, i);
                    break;
                case 1:
                    PosSync(RevPos2P, i);
                    break;
                case 2:
                    PosSync(RevPos3P, i);
                    break;
                case 3:
                    PosSync(RevPos4P, i);
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the value received for the next frame, (GameCount + 1) % 32. Exactly 0.0 is treated as
    /// an empty slot, so a real position of 0 is never applied. Once GameCount passes Delay + 1,
    /// the x coordinate of every team member not flagged ESCAPE, CLOSS or DEATH is set to that
    /// value, and y and z are kept.
    /// </summary>
    private void PosSync(float[] RevPos, int PlayerNum)
    {
        float pos_X = RevPos[(GameCount + 1) % mButton_PoolNUM];
        float null_fl = 0.0f;
        if (RevPos[(GameCount + 1) % mButton_PoolNUM] == null_fl)
        {
            return;
        }

        if (GameCount > Delay + 1)
        {
            List<CharacterCore> crcList = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList((ChrDefine.eTeam)(PlayerNum));
            // The team is taken by casting the player slot to eTeam, the same way SyncCheckPool
            // does.
            foreach (CharacterCore value in crcList)
            {
                //強制退却中以外.予兆中以外.死亡中以外.なら
                if ( !(Utility.tstFLAG(value.mChrF, (uint)ChrDefine.eChrFlag.ESCAPE)) &&
                     !(Utility.tstFLAG(value.mChrF, (uint)ChrDefine.eChrFlag.CLOSS)) &&
                     !(Utility.tstFLAG(value.mChrF, (uint)ChrDefine.eChrFlag.DEATH)) )
                {
                    value.transform.position = new Vector3(pos_X, value.transform.position.y, value.transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Nothing is compared until GameCount reaches Delay + 1, because earlier frames have no life
    /// logged on both sides.
    /// </summary>
    private void LifeSyncCheck()
    {
        if (GameCount < Delay + 1)
        {
            return;
        }

        // ライフのズレチェック
        for (int i = 0; i < ActionSystem.GetJoinChrNum(); i++)
        {
            if (i == (CharacterSystem.mPlayerNo))
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    LifeSync(LifeLog1P, RevLifeLog1P, i);
                    break;
                case 1:
                    LifeSync(LifeLog2P, RevLifeLog2P, i);
                    break;
                case 2:
                    LifeSync(LifeLog3P, RevLifeLog3P, i);
                    break;
                case 3:
                    LifeSync(LifeLog4P, RevLifeLog4P, i);
                    break;
            }
        }
    }

    /// <summary>
    /// Compares the life logged locally with the life reported remotely for the current frame's
    /// slot. If either is -1, the frame has not been filled on that side and nothing happens. A
    /// mismatch past the warm-up frames logs both values and sets LifeSyncwait and SyncDisconnect.
    /// </summary>
    private void LifeSync(int[] LifeLog, int[] RevLifeLog, int PlayerNum)
    {
        int no = 0;
        int local = LifeLog[(GameCount - no) % mButton_PoolNUM];
        int rev = RevLifeLog[(GameCount - no) % mButton_PoolNUM];
        int not_code = -1;
        int[] local10 = new int[10];
        int[] rev10 = new int[10];
        for (int i = 0; i < 10; i++)
        {
            if ((GameCount - no - i) < 0)
            {
                break;
            }

            local10[i] = LifeLog[(GameCount - no - i) % mButton_PoolNUM];
            rev10[i] = RevLifeLog[(GameCount - no - i) % mButton_PoolNUM];

        }

        // -1 is the empty marker written by Setup and PadDatainit.
        if (LifeLog[(GameCount - no) % mButton_PoolNUM] == not_code || RevLifeLog[(GameCount - no) % mButton_PoolNUM] == not_code)
        {
            return;
        }

        if (GameCount > Delay + 1 && rev != local)
        {
            Debug.Log("ライフズレ " + GameCount + ": " + (PlayerNum + 1) + "P local=" + local + " Rev=" + rev);

            LifeSyncwait = true;
            SyncDisconnect = true;
        }
    }

    /// <summary>
    /// Restages the last eight words of the given pool, ending at the current input slot, without
    /// writing a new word. The staged history therefore reflects pause-time input only as far as
    /// the pool already holds it.
    /// </summary>
    private void PauseSendPoolInput(ushort[] mButton_Pool)
    {
        for (int i = 0; i < SendPoolNUM; i++)
        {
            int sendbutton = InputNo - i;
            if (sendbutton < 0)
            {
                sendbutton = mButton_PoolNUM + sendbutton;
            }
            SendButton[i] = mButton_Pool[sendbutton];
        }
        SendKeyF = GameCount + Delay;
    }

    /// <summary>
    /// Logs the life of the given player's team at this frame's input slot. Every team member
    /// overwrites the same slot, so the last member's life is kept. With send true, the value is
    /// also staged in SendLife for the outgoing packet.
    /// </summary>
    private void SyncCheckPool(int PlayerNum, ref int[] LifeLog, bool send = true)
    {
        List<CharacterCore> crcList = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList((ChrDefine.eTeam)(PlayerNum % 4));
        foreach (CharacterCore value in crcList)
        {
            LifeLog[InputNo] = value.mStatus.Life;
            if (send)
            {
                SendLife[InputNo] = value.mStatus.Life;
            }
        }


    }

    /// <summary>
    /// The threshold is 90 counts after a life mismatch and 300 otherwise. DisconnectCount is never
    /// reset here, only in Start.
    /// </summary>
    private void DisconnectCheck()
    {
        DisconnectCount++;

        if (SyncDisconnect)
        {
            DisconnectFrame = 90;
        }
        else
        {
            DisconnectFrame = 300;
        }
        if (DisconnectFrame < DisconnectCount)
        {
        }
    }

    /// <summary>
    /// Static initializers run in textual order, so DelayBase is already 3 when Delay is
    /// initialised from it.
    /// </summary>
    static int DelayBase = 3;
    static int Delay = DelayBase;

    public static bool mSyncIsPause = false;


    /// <summary>
    /// Offset of the slot PadDatainit clears, relative to GameCount.
    /// </summary>
    private static int OldFrame = -5;

	/// <summary>
	/// Also reports a pause when Time.deltaTime is under 0.0001 s. In Unity a time scale of 0 makes
	/// Time.deltaTime 0, so a time scale set to 0 anywhere reads as a sync pause.
	/// </summary>
	public static bool GetSyncPause()
	{
        return (mSyncIsPause || Time.deltaTime < (1.0f / 10000.0f));
	}

	private float dispDist = 0;
	private float dispTime = 0;

    /// <summary>
    /// Acts only when the flag changes, so calling it with false every frame does not overwrite a
    /// time scale set elsewhere unless this class had itself paused.
    /// </summary>
    private void SetSyncPause(bool bPause)
    {
        if (mSyncIsPause != bPause)
        {
            mSyncIsPause = bPause;
            if (mSyncIsPause == true)
            {
                Time.timeScale = 0.0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    private void OnGUI()
    {
        return;

    }

    /// <summary>
    /// Builds the colon-separated string that receivePad reads. It holds eight button words,
    /// SendKeyF, the local player number, then eight positions, eight lives and eight random
    /// values, each newest first and each followed by a colon. That is 34 values, and splitting on
    /// ':' yields one extra empty token at the end.
    /// </summary>
    private void sendPad()
    {
        string dummy = string.Empty;
        for (int h = 0; h < SendPoolNUM; h++)
        {
            dummy = dummy + string.Empty + SendButton[h] + ":";
        }
        dummy = dummy + string.Empty + SendKeyF + ":";
        dummy = dummy + string.Empty + CharacterSystem.mPlayerNo + ":";

        for (int h = 0; h < SendPoolNUM; h++)
        {
            // Positions are taken at GameCount - h. Since SendKeyF is GameCount + Delay, the
            // receiver stores them at RevKeyF - Delay - h, which is the sender's own frame.
            int PosNo = GameCount - h;
            if (PosNo < 0)
            {
                PosNo = mButton_PoolNUM + PosNo;
            }
            PosNo %= mButton_PoolNUM;
            dummy = dummy + string.Empty + SendPos[PosNo] + ":";
        }
        for (int h = 0; h < SendPoolNUM; h++)
        {
            // Lives are taken at SendKeyF - h, the same input slots where SyncCheckPool stored
            // them.
            int PosNo = SendKeyF - h;
            if (PosNo < 0)
            {
                PosNo = mButton_PoolNUM + PosNo;
            }
            PosNo %= mButton_PoolNUM;
            dummy = dummy + string.Empty + SendLife[PosNo] + ":";
        }
        for (int h = 0; h < SendPoolNUM; h++)
        {
            int PosNo = GameCount - h;
            if (PosNo < 0)
            {
                PosNo = mButton_PoolNUM + PosNo;
            }
            PosNo %= mButton_PoolNUM;
            dummy = dummy + string.Empty + SendRand[PosNo] + ":";
        }
    }

    /// <summary>
    /// Parses a string in sendPad's layout into the buffers of the player number it carries. A
    /// parse error or missing token in the buttons, key frame, player number, positions or lives
    /// returns at once and keeps whatever the earlier sections already wrote. A failure in the
    /// random section only stops that section.
    /// </summary>
    public void receivePad(string data)
    {
        string[] tokens = data.Split(':');
        int no = 0;
        for (int h = 0; h < SendPoolNUM; h++)
        {
            try
            {
                RevButton[h] = (ushort)(int.Parse(tokens[no++]));
            }
            catch (Exception)
            {
                return;
            }
        }
        try
        {
            RevKeyF = int.Parse(tokens[no++]);
        }
        catch (Exception)
        {
            return;
        }
        int PlayerNum = 0;
        try
        {
            // Any player number other than 1 to 3, including 0, lands in the default case and
            // writes player 1's buffers.
            PlayerNum = int.Parse(tokens[no++]);
        }
        catch (Exception)
        {
            return;
        }

        float dmy_f = 0;
        for (int h = 0; h < SendPoolNUM; h++)
        {
            // Frames already behind the local GameCount, or before frame 0, are not stored, but
            // no++ still consumes the token so that later sections stay aligned. Example:
            // GameCount 20 and RevKeyF 24 with Delay 3 store frames 21 and 20, then skip 19 and
            // older.
            if ((RevKeyF - Delay - h) < 0 || (RevKeyF - Delay - h) < GameCount)
            {
                no++;
            }
            else
            {
                try
                {
                    dmy_f = float.Parse(tokens[no++]);
                }
                catch (Exception)
                {
                    return;
                }
                switch (PlayerNum)
                {
                    default:
                        RevPos1P[(RevKeyF - Delay - h) % mButton_PoolNUM] = dmy_f;
                        break;
                    case 1:
                        RevPos2P[(RevKeyF - Delay - h) % mButton_PoolNUM] = dmy_f;
                        break;
                    case 2:
                        RevPos3P[(RevKeyF - Delay - h) % mButton_PoolNUM] = dmy_f;
                        break;
                    case 3:
                        RevPos4P[(RevKeyF - Delay - h) % mButton_PoolNUM] = dmy_f;
                        break;
                }
            }
        }

        int life = 0;
        for (int h = 0; h < SendPoolNUM; h++)
        {
            // Same skip rule, but lives are keyed by RevKeyF - h itself, matching the slots
            // sendPad read them from.
            if ((RevKeyF - h) < 0 || (RevKeyF - h) < GameCount)
            {
                no++;
            }
            else
            {
                try
                {
                    life = int.Parse(tokens[no++]);
                }
                catch (Exception)
                {
                    return;
                }
                switch (PlayerNum)
                {
                    default:
                        // Only an empty slot (-1) takes the reported life, so the first packet
                        // that covers a frame wins and later copies cannot change it.
                        if (RevLifeLog1P[(RevKeyF - h) % mButton_PoolNUM] == -1)
                        {
                            RevLifeLog1P[(RevKeyF - h) % mButton_PoolNUM] = life;
                        }
                        break;
                    case 1:
                        if (RevLifeLog2P[(RevKeyF - h) % mButton_PoolNUM] == -1)
                        {
                            RevLifeLog2P[(RevKeyF - h) % mButton_PoolNUM] = life;
                        }
                        break;
                    case 2:
                        if (RevLifeLog3P[(RevKeyF - h) % mButton_PoolNUM] == -1)
                        {
                            RevLifeLog3P[(RevKeyF - h) % mButton_PoolNUM] = life;
                        }
                        break;
                    case 3:
                        if (RevLifeLog4P[(RevKeyF - h) % mButton_PoolNUM] == -1)
                        {
                            RevLifeLog4P[(RevKeyF - h) % mButton_PoolNUM] = life;
                        }
                        break;
                }
            }
        }

        // Buttons are merged only when the packet's newest frame is not behind the local frame.
        if (GameCount <= RevKeyF)
        {
            switch (PlayerNum)
            {
                default:
                    for (int h = 0; h < SendPoolNUM; h++)
                    {
                        // Example: GameCount 20 and RevKeyF 24 write frames 24 down to 20 into
                        // slots 24 to 20. At h = 5, frame 19 is behind, and the loop stops because
                        // every older entry is behind too.
                        int Poolval = (RevKeyF - h) % mButton_PoolNUM;
                        if (GameCount > (RevKeyF - h))
                        {

                            break;
                        }
                        if (Poolval < 0)
                        {
                            Poolval = mButton_PoolNUM + Poolval;
                        }
                        // A zero word never overwrites a slot, so a received no-button frame
                        // cannot clear a value already stored there.
                        if (RevButton[h] != 0)
                        {
                            mButton_Pool_1P[Poolval] = RevButton[h];
                        }
                    }
                    break;
                case 1:
                    for (int h = 0; h < SendPoolNUM; h++)
                    {
                        int Poolval = (RevKeyF - h) % mButton_PoolNUM;
                        if (GameCount > (RevKeyF - h))
                        {

                            break;
                        }
                        if (Poolval < 0)
                        {
                            Poolval = mButton_PoolNUM + Poolval;
                        }
                        if (RevButton[h] != 0)
                        {
                            mButton_Pool_2P[Poolval] = RevButton[h];
                        }
                    }
                    break;
                case 2:
                    for (int h = 0; h < SendPoolNUM; h++)
                    {
                        int Poolval = (RevKeyF - h) % mButton_PoolNUM;
                        if (GameCount > (RevKeyF - h))
                        {

                            break;
                        }
                        if (Poolval < 0)
                        {
                            Poolval = mButton_PoolNUM + Poolval;
                        }
                        if (RevButton[h] != 0)
                        {
                            mButton_Pool_3P[Poolval] = RevButton[h];
                        }
                    }
                    break;
                case 3:
                    for (int h = 0; h < SendPoolNUM; h++)
                    {
                        int Poolval = (RevKeyF - h) % mButton_PoolNUM;
                        if (GameCount > (RevKeyF - h))
                        {

                            break;
                        }
                        if (Poolval < 0)
                        {
                            Poolval = mButton_PoolNUM + Poolval;
                        }
                        if (RevButton[h] != 0)
                        {
                            mButton_Pool_4P[Poolval] = RevButton[h];
                        }
                    }
                    break;
            }
        }

        float dmy2_f = 0;
        for (int h = 0; h < SendPoolNUM; h++)
        {
            // Random values use RevKeyF - h and, like lives, fill only empty slots; here an empty
            // slot is 0.
            if ((RevKeyF - h) < 0 || (RevKeyF - h) < GameCount)
            {
                no++;
            }
            else
            {
                try
                {
                    dmy2_f = float.Parse(tokens[no++]);
                }
                catch (Exception)
                {
                    // Breaking here instead of returning changes nothing, because this is the last
                    // section of the packet.
                    break;
                }
                switch (PlayerNum)
                {
                    default:
                        // 空いていたらいれる.
                        if (mRandValue_1P[(RevKeyF - h) % mButton_PoolNUM] == 0)
                        {
                            mRandValue_1P[(RevKeyF - h) % mButton_PoolNUM] = dmy2_f;
                        }
                        break;
                    case 1:
                        // 空いていたらいれる.
                        if (mRandValue_2P[(RevKeyF - h) % mButton_PoolNUM] == 0)
                        {
                            mRandValue_2P[(RevKeyF - h) % mButton_PoolNUM] = dmy2_f;
                        }
                        break;
                    case 2:
                        // 空いていたらいれる.
                        if (mRandValue_3P[(RevKeyF - h) % mButton_PoolNUM] == 0)
                        {
                            mRandValue_3P[(RevKeyF - h) % mButton_PoolNUM] = dmy2_f;
                        }
                        break;
                    case 3:
                        // 空いていたらいれる.
                        if (mRandValue_4P[(RevKeyF - h) % mButton_PoolNUM] == 0)
                        {
                            mRandValue_4P[(RevKeyF - h) % mButton_PoolNUM] = dmy2_f;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Advances one swipe tracker by a frame. When idle, it tries to start on a touch whose UI hit
    /// belongs to an object whose parent is named checkStr, or, off mobile, on a mouse press
    /// outside any NGUI hit. When started, it follows that pointer and judges move, direction
    /// reversal, flick start and, on release, a flick. Afterwards the current position is written
    /// to mTapUIPos.
    /// </summary>
    private void SwipeInputUpdate(PadCore.eSwipeWorkType workType, string checkStr)
    {
        int wIdx = (int)workType;
        // Only TYPE_MOVE and TYPE_GUARD have entries in the two-element work arrays.
        if ( wIdx < 0 || wIdx >= (int)eSwipeWorkType.MAX )
        {
            return;
        }
        // An idle tracker is marked started first and reset again if nothing matches, so the start
        // check repeats on every frame until a press is found.
        if ( !mSwipeWork[wIdx].mStart )
        {
            mSwipeWork[wIdx].reset();
            mSwipeWork[wIdx].mStart = true;
            if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
            {
                mSwipeWork[wIdx].mCurrentTouchID = -1;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    // The inner break ends only this touch's raycast scan, so when several touches
                    // match, the last one in the touch list is tracked.
                    Touch wTouch = Input.GetTouch(i);
                    
                    // ここからハック---------------------------------------------------------------------------------------

                    if (App.LocalSystem<ActionSystem>.Instance != null)
                    {
                        if (App.LocalSystem<ActionSystem>.Instance.ActSysUI != null)
                        {
                            var pointerEventData = App.LocalSystem<ActionSystem>.Instance.ActSysUI.GetPointerEventData();

                            if (pointerEventData != null)
                            {
                                pointerEventData.position = wTouch.position;

                                mResult.Clear();
                                EventSystem.current.RaycastAll(pointerEventData, mResult);

                                for (int n = 0; n < mResult.Count; n++)
                                {
                                    // スワイプのスタートでPadを検出した場合には、まだ別のUIが重なってくるので、
                                    // そこで判定うち切りで次の行程に行かないように、ここで回避する.
                                    if (checkStr == "Pad")
                                    {
                                        // Because the break happens before the first result is
                                        // checked, a touch starts the Pad tracker only when the
                                        // raycast hits exactly one object.
                                        if (mResult.Count > 1)
                                        {
                                            break;
                                        }
                                    }

                                    GameObject rayObject = mResult[n].gameObject;
                                    GameObject item = rayObject.transform.parent.gameObject;

                                    // The name of the hit object's parent is compared, not the
                                    // name of the hit object.
                                    if (item.name.Equals(checkStr))
                                    {

                                        mSwipeWork[wIdx].mCurrentTouchID = wTouch.fingerId;
                                        mSwipeWork[wIdx].mStartPos = wTouch.position;
                                        mSwipeWork[wIdx].mNowPos = wTouch.position;

                                        mFlickWork[wIdx].mFlickStartPos = wTouch.position;

                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // ここまでハック---------------------------------------------------------------------------------------
                }
                // No touch matched, so the tracker goes idle again and mbTurn is cleared.
                if ( mSwipeWork[wIdx].mCurrentTouchID == -1 )
                {
                    mSwipeWork[wIdx].reset();
                    mFlickWork[wIdx].reset();
                    mbTurn = false;
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {

                    // The desktop path never checks checkStr, so one click outside NGUI UI starts
                    // both the move and the guard trackers.
                    if (!UICamera.Raycast(Input.mousePosition))
                    {
                        mSwipeWork[wIdx].mStartPos = Input.mousePosition;
                        mSwipeWork[wIdx].mNowPos = mSwipeWork[wIdx].mStartPos;

                        mFlickWork[wIdx].mFlickStartPos = Input.mousePosition;
                    }
                    else
                    {
                        mSwipeWork[wIdx].reset();
                        mFlickWork[wIdx].reset();
                        mbTurn = false;
                    }
                }
                else
                {
                    // With no fresh mouse press this frame, the tracker stays idle; a press is
                    // only accepted on the frame the button goes down.
                    mSwipeWork[wIdx].reset();
                    mFlickWork[wIdx].reset();
                    mbTurn = false;
                }
            }
        }
        else
        {
            if (mSwipeWork[wIdx].mMove == false)
            {
                // Counts held frames in fps units: at fps 60 and Time.deltaTime 1/60, each frame
                // adds 1. Counting stops once the drag has moved.
                mSwipeWork[wIdx].mTouchFrame += Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
            }
            // Flick timing runs only after the drag has reached mFlickStartDistance, which is when
            // mFlickFrame becomes 0.
            if ( mFlickWork[wIdx].mFlickFrame >= 0 )
            {
                mFlickWork[wIdx].mFlickFrame += Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
            }
            if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
            {
                if( mSwipeWork[wIdx].mCurrentTouchID >= 0 )
                {
                    bool stTouchEnd = false;


                    for (int i = 0; i < Input.touchCount; ++i)
                    {
                        Touch wTouch = Input.GetTouch(i);
                        // Only the finger recorded at start is followed; other touches are
                        // ignored.
                        if (mSwipeWork[wIdx].mCurrentTouchID == wTouch.fingerId)
                        {
                            mSwipeWork[wIdx].mOldPos = mSwipeWork[wIdx].mNowPos;
                            mSwipeWork[wIdx].mNowPos = wTouch.position;

                            // A zero offset keeps the previous non-zero mDeltaPos, so the last
                            // drag direction is not lost when the finger returns exactly to the
                            // start.
                            Vector2 subPos = mSwipeWork[wIdx].mNowPos - mSwipeWork[wIdx].mStartPos;
                            if (subPos != Vector2.zero)
                            {
                                mSwipeWork[wIdx].mDeltaPos = subPos;
                            }

                            subPos = mSwipeWork[wIdx].mNowPos - mFlickWork[wIdx].mFlickStartPos;
                            if (subPos != Vector2.zero)
                            {
                                mFlickWork[wIdx].mFlickDelta = subPos.magnitude;
                            }
							dispDist = mFlickWork[wIdx].mFlickDelta;
							dispTime = mFlickWork[wIdx].mFlickFrame;

                            // Ended and Canceled are both handled as a release.
                            bool isRelease = (wTouch.phase == TouchPhase.Canceled || wTouch.phase == TouchPhase.Ended);
                            if ( !isRelease )
                            {
                                if ( wTouch.phase == TouchPhase.Began || wTouch.phase == TouchPhase.Moved || wTouch.phase == TouchPhase.Stationary )
                                {
                                    // 移動判定
                                    if (mSwipeWork[wIdx].mDeltaPos.magnitude >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mTapLimitDistance)
                                    {
                                        // mMove latches until reset, and from then on mTouchFrame
                                        // stops growing.
                                        mSwipeWork[wIdx].mMove = true;
                                    }
                                    // 残像判定(移動後)
                                    if (mSwipeWork[wIdx].mMove)
                                    {
                                        // The history shifts one place toward index 0, and the
                                        // previous position goes into the last entry, so index 4
                                        // is the newest.
                                        for (int j = 1; j < mSwipeWork[wIdx].LogMax; ++j)
                                        {
                                            mSwipeWork[wIdx].mNowPosLog[j - 1] = mSwipeWork[wIdx].mNowPosLog[j];
                                        }
                                        mSwipeWork[wIdx].mNowPosLog[mSwipeWork[wIdx].LogMax - 1] = mSwipeWork[wIdx].mOldPos;

                                        // Entries are scanned from newest to oldest, and
                                        // Vector2.zero entries are skipped as empty.
                                        for (int j = mSwipeWork[wIdx].LogMax - 1; j >= 0; --j)
                                        {
                                            if (mSwipeWork[wIdx].mNowPosLog[j] == Vector2.zero)
                                            {
                                                continue;
                                            }

                                            // startToLog is log minus start. If the direction from
                                            // now to the log point matches the direction from
                                            // start to the log point, the finger went out to that
                                            // point and came back. Example: start (0,0), log
                                            // (100,0), now (60,0) gives both vectors an angle of
                                            // 0.
                                            Vector2 logToNow = mSwipeWork[wIdx].mNowPosLog[j] - mSwipeWork[wIdx].mNowPos;
                                            Vector2 startToLog = mSwipeWork[wIdx].mStartPos - mSwipeWork[wIdx].mNowPosLog[j]; startToLog *= -1;

                                            // 移動がほぼなければ残像判定しない.
                                            if (logToNow.magnitude <= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeLimit)
                                            {
                                                // Points within mSwipeLimit of the current position
                                                // are too close for their angle to be used.
                                                continue;
                                            }
                                            double atan2LN = Math.Atan2(logToNow.y, logToNow.x);
                                            double atan2SL = Math.Atan2(startToLog.y, startToLog.x);
                                            // The two angles must agree within half of
                                            // mAdjustSwipeRadian degrees on either side.
                                            if (atan2LN <= (atan2SL + App.LocalSystem<ActionSystem>.Instance.mAdjustSwipeRadian * 0.5f * Mathf.Deg2Rad) && atan2LN >= (atan2SL - App.LocalSystem<ActionSystem>.Instance.mAdjustSwipeRadian * 0.5f * Mathf.Deg2Rad))
                                            {
                                                // On a reversal, the log point becomes the turn
                                                // point, the turn window starts, and the start moves
                                                // to the midpoint between turn and now. In the
                                                // example above the start becomes (80,0). The
                                                // history is then emptied so the same turn is not
                                                // found again.
                                                mSwipeWork[wIdx].mReverberationPos = mSwipeWork[wIdx].mNowPosLog[j];
                                                mSwipeWork[wIdx].mReverberationFrame = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationFrame;
                                                mSwipeWork[wIdx].mStartPos = new Vector2((mSwipeWork[wIdx].mNowPosLog[j].x + mSwipeWork[wIdx].mNowPos.x) / 2, (mSwipeWork[wIdx].mNowPosLog[j].y + mSwipeWork[wIdx].mNowPos.y) / 2);

                                                for (int k = 0; k < mSwipeWork[wIdx].LogMax; ++k)
                                                {
                                                    mSwipeWork[wIdx].mNowPosLog[k] = Vector2.zero;
                                                }
                                            }
                                        }

                                        // The window counts down on every moved frame, and once it
                                        // reaches zero or below the start is no longer adjusted.
                                        mSwipeWork[wIdx].mReverberationFrame -= Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
                                        if (mSwipeWork[wIdx].mReverberationFrame > 0)
                                        {
                                            Vector2 startToNow = mSwipeWork[wIdx].mStartPos - mSwipeWork[wIdx].mNowPos;
                                            Vector2 reverbToNow = mSwipeWork[wIdx].mReverberationPos - mSwipeWork[wIdx].mNowPos;
                                            double atan2SN = Math.Atan2(startToNow.y, startToNow.x);
                                            double atan2RN = Math.Atan2(reverbToNow.y, reverbToNow.x);

                                            // While the finger keeps moving back toward the start
                                            // along the line from the turn point, within
                                            // mSwipeReverberationRadian degrees, the start keeps
                                            // following to the midpoint of turn and now. Any other
                                            // direction closes the window.
                                            if (atan2SN < (atan2RN + App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationRadian * Mathf.Deg2Rad) && atan2SN > (atan2RN - App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationRadian * Mathf.Deg2Rad))
                                            {
                                                mSwipeWork[wIdx].mStartPos = new Vector2((mSwipeWork[wIdx].mReverberationPos.x + mSwipeWork[wIdx].mNowPos.x) / 2, (mSwipeWork[wIdx].mReverberationPos.y + mSwipeWork[wIdx].mNowPos.y) / 2);
                                            }
                                            else
                                            {
                                                mSwipeWork[wIdx].mReverberationFrame = 0;
                                            }
                                        }
                                    }
                                    // フリック開始チェック.
                                    if (mSwipeWork[wIdx].mDeltaPos.magnitude >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickStartDistance)
                                    {
                                        // Flick timing starts once, on the first frame the drag
                                        // reaches mFlickStartDistance, and keeps counting from
                                        // there.
                                        if ( mFlickWork[wIdx].mFlickFrame < 0 )
                                        {
                                            mFlickWork[wIdx].mFlickFrame = 0;
                                        }
                                    }
                                }

								// Despite its name, stTouchEnd true means the tracked finger was
								// still found down this frame.
								stTouchEnd = true;
                            }
                            else
                            {
                                // A release counts as a flick only when timing had started, fewer
                                // than mFlickFrame frames have passed since then, and the finger
                                // ended at least mFlickDistance from where the flick was measured
                                // from. The flick direction is the last non-zero offset from the
                                // start.
                                if (mFlickWork[wIdx].mFlickFrame >= 0)
                                {
                                    if (mFlickWork[wIdx].mFlickFrame < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickFrame)
                                    {
                                        if (mFlickWork[wIdx].mFlickDelta >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickDistance)
                                        {
                                            mFlickWork[wIdx].mFlick = true;
                                            mFlickWork[wIdx].mFlickVec = mSwipeWork[wIdx].mDeltaPos;
                                            mFlickWork[wIdx].mFlickFrame = -1;
                                            PushSkillButton(false);
                                            // Uses the pad number to index the flags that Setup
                                            // allocated.
                                            mbPullButtonState[CharacterSystem.mPlayerPadNo] = false;
                                        }
                                    }
                                }

                                // スキル長押し開始判定終了.
                                mbChargeStart = false;

                                // Resetting the swipe work makes the tracker idle, so the next
                                // frame looks for a new press. The flick work keeps mFlick for
                                // whatever reads it.
                                mSwipeWork[wIdx].reset();
                            }
                            break;
                        }
                    }

					// The tracked finger is gone without a release phase. The id is dropped here,
					// and on the next frame the started-but-untracked tracker is reset.
					if( !stTouchEnd )
					{
	                    mSwipeWork[wIdx].mCurrentTouchID = -1;
					}
				}
				else
                {
                    // Started with no finger id, which is reached one frame after the finger
                    // vanished.
                    mSwipeWork[wIdx].reset();
                }
            }
            else
            {
                // The desktop path follows the mouse each frame with the same offset and
                // flick-distance updates as the touch path.
                mSwipeWork[wIdx].mOldPos = mSwipeWork[wIdx].mNowPos;
                mSwipeWork[wIdx].mNowPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 subPos = mSwipeWork[wIdx].mNowPos - mSwipeWork[wIdx].mStartPos;

                if (subPos != Vector2.zero)
                {
                    mSwipeWork[wIdx].mDeltaPos = subPos;
                }

                subPos = mSwipeWork[wIdx].mNowPos - mFlickWork[wIdx].mFlickStartPos;
                if (subPos != Vector2.zero)
                {
                    mFlickWork[wIdx].mFlickDelta = subPos.magnitude;
                }
				dispDist = mFlickWork[wIdx].mFlickDelta;
				dispTime = mFlickWork[wIdx].mFlickFrame;
				// On release this returns early, so mTapUIPos is not updated on that frame.
				if (Input.GetMouseButtonUp(0) )
                {
                    if (mFlickWork[wIdx].mFlickFrame >= 0)
                    {
                        if (mFlickWork[wIdx].mFlickFrame < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickFrame)
                        {
                            if (mFlickWork[wIdx].mFlickDelta >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickDistance)
                            {
                                mFlickWork[wIdx].mFlick = true;
                                mFlickWork[wIdx].mFlickVec = mSwipeWork[wIdx].mDeltaPos;
                                mFlickWork[wIdx].mFlickFrame = -1;
                                PushSkillButton(false);
                                mbPullButtonState[CharacterSystem.mPlayerPadNo] = false;
                            }
                        }
                    }
                    // スキル長押し開始判定終了.
                    mbChargeStart = false;

                    // After the reset the tracker is idle and starts again on the next mouse
                    // press.
                    mSwipeWork[wIdx].reset();
                    return;
                }
                // 移動判定
                if (mSwipeWork[wIdx].mDeltaPos.magnitude >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mTapLimitDistance)
                {
                    // From here the desktop path applies the same move latch, reversal check, turn
                    // window and flick start as the touch path.
                    mSwipeWork[wIdx].mMove = true;
                }
                // 残像判定(移動後)
                if (mSwipeWork[wIdx].mMove)
                {
                    for (int i = 1; i < mSwipeWork[wIdx].LogMax; ++i)
                    {
                        mSwipeWork[wIdx].mNowPosLog[i - 1] = mSwipeWork[wIdx].mNowPosLog[i];
                    }
                    mSwipeWork[wIdx].mNowPosLog[mSwipeWork[wIdx].LogMax - 1] = mSwipeWork[wIdx].mOldPos;

                    // Same newest-to-oldest reversal scan as on touch, skipping empty entries and
                    // points within mSwipeLimit of now.
                    for (int i = mSwipeWork[wIdx].LogMax - 1; i >= 0; --i)
                    {
                        if (mSwipeWork[wIdx].mNowPosLog[i] == Vector2.zero)
                        {
                            continue;
                        }

                        Vector2 logToNow = mSwipeWork[wIdx].mNowPosLog[i] - mSwipeWork[wIdx].mNowPos;
                        Vector2 startToLog = mSwipeWork[wIdx].mStartPos - mSwipeWork[wIdx].mNowPosLog[i]; startToLog *= -1;

                        if (logToNow.magnitude <= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeLimit)
                        {
                            continue;
                        }
                        double atan2LN = Math.Atan2(logToNow.y, logToNow.x);
                        double atan2SL = Math.Atan2(startToLog.y, startToLog.x);
                        // The window is half of mAdjustSwipeRadian degrees on each side, as on
                        // touch.
                        if (atan2LN <= (atan2SL + App.LocalSystem<ActionSystem>.Instance.mAdjustSwipeRadian * 0.5f * Mathf.Deg2Rad) && atan2LN >= (atan2SL - App.LocalSystem<ActionSystem>.Instance.mAdjustSwipeRadian * 0.5 * Mathf.Deg2Rad))
                        {
                            mSwipeWork[wIdx].mReverberationPos = mSwipeWork[wIdx].mNowPosLog[i];
                            mSwipeWork[wIdx].mReverberationFrame = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationFrame;
                            mSwipeWork[wIdx].mStartPos = new Vector2((mSwipeWork[wIdx].mNowPosLog[i].x + mSwipeWork[wIdx].mNowPos.x) / 2, (mSwipeWork[wIdx].mNowPosLog[i].y + mSwipeWork[wIdx].mNowPos.y) / 2);

                            for (int k = 0; k < mSwipeWork[wIdx].LogMax; ++k)
                            {
                                mSwipeWork[wIdx].mNowPosLog[k] = Vector2.zero;
                            }
                        }
                    }

                    // Same turn-window countdown and start-following rule as on touch.
                    mSwipeWork[wIdx].mReverberationFrame -= Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
                    if (mSwipeWork[wIdx].mReverberationFrame > 0)
                    {
                        Vector2 startToNow = mSwipeWork[wIdx].mStartPos - mSwipeWork[wIdx].mNowPos;
                        Vector2 reverbToNow = mSwipeWork[wIdx].mReverberationPos - mSwipeWork[wIdx].mNowPos;
                        double atan2SN = Math.Atan2(startToNow.y, startToNow.x);
                        double atan2RN = Math.Atan2(reverbToNow.y, reverbToNow.x);

                        if (atan2SN < (atan2RN + App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationRadian * Mathf.Deg2Rad) && atan2SN > (atan2RN - App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSwipeReverberationRadian * Mathf.Deg2Rad))
                        {
                            mSwipeWork[wIdx].mStartPos = new Vector2((mSwipeWork[wIdx].mReverberationPos.x + mSwipeWork[wIdx].mNowPos.x) / 2, (mSwipeWork[wIdx].mReverberationPos.y + mSwipeWork[wIdx].mNowPos.y) / 2);
                        }
                        else
                        {
                            mSwipeWork[wIdx].mReverberationFrame = 0;
                        }
                    }
                }
                // フリック開始チェック.
                if (mSwipeWork[wIdx].mDeltaPos.magnitude >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mFlickStartDistance)
                {
                    // mFlickFrame is set to 0 only while it is still negative, so a running count
                    // is never restarted.
                    if (mFlickWork[wIdx].mFlickFrame < 0)
                    {
                        mFlickWork[wIdx].mFlickFrame = 0;
                    }
                }
            }
        }

        // Moves the origin to the screen centre and scales by screenSizeAdjust. On a 1920x1080
        // screen, a pointer at (960,540) gives (0,0), and (1060,540) gives 100 times the scale on
        // x. An idle tracker has a zero position, so it yields minus half the screen size, scaled.
        Vector3 wLocPos = new Vector3(mSwipeWork[wIdx].mNowPos.x, mSwipeWork[wIdx].mNowPos.y, 0);

        // Screen.width and Screen.height are ints, so the halves use integer division before being
        // subtracted.
        wLocPos.x -= Screen.width / 2;
        wLocPos.y -= Screen.height / 2;
        wLocPos.z = 0;
        wLocPos *= App.LocalSystem<AppSystem>.Instance.screenSizeAdjust;

        mTapUIPos = wLocPos;

        return;
    }

    /// <summary>
    /// True while the character at the local player number has the SKILLPLAY animation flag set.
    /// </summary>
    public bool IsChrSkillPlayNow()
    {
        return Utility.tstFLAG(App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo].mAnmF, (UInt32)ChrDefine.eAnmFlag.SKILLPLAY);
    }
    public GUIStyle textLeft;
}
