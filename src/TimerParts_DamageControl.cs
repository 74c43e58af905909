/*
 * Damage-over-time part: each call takes mDamage per second, times the step, from status.Life. It
 * carries the fraction over to the next call and never takes Life below 1.
 */
using UnityEngine;
using System;
using App;

[Serializable]
public class TimerParts_DamageControl {
	public bool mbEnable;
	public float mDamage;

	public float mDmgRemainder;

	public TimerParts_DamageControl( float damage ){
		mbEnable = true;
		mDamage = damage;
		mDmgRemainder = 0.0f;
	}

	/// <summary>
	/// time is the timer's remaining time; when it is shorter than delta, only that remainder is
	/// charged. Example: mDamage 10 and delta 0.016 give 0.16 per call, so Life drops by 1 on the
	/// seventh call and 0.12 carries over.
	/// </summary>
	public void Update( float delta, float time, ChrStatus status ){
		if( !mbEnable ) return;

		if( time < delta ){
			float dmg = mDamage * time + mDmgRemainder;
			mDmgRemainder = dmg - (int)dmg;

			status.Life -= (int)dmg;
			if( status.Life < 1 ) status.Life = 1;
		}else{
			float dmg = mDamage * delta + mDmgRemainder;
			mDmgRemainder = dmg - (int)dmg;

			status.Life -= (int)dmg;
			if( status.Life < 1 ) status.Life = 1;
		}
	}
}
