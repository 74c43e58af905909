// Stands in for the Unity engine: UnityEngine.Material. Nothing is drawn; the settings are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<int, Texture> m_textures = new Dictionary<int, Texture>();
		Dictionary<int, float> m_floats = new Dictionary<int, float>();

		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public int renderQueue = 2000;

		// A blank asset (see Resources).
		Material() : this((Shader)null)
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			renderQueue = source.renderQueue;
			m_textures = new Dictionary<int, Texture>(source.m_textures);
			m_floats = new Dictionary<int, float>(source.m_floats);
		}

		public Texture mainTexture
		{
			get { Texture value; m_textures.TryGetValue(Animator.Hash("_MainTex"), out value); return value; }
			set { m_textures[Animator.Hash("_MainTex")] = value; }
		}

		public void SetTexture(int nameID, Texture value)
		{
			m_textures[nameID] = value;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(Animator.Hash(name), value);
		}

		public void SetFloat(int nameID, float value)
		{
			m_floats[nameID] = value;
		}

		// As in Unity, an int is kept as a float.
		public void SetInt(int nameID, int value)
		{
			m_floats[nameID] = value;
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
