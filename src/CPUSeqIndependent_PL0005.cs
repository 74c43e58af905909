/// <summary>
/// Retunes awake values and lets charges in either random attack state become skills. A timer check
/// can refuse skill 0.
/// </summary>
public class CPUSeqIndependent_PL0005 : CPUSeqIndependent
{
	public CPUSeqIndependent_PL0005()
	{
	}

	public override void  awake()
	{
		base.awake();
		mAtkDist = 4f;
		mAtkChgRand = 30;
		mAtkCombo = 100;
		mAtkLongRand = 85;
		mPredictionRate = 1f;
		mSideEscape = 45f;
	}

	public override bool isChargeAttack( bool param0 )
	{
		if (mStatus == CPUSeqIndependent.eCPU_STATUS.RANDATTACK || mStatus == CPUSeqIndependent.eCPU_STATUS.LONGRANDATTACK)
		{
			if (!mCore.isParalysis(false) && !mCore.isChrAtkEx(false))
			{
				return true;
			}
		}
		return false;
	}

	public override bool ChargeAttack( bool param0 )
	{
		if (CPUSystem.GetRandom(0, 100) < mAtkChgRand)
		{
			int iU = 0;
			// During a long random attack, half the rolls swap bit 8 for bit 4, so the bit test
			// below then picks skill 0.
			if (mStatus == CPUSeqIndependent.eCPU_STATUS.LONGRANDATTACK && CPUSystem.GetRandom(0, 100) < 50)
			{
				mCore.OrDat(4);
				mCore.ClearDat(8);
			}
			if (mCore.TstDat(8))
			{
				iU = 1;
			}
			if (mCore.isSkillOK(false, iU))
			{
				// A non-null result from the COUNTER timer check with id 51 blocks skill 0 before
				// any bits change.
				if (iU == 0 && mCore.mCtrl.mStatus.checkMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.COUNTER, 51, -1, true, true) != null)
				{
					return false;
				}
				mCore.ClearDat(12);
				if (iU > 0)
				{
					mCore.OrDat(32);
				}
				else
				{
					mCore.OrDat(16);
				}
				return true;
			}
		}
		return false;
	}
}
