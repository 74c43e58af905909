using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Starts coroutines, each on a GameObject of its own, and builds them out of steps. A step
	/// ends with a result: what its function gave, or the result of the IEnumerator that it ran.
	/// </summary>
	public class CoroutineManager : SingletonGO<CoroutineManager>
	{
		/// <summary>
		/// Gets the exception that ends a started coroutine which names no handler of its own
		/// </summary>
		public static ExceptionDelegateType ExceptionDelegate;

		/// <summary>
		/// Returned by a step or a callback, it ends the serializer, whose result is then Result
		/// (a Break in turn ends the serializer that runs that one)
		/// </summary>
		public class Break
		{
			public Break( object result = null )
			{
				Result = result;
			}

			public object Result { get; private set; }
		}

		/// <summary>
		/// Returned by a step whose result comes later: the step waits for SetComplete
		/// </summary>
		public class DelayResult
		{
			public bool IsCompleted { get; private set; }

			public object Result { get; private set; }

			public void SetComplete( object result )
			{
				Result = result;
				IsCompleted = true;
			}
		}

		/// <summary>
		/// Runs one started coroutine and destroys its GameObject when it ends. The callback gets
		/// the result, unless the coroutine was broken off.
		/// </summary>
		public class ExecuteCoroutine : MonoBehaviour
		{
			public bool IsDone { get; private set; }

			public void Execute( IEnumerator routine, Func<object, object> callback, ExceptionDelegateType exception )
			{
				StartCoroutine( run( routine.AsEnhanced(), callback, exception ?? ExceptionDelegate ) );
			}

			private IEnumerator run( EnhancedEnumerator routine, Func<object, object> callback, ExceptionDelegateType exception )
			{
				for( ;; )
				{
					try
					{
						if( !routine.MoveNext() ) break;
					}
					catch( Exception e )
					{
						DebugLog.PrintExceptionZenlavan( e, this );
						IsDone = true;
						Destroy( gameObject );
						if( exception != null ) exception( e );
						yield break;
					}
					yield return routine.Current;
				}
				IsDone = true;
				Destroy( gameObject );
				if( callback != null && !isBreak( routine ) ) callback( routine.Current );
			}
		}

		/// <summary>
		/// Runs its steps one after another; each step's result goes to its callback, and that to
		/// the next step that takes an argument. Steps may be added while it runs.
		/// </summary>
		public abstract class CoroutineSerializer : EnhancedEnumerator
		{
			private List<EnhancedEnumerator> _steps = new List<EnhancedEnumerator>();
			private int _next;
			private object _result;

			protected CoroutineSerializer() : base( null )
			{
				_enumerator = run();
			}

			public bool IsBreak { get; private set; }

			public Serializer Add( IEnumerator step, Func<object, object> callback = null )
			{
				_steps.Add( Coroutine( () => step, callback ) );
				return this as Serializer;
			}

			public Serializer Add( Func<object> step, Func<object, object> callback = null )
			{
				_steps.Add( Coroutine( step, callback ) );
				return this as Serializer;
			}

			public Serializer Add( Func<object, object> step )
			{
				return Add( () => step( _result ) );
			}

			public ExecuteCoroutine Start()
			{
				return this.AsStart();
			}

			// Once it runs, a step that gives it back (running or ended) runs the steps added since
			public bool IsStarted { get; private set; }

			private IEnumerator run()
			{
				IsStarted = true;
				IEnumerator e = RunAdded();
				while( e.MoveNext() ) yield return e.Current;
			}

			// The steps not yet run, in order
			public IEnumerator RunAdded()
			{
				while( _next < _steps.Count )
				{
					EnhancedEnumerator step = _steps[_next++];
					while( step.MoveNext() ) yield return step.Current;
					_result = step.Current;
					Break breakResult = _result as Break;
					if( breakResult != null )
					{
						IsBreak = true;
						yield return new EndEnumerator( breakResult.Result );
					}
				}
				yield return new EndEnumerator( _result );
			}
		}

		public class Serializer : CoroutineSerializer
		{
		}

		public interface IParallelizer : IEnumerator
		{
			IParallelizer Add( IEnumerator branch, Func<object, object> callback = null );
		}

		/// <summary>
		/// Runs its branches side by side, each on its own object, and calls back once all have
		/// ended; not when one was broken off, unless isCallbackOnBreak
		/// </summary>
		private class Parallelizer : EnhancedEnumerator, IParallelizer
		{
			private List<EnhancedEnumerator> _branches = new List<EnhancedEnumerator>();
			private Func<object> _callback;
			private bool _isCallbackOnBreak;

			public Parallelizer( Func<object> callback, bool isCallbackOnBreak ) : base( null )
			{
				_callback = callback;
				_isCallbackOnBreak = isCallbackOnBreak;
				_enumerator = run();
			}

			public IParallelizer Add( IEnumerator branch, Func<object, object> callback = null )
			{
				_branches.Add( ( callback == null ) ? branch.AsEnhanced() : Coroutine( () => branch, callback ) );
				return this;
			}

			private IEnumerator run()
			{
				List<ExecuteCoroutine> runs = _branches.ConvertAll( branch => GetInstance().StartCO( null, branch ) );
				// A destroyed runner counts as ended
				while( runs.Exists( r => r != null && !r.IsDone ) ) yield return null;
				if( _callback == null || ( !_isCallbackOnBreak && _branches.Exists( isBreak ) ) ) yield break;
				EnhancedEnumerator e = Coroutine( _callback );
				while( e.MoveNext() ) yield return e.Current;
				yield return new EndEnumerator( e.Current );
			}
		}

		public static Serializer BeginSerializer()
		{
			return new Serializer();
		}

		public static IParallelizer BeginParallelizer( Func<object> callback = null, bool isCallbackOnBreak = false )
		{
			return new Parallelizer( callback, isCallbackOnBreak );
		}

		/// <summary>
		/// A step that calls function and runs what it gives: an IEnumerator to its end, a
		/// DelayResult until it is complete. The result, unless a Break, goes through callback.
		/// </summary>
		public static EnhancedEnumerator Coroutine( Func<object> function, Func<object, object> callback = null )
		{
			return coroutine( function, callback ).AsEnhanced();
		}

		public static EnhancedEnumerator Function( Func<object> function )
		{
			return Coroutine( function );
		}

		public static EnhancedEnumerator If( Func<bool> condition, IEnumerator success, IEnumerator success_param = null )
		{
			return Coroutine( () => condition() ? success : success_param );
		}

		// A step that waits frame by frame while condition gives anything but null
		public static EnhancedEnumerator While( Func<object> condition, Func<object, object> callback = null )
		{
			return Coroutine( () => whileRun( condition ), callback );
		}

		// A step or a callback that calls action and gives null
		public static Func<object> Null( Action action )
		{
			return () => { action(); return null; };
		}

		public static Func<object, object> Null( Action<object> action )
		{
			return arg => { action( arg ); return null; };
		}

		public static IEnumerator WaitForFrames( int frames )
		{
			for( int i = 0; i < frames; ++i ) yield return null;
		}

		public static IEnumerator WaitForSeconds( float seconds )
		{
			yield return new global::UnityEngine.WaitForSeconds( seconds );
		}

		/// <summary>
		/// Starts routine on a new GameObject named name: under this manager, so that it goes on
		/// across scene loads, unless isDontDestroy is false, which puts it in the current scene to
		/// end with it. callback gets the result.
		/// </summary>
		public ExecuteCoroutine StartCO( string name, IEnumerator routine, Func<object, object> callback = null,
			ExceptionDelegateType exception = null, bool isDontDestroy = true )
		{
			GameObject obj = new GameObject( name ?? "Coroutine" );
			if( isDontDestroy ) obj.transform.SetParent( transform, false );
			ExecuteCoroutine execute = obj.AddComponent<ExecuteCoroutine>();
			execute.Execute( routine, callback, exception );
			return execute;
		}

		// Whether it was broken off: a serializer by a Break, or another step ending with one
		private static bool isBreak( EnhancedEnumerator e )
		{
			CoroutineSerializer serializer = e as CoroutineSerializer;
			return ( serializer != null ) ? serializer.IsBreak : e.Current is Break;
		}

		private static IEnumerator coroutine( Func<object> function, Func<object, object> callback )
		{
			EnhancedEnumerator e = resolve( function() );
			while( e.MoveNext() ) yield return e.Current;
			if( callback != null && !( e.Current is Break ) )
			{
				e = resolve( callback( e.Current ) );
				while( e.MoveNext() ) yield return e.Current;
			}
			yield return new EndEnumerator( e.Current );
		}

		// Runs what a step gave and ends with its result
		private static EnhancedEnumerator resolve( object value )
		{
			return resolveRun( value ).AsEnhanced();
		}

		private static IEnumerator resolveRun( object value )
		{
			DelayResult delay = value as DelayResult;
			if( delay != null )
			{
				while( !delay.IsCompleted ) yield return null;
				value = delay.Result;
			}
			CoroutineSerializer serializer = value as CoroutineSerializer;
			IEnumerator e = ( serializer != null && serializer.IsStarted ) ? serializer.RunAdded() : value as IEnumerator;
			if( e != null )
			{
				EnhancedEnumerator enhanced = e.AsEnhanced();
				while( enhanced.MoveNext() ) yield return enhanced.Current;
				value = enhanced.Current;
			}
			yield return new EndEnumerator( value );
		}

		private static IEnumerator whileRun( Func<object> condition )
		{
			while( condition() != null ) yield return null;
		}
	}
}
