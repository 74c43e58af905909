namespace Zenlavan
{
	/// <summary>
	/// Plain object singleton, made on first access; Awake is called once it is made
	/// </summary>
	public class Singleton<T> where T : class, new()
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
			if( _instance == null && isCreate )
			{
				_instance = new T();
				Singleton<T> singleton = _instance as Singleton<T>;
				if( singleton != null ) singleton.Awake();
			}
			return _instance;
		}

		public virtual void Awake()
		{
		}

		// Called each frame by whoever keeps the singleton (AppFrame)
		public virtual void Update()
		{
		}

		public virtual void Destruct()
		{
		}
	}
}
