/*
 * Runs a guard-style CPU. Approach counts down independentTimer, follows the squad leader
 * regardless of enemies, and sends the character back to mEntryPos whenever the target is beyond
 * mKeepAreaDist. With a found target it closes in, and inside distance it either switches to
 * ATTACK or changes target with updateRollTarget. Attack keeps at most one lottery-picked
 * coroutine, and Wait returns to APPROACH when waitTimer runs out.
 */
using UnityEngine;
using Zenlavan;

// PS Amplitude3 警備用
public class CPUSeqIndependent_Keibi00 : CPUSeqIndependent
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

		// リーダーチェック
		if (mLeaderCheck && (mCore.mLeader != null) && !mCore.isChrAtkAnime() && mCore.mLeaderDist.x > mLeaderCheckDist) {
			// CPU専常駐シーケンスで自軍小隊リーダーの近くに行く処理を行っているか？

			// 敵に関係なくリーダーを追いかける
			// リーダーが接近してたら攻撃
			mCore.LeaderInputLever(false);
			// mLeaderCheck is never cleared in this class, so following lasts while the leader
			// stays beyond mLeaderCheckDist and no attack animation plays.
			return false;
		}

		// 通常処理 

		// 戦場の端まで走ってきてしまったので定位置に戻る
		if (mCore.mTargetDist.x > mKeepAreaDist) {
			// The keep-area test comes before the isFindTarget test, so it also fires when no
			// target is found yet; clearing the flag makes the search start over.
			mRunTarget = mCore.mEntryPos;
			mStatus = CPUSeqIndependent.eCPU_STATUS.RUNTARGET;
			mCore.isFindTarget = false; // 敵を見失った(常駐シーケンスにて)
			// True is returned for both the RUNTARGET and the ATTACK switch; every other path
			// returns false.
			return true; // RunTargetへ変更
		}

		// Entry時は必ず敵にターゲットを向けて接近する
		// CheckTargetの前で処理!
		//
		if (mCore.isFindTarget) {
			// 敵を見つけた

			// 遠ざかっていくターゲットに徐々に速度をゆっくりにする
			// 停止しにいく

			if (mCore.mTargetDist.x > distance) {
				// チャージ持続中に退避、Dashしない
				if (!mCore.isChrAtkEx() && mCore.isChrAtkAnime() && mCore.isChrAtkAfter() && !mCore.isChrChargeEnd()) { // DASH
					// チャージ持続中なら近付く処理を行わない
					// チャージ終わっていたら近付く処理を行う
					return false;
				}

				// 近付く
				TargetPredictionInputLever(independentTimer, mPredictionRate);
			}
			else {
				bool isOk = false; // カルマス対策：チャージ中なら、リーダーが射程距離にいなくても攻撃する
				if (mCore.isChrAtkAnime()) {
					isOk = true;
				}
				else {
					// カルマス対策：常に確率で攻撃判定に入る
					if (mCore.isDifficulty(mAtkRand) && !mCore.isTargetItem) {
						isOk = true;
					}
				}

				if (isOk) {
					// 攻撃する
					mStatus = CPUSeqIndependent.eCPU_STATUS.ATTACK;
					return true; // Attackへ変更
				}

				// A target within distance that is not attacked is swapped through
				// updateRollTarget rather than circled.
				updateRollTarget();
			}
		}
		else {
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

			// -1 starts nothing; the lottery repeats on the next call while mAtkCoroutine stays
			// null.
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

			// Only the last second of waitTimer drives input, judged on its value before this
			// call's countdown.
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

	// 処理
	public override void Exec()
	{
		// 基底クラス呼び出し
		base.Exec();
	}
}
