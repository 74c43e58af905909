/*
 * Turns this bone each LateUpdate from the same side's thigh and shin and the opposite thigh. It
 * reads their Z angles relative to start poses and wraps them into -180..180. Y is a constant or
 * the thighs' Z spread divided by a factor, picked by where the thigh's Z sits against two
 * thresholds. Z adds a share of the combined thigh and shin angle to the shin angle. Start looks
 * up both sides' objects, and bChangeLR picks a side each frame.
 */
using UnityEngine;

public class HakamaLowExpression : MonoBehaviour {
	//Y回転の左右差.
	public Vector3 StartTargetHighRot = new Vector3(0, 180, 0);
	public Vector3 StartTargetLowRot = new Vector3(0, 0, 0);
	public Vector3 StartOtherHighRot = new Vector3(0, 180, 0);
	//Y回転を直接反映.
	public float ROTATE_Y_00; //点P.
	public float ROTATE_Y_01 = 8.0f;  
	public float ROTATE_Y_02; //点Q.
	public float ROTATE_Y_03 = 8.0f; 
	public float ROTATE_Y_04;
	//ZをY回転に伝達。軸の足以上に回る現象を抑制.
	public float ROTATE_Z_00;
	public float ROTATE_Z_01 = 4.5f;  
	public float ROTATE_Z_02 = 30.0f; 

	public bool bChangeLR = false;

	private GameObject TargetHighObjL;
	private GameObject TargetLowObjL;
	private GameObject OtherHighObjL;
	private GameObject TargetHighObjR;
	private GameObject TargetLowObjR;
	private GameObject OtherHighObjR;
	private Vector3 TargetHighRot;
	private Vector3 TargetLowRot;
	private Vector3 OtherHighRot;
	private Vector3 ApplyRot;

	private Vector3 ParntRot;

	/// <summary>
	/// The paths climb three levels, one more than the upper hakama bone uses.
	/// </summary>
	private string TargetHighObjNameL = "../../../L_hleg";
	private string TargetLowObjNameL = "../../../L_hleg/L_lleg";
	private string OtherHighObjNameL = "../../../R_hleg";
	private string TargetHighObjNameR = "../../../R_hleg";
	private string TargetLowObjNameR = "../../../R_hleg/R_lleg";
	private string OtherHighObjNameR = "../../../L_hleg";

	// Use this for initialization
	void Start () {
		// All six lookups must resolve even though each frame uses only one side's three.
		TargetHighObjL = this.transform.FindChild(TargetHighObjNameL).gameObject;
		TargetLowObjL = this.transform.FindChild(TargetLowObjNameL).gameObject;
		OtherHighObjL = this.transform.FindChild(OtherHighObjNameL).gameObject;
		TargetHighObjR = this.transform.FindChild(TargetHighObjNameR).gameObject;
		TargetLowObjR = this.transform.FindChild(TargetLowObjNameR).gameObject;
		OtherHighObjR = this.transform.FindChild(OtherHighObjNameR).gameObject;

		ApplyRot = new Vector3(0.0f, 0.0f, 0.0f);
		TargetHighRot = new Vector3(0.0f, 0.0f, 0.0f);
		TargetLowRot = new Vector3(0.0f, 0.0f, 0.0f);
		OtherHighRot = new Vector3(0.0f, 0.0f, 0.0f);
	}

	private float RoundingAngle(float value){
		float angle = value;
		if(angle < -180.0f)
		{
			angle = 360.0f + angle;
		}
		if(angle > 180.0f)
		{
			angle = -360.0f + angle;
		}
		return angle;		
	}
	
	void LateUpdate () {

		// Both sides are cached, so bChangeLR can be flipped at runtime without another lookup.
		if(!bChangeLR)
		{
			TargetHighRot.z = Mathf.DeltaAngle(360, TargetHighObjL.transform.localEulerAngles.z) - StartTargetHighRot.z;
			TargetLowRot.z =  Mathf.DeltaAngle(360, TargetLowObjL.transform.localEulerAngles.z) - StartTargetLowRot.z;
			OtherHighRot.z = Mathf.DeltaAngle(360, OtherHighObjL.transform.localEulerAngles.z) - StartOtherHighRot.z;
		}
		else
		{
			TargetHighRot.z = Mathf.DeltaAngle(360, TargetHighObjR.transform.localEulerAngles.z) - StartTargetHighRot.z;
			TargetLowRot.z =  Mathf.DeltaAngle(360, TargetLowObjR.transform.localEulerAngles.z) - StartTargetLowRot.z;
			OtherHighRot.z = Mathf.DeltaAngle(360, OtherHighObjR.transform.localEulerAngles.z) - StartOtherHighRot.z;
		}

		// The wrap runs after subtracting the start pose, because the subtraction can push values
		// past ±180.
		TargetHighRot.z = RoundingAngle(TargetHighRot.z);
		TargetLowRot.z = RoundingAngle(TargetLowRot.z);
		OtherHighRot.z = RoundingAngle(OtherHighRot.z);

		//Yの計算.
		if(bChangeLR)
		{
			// With both thresholds at 0, a positive thigh Z uses ROTATE_Y_01, a negative one uses
			// ROTATE_Y_03, and exactly 0 gives ROTATE_Y_04. Example: target Z 20 and other Z -4
			// give a spread of 24, and 24/8 = 3, negated to -3 on the right side.
			if(TargetHighRot.z > ROTATE_Y_00)
			{
				ApplyRot.y = -Mathf.Abs(RoundingAngle(TargetHighRot.z - OtherHighRot.z)) / ROTATE_Y_01;
			}
			else if(TargetHighRot.z < ROTATE_Y_02)
			{
				ApplyRot.y = -Mathf.Abs(RoundingAngle(TargetHighRot.z - OtherHighRot.z)) / ROTATE_Y_03;
			}
			else
			{
				ApplyRot.y = ROTATE_Y_04;
			}
		}
		else
		{
			if(TargetHighRot.z > ROTATE_Y_00)
			{
				ApplyRot.y = Mathf.Abs(RoundingAngle(TargetHighRot.z - OtherHighRot.z)) / ROTATE_Y_01;
			}
			else if(TargetHighRot.z < ROTATE_Y_02)
			{
				ApplyRot.y = Mathf.Abs(RoundingAngle(TargetHighRot.z - OtherHighRot.z)) / ROTATE_Y_03;
			}
			else
			{
				ApplyRot.y = ROTATE_Y_04;
			}
		}

		//Zの計算.
		if(RoundingAngle(TargetHighRot.z + TargetLowRot.z) > ROTATE_Z_00)
		{
			ApplyRot.z = TargetLowRot.z - RoundingAngle(TargetHighRot.z + TargetLowRot.z) / ROTATE_Z_01;
		}
		else
		{
			ApplyRot.z = TargetLowRot.z + RoundingAngle(TargetHighRot.z + TargetLowRot.z) / ROTATE_Z_02;
		}

		//根爪に適用.
		this.transform.localRotation = Quaternion.Euler(
			ApplyRot.x,
			ApplyRot.y,
			ApplyRot.z);
	}

	/// <summary>
	/// Copies the tuning fields into a newly added component, which resolves its own bones in
	/// Start.
	/// </summary>
	public void CopyComponent(GameObject obj)
	{
		HakamaLowExpression ccomponent =  obj.AddComponent<HakamaLowExpression>();
		
		ccomponent.bChangeLR = bChangeLR;
		ccomponent.StartTargetHighRot = StartTargetHighRot;
		ccomponent.StartTargetLowRot = StartTargetLowRot;
		ccomponent.StartOtherHighRot= StartOtherHighRot;
		ccomponent.ROTATE_Y_00 = ROTATE_Y_00;
		ccomponent.ROTATE_Y_01 = ROTATE_Y_01;
		ccomponent.ROTATE_Y_02 = ROTATE_Y_02;
		ccomponent.ROTATE_Y_03 = ROTATE_Y_03;
		ccomponent.ROTATE_Y_04 = ROTATE_Y_04;
		ccomponent.ROTATE_Z_00 = ROTATE_Z_00;
		ccomponent.ROTATE_Z_01 = ROTATE_Z_01;
		ccomponent.ROTATE_Z_02 = ROTATE_Z_02;
	}
}
