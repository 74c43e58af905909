// Stands in for the Unity engine: UnityEngine.GUIUtility. The pivots change GUI.matrix as in Unity.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Around(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one);
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Around(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1f));
		}

		static void Around(Vector2 p, Quaternion q, Vector3 s)
		{
			GUI.matrix = Matrix4x4.TRS(p, q, s) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
