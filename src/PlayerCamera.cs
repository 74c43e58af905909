/*
 * Per-player camera for split-screen and zoomed views that mirrors the main ActionTopCamera. When
 * CamMode changes, LateUpdate moves rendering from the main camera to this one and starts an
 * iTween value tween. The tween's callbacks interpolate the viewport rect, GUI height, frame alpha
 * and field of view. Going back to NORMAL tweens the other way, and CompleteHandler returns
 * rendering to the main camera. SetBaseCamera has to supply the main camera before Start, which
 * copies its transform.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	public Camera	mBaseCamera;	// 使用中のカメラ
	ActionTopCamera		mCamera;
	
	GameObject	frameMesh;
	Vector3		lTop;
	Vector3		rDown;
	
	
	public int PlayerId;
	public enum MODE {
		NORMAL,
		SEPARATE,
		ZOOM,
	}
	
	public MODE CamMode;
	MODE CamModeOld;

	/// <summary>
	/// Viewport for ZOOM mode: a centred rect inset by 5% on each side.
	/// </summary>
	static private		Rect CenterView		 = new Rect(0.05f,0.05f,0.9f,0.9f);
	static private		float GUICenterHeight = 0.05f;
	/// <summary>
	/// ZOOM narrows the field of view to this fraction of the main camera's, e.g. 60 becomes 54.
	/// </summary>
	static private		float ZoomSize = 0.9f;
    
	Rect	View;	// カメラの描画領域
	float	GUIHeight;	// 下についてくるGUIの高さ
	public	float Height;	// カメラの高さ
	float	Alpha;
	public	float time = 0.5f;
	
	public Texture2D		Texture;

	void Awake()
	{
		mBaseCamera = GetComponent<Camera>();
		mBaseCamera.enabled = false;
	    
	}
	
	void Start()
	{
	    // PlayerId 0 to 3 picks a screen quadrant in viewport coordinates, which start at the
	    // bottom-left: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right. The bottom two get
	    // a GUI height of 0.5.
	    switch( PlayerId )
		{
		  case 0:
		  View = new Rect( 0.0f, 0.5f, 0.5f, 0.5f );
		  GUIHeight = 0.0f;
		  break;
		  
		  case 1:
		  View = new Rect( 0.5f, 0.5f, 0.5f, 0.5f );
		  GUIHeight = 0.0f;
		  break;
		  
		  case 2:
		  View = new Rect( 0.0f, 0.0f, 0.5f, 0.5f );
		  GUIHeight = 0.5f;
		  break;
		  
		  case 3:
		  View = new Rect( 0.5f, 0.0f, 0.5f, 0.5f );
		  GUIHeight = 0.5f;
		  break;
		}
		Texture = Utility.CreateTex( CharacterSystem.PlayerColor[ PlayerId ] );		
		transform.position = mCamera.transform.position;
		transform.rotation = mCamera.transform.rotation;
	}

	void LateUpdate()
	{
		if ( mCamera == null ) return;
		
		// CamModeOld starts as NORMAL, so a camera left in NORMAL does nothing until its mode
		// first changes.
		if ( CamModeOld != CamMode )
		{
			//4人プレイの初期化
			mCamera.ResetSubPlayerCamera();
			// This camera takes over even when returning to NORMAL, so the tween back is visible;
			// CompleteHandler then hands rendering back.
			mCamera.mBaseCamera.enabled = false;
			mBaseCamera.enabled = true;
			mBaseCamera.depth = 2;
			if(frameMesh != null) frameMesh.SetActive(true);
			switch( CamMode )
			{
			  case MODE.NORMAL:
				  // Leaving SEPARATE tweens back from the quadrant rect, and leaving ZOOM tweens
				  // back from the centre rect; both run value from 1 to 0.
				  if( CamModeOld == MODE.SEPARATE )
				  {
					  iTween.ValueTo( this.gameObject, iTween.Hash("from",1.0f,"to",0.0f,"time",time,"onupdate","UpdateHandler","oncomplete","CompleteHandler"));
				  }
				  else
				  {
					  iTween.ValueTo( this.gameObject, iTween.Hash("from",1.0f,"to",0.0f,"time",time,"onupdate","UpdateCenterHandler","oncomplete","CompleteHandler"));
				  }
				  break;
			  
			  case MODE.SEPARATE:
				  Height = 0.0f;
				  iTween.ValueTo( this.gameObject, iTween.Hash("from",0.0f,"to",1.0f,"time",time,"onupdate","UpdateHandler"));
				  break;
	
			  case MODE.ZOOM:
				  Height = 0.0f;
				  iTween.ValueTo( this.gameObject, iTween.Hash("from",0.0f,"to",1.0f,"time",time,"onupdate","UpdateCenterHandler"));
				  break;
			}
			CamModeOld = CamMode;
		}
		
		// SEPARATE does not copy the main camera's transform, so the split view keeps its last
		// pose.
		switch( CamMode )
		{
		  case MODE.NORMAL:
			  transform.position = mCamera.transform.position;
			  transform.rotation = mCamera.transform.rotation;
			  break;
			  
		  case MODE.ZOOM:
			  transform.position = mCamera.transform.position;
			  transform.rotation = mCamera.transform.rotation;
			  break;
			  
		  case MODE.SEPARATE:
			  break;
		}

		if ( frameMesh != null )
		{
			frameMesh.transform.position = transform.position;
			frameMesh.transform.rotation = transform.rotation;
			// The frame is scaled by the FOV ratio, e.g. 54 / 60 = 0.9 in ZOOM.
			float k = mBaseCamera.fieldOfView/mCamera.mBaseCamera.fieldOfView;
			frameMesh.transform.localScale = new Vector3(k,k,1.0f);
			Color C = CharacterSystem.PlayerColor[ PlayerId ];
			// Alpha follows the tween value, so the frame fades in toward SEPARATE or ZOOM and out
			// toward NORMAL.
			C.a = Alpha;	// 透明度
			AppDebug.SetMaterialColor( frameMesh, C );
		}
	}
	
	void OnValidate()
	{
	}
	
    void OnRenderObject()
    {
    }
    
    void OnGUI()
    {
		if ( mBaseCamera.enabled == false ) return;
    }
    
	// エディタ用
	public void SetBaseCamera( ActionTopCamera camera )
	{
		mCamera = camera;
	}
	
	void UpdateHandler(float value)
	{
		Alpha = value;
		
		// Value 0 gives the full screen (0,0,1,1) and value 1 gives View. For player 3 at 0.5, x =
		// 0.25, y = 0, width = 0.75 and height = 0.75.
		float x = Mathf.Lerp(0.0f, View.x, value );
		float y = Mathf.Lerp(0.0f, View.y, value );
		float w = Mathf.Lerp(1.0f, View.width, value );
		float h = Mathf.Lerp(1.0f, View.height, value );
		mBaseCamera.rect = new Rect(x,y,w,h);
		
		Height = Mathf.Lerp(0.0f, GUIHeight, value );

		// The field of view narrows from the main camera's to 10 degrees at value 1.
		mBaseCamera.fieldOfView = Mathf.Lerp( mCamera.mBaseCamera.fieldOfView, 10.0f, value );
	}
	
	void UpdateCenterHandler(float value)
	{
		Alpha = value;
		
		float x = Mathf.Lerp(0.0f, CenterView.x, value );
		float y = Mathf.Lerp(0.0f, CenterView.y, value );
		float w = Mathf.Lerp(1.0f, CenterView.width, value );
		float h = Mathf.Lerp(1.0f, CenterView.height, value );
		mBaseCamera.rect = new Rect(x,y,w,h);
		
		Height = Mathf.Lerp(0.0f, GUICenterHeight, value );

		float ZoomFov = ( ZoomSize * mCamera.mBaseCamera.fieldOfView );
		mBaseCamera.fieldOfView = Mathf.Lerp( mCamera.mBaseCamera.fieldOfView, ZoomFov, value );	
	}
	
	void CompleteHandler()
	{
		// This runs only when a tween back to NORMAL completes: the main camera renders again and
		// this one drops to depth 1.
		mCamera.mBaseCamera.enabled = true;
		mBaseCamera.enabled = false;
		mBaseCamera.depth = 1;
		if(frameMesh != null)  frameMesh.SetActive(false);
	}
	
	void GetViewportToWorldPoint(float depth, out Vector3 lTop, out Vector3 rDown)
	{
		// 各パラメータを計算する
		lTop = mBaseCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, depth));
		rDown = mBaseCamera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, depth));
	}
	
	Vector3[] CreateVertices( Vector3 min, Vector3 max )
	{
		// ちょっと大きくする
		float scale = 1.0f;
		
		float offs = 0.0002f;
		// Offsets grow with screen size, e.g. a 1920-pixel width gives offs_x = 0.384.
		float offs_x = Screen.width * offs;
		float offs_y = Screen.height * offs;
		
		// 正面
		return	new Vector3[]
		{
			// 正面max
			new Vector3( min.x-scale, max.y+scale, max.z), new Vector3( max.x+scale, max.y-offs_y, min.z), new Vector3( min.x-scale, max.y-offs_y, min.z),
			new Vector3( max.x+scale, max.y+scale, max.z), new Vector3( min.x-scale, min.y+offs_y, max.z), new Vector3( max.x+scale, min.y-scale, min.z),
			// 正面min
			new Vector3( min.x-scale, min.y-scale, min.z), new Vector3( max.x+scale, min.y+offs_y, max.z), new Vector3( min.x-scale, max.y-offs_y, max.z),	
			new Vector3( min.x+offs_x, min.y+offs_y, min.z), new Vector3( min.x-scale, min.y+offs_y, min.z), new Vector3( min.x+offs_x, max.y-offs_y, max.z),
			new Vector3( max.x-offs_x, max.y-offs_y, max.z), new Vector3( max.x+scale, min.y+offs_y, min.z), new Vector3( max.x-offs_x, min.y+offs_y, min.z),	
			new Vector3( max.x+scale, max.y-offs_y, max.z),
		};
		
	}
		
}
