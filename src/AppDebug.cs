/*
 * Provides debug helpers for a Unity scene: an on-screen FPS label, a scene loader that reports
 * its progress, message forwarding, and static routines that draw wireframe shapes or build
 * coloured meshes. Every wireframe routine reduces its shape to pairs of line endpoints and hands
 * them to DrawLine or DrawTriangle. Those two check isOnRenderRenderObject, which reads the static
 * sEnableSceneView flag, to choose between Debug.DrawLine and immediate-mode GL drawing. The mesh
 * builders parent each new object under the Primitive container, so an AppDebug instance must have
 * run Awake before any of them is called. The scene-view flag lives in a static so that it
 * outlives a single instance, and Awake and Update copy it to and from the inspector field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using App;
using Debug = App.Debug;

public class AppDebug : App.LocalSystem<AppDebug>
{
	/// <summary>
	/// Method name that Send passes to BroadcastMessage and SendMessage; when it is null or empty,
	/// Send does nothing.
	/// </summary>
	public string		functionName	= string.Empty;
	public GUISkin		fpsskin;
	/// <summary>
	/// Extra receivers that Send messages one by one after broadcasting to this object's own
	/// hierarchy.
	/// </summary>
	public List<GameObject>	targets;
	/// <summary>
	/// Inspector copy of sEnableSceneView; Update writes any change back into the static flag.
	/// </summary>
	public bool		EnableSceneView = false;

	public bool		bInputDelay =	true;
	/// <summary>
	/// When false, OnGUI returns at once, so neither the FPS label nor the load progress is drawn.
	/// </summary>
	public bool		isDebug =	true;

	/// <summary>
	/// Container created in Awake; every mesh object from the Create methods is parented under it.
	/// </summary>
	public GameObject	Primitive;

	/// <summary>
	/// Enumerator from LoadASync, stored when LoadLevel starts the coroutine.
	/// </summary>
	private IEnumerator	LoadCoroutine;
	/// <summary>
	/// Non-null only while LoadASync runs; OnGUI shows the progress label only while it is set.
	/// </summary>
	private AsyncOperation	Async;

	/// <summary>
	/// Static scene-view switch read by isOnRenderRenderObject; it persists after this instance is
	/// gone.
	/// </summary>
	public static bool sEnableSceneView = false;

	/// <summary>
	/// UVs in vertex order for one quad, matching the triangle layout {0,1,2},{0,3,1}: vertex 0 and
	/// vertex 1 are opposite corners at (0,0) and (1,1).
	/// </summary>
	static Vector2 [] uvBase = new Vector2[]{
		new Vector2( 0, 0 ),
		new Vector2( 1, 1 ),
		new Vector2( 0, 1 ),
		new Vector2( 1, 0 )
	};
	/// <summary>
	/// Six UVs for the frame triangle, where the outer triangle and the inner triangle each use the
	/// same three coordinates.
	/// </summary>
	static Vector2 [] uvTriFrame = new Vector2[]
	{
		new Vector2( 0, 0 ),
		new Vector2( 1, 1 ),
		new Vector2( 0, 1 ),
		new Vector2( 0, 0 ),
		new Vector2( 1, 1 ),
		new Vector2( 0, 1 )
	};
	
	/// <summary>
	/// Lazily loaded cache for CreateLineMaterial; every GL line call shares this one material.
	/// </summary>
	public static Material lineMaterial = null;
	public static Material meshMaterial = null;
	public static Material meshTexMaterial = null;

	protected override void
	Awake()
	{
		// Outside a debug build, or when the game is online, the component is disabled, so Update
		// and OnGUI stop running.
		if ( Debug.isDebugBuild == false ||
			GameInformation.isOnline() == true)
		{
			this.enabled = false;
			this.bInputDelay = false;
		}

		// The container is created even when the component has been disabled, so the mesh builders
		// still have a parent.
		Primitive	= new GameObject("Primitive");
		Primitive.transform.parent	= this.transform;

		// Takes its starting value from the static flag so that a new instance keeps the previous
		// scene-view setting.
		EnableSceneView	= sEnableSceneView;
	}

	private void
	Update()
	{
		if ( Debug.isDebugBuild == true ) 
		{
		        UpdateTouchScreenKeyboard();
		}

		// One-way sync: an edit in the inspector becomes the global flag the drawing routines
		// read.
		if ( sEnableSceneView != EnableSceneView ) 
		{
			sEnableSceneView = EnableSceneView;
		}


	}

	private void
	OnGUI()
	{
		if ( isDebug == false ){ return ;}

		if ( Debug.isDebugBuild == true && AppSystem.isInstance() == true )
		{
		        GUI.skin	= this.fpsskin;
		        GUILayout.Label( AppSystem.Instance.strFPS + " " );
		}

		// The progress label shares the license test used by LoadLevel, since only that branch
		// loads asynchronously and sets Async.
		if ( Application.HasProLicense() == false )
		{
		      return;
		}

		if (Async != null)
			GUI.Label(new Rect(Screen.width * 0.25f, Screen.height / 2, Screen.width, 21), "Load Scene Progress : " + Async.progress * 100.0f + "%");
	}

	private void
	OnDebugButtonClick()
	{
		if ( Application.platform != RuntimePlatform.WindowsEditor && Application.platform == RuntimePlatform.WindowsPlayer )
		{
		}
	}

	private void
	UpdateTouchScreenKeyboard()
	{
		if ( Application.platform != RuntimePlatform.WindowsEditor && Application.platform == RuntimePlatform.WindowsPlayer )
		{
		}
	}

	private void
	Send( string message )
	{
		// Sends only while the component is enabled and active in the hierarchy, and only when a
		// method name is set.
		if ( base.enabled == false || base.gameObject.activeInHierarchy == false || string.IsNullOrEmpty( functionName ) == true ){ return; }

		// DontRequireReceiver makes objects without a matching method get skipped instead of
		// causing an error.
		base.gameObject.	BroadcastMessage( functionName, message, SendMessageOptions.DontRequireReceiver );

		for (int i = 0; i < targets.Count; ++i )
		targets[i]. SendMessage(functionName, message, SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// Draws three circles of the sphere, in the XZ, XY and YZ planes, each split into div segments
	/// given as endpoint pairs.
	/// </summary>
	public static void
	DrawSphere( Vector3 center , float radius, Color c, int div = 8 )
	{
		// Arc per segment in radians; with div = 8 this is 45 degrees.
		float	angle	= 360.0f / div * Mathf.Deg2Rad;
		List<Vector3>	lstPos	= new List<Vector3>();

		float	st;
		float	r	= 0.0f;

		// Runs div + 1 times, so with div = 8 it makes 18 points, or 9 segments, and the last
		// segment draws over the first.
		for ( int i = 0; i < div+1; ++i )
		{
			st		= r;
			lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * radius + center );

			st		= r+angle;
			lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * radius + center );

			r	+= angle;
		}

		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
		r	= 0.0f;
		for ( int i = 0; i < div+1; ++i )
		{
			st		= r;
			lstPos.Add( new Vector3( Mathf.Sin( st ), Mathf.Cos( st ), 0.0f ) * radius + center );

			st		= r+angle;
			lstPos.Add( new Vector3( Mathf.Sin( st ), Mathf.Cos( st ), 0.0f ) * radius + center );

			r	+= angle;
		}

		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
		r	= 0.0f;
		for ( int i = 0; i < div+1; ++i )
		{
			st		= r;
			lstPos.Add( new Vector3( 0.0f, Mathf.Cos( st ), Mathf.Sin( st ) ) * radius + center );

			st		= r+angle;
			lstPos.Add( new Vector3( 0.0f, Mathf.Cos( st ), Mathf.Sin( st ) ) * radius + center );

			r	+= angle;
		}
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// Same ring as the first loop of DrawSphere: a single circle in the XZ plane at the height of
	/// center.
	/// </summary>
	public static void
	DrawCircleXZ( Vector3 center , float radius, Color c, int div = 8 )
	{
		float	angle	= 360.0f / div * Mathf.Deg2Rad;
		List<Vector3>	lstPos	= new List<Vector3>();

		float	st;
		float	r	= 0.0f;
		
		for ( int i = 0; i < div+1; ++i )
		{
			st		= r;
			lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * radius + center );

			st		= r+angle;
			lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * radius + center );

			r	+= angle;
		}

		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// Draws a fan outline around dir, in degrees measured from +Z toward +X: arc points on each
	/// side of dir, each closed by a line back to center.
	/// </summary>
	public static void
	DrawFanXZ( Vector3 center , float dir, float area, float range, Color c )
	{
		List<Vector3>	lstPos	= new List<Vector3>();
		float	step	= 5.0f;
		float	st;
		for ( float angle = 0.0f; angle < area ; angle += step )
		{
			st	= (dir+angle) * Mathf.Deg2Rad;
			Vector3	v	= new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center;

			lstPos.Add( v );
			if ( angle > 0.0f )
			{
				lstPos.Add( v );
			}

			angle	+= step;
		}
		
		// Final edge point at dir + area; the repeated point plus center make a segment from the
		// rim back to the apex.
		st	= (dir+area) * Mathf.Deg2Rad;
		lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center );
		lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center );
		lstPos.Add( center );

		// Mirror of the first arc, going the other way from dir down to dir - area.
		for ( float angle = 0.0f; angle < area ; angle += step )
		{
			st	= (dir-angle) * Mathf.Deg2Rad;
			Vector3 v = new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center;
			lstPos.Add( v );
			
			
			if ( angle > 0.0f )
			{
				lstPos.Add( v );
			}

			angle	+= step;
		}
		st	= (dir-area) * Mathf.Deg2Rad;
		lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center );
		lstPos.Add( new Vector3( Mathf.Sin( st ), 0.0f, Mathf.Cos( st ) ) * range + center );
		lstPos.Add( center );

		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// Column 3 of the matrix is the translation, and columns 0 to 2 are the axis vectors, drawn
	/// red, green and blue and scaled by len.
	/// </summary>
	public static void
	DrawPivot( Matrix4x4 mat, float len )
	{
		Vector3		pos		= (Vector3)mat.GetColumn(3);

		for ( int i = 0; i < 3; ++i )
		{
			Vector3		v	= (Vector3)mat.GetColumn(i);

			switch ( i )
			{
			case 0: DrawLine( pos, pos+(v*len), Color.red ); break;
			case 1: DrawLine( pos, pos+(v*len), Color.green ); break;
			case 2: DrawLine( pos, pos+(v*len), Color.blue ); break;
			}
		}
	}

	/// <summary>
	/// Corners p0 to p3 form the min.z face and p4 to p7 the max.z face; the 12 segments are those
	/// two loops and four edges joining them.
	/// </summary>
	public static void
	DrawBox( Vector3 min, Vector3 max, Color c )
	{
		Vector3		p0	=  new Vector3( min.x, min.y, min.z );
		Vector3		p1	=  new Vector3( max.x, min.y, min.z );
		Vector3		p2	=  new Vector3( max.x, max.y, min.z );
		Vector3		p3	=  new Vector3( min.x, max.y, min.z );

		Vector3		p4	=  new Vector3( min.x, min.y, max.z );
		Vector3		p5	=  new Vector3( max.x, min.y, max.z );
		Vector3		p6	=  new Vector3( max.x, max.y, max.z );
		Vector3		p7	=  new Vector3( min.x, max.y, max.z );
		
		List<Vector3> lstPos = new List<Vector3>();
		lstPos.Add( p0 ); lstPos.Add( p1 );
		lstPos.Add( p1 ); lstPos.Add( p2 );
		lstPos.Add( p2 ); lstPos.Add( p3 );
		lstPos.Add( p3 ); lstPos.Add( p0 );
		
		lstPos.Add( p4 ); lstPos.Add( p5 );
		lstPos.Add( p5 ); lstPos.Add( p6 );
		lstPos.Add( p6 ); lstPos.Add( p7 );
		lstPos.Add( p7 ); lstPos.Add( p4 );
		
		lstPos.Add( p0 ); lstPos.Add( p4 );
		lstPos.Add( p1 ); lstPos.Add( p5 );
		lstPos.Add( p2 ); lstPos.Add( p6 );
		lstPos.Add( p3 ); lstPos.Add( p7 );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// Draws one four-edge loop through two corners taken from min and two from max.
	/// </summary>
	public static void
	DrawBoxXY( Vector3 min, Vector3 max, Color c )
	{
		Vector3		p0	=  new Vector3( min.x, min.y, min.z );
		Vector3		p1	=  new Vector3( max.x, min.y, max.z );
		Vector3		p2	=  new Vector3( max.x, max.y, max.z );
		Vector3		p3	=  new Vector3( min.x, max.y, min.z );

		List<Vector3> lstPos = new List<Vector3>();
		lstPos.Add( p0 ); lstPos.Add( p1 );
		lstPos.Add( p1 ); lstPos.Add( p2 );
		lstPos.Add( p2 ); lstPos.Add( p3 );
		lstPos.Add( p3 ); lstPos.Add( p0 );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}


	/// <summary>
	/// Draws one four-edge loop; the corners differ from DrawBoxXY in which components come from
	/// min or max.
	/// </summary>
	public static void
	DrawBoxXZ( Vector3 min, Vector3 max, Color c )
	{
		Vector3		p0	=  new Vector3( min.x, min.y, min.z );
		Vector3		p1	=  new Vector3( max.x, min.y, min.z );
		Vector3		p2	=  new Vector3( max.x, max.y, max.z );
		Vector3		p3	=  new Vector3( min.x, max.y, max.z );

		List<Vector3> lstPos = new List<Vector3>();
		lstPos.Add( p0 ); lstPos.Add( p1 );
		lstPos.Add( p1 ); lstPos.Add( p2 );
		lstPos.Add( p2 ); lstPos.Add( p3 );
		lstPos.Add( p3 ); lstPos.Add( p0 );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// Draws a thin triangle from two base points beside st to the tip at en, in the XY plane. The
	/// half-width is 1% of the length, but at least 0.1.
	/// </summary>
	public static void
	DrawArrowXY( Vector3 st, Vector3 en, Color c  )
	{
		float	a	= Vector3.Magnitude( en-st );
		a	*= 0.01f;
		if ( a < 0.1f ){ a = 0.1f; }

		Vector3	v	= en-st;
		v.z	= 0.0f;

		Vector3	up	= Vector3.up;
		// Vector3.Angle is unsigned, so the sign is flipped when x > 0. Cos and sin of that angle
		// then give a vector at right angles to the direction.
		float	aa	= Vector3.Angle( v, up );
		if ( v.x > 0.0f )
		{
			aa	*= -1;
		}

		float	rr	= aa * Mathf.Deg2Rad;

		// Example: st = (0,0,0), en = (0,10,0) gives a = 0.1 and aa = 0, so v = (0.1,0,0) and up =
		// (-0.1,0,0); the triangle is (0,10,0), (0.1,0,0), (-0.1,0,0).
		v.x	= Mathf.Cos( rr ) * a;
		v.y	= Mathf.Sin( rr ) * a;

		up	= v * -1;

		v	+= st;
		up	+= st;

		var	lstPos	= new List<Vector3>();
		lstPos.Add( en ); lstPos.Add( v );
		lstPos.Add( v );	lstPos.Add( up );
		lstPos.Add( up ); lstPos.Add( en );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}
	
	/// <summary>
	/// XZ version of DrawArrowXY, measuring the angle from +Z; the base is 1% of the length with a
	/// 0.1 minimum.
	/// </summary>
	public static void
	DrawArrowXZ( Vector3 st, Vector3 en, Color c )
	{
		float	a	= Vector3.Magnitude( en-st );
		a	*= 0.01f;
		if ( a < 0.1f ){ a = 0.1f; }

		Vector3	v	= en-st;
		v.y	= 0.0f;

		Vector3	up	= Vector3.forward;
		float	aa	= Vector3.Angle( v, up );

		if ( v.x > 0.0f )
		{
			aa	*= -1;
		}

		float	rr	= aa * Mathf.Deg2Rad;

		// A target straight along +Z gives v = (a,0,0); one along +X gives aa = -90 and v =
		// (0,0,-a), which is also at right angles to the direction.
		v.x	= Mathf.Cos( rr ) * a;
		v.z	= Mathf.Sin( rr ) * a;

		up	= v * -1;

		v	+= st;
		up	+= st;

		var	lstPos	= new List<Vector3>();
		lstPos.Add( en ); lstPos.Add( v );
		lstPos.Add( v );	lstPos.Add( up );
		lstPos.Add( up ); lstPos.Add( en );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	/// <summary>
	/// tri is a flat index list read three at a time, so its length should be a multiple of 3.
	/// </summary>
	public static void
	DrawTriangles( int[] tri, Vector3[] pos, Color c )
	{
		for ( int i = 0; i < tri.Length; i+=3 )
		{
			DrawTriangle( pos[tri[i]], pos[tri[i+1]], pos[tri[i+2]], c );
		}
	}

	/// <summary>
	/// The edges follow the triangles {0,1,2} and {0,3,1}, so p0 and p1 are opposite corners and
	/// the p0 to p1 diagonal is drawn too.
	/// </summary>
	public static void
	DrawQuad( Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Color c )
	{
		var	lstPos	= new List<Vector3>();
		lstPos.Add( p0 ); lstPos.Add( p1 );
		lstPos.Add( p1 ); lstPos.Add( p2 );
		lstPos.Add( p2 ); lstPos.Add( p0 );
		lstPos.Add( p1 ); lstPos.Add( p3 );
		lstPos.Add( p3 ); lstPos.Add( p0 );
		
		DrawLine( lstPos.ToArray(), c );
		lstPos.Clear();
	}

	public static void
	DrawQuad( Vector3[] pos, Color c )
	{
		DrawQuad( pos[0], pos[1], pos[2], pos[3], c );
	}

	/// <summary>
	/// Reads the index layout from CreateQuads: in each group of six, indices 0, 1 and 2 plus index
	/// 4 give the four distinct corners.
	/// </summary>
	public static void
	DrawQuads( int[] tri, Vector3[] pos, Color c )
	{
		for ( int i = 0; i < tri.Length; i+=6 )
		{
			DrawQuad( pos[tri[i]], pos[tri[i+1]], pos[tri[i+2]], pos[tri[i+4]], c );
		}
	}

	/// <summary>
	/// Outside OnRenderObject, when the scene-view flag is set, this falls back to Debug.DrawLine.
	/// Otherwise it issues GL line calls, which must happen during rendering to be seen.
	/// </summary>
	public static void
	DrawLine( Vector3 p0, Vector3 p1, Color c )
	{
		if( isOnRenderRenderObject() == false ) 
		{
			Debug.DrawLine(p0, p1, c);
			return ;
		}

		Material	lineMaterial	= CreateLineMaterial();
		lineMaterial.SetPass( 0 );

		GL.Begin( GL.LINES );
		GL.Color( c );

		GL.Vertex3( p0.x, p0.y, p0.z );
		GL.Vertex3( p1.x, p1.y, p1.z );

		GL.End();
	}

	/// <summary>
	/// pos holds endpoint pairs, so its length should be even; each pair becomes one separate
	/// segment.
	/// </summary>
	public static void
	DrawLine( Vector3[] pos, Color c )
	{
		if( isOnRenderRenderObject() == false ) 
		{
			// Debug.DrawLine lines show in the Scene view, and in the Game view only when gizmos
			// are on.
			for ( int i = 0; i < pos.Length; i+=2 )
			{
				Debug.DrawLine(pos[i + 0], pos[i + 1], c);
			}
			return ;
		}

		// SetPass must come before GL.Begin so that the line material's shader is active for the
		// vertices that follow.
		Material	lineMaterial	= CreateLineMaterial();
		lineMaterial.SetPass( 0 );
		GL.Begin(GL.LINES);
		GL.Color(c);

		for ( int i = 0; i < pos.Length; i+=2 )
		{
			GL.Vertex3( pos[i+0].x, pos[i+0].y, pos[i+0].z );
			GL.Vertex3( pos[i+1].x, pos[i+1].y, pos[i+1].z );
		}

		GL.End();
	}

	public static void
	DrawTriangle( Vector3 p0, Vector3 p1, Vector3 p2, Color c )
	{
		if(  isOnRenderRenderObject() == false )
		{
			Debug.DrawLine(p0, p1, c);
			Debug.DrawLine(p1, p2, c);
			Debug.DrawLine(p2, p0, c);
			return ;
		}

		Material	lineMaterial	= CreateLineMaterial();
		lineMaterial.SetPass( 0 );

		GL.Begin(GL.LINES);
		GL.Color(c);

		GL.Vertex3( p0.x, p0.y, p0.z );
		GL.Vertex3( p1.x, p1.y, p1.z );

		GL.Vertex3( p1.x, p1.y, p1.z );
		GL.Vertex3( p2.x, p2.y, p2.z );

		GL.Vertex3( p2.x, p2.y, p2.z );
		GL.Vertex3( p0.x, p0.y, p0.z );

		GL.End();
	}

	/// <summary>
	/// pos holds consecutive triples, each drawn as three closed edges; the length should be a
	/// multiple of 3.
	/// </summary>
	public static void
	DrawTriangle( Vector3[] pos, Color c )
	{
		if( isOnRenderRenderObject() == false ) 
		{
			for ( int i = 0; i < pos.Length; i+=3 )
			{
				Debug.DrawLine(pos[i + 0], pos[i + 1], c);
				Debug.DrawLine(pos[i + 1], pos[i + 2], c);
				Debug.DrawLine(pos[i + 2], pos[i + 0], c);
			}
			return ;
		}

		Material	lineMaterial	= CreateLineMaterial();
		lineMaterial.SetPass( 0 );
		GL.Begin(GL.LINES);
		GL.Color(c);

		for ( int i = 0; i < pos.Length; i+=3 )
		{
			GL.Vertex3( pos[i+0].x, pos[i+0].y, pos[i+0].z );
			GL.Vertex3( pos[i+1].x, pos[i+1].y, pos[i+1].z );

			GL.Vertex3( pos[i+1].x, pos[i+1].y, pos[i+1].z );
			GL.Vertex3( pos[i+2].x, pos[i+2].y, pos[i+2].z );

			GL.Vertex3( pos[i+2].x, pos[i+2].y, pos[i+2].z );
			GL.Vertex3( pos[i+0].x, pos[i+0].y, pos[i+0].z );
		}

		GL.End();
	}

	/// <summary>
	/// Loads the line material once and then returns the cached instance to every caller.
	/// </summary>
	private static Material	CreateLineMaterial()
	{
		if( lineMaterial == null )
		{
			lineMaterial	= AppSystem.loadResource( "Debug/Materials/LinesColoredBlended" ) as Material;
           	}
		return lineMaterial;
	}
	/// <summary>
	/// Returns a new copy of the cached material each time, so that colouring one object leaves the
	/// others unchanged.
	/// </summary>
	private static Material	CreateMeshMaterial()
	{
		if( meshMaterial == null )
		{
			meshMaterial	= AppSystem.loadResource( "Debug/Materials/SimpleSolidAlpha" ) as Material;
		}
		Material clone	= new Material( meshMaterial );
		return clone;
	}
	/// <summary>
	/// Keeps its own cache, loaded from the same resource path as CreateMeshMaterial; each copy
	/// gets the texture passed in.
	/// </summary>
	private static Material	CreateTexMeshMaterial( Texture tex )
	{
		if( meshTexMaterial == null )
		{
			meshTexMaterial	= AppSystem.loadResource( "Debug/Materials/SimpleSolidAlpha" ) as Material;
		}
		Material clone	= new Material( meshTexMaterial );
		clone.mainTexture	= tex;

		return clone;
	}

	/// <summary>
	/// Builds a one-triangle mesh from vertices 0, 1 and 2. The object is parented under Primitive,
	/// so AppDebug.Instance must exist.
	/// </summary>
	public static GameObject	CreateTriangle( Vector3[] vertices, Color c )
	{
		Mesh		mesh	= new Mesh();
		mesh.vertices	= vertices;
		mesh.uv	= uvBase;
		int[]		tri	= new int[]{0,1,2};
		mesh.subMeshCount	= 1;
		mesh.SetTriangles(tri, 0);
		mesh.name	= "triangle";
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();

		GameObject		obj	= new GameObject("Triangle");
		obj.transform.parent	= App.LocalSystem<AppDebug>.Instance.Primitive.transform;

		MeshRenderer	mr		= obj.AddComponent<MeshRenderer>();
		mr.material	= CreateMeshMaterial();		
		mr.material.color	= c;

		MeshFilter		filter	= obj.AddComponent<MeshFilter>();
		filter.mesh	= mesh;

 		return obj;
	}

	public static GameObject	CreateTriangle( Vector3 p0, Vector3 p1, Vector3 p2, Color c )
	{
		Vector3[] vertices	= new Vector3[3];
		vertices[0]	= p0;
		vertices[1]	= p1;
		vertices[2]	= p2;

		return CreateTriangle( vertices, c );
	}

	/// <summary>
	/// Returns the three corners, then three inner points, each moved toward the centroid by its
	/// factor. Example: corners (0,0,0), (3,0,0), (0,3,0) have centroid (1,1,0), so f0 = 0.5 gives
	/// (0.5,0.5,0).
	/// </summary>
	public static Vector3[]	CreateVerticesTriangleFrame( Vector3 p0, Vector3 p1, Vector3 p2, float f0, float f1, float f2 )
	{
		Vector3	center	= p0+p1+p2;
	        center /= 3.0f ;

		Vector3[]		vertices	= new Vector3[6];

		vertices[0]	= p0;
		vertices[1]	= p1;
		vertices[2]	= p2;

		vertices[3]	= Vector3.Lerp( p0, center, f0 );
		vertices[4]	= Vector3.Lerp( p1, center, f1 );
		vertices[5]	= Vector3.Lerp( p2, center, f2 );

		return vertices;
	}

	public static	Vector3[]	CreateVerticesTriangleFrame( Vector3[] p, float[] f )
	{
		return CreateVerticesTriangleFrame( p[0], p[1], p[2], f[0], f[1], f[2] );
	}

	/// <summary>
	/// Submesh 0 is the outer triangle and submesh 1 the inner one; material 0 gets fc and material
	/// 1 gets c.
	/// </summary>
	public static GameObject	CreateTriangleFrame( Vector3[] vertices, Color c, Color fc )
	{
		Mesh		mesh	= new Mesh();
		mesh.vertices	= vertices;
		mesh.uv		= uvTriFrame;
		int[]		tri	= new int[]{0,1,2};
		int[]		frame	= new int[]{3,4,5};
		mesh.subMeshCount	= 2;
		mesh.SetTriangles(tri, 0);
		mesh.SetTriangles(frame, 1);
		mesh.name	= "frameTriangle";
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();

		GameObject		obj	= new GameObject("FrameTriangle");
		obj.transform.parent	= App.LocalSystem<AppDebug>.Instance.Primitive.transform;

		MeshRenderer	mr		= obj.AddComponent<MeshRenderer>();
		// Two separate copies are created so that each submesh can take its own colour.
		mr.materials		= new Material[2]{ CreateMeshMaterial(), CreateMeshMaterial() };
		mr.materials[0].color	= fc;
		mr.materials[1].color	= c;

		MeshFilter		filter	= obj.AddComponent<MeshFilter>();
		filter.mesh	= mesh;

 		return obj;
	}

	static public GameObject	CreateTriangleFrame( Vector3 p0, Vector3 p1, Vector3 p2, Color c, float f0, float f1, float f2, Color fc )
	{
		Vector3[]	vertices	= CreateVerticesTriangleFrame( p0, p1, p2, f0, f1, f2 );
		return CreateTriangleFrame( vertices, c, fc );
	}

	static public GameObject	CreateTriangleFrame( Vector3[] p, Color c, float[] f, Color fc )
	{
		Vector3[]	vertices	= CreateVerticesTriangleFrame( p[0], p[1], p[2], f[0], f[1], f[2] );
		return CreateTriangleFrame( vertices, c, fc );
	}

	/// <summary>
	/// Expects four vertices in the uvBase order: indices {0,1,2} and {0,3,1} split the quad along
	/// the diagonal from vertex 0 to vertex 1.
	/// </summary>
	public static GameObject	CreateQuad( Vector3[] vertices, Color c, Texture tex = null )
	{
		Mesh		mesh	= new Mesh();
		mesh.vertices	= vertices;
		mesh.uv	= uvBase;
		int[]		tri	= new int[]{0,1,2,0,3,1};
		mesh.subMeshCount	= 1;
		mesh.SetTriangles(tri, 0);
		mesh.name	= "quad";
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();

		GameObject		obj	= new GameObject("Quad");
		obj.transform.parent	= App.LocalSystem<AppDebug>.Instance.Primitive.transform;

		MeshRenderer	mr		= obj.AddComponent<MeshRenderer>();
		// A texture selects the textured copy; otherwise a plain copy is used, and in both cases
		// the colour is applied afterwards.
		if ( tex != null )
		{
			mr.material	= CreateTexMeshMaterial( tex );
		}
		else
		{
			mr.material	= CreateMeshMaterial();		
		}
		mr.material.color	= c;

		MeshFilter		filter	= obj.AddComponent<MeshFilter>();
		filter.mesh	= mesh;


 		return obj;
	}

	public static GameObject	CreateQuad( Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Color c, Texture2D tex = null )
	{
		Vector3[]	vertices	= new Vector3[4];
		vertices[0]	= p0;
		vertices[1]	= p1;
		vertices[2]	= p2;
		vertices[3]	= p3;

		return CreateQuad( vertices, c, tex );
	}

	/// <summary>
	/// Treats every four vertices as one quad, with the same layout as CreateQuad and its own set
	/// of triangles.
	/// </summary>
	public static GameObject	CreateQuads( Vector3[] vertices, Color c, Texture tex = null )
	{
		Mesh		mesh	= new Mesh();
		mesh.vertices	= vertices;
		Vector2[]	_uv	= new Vector2[vertices.Length];
		for ( int i = 0; i < vertices.Length; ++i )
		{
			// i & 3 repeats the four uvBase entries, so vertex 5 takes uvBase[1].
			int idx	= i & 3;
			_uv[i]	= uvBase[idx];
		}
		mesh.uv	= _uv;

		List<int>	tris	= new List<int>();

		// Integer division drops leftover vertices: 10 vertices make 2 quads, and vertices 8 and 9
		// get UVs but no triangles.
		for ( int i = 0; i < (vertices.Length)/4; ++i )
		{
			int		idx		= i*4;
			tris.Add( idx + 0 );
			tris.Add( idx + 1 );
			tris.Add( idx + 2 );
			
			tris.Add( idx + 0 );
			tris.Add( idx + 3 );
			tris.Add( idx + 1 );
		}

		mesh.subMeshCount	= 1;
		mesh.SetTriangles(tris.ToArray(), 0);
		mesh.name	= "quads";
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();


		GameObject		obj	= new GameObject("Quads");
		obj.transform.parent	= App.LocalSystem<AppDebug>.Instance.Primitive.transform;

		MeshRenderer	mr		= obj.AddComponent<MeshRenderer>();
		if ( tex != null )
		{
			mr.material	= CreateTexMeshMaterial( tex );
		}
		else
		{
			mr.material	= CreateMeshMaterial();		
		}
		mr.material.color	= c;

		MeshFilter		filter	= obj.AddComponent<MeshFilter>();
		filter.mesh	= mesh;
 		return obj;
	}

	/// <summary>
	/// Reading MeshFilter.mesh gives this object its own mesh instance, so editing it leaves other
	/// objects unchanged.
	/// </summary>
	public static Mesh	GetMesh( GameObject obj )
	{
		MeshFilter	f	= obj.GetComponent<MeshFilter>();

		return f .mesh;
	}

	/// <summary>
	/// Covers only MeshRenderers on obj itself, not on its children, and sets the colour of each
	/// renderer's first material.
	/// </summary>
	public static void SetMaterialColor( GameObject obj, Color c )
	{
		MeshRenderer[] rls	= obj.GetComponents<MeshRenderer>();
		foreach ( MeshRenderer r in rls )
		{
			r.material.color	= c;
		}
	}

	/// <summary>
	/// Pairs the colours with the renderers by index, so clrs needs at least as many entries as
	/// there are renderers.
	/// </summary>
	public static void SetMaterialColor( GameObject obj, Color[] clrs )
	{
		MeshRenderer[] rls	= obj.GetComponents<MeshRenderer>();
		for ( int i = 0; i < rls.Length; ++i )
		{
			rls[i].material.color	= clrs[i];
		}
	}


	/// <summary>
	/// Returns true while the scene-view flag is off. When it is on, true means OnRenderObject
	/// appears in the current stack trace, which tells the draw methods they can use GL.
	/// </summary>
	public static bool	isOnRenderRenderObject()
	{
		if( sEnableSceneView == true )
		{
			string		stack = UnityEngine.StackTraceUtility.ExtractStackTrace();
			if ( stack.IndexOf("OnRenderObject") == -1 )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With a Pro license the load runs asynchronously and its progress appears in OnGUI; without
	/// one it loads synchronously.
	/// </summary>
	public void LoadLevel(string scene)
	{
		if (Application.HasProLicense())
		{
		        LoadCoroutine = LoadASync(scene);
		        StartCoroutine(LoadCoroutine);
		}
		else
			Application.LoadLevel(scene);
	}

	IEnumerator LoadASync(string scene)
	{
		Async = Application.LoadLevelAsync(scene);
		// While activation is held back, Unity's load progress stops at 0.9, which is the value
		// the loop below waits for.
		Async.allowSceneActivation = false;
		yield return null;
 
		WaitForSeconds wait = new WaitForSeconds(0.0f);
		while (Async.progress < 0.9f)
		{
		        yield return wait;
		}
 
		// The new scene is switched in only after loading has reached 0.9; then the loop waits for
		// isDone.
		Async.allowSceneActivation = true;
		while(!Async.isDone)
		{
		        yield return null;
		}

		// Clearing the operation hides the progress label in OnGUI.
		Async = null;
	}
}
