using System;
using System.Collections;
using UnityEngine;

namespace Zenlavan
{
	public static class EnhancedEnumeratorExtensions
	{
		/// <summary>
		/// An EnhancedEnumerator comes back as it is. Each callback gets the result of what came
		/// before it, and its own answer becomes the result.
		/// </summary>
		public static EnhancedEnumerator AsEnhanced( this IEnumerator enumerator, params Func<object, object>[] callbacks )
		{
			EnhancedEnumerator result = enumerator as EnhancedEnumerator ?? new EnhancedEnumerator( enumerator );
			foreach( Func<object, object> callback in callbacks )
			{
				EnhancedEnumerator before = result;
				result = CoroutineManager.Coroutine( () => before, callback );
			}
			return result;
		}

		// Runs the enumerators side by side; the callbacks follow once all have ended
		public static EnhancedEnumerator AsEnhanced( this IEnumerator[] enumerators, params Func<object, object>[] callbacks )
		{
			CoroutineManager.IParallelizer parallelizer = CoroutineManager.BeginParallelizer();
			foreach( IEnumerator enumerator in enumerators ) parallelizer.Add( enumerator );
			return parallelizer.AsEnhanced( callbacks );
		}

		public static EnhancedEnumerator AsEnhanced( this AsyncOperation operation )
		{
			return waitOperation( operation ).AsEnhanced();
		}

		/// <summary>
		/// Runs enumerator, then waits while isWait holds; either may be null
		/// </summary>
		public static EnhancedEnumerator Wait( this IEnumerator enumerator, Func<bool> isWait )
		{
			return wait( enumerator, isWait ).AsEnhanced();
		}

		private static IEnumerator waitOperation( AsyncOperation operation )
		{
			yield return operation;
		}

		private static IEnumerator wait( IEnumerator enumerator, Func<bool> isWait )
		{
			if( enumerator != null ) yield return enumerator;
			while( isWait != null && isWait() ) yield return null;
		}
	}
}
