namespace Zenlavan
{
	/// <summary>
	/// One row of a list view: its name (the item object's name) and its data.
	/// </summary>
	public class ListItemData
	{
		public string Name;
		public object ItemData;
	}
}
