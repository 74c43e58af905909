/*
 * Lets a camera on this object take over the action system's UI game camera while it is enabled.
 * Update caches the system's game and UI cameras once the system exists. After that, each change
 * of this camera's enabled flag makes it the UI game camera, or restores the cached one.
 */
using UnityEngine;

public class DebugCamera : MonoBehaviour {
	public Camera	mBaseCamera;	// 使用中のカメラ
	
	bool	mEnableOld;
	
	ActionTopCamera			mCamera;
	Camera					mUIGameCamera;
	
	public Vector3	POS = new Vector3(0.0f,0.0f,0.0f);	// 位置
	public float	ANGLE = 90.0f;						// 視線
	public float	FSCALE = 80.0f;						// カメラ幅（16:9固定）
	
	Vector3	leftTop;
	Vector3	rightDown;
	
	Vector3	rightTop;
	Vector3	leftDown;
	
	Vector3[] box = new Vector3[8];
	
	public float ZOFFS;
	public bool Half;	// 半分
	private bool HalfOld;
	
	public float Direction
	{
		get {
			return mCamera.GetBaseDirection();
		}
	}
	
	void Awake()
	{
		mBaseCamera = GetComponent<Camera>();
		// Because the camera starts disabled, this matches mEnableOld's default false, so nothing
		// is swapped until the camera is first enabled.
		mBaseCamera.enabled = false;
		
		transform.rotation = Quaternion.Euler(ANGLE,0.0f,0.0f);
	}
	
	void Update()
	{
		if ( App.LocalSystem<ActionSystem>.isInstance() == false) return;
		
		if ( mCamera == null )
		{
			mCamera = App.LocalSystem<ActionSystem>.Instance.GameCamera;
			mUIGameCamera = App.LocalSystem<ActionSystem>.Instance.UIGameCamera;
		}
		
		// The swap runs only on a change of the enabled flag, not every frame, so it does not keep
		// overwriting whatever else sets UIGameCamera.
		if ( mEnableOld != mBaseCamera.enabled )
		{
			mEnableOld = mBaseCamera.enabled;
			
			if ( mBaseCamera.enabled )
			{
				App.LocalSystem<ActionSystem>.Instance.UIGameCamera = mBaseCamera;
			}
			else
			{
				App.LocalSystem<ActionSystem>.Instance.UIGameCamera = mUIGameCamera;
			}
		}
	}

}
