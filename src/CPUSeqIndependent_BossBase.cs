
/*
 * A boss AI on top of CPUSeqIndependent. Approach first yields to a running attack coroutine,
 * stun, the HP-based phase change and CheckUniqueThink, then chases, guards, side-steps, attacks
 * or circles the target. Attack runs one attack coroutine chosen by AttackLottery and cancels it
 * on damage. Wait keeps resending the stored Dat input before returning to APPROACH through
 * setIdle. TypeChange steps through the phase change: pick a new material, load new CPU
 * parameters, play two animations, swap material, effect and gauge icon, then setIdle(true) and
 * UpdateCpuParam.
 */
using App;

using System;

using UnityEngine;
using Zenlavan;



public class CPUSeqIndependent_BossBase : CPUSeqIndependent
{
  #region DEFINE

  // 怪人に向かう場合の既定移動パターン
  private const int mComeMoveDef = 2;
  #endregion

  #region PUBLIC
  /// <summary>
  /// Picked in the Init step of TypeChange and applied to the character in StartWait.
  /// </summary>
  public ChrDefine.eMaterial mNextMaterial;
  public bool mPhaseChangeAffter;

  /// <summary>
  /// 距離がまだ余裕がある場合の行動パターン種別　1:走る,2:怪人側移動
  /// </summary>
  public int mComeMove = mComeMoveDef;

  #endregion

  public CPUSeqIndependent_BossBase()
	{
	}
	
	//==============================================
	public override void awake()
	{
		base.awake();
	}

	// cpuパラメータの情報を更新する。
	public override void UpdateCpuParam()
	{
		// Unless the parameters set an attack distance, mAtkDist is placed just past mCircleDist;
		// for example a circle distance of 3 gives 3.1. mComeMove is reset to its default of 2 on
		// every call.
		base.UpdateCpuParam();
		// 攻撃距離は必ず移動中に使う距離より近いはずなので、適当に後ろにずらしておく
		if( !mCore.mCPUParamBasic.mSetAtkDistFlag )
		{
			mAtkDist = this.mCircleDist + 0.1f;
		}

		mComeMove = mComeMoveDef;
		mCircleUseRemoveShuffle = false;
	}
	
	//==============================================
	/**
	 *	MoveStatusを通常のステータスに変更.
	 */
	public void setIdle(bool aPhaseChangeAffter = false)
	{
		// Both paths return to APPROACH. The phase-change path also clears mPhaseChangeAffter, and
		// unless stunned or damaged it clears a flag bit in mNotF and ends the current animation
		// into standing.
		if (aPhaseChangeAffter)
		{
			// フェイズ変更終了を通知.
			mPhaseChangeAffter = false;

			mStatus = eCPU_STATUS.APPROACH;

			if (mCore.isChrStun(false) == false && mCore.isChrDmg(false) == false)
			{
				// フラグを戻す
				Utility.clrFLAG(ref mCharCore.mNotF, 16777216u);

				// 立ちアニメに戻す
				mCharCore.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);

				// 補完時間を設定
				mCharCore.MotHokanFrame = 0.3f;
			}
		}
		else
		{
			mStatus = eCPU_STATUS.APPROACH;
		}
	}

	/**
	 * HPの残りの割合が規定値を下回った場合に
	 * 色変わりを行う(trueを返す). falseを返す場合はmStatusの状態を維持する.
	 * @return
	 */
	public virtual bool IsPhaseCheck()
	{
		// Missing references, or an earlier failed parameter switch (mErrNoChange), block any
		// phase change.
		if(mCore == null || mCore.mCtrl == null || mCore.mCtrl.mStatus == null)
		{
			return false;
		}

		if (mCore.mErrNoChange)
		{
			return false;
		}
		
		// 構え中でなければ色変わりしない
		if (mCore.isChrKamae(false) == false)
		{
			return false;
		}

		float life = 1.0f;
		// Life is cast to float before dividing so the ratio is not truncated. Life 300 of 1000
		// gives 0.3, and with mPhaseChangeLife 0.5 the status becomes TYPECHANGE starting at Init.
		// A threshold of 0 or less turns the check off.
		life = Mathf.Clamp((float)mCore.mCtrl.mStatus.Life / (float)mCore.mCtrl.mStatus.MaxLife, 0.0f, 1.0f);

		//----------------------------------------------
		if (mCore.mCPUParamThink.mPhaseChangeLife > 0.0f && mCore.mCPUParamThink.mPhaseChangeLife > life)
		{
			mStatus = eCPU_STATUS.TYPECHANGE;
			mPhaseStep = eCPU_PHASE.Init;
			return true;
		}

		return false;
	}
	
	/**
	*　近づく.
	*/
	public override bool Approach(float distance)
	{
		// Only the guard branch returns true; every other status change here is handled on the
		// next frame.
		if (mAtkCoroutine != null || mCore.isChrStun(false))
		{
			// 攻撃中は動かない.
			// スタンしてたら何もしない.
			return false;
		}
		
		if (IsPhaseCheck())
		{
			return false;
		}
		
		if(CheckUniqueThink())
		{
			return false;
		}

		//----------------------------------------------
		if( mCore.isFindTarget )
		{
			// Being farther than distance means chase.
			if (mCore.mTargetDist.x > distance)
			{
				// 後ひと踏み攻撃の直前ならチェックしない
				if( !mCore.isChrAtkEx(false) && mCore.isChrAtkAnime(false) && mCore.isChrAtkAfter(false) && !mCore.isChrChargeEnd(false) )
				{
					return false;
				}

				// A value of 0 re-rolls the chase style: forced running when mCircleCheckNear
				// holds, else an even split between running and predicted steering.
				if(mComeMove == 0)
				{
					// 判定が近すぎるかチェック
					if( this.mCircleCheckNear )
					{
						mComeMove = 1;
					}
					else
					{
						// 相手のいる方向に適当な大きさの移動ベクトルでボス側を移動してみる
						mComeMove = CPUSystem.GetRandom(0, 100) < 50 ? 1 : 2;
					}
				}
				// 相手がいる方向に単純に走る
				if(mComeMove == 1)
				{
					mCore.TurnInputLeverInfo(0f, false, 0.8f);
				}
				else
				{
					// それ以外は相手に向かって
					TargetPredictionInputLever(independentTimer, mPredictionRate, false);
				}
			}
			else
			{
				// 近ければ次回は逆に走らないようにする
				mComeMove = 2;
				// 近づいているときに、攻撃を受けた場合
				// カウンターガード
				if( mCore.isChrAtkAnime(true) && !mCore.isChrDmg(false) )
				{
					if (mCore.isDifficulty(mGuardRand, 0f))
					{
						// ガードする
						mStatus = eCPU_STATUS.GUARD;
						return true;
					}
					else if (mCore.isRandomRate(mSideEscapeRand))
					{
						// After a side escape the boss pauses 0.3 s, and the wait starts next
						// frame.
						mCore.EscapeSideInputTarget(10f);

						// 回避後に待機する
						waitTimer = 0.3f;
						mStatus = eCPU_STATUS.WAIT;
						return false;
					}
				}

				bool bAttack = false;
				bool isCircleAttack = false;

				// 攻撃モーション中.
				if( mCore.isChrAtkAnime(false) )
				{
					bAttack = true;
				}
				else if( mCore.isDifficulty(mAtkRand, 0f) )
				{
					// 攻撃するかのランダム.
					// ひと踏み攻撃、ため開放をどれで行うかの判定
					if (!mCore.isTargetItem)
					{
						// A result of -1 means no attack fits this distance. isCircleAttack then
						// allows the forward circle move below. When the target is an item,
						// neither branch applies.
						int getAtkMot = AttackLottery(mCore.mTargetDist.x);//判定AI振り分け
						if (getAtkMot != -1)
						{
							// 攻撃する.
							bAttack = true;
						}
						else
						{
							// 攻撃しない. 周り
							// 位置調整で抜けた場合
							isCircleAttack = true;
						}
					}
				}

				if (bAttack)
				{
					// 攻撃.
					mStatus = eCPU_STATUS.ATTACK;
					return false;
				}

				// ひと踏み攻撃なし
				
				// 相手の近くのポイントをグルグルして適当に相手を引きつける
				int r = 0;
				// Circle time comes from mCircleTimeList when it has entries, else
				// bossCircleMoveTimeList, and is scaled by difficulty. independentTimer is reused
				// as the circling countdown.
				if (mCircleTimeList != null && mCircleTimeList.Count > 0)
				{
					r = CPUSystem.GetRandom(0, mCircleTimeList.Count);
					independentTimer = mCircleTimeList[r];

				}
				else
				{
					r = CPUSystem.GetRandom(0, bossCircleMoveTimeList.Length);
					independentTimer = bossCircleMoveTimeList[r];
				}
				// 難易度係数で補正
				independentTimer *= CPUSystem.GetDifficultyRate(1.0f, 0.25f, mCore.AddDifficulty);

				// 予測や位置調整を行うかに関わらず、周り移動に入るようにする
				mStatus = eCPU_STATUS.MOVECIRCLE;
				
				// 周り移動のランダム設定を計算
				// 周り方向	true=>target側から+方向に回転  false=> - 方向に回転
				mCircleDirection = (CPUSystem.GetRandom(0, 100) <= 50);
				mbCircleFrontMove = false;
				// 行動権は終わっているので、攻撃できるならとにかく前に出る確率で+する
				if( isCircleAttack && CPUSystem.GetRandom(0, 100) < mCircleFrontMoveProbability)
				{
					mbCircleFrontMove = true;
					if (mCircleFrontMoveTimeList != null && mCircleFrontMoveTimeList.Count > 0)
					{
						r = CPUSystem.GetRandom(0, mCircleFrontMoveTimeList.Count);
						independentTimer = mCircleFrontMoveTimeList[r];
					}
					else
					{
						independentTimer = 0.2f;
					}
				}
			}
		}
		else
		{
			// Until the target is found, the boss does not move; it becomes found once the target
			// is within mSearchOnEnemyDist.
			if (mCore.mTargetDist.x < mSearchOnEnemyDist)
			{
				mCore.isFindTarget = true;
			}
		}

		return false;
	}

	/**
	*　攻撃
	*/
	public override bool Attack()
	{
		// Taking damage cancels a running attack coroutine and returns to APPROACH; with none
		// running, the status is left as it is.
		if( mCore.isChrDmg(false) )
		{
			// 攻撃しているときにダメージをくらったら攻撃中止
			if( mAtkCoroutine != null )
			{
				mAtkCoroutine.End();
				mAtkCoroutine = null;

				mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
			}
			return false;
		}

		// A new coroutine starts only when none is running. Unlike the plain enemy, facing away
		// only adds a turn and the attack still goes ahead.
		if (mAtkCoroutine == null)
		{
			// 背をむけてるか.
			bool isBack = mCore.checkTargetBack();
			if (isBack)
			{
				// 背をむけてるようなので、相手の方向を向く.
				mCore.TargetInputLever(false);
			}

			int getAtkMot = AttackLottery(mCore.mTargetDist.x);//判定AI振り分け
			if (getAtkMot != -1)
			{
				// 攻撃する.

				CPUParam.Attack atk = mCore.GetAttackListIndex(getAtkMot);
				mAtkCoroutine = AttackCoroutine(atk).AsEnhanced();
				mAtkCoroutine.AsStart();
			}
			else
			{
				// 攻撃しない.
				mStatus = eCPU_STATUS.APPROACH;
			}
		}

		return false;
	}
	
	//==============================================
	/**
	 *　待機
	 */
	public override bool Wait()
	{
		// A non-zero Dat is resent every frame. In the last second a friendly CPU turns to the
		// target under 0.1 s. Others stop waiting early when not charging, or turn under 0.5 s
		// while charging.
		if( Dat != 0 )
		{
			mCore.OrDat( Dat );
			if( waitTimer < 1f )
			{
				if( mCore.isCPUFriend() )
				{
					if( waitTimer < 0.1f )
					{
						mCore.TargetInputLever( false );
					}
				}
				else
				{
					if( !mCore.mCtrl.IsCharge() )
					{
						setIdle( false );
					}
					else if( waitTimer < 0.5f )
					{
						mCore.TargetInputLever( false );
					}
				}
			}
		}

		// 通常待機.
		waitTimer = CPUSystem.UpdateTime( waitTimer );
		if( waitTimer < 0.0001f )
		{
			setIdle( false );
		}

		return false;
	}
	
	//==============================================
	/**
	 * ボス固有の行動要求の判定.
	 *
	 * @return	true	要求(何かしら行動した場合こちら)
	 */
	public virtual bool CheckUniqueThink()
	{
		return false;
	}
	
	//==============================================
	/**
	 * 状態遷移処理.
	 */
	public override bool TypeChange()
	{
		// Most steps advance one per frame. Init, StartWait and ChangeWait call TypeChange again
		// so the next step also runs this frame.
		if( mCharCore == null || mCore == null ||
		   mCore.mCtrl == null || mCore.mCtrl.mStatus == null )
		{
			return base.TypeChange();
		}
		switch (mPhaseStep)
		{
			case eCPU_PHASE.Init:
				// 強制でマテリアル変更する怪人対応
				if ((mCore.mCPUParamThink.mPhaseChangeMaterialList == null) || (mCore.mCPUParamThink.mPhaseChangeMaterialList.Count < 1) )
				{
					// With no material list, the roll repeats until it differs from the current
					// material.
					ChrDefine.eMaterial eNowMaterial = mCore.mCtrl.mStatus.ChracterMaterial;
					do
					{
						// 現在と異なるマテリアルを取得する
						mNextMaterial = (ChrDefine.eMaterial)CPUSystem.GetRandom(1, 3);
					}
					while(eNowMaterial == mNextMaterial);
				}
				else
				{
					int rndIndex = CPUSystem.GetRandom(0, mCore.mCPUParamThink.mPhaseChangeMaterialList.Count);
					mNextMaterial = mCore.mCPUParamThink.mPhaseChangeMaterialList[rndIndex];
				}

				//==============================================
				// CPUパラメータの設定.
				if (mCore.SetCpuParam(null, mCore.mCPUParamThink.mPhaseChangeParamName) == false)
				{
					// CPU_ParamIDの中に色が一致するIDがない.
					mCore.mErrNoChange = true;

					return base.TypeChange();
				}

				mPhaseStep++;

				return TypeChange();

			// モーション開始
			case eCPU_PHASE.Start:
                    mCharCore.animReq( "AnimPRODUCTION_TCHANGE", true, false );
				mPhaseStep++;
				break;

			// モーション待ち
			case eCPU_PHASE.StartCheck:
				// If the idle animation ends before the change animation is seen, the step goes
				// back to Start and requests it again.
				if (mCharCore.mCurrentAnim != null)
				{
					// 鳴き中
					if (mCharCore.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.PRODUCTION_TCHANGE)
					{
						mPhaseStep++;
					}
					else if (mCharCore.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.IDLE &&
								mCharCore.mCurrentAnim.isEnd() == true)
					{
						// 一つ戻して、Start状態に戻す
						mPhaseStep--;
					}
				}
				break;

			// モーション待ち
			case eCPU_PHASE.StartWait:
				if (mCharCore.mCurrentAnim != null &&
						mCharCore.mCurrentAnim.isEnd() == true)
				{
					// When the first animation ends, the effect, material and gauge icon are
					// applied, and the recursive call requests the second animation in the same
					// frame.
					mPhaseStep++;

					// マシーンの色変わりのエフェクトを表示.
					OnEffectPhaseChange(mNextMaterial);

					// 色変わり.
					mCore.mCtrl.mStatus.ChracterMaterial = mNextMaterial;

					// UIも変更.
					ActionSystem system = App.LocalSystem<ActionSystem>.Instance;

                    //ゲージアイコン変更
                    system.ActSysUI.mBossGauge.ChangeAttributeIcon(mNextMaterial);

					return TypeChange();
				}
				break;

            case eCPU_PHASE.Change:
				// 鳴きエンド.
                mCharCore.animReq( "AnimPRODUCTION_TCHANGE2", true, false );
				mPhaseStep++;
				break;

			case eCPU_PHASE.ChangeWait:
				if (mCharCore.mCurrentAnim != null &&
						mCharCore.mCurrentAnim.isEnd() == true)
				{
					mPhaseStep++;

					return TypeChange();
				}
				break;

			case eCPU_PHASE.End:
			default:
				// The new parameters are applied through UpdateCpuParam after returning to
				// APPROACH, which also recomputes mAtkDist and mComeMove.
				setIdle(true);

				// 状態を更新.
				UpdateCpuParam();

				// 終わっていたら基底処理.
				return base.TypeChange();
		}
		return false;
	}
}
