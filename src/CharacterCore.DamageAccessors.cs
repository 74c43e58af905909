using UnityEngine;
using System;
using System.Collections.Generic;

using App;

using static ChrDefine;
using static ChrParam;
using Attr = ChrParam.ColInfo.HitAttr.Attr;
using Def = ChrParam.ColInfo.HitDefend.Def;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Works out the defender's reaction state (mDmgSta), hit point and the DMGF flags in Work from
    /// the attack and the defender's current state.
    /// </summary>
    public void setDamageParam(AtkCtrl atkCtrl , AtkParam atkParam , ref AtkWork Work , CharacterCore ChrAtk)
    {
        // Flags are rebuilt from zero on every hit, so nothing from an earlier hit carries into
        // mDmgF. Flags that span the frame are read from mDmgFBuf instead.
        Work.mDmgF = 0;

        // With no attacker, life state 0 selects the first parameter list.
        int atkerLifeState = 0;
        if( ChrAtk != null ) atkerLifeState = ChrAtk.LifeState;
        mDmgPowLv		= atkParam.PowLv;
        mDmgMaterial	= atkParam.getAtkParamList( atkerLifeState ).Material;


        // Within one damage frame the recorded hit point can only move downward. HIGH takes the
        // new point, MID changes only to LOW, and LOW is kept.
        if(Work.mbDmgFrm) {
            switch(mDmgPoint) {
                case AtkCtrl.ePOINT.HIGH:mDmgPoint = atkParam.Point;break;
                case AtkCtrl.ePOINT.MID:
                    if(atkParam.Point == AtkCtrl.ePOINT.LOW) {
                        mDmgPoint = atkParam.Point;
                    }
                break;
                case AtkCtrl.ePOINT.LOW:break;
            }
        } else {
            mDmgPoint = atkParam.Point;
        }
        if(!mAnmF.tstFLAG((uint)AnimF.STUN)
        && !mPrgF.tstFLAG((uint)ePRG.JUMP)
        && atkParam.PowLv == 0 ) {
            mWeakStart = true;
        }

        if(!atkCtrl.ThrF.tstFLAG((uint)AtkCtrl.eTHRF.NO))
        {
                Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.CRITICAL );
        }
        if( mAnmF.tstFLAG( (UInt32)ChrDefine.AnimF.D_THROW_BACK | (UInt32)ChrDefine.AnimF.D_IAIGIRI_BACK | (UInt32)ChrDefine.AnimF.D_NTDOWN ) ) 
        {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.CRITICAL );
        }
        // This must follow the two CRITICAL sets so that clearing wins. It applies when both
        // sides' attacks are throws that lack eTHRF.NO. Our own throw must be KO_THROW or still
        // alive.
        if(atkCtrl.AtrF.tstFLAG((uint)Attr.THROW)
        && atkCtrl.ThrF.tstFLAG((uint)AtkCtrl.eTHRF.NO)
        && mAtkCtrl.AtrF.tstFLAG((uint)Attr.THROW)
        && mAtkCtrl.ThrF.tstFLAG((uint)AtkCtrl.eTHRF.NO)) {
            if(mAtkCtrl.Flag.tstFLAG((uint)Def.KO_THROW)
            || mAtkCtrl.LifeTime > 0.0001f) {
                Utility.clrFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.CRITICAL );
                Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.THROW_FIGHT_BACK );
            }
        }
        if(atkCtrl.AtkF.tstFLAG((UInt32)Attr.EXECEPT)) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.DARK );
        }
        if(atkCtrl.AtkF.tstFLAG((UInt32)Attr.AVOIDABLE)) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.GUARD_SUCCESS );
        }
        if( mPrgF.tstFLAG( (uint)ePRG.FALL ) 
         || mAnmF.tstFLAG( (uint)( AnimF.FALL | AnimF.AIR_FALL ) ) ) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.FALLSTOP );
        }
        if(atkCtrl.AtkF.tstFLAG((UInt32)Attr.NO_GI_DMG)) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.AVOID_DMG );
        }
        if(atkCtrl.AtkF.tstFLAG((UInt32)Attr.NO_GI_KNOCK)) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.GUARD_DMGDOWN );
        }
        if( ( !mEtcF.tstFLAG(	(uint)ETCF.GUARD_DMG_DOWN) || atkCtrl.AtkF.tstFLAG((uint)Attr.GUARD_DMG_DOWN) ) ) {
            if(atkCtrl.AtkF.tstFLAG((UInt32)Attr.GUARDABLE)) {
                Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.GUARD_DMGDOWN_GA );
            }
        }


        if( atkCtrl.AtrF.tstFLAG( (UInt32)Attr.CMN_ASSIST ) ) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.ADDGAUGE );
        }
        if( atkCtrl.AtrF.tstFLAG( (UInt32)Attr.CMN_ORDINARY ) ) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.ADDGAUGE_ORDINARY );
        }
        if( atkCtrl.AtrF.tstFLAG( (UInt32)Attr.NOTKENGEKI ) || atkParam.getAtkParamList( 0 ).Flags.AtrF.NOTKENGEKI ) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.UNKIKENGEKI );
        }

        if( !Utility.tstFLAG(atkCtrl.AtrF, (uint)Attr.THROW) ||  Utility.tstFLAG(atkCtrl.AtrF, (uint)Attr.CTH_NG) ) {
            if( !Utility.tstFLAG(Work.mDmgF, (uint)AtkWork.DMGF.GUARD_BREAK) &&  mAnmF.tstFLAG( (uint)AnimF.SPGUARD ) ) {
                Utility.orFLAG(  ref Work.mDmgF , (uint)AtkWork.DMGF.GUARD_DAMAGING );
            }
        }
        bool	mbAirDmgAnm = false;
        if(mPrgF.tstFLAG( (uint)ePRG.FALL) ) {
            mbAirDmgAnm = true;
        }
        if(mAnmF.tstFLAG( (uint)(AnimF.FALL|AnimF.AIR_FALL)) ) {
            mbAirDmgAnm = true;
        }
        // A previous hit in the same damage frame that left the character airborne keeps this hit
        // on the air table.
        if(Work.mbDmgFrm && Utility.tstFLAG(Work.mDmgFBuf , (uint)AtkWork.DMGF.AIR) ) {
            mbAirDmgAnm = true;
        }

        if(mbAirDmgAnm) {
            AtkCtrl.eDMGSTA		dmgSta = atkParam.getAtkParamList( atkerLifeState ).DmgStaAir;

            if( Utility.tstFLAG(Work.mDmgF, (uint)AtkWork.DMGF.GUARD_DAMAGING)
            &&  atkParam.getAtkParamList( atkerLifeState ).DmgStaLandC == AtkCtrl.eDMGSTA.BOUND ) {
                dmgSta = AtkCtrl.eDMGSTA.BOUND;
            }
            if(dmgSta == AtkCtrl.eDMGSTA.NOACTION) {
                mDmgSta = AtkCtrl.eDMGSTA.NOACTION;
            } else {
                // Only BUTT, UKI, TATA and BOUND are kept in the air; any other table value
                // becomes UKI.
                switch(dmgSta) {
                    case AtkCtrl.eDMGSTA.BUTT:	mDmgSta = AtkCtrl.eDMGSTA.BUTT;break;
                    case AtkCtrl.eDMGSTA.UKI:	mDmgSta = AtkCtrl.eDMGSTA.UKI;break;
                    case AtkCtrl.eDMGSTA.TATA:	mDmgSta = AtkCtrl.eDMGSTA.TATA;break;
                    case AtkCtrl.eDMGSTA.BOUND:
                        // BOUND re-enables the height check wherever it is chosen, except in the
                        // stunned KUZU branch below.
                        Utility.clrFLAG(ref mEtcF , (uint)ETCF.NODMG_HEIGHT_CHECK);
                        mDmgSta = AtkCtrl.eDMGSTA.BOUND;
                    break;
                    default:			mDmgSta = AtkCtrl.eDMGSTA.UKI;break;
                }
            }
            if(mEtcF.tstFLAG((uint)ETCF.STANCE_CHARGED)
            && atkCtrl.AtkF.tstFLAG((uint)Attr.NO_ANY_DMG_KNOCK_S)) {
                mDmgSta = AtkCtrl.eDMGSTA.METEOR;
            }

            // A stun-charge overflow overrides whatever was chosen above, including NOACTION and
            // METEOR. The local dmgSta is also set so that FLINCH follows.
            if( execStunChargeAdd( (float)atkParam.mStunCharge ) ) {
                dmgSta = mDmgSta = AtkCtrl.eDMGSTA.STUN;
            }

            // FLINCH tests the raw table value, not the mapped mDmgSta. An air table value of STUN
            // still flinches even though the switch above maps it to UKI.
            if( dmgSta == AtkCtrl.eDMGSTA.STUN ) {
                Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.FLINCH );
            }
        } else {
            AtkCtrl.eDMGSTA	dmgSta;
            // Guard-damaging hits use the LandC column instead of the normal land column.
            if( Utility.tstFLAG(Work.mDmgF, (uint)AtkWork.DMGF.GUARD_DAMAGING) )
                  dmgSta = atkParam.getAtkParamList( atkerLifeState ).DmgStaLandC;
             else dmgSta = atkParam.getAtkParamList( atkerLifeState ).DmgStaLand;

            if(dmgSta == AtkCtrl.eDMGSTA.NOACTION) {
                mDmgSta = AtkCtrl.eDMGSTA.NOACTION;
            } else if(mAnmF.tstFLAG( (uint)AnimF.FORCED ) ) {
                mDmgSta = AtkCtrl.eDMGSTA.UKI;
                switch(dmgSta) {
                    default:			mDmgSta = AtkCtrl.eDMGSTA.UKI;break;
                    case AtkCtrl.eDMGSTA.TATA:	mDmgSta = AtkCtrl.eDMGSTA.TATA;break;
                    case AtkCtrl.eDMGSTA.KIRI:	mDmgSta = AtkCtrl.eDMGSTA.KIRI;break;
                    case AtkCtrl.eDMGSTA.BUTT:	mDmgSta = AtkCtrl.eDMGSTA.BUTT;break;
                    case AtkCtrl.eDMGSTA.BOUND:
                        Utility.clrFLAG(ref mEtcF , (uint)ETCF.NODMG_HEIGHT_CHECK);
                        mDmgSta = AtkCtrl.eDMGSTA.BOUND;
                    break;
                }
            } else if(mAnmF.tstFLAG( (uint)AnimF.STUN ) && mDmgSta == AtkCtrl.eDMGSTA.KUZU) {
                switch(dmgSta) {
                    case AtkCtrl.eDMGSTA.TATA:	mDmgSta = AtkCtrl.eDMGSTA.TATA;break;
                    case AtkCtrl.eDMGSTA.BUTT:	mDmgSta = AtkCtrl.eDMGSTA.BUTT;break;
                    case AtkCtrl.eDMGSTA.BOUND:	mDmgSta = AtkCtrl.eDMGSTA.BOUND;break;
                    default:
                        // IS_DMGSTAFLOAT is indexed by the enum's integer value, so it must have
                        // an entry for every eDMGSTA value.
                        if( AtkCtrl.IS_DMGSTAFLOAT[ ( int )atkParam.getAtkParamList( atkerLifeState ).DmgStaAir ] ) {
                            mDmgSta = atkParam.getAtkParamList( atkerLifeState ).DmgStaAir;
                        } else {
                            mDmgSta = AtkCtrl.eDMGSTA.UKI;
                        }
                    break;
                }
            } else {
                // Ground values not listed here, such as KIRI or METEOR, become NONE.
                switch(dmgSta) {
                    case AtkCtrl.eDMGSTA.NONE:	mDmgSta = AtkCtrl.eDMGSTA.NONE;break;
                    case AtkCtrl.eDMGSTA.NONE_M:	mDmgSta = AtkCtrl.eDMGSTA.NONE_M;break;
                    case AtkCtrl.eDMGSTA.BUTT:	mDmgSta = AtkCtrl.eDMGSTA.BUTT;break;
                    case AtkCtrl.eDMGSTA.UKI:	mDmgSta = AtkCtrl.eDMGSTA.UKI;break;
                    case AtkCtrl.eDMGSTA.TATA:	mDmgSta = AtkCtrl.eDMGSTA.TATA;break;
                    case AtkCtrl.eDMGSTA.KUZU:	mDmgSta = AtkCtrl.eDMGSTA.KUZU;break;
                    case AtkCtrl.eDMGSTA.YORO:	mDmgSta = AtkCtrl.eDMGSTA.YORO;break;
                    case AtkCtrl.eDMGSTA.STUN:	mDmgSta = AtkCtrl.eDMGSTA.STUN;break;
                    case AtkCtrl.eDMGSTA.BOUND:
                        Utility.clrFLAG(ref mEtcF , (uint)ETCF.NODMG_HEIGHT_CHECK);
                        mDmgSta = AtkCtrl.eDMGSTA.BOUND;
                    break;
                    default:			mDmgSta = AtkCtrl.eDMGSTA.NONE;break;
                }
            }
            if( execStunChargeAdd( (float)atkParam.mStunCharge) ) {
                dmgSta = mDmgSta = AtkCtrl.eDMGSTA.STUN;
            }
            if( dmgSta == AtkCtrl.eDMGSTA.STUN ) {
                Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.FLINCH );
            }
        }

        // Armor checks run after the stun-charge step, so armor can still turn a STUN into
        // NOACTION, while the FLINCH flag set above stays set. They are skipped when there is no
        // attacker, the attacker is in SPARMOR, the hit is expected to kill, or the attack opts
        // out.
        if( ChrAtk != null 
        &&! ChrAtk.mAnmF.tstFLAG( (uint)AnimF.SPARMOR )
        &&! Work.mbExpectDead
        &&! atkCtrl.AtkF.tstFLAG((UInt32)Attr.SPARMOR_NOT )
        &&! atkParam.getAtkParamList(0).Flags.AtkF.NOSPARMOR
        ) {
            if( CheckBuff( BuffElement.eBuffType.SUPERARMOR ).Count > 0 ) {
                mDmgSta = AtkCtrl.eDMGSTA.NOACTION;
            }
            if( ChrAtk.CheckBuff( BuffElement.eBuffType.ATTR_PERFORMANCE_CHANGE ).Count > 0 ) {
                // The table is indexed [attacker material, defender material]. A factor below 1.0,
                // e.g. 0.5, means the hit cannot stagger.
                float performance_change = ChrTypeDamage[(int)ChrAtk.mStatus.ChracterMaterial , (int)mStatus.ChracterMaterial];
                
                if( performance_change < 1.0f ) {
                    mDmgSta = AtkCtrl.eDMGSTA.NOACTION;
                }
            }
            if( mEtcF.tstFLAG( (uint)ETCF.DMG_SP_ARMOR ) ) {
                mDmgSta = AtkCtrl.eDMGSTA.NOACTION;

                // Each armored hit uses up one point of SuperArmorPower, which stops at zero and
                // never goes negative.
                if( mAnimParam.SuperArmorPower > 0 ) --mAnimParam.SuperArmorPower;
            }
        }

        // Any reaction other than NOACTION cancels the current inertial speed and acceleration.
        if( mDmgSta != AtkCtrl.eDMGSTA.NOACTION ) {
            mISpd = mIAcl = 0.0f;
        }
        // This must run before the BACKSTEP test. Floating reactions clear mbDirBack, so they
        // never get BACKSTEP.
        if( AtkCtrl.IS_DMGSTAFLOAT[ ( int )mDmgSta ] ) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.AIR );
            Work.mbDirBack = false;
        }
        if(Work.mbDirBack) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.BACKSTEP );
        }
        // These flags always come from parameter list 0, whatever the attacker's life state.
        if(atkParam.getAtkParamList(0).Flags.AtkF.WAYTOBASEME) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.MOVE_TO_DAMAGER );
        }
        if(atkParam.getAtkParamList(0).Flags.AtrF.FORCESTAND) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.FORCE_STAND );
        }
        if(atkParam.getAtkParamList(0).Flags.AtrF.NODMGDOWN) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.NO_DMG_DOWN );
        }
        if(atkParam.getAtkParamList(0).Flags.AtrF.NODMGDAMAGING) {
            Utility.orFLAG( ref Work.mDmgF , (uint)AtkWork.DMGF.NO_DMG_DAMAGING );
        }
        if(mDmgSta == AtkCtrl.eDMGSTA.AERIAL_START && ChrAtk != null) {
            Utility.orFLAG( ref ChrAtk.mEt2F , (uint)Et2F.ATTACHED_START );
        }
    }


    /// <summary>
    /// Applies hit stop for a hit on ChrT. Returns false only when the computed stop is negative.
    /// </summary>
    public bool atkExecHitSlow( AtkCtrl Atk , AtkParam atkParam , CharacterCore ChrT , AtkWork Work = null ) {
        bool	fexec = false;
        // HitSlow is in frames and is rounded up before conversion. For example, 4.2 becomes 5
        // frames, which at 60 fps is about 0.083 s. The list is chosen by this character's
        // LifeState.
        float	hit_stop = Mathf.Ceil( atkParam.getAtkParamList(LifeState).HitSlow );

        // The boss-rush bonus can only lengthen the stop, never shorten it.
        if ( Utility.tstFLAG( ChrT.mPr2F, ( uint )Pr2F.TIME_HIT_BONUS ) 
        &&( App.LocalSystem<ActionSystem>.Instance != null )
        &&( App.LocalSystem<ActionSystem>.Instance.mGameParameter != null ) 
        &&( App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBossRushTimeHitStop > hit_stop ) )
        {
            hit_stop = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBossRushTimeHitStop;
        }

        hit_stop /= App.LocalSystem<AppSystem>.Instance.fps;

        // A zero stop is still applied, while a negative one is skipped.
        if(hit_stop >= 0.0f ) {
            if( !App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbHitStopOnlyParty )
            {
                // Id 0 applies the stop to everyone. Otherwise the attacker and the target are
                // slowed one at a time by their unique ids.
                App.LocalSystem<ActionSystem>.Instance.setHitSlow(  0 ,
                                                        0.0f ,
                                                        hit_stop ,
                                                        atkParam.getAtkParamList(LifeState).HitSlowRate ,
                                                        this ,
                                                        ChrT );
            }
            else
            {
                App.LocalSystem<ActionSystem>.Instance.setHitSlow(  mUniqueId ,
                                                        0.0f ,
                                                        hit_stop ,
                                                        atkParam.getAtkParamList(LifeState).HitSlowRate ,
                                                        this ,
                                                        ChrT );

                App.LocalSystem<ActionSystem>.Instance.setHitSlow(  ChrT.mUniqueId ,
                                                        0.0f ,
                                                        hit_stop ,
                                                        atkParam.getAtkParamList(LifeState).HitSlowRate ,
                                                        this ,
                                                        ChrT );
            }
            fexec = true;
        }

        return fexec;
    }
   	/// <summary>
   	/// This overload always slows only the two characters, ignores mbHitStopOnlyParty and adds no
   	/// boss-rush bonus.
   	/// </summary>
   	void atkExecHitSlow(float hitSlow , float hitSlowRate , CharacterCore ChrT) {
        float	hit_stop;

            hit_stop = Mathf.Ceil(hitSlow) / App.LocalSystem<AppSystem>.Instance.fps;
            if(hit_stop >= 0.0f) {
                App.LocalSystem<ActionSystem>.Instance.setHitSlow(  mUniqueId ,
                                                        0.0f ,
                                                        hit_stop ,
                                                        hitSlowRate ,
                                                        this ,
                                                        ChrT );
                App.LocalSystem<ActionSystem>.Instance.setHitSlow(  ChrT.mUniqueId ,
                                                        0.0f,
                                                        hit_stop,
                                                        hitSlowRate,
                                                        this,
                                                        ChrT );
            }
    }
    /// <summary>
    /// Converts frame-based stiffness from the attack data into seconds. The mode is stored even
    /// when it is invalid.
    /// </summary>
    public void setDamageStiff( ChrDefine.eSTIFF nMode , CharacterCore ChrAtk , AtkCtrl atkCtrl , AtkParam atkParam , ref AtkWork Work) {
        mStiffWaitRes = nMode;
        GameParameter.Substance gameParameter = App.LocalSystem<ActionSystem>.Instance.mGameParameter;
        switch(nMode) {
            case ChrDefine.eSTIFF.DMG:
                mStiffDmg    = (float)atkParam.getAtkParamList(0).StiffDamage / App.LocalSystem<AppSystem>.Instance.fps;
                if(Utility.tstFLAG(Work.mDmgF , (uint)AtkWork.DMGF.GUARD_DAMAGING) ) {
                    mStiffDmg += (float)atkParam.getAtkParamList(0).StiffDamageAddC / App.LocalSystem<AppSystem>.Instance.fps;
                }
                // The nonzero check keeps a zero stiffness at zero even if DiffFPS is 0, since 0/0
                // would give NaN.
                if( mStiffDmg != 0 ) mStiffDmg /= App.LocalSystem<AppSystem>.Instance.DiffFPS;


                // Down stiffness gets DEFSTIFF_DOWN added and is not scaled by DiffFPS.
                mStiffDown   = (float)atkParam.getAtkParamList(0).StiffDown + DEFSTIFF_DOWN;
                mStiffDown  /= App.LocalSystem<AppSystem>.Instance.fps;
            break;
            case ChrDefine.eSTIFF.GUARD:
                mStiffGuard  = (float)atkParam.getAtkParamList(0).StiffGuard / App.LocalSystem<AppSystem>.Instance.fps;

                if ( mStiffGuard < 0.0f )
                {
                    mStiffGuard = 0.0f;
                }

                if( mStiffGuard != 0 ) mStiffGuard /= App.LocalSystem<AppSystem>.Instance.DiffFPS;
            break;
            case ChrDefine.eSTIFF.UKEMI:
                mStiffUkemi  = (float)atkParam.getAtkParamList(0).AirStiffUkemi / App.LocalSystem<AppSystem>.Instance.fps;
                if(Utility.tstFLAG(Work.mDmgF , (uint)AtkWork.DMGF.GUARD_DAMAGING) ) {
                    mStiffUkemi += (float)atkParam.getAtkParamList(0).AirStiffUkemiAddC / App.LocalSystem<AppSystem>.Instance.fps;
                }
                mStiffUkemi *= mStatus.Param.mBlowGainUkemiRate;
                if(!atkCtrl.AtkF.tstFLAG((uint)AtkCtrl.eATKF.NO_ADD_KNOCKBACK)) {
                    // A nonpositive interval or frame disables the reduction, which also avoids
                    // division by zero.
                    if(gameParameter.mComboStiffGain.mStiffUkemiInterval > 0.0f
                    && gameParameter.mComboStiffGain.mStiffUkemiFrame > 0.0f
                    && mDmgTime >= gameParameter.mComboStiffGain.mStiffUkemiInterval) {
                        // Each full combo interval removes mStiffUkemiFrame frames. For example,
                        // with an interval of 1.0, frame 4 and mDmgTime 2.5, floor(2.5) × 4 = 8
                        // frames, which is 8/60 s at 60 fps. The ground and air reductions stack.
                        mStiffUkemi -= Mathf.Floor(mDmgTime / gameParameter.mComboStiffGain.mStiffUkemiInterval)
                             * gameParameter.mComboStiffGain.mStiffUkemiFrame / App.LocalSystem<AppSystem>.Instance.fps;
                    }
                    if(gameParameter.mAirComboStiffGain.mStiffUkemiInterval > 0.0f
                    && gameParameter.mAirComboStiffGain.mStiffUkemiFrame > 0.0f
                    && mDmgAirTime >= gameParameter.mAirComboStiffGain.mStiffUkemiInterval) {
                        mStiffUkemi -= Mathf.Floor(mDmgAirTime / gameParameter.mAirComboStiffGain.mStiffUkemiInterval)
                                     * gameParameter.mAirComboStiffGain.mStiffUkemiFrame / App.LocalSystem<AppSystem>.Instance.fps;
                    }
                }
                // The floor is compared in frames. It is applied after the combo reductions and
                // before the DiffFPS scaling.
                if(mStiffUkemi * App.LocalSystem<AppSystem>.Instance.fps < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mStiffUkemiComboGainLimit) {
                    mStiffUkemi = (float)App.LocalSystem<ActionSystem>.Instance.mGameParameter.mStiffUkemiComboGainLimit / (float)App.LocalSystem<AppSystem>.Instance.fps;
                }
                if( mStiffUkemi != 0 ) mStiffUkemi /= App.LocalSystem<AppSystem>.Instance.DiffFPS;
            break;
            case ChrDefine.eSTIFF.RUSHTIME:
                if( Utility.tstFLAG( mPr2F , ( uint )Pr2F.TIME_HIT_BONUS ) )
                {
                    mStiffRushTime  = (float)App.LocalSystem<ActionSystem>.Instance.mGameParameter.mRushTimeStiffFrame / App.LocalSystem<AppSystem>.Instance.fps;
                    
                    if ( mStiffRushTime < 0.0f )
                    {
                        mStiffRushTime = 0.0f;
                    }

                    if ( mStiffRushTime != 0 ) mStiffRushTime /= App.LocalSystem<AppSystem>.Instance.DiffFPS;
                }
                else if( !mAnmF.tstFLAG( (uint)AnimF.STUN ) || CurrentAnimNo == AnimBase.eANIMNO.DAMAGE_CMN_RUSHTIME)
                {
                    mStiffRushTime  = 0.0f;
                }
            break;
            case ChrDefine.eSTIFF.STUN:
                if( !mAnmF.tstFLAG( (uint)AnimF.STUN ) || CurrentAnimNo == AnimBase.eANIMNO.DAMAGE_CMN_STUN)
                {
                    if( CheckBuff( BuffElement.eBuffType.FAINT ).Count > 0 ) {
                        // This resets the frame of every buff drawer, not only the faint one.
                        for( int buffNum = 0; buffNum < mStatus.mBuffDrawer.Count; ++buffNum ) {
                            mStatus.mBuffDrawer[ buffNum ].mBuffFrame = 0f;
                        }
                    }
                }
            break;
            default:
                LogError("setDamageStiff: 硬直タイプが不正\n");
            break;
        }
    }

    public CriAtomSource	AtmSrcChr	{ get { return mAtmSrcChr;	} }
    //-------------------------------------------------------------------------
    public void SetUpCharacterAtmSr( bool isPlayer , int id )
    {
        // Each call adds another CriAtomSource component. mAtmSrcChr keeps only the newest one.
        mAtmSrcChr = gameObject.AddComponent<CriAtomSource>();

        string strPlayer = string.Empty;

        if ( isPlayer ) {
            // Id 0 maps to PLAYER1 and every other id maps to PLAYER2.
            if ( id == 0 ) {
                mAtmSrcChr.player.SetCategory( Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryPLAYER1 );
                strPlayer = Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryPLAYER1;
            }
            else {
                mAtmSrcChr.player.SetCategory( Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryPLAYER2 );
                strPlayer = Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryPLAYER2;
            }
        } else {
            strPlayer = Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryBoss;
            mAtmSrcChr.player.SetCategory( Zenlavan.SingletonGO<AppSoundManager>.Instance.CategoryBoss );
        }
    
        // The SE volume is copied once at setup, so later SE volume changes are not applied to
        // this category here.
        float masterVol = CriAtomExCategory.GetVolume( Zenlavan.SingletonGO<AppSoundManager>.Instance.CategorySE );
        CriAtomExCategory.SetVolume( strPlayer , masterVol );
    }
    //-------------------------------------------------------------------------

    public void ClearStringWork()
    {
        mStringWork.Length = 0;
    }

    public ActionSystemParameter.CharacterData CharacterInfoData
    {
        get
        {
            return mCharacterInfoData;
        }

        set
        {
            mCharacterInfoData = value;
        }
    }

    public int TargetUniqueId
    {
        get
        {
            return mTargetUniqueId;
        }

        set
        {
            mTargetUniqueId = value;
        }
    }

    public CharacterCore AtkChr
    {
        get
        {
            return mAtkChr;
        }

        set
        {
            mAtkChr = value;
        }
    }

    public CharacterCore DmgChr
    {
        get
        {
            return mDmgChr;
        }

        set
        {
            mDmgChr = value;
        }
    }

    public CharacterCore ThrowChr
    {
        get
        {
            return mThrowChr;
        }

        set
        {
            mThrowChr = value;
        }
    }

    public CharacterCore TdownChr
    {
        get
        {
            return mTdownChr;
        }

        set
        {
            mTdownChr = value;
        }
    }

    public CharacterCore ThrowPairChr
    {
        get
        {
            return mThrowPairChr;
        }

        set
        {
            mThrowPairChr = value;
        }
    }

	public float ThrowDir
	{
		get
		{
			return mThrowDir;
		}

		set
		{
			mThrowDir = value;
		}
	}

	public bool bAirThrow
	{
		get
		{
			return mbAirThrow;
		}

		set
		{
			mbAirThrow = value;
		}
	}
    
	public float NTDownTimer
	{
		get
		{
            return mNTDownTimer;
		}

		set
		{
			mNTDownTimer = value;
		}
	}

    public TDownInfo tdownInfo
    {
        get
        {
            return this.mTDownInfo;
        }

        set
        {
            this.mTDownInfo = value;
        }
    }

	public bool kengekiSuccsess
	{
		get
		{
			return mKengekiSuccess;
		}
	}

	public AnimBase.eANIMNO AnmNoReq
	{
		get
		{
			return mAnmNoReq;
		}
	}

	public AnimBase.eANIMNO ThrowAnimNo
	{
		get
		{
			return mThrowAnimNo;
		}
	}

	public AnimBase.eANIMNO TdownAnimNo
	{
		get
		{
			return mTdownAnimNo;
		}

		set
		{
			mTdownAnimNo = value;
		}
	}

	public AnimBase.eANIMNO ThrowAnimNoTmp
	{
		get
		{
			return mThrowAnimNoTmp;
		}

		set
		{
			mThrowAnimNoTmp = value;
		}
	}

	public AnimBase.eANIMNO TdownAnimNoTmp
	{
		get
		{
			return mTdownAnimNoTmp;
		}

		set
		{
			mTdownAnimNoTmp = value;
		}
	}

	public AnimBase.eANIMNO LastHitAnimNo
	{
		get
		{
			return mLastHitAnimNo;
		}
	}

	public AnimBase.eANIMNO LastDmgAnimNo
	{
		get
		{
			return mLastDmgAnimNo;
		}
	}

	public ChrDefine.eAutoType ThrowEscType
	{
		get
		{
			return mThrowEscType;
		}

		set
		{
			mThrowEscType = value;
		}
	}

	public float GaugeAdd
	{
		get
		{
			return mGaugeAdd;
		}

		set
		{
			mGaugeAdd = value;
		}
	}

	public float MotHokanFrame
	{
		get
		{
			return mMotHokanFrame;
		}

		set
		{
			mMotHokanFrame = value;
		}
	}

    public Animator keepAnimator
    {
        get
        {
            // The Animator is fetched lazily and cached. It is fetched again only while the field
            // compares equal to null, which also covers a destroyed component.
            if (mAnimator == null)
            { 
                mAnimator = GetComponent<Animator>();
            }
            return mAnimator;
        }
    }

    public bool IsUsrFlag( UInt32 flag )
    {
        return mUsrF.tstFLAG( flag );
    }

    public void setUsrFlag( UInt32 flag , bool set )
    {
        if( set ) {
            Utility.orFLAG( ref mUsrF , flag );
        } else {
            Utility.clrFLAG( ref mUsrF , flag );
        }
    }
    
    public int DmgHitCount
    {
        get
        {
            return mDmgHitCount;
        }

    }

    public int ColDamageListId
    {
        get
        {
            return mColDamageListId;
        }

        set
        {
            mColDamageListId = value;
        }
    }

    public int ColDamageListIdOld
    {
        get
        {
            return mColDamageListIdOld;
        }
    }

    public string ColDamageListName
    {
        get
        {
            return mColDamageListName;
        }

        set
        {
            mColDamageListName = value;
        }
    }

    public string ColDamageListNameOld
    {
        get
        {
            return mColDamageListNameOld;
        }
    }

    
	public bool isWallHit
	{
		get
		{
			// True when a wall was hit on either axis.
			return ( mbWallHitX || mbWallHitZ );
		}
	}

	public bool isWallHitX
	{
		get
		{
			return mbWallHitX;
		}
	}

	public bool isWallHitZ
	{
		get
		{
			return mbWallHitZ;
		}
	}

	public bool CHECK_PROCESSLEVEL( ChrDefine.eProcessLevel level )
	{
		// Levels are ordered by their integer values, so a higher level includes every lower one.
		if( (int)mProcessLevel >= (int)level )
		{
			return true;
		}

		return false;
	}

	public RuntimeAnimatorController DefaultAnimatorController
	{
		get
		{
			return mDefaultAnimatorController;
		}

		set
		{
			mDefaultAnimatorController = value;
		}
	}

	public RuntimeAnimatorController SkillAnimatorController
	{
		get
		{
            return mSkillAnimatorControllerSkill;
		}

		set
		{
            mSkillAnimatorControllerSkill = value;
		}
	}

	public RuntimeAnimatorController CmnAnimatorController
	{
		get
		{
            return mCmnAnimatorControllerSkill;
		}

		set
		{
            mCmnAnimatorControllerSkill = value;
		}
	}

    public CharacterCore.eMoveControlType  MoveControlType
    {
        get 
        {
            return mMoveControlType;
        }

        set
        {
            mMoveControlType = value;
        }
    }
    
    public bool IsMoveLockON
    { 
        get
        { 
            return mIsMoveLockOn;
        }
    }
    
	public GameObject GetOptionObject( string name )
	{
		// Returns the first object with that name, or null when none matches.
		GameObject targetObj = null;

		foreach( GameObject obj in mOptionObjList )
		{
			if( obj.name.Equals( name ) )
			{
				targetObj = obj;
				break;
			}
		}

		return targetObj;
	}

	public void SetOptionVisible( string name, bool active )
	{
		// Only the first object with that name is changed. An unknown name does nothing.
		foreach( GameObject obj in mOptionObjList )
		{
			if( obj.name.Equals( name ) )
			{
				obj.SetActive( active );
				break;
			}
		}
	}

	/// <summary>
	/// Duplicates are allowed. The return value is the index of the new entry.
	/// </summary>
	public int SetAtkReserve( string name )
	{
		mAtkReserveList.Add( name );

		return mAtkReserveList.Count - 1;
	}

	/// <summary>
	/// Call once per animation frame. It starts at most one reserved attack per call, in list
	/// order.
	/// </summary>
	public void checkAtkReserve( float animFrame )
	{
		if( mNextAtk < mAtkReserveList.Count )
        {
            // The first reserve is set immediately but held back by a large DelayTime until its
            // own delay frame is reached. Setting mNowAtk to -1 stops this block from running
            // again.
            if( mNextAtk == 0 && mNowAtk == 0 )
            {
                CHRATK_SET( mAtkReserveList[mNextAtk] );
                mAtkCtrl.DelayTime += 999.0f;
                mNowAtk = -1;
            }

			ChrParam.AtkParam		atkParam = null;
            // The custom-module list replaces the character's own lists when it is flagged and
            // available. Otherwise the own list is searched first, then each skill list in order.
            if( Utility.tstFLAG( mEt2F, ( uint )Et2F.CUSTOM_IN_MODULE ) && App.LocalSystem<ActionSystem>.Instance != null && App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null )
			{
				atkParam = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam( mAtkReserveList[ mNextAtk ] );
            }
			else
			{
				atkParam = getAtkList().getAtkParam( mAtkReserveList[ mNextAtk ] );
				if( atkParam == null )
				{
                    List<CharacterCore.CharacterSkillCtrl>  skill_ctrl_list = getSkillCtrlList();
					if( skill_ctrl_list != null )
					{
						for( int skillCal = 0; skillCal < skill_ctrl_list.Count; ++skillCal )
						{
							atkParam = skill_ctrl_list[ skillCal ].mAtkList.getAtkParam( mAtkReserveList[ mNextAtk ] );
							if( atkParam != null )
							{
								break;
							}
						}
					}
				}
			}

			// An entry with no parameters is never passed, so later reserves wait behind it.
			if( atkParam != null )
			{
				float delayFrame = atkParam.DelayFrame;
				if( animFrame >= delayFrame )
				{
                    CHRATK_SETNOW( mAtkReserveList[ mNextAtk ] );
                    // A late start shortens the attack by the frames already missed. For example,
                    // with a delay of 10 at animFrame 12.5, LifeTime is reduced by 2.5. A lateness
                    // under one frame is ignored.
                    if( ( animFrame - delayFrame ) >= 1 ) mAtkCtrl.LifeTime -= ( animFrame - delayFrame );

					mNowAtk = mNextAtk;
					++mNextAtk;
				}
			}
		}
	}

	public int SetShotReserve( string name )
	{
		mShotReserveList.Add( name );

		return mShotReserveList.Count - 1;
	}

	/// <summary>
	/// Appends every parameter of the named shot. If the shot is unknown, nothing is added and the
	/// current last index is returned, which is -1 when the list is empty.
	/// </summary>
	public int SetShotReserveList( string name )
	{
		ShotList.ShotData shotData = getShotData( name );

		if( shotData != null )
		{
			for( int shotCal = 0; shotCal < shotData.paramList.Count; ++shotCal )
			{
				SetShotReserve( shotData.paramList[ shotCal ].name );
			}
		}

		return mShotReserveList.Count - 1;
	}

	/// <summary>
	/// Fires at most one shot per call. An entry without parameters blocks the ones after it.
	/// </summary>
	public bool checkShotReserve( float animFrame )
	{
		if( mNextShot < mShotReserveList.Count )
		{
			ShotParam		shotParam = getShotParam( mShotReserveList[ mNextShot ] );
			if( shotParam != null && animFrame >= shotParam.delayTime )
			{
				App.LocalSystem<ShotSystem>.Instance.CreateShotDelay( mShotReserveList[ mNextShot ] , this, 0.0f );

				mNowShot = mNextShot;
				++mNextShot;

				return true;
			}
		}

		return false;
	}

    public Collision.GeomSphere GetColAtk(int index)
    {
        // Only the upper bound is checked, so callers must pass a non-negative index.
        if (index >= mColAtkList.Count)
        {
            LogError(" Over Flow ColAtk ");
            return null;
        }

        return mColAtkList[index];
    }

    public List<Collision.GeomSphere> GetColAtkList()
    {
        return mColAtkList;
    }

    public Collision.GeomSphere GetSupportColAtk()
    {
        return mSupportColAtk;
    }

    public Collision.GeomSphere GetColDamage(int index)
    {
        if (index >= mColDamageList.Count)
        {
            LogError(" Over Flow ColDamage ");
            return null;
        }

        return mColDamageList[index];
    }

    public List<Collision.GeomSphere> GetColDamageList()
    {
        return mColDamageList;
    }

    /// <summary>
    /// Returns null when any level of the collision data is missing or nothing matches.
    /// </summary>
    public List<Collision.HIT_SPHERE> GetColDamageCategorySphereList( string _name )
    {
        if( mStatus == null ) return null;
        if( mStatus.Param == null ) return null;
        if( mStatus.Param.mCollisions == null ) return null;
        if( mStatus.Param.mCollisions.mColDamageCategoryList == null) return null;

        ColCategory col_category = null;

        for( int loop = 0 ; loop < mStatus.Param.mCollisions.mColDamageCategoryList.Count ; ++loop )
        {
            col_category = mStatus.Param.mCollisions.mColDamageCategoryList[ loop ];

            if( col_category == null ) continue;

            // An empty name takes the first non-null category, whatever its mApplyName.
            if( _name != string.Empty )
            {
                if( col_category.mApplyName != _name) continue;
            }

            return col_category.mColList;
        }
        return null;
    }
}
