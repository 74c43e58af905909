/*
 * Holds one pending message per owner character and applies it later. request or requestAdvG
 * stores flag bits, a character id, and either an animation number or Advancing-guard movement
 * values. exec then runs only if the slot is enabled, has an owner from setChr and holds nonzero
 * flags. It picks a target through the owner according to the stored type, checks the flags
 * against owner and target state, and copies the movement values onto the target when ADVGUARD is
 * set. The flags and id are cleared after each run.
 */
using UnityEngine;

//--------------------------------------------------------------------
// メッセージ
//  反撃アクション及び子（連携）アクションを行う際の伝達用クラス
//--------------------------------------------------------------------
public class ChrMessage {

    /// <summary>
    /// Bit masks for mMsgF. request replaces the whole word, requestAdvG ORs into it, and isReq
    /// treats any nonzero value as a pending request.
    /// </summary>
    public struct MSGF
    {
        public const uint ANMNO             = 0x00000001;   // ｱﾆﾒｰｼｮﾝ番号の変更
        public const uint ASSISTANM         = 0x00000002;   // 子ｱｸｼｮﾝの実行
        public const uint ASSISTON          = 0x00000004;   // 子ｱｸｼｮﾝの実行
        //
        public const uint ADVGUARD          = 0x00000008;   // Advancing ｶﾞｰﾄﾞ(移動追加)
        public const uint FLG_04            = 0x00000010;
        public const uint CHKDMG            = 0x00000020;   // ﾀﾞﾒｰｼﾞ状態に変更ﾁｪｯｸ
        public const uint CHKEXATK          = 0x00000040;
        public const uint FLG_07            = 0x00000080;
        public const uint CHKDMG2           = 0x00000100;   // ﾀﾞﾒｰｼﾞ状態に変更ﾁｪｯｸ2
        public const uint CHKDMG_CURRENT    = 0x00000200;
        public const uint FLG_10            = 0x00000400;
    }

    /// <summary>
    /// Stored as an int in mType through setChr. setupTargetChr resolves only TARGET (4) and DMG
    /// (6) to a character; every other value leaves the target null, so execCore stops.
    /// </summary>
    public enum eTYPE
    {
        UNKNOWN = 0,
        //
        MEMBER,
        PARENT,
        CHILD,
        TARGET,
        THROW,
        DMG,
    };
    
    //--------------------------------------------------------------------

    private CharacterCore mChr = null;
    // ------
    private bool mbDisable = false;
    // ------
    // メッセージ
    private uint mMsgF = 0;
    // 対象のキャラ
    private uint mChrId = 0;
    // 手動移動
    private float mAdvGSpd = 0;
    private float mAdvGAcl = 0;
    private float mAdvGDir = 0;

    // ----

    // 子ｷｬﾗ用
    private int mType   = -1;

    // ｱﾆﾒｰｼｮﾝ番号を変更 (-1で無効)
    private int mAnmNo  = (int)-1; // 子ｷｬﾗ用
    
    //--------------------------------------------------------------------
    // 初期化
    public ChrMessage()
    {
        reset();
    }
    /// <summary>
    /// Clears only the flags, id and animation number. The owner, type, disable state and
    /// Advancing-guard values keep their current values.
    /// </summary>
    public void reset()
    {
        mMsgF = 0;
        mChrId = 0;
        mAnmNo = 0;
    }

    //--------------------------------------------------------------------
    // 実行
    public void exec()
    {
        if (isDisable())
        {
            return;
        }
        if (mChr == null)
        {
            return;
        }
        if (isReq() == false)
        {
            return;
        }
        execCore();
        // Clearing here makes each request one-shot: a request that fails a check inside execCore
        // is still dropped. The earlier returns, when disabled, without an owner or with no flags,
        // leave a stored request in place.
        mMsgF = 0;
        mChrId = 0;
    }
    public void execCore()
    {
        // Starts null, so a type that selects no character reaches the null check below.
        CharacterCore chrT = null;

        setupTargetChr(ref chrT);

        if (chrT == null)
        {
            return;
        }
        if (chrT.isDead(false))
        {
            return;
        }
        if (checkEnableMessage(chrT) == false)
        {
            return;
        }
        execAdvGuard(ref chrT);     // 手動攻撃受け専用の移動処理
    }
    //--------------------------------------------------------------------
    // 状態チェック
    public bool checkEnableMessage(CharacterCore ChrT)
    {
        // CHKDMG_CURRENT inspects the owner mChr rather than the target, and it runs before ChrT
        // is checked for null.
        if (Utility.tstFLAG(mMsgF, MSGF.CHKDMG_CURRENT) == true)
        {
            if (Utility.tstFLAG(mChr.mAnmF, 0x00020000u) == true
                ||
                Utility.tstFLAG(mChr.mPrgF, 0x00000380u) == true
            )
            {
                return false;
            }
            if (Utility.tstFLAG(mChr.mAnmF, 0x00004000u)
                &&
                mChr.mStiffGuard > 0.0001f
            )
            {
                return false;
            }
        }
        if (ChrT == null)
        {
            return false;
        }
        // CHKDMG and CHKDMG2 test the same target masks in opposite senses. CHKDMG rejects when
        // either mask matches, and CHKDMG2 rejects when neither matches, so with both bits set no
        // target passes.
        if (Utility.tstFLAG(mMsgF, MSGF.CHKDMG))
        {
            if (Utility.tstFLAG(ChrT.mAnmF, 0x00020000u))
            {
                return false;
            }
            if (Utility.tstFLAG(ChrT.mPrgF, 0x00000180u))
            {
                return false;
            }
        }
        if (Utility.tstFLAG(mMsgF, MSGF.CHKDMG2))
        {
            if (Utility.tstFLAG(ChrT.mAnmF, 0x00020000u) == false
                &&
                Utility.tstFLAG(ChrT.mPrgF, 0x00000180u) == false
            )
            {
                return false;
            }
        }
        // With CHKEXATK set, the target's mAnmF must contain this bit.
        if (Utility.tstFLAG(mMsgF, MSGF.CHKEXATK)
            &&
            Utility.tstFLAG(ChrT.mAnmF, 0x00002000u) == false
        )
        {
            return false;
        }
        return true;
    }
    //--------------------------------------------------------------------
    // ﾒｯｾｰｼﾞ対象ｷｬﾗｸﾀの選別
    public void setupTargetChr(ref CharacterCore ChrT)
    {
        // mType is cast to eTYPE. For example, mType 4 selects mChr.mTargetChrCore, mType 6
        // selects mChr.DmgChr, and 2 leaves ChrT untouched.
        switch ((eTYPE)mType)
        {
            case eTYPE.PARENT:
                break;
            case eTYPE.CHILD:
                break;
            case eTYPE.TARGET:
                ChrT = mChr.mTargetChrCore;
                break;
            case eTYPE.THROW:
                break;
            case eTYPE.DMG:
                ChrT = mChr.DmgChr;
                break;
            default:
                break;
        }
    }
    //--------------------------------------------------------------------
    // 手動攻撃受け専用の移動処理
    public void execAdvGuard(ref CharacterCore ChrT)
    {
        if (ChrT == null)
        {
            return;
        }
        if (Utility.tstFLAG(mMsgF, MSGF.ADVGUARD) == false)
        {
            return;
        }
        // Any one of the three target flag tests below vetoes the move. Otherwise the stored
        // speed, acceleration and direction overwrite the target's mISpd, mIAcl and mIDir.
        bool f = true;

        if (Utility.tstFLAG(ChrT.mNo2F, 0x00000100u))
        {
            f = false;
        }
        if (Utility.tstFLAG(ChrT.mAbility.getAb2F(), 0x00000004u))
        {
            f = false;
        }
        if (Utility.tstFLAG(ChrT.mDmgF, 0x00100000u))
        {
            f = false;
        }
        if(f == true)
        {
            ChrT.mISpd = mAdvGSpd;
            ChrT.mIAcl = mAdvGAcl;
            ChrT.mIDir = mAdvGDir;
        }
    }
    //--------------------------------------------------------------------
    // 子キャラ用リクエスト発行
    public void request(uint MsgF, uint ChrId, int AnmNo)
    {
        if (isDisable())
        {
            return;
        }
        // Assigns the whole flag word, so bits left by an earlier requestAdvG are lost unless MsgF
        // repeats them.
        mMsgF = MsgF;
        mChrId = ChrId;
        mAnmNo = AnmNo;
    }
    //--------------------------------------------------------------------
    // AdavenceGuard用リクエスト発行
    public void requestAdvG(uint MsgF, uint ChrId, float Speed, float Accel, float Dir)
    {
        if (isDisable())
        {
            return;
        }
        // ORs so that flags from an earlier request survive. The id and the movement values are
        // replaced by this latest call.
        Utility.orFLAG(ref mMsgF, MsgF);
        mChrId = ChrId;
        mAdvGSpd = Speed;
        mAdvGAcl = Accel;
        mAdvGDir = Dir;
    }
    // --------------------------------------------------------------------
    public bool isReq()
    {
        return (mMsgF != 0) ? true : false;
    }
    public CharacterCore getChr()
    {
        return mChr;
    }
    /// <summary>
    /// type should be an eTYPE value cast to int. Until this is called, mChr is null and exec
    /// returns without doing anything.
    /// </summary>
    public void setChr(CharacterCore Chr, int type)
    {
        mChr = Chr;
        mType = type;
    }
    public bool isDisable()
    {
        return mbDisable;
    }
    /// <summary>
    /// While disabled, both request methods and exec return unchanged, so new requests are
    /// discarded. A request stored before disabling waits until the slot is enabled again.
    /// </summary>
    public void setDisable(bool b0)
    {
        mbDisable = b0;
    }
    // --------------------------------------------------------------------
    private int getType()
    {
        return mType;
    }
    // --------------------------------------------------------------------
    private uint getMsgF()
    {
        return mMsgF;
    }
    private void setMsgF(uint i0)
    {
        mMsgF = i0;
    }
    private void orMsgF(uint i0)
    {
        Utility.orFLAG(ref mMsgF, i0);
    }
    private void clrMsgF(uint i0)
    {
        Utility.clrFLAG(ref mMsgF, i0);
    }
    // --------------------------------------------------------------------
    private uint getChrId()
    {
        return mChrId;
    }
    /// <summary>
    /// ORs rather than assigns, so successive calls accumulate bits in the id.
    /// </summary>
    private void orChrId(uint i0)
    {
        Utility.orFLAG(ref mChrId, i0);
    }
    // --------------------------------------------------------------------
    private int getAnmNo()
    {
        return mAnmNo;
    }
    private void setAnmNo(int i0)
    {
        mAnmNo = i0;
    }
}
