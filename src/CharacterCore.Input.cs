/*
 * Samples and processes one character's input each frame, and also spawns effects, toggles the
 * kenki release state, checks burst eligibility, drives the automatic chain cancel and wraps
 * network send and receive. InputUpdate moves last frame's button word into mButton_Old and
 * rebuilds the current word from the touch pad, the CPU or a remote source. It can push that word
 * through a delay queue, then InputDataUpdate derives trigger and release edges and per-button
 * hold timers. InputLever fills the lever fields of mInput, and InputEscape, InputGuard,
 * InputBurst, TurnUpdate and isSwipeWorkInput read those fields, so InputLever has to run first in
 * a frame. The effect, kenki and network helpers share the EffectSystem, ActionSystem and mNet
 * singletons rather than state kept in this file.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CharacterCore : MonoBehaviour
{
    private void reqAnm(uint modeFlag, AnimBase.eANIMNO anmNo)
    {
        // The bits of modeFlag picked out by mask 2105350u are ORed into mChrF before the other
        // tests, so they stay set even when no animation number is recorded.
        Utility.orFLAG(ref mChrF, Utility.tstFLAG2(modeFlag, 2105350u));

        // anmNo is stored as the pending request only when modeFlag has neither bit 2097152 nor
        // bit 4; otherwise any earlier pending request is left untouched.
        if(!Utility.tstFLAG(modeFlag, 2097152u)){
            if(Utility.tstFLAG(modeFlag, 4u) == false){
                mAnmNoReq = anmNo;
            }
        }
        // Bit 2 of modeFlag clears bit 1 of mChrF, and this runs after the OR above.
        if(Utility.tstFLAG(modeFlag, 2u)){
            Utility.clrFLAG(ref mChrF, 1u);
        }
    }

    /**
     * 効果音を再生する(やられ時のダウン)
     */
    public void PlaySE_Down(){

        //とりあえずグループ化しているが、タイプ別に分けても良いので、型で処理を分けていても良い
        int chkType = this.mType;
        {
            //ダウン音の再生
            App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Down");
        }
    }

    /**
     * 効果音を再生する
     * やられ時のダウンのバウンド音
     */
    public void PlaySE_DownBound()
    {
        int chkType = this.mType;
        {
            // The sound is looked up by this key string, and every character type plays the same
            // key here.
            App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Bound");
        }
    }

    /**
     * 効果音を再生する
     * やられ時の気絶
     */
    public void PlaySE_DownKnockout()
    {
        int chkType = this.mType;
        {
        }
    }

    /**
     * 効果音を再生する
     * やられ時の壁バウンド音
     */
    public void PlaySE_WallBound()
    {
        int chkType = this.mType;
        {
        }
    }

    public bool isADVGUARD()
    {
        if(mCurrentAnim == null) return false;
        else return false;

    }

    /// <summary>
    /// めっせージのアップデート
    /// </summary>
    public void updateChrMessage()
    {
        // mMsgDmg may be absent, and then nothing happens; when it is present, exec runs once for
        // each call.
        if(mMsgDmg != null){
            mMsgDmg.exec();
        }
    }

    /// <summary>
    ///  キャラクターの方向をラジアンで計算
    /// </summary>
    /// <param name="dirOffset">計算加算したい角度</param>
    /// <returns>キャラクターの方向＋加算したい角度(ラジアン)</returns>
    public float calcDirRad(float dirOffset)
    {
        // localEulerAngles.y is in degrees relative to the parent. For y = 90 and an offset of 45
        // the result is 1.5708 + 0.7854 = 2.356 rad. The sum is not wrapped, so y = 350 with an
        // offset of 30 gives about 6.63 rad.
        float chrDir = transform.localEulerAngles.y;
        float chrRad = chrDir * Mathf.Deg2Rad;
        float dirRad = dirOffset * Mathf.Deg2Rad;

        float ret = chrRad + dirRad;

        return ret;
    }

    /// <summary>
    /// 移動の設定をリクエストする
    /// </summary>
    /// <param name="speed">速度</param>
    /// <param name="accel">加速度</param>
    /// <param name="dirRad">方向(ラジアン)</param>
    public void reqMoveTargetAdvGuard(float speed, float accel, float dirRad)
    {
        // With no message handler the request is dropped without any error. When a handler exists,
        // speed, accel and dirRad go to it with the fixed codes 8u and 0u.
        if(mMsgDmg == null) return;
        mMsgDmg.requestAdvG(8u, 0u, speed, accel, dirRad);
    }

    /// <summary>
    /// 移動の設定をする
    /// 直接移動設定バージョン
    /// </summary>
    /// <param name="speed">速度</param>
    /// <param name="accel">加速度</param>
    /// <param name="dirRad">方向(ラジアン)</param>
    public void setMoveAdvGuard(float speed, float accel, float dirRad)
    {
        // Unlike reqMoveTargetAdvGuard, this writes the movement fields directly and does not go
        // through mMsgDmg.
        mISpd = speed;
        mIAcl = accel;
        mIDir = dirRad;
    }

    public bool checkKengekiStatus()
    {
        bool ret = true;


        return ret;
    }

    /// <summary>
    /// 剣気解放中かどうかを取得
    /// </summary>
    /// <returns></returns>
    public bool tstKenkiRelease()
    {
        // Release is tracked as bit 524288 of the word returned by mAbility.getAblF().
        // startKenkiRelease sets this bit on the KENKI ability entry and endKenkiRelease clears it
        // there.
        if (Utility.tstFLAG(mAbility.getAblF(), 524288u) != false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 剣気解放開始
    /// </summary>
    /// <param name="resetCoolTime">剣気解放に移行するときに、キャラクターごとのクールタイムをリセットするかどうか。</param>
    public void startKenkiRelease(bool resetCoolTime = true)
    {
        // The release bit is set before the effect is requested, so tstKenkiRelease already
        // reports true while the effect is being set up.
        ChrAbility.Prim abl = mAbility.get(ChrAbility.eType.KENKI);
        abl.orAblF(524288u);

        CmnAnimDirects.Substance cmnAnimDirect = null;
        // The shared effect definition is looked up by the name of this character's kenki effect.
        // If the system or the definition is missing, the character's own mEftKenki parameter is
        // used instead.
        if (App.LocalSystem<EffectSystem>.Instance != null)
        {
            cmnAnimDirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftKenki.Name);
        }

        if (cmnAnimDirect != null)
        {
            requestEftFromParam(cmnAnimDirect.mEftKenki);
        }
        else
        {
            requestEftFromParam(mCmnAnimDirects.mEftKenki);
        }

        // With the default true, all of this character's cool timers are destroyed and both teams'
        // character change times are zeroed, so chain control sees the reset at once.
        if (resetCoolTime == true)
        {
            mStatus.destroyCoolTimer();

            // クールタイム初期化されるのに合わせて復帰時間も反映する(chian制御反映のため)
            App.LocalSystem<ActionSystem>.Instance.mTeam1PCharacterChangeTime = 0.0f;
            App.LocalSystem<ActionSystem>.Instance.mTeam2PCharacterChangeTime = 0.0f;
        }
    }

    /// <summary>
    /// 剣気解放の終了処理
    /// </summary>
    public void endKenkiRelease()
    {
        // The kenki skill points are reset before the release bit is cleared. Calling this without
        // a matching start only clears a bit that is already clear.
        mStatus.resetSkillPointKenki();
        {
            ChrAbility.Prim abl = mAbility.get(ChrAbility.eType.KENKI);
            abl.clrAblF(524288u);
        }
    }



    /**
     * エフェクト再生  パラメータから設定する
     * @param effectParam パラメータ
     * @return 生成したゲームオブジェクト。生成していなければnull
     */
    public GameObject requestEftFromParam(ChrParam.EffectParam effectParam)
    {
        // A null parameter creates nothing and returns null.
        if (effectParam == null)
        {
            return null;
        }

        // ret keeps the GameObject of the last effect that was created. With several requests, the
        // earlier ones are still spawned but only the last non-null one is returned, and an empty
        // RequestList returns null.
        GameObject ret = null;
        ChrParam.EffectParam.EffectRequest request = null;
        for (int i = 0; i < effectParam.RequestList.Count; ++i)
        {
            request = effectParam.RequestList[i];
            EftController eftObj = null;

            // One-shot requests are skipped when Finished is set, Frame is negative or EftPath is
            // empty. Regularly generated requests in the else branch skip none of these checks.
            if (!request.RegularlyGenerate)
            {
                // 条件を満たしていないので生成しない。
                if (request.Finished)
                {
                    //生成済み
                    continue;
                }
                else if (request.Frame < 0)
                {
                    // 設定が異常
                    continue;
                }
                else if (request.EftPath == string.Empty)
                {
                    // エフェクトパスがない
                    continue;
                }
                // エフェクトを生成する
                //エフェクトパスの補完
                Transform positionBasis = null;
                // Each basis (position, rotation, scale) is resolved the same way. A standard
                // joint is found by its JointTbl path under this transform, while J_NULL means the
                // PeculiarJoint is looked up through EffectSystem. A path that is not found leaves
                // the basis null.
                if (request.PositionSetUp.BasisJoint)
                {
                    if (request.PositionSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        positionBasis = transform.Find(ChrDefine.JointTbl(request.PositionSetUp.Joint).jpath);
                    }
                    else
                    {
                        positionBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.PositionSetUp.PeculiarJoint);
                    }
                }

                Transform rotBasis = null;
                if (request.RotationSetUp.BasisJoint)
                {
                    if (request.RotationSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        rotBasis = transform.Find(ChrDefine.JointTbl(request.RotationSetUp.Joint).jpath);
                    }
                    else
                    {
                        rotBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.RotationSetUp.PeculiarJoint);
                    }
                }

                Transform scaleBasis = null;
                if (request.ScaleSetUp.BasisJoint)
                {
                    if (request.ScaleSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        scaleBasis = transform.Find(ChrDefine.JointTbl(request.ScaleSetUp.Joint).jpath);
                    }
                    else
                    {
                        scaleBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.ScaleSetUp.PeculiarJoint);
                    }
                }

                // The three basis transforms and their Follow flags decide what the new effect is
                // attached to and tracks.
                eftObj = App.LocalSystem<EffectSystem>.Instance.CreateNewEffectBase(
                request.EftPath, positionBasis, rotBasis, scaleBasis, request.PositionSetUp.Follow, request.RotationSetUp.Follow,
                request.ScaleSetUp.Follow, request.exEffect, request);                                 //エフェクト生成

                // The effect snaps to mFloorY only when the request asks for it and the character
                // currently stands on a floor type other than NONE.
                if(request.bPostionFloor && mCurrentFloor != ChrDefine.eFLOORTYPE.NONE)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetFloorHeight(eftObj, true, mFloorY);
                }

                // The position offset is measured from the joint only when BasisJoint is set;
                // otherwise null is passed as the reference.
                App.LocalSystem<EffectSystem>.Instance.SetNewPosOffset(eftObj, request.PositionSetUp.Offset, request.PositionSetUp.BasisJoint ? positionBasis : null);
                App.LocalSystem<EffectSystem>.Instance.SetNewRotOffset(eftObj, request.RotationSetUp.Offset);
                App.LocalSystem<EffectSystem>.Instance.SetNewSclOffset(eftObj, request.ScaleSetUp.Offset);
                // Unless NoChangeAnm is set, the effect is tied to this character's animation
                // changes, with IgnoreAnm passed along.
                if (!request.DisappearSetUp.NoChangeAnm)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetNewWithAnm(eftObj, this, request.DisappearSetUp.IgnoreAnm);
                }

                // Values at or below 0.0001 count as unset, so an EndFrame of 0 adds no end frame.
                // The same threshold applies to EndFrame_NextAnm below.
                if (request.DisappearSetUp.EndFrame > 0.0001f)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetNewEndFrame(eftObj, this, request.DisappearSetUp.EndFrame);
                }

                if (request.DisappearSetUp.HitAtk)
                {
                    // HitAtk and CheckOwnerNoActive each add their own destroy bit, 4u and 64u,
                    // through separate calls.
                    App.LocalSystem<EffectSystem>.Instance.SetNewDestoryF(eftObj, 4u, this);
                }

                if (request.DisappearSetUp.CheckOwnerNoActive)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetNewDestoryF(eftObj, 64u, this);
                }

                if (request.DisappearSetUp.EndFrame_NextAnm > 0.0001f)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetNewEndFrame_NextAnm(eftObj, this, request.DisappearSetUp.EndFrame_NextAnm);
                }

                App.LocalSystem<EffectSystem>.Instance.SetDestoryCaseEffect(eftObj, request.DestroyCase, this);

                if (request.overColor.bColorChange)
                {
                    foreach (var colorInfo in request.overColor.mColorList)
                    {
                        App.LocalSystem<EffectSystem>.Instance.SetOverrideStartColor(eftObj, colorInfo.objName, colorInfo.color);
                    }
                }

                // The effect's playback rate is linked to this owner's rate and hit stop setting.
                App.LocalSystem<EffectSystem>.Instance.SetRateActive(eftObj, request.OwnerRate, request.bHitStop, this);
            }
            else
            {
                //エフェクトパスの補完
                Transform positionBasis = null;
                // Regularly generated requests get the same joint, floor, offset, animation link,
                // destroy case, colour and rate setup. EndFrame, HitAtk, CheckOwnerNoActive and
                // EndFrame_NextAnm are not applied on this path.
                if (request.PositionSetUp.BasisJoint)
                {
                    if (request.PositionSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        positionBasis = transform.Find(ChrDefine.JointTbl(request.PositionSetUp.Joint).jpath);
                    }
                    else
                    {
                        positionBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.PositionSetUp.PeculiarJoint);
                    }
                }

                Transform rotBasis = null;
                if (request.RotationSetUp.BasisJoint)
                {
                    if (request.RotationSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        rotBasis = transform.Find(ChrDefine.JointTbl(request.RotationSetUp.Joint).jpath);
                    }
                    else
                    {
                        rotBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.RotationSetUp.PeculiarJoint);
                    }
                }

                Transform scaleBasis = null;
                if (request.ScaleSetUp.BasisJoint)
                {
                    if (request.ScaleSetUp.Joint != ChrDefine.eJoint.J_NULL)
                    {
                        scaleBasis = transform.Find(ChrDefine.JointTbl(request.ScaleSetUp.Joint).jpath);
                    }
                    else
                    {
                        scaleBasis = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(this.gameObject, request.ScaleSetUp.PeculiarJoint);
                    }
                }

                eftObj = App.LocalSystem<EffectSystem>.Instance.CreateNewEffectBase(
                request.EftPath, positionBasis, rotBasis, scaleBasis, request.PositionSetUp.Follow, request.RotationSetUp.Follow,
                request.ScaleSetUp.Follow, request.exEffect, request);                                 //エフェクト生成

                if (request.bPostionFloor && mCurrentFloor != ChrDefine.eFLOORTYPE.NONE)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetFloorHeight(eftObj, true, mFloorY);
                }

                App.LocalSystem<EffectSystem>.Instance.SetNewPosOffset(eftObj, request.PositionSetUp.Offset, request.PositionSetUp.BasisJoint ? positionBasis : null);
                App.LocalSystem<EffectSystem>.Instance.SetNewRotOffset(eftObj, request.RotationSetUp.Offset);
                App.LocalSystem<EffectSystem>.Instance.SetNewSclOffset(eftObj, request.ScaleSetUp.Offset);

                if (!request.DisappearSetUp.NoChangeAnm)
                {
                    App.LocalSystem<EffectSystem>.Instance.SetNewWithAnm(eftObj, this, request.DisappearSetUp.IgnoreAnm);
                }

                App.LocalSystem<EffectSystem>.Instance.SetDestoryCaseEffect(eftObj, request.DestroyCase, this);

                if (request.overColor.bColorChange)
                {
                    foreach (var colorInfo in request.overColor.mColorList)
                    {
                        App.LocalSystem<EffectSystem>.Instance.SetOverrideStartColor(eftObj, colorInfo.objName, colorInfo.color);
                    }
                }

                App.LocalSystem<EffectSystem>.Instance.SetRateActive(eftObj, request.OwnerRate, request.bHitStop, this);
            }

            // A null result from creation leaves ret at the previous request's effect.
            if (eftObj != null)
            {
                ret = eftObj.gameObject;
            }
        }
        return ret;
    }

    /**
     * 現在のアニメーションにスキルアタックが絡んでいたら、
     * そのスキルのレア度を取得。それ以外は-1を返す
     */
    public int getNowSkillRarity()
    {
        // Only animations numbered 10000 to 11708 or 50000 to 50003, or TAKEON_SKILL, count as
        // skill animations. An equip number of 8000 or more reads mExSkillInfo, and a valid index
        // reads mSpatkInfoList. For example, equip 2 with three entries gives
        // mSpatkInfoList[2].mRare, equip 8001 gives mExSkillInfo.mRare, and equip 5 with three
        // entries falls through to -1.
        if (((int)CurrentAnimNo >= 10000 && (int)CurrentAnimNo <= 11708)
            || ((int)CurrentAnimNo >= 50000 && (int)CurrentAnimNo <= 50003)
            || CurrentAnimNo == AnimBase.eANIMNO.TAKEON_SKILL)
        {
            if (this.mNowSkillAction != null)
            {
                if (mNowSkillAction.mSkillEquipNo >= 8000)
                {
                    //特殊スキルの場合
                    return this.mExSkillInfo.mRare;
                }
                else if (mNowSkillAction.mSkillEquipNo >= 0 && mNowSkillAction.mSkillEquipNo < mSpatkInfoList.Length)
                {
                    //配列の要素にアクセスできる場合
                    return this.mSpatkInfoList[mNowSkillAction.mSkillEquipNo].mRare;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// バースト条件チェック
    /// 簡易仕様。完全に仕様通りにチェックするには、キャラクター毎に下記のチェック関数を呼ぶ必要がある。
    /// ・EvCheckComboBreak
    /// ・EvCheckSpAtkEnable
    /// ・EvCheckShootEnable
    /// </summary>
    /// <returns>バースト条件を満たしているか。true:条件を満たしている / false:条件を満たしていない</returns>
    public bool checkBurst(bool chkPoint = true)
    {
        // Each gate returns false as soon as it fails. Bit 2 of mEnableF and bit 131072 of mAnmF
        // must be set, and the listed bits of mAnmF, mAn2F and mEtcF must be clear. The buff list
        // is checked only after the cheaper flag tests.
        if (!Utility.tstFLAG(mEnableF, 2u))
        {
            return false;
        }
        // 体力0
        if (isDead(false))
        {
            return false;
        }
        if (!Utility.tstFLAG(mAnmF, 131072u))
        {
            return false;
        }
        if (Utility.tstFLAG(mAnmF, 262144u))
        {
            return false;
        }
        if (Utility.tstFLAG(mAn2F, 4u))
        {
            return false;
        }
        if (Utility.tstFLAG(mEtcF, 4u))
        {
            return false;
        }
        if (Utility.tstFLAG(mAnmF, 2097152u))
        {
            return false;
        }
        // 気絶中はできない
        if (CheckBuff(ChrParam.BuffElement.eBuffType.FAINT).Count > 0)
        {
            return false;
        }
        // ゲージが足りない
        if (chkPoint && (mStatus.mSkillPoint < mStatus.MaxSkillPoint * App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBurstCost))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// InputUpdate calls this when the delay pool's size differs from inputDelayFrame and then
    /// reads mButton_Pool[0] at once, so the pool must hold at least one entry after Reset.
    /// </summary>
    public void InputReset(){
        mInput.Reset();
    }

    //--[入力]--//
    /// <summary>
    /// 入力のアップデート
    /// </summary>
    private void InputUpdate()
    {
        // Exits while bit 1 of mChrF is set unless bit 536870912 is also set, and exits when dead.
        // These early returns leave last frame's button words untouched.
        if(Utility.tstFLAG(mChrF, 1u) && !Utility.tstFLAG(mChrF, 536870912u)) return;
        if(isDead(false)) return;

        // The current word becomes the old one before the rebuild, because InputDataUpdate finds
        // edges by comparing mButton_Old with mButton_Dat.
        this.mInput.mButton_Old = this.mInput.mButton_Dat;
        this.mInput.mButton_Dat = 0;
        this.mInput.mButton_Trg = 0;
        this.mInput.mButton_Pop = 0;

        //-- レバー --//

        if(!this.isCPU() && (!this.isNetOnline() || this.Host)){
            if(this.mTeamId != 4){
                this.InputLever(this.mPadId);
                // The cast keeps only the low 16 bits. Escape (4096), guard (32768) and burst
                // (8192) are then ORed on top.
                this.mInput.mButton_Dat = (ushort)this.GetPadCoreDat(this.mPadId);
                this.mInput.mButton_Dat |= this.InputEscape(this.mPadId);
                this.mInput.mButton_Dat |= this.InputGuard(this.mPadId);
                this.mInput.mButton_Dat |= this.InputBurst(this.mPadId);
            }
        }else if(this.isCPU()){
            this.InputLever(this.mPadId);
            this.mInput.mButton_Dat = mCPU.Dat;
        }else{
            int playerNo = this.mPadId;

            this.InputLever(playerNo);
            this.mInput.mButton_Dat = (ushort)this.GetPadCoreDat(playerNo);
            this.mInput.mButton_Dat |= this.InputEscape(playerNo);
            this.mInput.mButton_Dat |= this.InputGuard(playerNo);
            this.mInput.mButton_Dat |= this.InputBurst(playerNo);
        }

        // When the debug flag is on, the pool works as a queue of inputDelayFrame words: the
        // oldest word is used and this frame's word is appended. With a delay of 3 and pool
        // [a,b,c], a new word d makes the frame use a and leaves [b,c,d].
        if(App.LocalSystem<AppSystem>.Instance.inputDelayFrame > 0 && App.LocalSystem<AppDebug>.Instance.bInputDelay){
            if(this.mInput.mButton_Pool.Count != App.LocalSystem<AppSystem>.Instance.inputDelayFrame){
                this.InputReset();
            }
            ushort work = this.mInput.mButton_Pool[0];
            this.mInput.mButton_Pool.RemoveAt(0);
            this.mInput.mButton_Pool.Add(this.mInput.mButton_Dat);
            this.mInput.mButton_Dat = work;
        }

        // Online, edges and hold timers are updated only for the character this client controls;
        // offline they are updated for every character.
        if(this.isNetOnline()){
            if(this.isNetCommunicateSelfPlayer()){
                this.InputDataUpdate();
            }
        }else{
            this.InputDataUpdate();
        }
    }

    /// <summary>
    /// プレイヤーの向きをアップデートする
    /// </summary>
    private void TurnUpdate()
    {
        // Any of these animation or progress bits blocks turning for this frame.
        if(!App.LocalSystem<ActionSystem>.isInstance()) return;

        if(Utility.tstFLAG(mAnmF, 16424u)) return;
        if(Utility.tstFLAG(mPrgF, 4u)) return;
        if(Utility.tstFLAG(mAnmF, 917504u)) return;
        if(Utility.tstFLAG(mAn2F, 4u)) return;

        //--[mPrgF.bit31]--//
        if(!Utility.tstFLAG(mPrgF, 2147483648u) && Utility.tstFLAG(mAnmF, 2147485696u)) return;
        Utility.clrFLAG(ref mPrgF, 2147483648u);

        Vector3 dir = Vector3.zero;
        bool    chg = false;

        //-- レバー --//
        Vector2 lever;
        // isSwipeWorkInput only decides whether to turn. The heading comes from mCPU.MoveDir for
        // CPUs, or from the lever angle set by InputLever plus the camera's base direction.
        if(this.isSwipeWorkInput(out lever)){
            if(this.isCPU()){
                // A boss CPU keeps its facing while its target is dead and it is playing
                // FORWARD_SHUFFLE_WALK.
                if(this.mCPU.mTCtrl && this.mCPU.mTCtrl.isDead(false) && this.mCPU.isBoss == true && this.mCurrentAnim && this.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.FORWARD_SHUFFLE_WALK) return;
                dir.y = this.mCPU.MoveDir;
            }else{
                ActionTopCamera cameraObj = App.LocalSystem<ActionSystem>.Instance.GameCamera;
                float cameraDir = cameraObj.GetBaseDirection();

                dir.y = this.mInput.mLeverDirection + cameraDir;
            }
            chg = true;
        }

        if(chg){
            // Only y is set, so the new rotation has zero pitch and roll.
            transform.rotation = Quaternion.Euler(dir);
        }
    }

    /// <summary>
    /// プレイヤーの入力更新
    /// </summary>
    private void InputDataUpdate()
    {
        // Scaling by fps turns hold times into frame counts: DeltaTime 0.0167 at fps 60 adds about
        // 1 per frame.
        float deltaTime = this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps;

        for(int i = 0; i < this.Button_Max; ++i){
            // Each index below Button_Max maps to bit 1 << i. The ushort cast makes any index of
            // 16 or more give 0.
            ushort flag = (ushort)(1 << i);

            if(!this.mInput.isOld(flag) &&  this.mInput.isDat(flag)) this.mInput.mButton_Trg |= flag;
            if( this.mInput.isOld(flag) && !this.mInput.isDat(flag)) this.mInput.mButton_Pop |= flag;

            if(this.mInput.isDat(flag)){
                this.mInput.mHoldTime[i] += deltaTime;

                // The previous hold and no-hold lengths are kept at the moment of a change. The
                // 0.0001 threshold stops a run of frames from overwriting them with zero.
                if(this.mInput.mNoHoldTime[i] > 0.0001f) this.mInput.mLastNoHoldTime[i] = this.mInput.mNoHoldTime[i];
                this.mInput.mNoHoldTime[i] = 0.0f;
            }else{
                this.mInput.mNoHoldTime[i] += deltaTime;

                if(this.mInput.mHoldTime[i] > 0.0001f) this.mInput.mLastHoldTime[i] = this.mInput.mHoldTime[i];
                this.mInput.mHoldTime[i] = 0.0f;
            }
        }

        // SendStateStep returns to 0 once neither bit 4 nor bit 8 is held.
        if(!this.mInput.isDat(4) && !this.mInput.isDat(8)){
            this.SendStateStep = 0;
        }
    }

    /// <summary>
    /// パッドの逆判定を更新する
    /// カメラとの角度差が正ならフラグを立てる
    /// </summary>
    private void updatePadRev()
    {
        // The camera is searched for by tag on each call. If it is not found, the flag keeps its
        // previous value because the clear comes after this check.
        GameObject  revObj = GameObject.FindGameObjectWithTag(App.TagNames.MainCamera);
        if(revObj == null) return;

        Utility.clrFLAG(ref mPrgF, 2097152u);

        // Both headings are taken from the same matrix row with the same Atan2 argument order, so
        // they are compared on equal terms. wrapPI brings their difference into a single turn
        // before the sign test, and equal headings give 0 and leave the flag clear.
        Vector4 revDir = revObj.transform.localToWorldMatrix.GetRow(2);
        float revRad = Mathf.Atan2(revDir.x, revDir.z);

        Vector4 chrDir = this.transform.localToWorldMatrix.GetRow(2);
        float chrRad = Mathf.Atan2(chrDir.x, chrDir.z);

        if(Utility.wrapPI(chrRad - revRad) > 0.0f){
            Utility.orFLAG(ref mPrgF, 2097152u);
        }
    }

    /// <summary>
    /// レバー更新
    /// </summary>
    /// <param name="playerNo">パッド番号</param>
    /// <returns>レバーの座標</returns>
    public Vector2 InputLever(int playerNo)
    {
        // All lever state is cleared first. A pad number that is neither a CPU nor the player pad
        // therefore ends with a zero lever and no flags.
        Vector2 lever = Vector2.zero;

        this.mInput.mLeverOld = this.mInput.mLeverDat;
        this.mInput.mLeverDat = false;
        this.mInput.mLeverTrg = false;
        this.mInput.mLeverPop = false;
        this.mInput.mLeverDirectionOld = this.mInput.mLeverDirection;
        this.mInput.mLeverDirection = 0.0f;
        this.mInput.mLeverDir = false;
        this.mInput.mLeverSwipe = false;
        this.mInput.mLeverFlick = false;
        this.mInput.mLeverMove = false;
        this.mInput.mLeverTurn = false;
        this.mInput.mbChargeStartLever = false;

        bool isNoLimit = true;
        if(this.isCPU()){
            lever = this.mCPU.Lever;
            // A CPU lever of magnitude 0.5 sets dat, swipe and turn; magnitude 0.8 also sets move;
            // 0.1 or less sets nothing.
            if(lever.magnitude > 0.1f){
                this.mInput.mLeverDat   = true;
                this.mInput.mLeverSwipe = true;
                this.mInput.mLeverTurn  = true;
                if(lever.magnitude > 0.7f){
                    this.mInput.mLeverMove = true;
                }
            }
        }else if(playerNo == CharacterSystem.mPlayerPadNo){
            //-- プレイヤー --//
            isNoLimit = false;
        }

        if(isNoLimit == false){
            // When the virtual pad reports no movement, swipe, move and flick stay false.
            // Otherwise they come from swipe slot 0 and flick slot 0.
            if(this.isCPU() == false && App.LocalSystem<ActionSystem>.Instance.ActSysUI.mVirtualPad.CheckVirtualPadMove() == false)
            {
                this.mInput.mLeverSwipe = false;
                this.mInput.mLeverMove = false;
                this.mInput.mLeverFlick = false;
            }
            else
            {
                this.mInput.mLeverSwipe = mPad.mSwipeWork[0].mStart;
                this.mInput.mLeverMove = mPad.mSwipeWork[0].mMove;
                this.mInput.mLeverFlick = mPad.mFlickWork[0].mFlick;
            }

            if(this.isCPU() == false){
                // バースト入力チェック
                if(App.LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.CheckBurstInput()){
                    // A burst flick is read from flick slot 1, and only when the action button UI
                    // accepts burst input.
                    this.mInput.mButtonFlick = this.mPad.mFlickWork[1].mFlick;
                }else{
                    this.mInput.mButtonFlick = false;
                }
            }

            // A flick vector takes priority over the swipe delta for this frame's lever.
            if(this.mInput.mLeverFlick){
                lever = this.mPad.mFlickWork[0].mFlickVec;
            }else{
                lever = this.mPad.mSwipeWork[0].mDeltaPos;
            }
            if(lever.magnitude > 0.1f){
                this.mInput.mLeverDat = true;
                // Turning needs a longer drag than the 0.1 dead zone; the limit is set in the game
                // parameters.
                if (lever.magnitude >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mTurnLimitDistance)
                {
                    this.mInput.mLeverTurn = true;
                }
            }

            this.mInput.mbChargeStartLever = this.mPad.IsTapChargeStart();
        }

        // mLeverOld was saved at the top of this call, so a change in either direction marks the
        // trigger or the release for exactly one frame.
        if(this.mInput.mLeverDat == true && this.mInput.mLeverOld != this.mInput.mLeverDat){
            this.mInput.mLeverTrg = true;
        }
        if(this.mInput.mLeverDat == false && this.mInput.mLeverOld != this.mInput.mLeverDat){
            this.mInput.mLeverPop = true;
        }

        this.mInput.mLever = lever;
        if(this.mInput.mLeverDat){
            // Atan2(x, y) measures degrees clockwise from +y: (1,0) gives 90, (0,-1) gives 180 and
            // (-1,0) gives -90. mLeverDir marks a change of more than 0.1 degrees from last frame.
            this.mInput.mLeverDirection = Mathf.Atan2(lever.x, lever.y) * Mathf.Rad2Deg;
            if(Mathf.Abs(this.mInput.mLeverDirectionOld - this.mInput.mLeverDirection) > 0.1f){
                this.mInput.mLeverDir = true;
            }
        }

        return lever;
    }

    /// <summary>
    /// 画面の画素値更新
    /// </summary>
    /// <param name="playerNo">パッド番号</param>
    /// <returns>選択画素</returns>
    public Vector2 InputScreen(int playerNo)
    {
        Vector2 cursor = Vector2.zero;

        bool isNoLimit = true;
        if(this.isCPU()){
            // A CPU with an idle lever first gets a predicted lever toward its target, with 5.0f
            // passed in.
            if(this.mCPU.Lever.magnitude == 0.0f){
                this.mCPU.TargetPredictionInputLever(5.0f, false);
            }
            cursor = this.mCPU.Lever;
        }else if(playerNo == CharacterSystem.mPlayerNo){
            //-- プレイヤー --//
            isNoLimit = false;
        }

        if(isNoLimit == false){
            // The player's cursor is measured from the screen centre in pixels. Width and height
            // are halved with integer division, so a width of 1081 uses 540.
            cursor.x = this.mPad.mSwipeWork[0].mNowPos.x - Screen.width / 2;
            cursor.y = this.mPad.mSwipeWork[0].mNowPos.y - Screen.height / 2;
        }

        return cursor;
    }

    private ushort InputEscape(int playerNo)
    {
        // Any lever flick this frame becomes the escape bit.
        if(this.mInput.mLeverFlick) return 4096;
        return 0;
    }

    private ushort InputGuard(int playerNo)
    {
        ushort data = 32768;
        // Guard is reported here only if it was already in last frame's word. This path keeps an
        // existing guard going while a swipe is held without movement.
        if(this.mInput.isOld(data) && this.mInput.mLeverSwipe && !this.mInput.mLeverMove) return data;
        return 0;
    }

    private ushort InputBurst(int playerNo)
    {
        // The burst bit is reported whenever a button flick was recorded this frame.
        if(this.mInput.mButtonFlick){
            bool isBurst = true;
            if(isBurst){
                return 8192;
            }
        }
        return 0;
    }

    /// <summary>
    /// スワイプがあったかどうかチェック
    /// </summary>
    /// <param name="rev">作動を逆にする</param>
    /// <returns>true:操作している / false:操作していない</returns>
    public bool isSwipeWorkInput(out Vector2 sub, bool rev = false)
    {
        // sub is set before any return, so callers get the lever even when the result is false.
        sub = this.mInput.mLever;

        // While bit 1 of mChrF is set the answer is just rev. Online, another player's character
        // that is stepping forward is reported as not swiping.
        if(Utility.tstFLAG(mChrF, 1u)) return rev;
        if(isNetOnline() && this.mCurrentAnim && isNetCommunicateOtherPlayer() && this.isAnimForwardStep()) return false;

        // rev reports the absence of a swipe. Normal mode accepts a flick, or a swipe that also
        // has move or turn set.
        if(rev){
            if(this.mInput.mLeverSwipe == false) return true;
        }else{
            if(this.mInput.mLeverFlick) return true;
            if(this.mInput.mLeverSwipe){
                if(this.mInput.mLeverMove) return true;
                if(this.mInput.mLeverTurn) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ガード
    /// </summary>
    /// <returns>true:操作している / false:操作していない</returns>
    public bool isGuardInput()
    {
        // This and the support checks below read mButton_Dat after the optional delay queue, for
        // guard (32768) and supports (256, 512, 1024).
        return this.mInput.isDat(32768);
    }

    /// <summary>
    /// パートナーサポートA
    /// </summary>
    /// <returns>true:操作している / false:操作していない</returns>
    public bool isSupportInput00()
    {
        return this.mInput.isDat(256);
    }

    /// <summary>
    /// パートナーサポートB
    /// </summary>
    /// <returns>true:操作している / false:操作していない</returns>
    public bool isSupportInput01()
    {
        return this.mInput.isDat(512);
    }

    /// <summary>
    /// 援軍
    /// </summary>
    /// <returns>true:操作している / false:操作していない</returns>
    public bool isSupportInputFriend()
    {
        return this.mInput.isDat(1024);
    }

    /// <summary>
    /// 攻撃ボタンチェイン補正
    /// </summary>
    private void InputChainCorrection()
    {
        // Auto chain runs only while bit 268435456 of mChrF is set. Both enable flags are cleared
        // whenever bit 4 is not held or no target is locked on.
        if(!Utility.tstFLAG(this.mChrF, 268435456u)) return;

        if(!this.mInput.isDat(4)){
            //-- Cボタンが押されてない --//
            this.mEnabelAutoChain  = false;
            this.mEnabelAutoChain2 = false;
            return;
        }
        if(Utility.tstFLAG(this.mAnmF, 8192u)){
            this.mEnabelAutoChain  = false;
            this.mEnabelAutoChain2 = false;
        }
        // Animation 86 while bit 2048 is set drops any enabled chain.
        if(Utility.tstFLAG(this.mAnmF, 2048u)){
            int poseA = this.mCmdCombo.List.mComboList[0].mList.Count;
            if(mCurrentAnim != null) {
                int animNo = 86;
                if ((int)mCurrentAnim.getAnimNo() == animNo){
                    this.mEnabelAutoChain  = false;
                    this.mEnabelAutoChain2 = false;
                }
            }
        }

        //--[ロックオン対応] ターゲットしていなければ以下処理は不要--//
        if(this.mLockonTarget == null || this.mTargetChrCore == null){
            this.mEnabelAutoChain  = false;
            this.mEnabelAutoChain2 = false;
            return;
        }

        if(Utility.tstFLAG(this.mAnmF, 2048u)){
            int poseA = this.mCmdCombo.List.mComboList[0].mList.Count;
            if(mCurrentAnim != null) {
                // The C-attack animation number is 86 plus the length of the first combo list, so
                // a list of 3 entries gives 89. The target's mEtcF bit is cleared when consumed,
                // so one contact enables the chain once.
                int animNo = 86 + poseA;
                if((int)mCurrentAnim.getAnimNo() == animNo && Utility.tstFLAG(this.mPrgF, 16u) && Utility.tstFLAG(this.mTargetChrCore.mEtcF, 268435456u)){
                    //-- C攻撃 --//
                    this.mEnabelAutoChain = true;
                    Utility.clrFLAG(ref this.mTargetChrCore.mEtcF, 268435456u);
                    // Without bit 33554432 on the target, the method stops here with only the
                    // first flag set. The second flag can still be set on a later frame at the
                    // check below.
                    if(Utility.tstFLAG(this.mTargetChrCore.mPrgF, 33554432u)){
                        this.mEnabelAutoChain2 = true;
                    }else{
                        return;
                    }
                }
            }
        }
        if(this.mEnabelAutoChain == false) return;

        if(Utility.tstFLAG(this.mTargetChrCore.mPrgF, 33554432u)){
            this.mEnabelAutoChain2 = true;
        }

        if(this.mEnabelAutoChain2 == false) return;

        //--ボタンチェック--//
        ChrDefine.eKENGEKI_STATUS kenki = this.mTargetChrCore.mKengekiStatus;
        int chainBtn = -1;
        //判定はスキル側の条件が上にくるようにする
        do{
            int i = 0;

            if(this.mSpatkInfoList != null){
                for(i = 0; i < this.mSpatkInfoList.Length; ++i){
                    // While a regular skill is playing (mAnmF bit 4096), slots up to its index are
                    // skipped. Equip 0 leaves slots 1 and 2 as candidates.
                    if(Utility.tstFLAG(this.mAnmF, 4096u) && this.mNowSkillAction.mSkillEquipNo >= 0 && this.mNowSkillAction.mSkillEquipNo < 8000 && i <= this.mNowSkillAction.mSkillEquipNo) continue;
                    int type;
                    // Slots 0, 1 and 2 map to battle button types 1 to 3 and to buttons C, O3 and
                    // O4; any further slot is ignored.
                    switch(i){
                    case 0: type = 1; break;
                    case 1: type = 2; break;
                    case 2: type = 3; break;
                    default: continue;
                    }
                    if(App.LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.CheckEnableBattleBtn(type) == false) continue;

                    ChrDefine.eButton btn;
                    switch(i){
                    case 0: btn = ChrDefine.eButton.C; break;
                    case 1: btn = ChrDefine.eButton.O3; break;
                    case 2: btn = ChrDefine.eButton.O4; break;
                    default: continue;
                    }

                    // A slot is a candidate only when its button has no active cool timer and one
                    // of its mInState entries equals the target's kengeki status. The first match
                    // wins.
                    if(this.mStatus.checkCoolTimer(btn) == null){
                        if(this.mSpatkInfoList != null){
                            ActionSystemParameter.SkillCardData skillInfo = this.mSpatkInfoList[i];
                            if(skillInfo != null && skillInfo.mInState != null){
                                for(int j = 0; j < skillInfo.mInState.Length; ++j){
                                    if(skillInfo.mInState[j] == kenki){
                                        chainBtn = i;

                                        break;
                                    }
                                }
                                if(chainBtn != -1) break;
                            }
                        }
                    }
                }
            }

            // With no slot matched, the extra skill on button B (type 4) is tried and reported as
            // chainBtn 3.
            if(chainBtn == -1){
                int type = 4;
                if(App.LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.CheckEnableBattleBtn(type) == false) break;

                ChrDefine.eButton btn;
                btn = ChrDefine.eButton.B;

                if(this.mStatus.checkCoolTimer(btn) == null){
                    if(this.mExSkillInfo != null){
                        ActionSystemParameter.SkillCardData skillInfo = this.mExSkillInfo;
                        if(skillInfo != null && skillInfo.mInState != null){
                            for(i = 0; i < skillInfo.mInState.Length; ++i){
                                if(skillInfo.mInState[i] == kenki){
                                    chainBtn = 3;

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }while(false);

        //--[条件を見て別のキャンセルが入っていたらキャンセルしない]--//
        if(chainBtn != -1){
            // During a regular skill the chain survives only when chainBtn - 1 equals the equip
            // number. With equip 0, chainBtn 1 is kept and chainBtn 2 is dropped; chainBtn 3 is
            // kept only for equip 2.
            if(Utility.tstFLAG(this.mAnmF, 4096u) && this.mNowSkillAction.mSkillEquipNo >= 0 && this.mNowSkillAction.mSkillEquipNo < 8000){
                int skillType = chainBtn - 1;
                if(this.mNowSkillAction.mSkillEquipNo != skillType) chainBtn = -1;
            }
            // The chain is dropped unless bit 2048 of mAnmF is still set.
            if(!Utility.tstFLAG(this.mAnmF, 2048u)){
                chainBtn = -1;
            }
        }

        //--[自動キャンセルが存在する場合はキャンセル処理を行う]--//
        if(chainBtn != -1){
            // The chosen slot becomes a simulated press of the matching attack button on mPad.
            switch(chainBtn){
            case 0: this.mPad.PushAttackCButton(true); break;
            case 1: this.mPad.PushAttackDButton(true); break;
            case 2: this.mPad.PushAttackEButton(true); break;
            case 3: this.mPad.PushAttackBButton(true); break;
            }
        }
    }

    private void OnGUINetwork(){
        if (this.isNetOnline())
        {
            // Each team's debug block is pushed down by 120 pixels per team id, so team 1 starts
            // 120 pixels down.
            GUILayout.Space(30 * this.mTeamId*4);
            GUILayout.Label("mFSpd " + this.mFSpd);
            GUILayout.Label("mFAcl " + this.mFAcl);
            GUILayout.Label("mYSpd " + this.mYSpd);
            GUILayout.Label("mYAcl " + this.mYAcl);
        }
    }

    private void SetupNetwork(){
        // GameObject.Find returns null when no object named "net" exists, and the chained
        // GetComponent call would then throw.
        this.mNet = GameObject.Find("net").GetComponent<NetChara>();
    }

    /// <summary>
    /// CharacterCoreの情報を送る (一定間隔で送られるポジションデータ一式を送る)
    /// </summary>
    public void NetSendNetChara(bool isAnimSave = false)
    {
        // プレイヤーの情報
        mNet.sendNetChara(this);
        // Resetting mSendTimer restarts the interval of the periodic send.
        this.mSendTimer = 0.0f;

        // With isAnimSave, the current animation number is saved in mAnimNoOld.
        if (isAnimSave && this.mCurrentAnim)
        {
            mAnimNoOld = this.mCurrentAnim.getAnimNo();
        }
    }

    /// <summary>
    /// CharacterCoreの情報を送る(アクション開始等の送りたい情報を送る)
    /// </summary>
    public void NetSendAction()
    {
        // 自分の操作しているキャラのアクションを他人へ送る
        if
        (
            // 対戦時
            isNetOnline()
            // 戦闘の情報のみ共有
            && isActionSystemGSTEP_Battle()
            // 現在のアニメーションを送れる状態かどうか
            && this.mCurrentAnim != null
            // チーム内で共有するか
            && isNetCommunicateTeam()
            // 自分が操作しているキャラかどうか
            && isNetCommunicateSelfPlayer()
        )
        {
            // A send happens only when every condition above holds: online, in the battle step,
            // with a current animation, sharing within the team and controlled by this client.
            this.NetSendNetChara();
        }
	}

    public void NetSendNetPosition(){
        this.mNet.sendNetPosition(this);
        this.mSendTimer = 0.0f;
    }

    public Vector3 NetReceivePosition()
    {
        // The receive helpers read the latest values that mNet holds for this character's
        // mUniqueId.
        return this.mNet.GetPos_Id(mUniqueId);
    }

    public AnimBase.eANIMNO NetReceiveActionNo()
    {
        return this.mNet.GetActionNo_Id(this.mUniqueId);
    }

    public bool isNetReceiveAnimChange()
    {
        return this.mNet.GetAnimChange_Id(this.mUniqueId);
    }

	public int NetReceiveLife()
	{
		return this.mNet.GetLife_Id(this.mUniqueId);
	}

    public bool NetPlayerPosAdj(float time, bool isRotation = true, bool isReset = true)
    {
		bool ret = true;
        this.mRevPosition = this.NetReceivePosition();
        Vector3 revDistanceVec = this.gameObject.transform.position - this.mRevPosition;
        //誤差が 400 以上離れているならば 追いつく
        if (revDistanceVec.magnitude >= 400f || time == 0)
        {
            // A non-zero received y keeps the local height, and a received y of 0 is applied as it
            // is.
            if (this.mRevPosition.y != 0)
            {
                Vector3 revPos = new Vector3(this.mRevPosition.x, transform.position.y, this.mRevPosition.z);
                this.NetSetReceivePosition(revPos);
            }
            else
            {
                this.NetSetReceivePosition(this.mRevPosition);
            }
            this.mInterpolationTime = 0.0f;
            this.mInterpolationVec = Vector3.zero;
        }
        else
        {
            this.mInterpolationTime = time;
            // Otherwise a velocity is set to close the gap over time: a 300-unit gap with time 0.5
            // gives 600 units per time unit.
            this.mInterpolationVec = (this.mRevPosition - this.gameObject.transform.position) / time;
        }

        if (isRotation)
        {
            this.NetPlayerRotAdj();
        }

        if (isReset)
        {
            // With isReset, the periodic send timer restarts as well.
            this.mSendTimer = 0.0f;
        }

        return ret;
    }
}
