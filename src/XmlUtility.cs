/*
 * Static helpers that write an object to an XML file with XmlSerializer, and read structs back
 * from a file path or a Resources text asset. The readers return a bool and fall back to a
 * default-constructed value when the source is missing or its root does not match T.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class XmlUtility
{
	/// <summary>
	/// Creates or overwrites filename and returns the same data it was given.
	/// </summary>
	public static T Seialize<T> (string filename, T data)
	{
		using (var stream = new FileStream(filename, FileMode.Create))
		{
			var s = new XmlSerializer(typeof(T));
			s.Serialize(stream, data);
		}
		return data;
	}

	/// <summary>
	/// Leaves reader open for the caller to dispose. Because CloseInput is set, disposing the
	/// reader also closes the file stream. Returns null when the root element does not match T.
	/// </summary>
	public static XmlSerializer CanDeserialize<T> (string filename, out XmlReader reader)
	{
		var stream = new FileStream(filename, FileMode.Open);
		reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true });
		var s = new XmlSerializer(typeof(T));
		if (s.CanDeserialize(reader))
			return s;
		else
			return null;
    }
    public static bool Deserialize<T>(string filename, out T dst) where T : struct {
        if (System.IO.File.Exists(filename)) {
            using (var stream = new FileStream(filename, FileMode.Open)) {
                var reader = XmlReader.Create(stream);
                var s = new XmlSerializer(typeof(T));
                if (s.CanDeserialize(reader)) {
                    dst = (T)s.Deserialize(reader);
                    return true;
                }
            }
        }
        dst = new T();
        return false;
    }

	public static bool DeserializeResource<T> (string filename, out T dst) where T : struct
	{
		TextAsset data = Resources.Load (filename) as TextAsset;

		if (data != null) {
			StringReader stringReader = new StringReader (data.text);
			var reader = XmlReader.Create (stringReader);
			var s = new XmlSerializer (typeof(T));
			if (s.CanDeserialize (reader)) {
				dst = (T)s.Deserialize (reader);
				return true;
			}
		}

		dst = new T ();
		return false;
	}
}
