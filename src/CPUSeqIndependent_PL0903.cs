/*
 * Drives an AI that approaches the target but switches to attacking only after losing life.
 * Approach compares current life with mOldLife and, on a drop, sets bit 65536 in mCpuF; once that
 * bit is set, it moves to ATTACK. Attack starts one lottery-picked attack coroutine and clears the
 * bit, and it ends the coroutine when the character takes damage. Wait keeps pushing Dat and
 * returns to APPROACH once its timer runs low.
 */
using Zenlavan;

public class CPUSeqIndependent_PL0903 : CPUSeqIndependent
{
	private int mOldLife;

	public CPUSeqIndependent_PL0903()
	{
	}

	public override void  awake()
	{
		base.awake();
		mAtkDist = 0f;
		// Approach only ever lowers this value. After a heal it stays below current life, so a
		// drop counts only once life falls under the stored value; for example, 100 then 80 sets
		// the flag and stores 80.
		mOldLife = mCore.mCtrl.mStatus.mLife;
	}

	public override bool Approach( float distance )
	{
		if (mOldLife > mCore.mCtrl.mStatus.mLife)
		{
			Utility.orFLAG(ref mCore.mCpuF, 65536u);
			mOldLife = mCore.mCtrl.mStatus.mLife;
		}
		float atkMove = 10f;
		if (mCore.mTargetDist.x > distance && mCore.mTargetDist.x < atkMove && !Utility.tstFLAG(mCore.mCpuF, 65536u))
		{
			if (!mCore.isChrAtkEx(false) && (mCore.isChrAtkAnime(false) && mCore.isChrAtkAfter(false) && !mCore.isChrChargeEnd(false)))
			{
				return false;
			}
			TargetPredictionInputLever(independentTimer, mPredictionRate, true);
		}
		else if (Utility.tstFLAG(mCore.mCpuF, 65536u))
		{
			mStatus = CPUSeqIndependent.eCPU_STATUS.ATTACK;
			return true;
		}
		return false;
	}

	public override bool Attack()
	{
		if (mCore.isChrDmg(false))
		{
			if (mAtkCoroutine != null)
			{
				mAtkCoroutine.End();
				mAtkCoroutine = null;
				mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
			}
			return false;
		}
		if (mAtkCoroutine == null)
		{
			bool iBack = mCore.checkTargetBack();
			if (iBack)
			{
				mCore.TargetInputLever(false);
			}
			int atkNo = AttackLottery(mCore.mTargetDist.x);
			if (atkNo == -1)
			{
				return false;
			}
			CPUParam.Attack iAttack = mCore.GetAttackListIndex(atkNo);
			mAtkCoroutine = AttackCoroutine(iAttack).AsEnhanced();
			mAtkCoroutine.AsStart();
			Utility.clrFLAG(ref mCore.mCpuF, 65536u);
		}
		return false;
	}

	public override bool Wait()
	{
		if (this.Dat != 0)
		{
			mCore.OrDat(this.Dat);
			if (waitTimer < 1f)
			{
				if (mCore.isCPUFriend())
				{
					if (waitTimer < 0.1f)
					{
						mCore.TargetInputLever(false);
					}
				}
				else if (mCore.mCtrl.IsCharge())
				{
					if (waitTimer < 0.5f)
					{
						mCore.TargetInputLever(false);
					}
				}
				else
				{
					mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
				}
			}
		}
		waitTimer = CPUSystem.UpdateTime(waitTimer);
		if (waitTimer < 0.0001f)
		{
			mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
		}
		return false;
	}
}
