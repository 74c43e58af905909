using UnityEngine;

public static class Vector3Extension {
	/// <summary>
	/// 総当りで同じ値で割る.
	/// </summary>
	/// <returns>The division.</returns>
	/// <param name="v">V.</param>
	/// <param name="div">Div.</param>
	public static Vector3 Division (this Vector3 v, Vector3 div)
	{
		// Works per component. A zero in div gives infinity or NaN on that axis rather than an
		// exception.
		return new Vector3 (
			v.x / div.x,
			v.y / div.y,
			v.z / div.z);
	}

	/// <summary>
	/// 直角ベクトルに正規化する.
	/// </summary>
	/// <returns>The right angle.</returns>
	/// <param name="v">V.</param>
	public static Vector3 NormalizeRightAngle (this Vector3 v)
	{
		// Returns the unit XZ vector at a right angle to v, ignoring y. For example, (0,0,1) gives
		// (1,0,0), and so does the zero vector.
		float radian = Mathf.Atan2(v.x, v.z) + (Mathf.PI * 0.5f);
		return new Vector3(Mathf.Sin(radian), 0, Mathf.Cos(radian));
	}
}
