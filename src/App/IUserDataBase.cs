using Zenlavan;

namespace App
{
	/// <summary>
	/// One kind of user data kept by the UserDataManager, fetched by the steps it adds
	/// </summary>
	public interface IUserDataBase
	{
		void AccessSerializer( CoroutineManager.Serializer serializer );
	}
}
