// Files outside namespace Zenlavan use these names without importing it
global using EnhancedEnumerator = Zenlavan.EnhancedEnumerator;
global using EndEnumerator = Zenlavan.EndEnumerator;
global using static Zenlavan.CoroutineExtensions;
global using static Zenlavan.EnhancedEnumeratorExtensions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// Steps an IEnumerator as a coroutine runs: an IEnumerator that it yields is run nested, and
	/// an EndEnumerator ends it, its value becoming Current, the coroutine's result
	/// </summary>
	public class EnhancedEnumerator : IEnumerator
	{
		protected IEnumerator _enumerator;
		private Stack<IEnumerator> _nests = new Stack<IEnumerator>();
		private object _current;
		private bool _isEnd;

		public EnhancedEnumerator( IEnumerator enumerator )
		{
			_enumerator = enumerator;
		}

		public static EnhancedEnumerator NOP()
		{
			return new EnhancedEnumerator( null );
		}

		public object Current
		{
			get { return _current; }
		}

		public bool MoveNext()
		{
			while( !_isEnd )
			{
				IEnumerator e = ( 0 < _nests.Count ) ? _nests.Peek() : _enumerator;
				if( e == null || !e.MoveNext() )
				{
					if( 0 == _nests.Count ) break;
					_nests.Pop();
					continue;
				}
				object current = e.Current;
				EndEnumerator end = current as EndEnumerator;
				if( end != null )
				{
					// Only the outermost end is the result; a nested one ends its own level
					if( 0 == _nests.Count )
					{
						_current = end.Current;
						break;
					}
					_nests.Pop();
					continue;
				}
				IEnumerator nest = current as IEnumerator;
				if( nest != null )
				{
					_nests.Push( nest );
					continue;
				}
				_current = current;
				return true;
			}
			_isEnd = true;
			return false;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		// Stops it: the next MoveNext ends it
		public void End()
		{
			_isEnd = true;
		}

		public IEnumerator AsEnumerator()
		{
			return this;
		}

		public EnhancedEnumerator GetEnumerator()
		{
			return this;
		}
	}
}
