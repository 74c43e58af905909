namespace Zenlavan.HID
{
	/// <summary>
	/// Input device kept by HIDManager: initialized on creation, updated every frame, finished on
	/// destruction
	/// </summary>
	public abstract class HIDBase
	{
		public virtual void Initialize(object arg)
		{
		}

		public virtual void Update(float dt)
		{
		}

		public virtual void Finished()
		{
		}
	}
}
