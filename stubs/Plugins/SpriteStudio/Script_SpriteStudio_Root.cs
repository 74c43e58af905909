// Stands in for SpriteStudio: Script_SpriteStudio_Root, the root of a sprite animation. Nothing is
// drawn and an animation ends at once.
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE,
	}

	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
	public GameObject InstanceGameObjectControl;

	public void AnimationPlay(int indexAnimation, int timesPlay, int frameInitial, float rateTime, PlayStyle kindStylePlay, string labelRangeStart, int frameRangeOffsetStart, string labelRangeEnd, int frameRangeOffsetEnd)
	{
	}

	public void AnimationStop()
	{
	}

	public bool AnimationCheckPlay()
	{
		return false;
	}
}
