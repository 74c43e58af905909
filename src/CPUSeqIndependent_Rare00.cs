/*
 * Controls a rare enemy that chases only while its target lies between distance and
 * mSearchOnEnemyDist, and attacks only after losing life. Approach counts down mEscapeTime and,
 * once it runs out, tries Annihilation to remove the character from the mode's enemy lists. A drop
 * in mLife since the last check sets the 65536u bit in mCore.mCpuF. Approach switches to ATTACK
 * while that bit is set, and Attack clears it when an attack coroutine starts.
 */
using UnityEngine;
using Zenlavan;

// レア雑魚
public class CPUSeqIndependent_Rare00 : CPUSeqIndependent
{
	// 体力量
	private int mOldLife = 0;

	// 制限時間
	public float mEscapeTime = 0;


	public override void awake()
	{
		base.awake();

		// 攻撃距離なし
		this.mAtkDist = 0;

		// 初期値保存
		this.mOldLife = this.mCore.mCtrl.mStatus.mLife;

		// 制限時間
		SmashModeParameter param = this.GetSmashModeParameter();
		// Without a SmashModeParameter, mEscapeTime keeps its current value; a configured time
		// below 0.0001 falls back to 5.0.
		if (param) {
			this.mEscapeTime = param.mSubstance.RareEscapeTime;
			if (this.mEscapeTime < 0.0001f) {
				this.mEscapeTime = 5.0f;
			}
		}
	}

	//………………………………………………………………
	// 近付く
	//………………………………………………………………
	public override bool Approach(float distance)
	{
		// 制限時間
		this.mEscapeTime = CPUSystem.UpdateTime(this.mEscapeTime);
		// Annihilation runs only after the countdown expires; when it refuses (damaged, attacking
		// or not listed), normal logic goes on and removal is retried next call.
		if (this.mEscapeTime < 0.0001f && this.Annihilation()) {
			// 消滅
			return false;
		}

		// 体力量チェック
		if (this.mOldLife > mCore.mCtrl.mStatus.mLife) {
			// ダメージ有り
			Utility.orFLAG(ref mCore.mCpuF, 65536u);

			// 初期値更新
			this.mOldLife = mCore.mCtrl.mStatus.mLife;
		}


		// Example: with distance 2 and mSearchOnEnemyDist 8, a target at 5 is chased, but one at 1
		// or 9 gets no input unless the damage bit is set.
		float limitDistance = this.mSearchOnEnemyDist;

		// 敵がいる攻撃範囲
		if (this.mCore.mTargetDist.x > distance
			&& this.mCore.mTargetDist.x < limitDistance
			&& !Utility.tstFLAG(mCore.mCpuF, 65536u)
		)
		 {
			if (!mCore.isChrAtkEx() &&
			    (mCore.isChrAtkAnime() && mCore.isChrAtkAfter() && !mCore.isChrChargeEnd())) {
				return false;
			}

			// 追いかける
			TargetPredictionInputLever(independentTimer, mPredictionRate, true);
			return false;
		}
		else {
			bool isOk = Utility.tstFLAG(mCore.mCpuF, 65536u);
			if (isOk) {
				// 攻撃する
				this.mStatus = CPUSeqIndependent.eCPU_STATUS.ATTACK;
				return true; // Attackへ変更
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
				// Clearing the bit after starting means each further attack needs fresh damage
				// seen by Approach.
				Utility.clrFLAG(ref mCore.mCpuF, 65536u);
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



	// 消滅
	private bool Annihilation()
	{
		// 被ダメージ中なら消滅しない
		if (mCore.isChrDmg() == true) {
			return false;
		}

		// 攻撃中なら消滅しない
		if (this.mAtkCoroutine != null) {
			return false;
		}

		// リストから外してエフェクトを出す
		var param = this.GetSmashModeParameter();
		if (!param || param.CurrentEnemyList == null) {
			return false;
		}

		// Only the entry whose ChrCore sits on this same GameObject is removed; if none matches,
		// false is returned and nothing changes.
		for (int i = 0; i < param.CurrentEnemyList.Count; ++i) {
			var info = param.CurrentEnemyList[i];
			if (info != null && info.ChrCore != null && info.ChrCore.gameObject == base.gameObject) {

				Debug.Log("レア雑魚：逃走！");

				param.RemoveEntryEnemy(info);
				param.RemoveEnemy(info);
				param.UpdateTargetList();
				param.OnRemoveEffect(info);

				App.LocalSystem<ActionSystem>.Instance.ActSysUI.mAnnounce.RareAnim(true);
				return true;
			}
		}
		return false;
	}
}
