/*
 * Base MonoBehaviour for one CPU action sequence that drives a CPUCore. Init must hand it a core,
 * because Update does nothing while mCore is null. Each frame, unless the game is paused, Update
 * calls SeqAwake once when mStep is 0, sets mStep to 1, and then calls Exec. For sequence numbers
 * below PathMove it skips both calls while the core has no target. Subclasses treat mStep 1 as
 * set-up, 2 as running and 3 as halted. They finish by calling SeqEnd, which queues the next
 * sequence on the core and detaches this one.
 */
using UnityEngine;
using System.Collections.Generic;


public class CPUSeq : MonoBehaviour
{
	//-------------------------------------
	// 関数ポインタ.
    public delegate void Function(CPUCore Core, CPUSeq Seq, CPUSeqFunction Arg);
	
	//-------------------------------------
	// CPUコア情報.
	protected	CPUCore	mCore;
	protected	int		mStep;
	protected float mTimer;

	// 弾マネジメント.
	protected List<ShotCore> mShotList = new List<ShotCore>();
	
	//-------------------------------------
	//-------------------------------------
	// 開始.
    void Start()
    {
		mStep = 0;

		mTimer = 0f;
    }

    void Update()
    {
        // Returning here also stops mTimer, so paused time is not counted.
        if (PauseBase.GetPause() || PadCore.GetSyncPause() != false){ return; }

		if (mCore == null) { return; }


		bool is_active = true;

		// This depends on eSEQ order: every common sequence declared before PathMove needs a
		// target, while the two move sequences do not.
		if (mCore.mSeqNo < CPUSystem.eSEQ.PathMove){
			// ターゲットが必要なアクション.
			if (mCore.mTarget == null) {
				is_active = false;
			}
		}
		
		if (is_active){
			// This first-run branch is what moves mStep from 0 to 1, so SeqAwake runs exactly
			// once, on the first active frame.
			if (mStep == 0) {
				
				SeqAwake();

				mStep = 1;
			}

			// 実行.
			Exec();
		}

		// Unlike Exec, the timer keeps running while the sequence waits for a target.
		mTimer += Time.deltaTime;
    }

    //-------------------------------------
	// u"コアをセット"
    public virtual void Init(CPUCore core)
    {
		mCore = core;
	}
	
    //-------------------------------------
	// u"開始"
    public virtual void SeqAwake()
    {
	}

    public virtual void Exec()
    {
    }
	
    //-------------------------------------
	public virtual void SeqEnd(CPUSystem.eSEQ reqNo, int priority = -1)
    {
		// u"要求シーケンス"
        
		mCore.AddReqSeq(reqNo, priority);
		
		// The next sequence is queued before this one is cleared from the core.
		mCore.ClearSeq(this);
	}
	
    //-------------------------------------.
	// u"デストロイ"
    void OnDestroy()
    {
		// The shot list is cleared only when an attack coroutine was running.
		if (mAtkCoroutine != null)
		{
			mAtkCoroutine.End();
			mAtkCoroutine = null;
			mShotList.Clear();
		}
	}

	//-------------------------------------
	protected Zenlavan.EnhancedEnumerator mAtkCoroutine = null;

	//-------------------------------------
	//-------------------------------------
	//-------------------------------------
	//-------------------------------------
}


//-------------------------------------
[System.Serializable]
public class CPUSeqFunction
{

	//-------------------------------------
	// NO.
	public CPUSystem.eSEQ No;
	// 関数ポインタ.
	public CPUSeq.Function Func;
	// 引数.
	public object[] Args;

	//-------------------------------------
	public CPUSeqFunction(CPUSystem.eSEQ no, CPUSeq.Function func, params object[]parameters)
	{
		// No is the sequence number, Func the delegate to call with the core and sequence, and
		// Args the extra parameters passed along unchanged.
		No = no;
		Func = func;
        Args = parameters;
	}
}
