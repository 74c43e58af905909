/*
 * Every query returns false and SetClose does nothing, so callers always see each switch as off.
 */
using UnityEngine;
using App;

public class SoftdipManager : App.LocalSystem<SoftdipManager>
{
	public void SetClose()
	{

	}

	public static bool isEnable()
	{
		return false;
	}
	
	public static bool isClose()
	{
		return false;
	}

	public static bool isDip( SoftdipData.SoftdipList id )
	{
		return false;
	}
}
