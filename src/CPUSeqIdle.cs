/*
 * Idle step of a CPU opponent: the first Exec picks a wait or a path-move request, and later calls
 * act on that choice. A counting-down wait ends in the Independent sequence, or reruns SeqAwake if
 * the boss-phase check fired while the character was out of stance. A friendly idle CPU with no
 * target that is beyond the path-move radius is switched to PathMove.
 */
using UnityEngine;
using UnityEngine.UI;

/*---------------------------------

	敵AIスクリプト	CPUSeqIdle

-----------------------------------*/

public class CPUSeqIdle : CPUSeq
{
	//enum
	public enum eCPU_STATUS
	{
		WAIT,	//待ち
		REQ_SEQ,	//シーケンスのリクエスト
	};

	//変数
	eCPU_STATUS mStatus;
	float waitTimer;
	bool isPhaseChange = false;
	/// <summary>
	/// Base waits, each multiplied by a CPUSystem difficulty rate before use.
	/// </summary>
	float[] waitTimeList = new float[]
	{
		0.5f,
		1.0f,
		1.5f,
	};

	//待機・巡回
	public CPUSeqIdle(){}

	//--------------------------------------------------
	//	CPUスタート
	//--------------------------------------------------
	public override void SeqAwake()
	{
		mCore.SetNoGuardType( true );

		isPhaseChange = false;
		CPUCore.eTYPE beforeType;
		if( mCore.checkCPUBossPhase( out beforeType ) )
		{
			//構えてないときは攻撃感覚を開ける
			if( !mCore.isChrKamae() )
			{
				// Makes the end of the wait rerun SeqAwake instead of ending the sequence.
				isPhaseChange = true;
			}
		}
	}

	//--------------------------------------------------
	//	CPU実行
	//--------------------------------------------------
	public override void Exec()
	{
		if( !mCore ) return;
		switch( this.mStep )
		{
		case 1:
			if( mCore.isCPUIdle() && mCore.isCPUFriend() )
			{
				if( mCore.mTarget == null )
				{
					// No target: a zero wait with REQ_SEQ makes step 2 end straight into PathMove.
					waitTimer = 0.0f;
					mStatus = eCPU_STATUS.REQ_SEQ;
				}
				else
				{
					waitTimer = waitTimeList[ 0 ];
					waitTimer *= CPUSystem.GetDifficultyRate( 1.0f, 0.25f, mCore.AddDifficulty );
					mStatus = eCPU_STATUS.WAIT;
				}
			}
			else
			{
				// Non-friendly or busy CPUs draw a random base wait from the list.
				int i = CPUSystem.GetRandom( 0, waitTimeList.Length );
				waitTimer = waitTimeList[ i ];
				waitTimer *= CPUSystem.GetDifficultyRate( 1.0f, 0.25f, mCore.AddDifficulty );
				mStatus = eCPU_STATUS.WAIT;
			}

			mCore.TargetSearch();
			this.mStep ++;
			// Runs step 2 in the same call so the chosen status acts at once.
			this.Exec();
			break;

		case 2:
			this.mainExec();
			break;
		}
	}

	void mainExec()
	{
		switch( this.mStatus )
		{
		case eCPU_STATUS.WAIT:
			if( mCore.isCPUFriend() && mCore.isCPUIdle() && mCore.mTarget == null
			&& mCore.mDBSelf.ParentDist > mCore.mPathMoveStartRadius )
			{
				mStatus = eCPU_STATUS.REQ_SEQ;
			}

			if( this.WaitTimeUpdate() )
			{
				if( isPhaseChange )
				{
					SeqAwake();
				}
				else
				{
					this.SeqEnd( CPUSystem.eSEQ.Independent );
				}
			}
			break;

		case eCPU_STATUS.REQ_SEQ:
			this.SeqEnd( CPUSystem.eSEQ.PathMove );
			break;
		}
	}

	//--------------------------------------------------
	//	待機時間計算
	//--------------------------------------------------
	public bool WaitTimeUpdate()
	{
		waitTimer = CPUSystem.UpdateTime( waitTimer );
		// Small threshold instead of an exact zero test on the float timer.
		if( waitTimer < 0.0001f ) return true;
		return false;
	}
}
