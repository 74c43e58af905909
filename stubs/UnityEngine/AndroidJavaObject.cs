// Stands in for the Unity engine: UnityEngine.AndroidJavaObject. There is no Java here: calls answer with nothing.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Nothing<T>();
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Nothing<T>();
		}

		public T GetStatic<T>(string fieldName)
		{
			return Nothing<T>();
		}

		// An empty bridge object, an empty string, or the default value.
		static T Nothing<T>()
		{
			if (typeof(T) == typeof(string))
				return (T)(object)string.Empty;
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(null);
			return default(T);
		}
	}
}
