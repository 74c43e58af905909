/*
 * Escapes off a hell floor. While checkHellFloor reports the current spot, it escapes every frame
 * and resets a one-second timer. When fallen and not recovering, it also ORs in pad bit 4 on half
 * of the frames.
 */
using UnityEngine;


public class CPUSeqEscapeHell : CPUSeq
{
	//-------------------------------------
	public enum eCPU_STATUS : int
	{
		ESCAPE = 0,
	}
	
	//-------------------------------------
	float	waitTimer;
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
	// u"メイン"
    void mainExec()
    {
		if (mCore.checkHellFloor(Vector3.zero)) {
			// 避けてシーケンス終了.
			mCore.EscapeInputLever(false);

			// 倒れているときにガードで避ける.
			if (mCore.isChrFall(false) && !mCore.isChrUkemi(false) && CPUSystem.GetRandom(0, 100) >= 50){
				mCore.OrDat(4);
			}
			waitTimer = 1f;
		} else {
			waitTimer = CPUSystem.UpdateTime(waitTimer);
			// waitTimer starts at 0, so if the first frame is already off the hell floor, the
			// sequence ends at once.
			if (waitTimer < 0.0001f) {
				SeqEnd(CPUSystem.eSEQ.Idle);
			}
		}
	}
	//-------------------------------------
	//-------------------------------------
}
