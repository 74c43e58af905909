using System;

namespace Zenlavan
{
	public class TaskManager
	{
		/// <summary>
		/// A piece of work that may run off the main thread; IsCompleted once it has run
		/// </summary>
		public class Task
		{
			private Action<Task> _action;
			private volatile bool _isCompleted;

			public Task( Action<Task> action )
			{
				_action = action;
			}

			public bool IsCompleted
			{
				get { return _isCompleted; }
			}

			public void Execute()
			{
				try
				{
					_action( this );
				}
				catch( Exception e )
				{
					DebugLog.PrintExceptionZenlavan( e );
				}
				_isCompleted = true;
			}
		}
	}
}
