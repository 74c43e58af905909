/*
 * Runs a minor enemy with no leader or target-found logic. After the independentTimer deadline,
 * Approach first tests CheckGuard and can switch to GUARD. It then closes on the target, sometimes
 * switching to a long-range attack, and inside distance it attacks or retargets. isAttackLongRand
 * gates that switch on a per-thousand roll and on the B button being usable, and Wait also checks
 * guard first.
 */
using UnityEngine;
using Zenlavan;

// PS Amplitude4 雑魚キャラ用 鉄骨らくがき
public class CPUSeqIndependent_PL0008 : CPUSeqIndependent
{
	public override void awake()
	{
		base.awake();
		
		// This overwrites whatever mAtkDist base.awake set with a fixed 6.0.
		mAtkDist = 6.0f; // 砂煙で攻撃開始とすれば攻撃は早めに開始して良い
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
		
		// 特殊技ガードチェック
		if (CheckGuard()) {
			// Approach reports this GUARD switch with false, while Wait below reports the same
			// switch with true.
			mStatus = CPUSeqIndependent.eCPU_STATUS.GUARD; // ガードに変更
			return false;
		}

		if (mCore.mTargetDist.x > distance) {
			// チャージ持続中なら近付く処理を行わない
			// チャージ終わっていたら近付く処理を行う
			if (!mCore.isChrAtkEx() && mCore.isChrAtkAnime() && mCore.isChrAtkAfter() && !mCore.isChrChargeEnd()
			    && mCore.isDifficulty(1.0f)) {
				// The extra isDifficulty(1.0f) term makes standing still during a charge depend on
				// that roll too; if it fails, the character keeps approaching.
				return false;
			}

			// ロングレンジ攻撃
			if (mAtkLongRand >= 0 && !mCore.isTargetItem) {
				// A negative mAtkLongRand or an item target skips the long-range roll; when no
				// long-range attack is taken, the character still steers toward the target.
				if (isAttackLongRand(mAtkLongRand)) {
					mStatus = CPUSeqIndependent.eCPU_STATUS.LONGRANDATTACK;
					return true;
				}

				// 近付く
				TargetPredictionInputLever(independentTimer, mPredictionRate);
			}
			else {
				// 近付く
				TargetPredictionInputLever(independentTimer, mPredictionRate);
			}
		}
		else {
			bool isOk = false; // チャージ中なら、リーダーが射程距離にいなくても攻撃する
			if (mCore.isChrAtkAnime()) {
				isOk = true;
			}
			else {
				// 常に確率で攻撃判定に入る
				if (mCore.isDifficulty(mAtkRand) && !mCore.isTargetItem) {
					isOk = true;
				}
			}
			
			if (isOk) {
				// 攻撃する
				mStatus = CPUSeqIndependent.eCPU_STATUS.ATTACK;
				return true; // Attackへ変更
			}
			// ターゲットを変更してやり直し
			updateRollTarget();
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

	// 長距離攻撃ロングランダム攻撃フラグチェック
	public override bool isAttackLongRand(int atkLongRand)
	{
		// Example: atkLongRand 250 passes when the draw from GetRandom(0, 1000) is below 250, and
		// then only if isAttackOK allows button B.
		if (CPUSystem.GetRandom(0, 1000) < atkLongRand
		    && mCore.isAttackOK(false, ChrDefine.eButton.B)) {
			return true;
		}
		
		return false;
	}

	//………………………………………………………………
	// つかみ起き上がり待ち
	//………………………………………………………………
	public override bool Wait()
	{
		// 特殊技ガードチェック
		if (CheckGuard()) {
			mStatus = CPUSeqIndependent.eCPU_STATUS.GUARD; // ガードに変更
			return true;
		}
		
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
