using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// Localized texts by category and id; "1400.Shop_Close" is id Shop_Close of category 1400.
	/// The loader hands each category's id-to-text table to SetCategory. An unknown id gives
	/// back its key.
	/// </summary>
	public class LocalizedTextMapper
	{
		private readonly Dictionary<int, Dictionary<string, string>> _categories = new Dictionary<int, Dictionary<string, string>>();

		/// <summary>
		/// Makes the categories (emptied again when clear is set).
		/// </summary>
		public void CreateCategory(int[] categories, bool clear)
		{
			foreach (int category in categories)
			{
				if (clear || !_categories.ContainsKey(category))
					_categories[category] = new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Adds the texts of a category, replacing texts of the same id.
		/// </summary>
		public void SetCategory(int category, IDictionary<string, string> texts)
		{
			Dictionary<string, string> table;
			if (!_categories.TryGetValue(category, out table))
				_categories[category] = table = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in texts)
				table[pair.Key] = pair.Value;
		}

		public string GetText(int category, string textId)
		{
			Dictionary<string, string> table;
			string text;
			if (textId != null && _categories.TryGetValue(category, out table) && table.TryGetValue(textId, out text))
				return text;
			return category + "." + textId;
		}

		/// <summary>
		/// key is "category.id".
		/// </summary>
		public string GetText(string key)
		{
			int dot = key == null ? -1 : key.IndexOf('.');
			int category;
			if (dot < 0 || !int.TryParse(key.Substring(0, dot), out category))
				return key;
			return GetText(category, key.Substring(dot + 1));
		}
	}
}
