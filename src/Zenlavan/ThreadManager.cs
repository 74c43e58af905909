namespace Zenlavan
{
	public class ThreadManager
	{
		/// <summary>
		/// Runs the task at once on the calling thread. Its callers only poll IsCompleted, so a
		/// pool thread would serve as well; running it here keeps each run's frames the same.
		/// </summary>
		public static void AddThreadPoolTask( TaskManager.Task task )
		{
			task.Execute();
		}
	}
}
