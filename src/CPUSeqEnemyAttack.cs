/*
 * Reacts to an attack in progress. On a successful isDifficulty roll it escapes, unless the charge
 * has ended, and returns to Idle straight away. Otherwise it waits until isChrAtk(true) turns
 * false, then returns to Idle.
 */
using UnityEngine;


public class CPUSeqEnemyAttack : CPUSeq
{
	public enum eCPU_STATUS : int
	{
		WAIT = 0,
		NOESCAPE,
	} 
	
    eCPU_STATUS mStatus;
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
	void mainExec()
    {
   		switch (mStatus)
		{
			case eCPU_STATUS.WAIT:
			{
				// The result decides on the first frame. NOESCAPE never rolls again.
				if (mCore.isDifficulty(1.0f, 0))
				{
                    if (!mCore.isChrChargeEnd(false)){
				        mCore.EscapeInputTarget();
                    }
					SeqEnd(CPUSystem.eSEQ.Idle);
				
				} else {
					mStatus = eCPU_STATUS.NOESCAPE;
				}
			}
			break;
			
			case eCPU_STATUS.NOESCAPE:
			{
				// 攻撃が終わるまで待つ.
				if (mCore.isChrAtk(true) == false)
				{
					SeqEnd(CPUSystem.eSEQ.Idle);
				}
			}
			break;
		}
	}

	//-------------------------------------
	//-------------------------------------
}
