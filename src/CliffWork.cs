/*
 * Turns the scene's floor collision meshes into x-intervals sorted by their min x and puts a hook
 * anchor at both ends of each. SetCliffMinMax must run first, since it clears and rebuilds
 * mCliffMinMax and mAnchorPoint; the query methods only read those lists. The interval tests use x
 * alone, while getAnchorPoint measures distance in the z=0 plane.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class CliffWork
{
	public GameObject mStage = null;


	[System.Serializable]
	public class Anchor{
		public ChrDefine.eJoint Joint;
		public Vector3 Offset = new Vector3( 0, 1.4f, 0 );
		public float Radius = 1.0f;
		public ChrDefine.eJoint HookJoint = ChrDefine.eJoint.J_HANDL;
	}

	[System.Serializable]
	public class AnchorPoint{
		public AnchorPoint( Vector3 point , bool left){  Point = point; Hook = null; LeftHook = left; }
		public Vector3	Point = default(Vector3);
		public CharacterCore Hook = null;
		public bool		LeftHook = false;
	}

	public enum CLIFF : int{ NONE, MIN, AREA, MAX };
	public List<AnchorPoint> mAnchorPoint = new List<AnchorPoint>();
	public List<Vector2> mCliffMinMax = new List<Vector2>();
	
	// Stageからのオフセット
	public float mCliffHeight = -10;

	public void SetCliffMinMax(GameObject stage)
	{
		mStage = stage;

		mCliffMinMax.Clear();
		mAnchorPoint.Clear();
		if (mStage == null){ return; }

		// Searches every MeshCollider in the scene, not only those under stage; stage only has to
		// be non-null.
		MeshCollider[] mcList = GameObject.FindObjectsOfType<MeshCollider>();
		if (mcList.Length > 0)
		{
			for (int i = 0; i < mcList.Length; i++)
			{
				if (mcList[i].sharedMesh.name.ToLower().Contains("yuka_col"))
				{
					Mesh mesh = mcList[i].sharedMesh;
					Vector2 MinMax = new Vector2(float.MaxValue, float.MinValue);
					float maxZ = 0;
					// Keeps the x range of the vertices on the greatest local z, with maxZ
					// starting at 0, and a larger z resets the range. Only the transform's x
					// position is added, so rotation and scale are ignored.
					foreach (Vector3 pos in mesh.vertices)
					{
						if (maxZ < pos.z)
						{
							maxZ = pos.z;
							MinMax = new Vector2(float.MaxValue, float.MinValue);
						}
						if (Mathf.Abs(maxZ - pos.z) < 0.0001f)
						{
							if (MinMax.x > pos.x) MinMax.x = pos.x;
							if (MinMax.y < pos.x) MinMax.y = pos.x;
						}
					}
					MinMax.x += mcList[i].transform.position.x;
					MinMax.y += mcList[i].transform.position.x;

					mCliffMinMax.Add( MinMax );
				}
			}
		}
		//崖情報をX順に並べる
		mCliffMinMax.Sort((l,r)=>{return (int)(l.x - r.x);});
		//崖の両端にアンカーを置く
		{
			foreach(Vector2 cliff in mCliffMinMax)
			{
				Vector3 point = new Vector3( cliff.x , 0.0f , 0.0f );
				mAnchorPoint.Add( new AnchorPoint( point , true ) );
				point = new Vector3( cliff.y , 0.0f , 0.0f );
				mAnchorPoint.Add( new AnchorPoint( point , false) );
			}
		}
	}

	public bool isCliffLimitWidth(Vector3 pos, bool bWidth = true, bool bHeight = true)
	{
		for (int i = 0; i < mCliffMinMax.Count; i++)
		{
			Vector2 cliff = mCliffMinMax[i];
			if (pos.x >= cliff.x && pos.x <= cliff.y)
			{
				return true;
			}
		}
		return false;
	}

	public CLIFF GetCliffMinMax(Vector3 pos, out Vector2 result)
	{
		float tdis = 1.0f;
		result = Vector2.zero;

		if (mCliffMinMax.Count == 0)
		{
			return CLIFF.NONE;
		}
		if (mCliffMinMax.Count == 1)
		{
			result = mCliffMinMax[0];
			float dis1 = Mathf.Abs(mCliffMinMax[0].x - pos.x);
			float dis2 = Mathf.Abs(mCliffMinMax[0].y - pos.x);
			if (dis1 < dis2) return CLIFF.MIN;
			return CLIFF.MAX;
		}
		float dis = Mathf.Abs(mCliffMinMax[0].x - pos.x);
		// Being left of the first interval, or within 1 unit of its min, counts as MIN even when x
		// is inside that interval.
		if (pos.x < mCliffMinMax[0].x || dis < tdis)
		{
			result = mCliffMinMax[0];
			return CLIFF.MIN;
		}
		int end = mCliffMinMax.Count - 1;
		dis = Mathf.Abs(mCliffMinMax[end].y - pos.x);
		if (pos.x > mCliffMinMax[end].y || dis < tdis)
		{
			result = mCliffMinMax[end];
			return CLIFF.MAX;
		}
		// Finds the gap between neighbours: with intervals (0,10), (20,30), (40,50) and x=15 the
		// loop stops at i=1 with result (10,20); if no break occurs, the last gap is left in
		// result.
		Vector2 tpos = mCliffMinMax[0];
		for(int i = 1; i < mCliffMinMax.Count; i++)
		{
			result.x = tpos.y;
			result.y = mCliffMinMax[i].x;
			if (pos.x <= mCliffMinMax[i].x) break;
			tpos = mCliffMinMax[i];
		}

		return CLIFF.AREA;
	}

	public AnchorPoint getAnchorPoint(Anchor anchor,ref Matrix4x4 mat)
	{
		foreach( AnchorPoint point in mAnchorPoint)
		{
			//オフセットを考慮しなくてはならぬの
			var trans = anchor.Offset;
			trans = mat.MultiplyPoint(trans);
			trans.z = 0.0f;

			var dir = trans - point.Point;
			float dis = Vector3.Magnitude(dir);
			if( dis <= anchor.Radius )
			{
				return point;
			}
		}

		return null;
	}
}
