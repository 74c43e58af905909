/*
 * Turns this bone each LateUpdate so it follows the thighs. It reads the Y and Z angles of one
 * thigh and the Z angle of the other, each relative to a start pose and wrapped into -180..180. Y
 * comes from a clamp or a linear scale and is damped when the legs spread apart; Z is clamped or
 * scaled linearly. Both get StartTargetRot added before being set as localRotation. bChangeLR
 * swaps which thigh drives the result and mirrors the Y threshold. It runs in LateUpdate, after
 * animation has posed the legs.
 */
using UnityEngine;

public class HakamaHighExpression : MonoBehaviour {
	
	//Y回転の左右差.
	public Vector3 StartTargetRot = new Vector3(0, 180, 0);
	//Xの足の角度.
	public Vector3 StartLhlegRot = new Vector3(0, 180, 0);
	//Xの足の角度.
	public Vector3 StartRhlegRot = new Vector3(0, 180, 0);
	//Y回転を直接受け取れる.
	public float ROTATE_Y_00 = 15.0f; //点P.
	public float ROTATE_Y_01 = 4.5f;  
	public float ROTATE_Y_02 = 2.0f;  
	public float ROTATE_Y_10 = 20.0f; //点Q.
	public float ROTATE_Y_11 = 1.0f; //かかとが開きすぎないように.
	//Zが既定値以上なら直接反映.
	public float ROTATE_Z_00 = 75.0f; 
	public float ROTATE_Z_01 = 75.0f / 8.0f; 
	public float ROTATE_Z_02 = -75.0f; 
	public float ROTATE_Z_03 = -75.0f / 8.0f;
	//Zのうち足の上げ下げによる皺寄せ.
	public float ROTATE_Z_04 = 8.0f;
	public bool bChangeLR = false;

	/// <summary>
	/// Both leg objects are looked up once in Start; if either path does not resolve, .gameObject
	/// throws there.
	/// </summary>
	private GameObject OtherObj;
	private GameObject TargetObj;
	private Vector3 OtherRot;
	private Vector3 TargetRot;
	private Vector3 ApplyRot;

	private string TargetObjName = "../../L_hleg";
	private string OtherObjName = "../../R_hleg";

	// Use this for initialization
	void Start () {
		TargetObj = this.transform.FindChild(TargetObjName).gameObject;
		OtherObj = this.transform.FindChild(OtherObjName).gameObject;
		ApplyRot = new Vector3(0,0,0);
		TargetRot = new Vector3(0,0,0);
		OtherRot = new Vector3(0,0,0);
	}

	/// <summary>
	/// Wraps by one 360 step only: 200 gives -160 and -190 gives 170.
	/// </summary>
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

		if(TargetObj != null)
		{
			if(!bChangeLR)
			{
				// DeltaAngle(360, a) maps a local Euler angle into -180..180. For example, y 350
				// gives -10, minus the start value 180 gives -190, and wrapping gives 170.
				TargetRot.y = RoundingAngle(Mathf.DeltaAngle(360, TargetObj.transform.localEulerAngles.y) - StartLhlegRot.y);
				TargetRot.z = RoundingAngle(Mathf.DeltaAngle(360, TargetObj.transform.localEulerAngles.z) - StartLhlegRot.z);
			}
			else
			{
				TargetRot.y = RoundingAngle(Mathf.DeltaAngle(360, OtherObj.transform.localEulerAngles.y) - StartRhlegRot.y);
				TargetRot.z = RoundingAngle(Mathf.DeltaAngle(360, OtherObj.transform.localEulerAngles.z) - StartRhlegRot.z);
			}
		}

		if(OtherObj != null)
		{
			if(!bChangeLR)
			{
			// Only Z of the other leg is needed, for the spread measure below.
			OtherRot.z = RoundingAngle(Mathf.DeltaAngle(360, OtherObj.transform.localEulerAngles.z) - StartRhlegRot.z);
			}
			else
			{
				OtherRot.z = RoundingAngle(Mathf.DeltaAngle(360, TargetObj.transform.localEulerAngles.z) - StartLhlegRot.z);
			}
		}
		
		//Yの計算 点P,Qのそれぞれで入力を行う。.
		
		if(bChangeLR)
		{
			// Mirrored sides: with the defaults the right side caps at 4.5 when y is above 15, and
			// the left side caps at -4.5 when y is below -15. Otherwise Y is -y/2, so y -10 gives
			// 5.
			if(TargetRot.y > ROTATE_Y_00)
			{
				ApplyRot.y = ROTATE_Y_01;
			}
			else
			{
				ApplyRot.y = -TargetRot.y / ROTATE_Y_02; //点Pと点Qの間を線形に処理。.
			}
		}
		else
		{
			if(TargetRot.y < -ROTATE_Y_00)
			{
				ApplyRot.y = -ROTATE_Y_01;
			}
			else
			{
				ApplyRot.y = -TargetRot.y / ROTATE_Y_02; //点Pと点Qの間を線形に処理。.
			}
		}
		
		// Q measures leg spread. A Z difference of 40 gives Q = 2, which halves Y. Damping applies
		// only above ROTATE_Y_11, so it never amplifies.
		float Q = Mathf.Abs(RoundingAngle(TargetRot.z - OtherRot.z)) /  ROTATE_Y_10; //点Qの進行度合いを算出。.
        if(Q > ROTATE_Y_11)
        {
            ApplyRot.y = ApplyRot.y / Q; //進みすぎた場合は反映度合いを小さくする。.
        }

		ApplyRot.y = ApplyRot.y + StartTargetRot.y;
		
		//Zの計算 (直接骨の回転を押しつける).
		if(TargetRot.z > ROTATE_Z_00) //骨の回転が一定角度を超えた場合.
		{
			ApplyRot.z = ROTATE_Z_01;
		}
		else if(TargetRot.z < ROTATE_Z_02) //逆側.
		{
			ApplyRot.z = ROTATE_Z_03;
		}
		else
		{
			ApplyRot.z = -TargetRot.z / ROTATE_Z_04; //線形に求める.
		}
		ApplyRot.z = ApplyRot.z + StartTargetRot.z; //初期角度加算.

		//根爪に適用.
		this.transform.localRotation = Quaternion.Euler(
			ApplyRot.x,
			ApplyRot.y,
			ApplyRot.z);
	}

	/// <summary>
	/// Adds a new component to obj and copies only the tuning fields. The copy finds its own leg
	/// objects in its own Start.
	/// </summary>
	public void CopyComponent(GameObject obj)
	{
		HakamaHighExpression ccomponent =  obj.AddComponent<HakamaHighExpression>();
		
		ccomponent.bChangeLR = bChangeLR;
		ccomponent.StartTargetRot = StartTargetRot;
		ccomponent.StartLhlegRot = StartLhlegRot;
		ccomponent.StartRhlegRot = StartRhlegRot;
		ccomponent.ROTATE_Y_00 = ROTATE_Y_00;
		ccomponent.ROTATE_Y_01 = ROTATE_Y_01;
		ccomponent.ROTATE_Y_02 = ROTATE_Y_02;
		ccomponent.ROTATE_Y_10 = ROTATE_Y_10;
		ccomponent.ROTATE_Y_11 = ROTATE_Y_11;
		ccomponent.ROTATE_Z_00 = ROTATE_Z_00;
		ccomponent.ROTATE_Z_01 = ROTATE_Z_01;
		ccomponent.ROTATE_Z_02 = ROTATE_Z_02;
		ccomponent.ROTATE_Z_03 = ROTATE_Z_03;
		ccomponent.ROTATE_Z_04 = ROTATE_Z_04;
	}
}
