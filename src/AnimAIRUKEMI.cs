/*
 * Runs an airborne recovery whose direction comes from Owner.mAirUkemiDir. Init raises flag masks
 * on Owner and resolves the motion name. On each call, Exec releases those masks at frame
 * thresholds picked by direction, then steps from START, which launches the motion with a
 * direction-specific jump, to END, which requests AnimFALL once the motion finishes.
 */
using UnityEngine;
using App;

public class AnimAIRUKEMI : AnimBase 
{
	private string motName = string.Empty;

	public AnimAIRUKEMI(){}

	public override eANIMNO getAnimNo() { return eANIMNO.AIRUKEMI; }

	public override void Init() {
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 0x20000020u);

        Utility.clrFLAG(ref Owner.mEtcF, 0x403u);

        Utility.orFLAG(ref Owner.mNotF, 0x02084004u);
		
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);

		motName = CharacterCore.convMotNameToChr(Owner, "3062_def_air");
	}
	public override void Exec() {
		
		base.Exec();

        // Directions other than 0, 1 and -1 keep the 100-frame default. With direction 1 and a
        // front cancel frame of 12, the 0x20000000 and 0x02084000 bits drop once AnimFramePass
        // reaches 12, and they are cleared again on every later call.
        float nCancelFrame = 100;
        switch (Owner.mAirUkemiDir)
        {
            case 0:
                nCancelFrame = Owner.mStatus.Param.mAirUkemiCancelFrame;
                break;
            case 1:
                nCancelFrame = Owner.mStatus.Param.mAirUkemiFrontCancelFrame;
                break;
            case -1:
                nCancelFrame = Owner.mStatus.Param.mAirUkemiBackCancelFrame;
                break;
        }
        if (AnimFramePass >= nCancelFrame)
        {
            Utility.clrFLAG(ref Owner.mAnmF, 0x20000000u);
            Utility.clrFLAG(ref Owner.mNotF, 0x02084000u);
        }
        
        // Between them, the two thresholds release the whole 0x02084004 mask raised in Init. The
        // 0x4 bit can go before or after the others, depending on which frame value is smaller.
        float nInvincibleFrame = 100;
        switch (Owner.mAirUkemiDir)
        {
            case 0:
                nInvincibleFrame = Owner.mStatus.Param.mAirUkemiInvincibleFrame;
                break;
            case 1:
                nInvincibleFrame = Owner.mStatus.Param.mAirUkemiFrontInvincibleFrame;
                break;
            case -1:
                nInvincibleFrame = Owner.mStatus.Param.mAirUkemiBackInvincibleFrame;
                break;
        }
        if (AnimFramePass >= nInvincibleFrame)
        {
            Utility.clrFLAG(ref Owner.mNotF, 0x4u);
        }

		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:
			
			Animator animator = cachedAnimator;
			if (animator == null) break;
			
			startAnimator(motName, 0.0f, -1);
			
            switch (Owner.mAirUkemiDir)
            {
                // The neutral direction passes zero forward speed and zero forward acceleration,
                // so only the vertical launch applies.
                case 0:
                    setJumpParam(0, 0, Owner.mStatus.Param.mAirUkemiYSpd, false, Owner.mStatus.Param.mAirUkemiYAcl);
                    break;
                case 1:
                    setJumpParam(Owner.mStatus.Param.mAirFrontUkemiFSpd, Owner.mStatus.Param.mAirFrontUkemiFAcl, Owner.mStatus.Param.mAirFrontUkemiYSpd, false, Owner.mStatus.Param.mAirFrontUkemiYAcl);
                    break;
                case -1:
                    setJumpParam(Owner.mStatus.Param.mAirBackUkemiFSpd, Owner.mStatus.Param.mAirBackUkemiFAcl, Owner.mStatus.Param.mAirBackUkemiYSpd, false, Owner.mStatus.Param.mAirBackUkemiYAcl);
                    break;
            }
			
			NextStep(AnimStep + 1);
			
			break;
		case STEP.END:
		
			// If the motion ends before either threshold is reached, this clear still releases any
			// mask bits left from Init.
			if (isAnimatorEnd(motName)) {
				//FALLへ遷移
				Owner.animReq("AnimFALL", false, false);

                Utility.clrFLAG(ref Owner.mNotF, 0x02084004u);
			}
			break;
        case STEP.REQWAIT:
            break;
		}
	}
	
	private enum STEP {
		START,
		END,
        REQWAIT
    }
}
