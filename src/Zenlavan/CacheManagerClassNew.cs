/*
 * Specializes the cache manager for types with a parameterless constructor by supplying a default
 * allocator.
 */
using System;

namespace Zenlavan
{
	public class CacheManagerClassNew<T> : CacheManager<T> where T : class, new()
	{
		protected Func<T> _allocFunc;

		public CacheManagerClassNew ()
		{
			_allocFunc = () => new T ();
		}

		/// <summary>
		/// Passes the stored allocator and size limit to the base overload.
		/// </summary>
		public CacheManager<T>.AutoRelease GetAutoReleaseCache(int maxCacheSize = -1){
			return GetAutoReleaseCache (_allocFunc, maxCacheSize);
		}
	}
}
