
// PS Amplitude3 グルサログル
public class CPUSeqIndependent_Guru01 : CPUSeqIndependent_Guru00
{
	public override void awake()
	{
		base.awake();

		if (!mCore.mCPUParamBasic.mSetAtkDistFlag) {
			// CPU基礎パラメータ設定でAttackの前進キー押しっぱなし時間の設定が無ければ、
			// 円運動の距離より外で攻撃するように攻撃開始距離を調整
			mAtkDist = mCircleDist + 0.1f;
		}

		// This is set after base.awake, so it adds to the Guru00 setup, including its mAtkDist
		// adjustment.
		mCircleUseRemoveShuffle = true; // 円運動の値を使う際にRemoveShuffleを行う
	}
}
