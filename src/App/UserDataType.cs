namespace App
{
	/// <summary>
	/// UserDataManager flags of the stores (as in UserData.DATA_TYPE).
	/// </summary>
	public enum UserDataType : uint
	{
		MATERIAL = 16u,	// UDMaterialData
	}
}
