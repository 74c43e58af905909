// Stands in for NGUI: AnimationOrTween.Direction. The files only name the namespace, which a type must carry.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
