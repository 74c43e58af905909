namespace App
{
	/// <summary>
	/// Categories an ItemInfo is made with.
	/// </summary>
	public static class ItemKind
	{
		public const int Item = (int)ItemInfo.eCategory.ITEM;
	}
}
