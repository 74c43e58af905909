/*
 * Runs one timed state on a character (a counter, an ailment or a buff) and manages the effect
 * object shown while it lasts. The category picks which Setup and End branch runs, and
 * mSerialNumber is read as a different enum in each branch. Setup creates the effect. Update then
 * drives the optional damage and buff-count parts, counts mTime down, and calls End once it falls
 * below zero. End destroys the effects and sets mbEndRemove, except that a buff hands its effect
 * to another live buff of the same serial in status.mMPTimerList, so one effect serves them all.
 */
using UnityEngine;
using System;
using App;

[Serializable]
public class MultiPurposeTimer{
	public enum ePURPOSECATEGORY{
		COUNTER = 0,
		AILMENT,
		BUFF,
	}
	/// <summary>
	/// Serial numbers for COUNTER timers, grouped in ranges; only values with a case in
	/// Setup_Counter get an effect.
	/// </summary>
	public enum eCOUNTERSERIAL{
		NONE = -1,		// 未定義
		// 0:汎用 ~ 49

		CMN = 0,
		// 10:US用 ~ 49
		US_SACRIFICE = 10,
		US_CUREALL,
		US_SEALING,
		US_QUICKDRIVE,
		US_CHRONOFREEZE,
		US_RETURNGATE,
		// 50:pl0005 ~ 99
		PL0005 = 50,
		PL0005_SKILL_01,

		// 200:pl1002 ~ 249
		PL1002 = 200,
		PL1002_POWERUP,
	}
	// 異常状態（バフはもちろん、状態異常や武器属性などもここにエントリ）
	public enum eBUFFSERIAL{
		NONE = -1,		// 未定義

		ATK_UP		= 0,	// 攻撃力上昇
		DEF_UP,		// 防御力上昇
		MOVESPD_UP,	// 移動速度上昇
		ATKSPD_UP,	// 攻撃速度上昇
		ATKCOL_UP,	// 攻撃当たり判定拡大
		DMG_CUT,		// 被ダメージ減少
		SUPERARMOR,	// ハイパーアーマー

		LIFE_RECOVER,	// ライフ自動回復
		SP_RECOVER,	// SP自動回復

		ZOMBIE,		// ゾンビ化

		SKILLSEAL_LV1,	// スキルシールLv1
		SKILLSEAL_LV2,	// スキルシールLv2
		SKILLSEAL_LV3,	// スキルシールLv3
		COOLTIME_RECOVER,	// クールタイム回復量
		COOLTIMERATE,	// クールタイム消費レート

		CHARM,		// 魅惑、味方同士攻撃
		HIT_POINT_UP,	// 体力上昇
		ENDURE,		// 踏ん張り
	}
	// 消耗アイテムのバフはアイテムの許容範囲で付ける
	public enum ePRIORITY{
		/// <summary>
		/// Equals 200, the ITEM ceiling of eBUFFTERM.
		/// </summary>
		BUFF_NORMAL = (int)eBUFFTERM.ITEM,
	}
	/// <summary>
	/// Ceilings for mRuler by source; Setup_Buff and End_Buff treat a ruler from 100 up to but not
	/// including 150 as an ultimate spell.
	/// </summary>
	public enum eBUFFTERM{
		ALL = -1,		// フェイクターム。リムーブ関数で使う

		PASSIVESKILL = 50,		// パッシブスキルが許容する最大値
		ULTIMATESPELL = 100,	// 必殺技が許容する最大値
		SUPPORTBASE = 150,		// サポート基盤が許容する最大値
		ITEM = 200,				// 消耗アイテムが許容
	}

	public ePURPOSECATEGORY mCategory;	// 分類
	public int mSerialNumber;			// 分類内での通し番号
	public int mRuler;					// 登録者
	public float mTime;					// 目的時間
	public GameObject mEft;				// 再生済みのエフェクト
	[NonSerialized] GameObject mEftSub;	// 再生済みの補助エフェクト

	public TimerParts_DamageControl mDmgControl;
	public TimerParts_BuffInfo mBuffInfo;

	/// <summary>
	/// Set by End, and overwritten each Update by the buff part's result when one is attached;
	/// while true, mTime keeps counting down even when negative.
	/// </summary>
	public bool mbEndRemove;

	public MultiPurposeTimer( ePURPOSECATEGORY category, int number, int ruler, float time ){
		mCategory = category;
		mSerialNumber = number;
		mRuler = ruler;
		mTime = time;
		mbEndRemove = false;
	}

	// 再生系処理
	public void Setup( GameObject gameObject, CharacterCore core ){
		switch( mCategory ){
		case ePURPOSECATEGORY.COUNTER: Setup_Counter( gameObject ); break;
		case ePURPOSECATEGORY.AILMENT: Setup_Ailment( gameObject, core ); break;
		case ePURPOSECATEGORY.BUFF: Setup_Buff( gameObject, core ); break;
		}
	}
	public void Setup_Counter( GameObject gameObject ){
		GameObject eft = null;

		// Serials without a case here, such as NONE, CMN or the PL0005 and PL1002 range bases,
		// leave mEft null.
		switch( (eCOUNTERSERIAL)mSerialNumber ){
		case eCOUNTERSERIAL.US_SACRIFICE:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0000_00", gameObject, ChrDefine.eJoint.J_Y );
			break;
		case eCOUNTERSERIAL.US_CUREALL:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0001_00", gameObject, ChrDefine.eJoint.J_Y );
			break;
		case eCOUNTERSERIAL.US_SEALING:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0002_00", gameObject, ChrDefine.eJoint.J_Y );
			break;
		case eCOUNTERSERIAL.US_QUICKDRIVE:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0003_00", gameObject, ChrDefine.eJoint.J_Y );
			break;
		case eCOUNTERSERIAL.US_CHRONOFREEZE:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0004_00", gameObject, ChrDefine.eJoint.J_Y );
			break;
		case eCOUNTERSERIAL.US_RETURNGATE:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Spell/eff_spell_0005_00", gameObject, ChrDefine.eJoint.J_Y );
			break;

		case eCOUNTERSERIAL.PL0005_SKILL_01:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "Effects/Character/pl0005/eff_ch_pl0005_0110_00", gameObject, ChrDefine.eJoint.J_FEYE );
			break;

		case eCOUNTERSERIAL.PL1002_POWERUP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_1310_00", gameObject, ChrDefine.eJoint.J_X );
			LocalSystem<EffectSystem>.Instance.SetEffectPos( ref eft, new Vector3( 0.0f, -2.0f, 0.0f ) );
			break;
		}

		mEft = eft;
	}
	void Setup_Ailment( GameObject gameObject, CharacterCore core ){
		GameObject eft = null;
		int no = core.mType;

		// Here mSerialNumber holds an AtkCtrl.eMATERIAL value; SMOKE and any material without a
		// case play no effect.
		switch( (AtkCtrl.eMATERIAL)mSerialNumber ){
		case AtkCtrl.eMATERIAL.POISON:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0800_00", gameObject, ChrDefine.eJoint.J_HEAD );
			break;
		case AtkCtrl.eMATERIAL.PARALYSIS:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0801_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case AtkCtrl.eMATERIAL.SMOKE:
			break;
		case AtkCtrl.eMATERIAL.DARK:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0802_00", gameObject, ChrDefine.eJoint.J_HEAD );
			break;
		case AtkCtrl.eMATERIAL.BURNING:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0803_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		}

		mEft = eft;
	}
	void Setup_Buff( GameObject gameObject, CharacterCore core ){
		// Rulers from 100 to 149 return before mEft is touched, so it keeps whatever it held.
		if( (mRuler>=(int)eBUFFTERM.ULTIMATESPELL) && (mRuler<(int)eBUFFTERM.SUPPORTBASE) ){
			// 必殺技によるバフのエフェクトは、必殺技側で処理するため除外
			return;
		}

		GameObject eft = null;

		// Buff serials without a case, such as LIFE_RECOVER or ZOMBIE, leave mEft null.
		switch( (eBUFFSERIAL)mSerialNumber ){
		case eBUFFSERIAL.ATK_UP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0830_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.DEF_UP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0831_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.ATKSPD_UP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0833_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.MOVESPD_UP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0832_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.ATKCOL_UP:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0834_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.DMG_CUT:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0835_00", gameObject, ChrDefine.eJoint.J_X );
			break;
		case eBUFFSERIAL.SUPERARMOR:
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0836_00", gameObject, ChrDefine.eJoint.J_X );
			break;

		case eBUFFSERIAL.CHARM:
			// The back effect is kept in mEftSub, and End_Buff destroys it, as does a Setup again.
			if( mEftSub != null ) GameObject.Destroy( mEftSub );
			mEftSub = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0804_00", gameObject, ChrDefine.eJoint.J_X ); // 背中
			// The head effect goes in mEft and can be handed to another timer by End_Buff, whereas
			// the back effect is never handed over.
			eft = LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0804_01", gameObject, ChrDefine.eJoint.J_HEAD ); // 頭上
			break;
		}

		mEft = eft;
	}

	/// <summary>
	/// Replaces any damage part already attached; Update ticks it on every call while it is set.
	/// </summary>
	public void AddParts_DamageControl( float damage ){
		mDmgControl = new TimerParts_DamageControl( damage );
	}
	/// <summary>
	/// Replaces any buff part already attached; its Update result becomes mbEndRemove on each call.
	/// </summary>
	public void AddParts_BuffInfo( float coeff, int count ){
		mBuffInfo = new TimerParts_BuffInfo( coeff, count );
	}

	/// <summary>
	/// Parts run before the countdown, so the damage part sees mTime before this call's delta is
	/// taken off. Example: mTime 3.0 and delta 0.5 give 2.5, 2.0 and so on down to -0.5 on the
	/// seventh call, which calls End. A timer whose mTime is negative is left alone until
	/// mbEndRemove turns true; that same call then takes it further below zero and ends it.
	/// </summary>
	public void Update( float delta, ChrStatus status ){
		if( mDmgControl != null ){
			mDmgControl.Update( delta, mTime, status );
		}
		if( mBuffInfo != null ){
			mbEndRemove = mBuffInfo.Update();
		}

		if( (mTime >= 0.0f) || (mbEndRemove) ){
			// 通常くりかえし
			mTime -= delta;
			if( mTime < 0.0f ){
				End( status );
			}
		}
	}

	public void End( ChrStatus status ){
		switch( mCategory ){
		case ePURPOSECATEGORY.COUNTER: End_Counter(); break;
		case ePURPOSECATEGORY.AILMENT: End_Ailment(); break;
		case ePURPOSECATEGORY.BUFF: End_Buff( status ); break;
		}
	}
	void End_Counter(){
		if( mEft != null ){
			GameObject.Destroy( mEft );
			mEft = null;
		}
		mbEndRemove = true;
	}
	void End_Ailment(){
		if( mEft != null ){
			GameObject.Destroy( mEft );
			mEft = null;
		}
		mbEndRemove = true;
	}
	/// <summary>
	/// The loop picks the first other buff in status.mMPTimerList that is still live and has the
	/// same serial.
	/// </summary>
	void End_Buff( ChrStatus status ){
		if( mEft != null ){
			MultiPurposeTimer same = null;		// 同一のタイマーだよ
			foreach( MultiPurposeTimer tm in status.mMPTimerList ){
				if( tm == this ){
					continue;
				}
				if( tm.mCategory != ePURPOSECATEGORY.BUFF ){
					continue;
				}
				if( tm.mbEndRemove ){
					continue;
				}
				if( tm.mSerialNumber != mSerialNumber ){
					continue;
				}
				// This tests this timer's own ruler, so for a ruler from 100 to 149 every
				// candidate is skipped and the effect is destroyed below.
				if( (mRuler>=(int)eBUFFTERM.ULTIMATESPELL) && (mRuler<(int)eBUFFTERM.SUPPORTBASE) ){
					// 必殺技によるバフのエフェクト削除は、必殺技側でやる
					continue;
				}
				same = tm;
				break;
			}

			// Passing mEft on keeps one shared effect playing while any same-serial buff remains;
			// in that case this timer does not destroy it.
			if( same != null ){
				// 同じの残ってんな
				same.mEft = mEft;
			}else{
				// 最後の一つかな
				GameObject.Destroy( mEft );
				mEft = null;
			}
		}
		// The sub effect belongs to this timer alone, so it is destroyed whether or not mEft was
		// handed over.
		if( mEftSub != null ){
			GameObject.Destroy( mEftSub );
			mEftSub = null;
		}
		mbEndRemove = true;
	}
}
