/*
 * An object pool: GetAutoReleaseCache pops a pooled object or builds a new one with allocFunc,
 * wrapped in an AutoRelease whose Dispose pushes it back. Both the pop and the push lock the
 * stack.
 */
using System;
using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// Pool of reusable objects; an AutoRelease hands its object back on Dispose
	/// </summary>
	public class CacheManager<T> where T : class
	{
		public class AutoRelease : IDisposable
		{
			private CacheManager<T> _owner;
			private int _maxCacheSize;

			public AutoRelease( CacheManager<T> owner, T value, int maxCacheSize )
			{
				_owner = owner;
				Value = value;
				_maxCacheSize = maxCacheSize;
			}

			public T Value { get; private set; }

			public void Dispose()
			{
				// Value is set to null after the release, so a second Dispose does nothing.
				if( Value == null ) return;
				_owner.release( Value, _maxCacheSize );
				Value = null;
			}
		}

		private Stack<T> _pool = new Stack<T>();

		// maxCacheSize below 0: the pool is unbounded
		public AutoRelease GetAutoReleaseCache( Func<T> allocFunc, int maxCacheSize = -1 )
		{
			T value = null;
			lock( _pool )
			{
				if( 0 < _pool.Count ) value = _pool.Pop();
			}
			// If allocFunc returns null, Value is null and Dispose never pools anything.
			return new AutoRelease( this, value ?? allocFunc(), maxCacheSize );
		}

		private void release( T value, int maxCacheSize )
		{
			lock( _pool )
			{
				// For example, with maxCacheSize 2 and two objects already pooled, a third release
				// is dropped instead of pushed.
				if( maxCacheSize < 0 || _pool.Count < maxCacheSize ) _pool.Push( value );
			}
		}
	}
}
