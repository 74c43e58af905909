/*
 * Runs a minor enemy whose Approach puts the squad leader first. With a leader set and no attack
 * animation playing, it walks toward the leader until within 2.0 and only then deals with the
 * target. It steers toward a distant target by itself only when it has no leader, and inside
 * distance it attacks or retargets. Attack and Wait use the shared coroutine and waitTimer
 * handling.
 */
using UnityEngine;
using Zenlavan;

// PS Amplitude3 雑魚キャラ用 クロニクル、あなたの仲間です
public class CPUSeqIndependent_PL0901 : CPUSeqIndependent
{
	public override void awake()
	{
		base.awake();

		mAtkDist = 5.0f;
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


		// リーダー設定されている場合
		bool isTargetOk = false;
		// Example: a leader at 2.5 means the character walks to the leader and ignores the target
		// this call; at 1.5 the target is handled below.
		var attackDist = 2.0f;
		// While an attack animation plays, the leader is ignored and the target is handled
		// directly.
		if (mCore.mLeader != null && !mCore.isChrAtkAnime()) {
			if (mCore.mLeaderDist.x > attackDist) {
				// リーダーキャラクターの後ろに行く
				mCore.LeaderInputLever(false);
			}
			else {
				// リーダーが攻撃射程範囲内に居たら敵をターゲットにする
				isTargetOk = true;
			}
		}
		else {
			isTargetOk = true;
		}

		if (isTargetOk) {
			if (mCore.mTargetDist.x > distance) {
				// チャージ持続中なら近付く処理を行わない
				// チャージ終わっていたら近付く処理を行う
				if(!mCore.isChrAtkEx()
					&& mCore.isChrAtkAnime()
					&& mCore.isChrAtkAfter()
					&& !mCore.isChrChargeEnd()
				)
				{
					return false;
				}

				// With a leader present, a distant target gets no steering here, so movement comes
				// only from the leader-following branch.
				if (mCore.mLeader == null) {
					// 近付く
					TargetPredictionInputLever(independentTimer, mPredictionRate);
				}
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
				// A target within range that is not attacked is replaced through updateRollTarget.
				updateRollTarget();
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
