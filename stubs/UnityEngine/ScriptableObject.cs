// Stands in for the Unity engine: UnityEngine.ScriptableObject, a data asset (Resources.Load gives a blank one).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
