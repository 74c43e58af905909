/*
 * Sequence that puts the core into its no-guard state while the character is taking damage. It
 * hands control back to Idle as soon as isChrDmg(false) reports false.
 */
using UnityEngine;


public class CPUSeqDamage : CPUSeq
{
	public enum eCPU_STATUS : int
	{
		WAIT = 0,
	} 
	
	//-------------------------------------
	//-------------------------------------
	// u"開始"
    public override void SeqAwake()
    {
		// ノーガードのタイプを更新する.
		mCore.SetNoGuardType(true);
	}
	
    public override void Exec()
    {
		// Step 1 moves to 2 within the same frame, so the damage check already runs on the first
		// Exec.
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
	// u"メイン"
    void mainExec()
    {
		if (mCore.isChrDmg(false) == false) {
			SeqEnd(CPUSystem.eSEQ.Idle);
		}
	}

	//-------------------------------------
	//-------------------------------------
}
