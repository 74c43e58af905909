namespace Zenlavan
{
	/// <summary>
	/// A value that the SecurityManager checks for tampering
	/// </summary>
	public interface ISecureBase
	{
		bool CheckIllegal();
	}
}
