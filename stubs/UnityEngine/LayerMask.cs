// Stands in for the Unity engine: UnityEngine.LayerMask (only Unity's built-in layers have names).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_names, layerName);
		}
	}
}
