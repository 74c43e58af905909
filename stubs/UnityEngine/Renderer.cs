// Stands in for the Unity engine: UnityEngine.Renderer. Nothing is drawn; the settings are kept.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials;

		public bool enabled = true;
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

		// As in Unity, a renderer always has a material to read.
		public Material material
		{
			get { return materials[0]; }
			set { m_materials = new Material[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (m_materials == null || m_materials.Length == 0)
					m_materials = new Material[] { new Material((Shader)null) };
				return m_materials;
			}
			set { m_materials = value; }
		}
	}
}
