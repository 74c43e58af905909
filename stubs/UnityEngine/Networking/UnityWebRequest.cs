// Stands in for the Unity engine: UnityEngine.Networking, whose namespace the files import; they call no member of it.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
