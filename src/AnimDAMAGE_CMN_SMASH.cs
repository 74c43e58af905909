/*
 * Plays a take-on damage motion with a smash effect graded by remaining life. Init replaces any
 * effect held in the owner's shared mSmashEff with one of three, chosen by life ratio, and binds
 * it to the animation. Exec starts cmn_dmg_Kiri_side once and then idles in WAIT_TAKEON. On every
 * Exec, it also turns the effect toward the owner's movement since mPosOld.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_SMASH : AnimBase
{
    private enum STEP
	{
		START,
		WAIT_TAKEON,
	};

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_SMASH;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.CTRL_TAKEONX) | 0x20);
		Owner.CHRCTRL_SET_TAKEONTYPE( ChrMotionDefine.eCtrlTakeOnType.KIRIKOMI_FRONT );
		Owner.setYtoJoint( ChrDefine.eJoint.J_HIP );

		// Destroying first keeps a single smash effect on the owner when this or another smash
		// Init runs again.
		if (Owner.mSmashEff != null) {
			Destroy (Owner.mSmashEff);
			Owner.mSmashEff = null;
		}

		// Example: life 20 of 100 gives 0.2 and the first effect, 50 gives 0.5 and the second, and
		// 60 gives 0.6 and the last, since each test is strict. A zero mMaxLife gives infinity or
		// NaN, which fails both tests and selects the last effect.
		float hpP = (float)Owner.mStatus.mLife / (float)Owner.mStatus.mMaxLife;

		if (hpP< 0.3f) {
			Owner.mSmashEff = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0500_02", Owner.gameObject, ChrDefine.eJoint.J_NULL, true );
		}else if(hpP < 0.6f) {
			Owner.mSmashEff = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0500_01", Owner.gameObject, ChrDefine.eJoint.J_NULL, true );
		}else {
			Owner.mSmashEff = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0500_00", Owner.gameObject, ChrDefine.eJoint.J_NULL, true );
		}

		if (Owner.mSmashEff != null) {
			App.LocalSystem<EffectSystem>.Instance.SetEffectWithAnm( ref Owner.mSmashEff, Owner );
		}
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animation anim = GetComponent<Animation>();
				if( anim != null )
					startMotion( "cmn_dmg_Kiri_side", 0.0f, -1, 1f );
			}
			NextStep(AnimStep+1);
			break;
		case STEP.WAIT_TAKEON:
			break;
		}

		// The distance threshold skips turning when the owner has not moved, since zero deltas
		// carry no heading.
		if ( (Owner.mSmashEff!=null) && Vector3.Distance(Owner.transform.position, Owner.mPosOld) > 0.0001f ) {
			float dis = Mathf.Atan2 (Owner.transform.position.y - Owner.mPosOld.y, Owner.transform.position.x - Owner.mPosOld.x);

			float deg = 0;
			// Converts radians to degrees; a move from (0,0) to (1,1) gives Atan2(1,1) ≈ 0.785
			// rad, about 45 degrees.
			deg = dis * 57.29578f;

			Owner.mSmashEff.transform.rotation = Quaternion.Euler(deg, -5156.62f, Owner.mSmashEff.transform.rotation.z);
		}
	}
}
