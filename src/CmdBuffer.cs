/*
 * Holds the state that command recognizers share: the character core that input and flag words
 * come from, and one remembered successful action. isCheckData tests one attack condition against
 * the current frame in a fixed order (buttons, animation class, air-play limit, then animation and
 * program flag bits) and returns false at the first failure. isCheckDataCombo tests only the
 * hit-wait bits. init must run before any check, because both checks read mCore.
 */
using UnityEngine;

public class CmdBuffer
{
	/// <summary>
	/// Last accepted action, or null when there is none; it persists across calls until clear or
	/// the next setSuccess.
	/// </summary>
	protected ActionList.ActionData			mSuccess;

	public CharacterCore					mCore;

	public CmdBuffer()
	{
	}

	/// <summary>
	/// clear is virtual, so a subclass reset also runs here and must find its own fields already
	/// prepared.
	/// </summary>
	public virtual void init( CharacterCore core )
	{
		mCore = core;
		clear();
	}

	public virtual void clear()
	{
		mSuccess = null;
	}
	// 成功したデータのセット
	public void setSuccess(ActionList.ActionData Data)
	{
		mSuccess = Data;
	}
	// 成功したデータの取得
	public ActionList.ActionData getSuccess()
	{
		return mSuccess;
	}

	//条件チェック
	public virtual bool isCheckData( ChrParam.AtkCondition Data, bool DatInputStart = true )
	{
		if( mCore == null ){ return false; }

		bool	bCheck = true;
		//ボタンチェック
		if( Data.Buttons.Count == 0 ) { bCheck = false; }
		bool	bButtonCheck = false;
		// Groups are alternatives, so one group with every button passing is enough; within a
		// group, all buttons must pass.
		foreach( ChrParam.AtkCondition.BUTTONCHECK button in Data.Buttons ) {
			bool	ButtonCheck = true;
			for( int i = 0; i < button.Button.Length; ++i ){
				// Slot 0 uses the group's ButtonType, and NONE there passes. The mask is 1 shifted
				// by the enum value, so a value of 3 tests 0x0008.
				if( i == 0 ){
					if( button.Button[i] != ChrDefine.eButton.NONE ){
						bool bCheck2 = false;
						switch( button.ButtonType ){
						case ChrParam.AtkCondition.BUTTONCHECK.eButtonType.DAT:
							if( DatInputStart ){
								bCheck2 = mCore.mInput.isDat( (ushort)( 1 << (int)button.Button[i] ) );
							}else{
								bCheck2 = mCore.mInput.isTrg( (ushort)( 1 << (int)button.Button[i] ) );
							}
							break;
						case ChrParam.AtkCondition.BUTTONCHECK.eButtonType.TRG:
							bCheck2 = mCore.mInput.isTrg( (ushort)( 1 << (int)button.Button[i] ) );
							break;
						case ChrParam.AtkCondition.BUTTONCHECK.eButtonType.POP:
							bCheck2 = mCore.mInput.isPop( (ushort)( 1 << (int)button.Button[i] ) );
							// A release of A or B counts only while the matching mbAPopOK or
							// mbBPopOK is also set.
							if( button.Button[i] == ChrDefine.eButton.A ){
								bCheck2 &= mCore.mInput.mbAPopOK;
							}
							if( button.Button[i] == ChrDefine.eButton.B ){
								bCheck2 &= mCore.mInput.mbBPopOK;
							}
							break;
						}
						if( bCheck2 == false )
						{
							ButtonCheck = false;
							break;
						}
					}
				}else{
					// Later slots are tested as held. L and R stand in for each other, so either
					// one held passes both, and NONE passes.
					bool bCheck2 = false;
					if( button.Button[i] == ChrDefine.eButton.L ||
						button.Button[i] == ChrDefine.eButton.R )
					{
						bCheck2 = ( mCore.mInput.isDat( (ushort)( 1 << (int)ChrDefine.eButton.L ) ) | 
									mCore.mInput.isDat( (ushort)( 1 << (int)ChrDefine.eButton.R ) ) );
					}else
					if( button.Button[i] != ChrDefine.eButton.NONE )
					{
						bCheck2 = mCore.mInput.isDat( (ushort)(1 << (int)button.Button[i]) );
					}
					if( button.Button[i] != ChrDefine.eButton.NONE && 
						bCheck2 == false )
					{
						ButtonCheck = false;
						break;
					}
				}
			}
			if( ButtonCheck ) { bButtonCheck = true; }
		}
		if( bButtonCheck == false ) { bCheck = false; }
		
		if( bCheck == false ) { return false; }

		// When ChkAnimName has entries, the current animation's class name must equal "Anim" plus
		// one of them, and having no current animation fails the test. An empty list skips it.
		bool	bAnim = false;
		//アニメーションチェック
		foreach( string AnimName in Data.ChkAnimName ){
			if( mCore.mCurrentAnim && AnimName.Length > 0 && mCore.mCurrentAnim.GetType().Name == ("Anim" + AnimName) ){
				bAnim = true;
				break;
			}
		}
		if( bAnim == false && Data.ChkAnimName.Count > 0 ){ return false; }
		// Any match against ChkNAnimName rejects the condition.
		foreach( string AnimName in Data.ChkNAnimName ){
			if( mCore.mCurrentAnim && AnimName.Length > 0 && mCore.mCurrentAnim.GetType().Name == ("Anim" + AnimName) ){
				return false;
			}
		}
		//エアプレイ制限チェック
		if( mCore.getAirPlay( Data.AnimName ) != null && 
			mCore.getAirPlay( Data.AnimName ).isPlayable( Data.AirPlayCount ) == false )
		{
			// Rejects only when the core has an air-play record for AnimName and that record
			// refuses AirPlayCount; with no record, this check passes.
			return false;
		}
		//アニメーション状態チェック
		if( Data.Flags.AnmF_STAND		&& !Utility.tstFLAG( mCore.mAnmF, 1u ) ){ return false; }
		// Each set AnmF_ flag requires its single bit in mAnmF (for example, JUMP needs 8), and
		// each AnmNF_ flag below requires that same bit to be clear.
		if( Data.Flags.AnmF_JUMP 		&& !Utility.tstFLAG( mCore.mAnmF, 8u ) ){ return false; }
		if( Data.Flags.AnmF_FLOAT 		&& !Utility.tstFLAG( mCore.mAnmF, 32u ) ){ return false; }
		if( Data.Flags.AnmF_FORWARD 	&& !Utility.tstFLAG( mCore.mAnmF, 64u ) ){ return false; }
		if( Data.Flags.AnmF_STEP		&& !Utility.tstFLAG( mCore.mAnmF, 256u ) ){ return false; }
		if( Data.Flags.AnmF_DASH		&& !Utility.tstFLAG( mCore.mAnmF, 512u ) ){ return false; }
		if( Data.Flags.AnmF_ATTACK		&& !Utility.tstFLAG( mCore.mAnmF, 2048u ) ){ return false; }
		if( Data.Flags.AnmF_SPATK		&& !Utility.tstFLAG( mCore.mAnmF, 4096u ) ){ return false; }
		if( Data.Flags.AnmF_EXATK		&& !Utility.tstFLAG( mCore.mAnmF, 8192u ) ){ return false; }
		if( Data.Flags.AnmF_GUARD		&& !Utility.tstFLAG( mCore.mAnmF, 16384u ) ){ return false; }
		if( Data.Flags.AnmF_DAMAGE		&& !Utility.tstFLAG( mCore.mAnmF, 131072u ) ){ return false; }
		if( Data.Flags.AnmF_DOWN		&& !Utility.tstFLAG( mCore.mAnmF, 262144u ) ){ return false; }
		if( Data.Flags.AnmF_WAKEUP		&& !Utility.tstFLAG( mCore.mAnmF, 524288u ) ){ return false; }
		//アニメーション状態(否定)チェック
		if( Data.Flags.AnmNF_STAND		&& Utility.tstFLAG( mCore.mAnmF, 1u ) ){ return false; }
		if( Data.Flags.AnmNF_JUMP 		&& Utility.tstFLAG( mCore.mAnmF, 8u ) ){ return false; }
		if( Data.Flags.AnmNF_FLOAT 		&& Utility.tstFLAG( mCore.mAnmF, 32u ) ){ return false; }
		if( Data.Flags.AnmNF_FORWARD 	&& Utility.tstFLAG( mCore.mAnmF, 64u ) ){ return false; }
		if( Data.Flags.AnmNF_STEP		&& Utility.tstFLAG( mCore.mAnmF, 256u ) ){ return false; }
		if( Data.Flags.AnmNF_DASH		&& Utility.tstFLAG( mCore.mAnmF, 512u ) ){ return false; }
		if( Data.Flags.AnmNF_ATTACK		&& Utility.tstFLAG( mCore.mAnmF, 2048u ) ){ return false; }
		if( Data.Flags.AnmNF_SPATK		&& Utility.tstFLAG( mCore.mAnmF, 4096u ) ){ return false; }
		if( Data.Flags.AnmNF_EXATK		&& Utility.tstFLAG( mCore.mAnmF, 8192u ) ){ return false; }
		if( Data.Flags.AnmNF_GUARD		&& Utility.tstFLAG( mCore.mAnmF, 16384u ) ){ return false; }
		if( Data.Flags.AnmNF_DAMAGE		&& Utility.tstFLAG( mCore.mAnmF, 131072u ) ){ return false; }
		if( Data.Flags.AnmNF_DOWN		&& Utility.tstFLAG( mCore.mAnmF, 262144u ) ){ return false; }
		if( Data.Flags.AnmNF_WAKEUP		&& Utility.tstFLAG( mCore.mAnmF, 524288u ) ){ return false; }

		//プログラム状態チェック
		if( Data.Flags.PrgF_FALL		&& !Utility.tstFLAG( mCore.mPrgF, 4096u ) ){ return false; }
		//プログラム状態(否定)チェック
		if( Data.Flags.PrgF_NFALL		&& Utility.tstFLAG( mCore.mPrgF, 4096u ) ){ return false; }
		// PrgF_FALL above needs mPrgF bit 4096 set, PrgF_NFALL needs it clear, and this flag needs
		// bit 536870912 clear.
		if( Data.Flags.PrgF_NOYETDOUBLEJUMP && Utility.tstFLAG( mCore.mPrgF, 536870912u ) ){ return false; }

		// Flags left false impose nothing, so a condition with only buttons set passes on input
		// alone.
		return true;
	}
	/// <summary>
	/// Unlike isCheckData, this has no mCore null test. PrgF_HIT_OR_GHIT uses 80, which is the HIT
	/// bit 16 and the GHIT bit 64 together.
	/// </summary>
	public virtual bool isCheckDataCombo( ChrParam.AtkCondition Data )
	{
		//ヒット待ちキャンセルチェック
		if( Data.Flags.PrgF_HIT		&& !Utility.tstFLAG( mCore.mPrgF, 16u ) ){ return false; }
		if( Data.Flags.PrgF_GHIT	&& !Utility.tstFLAG( mCore.mPrgF, 64u ) ){ return false; }
		if( Data.Flags.PrgF_HIT_OR_GHIT	&& !Utility.tstFLAG( mCore.mPrgF, 80u ) ){ return false; }

		return true;
	}
}
