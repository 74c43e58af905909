namespace Zenlavan
{
	/// <summary>
	/// Filter masks for a dialog's callbackFilterFlag: Begin is the button action, End the close.
	/// </summary>
	public static class CallbackFilter
	{
		public const int Begin = 1 << (int)DialogBase.CallbackType.Action;
		public const int End = 1 << (int)DialogBase.CallbackType.Closed;
	}
}
