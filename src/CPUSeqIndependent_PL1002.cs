/// <summary>
/// Builds an enemy AI that rolls once in awake for two things: its normal attack kind, from six
/// cumulative thresholds, and its long random attack kind, B or C. Attack uses the long kind in
/// LONGRANDATTACK and the normal kind otherwise. ExtraAttack maps extra attacks 0 to 3 onto data
/// bits.
/// </summary>
public class CPUSeqIndependent_PL1002 : CPUSeqIndependentEnemy
{
	/// <summary>
	/// With the defaults, rolls under 33 pick D, and C is unreachable because indexes 2 and 3 are
	/// equal. Rolls from 33 to 65 pick B, and the rest pick A.
	/// </summary>
	public int[] AtkRand = new int[]
	{
		100,
		66,
		33,
		33,
		0,
		0
	};

	public int[] AtkLongRand = new int[]
	{
		100,
		50
	};

	private CPUCore.eATK AtkNo;

	private CPUCore.eATK AtkLongNo = CPUCore.eATK.ATK_B;

	public CPUSeqIndependent_PL1002()
	{
	}

	public override void  awake()
	{
		base.awake();
		isOffsetMove = false;
		mAtkLimit = CPUSystem.NoLimit;
		mAtkRand = 0.5f;
		mAtkDist = 6f;
		mAtkLongDist = 10f;
		mAtkLongRand = 0.9f;
		if (mCore.isParamAttack())
		{
			CPUParam.Attack iAttack = mCore.GetParamAttack(CPUCore.eTYPE.NUM);
			if (iAttack.paramI.Count > 0)
			{
				int iPw = 0;
				for (int i = AtkRand.Length - 1; i > 0; i--)
				{
					// Uses paramI[i + 1], so entries 0 and 1 are skipped. For example, paramI
					// {x,x,10,10,10,10,10} gives thresholds 10, 20, 30, 40 and 50 for F, E, D, C
					// and B.
					int index = i + 1;
					if (iAttack.paramI.Count > index)
					{
						iPw += iAttack.paramI[index];
					}
					AtkRand[i] = iPw;
				}
				AtkRand[0] = 100;
				if (iAttack.paramF.Count > 1)
				{
					// paramF[0] is inverted, so 0.1 gives an mAtkLongRand of 0.9.
					mAtkLongRand = 1f - (float)iAttack.paramF[0];
					AtkLongRand[1] = (int)iAttack.paramF[1];
				}
				AtkLongRand[0] = 100;
			}
		}
		int r = CPUSystem.GetRandom(0, 100);
		if (r < AtkRand[5])
		{
			AtkNo = CPUCore.eATK.ATK_F;
		}
		else if (r < AtkRand[4])
		{
			AtkNo = CPUCore.eATK.ATK_E;
		}
		else if (r < AtkRand[3])
		{
			AtkNo = CPUCore.eATK.ATK_D;
		}
		else if (r < AtkRand[2])
		{
			AtkNo = CPUCore.eATK.ATK_C;
		}
		else if (r < AtkRand[1])
		{
			AtkNo = CPUCore.eATK.ATK_B;
		}
		else
		{
			AtkNo = CPUCore.eATK.ATK_A;
		}
		// Reuses the same roll r, so both picks are linked: with the defaults, r = 20 gives AtkNo
		// ATK_D and AtkLongNo ATK_C.
		if (r < AtkLongRand[1])
		{
			AtkLongNo = CPUCore.eATK.ATK_C;
		}
		else
		{
			AtkLongNo = CPUCore.eATK.ATK_B;
		}
	}

	public override void  initAttackType()
	{
	}

	public override bool Attack()
	{
		bool isBack = mCore.checkTargetBack();
		if (isBack || CPUSystem.GetRandom(0, 100) >= 75)
		{
			mCore.TurnInputLever(mCore.mTargetDir, false);
		}
		if (!isBack)
		{
			CPUCore.eATK eAtkNo = AtkNo;
			if (mStatus == CPUSeqIndependentEnemy.eCPU_STATUS.LONGRANDATTACK)
			{
				eAtkNo = AtkLongNo;
			}
			switch (eAtkNo)
			{
			case CPUCore.eATK.ATK_A:
				NormalAttack();
				break;
			case CPUCore.eATK.ATK_B:
				LongAttack();
				break;
			case CPUCore.eATK.ATK_C:
				ExtraAttack(0);
				break;
			case CPUCore.eATK.ATK_D:
				ExtraAttack(1);
				break;
			case CPUCore.eATK.ATK_E:
				ExtraAttack(2);
				break;
			case CPUCore.eATK.ATK_F:
				ExtraAttack(3);
				break;
			}
		}
		if (mStatus == CPUSeqIndependentEnemy.eCPU_STATUS.RANDATTACK)
		{
			waitTimer = waitTimeList[1];
		}
		else
		{
			waitTimer = waitTimeList[0];
		}
		mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.WAIT;
		return false;
	}

	public override bool isLongRandAttack( float longDist )
	{
		if (AtkNo != CPUCore.eATK.ATK_NONE && !isTargetDist(longDist, false) && mAtkLongRand >= 0f && mCore.isDifficulty(1f, mAtkLongRand))
		{
			return true;
		}
		return false;
	}

	public override void  ExtraAttack( int no = 0 )
	{
		// Values other than 0 to 3 set no bit.
		switch (no)
		{
		case 0:
			mCore.OrDat(16);
			break;
		case 1:
			mCore.OrDat(32);
			break;
		case 2:
			mCore.OrDat(64);
			break;
		case 3:
			mCore.OrDat(128);
			break;
		}
	}
}
