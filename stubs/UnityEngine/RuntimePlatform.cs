// Stands in for the Unity engine: UnityEngine.RuntimePlatform (Unity's values).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		PS4 = 25
	}
}
