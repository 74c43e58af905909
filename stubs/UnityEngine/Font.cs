// Stands in for the Unity engine: UnityEngine.Font, a font asset (nothing is drawn).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
