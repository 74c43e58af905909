/*
 * Plays a guard-break reaction driven by IK rather than a motion clip. START requests the IK once,
 * and ENDCHECK waits for that IK to finish before clearing the 0x200 bit and requesting the
 * animation named by AnimReqName.
 */
using UnityEngine;
using App;

public class AnimGUARD_CRASH : AnimBase {
	
	public AnimGUARD_CRASH(){}
	
	public override eANIMNO getAnimNo() { return eANIMNO.GUARD_CRASH; }
	
	public override void Init() {
		base.Init();


		Utility.setFLAG(ref Owner.mAnmF, 0x40000000u);
		
		Utility.orFLAG(ref Owner.mNotF, 0x200u);
		
	}
	public override void Exec() {
		
		base.Exec();
		
		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {

		case STEP.START:

			Owner.SET_IK(new Vector3(0.0f, 1.0f, -1.0f), 5.0f, 60.0f);
			
			NextStep(AnimStep + 1);
			
			break;

		case STEP.ENDCHECK:

            //IKが終了するまで終了しない
			if (!Owner.isAnmWait(ChrDefine.eAnmWait.IKDMG)) {

				// The 0x200 bit raised in Init is held for the whole IK wait.
				Utility.clrFLAG(ref Owner.mNotF, 0x200u);

                Owner.MotHokanFrame = 0.3f;
				
                //遷移を行う
                Owner.animReq(AnimReqName, false, false);

			}

			break;
		}
	}
	
	private enum STEP {
		START,
		ENDCHECK,
	}
}
