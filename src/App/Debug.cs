/*
 * Declares App.Debug as an empty subclass of AppDbg.Debug.
 */
namespace App
{
    public class Debug : AppDbg.Debug
	{
		public Debug() {
		}
    }
}
