namespace App
{
	/// <summary>
	/// One kind of save data kept by the SaveDataManager
	/// </summary>
	public interface ISaveDataBase
	{
		object Clone();
		string GetFileName();
		string GetVersion();
		uint GetCryptKey();
	}
}
