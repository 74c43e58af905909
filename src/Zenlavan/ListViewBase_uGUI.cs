using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlavan
{
	/// <summary>
	/// A list view on a uGUI scroll view: RepositionItem makes an item object for each row
	/// (named after the row) in the scroll content and lays them out on the grid.
	/// </summary>
	public class ListViewBase_uGUI : ListViewBase
	{
		protected List<ListItemData> _itemDataList = new List<ListItemData>();
		private readonly Dictionary<ListItemData, ListItemBase> _items = new Dictionary<ListItemData, ListItemBase>();
		private GameObject _itemPrefab;
		private Type _itemType;
		private Direction _direction = Direction.Vertical;
		private int _gridW;
		private int _gridH;
		private int _maxPerLine = 1;
		private bool _repositionPending;

		public bool AutoPixelPerfect { get; set; }

		public Vector2 LocalPosition
		{
			get { return cachedTransform.localPosition; }
			set { cachedTransform.localPosition = value; }
		}

		/// <summary>
		/// Normalized scroll position; (0, 1) is the top left.
		/// </summary>
		public Vector2 ScrollPosition
		{
			get { return GetComponent<ScrollRect>().normalizedPosition; }
			set { GetComponent<ScrollRect>().normalizedPosition = value; }
		}

		public void Initialize(GameObject itemPrefab, Type itemType, int maxItem, Rect viewRect)
		{
			_itemPrefab = itemPrefab;
			_itemType = itemType;
			initializeListView();
		}

		/// <summary>
		/// gridW and gridH step from item to item (negative goes left or down); maxPerLine items
		/// share a line across the scroll direction.
		/// </summary>
		public void SetGridLayout(Direction direction, int gridW, int gridH, int maxPerLine)
		{
			_direction = direction;
			_gridW = gridW;
			_gridH = gridH;
			_maxPerLine = Math.Max(1, maxPerLine);
		}

		public T AddItemData<T>(string name, object itemData) where T : ListItemData, new()
		{
			T data = new T();
			data.Name = name;
			data.ItemData = itemData;
			_itemDataList.Add(data);
			return data;
		}

		public void RemoveItemData(string name)
		{
			_itemDataList.RemoveAll(data => data.Name == name);
		}

		public void RemoveItemDataAll()
		{
			_itemDataList.Clear();
		}

		public void RemoveItem(string name)
		{
			foreach (ListItemData data in new List<ListItemData>(_items.Keys))
			{
				if (data.Name == name) destroyItem(data);
			}
		}

		public void RemoveItemAll()
		{
			foreach (ListItemData data in new List<ListItemData>(_items.Keys))
			{
				destroyItem(data);
			}
		}

		public ListItemBase[] GetItemAll()
		{
			List<ListItemBase> items = new List<ListItemBase>();
			foreach (ListItemData data in _itemDataList)
			{
				ListItemBase item;
				if (_items.TryGetValue(data, out item) && item != null) items.Add(item);
			}
			return items.ToArray();
		}

		/// <summary>
		/// Matches the item objects to the rows at the end of the frame: drops items of removed rows,
		/// makes missing ones, hands each its row and puts it in its grid cell.
		/// </summary>
		public void RepositionItem()
		{
			_repositionPending = true;
		}

		protected void LateUpdate()
		{
			if (!_repositionPending) return;
			_repositionPending = false;
			foreach (ListItemData data in new List<ListItemData>(_items.Keys))
			{
				if (!_itemDataList.Contains(data)) destroyItem(data);
			}
			ScrollRect scrollRect = GetComponent<ScrollRect>();
			Transform content = (scrollRect != null && scrollRect.content != null) ? scrollRect.content : cachedTransform;
			for (int i = 0; i < _itemDataList.Count; ++i)
			{
				ListItemData data = _itemDataList[i];
				ListItemBase item;
				if (!_items.TryGetValue(data, out item) || item == null)
				{
					item = createItem(data, content);
					_items[data] = item;
				}
				int line = i / _maxPerLine;
				int cell = i % _maxPerLine;
				Vector3 pos = (Direction.Vertical == _direction)
					? new Vector3(cell * _gridW, line * _gridH, 0f)
					: new Vector3(line * _gridW, cell * _gridH, 0f);
				item.transform.localPosition = pos;
				item.transform.SetSiblingIndex(i);
				item.ItemData = data;
			}
		}

		protected virtual void initializeListView() {}

		/// <summary>
		/// Every frame: updates each item.
		/// </summary>
		protected virtual void updateListView()
		{
			foreach (ListItemBase item in _items.Values)
			{
				if (item != null) item.UpdateItem(Time.deltaTime);
			}
		}

		protected void Update()
		{
			updateListView();
		}

		private ListItemBase createItem(ListItemData data, Transform content)
		{
			GameObject go = Instantiate(_itemPrefab);
			go.name = data.Name;
			go.transform.SetParent(content, false);
			go.SetActive(true);
			ListItemBase item = go.GetComponent(_itemType) as ListItemBase;
			if (item == null) item = go.AddComponent(_itemType) as ListItemBase;
			item.SetupItem(this);
			return item;
		}

		private void destroyItem(ListItemData data)
		{
			ListItemBase item = _items[data];
			_items.Remove(data);
			if (item != null) Destroy(item.gameObject);
		}
	}
}
