/*
 * Applies network-received state to a character, decides which characters take part in sending and
 * receiving, fires support-card skills, and settles pending throws. Received positions are eased
 * in over a frame-based countdown and always written through NetSetReceivePosition, which can
 * divert them into mSavePosition instead of the transform. Support controllers are registered by
 * setupSupportCtrl, either in mSupportCtrlList (looked up by index) or in mFriendSupportCtrl, and
 * are polled each update by supportUpdateAll. A triggered controller spends a bullet, starts a
 * cooldown, attaches a fresh SupportBase component and hands buffs to the characters picked by
 * each ability's targetId. throwUpdate checks the pending throw target in mThrowChr and either
 * runs throwExec or drops the target; throwUpdateAfter then clears the see-throw flags only when
 * no target remains, so it has to run after throwUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

//===============================================================
// キャラクター基本コアクラス.
//===============================================================
public partial class CharacterCore : MonoBehaviour
{
    //----------------------------------------------------------------
    // 移動位置のネットワーク調整
    public void NetMovePlayerPosAdj()
    {
        // A zero or negative countdown means no interpolation is pending, so the position is left
        // alone and the countdown is not pushed further below zero.
        if ( mInterpolationTime <= 0.0f ) { return; }

        // Time.deltaTime times fps turns the frame's seconds into frame units, so at 60 fps a 1/60
        // s frame consumes 1.0, and a countdown of 3.0 lasts about three frames at the target
        // rate.
        mInterpolationTime -= (Time.deltaTime*App.LocalSystem<AppSystem>.Instance.fps);
        // On the frame the countdown runs out, the character snaps exactly to mRevPosition, so any
        // error built up by the per-frame steps is discarded.
        if ( mInterpolationTime <= 0.0f )
        {
            NetSetReceivePosition( mRevPosition );
        }
        else
        {
            // While time remains, the character moves by mInterpolationVec per frame unit, scaled
            // by this frame's length; with a vector of (0.3,0,0) and a frame worth 1.0, it moves
            // 0.3 along x. This keeps the speed the same at any real frame rate.
            Vector3 PosAdjust = transform.position + ( mInterpolationVec * ( Time.deltaTime*App.LocalSystem<AppSystem>.Instance.fps ) );
            // The write goes through NetSetReceivePosition so that save-position mode is honoured
            // during interpolation too.
            NetSetReceivePosition( PosAdjust );
        }
    }
    // 回転量のネットワーク調整
    public void NetPlayerRotAdj()
    {
        // Rotation is not eased; each call copies the received rotation straight onto the
        // transform.
        NetSetReceiveRotation();
    }

    //----------------------------------------------------------------
    // ネットワーク用アニメーション情報更新.
    public void NetSetActionNo( AnimBase.eANIMNO no )
    {
        // The action number is stored in mNet under this character's unique id, which is the key
        // every other Net accessor here also uses.
        mNet.SetActionNo_Id( mUniqueId , no );
    }
    // ネットワーク用移動位置情報設定.
    public void NetSetReceivePosition( Vector3 pos )
    {
        // While isSavePosition is set, received positions only replace mSavePosition and the
        // transform stays where it is; each call overwrites the stored value, so only the latest
        // one survives.
        if( isSavePosition )
        {
            mSavePosition = pos;
        }
        else
        {
            transform.position = pos;
        }
    }
    // ネットワーク用回転量情報設定.
    public void NetSetReceiveRotation()
    {
        // This replaces the whole rotation with the value mNet holds for mUniqueId, discarding any
        // local rotation from this frame.
        transform.rotation = mNet.GetRot_Id( mUniqueId );
    }
    // アニメーション遷移フラグのネットワーク制御
    public void NetSetReceiveAnimChange()
    {
        // CHANGE_ANIM is OR-ed in so other bits of mChrF are kept, and then mNet is told to clear
        // its anim-change entry for this id.
        Utility.orFLAG( ref mChrF , (uint)CharacterCore.eChrF.CHANGE_ANIM );
        mNet.ClearAnimChange_Id( mUniqueId );
    }
    // ステートの速度情報のネットワーク制御
    public void NetSetStateSpeeds()
    {
        // All four forward and vertical speed and acceleration values are replaced together with
        // the received ones, so local physics continues from the remote state.
        mFSpd = mNet.GetStateFSpd_Id( mUniqueId );
        mFAcl = mNet.GetStateFAcl_Id( mUniqueId );
        mYSpd = mNet.GetStateYSpd_Id( mUniqueId );
        mYAcl = mNet.GetStateYAcl_Id( mUniqueId );
    }
    // ステートの硬直フレーム情報のネットワーク制御
    public void NetSetStateStiffs()
    {
        // The three stiffness frame counters (damage, ukemi, down) are copied as a set from the
        // received state.
        mStiffDmg   = mNet.GetStateStiffDmg_Id( mUniqueId );
        mStiffUkemi = mNet.GetStateStiffUkemi_Id( mUniqueId );
        mStiffDown  = mNet.GetStateStiffDown_Id( mUniqueId );
    }
    // ステートのフラグ情報のネットワーク制御
    public void NetSetStateFlags()
    {
        // Whole flag words are assigned, not OR-ed, so any local bits are lost; this includes
        // NETWORK_NORECEIVE in mAnmF, which isNetCharacterReceiveCheck reads.
        mAnmF = mNet.GetStateAnmF_Id( mUniqueId );
        mPrgF = mNet.GetStatePrgF_Id( mUniqueId );
        mDmgF = mNet.GetStateDmgF_Id( mUniqueId );
    }
    // ステートのダメージ用情報のネットワーク制御
    public void NetSetStateAttackHolds()
    {
        // ダメージ情報はこのクラスではない.
        return;
    }

    //----------------------------------------------------------------
    // ネットワーク状態かどうかを返す.
    public bool isNetOnline()
    {
        // All three conditions must hold: the game is online, this GameObject's own active flag is
        // on (activeSelf, so a deactivated parent does not matter), and mNet exists.
        if (GameInformation.isOnline() && (gameObject.activeSelf == true) && mNet != null)
        {
            return true;
        }

        return false;
    }
    // ネットワークで情報を送受信しない状態かどうか。
    public bool isNetNoActive()
    {
        // 退場フラグの有無.
        return Utility.tstFLAG( mChrF , (uint)CharacterCore.eChrF.SYSTEM_NORECEIVE );
    }
    // （敵のキャラ情報を）通信で送信確認.
    public bool isNetCommunicateTeam()
    {
        // Only characters with mTeamId 4 return false; every other team id returns true.
        if (mTeamId == 4)
        {
            return false;
        }
        
        return true;
    }
    // （自分のキャラ情報を）通信で送信確認.
    public bool isNetCommunicateSelfPlayer()
    {
        // 自分で使っているユニークIDのキャラ、またはCPUならば.
        if (mUniqueId == CharacterSystem.mPlayerNo || isCPU())
        {
            // True for the character that uses the local player number as its unique id, and for
            // any CPU character.
            return true;
        }
        
        return false;
    }
    // （他プレイヤーのキャラ情報を）通信で受信確認.
    public bool isNetCommunicateOtherPlayer()
    {
        // プレイヤーIDが自分じゃなく、CPUでもなければ別プレイヤー.
        if (mUniqueId != CharacterSystem.mPlayerNo && !isCPU())
        {
            // For the same character this is the exact opposite of isNetCommunicateSelfPlayer:
            // true only when the id is not the local player's and the character is not a CPU.
            return true;
        }
        
        return false;
    }
    // （他プレイヤーのキャラ情報を）通信を確認し、しかしCPU(cpu46など)ではない.
    // 意味：CPU情報は受け取らない.
    public bool isNetCommunicateOtherPlayerNoCPU( CharacterCore target )
    {
        // プレイヤーIDが自分じゃなければ別プレイヤー.
        // そして仲間チーム. 保険でチームIDが敵にしか割り当たらないように. 
        // そしてCPU_IDでもない
        if (( target.mUniqueId != CharacterSystem.mPlayerNo    ) 
         && ( target.mTeamId   !=  4 )           // キャラごと弾いてしまう.
         && ( isCPU() == false ))
        {
            // ゲームのホストならば敵CPUも弾く.
            // もし、ホストからゲストのキャラCPUを弾くと、ポジション関係が受け取れない.
            if ( GameInformation.isHost() )
            {
                // This inner check tests target.isCPU(), while the outer condition tested this
                // instance's isCPU(). On the host, CPU targets are rejected; on a guest they pass
                // and their data is received.
                if ( target.isCPU() == true )
                {
                    return false;
                }
            }
            // それ以外はそのままの情報を受け取る.
            return true;
        }
        
        // Reached when the target is the local player, the target has team id 4, or this character
        // is a CPU.
        return false;
    }
    // （自プレイヤー又は、CPUのキャラ情報を）通信を確認.
    public bool isNetCommunicateSelfPlayerOrCPU(CharacterCore target)
    {
        // 自分のプレイヤーでもなく、敵でもなく、CPUキャラでもない場合は送信を行わない.
        if(target.mUniqueId == CharacterSystem.mPlayerNo || target.mTeamId == 4 || isCPU())
        {
            // True as soon as the target is the local player or on team id 4, or this character
            // itself is a CPU.
            return true;
        }

        // ゲームのホストならば（受け取ることにする）
        if ( GameInformation.isHost() )
        {
            // On the host, CPU targets are also accepted; on a guest, a target that failed the
            // first test always gives false.
            if ( target.isCPU() == true )
            {
                return true;
            }
        }
        return false;
    }
    
    // ネットワーク通信タイマーを回せるかどうかを返す.
    public bool isNetSendTimer( out float interpolationTime )
    {
        // The out value defaults to 0, so callers get 0 for every animation not listed below.
        interpolationTime = 0.0f;
        
        // Animations not listed use the SendTime_OTHER interval.
        float SendTime = SendTime_OTHER;

        // アニメーションを取得し、
        switch (this.mCurrentAnim.getAnimNo())
        {
            case AnimBase.eANIMNO.FORWARD_WALK:
            case AnimBase.eANIMNO.FORWARD_STEP:
            case AnimBase.eANIMNO.FORWARD_SHUFFLE_WALK:
            case AnimBase.eANIMNO.ESCAPE:
            case AnimBase.eANIMNO.DAMAGE_CMN_SHOCK_UKI:
            case AnimBase.eANIMNO.DAMAGE_CMN_SHOCK_BUTT:
            case AnimBase.eANIMNO.JUMP:
            case AnimBase.eANIMNO.DAMAGE_CMN_UKI:
            case AnimBase.eANIMNO.DAMAGE_CMN_BUTT:
            case AnimBase.eANIMNO.FALL:
            case AnimBase.eANIMNO.AIRUKEMI:
                // Walking, stepping, escape, jump, fall, air recovery and the knock-up and bounce
                // damage animations use the SendTime_FORWARD_STEP interval and ask for 3.0 frame
                // units of interpolation.
                SendTime = SendTime_FORWARD_STEP;
                interpolationTime = 3.0f;
                break;
            default:
                break;
        }

        // The timer runs in frame units and this method never resets it. For example, with an
        // interval of 6 and frames worth 1.0, the sixth call is the first to return true, and
        // every later call returns true until mSendTimer is lowered.
        mSendTimer += (Time.deltaTime*App.LocalSystem<AppSystem>.Instance.fps);
        if (mSendTimer >= SendTime)
        {
            return true;
        }

        return false;
    }

    // ネットワーク情報を受信できるかどうかを返す.
    private bool isNetCharacterReceiveCheck()
    {
        // 情報を受け取らないフラグがついていればダメ.
        if ( Utility.tstFLAG( mAnmF , (uint)CharacterCore.eAnmF.NETWORK_NORECEIVE  ) )
        {
            // A set NETWORK_NORECEIVE bit in mAnmF blocks applying received data; otherwise
            // receiving is allowed.
            return false;
        }

        return true;
    }

    //----------------------------------------------------------------
    // スキルセットアップ.
    public CharacterSupportCtrl setupSupportCtrl( eSupportCategory category , ActionSystemParameter.SupportCardData data )
    {
        // NONE registers nothing and returns null.
        if ( category == eSupportCategory.NONE ) { return null; }

        CharacterSupportCtrl AddSkillCtrl = null;
        // A controller is created only when the category slot is empty. If one already exists,
        // null is returned, not the existing controller.
        if ( getSupportCtrl( category ) == null ) {
            AddSkillCtrl = new CharacterSupportCtrl();
            AddSkillCtrl.mbActive = false;
            AddSkillCtrl.mCardData = data;
            AddSkillCtrl.mCategory = category;
            AddSkillCtrl.mEffectParam = new ChrParam.EffectParam();
            AddSkillCtrl.mAudioParam  = new ChrParam.AudioParam();
            // Normal controllers are appended, and getSupportCtrl finds them by position: index 0
            // is NORMAL00 and index 1 is NORMAL01. So NORMAL00 must be set up before NORMAL01, and
            // mSupportCtrlList must already exist for Add to work.
            if ( category != eSupportCategory.FRIEND ) {
                mSupportCtrlList.Add( AddSkillCtrl );
            }
            else {
                mFriendSupportCtrl = AddSkillCtrl;
            }
            // If mAssetBundleName is an integer, D4 pads it to four digits, so 12 gives
            // SUPPORT_0012.
            AddSkillCtrl.name = "SUPPORT_" + string.Format("{0:D4}",data.mAssetBundleName);
        }
        return AddSkillCtrl;
    }

    // 取得.
    public CharacterSupportCtrl getSupportCtrl( eSupportCategory category )
    {
        switch( category )
        {
            case eSupportCategory.NORMAL00:
                // A missing or empty list yields null instead of an index error.
                if ( mSupportCtrlList == null ) { return null; }
                if ( mSupportCtrlList.Count <= 0 ) { return null; }

                return mSupportCtrlList[0];
            case eSupportCategory.NORMAL01:
                if ( mSupportCtrlList == null ) { return null; }
                // NORMAL01 needs at least two entries, because it is always read from index 1.
                if ( mSupportCtrlList.Count <= 1 ) { return null; }

                return mSupportCtrlList[1];
            case eSupportCategory.FRIEND:
                if ( mFriendSupportCtrl == null ) { return null; }

                return mFriendSupportCtrl;
        }
        // NONE and any other category not handled above give null.
        return null;
    }

    //----------------------------------------------------------------
    // 全サポートカスキル情報の更新.
    private void supportUpdateAll()
    {
        // 通常のサポートカスキル.
        if ( mSupportCtrlList != null )
        {
            // Normal controllers are updated in list order, so with both ready in one frame, index
            // 0 fires first.
            for ( int loop = 0; loop < mSupportCtrlList.Count; ++loop )
            {
                _supportUpdate( mSupportCtrlList[ loop ] );
            }
        }
        // フレンドのサポートカスキル.
        if ( mFriendSupportCtrl != null )
        {
            // The friend controller is updated after the normal ones and uses its own button and
            // cooldown.
            _supportUpdate( mFriendSupportCtrl );
        }
    }

    //----------------------------------------------------------------
    // サポートカスキル情報の更新.
    private void _supportUpdate( CharacterSupportCtrl ctrl )
    {
        // A null controller is ignored, because supportUpdateAll can pass an empty friend slot
        // only through this guard path.
        if ( ctrl == null ) { return; }
        
        // 時間経過をしていない場合は発動しない. 
        if ( App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate( mUniqueId ) < 0.0001f ) { return; }
        
        // カットインや演出周りは実行といじらない.
        if ( App.LocalSystem<ActionSystem>.Instance.mSkillCutinPlayer.mbPlay || 
             App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay ) { return; }
        
        // triger becomes true only when the button input is present, the cooldown check returns
        // null, and a bullet was actually spent.
        bool triger = false;
        switch( ctrl.mCategory )
        {
            case eSupportCategory.NORMAL00:
                // NORMAL00 uses button O6 and fires only while checkSupportCoolTimer for O6
                // returns null.
                if ( isSupportInput00() && mStatus.checkSupportCoolTimer( ChrDefine.eButton.O6) == null ) {
                    // 弾数あり.
                    if ( ctrl.mCardData.mBulletNum > 0 ) {
                        // The bullet count lives in the card data, so each activation uses up one.
                        // At zero, break leaves triger false, so no cooldown starts and nothing
                        // fires.
                        ctrl.mCardData.mBulletNum -= 1;
                    }
                    else {
                        break;
                    }
                    // 押されたのでスタート.
                    triger = true;
                    // ユニットキャラに影響を受ける
                    if ( tstKenkiRelease() == false ) {
                        // The cooldown length is mSupportCoolTime scaled by fFixFps; for example,
                        // 10 and 60 give 600.
                        mStatus.startSupportCoolTimer("NORMAL00", ChrDefine.eButton.O6, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                    else {
                        mStatus.startSupportCoolTimer("NORMAL00", ChrDefine.eButton.O6, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                }
                break;
            case eSupportCategory.NORMAL01:
                // NORMAL01 follows the same sequence on button O7 with its own cooldown key.
                if ( isSupportInput01() && mStatus.checkSupportCoolTimer( ChrDefine.eButton.O7) == null ) {
                    // 弾数あり.
                    if ( ctrl.mCardData.mBulletNum > 0 ) {
                        ctrl.mCardData.mBulletNum -= 1;
                    }
                    else {
                        break;
                    }
                    // 押されたのでスタート.
                    triger = true;
                    // ユニットキャラに影響を受ける
                    if ( tstKenkiRelease() == false ) {
                        mStatus.startSupportCoolTimer("NORMAL01", ChrDefine.eButton.O7, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                    else {
                        mStatus.startSupportCoolTimer("NORMAL01", ChrDefine.eButton.O7, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                }
                break;
            case eSupportCategory.FRIEND:
                // 協力時でもフレンドスキルクールタイムを共有しない.
                if ( isSupportInputFriend() && mStatus.checkSupportCoolTimer( ChrDefine.eButton.O8) == null ) {
                    // 弾数あり.
                    if ( ctrl.mCardData.mBulletNum > 0 ) {
                        ctrl.mCardData.mBulletNum -= 1;
                    }
                    else {
                        break;
                    }
                    // 押されたのでスタート.
                    triger = true;
                    // ユニットキャラに影響を受ける
                    if ( tstKenkiRelease() == false ) {
                        mStatus.startSupportCoolTimer("FRIEND00", ChrDefine.eButton.O8, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                    else {
                        mStatus.startSupportCoolTimer("FRIEND00", ChrDefine.eButton.O8, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSupportCoolTime * App.LocalSystem<AppSystem>.Instance.fFixFps );
                    }
                }
                break;
        }

        // Every step below runs only on the frame the skill was actually triggered.
        if ( triger ) {
            ctrl.mbActive = true;
            // Unity's bool conversion of Object is false for destroyed components. Any previous
            // SupportBase has its cut-in cleared and is destroyed first, so each controller drives
            // at most one support component.
            if (ctrl.mCurrentSupportBase)
            {
                ctrl.mCurrentSupportBase.ForceClearCutin();
                Destroy(ctrl.mCurrentSupportBase);
                ctrl.mCurrentSupportBase = null;
            }
            // The component type is looked up by name. The as cast gives null if the result is not
            // a SupportBase; then the whole block below is skipped, although mbActive and the
            // spent bullet and cooldown remain.
            ctrl.mCurrentSupportBase = gameObject.AddComponent(System.Type.GetType("support0000")) as SupportBase;
            if (ctrl.mCurrentSupportBase != null)
            {
                // The cut-in receives this character and the category as an int.
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.mCutInSupport.CutInStart(this, (int)ctrl.mCategory);          // カットイン開始
                ctrl.mCurrentSupportBase.Owner = this;
                ctrl.mCurrentSupportBase.SupportCtrl = ctrl;

                // 完了の演出を見る.
                for (int abilityLoop = 0; abilityLoop < ctrl.mCardData.mAbilityData.Length; ++abilityLoop)
                {
                    // checkSkillCount returns -999 for attack-type abilities, and those abilities
                    // are skipped entirely: no buff, no revival check and no trigger effect.
                    int SupportSkillCount = -1;
                    SupportSkillCount = checkSkillCount( ctrl.mCardData.mAbilityData[abilityLoop].abilityType );
                    if ( SupportSkillCount != -999 ) {
                        // 対象者から情報を取得
                        List< CharacterCore > targetChrList = new List<CharacterCore>();
                        // targetId selects who receives the buff, and every recipient is also
                        // collected in targetChrList. Any id not listed here buffs nobody.
                        switch (ctrl.mCardData.mAbilityData[abilityLoop].targetId)
                        {
                            // 自分.
                            case 1:
                                // Owner was set to this just above, so this buffs the activating
                                // character itself.
                                ctrl.mCurrentSupportBase.Owner.GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                targetChrList.Add( this );
                                break;
                            // パーティーリーダー. ただリーダーの方が下にいる場合、メンバー側が音声再生される.
                            case 2:
                                // Only the first LEADER-flagged member of Team1P_List receives the
                                // buff; the break stops the search there.
                                List< CharacterCore > LeaderList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < LeaderList.Count; loop++ )
                                {
                                    if ( Utility.tstFLAG( LeaderList[loop].mChrF , (uint)CharacterCore.eChrF.LEADER ) )
                                    {
                                        LeaderList[loop].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                        targetChrList.Add( LeaderList[ loop ] );
                                        break;
                                    }
                                }
                                break;
                            // パーティーだけ.
                            case 3:
                                List< CharacterCore > PartyOnlyList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < PartyOnlyList.Count; loop++ )
                                {
                                    // Every member of Team1P_List is buffed with no flag filter.
                                    PartyOnlyList[loop].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( PartyOnlyList[ loop ] );
                                }
                                break;
                            // ロックしているキャラ.
                            case 4:
                                // Without a locked target, nobody is buffed.
                                if (mTargetChrCore != null)
                                {
                                    mTargetChrCore.GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( mTargetChrCore );
                                }
                                break;
                            // ロックしている周り.
                            case 5:
                                if (mTargetChrCore != null)
                                {
                                    mTargetChrCore.GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( mTargetChrCore );
                                    // Besides the locked target, every other enemy within radius
                                    // of it on the ground plane is buffed. For example, a target
                                    // at (0,5,0) and an enemy at (3,0,4) are 5 apart, so a radius
                                    // of 5 includes that enemy, because the test is <=.
                                    List<CharacterCore> AroundTeamList = App.LocalSystem<CharacterSystem>.Instance.TeamEnemy_List;
                                    for (int loop = 0; loop < AroundTeamList.Count; loop++)
                                    {
                                        if (mTargetChrCore != AroundTeamList[loop])
                                        {
                                            float range = ctrl.mCardData.mAbilityData[abilityLoop].radius;
                                            Vector3 tPos = mTargetChrCore.transform.position;
                                            Vector3 cPos = AroundTeamList[loop].transform.position;
                                            // Zeroing both heights means vertical separation never
                                            // counts toward the range.
                                            tPos.y = cPos.y = 0.0f;
                                            float distance = Vector3.Distance(tPos, cPos);
                                            if (distance <= range)
                                            {
                                                AroundTeamList[loop].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                                targetChrList.Add( AroundTeamList[loop] );
                                            }
                                        }
                                    }
                                }
                                break;
                            // 自分の周り.
                            case 6:
                                // Distance is measured from this character to each enemy, and only
                                // TeamEnemy_List members can be hit.
                                List<CharacterCore> EnemyTeamList = App.LocalSystem<CharacterSystem>.Instance.TeamEnemy_List;
                                for (int loop = 0; loop < EnemyTeamList.Count; loop++)
                                {
                                    float range = ctrl.mCardData.mAbilityData[abilityLoop].radius;
                                    Vector3 tPos = transform.position;
                                    Vector3 cPos = EnemyTeamList[loop].transform.position;
                                    tPos.y = cPos.y = 0.0f;
                                    float distance = Vector3.Distance(tPos, cPos);
                                    if (distance <= range)
                                    {
                                        EnemyTeamList[loop].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                        targetChrList.Add( EnemyTeamList[loop] );
                                    }
                                }
                                break;
                            // PLAYERのリーダーだけ.
                            case 7:
                                List< CharacterCore > LeadersList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < LeadersList.Count; loop++ )
                                {
                                    if ( Utility.tstFLAG( LeadersList[ loop ].mChrF , (uint)CharacterCore.eChrF.LEADER ) )
                                    {
                                        // Only the first LEADER-flagged character in the list is
                                        // examined; if that one is a CPU, the loop still
                                        // breaks and no one is buffed.
                                        if ( !Utility.tstFLAG( LeadersList[ loop ].mChrF , (uint)CharacterCore.eChrF.CPU ) )
                                        {
                                            LeadersList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                            targetChrList.Add( LeadersList[ loop ] );
                                        }
                                        break;
                                    }
                                }
                                break;
                            // PLAYERのCPUだけ.
                            case 8:
                                List< CharacterCore > CPUList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < CPUList.Count; loop++ )
                                {
                                    // Every party member flagged CPU receives the buff.
                                    if ( Utility.tstFLAG( CPUList[ loop ].mChrF , (uint)CharacterCore.eChrF.CPU ) )
                                    {
                                        CPUList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                        targetChrList.Add( CPUList[ loop ] );
                                    }
                                }
                                break;
                            // 全て（リーダー除く）.
                            case 9:
                                // 1P
                                List< CharacterCore > AllCharaList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < AllCharaList.Count; loop++ )
                                {
                                    // リーダーは除く.
                                    if ( !Utility.tstFLAG( AllCharaList[ loop ].mChrF , (uint)CharacterCore.eChrF.LEADER ) )
                                    {
                                        AllCharaList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                        targetChrList.Add( AllCharaList[ loop ] );
                                    }
                                }
                                // 敵側.
                                AllCharaList = App.LocalSystem<CharacterSystem>.Instance.TeamEnemy_List;
                                for ( int loop = 0; loop < AllCharaList.Count; loop++ )
                                {
                                    // On the enemy side no leader exclusion applies, so every
                                    // enemy is buffed.
                                    AllCharaList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( AllCharaList[ loop ] );
                                }
                                break;
                            // 全て.
                            case 10:
                                // 1P
                                AllCharaList = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
                                for ( int loop = 0; loop < AllCharaList.Count; loop++ )
                                {
                                    AllCharaList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( AllCharaList[ loop ] );
                                }
                                // 敵側.
                                AllCharaList = App.LocalSystem<CharacterSystem>.Instance.TeamEnemy_List;
                                for ( int loop = 0; loop < AllCharaList.Count; loop++ )
                                {
                                    AllCharaList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( AllCharaList[ loop ] );
                                }
                                break;
                            // 敵全て.
                            case 11:
                                // 敵側.
                                AllCharaList = App.LocalSystem<CharacterSystem>.Instance.TeamEnemy_List;
                                for ( int loop = 0; loop < AllCharaList.Count; loop++ )
                                {
                                    AllCharaList[ loop ].GiveBuff(ctrl.mCardData.mAbilityData[abilityLoop], false, SupportSkillCount, true);
                                    targetChrList.Add( AllCharaList[ loop ] );
                                }
                                break;
                        } // switch

                        // 対象者に使用回数を渡す.
                        for (int loop = 0; loop < targetChrList.Count; ++loop)
                        {
                            // 最後のスタックバフを使用したので死亡が解除されるバフ画あった場合は、ここで死亡を解除する.
                            // デバフだった場合は関係ないので、リバイバルしない.
                            CharacterCore chkChr = targetChrList[loop];
                            // リバイバルがどうか確認.
                            if ( chkChr != null ) { 
                                // After the buffs are given, any recipient that now holds a
                                // REVIVAL buff is restored to mMaxLife and has all three death
                                // flags cleared. Recipients without one keep their death state,
                                // but every non-null recipient still gets the trigger effect.
                                if ( chkChr.CheckBuff( ChrParam.BuffElement.eBuffType.REVIVAL , -1 , null , null , null , true , true ).Count > 0 ) {
                                    // 回復させる.
                                    chkChr.mStatus.mLife = chkChr.mStatus.mMaxLife;
                                    // 死亡しない場合は、死亡フラグを初期化. 
                                    Utility.clrFLAG( ref chkChr.mChrF , (uint)CharacterCore.eChrF.DEAD | (uint)CharacterCore.eChrF.DEAD_DOWNFLAG | (uint)CharacterCore.eChrF.DEAD_DOWNFLAG_EDGE );
                                }
                                // バフのトリガーエフェクトを作成.
                                chkChr.BuffTrigerEffGenerate( ctrl.mCardData.mAbilityData[abilityLoop].abilityType );
                            }
                        }
                    } // if
                } // for

                // セットアップ.
                ctrl.mCurrentSupportBase.Init();
                // Init and InitAfter run only after every ability has been applied, so the support
                // component starts with the buffs already in place.
                ctrl.mCurrentSupportBase.InitAfter();
            }                   // if
        }                       // if
    }

    //----------------------------------------------------------------
    // スキルカウント数を通知.
    private int checkSkillCount( ChrParam.BuffElement.eBuffType type )
    {
        // Recovery and revival types return 1, attack types return the -999 skip marker, and every
        // other type keeps the default of -1, which is passed to GiveBuff unchanged.
        int SupportSkillCount = -1;
        switch( type )
        {
            case ChrParam.BuffElement.eBuffType.HP_RECOVERY:
            case ChrParam.BuffElement.eBuffType.REVIVAL:
            case ChrParam.BuffElement.eBuffType.GAUGE_RECOVERY:
            case ChrParam.BuffElement.eBuffType.FAINT_RECOVERY:
            case ChrParam.BuffElement.eBuffType.SPATK_RECOVERY:
            case ChrParam.BuffElement.eBuffType.SUPPORT_RECOVERY:
                SupportSkillCount = 1;
                break;
            case ChrParam.BuffElement.eBuffType.ATTACK_PER:
            case ChrParam.BuffElement.eBuffType.ATTACK_CHARA_ATK:
            case ChrParam.BuffElement.eBuffType.ATTACK_SUB_CHARA_ATK:
            case ChrParam.BuffElement.eBuffType.ATTACK_FIX_VALUE:
            case ChrParam.BuffElement.eBuffType.ATTACK_SHOT:
            case ChrParam.BuffElement.eBuffType.ATTACK_SHOT_TARGET:
                SupportSkillCount = -999;
                break;
            default:
                break;
        }
        return SupportSkillCount;
    }

    //----------------------------------------------------------------
    // 他キャラの修正のチェック.
    //----------------------------------------------------------------
    public void throwUpdate()
    {
        // Nothing happens unless this character has a throw pending (SEE_THROW).
        if ( !Utility.tstFLAG( mEtcF, (uint)eEtcF.SEE_THROW ) )
        {
            return;
        }
        
        // throwExec sets SEE_DAMAGE, so once a throw has been carried out this check stops it from
        // running again.
        if ( Utility.tstFLAG( mEt2F , (uint)eEt2F.SEE_DAMAGE ) )
        {
            return;
        }

        bool failed = false;

        // 投げられる側が死亡した.
        if ( Utility.tstFLAG( mNo2F , (uint)eNo2F.SEE_ACTION )  && mThrowChr != null && mThrowChr.isDead( true ))
        {
            // Failure A: while SEE_ACTION is set, the character being thrown has died.
            print( "throwUpdate : " + name + ", failed-A" );
            failed = true;
        }
        else if ( !Utility.tstFLAG( mNo2F , (uint)eNo2F.SEE_ACTION_PRG ) )
        {
            // 投げた側のキャラが死亡した.
            if ( Utility.tstFLAG( mPrgF , (uint)ePrgF.DEAD ) && !Utility.tstFLAG( mDmgF , (uint)eDmgF.ETC06 ) )
            {
                // Failure B0: the thrower is marked DEAD in its progress flags, unless the ETC06
                // damage flag is set.
                print( "throwUpdate : " + name + ", failed-B0" );
                failed = true;
            }
            // 投げた側のキャラが死亡した.
            else if ( isDead(true) )
            {
                print( "throwUpdate : " + name + ", failed-B1" );
                // DEAD is recorded in mPrgF, so later calls take the B0 path.
                Utility.orFLAG( ref mPrgF , (uint)ePrgF.DEAD );
                failed = true;
            }
            // 投げる参照無し.
            else if ( Utility.tstFLAG( mEtcF , (uint)eEtcF.SEE_COLLI_ATTACHED ) )
            {
                // throwExec puts SEE_COLLI_ATTACHED on the thrown character, so a character that
                // is currently being thrown cannot start its own throw.
                print( "throwUpdate : " + name + ", failed-B2" );
                failed = true;
            }
        }

        if ( !failed )
        {
            // A negative down-animation number returns early without marking failure, so mThrowChr
            // stays pending and is checked again on the next call.
            if ( mTdownAnimNo < 0 ) { return; }

            // ダウンさせるキャラの制御.
            if ( Utility.tstFLAG( mEtcF , (uint)CharacterCore.eEtcF.SEE_CHRDOWN ) &&
                 mThrowChr != null )
            {
                // The throw fails if the target is already being thrown or downed, still has a
                // down timer running, or has marked damage on itself.
                if (  Utility.tstFLAG( mThrowChr.mNotF , (uint)CharacterCore.eNotF.THROW | (uint)CharacterCore.eNotF.TDOWN ) ||
                      mThrowChr.NTDownTimer > 0.0001f )
                {
                    print( "throwUpdate : " + name + ", failed-D" );
                    failed = true;
                }
                else if ( Utility.tstFLAG( mThrowChr.mNo2F , (uint)eNo2F.DMG_SET_ONESELF ) ) {
                    print( "throwUpdate : " + name + ", failed-D" );
                    failed = true;
                }
            }
        }

        if ( !failed )
        {
            // Any other character with SEE_THROW also fails this throw. If two characters attempt
            // a throw in the same frame, each sees the other and both fail.
            foreach ( CharacterCore other in App.LocalSystem<CharacterSystem>.Instance.ChrCtrlList() )
            {
                if ( other == this ) { continue; }

                if ( Utility.tstFLAG( other.mEtcF , (uint)CharacterCore.eEtcF.SEE_THROW ) )
                {
                    print( "throwUpdate : " + name + ", failed-E" );
                    failed = true;
                    break;
                }
            }
        }

        if ( !failed )
        {
            if ( mThrowChr != null )
            {
                // On success the target reference is kept, so throwUpdateAfter leaves the throw
                // flags in place.
                throwExec( ref mThrowChr );
            }
            return;
        }

        if ( mThrowChr != null ) {
            // On failure, the target's DMG_SET_CHARACTER bit is cleared and the reference is
            // dropped; the next throwUpdateAfter then clears this character's see-throw flags.
            Utility.clrFLAG( ref mThrowChr.mNo2F , (uint)CharacterCore.eNo2F.DMG_SET_CHARACTER );
        }
        mThrowChr = null;
    }

    //----------------------------------------------------------------
    // 他キャラの修正のチェック.
    //----------------------------------------------------------------
    public void throwUpdateAfter()
    {
        // Flags are cleared only when no throw target remains, which after throwUpdate means the
        // throw failed or never had a target.
        if ( mThrowChr == null )
        {
            Utility.clrFLAG( ref mEtcF , (uint)CharacterCore.eEtcF.SEE_THROW | (uint)CharacterCore.eEtcF.SEE_AIRDOWN | (uint)CharacterCore.eEtcF.SEE_CHRDOWN );
            Utility.clrFLAG( ref mEt2F , (uint)CharacterCore.eEt2F.DMG_SET_CHR );
        }
    }
    
    //----------------------------------------------------------------
    // 投げ処理を実行する.
    //----------------------------------------------------------------
    private void throwExec( ref CharacterCore throwChr )
    {
        if ( throwChr == null )
        {
            return;
        }
        
        // The log line records both names and the two animation numbers handed over.
        print( "throwExec: SUCCESS " + name + "->" + throwChr.name + ", ThrowAnim:" + mThrowAnimNo + ", TDownAnm:" + mTdownAnimNo);
        
        // SEE_DAMAGE is set on both characters, which makes throwUpdate return early for the
        // thrower from now on.
        Utility.orFLAG( ref mEt2F , (uint)CharacterCore.eEt2F.SEE_DAMAGE );
        Utility.orFLAG( ref throwChr.mEt2F , (uint)CharacterCore.eEt2F.SEE_DAMAGE );
        throwChr.TdownAnimNo = mTdownAnimNo;
        throwChr.DmgChr = this;
        throwChr.TdownChr = this;
        // The thrown character is marked as attached and takes this character as both damage
        // source and down source, along with the down animation.
        Utility.orFLAG( ref throwChr.mEtcF , (uint)eEtcF.SEE_COLLI_ATTACHED );
        // Unless both characters have SEE_ACTION_PRG, the thrown character's own SEE_THROW and
        // SEE_CHRDOWN are cleared, so it stops pursuing its own throw.
        if ( !Utility.tstFLAG( mNo2F , (uint)eNo2F.SEE_ACTION_PRG ) ||
             !Utility.tstFLAG( throwChr.mNo2F , (uint)eNo2F.SEE_ACTION_PRG ) )
        {
            Utility.clrFLAG( ref throwChr.mEtcF , (uint)eEtcF.SEE_THROW | (uint)eEtcF.SEE_CHRDOWN );
        }
    }
}
