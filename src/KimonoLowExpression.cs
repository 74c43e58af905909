/*
 * Turns the lower kimono bone each LateUpdate from both shins' Z angles. Each angle is taken
 * relative to its start pose and wrapped into -180..180. The larger of the two, divided by 1.5,
 * becomes this bone's Z. When the two are equal, their wrapped sum halved is used instead.
 */
using UnityEngine;

public class KimonoLowExpression : MonoBehaviour {

	private GameObject TargetObj;
	private GameObject LhlegObj;
	private GameObject RhlegObj;
	private Vector3 TargetRot;
	private Vector3 LhlegRot;
	private Vector3 RhlegRot;
	private Vector3 ApplyRot;

	public Vector3 StartTargetRot = new Vector3(0, 0, 0);
	public Vector3 StartLhlegRot = new Vector3(0, 0, 0);
	public Vector3 StartRhlegRot = new Vector3(0, 0, 0);
	public float ROTATE_Z_00 = 1.5f;
	public float ROTATE_Z_01 = 1.5f;
	public float ROTATE_Z_02 = 2;
	private float RotateEX_00;

	private string TargetObjName = "../B_hip_01_EX05";
	private string LhlegObjName = "../../L_hleg/L_lleg";
	private string RhlegObjName = "../../R_hleg/R_lleg";

	// Use this for initialization
	void Start () {
		TargetObj = this.transform.FindChild(TargetObjName).gameObject;
		LhlegObj = this.transform.FindChild(LhlegObjName).gameObject;
		RhlegObj = this.transform.FindChild(RhlegObjName).gameObject;
		ApplyRot = new Vector3(0,0,0);
		TargetRot = new Vector3(0,0,0);
		LhlegRot = new Vector3(0,0,0);
		RhlegRot = new Vector3(0,0,0);
		
		RotateEX_00 = 0;
	}
	
	void LateUpdate () {
		if(TargetObj != null)
		{
			// DeltaAngle(360, z) maps the Euler angle into -180..180 before the start pose is
			// subtracted.
			TargetRot.z = Mathf.DeltaAngle(360, TargetObj.transform.localEulerAngles.z) - StartTargetRot.z;
			//正規化.
			if(TargetRot.z < -180.0f)
			{
				TargetRot.z = 360.0f + TargetRot.z;
			}
			if(TargetRot.z > 180.0f)
			{
				TargetRot.z = -360.0f + TargetRot.z;
			}
		}
		if(LhlegObj != null)
		{
			LhlegRot.z = Mathf.DeltaAngle(360, LhlegObj.transform.localEulerAngles.z) - StartLhlegRot.z;
			if(LhlegRot.z < -180.0f)
			{
				LhlegRot.z = 360.0f + LhlegRot.z;
			}
			if(LhlegRot.z > 180.0f)
			{
				LhlegRot.z = -360.0f + LhlegRot.z;
			}
		}
		if(RhlegObj!= null)
		{
			RhlegRot.z = Mathf.DeltaAngle(360, RhlegObj.transform.localEulerAngles.z) - StartRhlegRot.z;
			if(RhlegRot.z < -180.0f)
			{
				RhlegRot.z = 360.0f + RhlegRot.z;
			}
			if(RhlegRot.z > 180.0f)
			{
				RhlegRot.z = -360.0f + RhlegRot.z;
			}			
		}

		// Example: left 30 and right 10 give 30/1.5 = 20. Left -10 and right 5 pick the right,
		// giving 5/1.5 ≈ 3.33.
		if(LhlegRot.z > RhlegRot.z)
		{
			ApplyRot.z = LhlegRot.z / ROTATE_Z_00;
		}
		else if(LhlegRot.z < RhlegRot.z)
		{
			ApplyRot.z = RhlegRot.z / ROTATE_Z_01;
		}
		else
		{
			// Reached only when both are equal, so 20 and 20 give 40/2 = 20.
			RotateEX_00 = LhlegRot.z + RhlegRot.z;
			if(RotateEX_00 < -180.0f)
			{
				RotateEX_00 = 360.0f + RotateEX_00;
			}
			if(RotateEX_00 > 180.0f)
			{
				RotateEX_00 = -360.0f + RotateEX_00;
			}

			ApplyRot.z = RotateEX_00 / ROTATE_Z_02;
		}

		//根爪に適用.
		this.transform.localRotation = Quaternion.Euler(
			ApplyRot.x,
			ApplyRot.y,
			ApplyRot.z);
	}

	/// <summary>
	/// Copies the start poses and Z divisors into a new component on obj.
	/// </summary>
	public void CopyComponent(GameObject obj)
	{
		KimonoLowExpression ccomponent =  obj.AddComponent<KimonoLowExpression>();
		
		ccomponent.StartTargetRot = StartTargetRot;
		ccomponent.StartRhlegRot = StartRhlegRot;
		ccomponent.StartLhlegRot = StartLhlegRot;
		ccomponent.ROTATE_Z_00 = ROTATE_Z_00;
		ccomponent.ROTATE_Z_01 = ROTATE_Z_01;
		ccomponent.ROTATE_Z_02 = ROTATE_Z_02;
	}
}
