/*
 * Runs one CPU character's approach, attack and wait states. Approach counts down independentTimer
 * and may follow the squad leader until the leader is circling or an enemy comes near. Otherwise
 * it closes on a found target, and inside distance it either switches mStatus to ATTACK or starts
 * circling with a new random independentTimer and direction. Attack keeps at most one
 * lottery-picked coroutine, and Wait counts waitTimer down back to APPROACH.
 */
using System;
using Zenlavan;

// PS Amplitude3 グルサログル
public class CPUSeqIndependent_Guru00 : CPUSeqIndependent
{
	private CPUSeqIndependent mLeaderCmp = null;

	public override void awake()
	{
		base.awake();

		// Example: with mCircleDist 3.0 and no basic-parameter setting, mAtkDist becomes 3.1, just
		// outside the circling radius.
		if (!(mCore.mCPUParamBasic.mSetAtkDistFlag))
		{
			// CPU基礎パラメータ設定でAttackの前進キー押しっぱなし時間の設定が無ければ、
			// 円運動の距離より外で攻撃するように攻撃開始距離を調整
			mAtkDist = mCircleDist + 0.1f;
		}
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
		// 攻撃前か？攻撃中か？
		if (mLeaderCheck && (mCore.mLeader != null) && !mCore.isChrAtkAnime() && mCore.mLeaderDist.x > mLeaderCheckDist) {
			// リーダーキャラクターの存在確認
			if (mCore.mLeader) {
				if (mLeaderCmp == null) {
					mLeaderCmp = mCore.mLeader.gameObject.GetComponent<CPUSeqIndependent>();
				}
				// リーダーが常駐シーケンスで円運動してたら解除
				if ((mLeaderCmp != null) && (mLeaderCmp.mStatus == CPUSeqIndependent.eCPU_STATUS.MOVECIRCLE)) {
					// Clearing mLeaderCheck stops this branch on later calls while it stays false,
					// but this call still steers toward the leader below.
					mLeaderCheck = false;
				}
			}
			// 敵が近付いて来ても、チェックを解除する
			if (mCore.mTargetDist.x < mSearchOnEnemyDist) {
				mLeaderCheck = false;
			}

			// 敵に関係なくリーダーを追いかける
			// リーダーが接近してたら攻撃
			mCore.LeaderInputLever(false);
			// Returning here skips all target handling, so no attack starts from Approach while
			// this branch is taken.
			return false;
		}

		// 通常処理 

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

				// 円運動
				int index = 0;
				// Circling time comes from mCircleTimeList when it has entries; a null or empty
				// list falls back to enemyCircleMoveTimeList.
				if (mCircleTimeList != null && mCircleTimeList.Count > 0) {
					index = CPUSystem.GetRandom(0, mCircleTimeList.Count);
					independentTimer = mCircleTimeList[index];
				}
				else {
					index = CPUSystem.GetRandom(0, enemyCircleMoveTimeList.Length);
					independentTimer = enemyCircleMoveTimeList[index];
				}
				
				mStatus = CPUSeqIndependent.eCPU_STATUS.MOVECIRCLE;
				// The draw from 0 to 100 is compared with 50, so both directions come out at about
				// equal rates.
				mCircleDirection = CPUSystem.GetRandom(0, 100) <= 50;
				return false;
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

			// 範囲
			int r = AttackLottery(mCore.mTargetDist.x);
			// A result of -1 starts nothing, and the lottery is tried again on the next call.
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

			// Input happens only in the last second, judged on waitTimer before this call's
			// countdown. Example: a non-friend still charging pushes the lever at 0.3 but only
			// waits at 0.7.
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
