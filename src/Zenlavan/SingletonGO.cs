using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Singleton component: made on first access on a GameObject of its own named after T, which
	/// is kept across scene loads
	/// </summary>
	public class SingletonGO<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get { return GetInstance(); }
		}

		public static bool IsInstance
		{
			get { return _instance != null; }
		}

		public static T GetInstance( bool isCreate = true )
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<T>();
				if( _instance == null && isCreate )
				{
					GameObject obj = new GameObject( typeof( T ).Name );
					DontDestroyOnLoad( obj );
					_instance = obj.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
