namespace Zenlavan
{
	/// <summary>
	/// An item object of a list view, showing one ListItemData.
	/// </summary>
	public class ListItemBase : UIComponentBase
	{
		protected object _itemData;

		public ListViewBase OwnerListView { get; private set; }

		public object ItemData
		{
			get { return _itemData; }
			set
			{
				_itemData = value;
				onItemDataChanged();
			}
		}

		/// <summary>
		/// Called by the owner once, when it makes the item.
		/// </summary>
		public void SetupItem(ListViewBase owner)
		{
			OwnerListView = owner;
			initializeItem();
		}

		protected virtual void initializeItem() {}
		protected virtual void onItemDataChanged() {}
		protected virtual void updateItem(float dt) {}

		public void UpdateItem(float dt)
		{
			updateItem(dt);
		}
	}
}
