/*
 * Turns this front kimono bone each LateUpdate from both thighs. It reads each thigh's Y and Z
 * relative to its start pose and wraps Y into -180..180. Y is StartTargetRot.y plus half the
 * summed thigh Y plus a ninth of the thighs' Z difference. Z is half the summed thigh Z. The
 * result is set as localRotation.
 */
using UnityEngine;

public class KimonoHighExpression : MonoBehaviour {

	private GameObject TargetObj;
	private GameObject LhlegObj;
	private GameObject RhlegObj;
	private Vector3 TargetRot;
	private Vector3 LhlegRot;
	private Vector3 RhlegRot;
	private Vector3 ApplyRot;

    //前開き版.アニメーション付いてないFK前回転用。.
	public Vector3 StartTargetRot = new Vector3(0, 0, 0);
	public Vector3 StartLhlegRot = new Vector3(0, 0, 0);
	public Vector3 StartRhlegRot = new Vector3(0, 0, 0);
	public float ROTATE_Y_00 = 2;
	public float ROTATE_Y_01 = 9;
	public float ROTATE_Z_00 = 2;
	private float RotateEx_Y00;
	private float RotateEx_Y01;
	private float RotateEx_Z00;

	private string TargetObjName = "../B_hip_00_EX04";
	private string LhlegObjName = "../L_hleg";
	private string RhlegObjName = "../R_hleg";

	// Use this for initialization
	void Start () {
		// All three lookups must resolve, or .gameObject throws.
		TargetObj = this.transform.FindChild(TargetObjName).gameObject;
		LhlegObj = this.transform.FindChild(LhlegObjName).gameObject;
		RhlegObj = this.transform.FindChild(RhlegObjName).gameObject;
		ApplyRot = new Vector3(0,0,0);
		TargetRot = new Vector3(0,0,0);
		LhlegRot = new Vector3(0,0,0);
		RhlegRot = new Vector3(0,0,0);

		RotateEx_Y00 = 0;
		RotateEx_Y01 = 0;
		RotateEx_Z00 = 0;
	}
	
	
	void LateUpdate () {
		
		if(LhlegObj != null)
		{
			LhlegRot.y = Mathf.DeltaAngle(360, LhlegObj.transform.localEulerAngles.y) - StartLhlegRot.y;
			LhlegRot.z = Mathf.DeltaAngle(360, LhlegObj.transform.localEulerAngles.z) - StartLhlegRot.z;

			// Only Y is wrapped per leg; Z is left as is and the later sums are wrapped instead.
			if(LhlegRot.y < -180.0f)
			{
				LhlegRot.y = 360.0f + LhlegRot.y;
			}
			if(LhlegRot.y > 180.0f)
			{
				LhlegRot.y = -360.0f + LhlegRot.y;
			}
		}

		if(RhlegObj!= null)
		{
			RhlegRot.y = Mathf.DeltaAngle(360, RhlegObj.transform.localEulerAngles.y) - StartRhlegRot.y;
			RhlegRot.z = Mathf.DeltaAngle(360, RhlegObj.transform.localEulerAngles.z) - StartRhlegRot.z;

			if(RhlegRot.y < -180.0f)
			{
				RhlegRot.y = 360.0f + RhlegRot.y;
			}
			if(RhlegRot.y > 180.0f)
			{
				RhlegRot.y = -360.0f + RhlegRot.y;
			}
		}

		//Yの計算.
		RotateEx_Y00 = LhlegRot.y + RhlegRot.y;
		if(RotateEx_Y00 < -180.0f)
		{
			RotateEx_Y00 = 360.0f + RotateEx_Y00;
		}
		if(RotateEx_Y00 > 180.0f)
		{
			RotateEx_Y00 = -360.0f + RotateEx_Y00;
		}
		
		// The left thigh's Z minus the right's is positive when the left leg is raised more.
		RotateEx_Y01 = LhlegRot.z - RhlegRot.z;
		if(RotateEx_Y01 < -180.0f)
		{
			RotateEx_Y01 = 360.0f + RotateEx_Y01;
		}
		if(RotateEx_Y01 > 180.0f)
		{
			RotateEx_Y01 = -360.0f + RotateEx_Y01;
		}
		// Example: thigh Y of 10 and 6 gives 16/2 = 8, and thigh Z of 30 and -6 gives 36/9 = 4, so
		// Y = StartTargetRot.y + 12.
		ApplyRot.y = StartTargetRot.y + (RotateEx_Y00 / ROTATE_Y_00 + RotateEx_Y01 / ROTATE_Y_01);
		
		//Zの計算.
		RotateEx_Z00 = LhlegRot.z + RhlegRot.z;
		if(RotateEx_Z00 < -180.0f)
		{
			RotateEx_Z00 = 360.0f + RotateEx_Z00;
		}
		if(RotateEx_Z00 > 180.0f)
		{
			RotateEx_Z00 = -360.0f + RotateEx_Z00;
		}
		// Example: summed Z 24 gives 12. No start offset is added on Z, so the rest pose gives 0.
		ApplyRot.z = RotateEx_Z00 / ROTATE_Z_00; 

		//根爪に適用.
		this.transform.localRotation = Quaternion.Euler(
			ApplyRot.x,
			ApplyRot.y,
			ApplyRot.z);
	}

	/// <summary>
	/// Copies the start poses and divisors into a new component on obj.
	/// </summary>
	public void CopyComponent(GameObject obj)
	{
		KimonoHighExpression ccomponent =  obj.AddComponent<KimonoHighExpression>();
		
		ccomponent.StartTargetRot = StartTargetRot;
		ccomponent.StartRhlegRot = StartRhlegRot;
		ccomponent.StartLhlegRot = StartLhlegRot;
		ccomponent.ROTATE_Y_00 = ROTATE_Y_00;
		ccomponent.ROTATE_Y_01 = ROTATE_Y_01;
		ccomponent.ROTATE_Z_00 = ROTATE_Z_00;
	}
}
