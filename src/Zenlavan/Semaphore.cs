using System;
using System.Collections;

namespace Zenlavan
{
	/// <summary>
	/// Counting semaphore for coroutines: an entry holds a count until it is disposed
	/// </summary>
	public class Semaphore
	{
		private int _max;
		private int _count;

		public Semaphore( int max )
		{
			_max = max;
		}

		public class AutoEntry : IDisposable
		{
			private Semaphore _semaphore;
			private int _count;

			public AutoEntry( Semaphore semaphore, int count )
			{
				_semaphore = semaphore;
				_count = count;
				semaphore._count += count;
			}

			public void Dispose()
			{
				if( _semaphore == null ) return;
				_semaphore._count -= _count;
				_semaphore = null;
			}
		}

		public void ResetSemaphore()
		{
			_count = 0;
		}

		/// <summary>
		/// Waits until count is free, then takes it and hands the entry to onEntry
		/// </summary>
		public EnhancedEnumerator AsEnhanced( Action<AutoEntry> onEntry, int count = 1 )
		{
			return wait( onEntry, count ).AsEnhanced();
		}

		private IEnumerator wait( Action<AutoEntry> onEntry, int count )
		{
			while( _max - count < _count ) yield return null;
			onEntry( new AutoEntry( this, count ) );
		}
	}
}
