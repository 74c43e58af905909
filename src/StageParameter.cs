/*
 * Stores a stage color and stage type; CopyComponent adds a new StageParameter to another object
 * carrying both values.
 */
using UnityEngine;

public class StageParameter : MonoBehaviour 
{
	public enum STAGE_TYPE
	{
		GROUND_NOON = 0,
		GROUND_NIGHT,
		INDOOR_NOON,
		INDOOR_NIGHT,
		RESERV1,
		RESERV2,
		RESERV3,
	};
	
	public Color mColor;
	public STAGE_TYPE mStageType = STAGE_TYPE.GROUND_NOON;

	public void CopyComponent(GameObject obj)
	{
		StageParameter dstStageParam = obj.AddComponent<StageParameter>();
		dstStageParam.mColor = mColor;
		dstStageParam.mStageType = mStageType;
	}
}
