namespace App.WebAPI
{
	/// <summary>
	/// カードの種類 (CardData.category の値)
	/// </summary>
	public enum CardCategory
	{
		SPATK = 1,
		EXATK,
		SUPPORT,
		ORNAMENT,
	}
}
