/// <summary>
/// Builds an enemy AI that commits to one attack kind when it wakes. Awake turns optional
/// parameters into cumulative percentage thresholds and rolls once against them. Attack performs
/// that kind only when the target is not behind, then sets a wait.
/// </summary>
public class CPUSeqIndependent_PL1001 : CPUSeqIndependentEnemy
{
	/// <summary>
	/// Descending cumulative thresholds. With the defaults, index 3 is 0, so ATK_D needs a roll
	/// below 0, and A, B and C split the rest at 33 and 66.
	/// </summary>
	public int[] AtkRand = new int[]
	{
		100,
		66,
		33,
		0
	};

	private CPUCore.eATK AtkNo;

	public CPUSeqIndependent_PL1001()
	{
	}

	public override void  awake()
	{
		base.awake();
		if (mCore.mCtrl.mInformation.mUseParamId > 10)
		{
			mAtkLimit = CPUSystem.NoLimit;
			mAtkDist *= 2f;
		}
		else
		{
			mAtkLimit = 4;
		}
		mAtkRand = 0.5f;
		if (mCore.isParamAttack())
		{
			CPUParam.Attack iAttack = mCore.GetParamAttack(CPUCore.eTYPE.NUM);
			if (iAttack.paramI.Count > 0)
			{
				int iPw = 0;
				// Sums paramI from the end, and missing entries add nothing. For example, paramI
				// {20,30,10} yields AtkRand {100,60,40,10}: rolls under 10 pick D, under 40 pick
				// C, under 60 pick B, and the rest pick A.
				for (int i = AtkRand.Length - 1; i > 0; i--)
				{
					int index = i - 1;
					if (iAttack.paramI.Count > index)
					{
						iPw += iAttack.paramI[index];
					}
					AtkRand[i] = iPw;
				}
				AtkRand[0] = 100;
			}
		}
		int r = CPUSystem.GetRandom(0, 100);
		if (r < AtkRand[3])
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
	}

	public override void  initAttackType()
	{
		switch (mCore.mAttckType)
		{
		case CPUCore.eTYPE.TYPE_CA:
			isOffsetMove = false;
			break;
		case CPUCore.eTYPE.TYPE_BA:
		case CPUCore.eTYPE.TYPE_BB:
		case CPUCore.eTYPE.TYPE_BC:
			SetRandomMove();
			break;
		case CPUCore.eTYPE.TYPE_C:
			isOffsetMove = false;
			mAtkLongRand = 0.95f;
			break;
		default:
			SetRandomMove();
			mAtkLongRand = 0.95f;
			break;
		}
	}

	public override void  setDefaultStatus()
	{
		CPUCore.eTYPE eType = mCore.mAttckType;
		if( eType != CPUCore.eTYPE.TYPE_CA )
		{
			mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.APPROACH;
		}
		else
		{
			mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.STAY;
		}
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
			switch (AtkNo)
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
				mCore.TurnInputLever(mCore.mTargetDir, false);
				ExtraAttack(1);
				break;
			}
		}
		// Reads the status Attack was entered with, before it is replaced by WAIT, so random
		// attacks use the second wait time.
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
		// Only an instance that rolled ATK_D attempts long random attacks, and only when
		// isTargetDist reports false for longDist.
		if (AtkNo == CPUCore.eATK.ATK_D && !isTargetDist(longDist, false) && mAtkLongRand >= 0f && mCore.isDifficulty(1f, mAtkLongRand))
		{
			return true;
		}
		return false;
	}

	public override bool Staymove()
	{
		if (mCore.SetSeqFuncDBArgument(CPUSystem.eSEQ.DestinationMove, new CPUSeq.Function(FuncDestination), 0))
		{
			SeqEnd(CPUSystem.eSEQ.DestinationMove, -1);
			return true;
		}
		return false;
	}
}
