/*
 * Runs a held guard. Init picks common or character motions 10, 11 and 12. Exec plays the start
 * motion, loops until guard input is released, then plays the end motion and returns to standing.
 * Entering from GUARD_STAND skips straight to the loop and the input check. LateExec keeps the 0x2
 * bit of mAn2F only through the first mSuccessFrame frames.
 */
using UnityEngine;
using App;

public class AnimGUARD_IDLE : AnimBase {
	
	private string MotNameStart;
	private string MotNameLoop;
	private string MotNameEnd;
	
	public override eANIMNO getAnimNo() { return eANIMNO.GUARD_IDLE; }
	
	public AnimGUARD_IDLE(){}
	
	public override void Init() {
		base.Init();
		
		Utility.setFLAG(ref Owner.mAnmF, 0x4000u);
		
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isGuardCmn) {

			MotNameStart = CharacterCore.convMotNoToChrCmn(Owner, 10);
			MotNameLoop = CharacterCore.convMotNoToChrCmn(Owner, 11);
			MotNameEnd = CharacterCore.convMotNoToChrCmn(Owner, 12);
			
		} else {
			
			MotNameStart = CharacterCore.convMotNoToChr(Owner, 10);
			MotNameLoop = CharacterCore.convMotNoToChr(Owner, 11);
			MotNameEnd = CharacterCore.convMotNoToChr(Owner, 12);
			
		}
		
		if (Owner.mAnimNoOld == eANIMNO.GUARD_STAND) {
			
			// AnimStep is set directly so that Exec begins at INPUTCHECK. The loop motion starts
			// here without START's animator check, and the 0x2 bit is never set on this path.
			AnimStep = (int)STEP.INPUTCHECK;
			startAnimator(MotNameLoop, 0, 11);
			
			Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnGuardLoopAnmParam);
			
		} else {

			Owner.MOVE_STOP_ALL(true);
			
			Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnGuardAnmParam);
			//セーフ時間基礎値を持っていれば、セーフ時間チェックを行う
			if (Owner.mStatus.Param.mGuardGaugeParam.mSuccessFrame > 0) {
				Utility.setFLAG(ref Owner.mAn2F, 0x2u);
			}
		}
		
		Owner.rollTarget(0);
	}
	public override void Exec() {
		
		base.Exec();
		
		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:
			
			Animator animator = cachedAnimator;
			// START waits for an animator before starting the motion.
			if (animator == null) break;
			startAnimator(MotNameStart, 0.1f, 10);
			NextStep(AnimStep + 1);
			break;
			
		case STEP.LOOP:
			
			if (isAnimatorEnd(MotNameStart)) {
				startAnimator(MotNameLoop, 0, 11);
				NextStep(AnimStep + 1);
			}
			break;
			
		case STEP.INPUTCHECK:
			
			if (!Owner.isGuardInput()) {
				Utility.setFLAG(ref Owner.mAnmF, 0x1u);
				Utility.orFLAG(ref Owner.mNotF, 0x03084000u);
				
				startAnimator(MotNameEnd, 0, 12);
				Owner.mAnimParam.NormalCancel = 1.0f;
				
				ChrParam.AnimParam animParam = Owner.mAnimParam;
				ChrParam.AnimParam.HandRequest handReq = null;

                //装備リストを切り替えるリクエストがあれば、変更を行う
				for (int i = 0; i < animParam.HandRequestList.Count; i++) {
					
					// Requests that are already finished, or whose Frame is above zero, are
					// skipped. Of the rest, only EndAnimStart requests are applied and marked
					// finished, so all others stay pending.
					handReq = animParam.HandRequestList[i];
					
					if (handReq.Finish) continue;
					if (handReq.Frame > 0) continue;
					
					if (handReq.EndAnimStart) {
						
						if (handReq.leftChange) {
							Owner.HANDL(handReq.leftHand);
						}
						if (handReq.rightChange) {
							Owner.HANDR(handReq.rightHand);
						}
						
						handReq.Finish = true;
					}
				}
				
				NextStep(AnimStep + 1);
			}
			break;
			
		case STEP.ENDCHECK:
			
			if (isAnimatorEnd(MotNameEnd)) {
				Utility.clrFLAG(ref Owner.mNotF, 0x01000000u);
				Owner.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);
				
				Owner.MotHokanFrame = 0.3f;
				
				// After the end to standing, guard input held again starts a fresh AnimGUARD_IDLE.
				if (Owner.isGuardInput()) {
					
					Owner.animReq("AnimGUARD_IDLE", true, false);
					
				}
			}
			break;
		}
	}
	
	public override void LateExec() {
		
		base.LateExec();

            if (Utility.tstFLAG(Owner.mAn2F, 0x2u)) {
            // The bit survives while mAnimFramePass is at or below mSuccessFrame. With
            // mSuccessFrame 8, it is still set at 8 and cleared on the first call past 8.
            if (mAnimFramePass > Owner.mStatus.Param.mGuardGaugeParam.mSuccessFrame) {
                Utility.clrFLAG(ref Owner.mAn2F, 0x2u);
            }
        }
	}
	
	private enum STEP {
		START,
		LOOP,
		INPUTCHECK,
		ENDCHECK,
	}
}
