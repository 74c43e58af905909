/*
 * Editing camera that waits until the action system has finished load setup and holds at least one
 * character. It then caches the system's game and UI cameras and the first character. Toggling
 * this camera's enabled flag swaps the system's UI game camera to it and back, but only while Mode
 * is Bottom. Other modes leave the UI camera untouched.
 */
using UnityEngine;

public class EditCamera : MonoBehaviour {
	public enum eMode
	{
		Normal,
		LeftTop,
		RightTop,
		Bottom,
		Top,
		Left,
		Right,
	}
	private const float CAM_DISTMAX = 60.0f;

	
	public Camera	mBaseCamera;	// 使用中のカメラ
	
	bool	mEnableOld;
	ActionTopCamera			mCamera;
	Camera					mUIGameCamera;
	
	CharacterCore			mChr;
	
	public Vector3	cameraPos;
	public Vector3	cameraOffset;
	public ActionTopCamera.BaseParameter param;
	
	public eMode	Mode;
	private eMode	ModeOld;
	
	private bool isSetup;
	private float DistOld;
	
	void Awake()
	{
		mBaseCamera = GetComponent<Camera>();
		mBaseCamera.enabled = false;
		// Depth 1 draws it over cameras with lower depth once it is enabled.
		mBaseCamera.depth = 1;
		
	}
	
	void Start ()
	{
		// Start runs after Awake, so mBaseCamera is already fetched when param's base FOV is
		// applied.
		mBaseCamera.fieldOfView = param.FOV_BASE;
		DistOld = param.Dist;
		isSetup = true;
	}
	
	void Update()
	{
		if ( App.LocalSystem<ActionSystem>.isInstance() == false) return;
		if ( false == App.LocalSystem<ActionSystem>.Instance.bLoadSetup ) return;
		if ( App.LocalSystem<ActionSystem>.Instance.GetChrCoreList() == null ) return;
		if ( 0 >= App.LocalSystem<ActionSystem>.Instance.GetChrCoreList().Count ) return;
		
		if ( mCamera == null )
		{
			mCamera = App.LocalSystem<ActionSystem>.Instance.GameCamera;
			mUIGameCamera = App.LocalSystem<ActionSystem>.Instance.UIGameCamera;
		}
		
		if ( mChr == null )
		{
			mChr = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[0];
		}
		
		if ( mEnableOld != mBaseCamera.enabled )
		{
			mEnableOld = mBaseCamera.enabled;
			
			// A flag change in other modes still updates mEnableOld, so it is not replayed after
			// switching to Bottom.
			if ( Mode == eMode.Bottom )
			{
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
}
