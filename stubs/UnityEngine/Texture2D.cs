// Stands in for the Unity engine: UnityEngine.Texture2D. It keeps its pixels; nothing is uploaded.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		// A blank asset (see Resources).
		Texture2D() : this(0, 0)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public Color[] GetPixels(int miplevel)
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			m_pixels = (Color[])colors.Clone();
		}

		public void Apply()
		{
		}
	}
}
