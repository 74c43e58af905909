// Stands in for the Unity engine: UnityEngine.Mesh. It keeps its data; bounds follow the vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		int[][] m_triangles = new int[1][];

		/// <summary>
		/// Unlike Unity, assigning vertices does not update bounds here; only RecalculateBounds
		/// does.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Bounds bounds;

		public int subMeshCount
		{
			get { return m_triangles.Length; }
			set { System.Array.Resize(ref m_triangles, value); }
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			m_triangles[submesh] = triangles;
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = vertices[0], hi = vertices[0];
			foreach (Vector3 v in vertices)
			{
				lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
				hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		public void RecalculateNormals()
		{
		}

		public void Optimize()
		{
		}
	}
}
