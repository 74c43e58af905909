
/*
 * An enemy AI sequence that runs a small state machine each frame. The enemy approaches or holds
 * range, picks a normal, long, extra or random attack, and sends it as a bit ORed into the core's
 * input. It then waits briefly and returns to approaching. One countdown, independentTimer, bounds
 * the whole sequence, and once it runs out the sequence ends into Idle. Exec needs mStep at 1 for
 * one-time setup and at 2 for running, and does nothing at 3. A random offset point around the
 * target is picked in awake, and distance checks aim at that point until it is reached.
 */
using App;

using System;

using UnityEngine;



public class CPUSeqIndependentEnemy : CPUSeq
{
	/// <summary>
	/// mainExec dispatches on these states. APPROACH and ATKLIMITMOVE share one handler, and all
	/// four attack states share Attack, which tells long kinds from short ones by this value.
	/// </summary>
	public enum eCPU_STATUS
	{
		APPROACH = 0,
		ATKLIMITMOVE,
		ATTACK,
		LONGATTACK,
		RANDATTACK,
		LONGRANDATTACK,
		ADJUSTMOVE,
		STAY,
		WAIT,
	};

	public CPUSeqIndependentEnemy.eCPU_STATUS mStatus;

	/// <summary>
	/// Seconds left for the whole sequence, counted down in Approach, Stay and Adjustmove; once
	/// below 0.0001 the sequence ends into Idle.
	/// </summary>
	public float independentTimer;
	/// <summary>
	/// Post-attack pause, set from waitTimeList by Attack and counted down by Wait.
	/// </summary>
	public float waitTimer;

	/// <summary>
	/// 0 means no side move; otherwise AtkLimitMove side-steps, passing true when the value is
	/// positive.
	/// </summary>
	public int mMoveLeft;
	/// <summary>
	/// Offset from the target and arrival radius, both set by SetRandomMove; while isOffsetMove is
	/// true, isTargetDist measures to that point instead of to the target.
	/// </summary>
	public Vector3 mOffsetPos;
	public float mRadius;
	public bool isOffsetMove;

	/// <summary>
	/// Cleared once predicted steering gets within mRadius of the offset point, after which
	/// TargetPredictionInputLever steers directly.
	/// </summary>
	public bool isPrediction;

	/// <summary>
	/// Exec picks one entry at random when mCore.mTCtrl is set, else the first. For waitTimeList,
	/// Attack reads index 1 after RANDATTACK and index 0 otherwise.
	/// </summary>
	public float[] independentTimeList = { 1.0f, 2.0f, 3.0f };
	public float[] waitTimeList = { 0.05f, 0.05f, 0.05f };
	/// <summary>
	/// Attacks are only chosen while GetEnemyAttack returns less than this and
	/// DBType.isAttackCntLimit is false for it.
	/// </summary>
	public int mAtkLimit = 2;
	public float mAtkDist = 2.0f;
	public float mAtkRand = 1.0f;
	public float mAtkLongDist = 8.0f;
	/// <summary>
	/// A negative value turns off the long random attack in isLongRandAttack.
	/// </summary>
	public float mAtkLongRand = -1.0f;
	/// <summary>
	/// ExtraAttack is used when a GetRandom(0, 100) roll is below this value, else NormalAttack.
	/// </summary>
	public int mAtkExRand = 25;
	public float mPredictionRate = 3.0f;

	public CPUDataBaseType DBType;

	public CPUSeqIndependentEnemy() { }

	public override void SeqAwake()
	{
		awake();
	}
	public override void Exec()
	{
		if (mStep == 3)
			return;

		if (mStep == 1)
		{
			// DBType must be set before any attack or WAIT state runs, since those states call
			// DBType.AddAttackCnt.
			DBType = CPUSystem.GetDataBaseType(mCore.mCtrl.mType);

			if (mCore.mTCtrl != null)
			{
				int r = CPUSystem.GetRandom(0, independentTimeList.Length);
				independentTimer = independentTimeList[r];
			}
			else
			{
				independentTimer = independentTimeList[0];
			}

			setDefaultStatus();

			// Step 2 is checked right after, so setup and the first mainExec run in the same call.
			mStep = 2;
		}

		if (mStep == 2)
		{
			mainExec();
		}
	}

	/// <summary>
	/// Two separate rolls decide the side: a first roll of 75 or more gives 0, otherwise a second
	/// roll of 50 or more gives 1, else -1.
	/// </summary>
	public virtual void awake()
	{
		// 左右移動を決める.
		if (CPUSystem.GetRandom(0, 100) >= 75)
		{
			mMoveLeft = 0;
		}
		else if (CPUSystem.GetRandom(0, 100) >= 50)
		{
			mMoveLeft = 1;
		}
		else
		{
			mMoveLeft = -1;
		}

		isPrediction = true;
		initAttackType();
	}

	public virtual void initAttackType()
	{
		SetRandomMove();
	}

	public virtual void setDefaultStatus()
	{
		mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.APPROACH;
	}

	/// <summary>
	/// A handler returns true to have its new mStatus handled in the same frame. For example,
	/// Approach sets RANDATTACK and returns true, then Attack runs at once, sets WAIT and returns
	/// false, ending the loop. The loop is capped at 10 passes.
	/// </summary>
	private void mainExec()
	{
		bool bNext = false;
		int limit = 0;
		for (; ; )
		{
			switch (mStatus)
			{
				case CPUSeqIndependentEnemy.eCPU_STATUS.APPROACH:
				case CPUSeqIndependentEnemy.eCPU_STATUS.ATKLIMITMOVE:
					{
						bNext = Approach(mAtkDist, mAtkLongDist);
					}
					break;

				case CPUSeqIndependentEnemy.eCPU_STATUS.STAY:
					{
						bNext = Stay(mAtkDist, mAtkLongDist);
					}
					break;

				case CPUSeqIndependentEnemy.eCPU_STATUS.ATTACK:
				case CPUSeqIndependentEnemy.eCPU_STATUS.LONGATTACK:
				case CPUSeqIndependentEnemy.eCPU_STATUS.RANDATTACK:
				case CPUSeqIndependentEnemy.eCPU_STATUS.LONGRANDATTACK:
					{
						DBType.AddAttackCnt();
						bNext = Attack();
					}
					break;

				case CPUSeqIndependentEnemy.eCPU_STATUS.ADJUSTMOVE:
					{
						bNext = Adjustmove();
					}
					break;

				case CPUSeqIndependentEnemy.eCPU_STATUS.WAIT:
					{
						DBType.AddAttackCnt();
						// Wait returns nothing, and bNext is still false here: no handler that
						// returns true switches to WAIT, so WAIT is only reached as the first pass
						// and the loop stops after it.
						Wait();
					}
					break;
			}

			if (bNext == false)
			{
				break;
			}

			if (++limit >= 10)
			{
				// ...ないと思うけど、連鎖がやばそうだからいちおう.
				break;
			}
		}
	}

	/**
	 * 近づく.
	 * 
	 * @param	距離.
	 */
	public virtual bool Approach(float distance, float longDist)
	{
		mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.APPROACH;

		CPUCore.eTYPE eType;
		if (mCore.checkCPUBossPhase(out eType))
		{
			// A boss phase zeroes the timer so the check below ends the sequence at once.
			independentTimer = 0.0f;
		}
		else
		{
			independentTimer = CPUSystem.UpdateTime(independentTimer);
		}

		if (independentTimer < 0.0001f)
		{
			SeqEnd(CPUSystem.eSEQ.Idle);
			return false;
		}

		int enemyStatus = mCore.GetEnemyAttack(true);

		// isTargetDist is true when the target is farther than distance, or while the offset point
		// is unreached, so this branch is the out-of-range case.
		if (isTargetDist(distance))
		{
			if (mCore.isChrHellFloor(true))
			{
				// ハメ対策.
				SeqEnd(CPUSystem.eSEQ.Idle);
				return false;
			}

			// 射程外のランダム攻撃.
			if (enemyStatus < mAtkLimit && isLongRandAttack(longDist))
			{
				mStatus = eCPU_STATUS.LONGRANDATTACK;
				return true;
			}

			// Out of range and with no long random attack, dodge with a jump and steer toward the
			// target or the offset point.
			EscapeInputJump(0.75f);
			TargetPredictionInputLever(independentTimer, mPredictionRate);
		}
		else
		{
			// 既に攻撃射程内.
			if (enemyStatus < mAtkLimit && DBType.isAttackCntLimit(mAtkLimit) == false)
			{
				bool bAttack = false;

				// When the target is down, nothing is chosen and no random attack is tried, so the
				// method falls through to return false.
				if (mCore.isChrDown(true))
				{
					// ダウン値をためているのに.攻撃しにいかない.　の、対策
				}
				else if (mCore.isChrAtkAfter(true))
				{
					// 攻撃の後隙
					bAttack = true;
				}
				else if (mCore.checkTargetLookBack())
				{
					// 視線で、相手に背を向けた
					bAttack = true;
				}
				// 攻撃
				else if (mCore.isDifficulty(mAtkRand, 0.0f))
				{
					// ランダム攻撃.
					mStatus = eCPU_STATUS.RANDATTACK;
					return true;
				}

				if (bAttack)
				{
					mStatus = eCPU_STATUS.ATTACK;
					return true;
				}
			}
			else
			{
				// 状態によっては、横移動する.
				if (mCore.isChrAtkAnime(false) == false)
				{
					// ATKLIMITMOVE is handled exactly like APPROACH next frame; the status only
					// records that the side move was issued.
					AtkLimitMove();
					mStatus = CPUSeqIndependentEnemy.eCPU_STATUS.ATKLIMITMOVE;
				}
			}
		}

		return false;
	}

	/**
	 * 留まる.
	 * 
	 * @param	距離.
	 */
	public virtual bool Stay(float distance, float longDist)
	{
		// Stay checks against longDist first, so targets between distance and longDist get long
		// attacks. With mAtkDist 2 and mAtkLongDist 8, a target at 5 passes the outer check, and
		// isTargetDist(2) then gives LONGATTACK or LONGRANDATTACK.
		independentTimer = CPUSystem.UpdateTime(independentTimer);
		if (independentTimer < 0.0001f)
		{
			SeqEnd(CPUSystem.eSEQ.Idle);
			return false;
		}

		int enemyStatus = mCore.GetEnemyAttack(true);

		if (isTargetDist(longDist))
		{
			// 攻撃距離.

			// 入力するレバー操作に差分を加えるタイプの敵がいれば.
			if (Staymove())
			{
				// A subclass's Staymove returning true ends this frame's Stay; the base version
				// always returns false.
				return false;
			}

			if (mCore.isChrHellFloor(true))
			{
				// ハメ対策.
				SeqEnd(CPUSystem.eSEQ.Idle);
				return false;
			}
		}
		else
		{
			mCore.TurnInputLever(mCore.mTargetDir, false);

			// 既に攻撃射程内.
			if (enemyStatus < mAtkLimit && DBType.isAttackCntLimit(mAtkLimit) == false)
			{
				bool bAttack = false;

				if (mCore.isChrDown(true))
				{
					// ダウン値をためているのに.攻撃しにいかない.　の、対策
				}
				else if (mCore.isChrAtkAfter(true))
				{
					// 攻撃の後隙
					bAttack = true;
				}
				else if (mCore.checkTargetLookBack())
				{
					// 視線で、相手に背を向けた
					bAttack = true;
				}
				// 攻撃
				else if (mCore.isDifficulty(mAtkRand, 0.0f))
				{
					// ランダム攻撃.
					if (isTargetDist(distance))
					{
						mStatus = eCPU_STATUS.LONGRANDATTACK;
					}
					else
					{
						mStatus = eCPU_STATUS.RANDATTACK;
					}
					return true;
				}

				if (bAttack)
				{
					if (isTargetDist(distance))
					{
						mStatus = eCPU_STATUS.LONGATTACK;
					}
					else
					{
						mStatus = eCPU_STATUS.ATTACK;
					}
					return true;
				}
			}
		}

		return false;
	}

	/**
	 * 攻撃.
	 */
	public virtual bool Attack()
	{
		// When the enemy faces away, or on a roll of 75 or more, it turns toward the target. When
		// facing away, no attack bit is sent, yet the state still moves to WAIT.
		bool isBack = mCore.checkTargetBack();
		if (isBack || CPUSystem.GetRandom(0, 100) >= 75)
		{
			mCore.TargetInputLever(false);
		}

		if (!isBack)
		{
			int randSort = CPUSystem.GetRandom(0, 100);
			if (mStatus == eCPU_STATUS.LONGATTACK || mStatus == eCPU_STATUS.LONGRANDATTACK)
			{
				LongAttack();
			}
			else if (randSort < mAtkExRand)
			{
				ExtraAttack();
			}
			else
			{
				NormalAttack();
			}
		}

		// The wait length is chosen from mStatus before it is overwritten with WAIT below.
		if (mStatus == eCPU_STATUS.RANDATTACK)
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

	/**
	 * 横移動.
	 */
	public virtual bool Adjustmove()
	{
		independentTimer = CPUSystem.UpdateTime(independentTimer);
		if (independentTimer < 0.0001f)
		{
			SeqEnd(CPUSystem.eSEQ.Idle);
			return false;
		}

		// When the target looks away, turn and switch to LONGATTACK, which is handled in the same
		// frame.
		if (mCore.checkTargetLookBack())
		{
			mCore.TargetInputLever(false);
			mStatus = eCPU_STATUS.LONGATTACK;
			return true;
		}

		return false;
	}

	/**
	 * 攻撃回数制限にかかったときの移動.
	 */
	public virtual void AtkLimitMove()
	{
		if (mMoveLeft != 0)
		{
			mCore.TargetSideInputLever(0.0f, false, (mMoveLeft > 0));
			return;
		}
    }

	/**
	 * 待機.
	 */
	public virtual void Wait()
	{
		// independentTimer is not counted down while waiting; only waitTimer runs here.
		waitTimer = CPUSystem.UpdateTime(waitTimer);
		if (waitTimer < 0.0001f)
		{
			setDefaultStatus();
		}
	}



	// ------------------------------------------------------------------

	public virtual bool isTargetDist(float distance, bool enable = true)
	{
		// In offset mode the distance argument is ignored. Touching bodies ends offset mode and
		// reports far. A point more than mRadius away reports far. With mRadius 0.3, the point 0.2
		// away and the target 3 away, 3 > 0.2 clears offset mode and returns true, so later calls
		// use the plain distance test.
		if (isOffsetMove && enable)
		{
			if (mCore.isChrBodyTouch(false))
			{
				isOffsetMove = false;
				return true;
			}

			Vector3 targetPos = mCore.TargetPosition + mOffsetPos;
			Vector3 posDiff = targetPos - mCore.mCtrl.transform.position;
			float offsetDist = posDiff.magnitude;
			
			if (offsetDist > mRadius)
			{
				return true;
			}
			else if (mCore.mTargetDist.x > offsetDist)
			{
				isOffsetMove = false;
				return true;
			}
		}
		else
		{
			if (mCore.mTargetDist.x > distance)
			{
				return true;
			}
		}

		return false;
	}

	public virtual void TargetPredictionInputLever(float timer, float rate)
	{
		// Predicted steering is used only while timer exceeds CPUCore.PredictionTime and
		// isPrediction holds; otherwise the lever aims directly at the target or offset point.
		if (timer > CPUCore.PredictionTime && isPrediction)
		{// 予測入力.

			if (isOffsetMove)
			{
				float offsetDist = mCore.PlacementPredictionInputLever(mCore.TargetPosition + mOffsetPos, rate, false);
				if (offsetDist < mRadius)
				{
					isPrediction = false;
				}
			}
			else
			{
				mCore.TargetPredictionInputLever(rate, false);
			}
		}
		else
		{
			if (isOffsetMove)
			{
				mCore.PlacementInputLever(mCore.TargetPosition + mOffsetPos, false);
			}
			else
			{
				mCore.TargetInputLever(false);
			}
		}
	}

	public virtual bool isLongRandAttack(float longDist)
	{
		// enable false forces the plain distance test, so the offset point is ignored; the target
		// must be within longDist.
		if (isTargetDist(longDist, false) == false)
		{
			if (mAtkLongRand >= 0.0f && mCore.isDifficulty(1.0f, mAtkLongRand))
			{
				return true;
			}
		}
		return false;
	}

	public virtual void EscapeInputJump(float wait)
	{
		mCore.EscapeInputJump(wait);
	}

	public virtual void NormalAttack()
	{
		// Each attack kind ORs a different single bit into the core's input for this frame.
		mCore.OrDat(4);
	}

	public virtual void LongAttack()
	{
        mCore.OrDat(8);
	}

    public virtual void ExtraAttack(int no = 0)
	{
		// Attack always calls this with the default 0; a value outside 0 to 3 sets no bit.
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

	public virtual bool Staymove() { return false; }

	/// <summary>
	/// オフセット移動をランダムから決める
	/// </summary>
	public virtual void SetRandomMove()
	{
		// 移動先決定
		float dir = CPUSystem.GetRandom(0.0f, 360.0f);
		// Direction is random over 360 degrees, and length runs from 1 to mAtkDist + 1.5, which is
		// 1 to 3.5 with the default 2. The 2D direction's y maps to world z, so the offset lies
		// flat.
		Vector2 vDir = Utility.GetDirectionVector(dir);

		// ベクトルの長さも決める.
		float range = CPUSystem.GetRandom(1.0f, mAtkDist + 1.5f);

		mOffsetPos = new Vector3(vDir.x * range, 0.0f, vDir.y * range);

		// 目的地の距離も決める.
		mRadius = CPUSystem.GetRandom(0.1f, 0.5f);

		isOffsetMove = true;
	}

	///////////////////////////////////////////////////////////
	// 外部からのアクセスファンクション.

	/// <summary>
	/// Destination(CPUSeqDestinationMove)Function
	/// FuncParamで吐き出した引数を受け取り、Srcに対して、所定の設定を行います..
	/// </summary>
	/// <param name="Core">Core.</param>
	/// <param name="Src">Source.</param>
	/// <param name="Func">Func.</param>
	public static void FuncDestination(CPUCore Core, CPUSeq Src, CPUSeqFunction Func)
	{
		// Src must be a CPUSeqDestinationMove, otherwise the error is logged and nothing changes.
		CPUSeqDestinationMove move = Src as CPUSeqDestinationMove;
		if (move == null)
		{
			UnityEngine.Debug.LogError("FuncDestination " + Core.mCtrl.mUniqueId + " : " + Src);
			return;
		}
		// Only with exactly two arguments are they applied, each by its runtime type: a Vector3
		// sets Destination, a float sets Direction, and other types are skipped.
		if (Func.Args.Length == 2)
		{
			for (int i = 0; i < Func.Args.Length; ++i)
			{
				object o = Func.Args[i];
				if (o.GetType() == typeof(Vector3))
				{
					move.Destination = (Vector3)o;
				}
				else if (o.GetType() == typeof(float))
				{
					move.Direction = (float)o;
				}
			}
		}
		// These two flags are set whether or not any argument was applied.
		move.isTarget = false;
		move.isEnd = true;
	}
}
