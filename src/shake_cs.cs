/*
 * Static camera shake: ShakeStartParam records the parameters and the start time, and each
 * GetRandomShake call returns a random offset that shrinks to zero as the shake time runs out.
 */
using UnityEngine;

/// <summary>
/// カメラシェイク: 開始から mTime 秒、mPow(cm) の揺れが mDelta の強さで減衰する
/// </summary>
public class shake_cs
{
	public enum MODE
	{
		ATTACK_DEFAULT,
	}

	[System.Serializable]
	public class StartParam
	{
		public float mTime;
		public float mPow;
		public float mDelta = 1.0f;
		public MODE mMode;

		public StartParam() {}
		public StartParam(float time, float pow, float delta, MODE mode)
		{
			mTime = time;
			mPow = pow;
			mDelta = delta;
			mMode = mode;
		}
	}

	static StartParam sParam;
	static float sStartTime;

	public static void ShakeStartParam(StartParam param)
	{
		// Zero or negative durations are ignored, which also keeps the division in GetRandomShake
		// away from zero.
		if (param == null || param.mTime <= 0.0f) return;
		sParam = param;
		sStartTime = Time.time;
	}

	public static bool IsShake()
	{
		return sParam != null && Time.time - sStartTime < sParam.mTime;
	}

	public static Vector3 GetRandomShake()
	{
		if (!IsShake()) return Vector3.zero;
		float rate = 1.0f - (Time.time - sStartTime) / sParam.mTime;
		// e.g. mPow 10, mDelta 2, halfway through: rate 0.5, pow = 10 * 0.01 * 0.25 = 0.025 on
		// each axis.
		float pow = sParam.mPow * 0.01f * Mathf.Pow(rate, sParam.mDelta);
		return new Vector3(Random.Range(-pow, pow), Random.Range(-pow, pow), Random.Range(-pow, pow));
	}
}
