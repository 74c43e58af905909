namespace Zenlavan
{
	/// <summary>
	/// Holds a value in a slot that moves on each write, so that it has no fixed place to be
	/// searched for
	/// </summary>
	public class SecureMove<T>
	{
		private object[] _slots = new object[8];
		private int _index;

		public SecureMove( T value )
		{
			Value = value;
		}

		public T Value
		{
			get { return (T)_slots[_index]; }
			set
			{
				_slots[_index] = null;
				_index = ( _index + 5 ) % _slots.Length;
				_slots[_index] = value;
			}
		}
	}
}
