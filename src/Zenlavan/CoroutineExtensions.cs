using System;
using System.Collections;
using UnityEngine;

namespace Zenlavan
{
	public static class CoroutineExtensions
	{
		/// <summary>
		/// Starts enumerator on the CoroutineManager (see StartCO)
		/// </summary>
		public static CoroutineManager.ExecuteCoroutine AsStart( this IEnumerator enumerator, string name = null, Func<object, object> callback = null,
			ExceptionDelegateType exception = null, bool isDontDestroy = true )
		{
			return CoroutineManager.GetInstance().StartCO( name, enumerator, callback, exception, isDontDestroy );
		}

		// Started in the background, across scene loads
		public static CoroutineManager.ExecuteCoroutine AsStartBG( this IEnumerator enumerator, string name = null, Func<object, object> callback = null,
			ExceptionDelegateType exception = null )
		{
			return AsStart( enumerator, name, callback, exception );
		}

		// Starts routine on an object under behaviour's, so that it ends with it
		public static CoroutineManager.ExecuteCoroutine AsStart( this MonoBehaviour behaviour, IEnumerator routine, string name = null, Func<object, object> callback = null,
			ExceptionDelegateType exception = null, bool isDontDestroy = true )
		{
			CoroutineManager.ExecuteCoroutine execute = AsStart( routine, name, callback, exception, isDontDestroy );
			execute.transform.SetParent( behaviour.transform, false );
			return execute;
		}

		public static void IfNotNull<T>( this T obj, Action action ) where T : class
		{
			if( obj != null ) action();
		}
	}
}
