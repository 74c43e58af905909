// Stands in for the Unity engine: UnityEngine.KeyCode (the keys the scripts ask for, with Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Mouse0 = 323
	}
}
