/*
 * Scans the base-attack list, keeping the last entry whose conditions pass as the success; a call
 * with no match leaves an earlier success untouched.
 */
using System;
using System.Collections.Generic;

public class CmdBaseAtk : CmdBuffer
{
	private BaseAtkList mListComponent;

	public BaseAtkList List
	{
		get { return mListComponent; }
		set { mListComponent = value; }
	}

	public CmdBaseAtk() : base()
	{
	}

	public override void init( CharacterCore core )
	{
		base.init( core );
	}

	public void Exec(bool bAtk = false)
	{
		if( mCore == null ){ return; }
		if( List == null ){ return; }

		foreach( var Action in List.mList ){
			// With bAtk set, an entry is checked only when it has bSame, mPrgF bit 65536 is clear
			// and mbAtkSame is true.
			if( bAtk && ( Action.param.bSame == false || Utility.tstFLAG(mCore.mPrgF, 65536u) || mCore.mbAtkSame == false )){

			}else if( isCheckData( Action.param ) ){
				setSuccess( Action );
			}
		}
	}
}
