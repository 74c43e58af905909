/*
 * Keeps wall objects in WallList with a parallel ActiveList flag per index; Add appends to both
 * lists and hides the object. ActiveWall only places and marks a wall, so it appears once
 * SetActive(true) runs, and Reset hides and unmarks every wall.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GimmickWallWork
{
	// ギミック壁の情報
	public List<GameObject> WallList = new List<GameObject>();
	public List<bool> ActiveList = new List<bool>();

	public void Init()
	{
		WallList.Clear();		// Dontで残っちゃう
		ActiveList.Clear();		// Dontで残っちゃう
	}

	public bool Add( GameObject gobj )
	{
		if (gobj == null) return false;

		WallList.Add( gobj );
		ActiveList.Add( false );

		gobj.SetActive( false );

		return true;
	}

	public void Reset()
	{
		for( int i = 0; i < WallList.Count; i++ )
		{
			WallList[i].SetActive( false );
			ActiveList[i] = false;
		}
	}

	public bool ActiveWall( int no, Vector3 pos, float deg )
	{
		if( no < 0 || no >= WallList.Count ) return false;

		WallList[no].transform.position = pos;
		WallList[no].transform.rotation = Quaternion.Euler( new Vector3( 0, deg, 0 ) );

		ActiveList[no] = true;

		return true;
	}

	public void SetActive( bool active )
	{
		for( int i = 0; i < WallList.Count; i++ )
		{
			if( ActiveList[i] ){
				WallList[i].SetActive( active );
			}
		}
	}
}
