/*
 * Runs a burst action. Init marks Owner's flags, adds an action ability, forces the take-on type,
 * reserves "CMN_BURST" and sets up animation, effect and sound. Exec starts common motion 30 with
 * an upward jump. PostExec waits for the rise to stop and then for the motion to end, then
 * requests AnimFALL or AnimTAKEON depending on whether mAnmF still holds the 0x20 bit.
 */
using UnityEngine;
using App;

public class AnimBURST : AnimBase 
{
	string motName;

	public AnimBURST(){}

	public override eANIMNO getAnimNo() { return eANIMNO.BURST; }

	public override void Init() {
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 0x828u);
		
        {
            ChrAbility.Prim ap = Owner.mAbility.create(ChrAbility.eType.ACTION, 0, 0x1000u, true);
            ap.setEndActionCnt(3);
        }
		
		Utility.orFLAG(ref Owner.mNotF, 0x0A104800u);

		Owner.MOVE_STOP(true);
		
		Owner.CHRCTRL_SET_TAKEONTYPE((int)ChrDefine.eTAKEON_TYPE.FORCE);
		
		Utility.orFLAG(ref Owner.mEt2F, 0x100u);
		
		Owner.SetAtkReserve("CMN_BURST");
		
		Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnBurstAnmParam);

		CmnAnimDirects.Substance p_direct = null;

		// The effect comes from the system's shared direct, looked up by name. If the system is
		// absent or the lookup returns null, Owner's own mEftBurst is used instead.
		if (EffectSystem.Instance != null) {
			p_direct = EffectSystem.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftBurst.Name);
		}
		
		if (p_direct != null) {
			Owner.mEffectParam.Set(p_direct.mEftBurst);
		} else {
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftBurst);
		}
		
		Owner.mAudioParam.Set(Owner.mCmnAnimDirects.mSndBurst);
		AudioSystem.Instance.PlaySE("Battle_Action_Burst");
		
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
			
			// Without the system or its game parameters, no jump is set, but the motion still
			// starts and the step still advances.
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
			// A vertical speed below 0.0001 ends the rise. At 0.5 the step keeps waiting, while
			// 0.00005 or any negative value stops movement and moves on to ENDCHECK.
			if (Owner.mYSpd < 0.0001f) {

				Owner.MOVE_STOP(true);
				
				NextStep(AnimStep + 1);
		
			}
			break;
		case STEP.ENDCHECK:
			if (isAnimatorEnd(motName)) {

				Owner.MOVE_STOP(true);

				// Only the 0x08000800 part of the 0x0A104800 mask from Init is released here.
				Utility.clrFLAG(ref Owner.mNotF, 0x08000800u);
				if (Utility.tstFLAG(Owner.mAnmF, 0x20u)) {
					Owner.CHRCTRL_SET_TAKEONTYPE((int)ChrDefine.eTAKEON_TYPE.FALL);
					Owner.animReq("AnimFALL", true, true);
				} else {
                    Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);
                    Owner.animReq("AnimTAKEON", true, true);
				}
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
