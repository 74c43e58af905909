/*
 * Steers the core toward a point on the XZ plane and then turns it to a given heading. INIT calls
 * SetDestination once. After that, MOVE runs every frame, writing Lever and MoveDir until the core
 * arrives, then turning it each frame and ending to Idle if isEnd is set. With isTarget set, the
 * destination is resolved relative to the target, or to the parent when isParent is set, through
 * CalcDestination.
 */
using UnityEngine;


public class CPUSeqDestinationMove : CPUSeq
{
	//-------------------------------------
	//-------------------------------------
	public enum eCPU_STATUS : int
	{
		INIT = 0,
		MOVE,
	} 
	
	// u"最小距離"
	public float minDist = 0.2f;
	// u"最大距離"
	public float maxDist = 0.5f;
	
	// ステータス.
	private eCPU_STATUS	mStatus;
	
	// 到着地点.
	public Vector3 Destination;
	
	// 到着時の方向.
	public float Direction;
	
	// ターゲットを相対から方向付ける.
	public bool isTarget;
	
	// 自分がFRIENDのときはターゲットじゃなくてMINEを参照.
	public bool isParent;
    
	// ムーブを停止するか.	
	public bool isEnd;
	
	// u"到着したか"
	private bool isPoint;
	
	//-------------------------------------
	// u"開始"
    public override void SeqAwake()
    {
		awake();
	}
	
    public override void Exec()
    {
		if (mStep == 3) {return;}

		if (mStep == 1) {
			// 準備.
			mStatus = eCPU_STATUS.INIT;
			// Starting as not arrived makes the first frames use the smaller minDist threshold.
			isPoint = false;
			mStep = 2;
		}

		if (mStep == 2) {
			mainExec();
		}
	}
	
    //-------------------------------------
    //-------------------------------------
	// u"メイン"
    void mainExec()
    {
		switch (mStatus)
		{
			case eCPU_STATUS.INIT:
			{
				// 目的地をセットする.
				SetDestination();
				
				// 移動開始.
				mStatus = eCPU_STATUS.MOVE;
			}
			break;
			
			case eCPU_STATUS.MOVE:
			{
				GameObject tTarget = null;

				if (isTarget){
					if (isParent){
						tTarget = mCore.mParent.gameObject;
					} else {
						tTarget = mCore.mTarget;
					}
				}

				Vector3 WK_MineDist = mCore.mCtrl.transform.position;
				Vector3 WK_TargetDist = Destination;
				
				if (tTarget != null){
					// The destination is recalculated each frame from the chosen object, so the
					// point follows it as it moves.
					WK_TargetDist = mCore.CalcDestination(tTarget, WK_TargetDist);
				}
				
				Vector2 move = new Vector2(WK_TargetDist.x - WK_MineDist.x, WK_TargetDist.z - WK_MineDist.z);
				
				// The arrival radius scales with the current move length. It has a floor of
				// minDist while approaching and maxDist once arrived, so small drift after arrival
				// does not restart movement. Example: a move length of 0.1 gives a radius of 0.2
				// while approaching and 0.5 after arrival.
				float tLen = mCore.mCtrl.mMove.magnitude;

				if (isPoint){
					if (tLen < maxDist){tLen = maxDist;}
				} else {
					if (tLen < minDist){tLen = minDist;}
				}

				if (move.magnitude < tLen) {
					// ターゲット到着した.
					isPoint = true;
					
					float tDirection = Direction;
					if (tTarget != null){
						// Direction is relative to the object's yaw, so 0 means facing the same
						// way as that object.
						tDirection = tDirection + tTarget.transform.rotation.eulerAngles.y;
					}
					mCore.TurnInputLever(tDirection, false);
					
					if (isEnd){SeqEnd(CPUSystem.eSEQ.Idle);}//ムーブ終了ならアイドリングへ
                    
				} else {
					// ターゲットへ移動.
					mCore.Lever = move.normalized;
					// Atan2 of (x, z) in degrees, so 0 points along +z and 90 along +x.
					mCore.MoveDir = (Mathf.Atan2(move.x, move.y) * Mathf.Rad2Deg);
					isPoint = false;
				}
			}
			break;
		}
	}
	
    //-------------------------------------
	// u"開始"
    public virtual void awake()
    {
		// Every run resolves the destination relative to an object. Friendly CPUs use the parent
		// instead of the target.
		isTarget = true;
		
		if (mCore.isCPUFriend()){
			isParent = true;
		}
	}
	
    //-------------------------------------
	// u"目的地をセットする"
    public virtual void SetDestination()
    {
		if (mCore.mPlacement.Active == true){
		}
	}

	//-------------------------------------
	//-------------------------------------
}
