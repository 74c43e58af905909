/*
 * Picks the next motion number for one character from its bit-flag fields (mAnmF, mPrgF, mDmgF,
 * mNotF and others), which every method reads and changes through Utility.tstFLAG, orFLAG and
 * clrFLAG. Most anmUpdate methods return a motion number, or -1 when they choose none. The guard,
 * damage and take-on handlers use up their request flags (iGUARD, iDMG, iTAKEON) and swap iUPDATE
 * for hUPDATE, so each request is handled once. Stiffness timers count down through
 * updateDmgStiff; anmUpdateDmgStiff ends them and calls anmDamageRecover. Attack selection first
 * tries a special-attack success in mCmdSPAtk, then a combo, then a base action from mCmdBaseAtk.
 */
using System;
using App;
using UnityEngine;
public partial class CharacterCore : MonoBehaviour {
	//--- ﾓｰｼｮﾝ更新
	private int anmUpdateFloat(){
		// ret becomes a motion number only when the float has ended; every later exit returns -1.
		int ret = -1;

		// Aerial handling runs only while EARUKE_STATE is set; a grounded character gets no motion
		// from this method.
		if( Utility.tstFLAG( this.mPrgF, (uint)ePRGF.EARUKE_STATE ) == false ){
			return ret;
		}

		if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.SERIFU ) ){
			return ret;
		}

		// ﾌﾛｰﾄ
		if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.FLOAT ) == false ){
			// FLOAT is clear, so the character has come out of the float; STOPMOVE blocks both
			// follow-up motions.
			if( Utility.tstFLAG( this.mNotF, (uint)eNOTF.STOPMOVE ) == true ){
				//---強制停止
				return ret;
			}
			// With neither MOVE_AIR nor SOUSAIOK set, the fall timer is primed with
			// THROWFLOAT_LIMITHEIGHT and fall motion 61 is chosen; otherwise the air values are
			// restored from their saved copies.
			if( Utility.tstFLAG(this.mAnmF,(uint)eANMF.MOVE_AIR) == false && Utility.tstFLAG(this.mAn2F,(uint)eAN2F.SOUSAIOK) == false ){
				this.mNCliffTimer = THROWFLOAT_LIMITHEIGHT;
				ret = 61; // ﾌｫｰﾙ
			}else{
				// 状態復帰
				mAirTime = mAirTimeSave;
				mAirTimeOfs = mAirTimeOfsSave;
				mAirDist = mAirDistSave;
				mAirSpeed = mAirSpeedSave;
				this.anmExecAerial();
				// Set after anmExecAerial, so any vertical speed that call gave is replaced, and
				// motion 26 starts with zero vertical speed.
				this.mYSpd = 0f;

				ret = 26;
			}
			return ret;
		}

		// 吹き飛ばし中
		if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.BLOWAWAY ) == true ){
			// While blown away, nothing here may replace the blow-away motion.
			return -1;
		}

		// 浮遊回避
		if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.MOVE_AIR ) == true ){
			if( isDead( false ) == false ){
				// A living character with no FAINT buff that presses ENFUSEN raises DOWN_RISE,
				// which anmUpdateDmgStiff and anmUpdateDown read to end a down early.
				if( CheckBuff( ChrParam.BuffElement.eBuffType.FAINT, -1, null, null, null, true, true ).Count == 0 && mInput.isDat( (int)ePAD.ENFUSEN ) == true ){
					Utility.orFLAG( ref this.mPr2F, (uint)ePR2F.DOWN_RISE );
				}
	
				// fltFlg stays true only if MOVE_AIR and FLOAT are set, AI_COMVOID, ABL_STOPMOVE,
				// NDAM_UKEMI and the ability NUKEMI flag are clear, and mStiffUkemi is within
				// 0.0001 of zero; for example, mStiffUkemi at 0.3 and still counting down makes it
				// false.
				bool fltFlg = true;
				if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.MOVE_AIR ) == false ){
					fltFlg = false;
				}else if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.FLOAT ) == false ){
					fltFlg = false;
				}else if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.AI_COMVOID ) == true ){
					fltFlg = false;
				}else if( Utility.tstFLAG( this.mNotF, (uint)eNOTF.ABL_STOPMOVE ) == true ){
					fltFlg = false;
				}else if( Utility.tstFLAG( this.mDmgF, (uint)eDMGF.NDAM_UKEMI ) == true ){
					fltFlg = false;
				}else if( Utility.tstFLAG( this.mAbility.getAblF(), ( uint )ChrDefine.ABLF.NUKEMI ) == true ){	// 覚醒ｽｷﾙによって受身不可
					fltFlg = false;
				}else if( this.mStiffUkemi <= -0.0001f ) {
					fltFlg = false;
				}else if( this.mStiffUkemi > 0.0001f ) {
					fltFlg = false;
				}

				// STIFF_END together with FAINT overrides every check above.
				if( Utility.tstFLAG( this.mPrgF, (uint)ePRGF.STIFF_END ) && Utility.tstFLAG( this.mEtcF, ( uint )eETCF.FAINT ) ){
					fltFlg = true;	//倒れてる状態なら起き上がれる
				}

				//--- 受身
				if( fltFlg == true ){
					// The direction is taken from mNowUkemiType: SPOT gives mAirUkemiDir 0, FRONT
					// gives 1 and BACK gives -1, and each returns motion 69.
					if( this.mStatus.mNowUkemiType != ChrDefine.eAIRUKEMITYPE.NONE ){
						switch( this.mStatus.mNowUkemiType ){
						case ChrDefine.eAIRUKEMITYPE.SPOT:
							this.mAirUkemiDir = 0;
							return 69; // 上
							
						case ChrDefine.eAIRUKEMITYPE.FRONT:
							this.mAirUkemiDir = 1;
							return 69; // 前
							
						case ChrDefine.eAIRUKEMITYPE.BACK:
							this.mAirUkemiDir = -1;
							return 69; // 後ろ
							
						default:
							// Any other type sets ABL_STOPMOVE and falls through to return -1.
							Utility.orFLAG( ref this.mNotF, ( uint )eNOTF.ABL_STOPMOVE );	//覚醒能力で動作不可
							break;
						}
					}
				}
			}
			return -1;	// 他のﾓｰｼｮﾝと混合させないので-1に
		}
		
		// ﾌﾗｲﾄ
		if( this.checkFly() == true && this.isHoldEft() == true && mbThroughJump == true ) {
			// ﾌﾗｲﾄ開始
			if( this.mYSpd < 0f ){
				// Flight begins only while falling (mYSpd below zero): vertical speed is replaced
				// by mFlyYSpd, gravity is removed, and mbFly lets the else branch end it later.
				this.mYSpd = this.mStatus.Param.mFlyYSpd;
				this.mYAcl = 0f;
				this.mbFly = true;
			}
		}else if( mbFly == true ){
			// ﾌﾗｲﾄ終了
			if (this.FightDistMode == eFightDistMode.LONG) {
				// When the flight conditions lapse, gravity comes back from the double-jump
				// settings, using the long version in LONG fight distance.
				this.mYAcl = this.mStatus.Param.mJumpParam.mLongDoubleJumpMove.Gravity;
			} else {
				this.mYAcl = this.mStatus.Param.mJumpParam.mDoubleJumpMove.Gravity;
			}
			this.mbFly = false;
		}

		// 攻撃ﾓｰｼｮﾝ実行中は出来ない
		uint flgAttack = (uint)(eANMF.ATTACK | eANMF.ATTACK_CTL);
		// An attack or attack-control motion blocks this method unless SPATK_CANCEL is set; a
		// reserved input (REQ_ATTACK) blocks it in every case.
		if( Utility.tstFLAG( mAnmF, flgAttack ) && !Utility.tstFLAG( mEt2F, (uint)eET2F.SPATK_CANCEL ) ){
			return -1;
		}
		// 予約入力中は出来ない
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.REQ_ATTACK ) ){
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, flgAttack ) ){
			return -1;
		}
		// Past the float block ret is still -1, so this stretch only updates the flight state.
		return ret;
	}

	//--- ﾓｰｼｮﾝ更新
	private int anmUpdateTakeon() {
		// ﾀｯﾁ要求が無い場合
		if( Utility.tstFLAG( mPrgF, (uint)ePRGF.iTAKEON ) == false || Utility.tstFLAG( mNotF, (uint)eNOTF.TAKEON_NG ) == true ){
			// Needs a pending iTAKEON request and no TAKEON_NG.
			return -1;
		}

		// Only Y is reset, to mOldHitObjPosY; X and Z keep their values.
		this.transform.position = new Vector3( this.transform.position.x, mOldHitObjPosY, this.transform.position.z );

		// 初期化
		Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.iTAKEON | ePRGF.hTAKEON) );
		// Clears the request and all take-off and take-on state so the request is handled once,
		// then swaps iUPDATE for hUPDATE like the damage and guard handlers do.
		Utility.clrFLAG( ref mEtcF, (uint)(eETCF.TAKEOFF_OK | eETCF.TAKEOFF_PLAY | eETCF.TAKEON_OK | eETCF.TAKEON_PLAY) );
		Utility.clrFLAG( ref mEt2F, (uint)eET2F.TAKEON_PLAY );
		Utility.clrFLAG( ref mNotF, (uint)eNOTF.TAKEON_OK );
		Utility.clrFLAG( ref mPrgF, (uint)ePRGF.iUPDATE );
		Utility.orFLAG( ref mPrgF, (uint)ePRGF.hUPDATE );

		// 開始
		if( mAnmNoTakeon == -3 ){
			// A value of -3 makes the animation valid again and drops FLOAT, but still returns no
			// motion.
			Utility.orFLAG( ref mAnmF, (uint)eANMF.VALID );
			Utility.clrFLAG( ref mAnmF, (uint)eANMF.FLOAT );
		}

		int ret = -1;
		// -1 maps to motion 6, -2 and -3 map to -1, and any other value is returned as it is; for
		// example, 14 returns 14.
		switch( mAnmNoTakeon ){
		case -1:// 上から
			ret = 6;
			break;

		case -2:	// タッチオン拒否
			ret = -1;
			break;

		case -3:
			ret = -1;
			break;

		default:
			ret = mAnmNoTakeon;
			break;
		}
		return ret;
	}
	
	//--- ﾓｰｼｮﾝ更新
	private int anmUpdateAttack( ref float outAnimSpeed ) {
		// 戦闘ｼｰﾝ以外はNG
		if( ActionSystem.Instance.GSTEP != ActionSystem.GStep.BATTLE ) return -1;

		// No attack motion is chosen here for the owner character.
		if( isOwnerChr ){
			return -1;
		}

		// 攻撃要求が無い場合
		int ret = -1;
		// With under 0.0001 of elapsed time this frame, no attack is picked.
		if( DeltaTime < 0.0001f ) {
			// DeltaTimeが経過していないので、攻撃できない
			return ret;
		}

		// 特定のﾓｰｼｮﾝ実行中
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.MOVE_AIR ) == true ){
			// Each of the following states blocks an attack: aerial evasion, guard input, death,
			// blow-away, dialogue, stiff-action ability and take-on input.
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.GUARD_INPUT ) == true ){
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.DEAD ) == true ){
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.BLOWAWAY ) == true ){
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.SERIFU ) == true ){
			return -1;
		}
		if( Utility.tstFLAG( mNotF, (uint)eNOTF.ABL_STIFF_ACT ) == true ){
			return -1;
		}
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.TAKEON_INPUT ) == true ) {
			// 入力なのでNG
			return -1;
		}

		// ﾓｰｼｮﾝでの攻撃
		STATUS_TBL stateTbl = STATUS_TBL.NONE;
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.DOWN ) == false && this.isActOK() == true ){
			stateTbl = STATUS_TBL.STATUS_STANDARD;
		}

		stateTbl = STATUS_TBL.STATUS_STANDARD;

		// Later checks overwrite earlier ones, so the order of priority is SOUSAIOK, then
		// NORMAL_CANCEL, then ATTACK, then STANDARD; with both ATTACK and NORMAL_CANCEL set, the
		// NORMALCANCEL path runs.
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.ATTACK ) == true ){
			stateTbl = STATUS_TBL.STATUS_ATTACK;
		}

		if( Utility.tstFLAG( mEt2F, (uint)eET2F.NORMAL_CANCEL ) == true ){
			stateTbl = STATUS_TBL.STATUS_NORMALCANCEL;
		}

		if( Utility.tstFLAG( mAn2F, (uint)eAN2F.SOUSAIOK ) ){
			stateTbl = STATUS_TBL.STATUS_SOUSAI;
		}
		
		switch( stateTbl ) {

		case STATUS_TBL.STATUS_ATTACK:
				// During an attack, a special cancel is tried first (BASIC and ATTACK checks),
				// then a combo, then a base action with bAtk true; each later step runs only while
				// ret is still -1.
				if( this.anmCheckSpatk( ChrDefine.eSPATKCHK.BASIC ) == true && this.anmCheckSpatk( ChrDefine.eSPATKCHK.ATTACK ) == true ) {
					ret = this.anmSpatkSuccess( ref outAnimSpeed );
					if( ret >= 0 ) {
						mCmdCombo.clear();
					}
				}

				if( ret <= -1 ) {
					ret = this.anmCheckCombo( ref outAnimSpeed );
					if( ret >= 0 ) {
						// A combo success marks both combo frame flags, which the other paths
						// clear.
						Utility.orFLAG( ref mPrgF, (uint)(ePRGF.CM_START_FRAME|ePRGF.CM_END_FRAME) );
					}
				}

				if( ret <= -1 ) {
					ret = this.anmCheckBaseact( true, ref outAnimSpeed );
					if( ret >= 0 ) {
						mCmdCombo.clear();
					}
				}
			break;

		case STATUS_TBL.STATUS_STANDARD:
				// Outside an attack, the combo frame flags are cleared and the combo step is
				// skipped; the base action is checked with bAtk false.
				Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.CM_START_FRAME|ePRGF.CM_END_FRAME) );	// クリア
				
				if( this.anmCheckSpatk( ChrDefine.eSPATKCHK.BASIC ) == true && this.anmCheckSpatk( ChrDefine.eSPATKCHK.NORMAL ) == true ) {
					ret = this.anmSpatkSuccess( ref outAnimSpeed );
					if( ret >= 0 ) {
						mCmdCombo.clear();
					}
				}

				if( ret <= -1 ) {
					ret = this.anmCheckBaseact( false, ref outAnimSpeed );
					if( ret >= 0 ) {
						Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
						mCmdCombo.clear();
					}
				}
			break;

		case STATUS_TBL.STATUS_NORMALCANCEL:
				// Same as the standard path, except that a special-attack success also raises
				// PLAYSTATE.UPDATE.
				Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.CM_START_FRAME|ePRGF.CM_END_FRAME) );	// クリア
				
				if( this.anmCheckSpatk( ChrDefine.eSPATKCHK.BASIC ) == true && this.anmCheckSpatk( ChrDefine.eSPATKCHK.NORMAL ) == true ) {
					ret = this.anmSpatkSuccess( ref outAnimSpeed );
					if( ret >= 0 ) {
						Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
						mCmdCombo.clear();
					}
				}
				
				if( ret <= -1 ) {
					ret = this.anmCheckBaseact( false, ref outAnimSpeed );
					if( ret >= 0 ) {
						Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
						mCmdCombo.clear();
					}
				}
			break;

		case STATUS_TBL.STATUS_SOUSAI:
				// In the counter state (SOUSAIOK) only special attacks are considered, with no
				// base-action fallback.
				Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.CM_START_FRAME|ePRGF.CM_END_FRAME) );	// クリア
				if( this.anmCheckSpatk( ChrDefine.eSPATKCHK.BASIC ) == true && this.anmCheckSpatk( ChrDefine.eSPATKCHK.NORMAL ) == true ) {
					ret = this.anmSpatkSuccess( ref outAnimSpeed );
					if( ret >= 0 ) {
						mCmdCombo.clear();
					}
				}
			break;
		case STATUS_TBL.STATUS_OTHER:
		break;
		}

		// Any chosen motion uses up iUPDATE and sets hUPDATE.
		if( ret >= 0 ) {
			Utility.clrFLAG( ref mPrgF, (uint)ePRGF.iUPDATE );
			Utility.orFLAG( ref mPrgF, (uint)ePRGF.hUPDATE );
		}
		return ret;
	}
	
	//--- 槍捌きﾓｰｼｮﾝ登録
	private int anmUpdateSousai() {
		// Motion 49 is chosen in the air (EARUKE_STATE) and 48 on the ground.
		int ret = -1;

		if( isDead( false ) ) {
			return ret;
		}

		if( Utility.tstFLAG( mPr2F, (uint)ePR2F.SOUSAI ) == false ) {
			return ret;
		}
		
		if( Utility.tstFLAG( mPrgF, (uint)ePRGF.EARUKE_STATE ) ) {
			ret = 49;	// 空中槍捌き
		} else {
			ret = 48;		// 基本槍捌き
		}

		// The request is cleared only once a motion is chosen, so a dead character keeps it
		// pending.
		Utility.clrFLAG( ref mPr2F, ( uint )ePR2F.SOUSAI );

		return ret;
		
	}

	
	//--- ﾓｰｼｮﾝ更新
	private int anmUpdateDamage( bool checkDmgFlag=true ) {
		int ret = -1;

		//------------
		if( this.checkBurst( true ) == true && mInput.isDat( (int)ePAD.BURST ) == true ){
			// Burst is checked before damage; the cost is MaxSkillPoint times mBurstCost, so a
			// maximum of 100 and a cost of 0.5 subtract 50, and the result is clamped at 0.
			ret = 83; // 覚醒入力
			mStatus.mSkillPoint -= mStatus.MaxSkillPoint * ActionSystem.Instance.mGameParameter.mBurstCost;
			if( mStatus.mSkillPoint <= 0f ) {
				mStatus.mSkillPoint = 0f;
			}
			ActionSystem.Instance.ActSysUI.mActButton.ReqBurstOnAnim();
			return ret;
		}

		//------------
		bool bForce = false;
		// The first call after death sets DEAD_WAIT and forces a motion if the damage state is
		// NOACTION; a pending guard also forces one, so a dead character gets a motion even
		// without iDMG.
		if( this.isDead( false ) == true ) {
			if( Utility.tstFLAG( mChrF, (uint)PLAYSTATE.DEAD_WAIT ) == false ) {
				Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.DEAD_WAIT );
				if( mDmgSta == AtkCtrl.eDMGSTA.NOACTION ){
					bForce = true;
				}
			}
			if( Utility.tstFLAG( mPrgF, (uint)ePRGF.iGUARD ) ){
				bForce = true;
			}
		}

		// Callers can pass checkDmgFlag false to skip the iDMG requirement.
		if( bForce == false && checkDmgFlag && Utility.tstFLAG( mPrgF, (uint)ePRGF.iDMG ) == false ) {
			return ret;
		}

		//--- フラグの解除
		bool bFrame = Utility.tstFLAG( mPrgF, (uint)ePRGF.iGUARD );
		// bFrame records whether a guard was pending before iGUARD is cleared; the BOUND cases
		// read it.
		Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.iDMG | ePRGF.iGUARD | ePRGF.iUPDATE) );
		
		if( !this.isDead( false ) ){
			// A living character in NOACTION uses up the request but gets no motion.
			if( mDmgSta == AtkCtrl.eDMGSTA.NOACTION ){
				return -1;
			}
		}
		
		Utility.orFLAG( ref mPrgF, (uint)ePRGF.hUPDATE );
		Utility.clrFLAG( ref mPrgF, (uint)ePRGF.iTAKEON );
		Utility.clrFLAG( ref mEtcF, (uint)(eETCF.TAKEOFF_OK | eETCF.TAKEOFF_PLAY | eETCF.GUARD_UP | eETCF.TAKEON_OK | eETCF.GUARDBREAK) );

		//--- ダメージのリセットをかける
		this.mYAclOrder = this.mFAclOrder = 0f;
		// Ordered accelerations and the attack control are reset before a damage motion is chosen.
		mAtkCtrl.reset();
		
		//--- 死亡の場合
		if( this.isDead( false ) == true ) {
			Utility.clrFLAG( ref mDmgF, (uint)eDMGF.PUSH );							// ﾌﾟｯｼｭ系解除
			this.mStiffWait = ChrDefine.eSTIFF.NONE;								// 怯みｱｸｼｮﾝ解除
			// For a dead character, blow-away returns 26 and forced down returns 50; a grounded,
			// non-floating BLOWAWAY_OFF instead turns the state into NONE, clears the air values,
			// and falls into the default case.
			if( Utility.tstFLAG( mDmgF, (uint)eDMGF.BLOWAWAY ) == true ){
				//--- 他キャラクター吹きとばし
				return 26;
			}else if( Utility.tstFLAG( mDmgF, (uint)eDMGF.FORCED_DOWN ) == true ){
				//--- 強制ダウン
				return 50;
			}else if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.FLOAT ) == false && Utility.tstFLAG( mDmgF, (uint)eDMGF.BLOWAWAY_OFF ) == true && Utility.tstFLAG( mPrgF, (uint)ePRGF.GROUND ) ){
				//--- 吹き飛ばし無しに変更
				this.mDmgSta = AtkCtrl.eDMGSTA.NONE;
				// BLOWAWAY_OFF is cleared here so the default case can set it again if needed.
				mDmgF &= ~(uint)eDMGF.BLOWAWAY_OFF;
				mAirTime = 0;
				mAirDist = 0f;
				mAirSpeed = 0f;
			}

			switch( this.mDmgSta ) {

			case AtkCtrl.eDMGSTA.BUTT:
				ret = 32;	// ﾊﾞｯﾄ
				break;

			case AtkCtrl.eDMGSTA.UKI:
				ret = 26;	// ｳｷ
				break;

			case AtkCtrl.eDMGSTA.TATA:
				if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.AIR ) ) {	// 空中かどうか
					ret = 36;
				} else {
					ret = 38;
				}
				break;

			case AtkCtrl.eDMGSTA.KIRI:
				ret = 28;	// ｷﾘ (切り刻まれたダメージ)
				break;

			case AtkCtrl.eDMGSTA.BOUND:
				// If a guard was pending or mBAcl is near zero, the bounce speed and acceleration
				// are reset before motion 41.
				if( bFrame == true || Mathf.Abs( mBAcl ) < 0.0001f ) {
					mBSpd = 5f;	//バウンドの初速度が０だと、空中で死亡した際にすぐにダウンすることになるので、本来の初速度の５を設定
					mBAcl = METEOR_SELFYACCEL;
				}
				ret = 41;		// ﾊﾞｳﾝﾄﾞ
				break;
				
			default:
				// Default case while dead: in the air it sets BLOWAWAY_OFF and returns 26; on the
				// ground it sets the state to KUZU and returns 29.
				if( Utility.tstFLAG( this.mPrgF, (uint)ePRGF.EARUKE_STATE ) ||
				 Utility.tstFLAG( this.mAnmF, (uint)eANMF.FLOAT )
				) {	// 空中なら
					Utility.orFLAG( ref mDmgF, (uint)eDMGF.BLOWAWAY_OFF );	//ダメージコードのフラグが立っていなくても設定
					ret = 26;		// 浮き上がり開始からの死亡の場合
				} else {
					this.mDmgSta = AtkCtrl.eDMGSTA.KUZU;
					ret = 29;
				}
				break;
			}

			// On the dead path anmExecAerial runs after the motion is chosen; the living path
			// calls it before.
			this.anmExecAerial();
			
			Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );

			//--- ダメージ発信者が左右どっちの方向にいるか参照する
			if( !Utility.tstFLAG( this.mDmgF, (uint)eDMGF.DMGSET_LR_AVOIDANCE ) ) {
				// Facing: without DMGSET the character faces against mPlayerSide, so a side of 1
				// gives mFrontVec -1; with DMGSET and a target it faces against the target's
				// facing.
				if( !Utility.tstFLAG( mDmgF, (uint)eDMGF.DMGSET ) ){
					this.mFrontVec = -this.mPlayerSide;
				}else if( this.mTargetChrCore != null ) {
					this.mFrontVec = -this.mTargetChrCore.mFrontVec;
				}
			}

			return ret;
		}

		//--- 生存時
		this.anmExecAerial();
		// When BLOWAWAY is set, no motion is chosen, but facing is still updated below.
		if( Utility.tstFLAG( mDmgF, (uint)eDMGF.BLOWAWAY ) == false ) {

			//--- 強制ダウン
			if( Utility.tstFLAG( mDmgF, (uint)eDMGF.FORCED_DOWN ) == true ) {
				// Forced down returns before the facing update: DOWN_AOMUKE gives 51, DOWN_UTUBUSE
				// gives 50, and neither flag logs an error and still gives 50.
				if( Utility.tstFLAG( mEtcF, (uint)eETCF.DOWN_AOMUKE ) == true ){
					return 51;	// 仰向け
					
				}else if( Utility.tstFLAG( mEtcF, (uint)eETCF.DOWN_UTUBUSE ) == true ){
					return 50;	// ダウン開始
					
				}else{
					// エラー
					this.LogError( "anmUpdateDamage:ERROR ダウン時にうつ伏せ、仰向け指定が無い" );
					return 50;	// ダウン開始
				}
			}

			switch( this.mDmgSta ) {

			case AtkCtrl.eDMGSTA.BUTT:
				ret = 32;	// ﾊﾞｯﾄ
				break;

			case AtkCtrl.eDMGSTA.UKI:
				ret = 26;	// ｳｷ
				break;

			case AtkCtrl.eDMGSTA.TATA:
				if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.AIR ) ) {	// 空中かどうか
					ret = 36;
				} else {
					ret = 38;
				}
				break;

			case AtkCtrl.eDMGSTA.BOUND:
				if( bFrame == true || Mathf.Abs( mBAcl ) < 0.0001f ) {
					mBSpd = 5f;	//バウンドの初速度が０だと、空中で死亡した際にすぐにダウンすることになるので、本来の初速度の５を設定
					mBAcl = METEOR_SELFYACCEL;
				}
				ret = 41;		// ﾊﾞｳﾝﾄﾞ
				break;

			case AtkCtrl.eDMGSTA.KIRI:
				ret = 28;		// ｷﾘ (切り刻まれたダメージ)
				break;

			// KORO uses the same motion as UKI.
			case AtkCtrl.eDMGSTA.KORO:
				ret = 26;		// ｳｷ
				break;

			default:
				// The tables are indexed by mDmgPowLv cast to int, so that value must be 0 to 2.
				if( Utility.tstFLAG( mDmgF, (uint)eDMGF.DMGSET_LR_AVOIDANCE ) == false ) {	// ﾌﾗｸﾞが立っていない
					int[] animTbl = new int[] {
						17,	// 弱
						17,	// 中
						18	// 強
					};

					int[] animTbl2 = new int[] {
						19,	// 弱
						19,	// 中
						METEOR_TIME		// 強
					};

					int[] animTbl3 = new int[] {
						17,	// 弱
						17,	// 中
						18		// 強
					};

					// A LOW hit point uses animTbl2, whose strong entry is METEOR_TIME; NONE_M
					// uses animTbl3; for example, power 2 with LOW gives METEOR_TIME, and power 1
					// otherwise gives 17.
					if( this.mDmgPoint == AtkCtrl.ePOINT.LOW ) {
						ret = animTbl2[ ( int )this.mDmgPowLv ];
					} else {
						if( mDmgSta == AtkCtrl.eDMGSTA.NONE_M ) {
							ret = animTbl3[ ( int )this.mDmgPowLv ];
						}else{
							ret = animTbl[ ( int )this.mDmgPowLv ];
						}
					}
				} else {
					// With DMGSET_LR_AVOIDANCE set, the table lookup is skipped and motion 21 is
					// used.
					ret = 21;	// 吹きとび系つぶれ
				}
				break;
			}
		}

		// PLAYSTATE.UPDATE is raised only when a motion was chosen.
		if( ret != -1 ) {
			Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
		}

		//--- ダメージ発信者が左右どっちの方向にいるか参照する
		if( !Utility.tstFLAG( this.mDmgF, (uint)eDMGF.DMGSET_LR_AVOIDANCE ) ) {
			if( !Utility.tstFLAG( mDmgF, (uint)eDMGF.DMGSET ) ){
				this.mFrontVec = -this.mPlayerSide;
			}else if( this.mTargetChrCore != null ) {
				this.mFrontVec = -this.mTargetChrCore.mFrontVec;
			}
		}

		return ret;
	}


	//--- 怯みﾓｰｼｮﾝ更新
	private int anmUpdateDmgStiff(){
		// mStiffWait selects which timer counts down this frame; bCheck becomes true on the frame
		// it reaches zero.
		if( mStiffWait == ChrDefine.eSTIFF.NONE ) {
			return -1;
		}

		//--- 怯みﾓｰｼｮﾝ設定
		bool bCheck = false;
		switch( mStiffWait ) {
		case ChrDefine.eSTIFF.DMG:
			//--- ﾀﾞﾒｰｼﾞ
			bCheck = this.updateDmgStiff( ref this.mStiffDmg );
			break;

		case ChrDefine.eSTIFF.GUARD:
			//--- ｶﾞｰﾄﾞ
			bCheck = this.updateDmgStiff( ref this.mStiffGuard );
			break;

		case ChrDefine.eSTIFF.UKEMI:
			//--- 受身
			if( Utility.tstFLAG( mNotF, (uint)eNOTF.ABL_STOPMOVE ) || Utility.tstFLAG( mDmgF, (uint)eDMGF.NDAM_UKEMI ) ) {
				return -1;
			}
			if( Utility.tstFLAG( mPrgF, (uint)ePRGF.EARUKE_STATE ) == false ) {
				return -1;
			}

			bCheck = this.updateDmgStiff( ref this.mStiffUkemi );
			break;

		case ChrDefine.eSTIFF.DOWN:
			//--- 起き上がり
			if( this.isDead( false ) ) {
				return -1;
			}

			bCheck = this.updateDmgStiff( ref this.mStiffDown );
			// A pending DOWN_RISE zeroes the down timer and ends it this frame.
			if ( Utility.tstFLAG( this.mPr2F, (uint)ePR2F.DOWN_RISE ) ) {
				mStiffDown = 0f;
				bCheck = true;
			}

			break;

		case ChrDefine.eSTIFF.TAKEON:
			// The take-on timer pauses while FLOAT or TAKEON is set, and counts at 30 times
			// DeltaTime, so 60 ends once DeltaTime adds up to 2.
			if( Utility.tstFLAG( this.mAnmF, (uint)(eANMF.FLOAT | eANMF.TAKEON) ) ) {
				return -1;
			}

			bCheck = this.updateDmgStiff( ref this.mStiffTakeOn, 30 );
			break;

		case ChrDefine.eSTIFF.SOUSAI:	// 槍捌き
			bCheck = this.updateDmgStiff( ref this.mStiffSousai );
			break;
		case ChrDefine.eSTIFF.RUSHTIME:	// ラッシュ時間保留
			bCheck = this.updateDmgStiff( ref this.mStiffRushTime );
			break;
		}

		//--- 怯みﾓｰｼｮﾝ終了処理
		if( bCheck ) {
			// While INVINCIBLE is set, the per-kind flag updates are skipped; mStiffWait still
			// names the finished kind here.
			if( Utility.tstFLAG( mNo2F, (uint)eNO2F.INVINCIBLE ) == false ) {
				if( this.mStiffWait == ChrDefine.eSTIFF.NONE ) {
					if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.FLOAT ) == false ) {
						Utility.clrFLAG( ref mAnmF, (uint)eANMF.MOVE_AIR );
					}
				}

				if( this.mStiffWait == ChrDefine.eSTIFF.GUARD ) {
					Utility.clrFLAG( ref mAnmF, (uint)eANMF.GUARD_INPUT );
				}
				
				if( this.mStiffWait == ChrDefine.eSTIFF.DOWN ) {
					Utility.orFLAG( ref mNotF, (uint)eNOTF.DOWN );
				}

				if( this.mStiffWait == ChrDefine.eSTIFF.TAKEON ) {
					Utility.clrFLAG( ref mAnmF, (uint)eANMF.TAKEON_INPUT );
				}
				
				if( this.mStiffWait == ChrDefine.eSTIFF.UKEMI ) {
					Utility.orFLAG( ref mEt2F, (uint)eET2F.NOMALUKEMI_WAIT );
				}
			}

			// RESULT_STANDUP is used up whether or not the character is invincible: the animation
			// is made valid and float and air state are dropped.
			if( Utility.tstFLAG( mEt2F, (uint)eET2F.RESULT_STANDUP ) ) {
				Utility.orFLAG( ref mAnmF, (uint)eANMF.VALID );
				Utility.clrFLAG( ref mAnmF, (uint)eANMF.FLOAT );
				Utility.clrFLAG( ref mPrgF, (uint)ePRGF.EARUKE_STATE );
				Utility.clrFLAG( ref mEt2F, (uint)eET2F.RESULT_STANDUP );
			}

			// anmDamageRecover is called with false, so the other stiffness timers keep their
			// values.
			this.mStiffWait = ChrDefine.eSTIFF.NONE;
			this.anmDamageRecover( false );

		}
		// Returns -1 on every path; this method only changes flags and timers.
		return -1;
	}

	//--- ダウンﾓｰｼｮﾝ
	private int anmUpdateDown() {
		int ret = -1;

		//-----
		// ダウン中でない場合
		if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.DOWN ) == false ) {
			return ret;
		}

		//-----
		if( this.isDead( false ) == false && CheckBuff( ChrParam.BuffElement.eBuffType.FAINT, -1, null, null, null, true, true ).Count == 0 ) {
			if( Utility.tstFLAG( this.mPr2F, (uint)ePR2F.DOWN_RISE ) ) {
				if( Utility.tstFLAG( this.mEtcF, (uint)eETCF.DOWN_UTUBUSE ) ){
					ret = 67;	// うつぶせ起き上がり
				}else{
					ret = 68;	// 仰向け起き上がり
				}
			}else if( mInput.isDat( ( int )ePAD.ENFUSEN ) == true ) {
				Utility.orFLAG( ref this.mPr2F, (uint)ePR2F.DOWN_RISE );	// 起き上がり宣言
			}
		}

		//-----
		if( this.isDead( false ) == false ) {
			// 起き上がり開始
			if( this.mStiffDown < 0.0001f && ret == -1 ) {
				// Once mStiffDown is under 0.0001 and no rise was chosen, the current down
				// animation decides: face up gives 55, face down gives 58, and anything else stays
				// -1.
				if( this.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DOWN_CMN_AOMUKE || this.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DOWN_CMN_UTUBUSE ) {
					if( this.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DOWN_CMN_AOMUKE ) {
						ret = 55;	// 仰向け起き上がり
					}

					if( this.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DOWN_CMN_UTUBUSE ) {
						ret = 58;	// うつぶせ起き上がり
					}
				}
			}
		}

		return ret;
	}
	
	// 怯みﾓｰｼｮﾝ設定
	public void anmDamageRecover( bool bStiffReset ) {
		if( this.isDead( false ) == true ) {
			// 死亡してるので更新しない
			return;
		}

		// Set before the INVINCIBLE check, so invincible characters still report completion but
		// keep their stiffness state.
		Utility.orFLAG( ref mEt2F, (uint)eET2F.DMGSET_COMPLETE );	// ダメージの更新が終わったのでフラグを立てます

		//--- 行動無効状態の場合、リカバリのみで行かないようにする
		if( Utility.tstFLAG( mNo2F, (uint)eNO2F.INVINCIBLE ) ) {
			return ;
		}

		// 怯みｱｸｼｮﾝ解除
		Utility.orFLAG( ref mPrgF, (uint)ePRGF.STIFF_END );
		this.mStiffWait = ChrDefine.eSTIFF.NONE;
		// With bStiffReset, six timers are zeroed; mStiffTakeOn is not among them.
		if( bStiffReset ) {
			this.mStiffDmg = 0;			// ダメージ
			this.mStiffGuard = 0;		// ガード
			this.mStiffUkemi = 0;		// 受身
			this.mStiffDown = 0;		// ダウン
			this.mStiffSousai = 0;		// 槍捌き
			this.mStiffRushTime = 0;	// ラッシュ時間
		}
	}

	// 怯みﾓｰｼｮﾝ更新
	private bool updateDmgStiff( ref float fStiff, int fps = 1 ) {
		// Returns true only on the call that brings the timer to zero; for example, 0.02 with
		// DeltaTime 0.016 leaves 0.004 (false), the next call sets 0 (true), and later calls see 0
		// and return false.
		if( fStiff <= 0f ) {
			return false;
		}

		fStiff -= this.DeltaTime * fps;
		if( fStiff < 0.0001f ) {
			fStiff = 0f;
			return true;
		}

		return false;
	}

	//--- ｶﾞｰﾄﾞﾓｰｼｮﾝ更新
	private int anmUpdateGuard() {
		int ret = -1;
		// Handles a pending iGUARD once: it clears guard state, starts GUARD stiffness for
		// anmUpdateDmgStiff to count down, and destroys the guard effect object.
		if( Utility.tstFLAG( this.mPrgF, (uint)ePRGF.iGUARD ) == false ) {
			return ret;
		}

		//--- ｶﾞｰﾄﾞﾌﾗｸﾞの解除
		Utility.clrFLAG( ref mEtcF, (uint)(eETCF.GUARD_UP | eETCF.GUARDBREAK) );	// ｶﾞｰﾄﾞﾌﾗｸﾞ全般
		Utility.clrFLAG( ref mPrgF, (uint)(ePRGF.iGUARD | ePRGF.iUPDATE) );
		Utility.orFLAG( ref mPrgF, (uint)ePRGF.hUPDATE );

		mYAclOrder = mFAclOrder = 0f;
		Utility.orFLAG( ref mEt2F, (uint)eET2F.GUARD_WAIT );
		this.mStiffWait = ChrDefine.eSTIFF.GUARD;
		Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );

		Destroy( this.mGuardEffectObj );
		this.mGuardEffectObj = null;
		
		//--- ｶﾞｰﾄﾞﾓｰｼｮﾝ作成
		// ガードブレイクしていなければ、ガードモーションをとる
		if( Utility.tstFLAG( this.mPrgF, (uint)ePRGF.GUARD_BREAK ) == false ) {
			if( Utility.tstFLAG( this.mDmgF, (uint)eDMGF.FORCE_GUARD ) == true ) {
				//--- 飛ばしで強制ガードさせられた場合はモーション移行しない
			}else{
				Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );

				this.mGuardAct = -1;

				if( Utility.tstFLAG( this.mAnmF, (uint)eANMF.GUARD_INPUT ) ){
					if( !Utility.tstFLAG( this.mPrgF, (uint)ePRGF.GUARD_NOEFT ) ){
						this.mGuardEftRequest = 0;
					}
					return 10;
				}

				if( !Utility.tstFLAG( this.mPrgF, (uint)ePRGF.GUARD_NOEFT ) ){
					this.mGuardEftRequest = 0;
				}
				
				return 10; // 上段
			}
		}else{
			Utility.clrFLAG( ref mPrgF, (uint)ePRGF.GUARD_BREAK );
			return 11;	// ガードブレイクされた
		}
		return -1;
	}


	//--- ｷｬﾝｾﾙ
	private int anmCheckBaseact( bool bAtk, ref float outAnimSpeed ) {
		int ret = -1;
		
		// After Exec, the success entry's param holds the matched AtkCondition; its AnimName is
		// parsed by name into eANIMNO, so it must match a member name or Enum.Parse throws.
		mCmdBaseAtk.Exec( bAtk );

		ChrParam.AtkCondition ptn = mCmdBaseAtk.getSuccess() != null ? mCmdBaseAtk.getSuccess().param : null;
		if( ptn != null ) {
			ret = (int)Enum.Parse( typeof( AnimBase.eANIMNO ), ptn.AnimName );
			mActionType = mCmdBaseAtk.getSuccess().type;
			this.addAirPlay( ptn.AnimName, ptn.AirPlayCount );
			// The cool timer is keyed on the first button of the first Buttons entry, so Buttons
			// must have at least one entry.
			mStatus.startCoolTimer( ptn.Name, ptn.Buttons[ 0 ].Button[ 0 ], ptn.CoolTime, ret );
			mChainCount = 0;	//ﾁｪｲﾝ初期化
			outAnimSpeed = ptn.AnimSpeed;
			mNowAtkCondition = ptn;
			mKengekiSuccess = false;
			mKengekiCount = 0;
			mKengekiSuccessStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
			// Cleared so the same success is not used again.
			mCmdBaseAtk.clear();
		}
		return ret;
	}

	//--- ﾁｪｲﾝｺﾝﾎﾞ走行 常時
	private int anmCheckChainCoboCheck( ref float outAnimSpeed ) {
		int ret = -1;
		
		ChrParam.AtkCondition ptn = mChainComboAtkContion;
		ChrParam.AtkCondition.CHAIN_COMBO_CHECK checkParam = mChainCombo;

		// comboTime defaults to the current attack's ComboFrame and is replaced by the chain's
		// ComboFrame when that is positive and different; for example, current 10 and chain 15
		// give 15, while chain 0 keeps 10.
		bool hitCheck = true;	// ﾋｯﾄ判定を見るか
		float comboTime = 0.0f;	// 特殊ﾁｪｲﾝの時間
		if( mNowAtkCondition != null ) {
			comboTime = mNowAtkCondition.ComboFrame;
		}
		if( checkParam != null ) {
			if( checkParam.HitFlag == true ) {
				// With HitFlag set, the chain waits until the test of ATK_F and GROUND on mPrgF
				// passes.
				if( Utility.tstFLAG( mPrgF, (uint)(ePRGF.ATK_F|ePRGF.GROUND) ) == false ) {
					hitCheck = false;
				}
			}

			if( mNowAtkCondition.ComboFrame != checkParam.ComboFrame && checkParam.ComboFrame > 0 ) {
				comboTime = checkParam.ComboFrame ;
			}
		}

		//--- 名前が空なら条件なし
		if( ptn != null && ptn.AnimName == string.Empty ) {
			// An empty AnimName drops the stored chain so it is not checked again.
			mChainComboAtkContion = null;
			ptn = null;
		}

		// Fires once the current animation's passed frames reach comboTime; mChainCount grows only
		// when the chain's Count is true.
		if( ptn != null && hitCheck == true && mCurrentAnim != null && mCurrentAnim.AnimFramePass >= comboTime ) {
			ret = (int)Enum.Parse( typeof( AnimBase.eANIMNO ), ptn.AnimName );
			mActionType = ActionList.eACTIONTYPE.BASEATK;
			this.addAirPlay( ptn.AnimName, ptn.AirPlayCount );
			mStatus.startCoolTimer( ptn.Name, ptn.Buttons[ 0 ].Button[ 0 ], ptn.CoolTime, ret );
			mChainCount += (checkParam.Count == true) ? 1 : 0;
			outAnimSpeed = ptn.AnimSpeed;
			// The stored chain is cleared so it fires only once.
			mChainComboAtkContion = null;
			mNowAtkCondition = ptn;
			Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
			mKengekiSuccess = false;
			mKengekiCount = 0;
			mKengekiChainCount = 0;
			mKengekiSuccessStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
		}

		return ret;
	}

	//--- 技ｷｬﾝｾﾙﾎﾟｲﾝﾄ
	private bool anmCheckSpatk( ChrDefine.eSPATKCHK mode ) {

		// 技
		ActionList.ActionData data = this.mCmdSPAtk.getSuccess();
		// 基本技
		if( data != null ){
			// With no special-attack success pending, the check is false in every mode.
			bool ret = false;
			switch( mode ) {
			case ChrDefine.eSPATKCHK.BASIC:
				ret = this.anmCheckSpatkBasic( data );
			break;

			case ChrDefine.eSPATKCHK.NORMAL:
				ret = this.anmCheckSpatkNormal( data );
			break;

			case ChrDefine.eSPATKCHK.ATTACK:
				ret = this.anmCheckSpatkAttack( data );
			break;
			}

			return ret;
		}
		
		return false;
	}
	
	//--- 技ｷｬﾝｾﾙ成功
	private int anmSpatkSuccess( ref float outAnimSpeed ) {
		int ret = -1;
		
		ChrParam.AtkCondition ptn = mCmdSPAtk.getSuccess() != null ? mCmdSPAtk.getSuccess().param : null;
		if( ptn != null ) {
			ret = (int)Enum.Parse( typeof( AnimBase.eANIMNO ), ptn.AnimName );
			mActionType = mCmdSPAtk.getSuccess().type;
			this.addAirPlay( ptn.AnimName, ptn.AirPlayCount );
			mChainCount = 0;	//ﾁｪｲﾝ初期化
			outAnimSpeed = ptn.AnimSpeed;
			
			// KengekiCoolTime replaces the normal cool time when tstKenkiRelease returns true.
			float CoolTime = ptn.CoolTime;
			if( tstKenkiRelease() ) {
				CoolTime = ptn.KengekiCoolTime;
			}

			mKengekiSuccess = false;
			mKengekiSuccessStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
			mSkillApporachType = ChrDefine.eSKILL_APPROACH.NONE;

			// Link matching runs only for equipped skills (equipNo not -1) with a target and
			// lock-on, a target that is not down, and a non-empty KengekiList; the first entry
			// equal to the target's mKengekiStatus wins.
			if(	ptn.equipNo != -1
				&& this.mTargetChrCore != null
				&& this.mLockonTarget != null
				&& Utility.tstFLAG( this.mTargetChrCore.mAnmF, (uint)eANMF.DOWN ) == false
				&& ptn.KengekiList.Count > 0
			){

				for( int i = 0; i < ptn.KengekiList.Count; i++ ){
					// Entries are skipped while the same equipped skill is running and the
					// ATTACK_CTL or ATK_COUNTER flag test passes.
					if( this.mNowSkillAction.mSkillEquipNo == ptn.equipNo &&
						Utility.tstFLAG( this.mAnmF, ((uint)eANMF.ATTACK_CTL) | ((uint)eANMF.ATK_COUNTER) )){
						continue;
					}

					if( this.mTargetChrCore.mKengekiStatus == ptn.KengekiList[i] ) {
						mKengekiSuccess = true;
						mKengekiSuccessStatus = ptn.KengekiList[i];
						mSkillApproachDistNear = ptn.KengekiApproachDistNear;
						mSkillApproachDistFar = ptn.KengekiApproachDistFar;
						mSkillApproachTimeLimit = ptn.KengekiApproachTimeLimit;
						Utility.orFLAG( ref mChrF, (uint)PLAYSTATE.UPDATE );
						this.mKengekiCount++;
						this.mKengekiChainCount++;
						if( ActionSystem.Instance != null ){
							if( ActionSystem.Instance.playerActionCounter != null ){
								ActionSystem.Instance.playerActionCounter.addKengekiCount( this.mUniqueId, 1 );
							}
							//剣技ﾀﾞﾒｰｼﾞ補正
							if( ActionSystem.Instance.mGameParameter != null ){
								this.mTargetChrCore.KengekiRate = ActionSystem.Instance.mGameParameter.mKengekiDamageAnmRate;
								Utility.orFLAG( ref this.mTargetChrCore.mEt2F, (uint)eET2F.USE_KENGEKI_RATE );
								// Hit stop is applied on the 3rd, 6th, 9th and later multiples of
								// 3 in mKengekiCount.
								if( mKengekiCount > 2 && mKengekiCount%3 == 0 ){
									//派生攻撃時に、3hit目とその3の倍数になった時にヒットストップの修正を掛ける。
									atkExecHitSlow( ActionSystem.Instance.mGameParameter.mKengeki3HitStopTime, 0.0f, this.mTargetChrCore );
								}
							}
						}
						//派生の際に再生する音
						AudioSystem.Instance.PlaySE( "Battle_SkillLink_3" );
						break;
					}
				}
			}

			if(!kengekiSuccsess){
				this.mKengekiCount = 0;
			}

			mStatus.startCoolTimer( ptn.Name, ptn.Buttons[ 0 ].Button[ 0 ], CoolTime, ret );
			
			// Equipped skills record their data as the next skill action, and the cut-in plays
			// only in INACTION with equipNo below 8000; other actions reset the current skill
			// action.
			if( ptn.equipNo != -1 ) {
				this.mNextSkillAction.mSkillAnimeNo = ret;
				this.mNextSkillAction.mSkillAnimeName = ptn.AnimName;
				this.mNextSkillAction.mSkillParamName = ptn.Name;
				this.mNextSkillAction.mSkillAnimeType = ptn.AnimType;
				this.mNextSkillAction.mSkillEquipNo = ptn.equipNo;
				mSkillApporachType = ptn.SkillApproachType;
				mSkillAnimatorControllerSkill = ptn.Rac;

				if( ptn.bSkillJump ) {
					mSkillJumpParm = ptn.mSkillJumpParam;
				} else {
					mSkillJumpParm = this.mStatus.Param.mJumpParam;
				}

				if( Utility.tstFLAG( this.mChrF, ( uint )PLAYSTATE.INACTION ) ) {
					if (ptn.equipNo < 8000) {
						ActionSystem.Instance.ActSysUI.mCutInSkill.CutInStart( this, ptn.equipNo );
					}
				}
			} else {
				this.mNowSkillAction.init();
				mSkillAnimatorControllerSkill = null;
			}

			// Cleared so the same special-attack success is not used again.
			mCmdSPAtk.clear();
		}

		return ret;
	}

	//--- 技条件作成 基本動作
	private bool anmCheckSpatkBasic( ActionList.ActionData Data ) {
		// 攻撃ﾓｰｼｮﾝ実行中は出来ない
		if( Utility.tstFLAG( mAnmF, (uint)eANMF.ATTACK_INPUT) ) {
			// The basic check fails while ATTACK_INPUT or STOPMOVE_ACTION is set, and passes
			// otherwise.
			return false;
		}

		if( Utility.tstFLAG( mNotF, (uint)eNOTF.STOPMOVE_ACTION ) == true) {
			return false;
		}

		return true;
	}
}
