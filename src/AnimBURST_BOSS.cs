/*
 * Runs a boss burst with the same START and UPCHECK flow as AnimBURST. It differs in that it
 * reserves "CMN_BOSSCOUNTER", sets the take-on stiffness in Init, plays no sound effect and
 * requests no follow-up animation when the motion ends.
 */
using UnityEngine;
using App;

public class AnimBURST_BOSS : AnimBase {
	
	string motName;
	
	public AnimBURST_BOSS(){}
	
	public override eANIMNO getAnimNo() { return eANIMNO.BURST_BOSS; }
	
	public override void Init() {
		base.Init();
		
		Utility.setFLAG(ref Owner.mAnmF, 0x828u);
		
        {
            ChrAbility.Prim ap = Owner.mAbility.create(ChrAbility.eType.ACTION, 0, 0x1000u, true);
            ap.setEndActionCnt(3);
        }
		
		Utility.orFLAG(ref Owner.mNotF, 0x0A000800u);
		
		Owner.MOVE_STOP(true);
		
		Owner.CHRCTRL_SET_TAKEONTYPE((int)ChrDefine.eTAKEON_TYPE.FORCE);
		Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);
		
		Utility.orFLAG(ref Owner.mEt2F, 0x100u);
		
		Owner.SetAtkReserve("CMN_BOSSCOUNTER");
		
		Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnBurstAnmParam);
		
		CmnAnimDirects.Substance p_direct = null;
		
		// As in AnimBURST, the shared direct from EffectSystem is used when found; otherwise
		// Owner's own mEftBurst is used.
		if (EffectSystem.Instance != null) {
			p_direct = EffectSystem.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftBurst.Name);
		}
		
		if (p_direct != null) {
			Owner.mEffectParam.Set(p_direct.mEftBurst);
		} else {
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftBurst);
		}
		
		motName = CharacterCore.convMotNoToChrCmn(Owner, 30);
	}
	public override void Exec() {
		
		base.Exec();
		
		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:
			
			Animator animator = cachedAnimator;
			if (animator == null) break;
			
            Utility.orFLAG(ref Owner.mAnmF, 0x20u);
			
			if (ActionSystem.Instance != null && ActionSystem.Instance.mGameParameter != null) {
				setJumpParam(0.0f, 0.0f, ActionSystem.Instance.mGameParameter.mBurstYSpd, false, ActionSystem.Instance.mGameParameter.mBurstYAcl);
			}
			
			startAnimator(motName, 0, 30);
			
			NextStep(AnimStep + 1);
			
			break;
		}
	}
	
	public override void PostExec() {
		
		base.PostExec();
		
		STEP anim_step;
		
		anim_step = (STEP)AnimStep;
		switch(anim_step) {
		default:
			break;
		case STEP.UPCHECK:
			if (Owner.mYSpd < 0.0001f) {
				
				Owner.MOVE_STOP(true);
				
				NextStep(AnimStep + 1);
				
			}
			break;
		case STEP.ENDCHECK:
			// The 0x28 bits cover Init's 0x8 and the 0x20 set in START, and 0x0A000804 covers
			// Init's 0x0A000800 plus 0x4. No transition is requested, so the step stays at
			// ENDCHECK and these clears repeat on each later PostExec while this animation is
			// active.
			if (isAnimatorEnd(motName)) {
				
				Owner.MOVE_STOP(true);
				
				Utility.clrFLAG(ref Owner.mAnmF, 0x28u);
				Utility.clrFLAG(ref Owner.mNotF, 0x0A000804u);
			}
			break;
		}
	}
	
	private enum STEP {
		START,
		UPCHECK,
		ENDCHECK,
		END,
	}
	
}
