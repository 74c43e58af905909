
/*
 * A CPU sequence that moves the character along a curve to the core's path target. Setup sets the
 * timer and the INIT state. INIT builds the curve through the start, a via point and the target,
 * then enters MOVE, or ends into Idle when there is no target. MOVE can refresh the end points,
 * advances pathWork with UpdatePath, and ends into Idle with the curve cleared once the path
 * completes, the target is lost, the end radius is reached or a wall stops it. The via point comes
 * from PathPoints when a wall lies between, else from a side step along the wall, else from a
 * random offset near the midpoint.
 */
using App;


using UnityEngine;

public class CPUSeqPathMove : CPUSeq
{
	public enum eCPU_STATUS
	{
		INIT = 0,
		MOVE,
	};

	eCPU_STATUS mStatus;

	/// <summary>
	/// Target position when the curve's end was last refreshed; it is used to detect target moves
	/// of at least 1 unit.
	/// </summary>
	public Vector3 TargetOld;

	public Vector3 OffsetPos;

	/// <summary>
	/// Acts only as an end flag: MOVE restores the value saved before UpdateTime, so it only
	/// reaches zero when a branch forces it.
	/// </summary>
	public float pathMoveTimer;
	CPUCore.PathWork pathWork;

	bool isNavMesh = false;

	/// <summary>
	/// When true, the first curve point follows the character every frame. isUpdateTarget is set
	/// true by SetPath, so the last point follows the target.
	/// </summary>
	public bool isUpdateStart = false;
	public bool isUpdateTarget = false;

	///////////////////////////////////////////////
	// 関数.
	//==============================================
	public CPUSeqPathMove()
	{
	}
	
	//==============================================
	public override void SeqAwake()
	{
		awake();
	}
	
	//==============================================
	public override void Exec()
	{
		if (mStep == 3)
		{
			// なにもしない.
			return;
		}

		if (mStep == 1)
		{
			// 初期化.
			pathMoveTimer = 1.0f;

			mStatus = eCPU_STATUS.INIT;
			mStep = 2;
		}

		if (mStep == 2)
		{
			// メイン処理.
			mainExec();
		}
	}
	
	//==============================================
	public virtual void awake()
	{
        // The path work lives on mCore and is created only when absent.
        if (mCore.mPath == null)
        {
            mCore.mPath = new CPUCore.PathMoveWork();
        }
	}
	
	//==============================================
	void mainExec()
	{
		// switch.
		switch (mStatus)
		{
			case eCPU_STATUS.INIT:
				{
					if (mCore.mPath == null || mCore.isPathTargetPosition() == false)
					{
						SeqEnd(CPUSystem.eSEQ.Idle);
					}
					else
					{
						// 経路作成.
						SetPath();

						// pathWork is reset after SetPath so movement starts from the new curve's
						// beginning.
						pathWork.Init();
						mStatus = eCPU_STATUS.MOVE;
					}
				}
				break;


			case eCPU_STATUS.MOVE:
				{
					// 自分の位置を更新.
					if (isUpdateStart)
					{
						mCore.mPath.Curve.SetPos(0, mCore.mCtrl.transform.position);
                    }

					// ターゲットの位置を更新.
					if (isUpdateTarget)
					{
						Vector3 targetPos = mCore.GetPathTargetPosition();
						mCore.mPath.Curve.SetPos(-1, targetPos);

						Vector3 diffPos = targetPos - TargetOld;

						// 最後尾に来た場合にターゲットと自分の位置を繋げる.
						if (mCore.mPath.Curve.isLastIndex(pathWork.Idx) && diffPos.magnitude >= (1.0f))
						{
							if (mCore.mPath.Curve.Mode == Utility.Curve.eMODE.Linear)
							{
								mCore.mPath.Curve.SetPos(pathWork.Idx, mCore.mCtrl.transform.position);
							}
							TargetOld = targetPos;
						}
					}

					// 更新チェック.
					float befTime = pathMoveTimer;
					pathMoveTimer = CPUSystem.UpdateTime(pathMoveTimer);
					
					// 移動.
					mCore.UpdatePath(ref pathWork);

					// 最終地点で終了判定.
					if (pathWork.Time == 1.0f)
					{
						// Time exactly 1 marks the end of the curve.
						pathMoveTimer = 0.0f;
					}
					else if (isUpdateTarget && !mCore.isPathTargetPosition())
					{
						// isWaitGet trueのままでは待機も終わらないので.
						pathMoveTimer = 0.0f;
					}
					else
					{
						// timer退避.
						pathMoveTimer = befTime;

						// 指定した距離を移動した場合にタイマーを0にする.
						if (mCore.mPathMoveEndRadius > 0.0f)
						{
							// The end-radius check, and the wall check inside it, run only when
							// mPathMoveEndRadius is positive.
							float lastDiffLength = mCore.GetLastPathLength();

							// 設定された移動距離を超えた場合.
							if (lastDiffLength < mCore.mPathMoveEndRadius)
							{
								pathMoveTimer = 0.0f;
							}
							if (pathWork.Time > 0.5f && mCore.mPath.isWallHit && mCore.mCtrl.isWallHit)
							{
								// 探索中に壁に当たっていたら、探索を切り上げる.
								pathMoveTimer = 0.0f;
							}
						}
					}

					if (pathMoveTimer < 0.0001f)
					{
						// 経路情報解放.
						mCore.mPath.Curve.Clear();

						SeqEnd(CPUSystem.eSEQ.Idle);
					}
				}

				break;
		}
	}

	public virtual void SetPath()
	{
		mCore.mPath.Curve.Clear();
		// Curves start as CatmullRom and switch to BSpline only for navmesh points.
		mCore.mPath.Curve.Mode = Utility.Curve.eMODE.CatmullRom;

		Vector3 myPos = mCore.mCtrl.transform.position;
		Vector3 tgPos = mCore.GetPathTargetPosition();

		Vector3 diffPos;
		RaycastHit hitObj;
		// CalcPathWallHit also returns the start-to-target difference and hit data that
		// SetWallNormal90 uses.
		bool isHit = mCore.CalcPathWallHit(myPos, tgPos, out diffPos, out hitObj);

		mCore.mPath.Curve.Add(myPos);
		if (isHit)
		{
			//--------------------------------
			// ナビメッシュから経路情報作成.
			PathPoints pathPoints = App.LocalSystem<ActionSystem>.Instance.PathPoints;

			if (pathPoints != null)
			{
				mCore.mPath.Curve.Mode = Utility.Curve.eMODE.BSpline;
				Vector3[] aPathPoints = pathPoints.GetAtoBPoint(myPos, tgPos);
				for (int i = 0; i < aPathPoints.Length; ++i)
				{ 
					mCore.mPath.Curve.Add(aPathPoints[i]);
				}
			}
			else
			{
			
				//--------------------------------
				// 垂直位置の経路情報作成.
				SetWallNormal90(myPos, tgPos, diffPos, hitObj);
			}
		}
		else
		{
			//--------------------------------
			// 適当経路情報作成.
			// 自分とターゲットの中間位置に小さなオフセットを加えて経由点とする.
			float Dir = CPUSystem.GetRandom(0.0f, 360.0f);
			Vector2 vDir = Utility.GetDirectionVector(Dir);

			// The via offset length falls between 0.4 times the end radius and 0.4 times the start
			// radius; radii 1 and 5 give 0.4 to 2.
			float min = mCore.mPathMoveEndRadius * 0.4f;
			float max = mCore.mPathMoveStartRadius * 0.4f;

			float range = CPUSystem.GetRandom(min, max);
			OffsetPos = new Vector3(
				vDir.x * range,
				0.0f,
				vDir.y * range
			);

			// Clearing the wall state makes the next wall-hit path choose a fresh side direction.
			mCore.mPath.isWallHit = false;

			Vector3 harfPos = Vector3.Lerp(myPos, tgPos, 0.5f);
			mCore.mPath.Curve.Add(harfPos + OffsetPos);
		}

		// ターゲットの位置.
		mCore.mPath.Curve.Add(tgPos);

		isNavMesh = false;
		isUpdateTarget = true;
		TargetOld = tgPos;
	}

	// 直角経路.
	private void SetWallNormal90(Vector3 myPos, Vector3 tgPos, Vector3 way, RaycastHit hitObj)
	{
		Vector3 HitPos = hitObj.normal;

		// 直角経路.
		float wayX = Mathf.Abs(way.x);
		float wayZ = Mathf.Abs(way.z);

		float RangeMin = 3.0f;

		if (wayX > wayZ)
		{
			wayX = wayZ;
		}
		if (wayX < RangeMin)
		{
			wayX = RangeMin;
		}

		// 壁の法線から90度回転したベクトルをとる.
		Vector3 vDir = Vector3.zero;
		// Turning the normal's angle by 90 degrees in the XZ plane gives a direction along the
		// wall.
		float rot = Mathf.Atan2(hitObj.normal.x, hitObj.normal.z) + 90.0f * Mathf.Deg2Rad;
		vDir.x = Mathf.Sin(rot);
		vDir.z = Mathf.Cos(rot);

		bool newDir = true;

		// 前回も壁に当たっている.
		if (mCore.mPath.isWallHit)
		{
			// ベクトルが逆向きの場合.
			if (mCore.mPath.isWallNormal90)
			{
				vDir *= -1;
			}

			if (Vector3.Angle(vDir, mCore.mPath.WallNormal90) < 1.0f)
			{
				// 壁を貫通していないかチェック.
				if (CharacterCore.checkWall(myPos, vDir, RangeMin, out hitObj))
				{
					// 逆向きにする.
					vDir *= -1;
					mCore.mPath.isWallNormal90 = !mCore.mPath.isWallNormal90;

					// HitPos still holds the first hit's normal, copied before checkWall overwrote
					// hitObj, so this step goes 3 units off the wall.
					HitPos *= RangeMin;
				}
				else
				{
					HitPos = vDir * RangeMin;
				}

				newDir = false;
			}
		}

		// 向きを決め直す.
		if (newDir)
		{
			bool isNormal90 = false;
			// The side direction is flipped to face within 90 degrees of the target. A wall within
			// the step length shortens it to 3, and a wall within 3 reverses it; isNormal90
			// records the net flip.
			if (Vector3.Angle(vDir, way.normalized) > 90.0f)
			{
				vDir *= -1;
				isNormal90 = !isNormal90;
			}

			if (CharacterCore.checkWall(myPos, vDir, wayX, out hitObj))
			{
				// 壁を貫通していないかチェック.
				wayX = RangeMin;
				if (CharacterCore.checkWall(myPos, vDir, RangeMin, out hitObj))
				{
					// 逆向きにする.
					vDir *= -1;
					isNormal90 = !isNormal90;
				}
			}

			mCore.mPath.isWallNormal90 = isNormal90;
			HitPos = vDir * wayX;
		}

		mCore.mPath.Curve.Add(myPos + HitPos);

		// The wall state and direction are kept for the next SetWallNormal90 call to compare
		// against.
		mCore.mPath.isWallHit = true;
		mCore.mPath.WallNormal90 = vDir;
	}
}
