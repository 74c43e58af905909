/*
 * Sequence for while the character is down. It waits until the down state ends. Non-bosses then go
 * back to Idle. A boss that is not waking up checks the attack-state calls: when they report an
 * ordinary attack animation, it rolls first for a guard and then for a side escape; otherwise it
 * goes to Independent. A guard holds for as long as that attack condition holds, and a side escape
 * waits 0.3 s before Independent.
 */
using UnityEngine;


public class CPUSeqDown : CPUSeq
{
	public enum eCPU_STATUS : int
	{
		WAIT = 0,
		GARD,
		WAITTIME,
	} 
    //-------------------------------------
    eCPU_STATUS mStatus;
    
	//-------------------------------------
	float	mWaitTimer;
	//-------------------------------------
    public override void Exec()
    {
		if (mStep == 3) {return;}

		if (mStep == 1) {
			// 終了.
			mStep = 2;
		}

		if (mStep == 2) {
			mainExec();
		}
	}
	
    //-------------------------------------
    //-------------------------------------
    void mainExec()
    {
		switch (mStatus)
		{
			case eCPU_STATUS.WAIT:
			{
				// mStatus is never set before this switch, so every run starts in WAIT, value 0.
				if (mCore.isChrDown(false)) {
					// ダウンしているので、何もしない.
				} else
				if (mCore.isBoss)
				{
					// ボスは特別処理を行う.
					if (mCore.isChrWakeup(false)) {
						// u"起きあがるので、何もしない."
					} else
					{
						// ガード確定.
						if (!mCore.isChrAtkEx(true) && mCore.isChrAtkAnime(true) && !mCore.isChrAtemiAnime(true))
						{
							// ガード.
							if (mCore.isDifficulty(mCore.mGuardRand, 0))
							{
								// ガードする.
								mStatus = eCPU_STATUS.GARD;
								// Returning here skips the side-escape roll and the switch to
								// Independent for this frame.
								return;
							}
							
							// サイドに避ける.
							if (mCore.isDifficulty(mCore.mSideEscapeRand, 0)) {
					        	mCore.EscapeSideInputTarget(10.0f);
								mWaitTimer = 0.3f;
								mStatus = eCPU_STATUS.WAITTIME;
								return;
							}
						}
						SeqEnd(CPUSystem.eSEQ.Independent);
					}
				} else
				{
					SeqEnd(CPUSystem.eSEQ.Idle);
				}
			}
			break;
			case eCPU_STATUS.GARD:
			{
				// ガードフラグの判定.
				Guard();
			}
			break;
			case eCPU_STATUS.WAITTIME:
			{
				if (mCore.isChrWakeup(false)) {
					// u"起きあがるので、何もしない."
				} else
				{
					mWaitTimer = CPUSystem.UpdateTime(mWaitTimer);
					// A small epsilon stands in for zero, so the sequence ends on the first frame
					// after the timer runs out.
					if (mWaitTimer < 0.0001f) {
						SeqEnd(CPUSystem.eSEQ.Independent);
					}
				}
			}
			break;
		}
	}
	
    public virtual bool Guard()
    {
		// Runs GuardExec each frame while the condition holds, and leaves for Independent on the
		// first frame it fails. The return value is always false.
		if (!mCore.isChrAtkEx(true) && mCore.isChrAtkAnime(true) && !mCore.isChrAtemiAnime(true)){
			// ガード確定.
			CPUSeqIndependent.GuardExec(mCore);
		} else {
			SeqEnd(CPUSystem.eSEQ.Independent);
		}
		return false;
	}

	//-------------------------------------
	//-------------------------------------
}
