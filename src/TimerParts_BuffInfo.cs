/*
 * Buff part that MultiPurposeTimer polls on each Update; it reports true only while enabled and
 * once mCount is below -1.
 */
using UnityEngine;
using System;
using App;

[Serializable]
public class TimerParts_BuffInfo {
	public bool mbEnable;
	public float mCoeff;
	public int mCount;

	public TimerParts_BuffInfo( float coeff, int count ){
		mbEnable = true;
		mCoeff = coeff;
		mCount = count;
	}

	/// <summary>
	/// Only reads mCount and mbEnable; this class never changes them after construction.
	/// </summary>
	public bool Update(){
		if( !mbEnable ) return false;

		if( mCount < -1 ){ // 攻撃側で残回数-1を渡しているので、ここでは-1を切ったら　とする
			// 切れることで一定期間動作する機能用
			return true;
		}

		return false;
	}
}
