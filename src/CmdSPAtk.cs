/*
 * Recognizes special-move commands and keeps the last recognized one as the success for a hold
 * time measured in frames.
 */
using System;
using System.Collections.Generic;

public class CmdSPAtk : CmdBuffer
{
	private SPAtkList						mListComponent;
	private float							mRetentionTimer;

	public SPAtkList List
	{
		get { return mListComponent; }
		set { mListComponent = value; }
	}

	public CmdSPAtk() : base(){}

	public override void init( CharacterCore core )
	{
		base.init( core );
	}

	public void Exec()
	{
		if( List == null ){ return; }

		if( getSuccess() != null ){
			// The hold counts down by DeltaTime times fps; once it reaches 0, the success clears
			// at the start of the next Exec.
			if( mRetentionTimer <= 0.0f ){
				clear();
			}
			mRetentionTimer -= mCore.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps;
		}else{
			mRetentionTimer = 0.0f;
		}

		foreach( var Action in List.mList ){
			if( isCheckData( Action.param ) ){
				setSuccess( Action );

				// 必殺コマンド成立時の処理
				if(	App.LocalSystem<ActionSystem>.Instance.getSystemRate(mCore.mUniqueId) < 0.0001f ||
						App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(mCore.mUniqueId) < 0.0001f ){
					// A rate below 0.0001 gives a one-frame hold; otherwise there is no hold.
					mRetentionTimer = 1f;
				}else{
					mRetentionTimer = 0f;
				}
			}
		}
	}

}
