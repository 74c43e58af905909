namespace Zenlavan
{
	public static class SemaphoreExtensions
	{
		// Takes an entry at once, without waiting for a free count
		public static Semaphore.AutoEntry AutoEntry( this Semaphore semaphore, int count = 1 )
		{
			return new Semaphore.AutoEntry( semaphore, count );
		}
	}
}
