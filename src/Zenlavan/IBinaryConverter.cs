namespace Zenlavan
{
	/// <summary>
	/// Turns objects into bytes and back; each ends with its result
	/// </summary>
	public interface IBinaryConverter
	{
		EnhancedEnumerator ObjectToBinary( object obj );
		EnhancedEnumerator BinaryToObject( byte[] binary );
	}
}
