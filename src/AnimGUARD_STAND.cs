/*
 * Holds a guard reaction. Init sets the guard flags and the loop motion, and Exec starts that
 * loop. Once the STIFFGUARD wait ends, it either moves into AnimGUARD_IDLE while guard input is
 * held, or clears its bits and ends to standing.
 */
using UnityEngine;
using App;

public class AnimGUARD_STAND : AnimBase {
	
	private string MotNameLoop;
	
	public AnimGUARD_STAND(){}
	
	public override eANIMNO getAnimNo() { return eANIMNO.GUARD_STAND; }
	
	public override void Init() {
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 0x4000u);

		// The 0x8 bit (GUARDSUCCESS) lasts until anmInit clears it for the next animation; the
		// stand exit path, which starts none, clears it itself.
		Utility.setFLAG(ref Owner.mAn2F, 0x8u);
		
		Owner.SetFrontVec(CharacterCore.eFightDistMode.SHORT, false);
		
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isGuardCmn) {
			
			MotNameLoop = CharacterCore.convMotNoToChrCmn(Owner, 11);
			
		} else {
			
			MotNameLoop = CharacterCore.convMotNoToChr(Owner, 11);
			
		}
		
		Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnGuardLoopAnmParam);
		
		Owner.mAudioParam.Set(Owner.mCmnAnimDirects.mSndGuard);
	}
	public override void Exec() {
		
		base.Exec();
		
		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:
			
			Animator animator = cachedAnimator;
			// Returning instead of breaking has the same effect here, since nothing follows the
			// switch. The step stays at START until an animator exists.
			if (animator == null) return;
			
			startAnimator(MotNameLoop, 0, 11);
			NextStep(AnimStep + 1);
			break;

		case STEP.ENDCHECK:
			
			if (!Owner.isAnmWait(ChrDefine.eAnmWait.STIFFGUARD)) {
				
				//直ガ入力が入っていればループへ
				if (Owner.isGuardInput()) {
					Owner.MotHokanFrame = 0.3f;
					// If Owner.mAnimNoOld then reads GUARD_STAND, the Init of AnimGUARD_IDLE
					// resumes at its loop and input check instead of replaying the start motion.
					Owner.animReq("AnimGUARD_IDLE", false, false);
				} else {
					Utility.clrFLAG(ref Owner.mNotF, 0x01000000u);
                    Utility.clrFLAG(ref Owner.mAn2F, 0x8u);
					
					//モーション完了
					Owner.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);

					Owner.MotHokanFrame = 0.3f;
				}
				
			}
			
			break;
		}
	}
	
	private enum STEP {
		START,
		ENDCHECK,
	}
}
