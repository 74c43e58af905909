// Stands in for the Unity engine: UnityEngine.TextAsset, a data file's text and bytes.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			m_name = name;
			m_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(m_bytes)).ReadToEnd(); }
		}
	}
}
