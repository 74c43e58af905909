using System;
using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// Registry of secure values: each frame they are checked, and a tampered one is handed
	/// to SecurityErrorDelegate and dropped from the registry
	/// </summary>
	public class SecurityManager : Singleton<SecurityManager>, ISingleton
	{
		public Func<object, bool> SecurityErrorDelegate;

		private List<ISecureBase> _secures = new List<ISecureBase>();

		public void AddSecurity( ISecureBase secure )
		{
			if( secure != null ) _secures.Add( secure );
		}

		public override void Update()
		{
			for( int i = _secures.Count - 1; 0 <= i; --i )
			{
				ISecureBase secure = _secures[i];
				if( !secure.CheckIllegal() ) continue;
				_secures.RemoveAt( i );
				DebugLog.PrintErrorZenlavan( "Security error: {0}", secure.GetType().Name );
				if( SecurityErrorDelegate != null ) SecurityErrorDelegate( secure );
			}
		}
	}
}
