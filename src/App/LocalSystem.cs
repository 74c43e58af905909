using UnityEngine;

namespace App
{
	/// <summary>
	/// Instance local to the loaded scene: the T that registered itself in Awake, else the one
	/// found among the live objects
	/// </summary>
	public class LocalSystem<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if( _instance == null ) _instance = FindObjectOfType<T>();
				return _instance;
			}
		}

		public static bool isInstance()
		{
			return Instance != null;
		}

		protected virtual void Awake()
		{
			CheckInstance();
		}

		/// <summary>
		/// Registers this as the instance. A second instance destroys itself and gets false.
		/// </summary>
		protected bool CheckInstance()
		{
			if( _instance == null || _instance == this )
			{
				_instance = this as T;
				return true;
			}
			Destroy( this );
			return false;
		}
	}
}
