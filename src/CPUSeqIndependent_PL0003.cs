/// <summary>
/// Retunes the inherited AI for frequent long random attacks, rolled on a 0 to 1000 scale, and
/// sends every random-attack charge to skill 1.
/// </summary>
public class CPUSeqIndependent_PL0003 : CPUSeqIndependent
{
	public CPUSeqIndependent_PL0003()
	{
	}

	public override void  awake()
	{
		base.awake();
		mAtkDist = 3f;
		mAtkLongRand = 85;
		mRunRand = 25;
		mAdjustRand = 65;
		mAdjustDist = 6f;
		mAtkRand = 0.1f;
		mAtkBRand = 0;
		mAtkChgRand = 25;
		mPredictionRate = 6f;
		mSideEscape = 0f;
	}

	public override bool isAttackLongRand( int atkLongRand )
	{
		// Rolls from 0 to 1000, so an mAtkLongRand of 85 passes only on rolls below 85. The attack
		// then also needs either the A or the B attack to be allowed.
		if (CPUSystem.GetRandom(0, 1000) < atkLongRand)
		{
			if (mCore.isAttackOK(false, ChrDefine.eButton.A) || mCore.isAttackOK(false, ChrDefine.eButton.B))
			{
				return true;
			}
		}
		return false;
	}

	public override void  LongRandAttack()
	{
		mCore.TurnInputLever(mCore.mTargetDir, false);
		// Prefers bit 8 when the B attack is allowed and falls back to bit 4.
		if (mCore.isAttackOK(false, ChrDefine.eButton.B))
		{
			mCore.OrDat(8);
		}
		else
		{
			mCore.OrDat(4);
		}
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
			if (mStatus == CPUSeqIndependent.eCPU_STATUS.RANDATTACK)
			{
				// Unlike the PL0002 and PL0005 variants, bit 8 is not checked here.
				iU = 1;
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
}
