namespace Zenlavan
{
	/// <summary>
	/// A list view: rows of ListItemData shown by item objects laid out on a grid.
	/// </summary>
	public class ListViewBase : UIComponentBase
	{
		public enum Direction
		{
			Vertical,
			Horizontal,
		}
	}
}
