/// <summary>
/// Tunes the inherited AI in awake and allows charge attacks only from the two random attack
/// states. A charge becomes a skill by rewriting the core's data bits.
/// </summary>
public class CPUSeqIndependent_PL0002 : CPUSeqIndependent
{
	public CPUSeqIndependent_PL0002()
	{
	}

	public override void  awake()
	{
		base.awake();
		mAtkDist = 3f;
		mAtkLongRand = 10;
		mRunRand = 5;
		mAdjustRand = 40;
		mAdjustDist = 4f;
		mAtkBRand = 30;
		mAtkChgRand = 25;
		// Drawn from 3 to 5 once per awake, so each instance keeps its own rate.
		mPredictionRate = CPUSystem.GetRandom(3f, 5f);
		mSideEscape = 25f;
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
		// Bits 4 and 8 make up 12. A long random attack swaps bit 8 for bit 4, so only a random
		// attack with bit 8 set asks for skill 1 and sets bit 32. Every other case sets bit 16.
		if (CPUSystem.GetRandom(0, 100) < mAtkChgRand)
		{
			int iU = 0;
			if (mStatus == CPUSeqIndependent.eCPU_STATUS.RANDATTACK)
			{
				if (mCore.TstDat(8))
				{
					iU = 1;
				}
			}
			else if (mStatus == CPUSeqIndependent.eCPU_STATUS.LONGRANDATTACK)
			{
				mCore.ClearDat(8);
				mCore.OrDat(4);
			}
			if (mCore.isSkillOK(false, iU))
			{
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

	public override void  AdjustmoveInput()
	{
		mCore.TargetSideInputLever(0f, false, RunLeft);
		mCore.OrDat(4096);
	}
}
