/*
 * Runs a general-purpose CPU that does no chasing in Approach. Once a target is found, a target
 * beyond distance triggers a target change and SeqEnd to Idle. Inside distance it attacks when an
 * attack animation is playing or the roll passes; otherwise it holds mTargetKeepDist with
 * TargetInputLever(true) and changes target when isChrKamae is true. Before a target is found it
 * only waits for one to come within mSearchOnEnemyDist.
 */
using UnityEngine;
using Zenlavan;

// PS Amplitude3 汎用シーケンス
public class CPUSeqIndependent_Syugo00 : CPUSeqIndependent
{
	public override void awake()
	{
		base.awake();
	}

	//………………………………………………………………
	// 近付く
	//………………………………………………………………
	public override bool Approach(float distance)
	{
		// 一定時間のみ
		independentTimer = CPUSystem.UpdateTime(independentTimer);
		if (independentTimer < 0.0001f) {
			// シーケンスを終了して強制的にステータスを戻す
			SeqEnd(CPUSystem.eSEQ.Idle);
			return false;
		}

		// Entry時は必ず敵にターゲットを向けて接近する
		// CheckTargetの前で処理!
		//
		if (mCore.isFindTarget) {
			// 敵を見つけた

			float dist = distance;
			{
				// 遠ざかっていくターゲットに徐々に速度をゆっくりにする
				// 停止しにいく

				if (mCore.mTargetDist.x > dist) {
					// ターゲット変更
					updateRollTarget();
					// The sequence ends right after picking a new target, so this call does
					// nothing more with it.
					SeqEnd(CPUSystem.eSEQ.Idle);
					return false;
				}
				else {

					// カルマス対策：常に確率で攻撃判定に入る
					bool isOk = false; // カルマス対策：チャージ中なら、リーダーが射程距離にいなくても攻撃する
					if (mCore.isChrAtkAnime()) {
						isOk = true;
					}
					else {
						if (mCore.isDifficulty(mAtkRand) && !mCore.isTargetItem) {
							isOk = true;
						}
					}

					if (isOk) {
						// 攻撃する
						mStatus = CPUSeqIndependent.eCPU_STATUS.ATTACK;
						return true; // Attackへ変更
					}

					// 敵との距離維持
					if (mTargetKeepDist > 0) {
						// Example: with mTargetKeepDist 2, a target at 1.5 makes the character
						// steer and return, skipping the guard check, while one at 2.5 falls
						// through. A value of zero or less turns this step off.
						if (mCore.mTargetDist.x < mTargetKeepDist) {
							mCore.TargetInputLever(true);
							return false;
						}
					}

					// ガード時はターゲット変更
					if (mCore.isChrKamae()) {
						// Retargeting here leaves mStatus unchanged, and the call still returns
						// false.
						updateRollTarget();
					}
				}
			}

		}
		else {
			// Before a target is found no input is given; the flag set here takes effect on the
			// next call.
			if(mCore.mTargetDist.x < mSearchOnEnemyDist)
			{
				// 敵に近づいた
				mCore.isFindTarget = true;
			}
		}

		return false;
	}

	//………………………………………………………………
	// 攻撃
	//………………………………………………………………
	public override bool Attack()
	{
		// 攻撃をくらったらクリア、ステータスを戻す
		if (mCore.isChrDmg()) {
			// コルーチンを切る
			if (mAtkCoroutine != null) {
				mAtkCoroutine.End();
				mAtkCoroutine = null;
				// ステータスを戻す
				mStatus = eCPU_STATUS.APPROACH;
			}
			return false;
		}

		if (mAtkCoroutine == null) {
			// 攻撃抽選
			bool isBlow = mCore.checkTargetBack();
			if (isBlow) {
				// タゲの後ろにいるなら振り向く
				mCore.TargetInputLever(false);
			}

			int r = AttackLottery(mCore.mTargetDist.x);
			if (r != -1) {
				CPUParam.Attack a  = mCore.GetAttackListIndex(r);
				mAtkCoroutine = AttackCoroutine(a).AsEnhanced();
				mAtkCoroutine.AsStart();
			}
		}

		return false;
	}

	//………………………………………………………………
	// つかみ起き上がり待ち
	//………………………………………………………………
	public override bool Wait()
	{
		if (Dat != 0) {
			mCore.OrDat(Dat);

			if (waitTimer < 1.0f) {
				// CPUフレンド判定
				if (mCore.isCPUFriend()) {
					// CPU専用チャージ目押し
					if (waitTimer < 0.1f) {
						// 入力
						mCore.TargetInputLever(false);
					}
				}
				else {
					// 既に処理されているのでチャージ済み、ステータスを戻す
					if (!mCore.mCtrl.IsCharge()) {
						mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
					} else
					// コマンドチャージ用目押し
					// 目押しなので後方への入力方向が確定する前にシーケンス終了してしまうのを防ぐ
					if (waitTimer < 0.5f) {
						// 入力
						mCore.TargetInputLever(false);
					}
				}
			}
		}

		// 一定時間の後にAppoachへ遷移
		waitTimer = CPUSystem.UpdateTime(waitTimer);
		if (waitTimer < 0.0001f) {
			mStatus = CPUSeqIndependent.eCPU_STATUS.APPROACH;
		}

		return false;
	}
}
