/// <summary>
/// Retunes the inherited AI's awake values and makes every long random attack face the target and
/// set data bit 8.
/// </summary>
public class CPUSeqIndependent_PL0004 : CPUSeqIndependent
{
	public CPUSeqIndependent_PL0004()
	{
	}

	public override void  awake()
	{
		base.awake();
		mAtkLongRand = 5;
		mRunRand = 15;
		mAdjustRand = 60;
		mPredictionRate = CPUSystem.GetRandom(4f, 8f);
		mAtkDist = 3f;
		mSideEscape = -1f;
	}

	public override void  LongRandAttack()
	{
		mCore.TurnInputLever(mCore.mTargetDir, false);
		mCore.OrDat(8);
	}
}
