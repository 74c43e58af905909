/*
 * Dictionary, list and array wrappers that pass every written value through
 * LuaTools.NormalizeObject, so a nested Lua table or collection stored in them becomes a
 * normalized wrapper too. Reads, searches and removals go straight to the wrapped container.
 * NormalizeObject returns INormalizedObject instances unchanged, which keeps wrapped values from
 * being wrapped again. NormalizedArray reuses the list logic over a fixed-size array installed
 * through setList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LuaInterface;


namespace SLua
{
	[Serializable]
	[DoNotToLua]
	public class NormalizedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary, ISerializable, IDeserializationCallback, INormalizedObject
	{
		/// <summary>
		/// _dic, _collection and _idic are three interface views of the one Dictionary created in
		/// the constructor, so a change made through any of them is seen by all.
		/// </summary>
		protected Dictionary<TKey, TValue> _dic;
		protected ICollection<KeyValuePair<TKey, TValue>> _collection;
		protected IDictionary _idic;

		public NormalizedDictionary()
		{
			_dic = new Dictionary<TKey, TValue>();
			_collection = _dic;
			_idic = _dic;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		ICollection IDictionary.Keys
		{
			get
			{
				return _idic.Keys;
			}
		}


		ICollection IDictionary.Values
		{
			get
			{
				return _idic.Values;
			}
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return _idic.GetEnumerator();
		}

		


		public ICollection<TKey> Keys
		{
			get
			{
				return _dic.Keys;
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				return _dic.Values;
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				return _dic[key];
			}
			set
			{
				// The key only labels NormalizeObject's error for functions and ref/out values,
				// which are stored as null.
				_dic[key] = (TValue)LuaTools.NormalizeObject(value, key);
			}
		}

		public void Add(TKey key, TValue value)
		{
			_dic.Add(key, (TValue)LuaTools.NormalizeObject(value, key));
		}

		public bool ContainsKey(TKey key)
		{
			return _dic.ContainsKey(key);
		}

		public bool Remove(TKey key)
		{
			return _dic.Remove(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _dic.TryGetValue(key, out value);
		}

		public int Count
		{
			get
			{
				return _dic.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return _collection.IsReadOnly;
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			_collection.Add(new KeyValuePair<TKey, TValue>(item.Key, (TValue)LuaTools.NormalizeObject(item.Value, item.Key)));
		}

		public void Clear()
		{
			_dic.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return _collection.Contains(item);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			_collection.CopyTo(array, arrayIndex);
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return _collection.Remove(item);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _dic.GetEnumerator();
		}

		public bool IsFixedSize
		{
			get
			{
				return _idic.IsFixedSize;
			}
		}

		public object this[object key]
		{
			get
			{
				return _idic[key];
			}
			set
			{
				_idic[key] = (TValue)LuaTools.NormalizeObject(value, key);
			}
		}

		public void Add(object key, object value)
		{
			_idic.Add(key, (TValue)LuaTools.NormalizeObject(value, key));
		}

		public bool Contains(object key)
		{
			return _idic.Contains(key);
		}

		public void Remove(object key)
		{
			_idic.Remove(key);
		}

		public bool IsSynchronized
		{
			get
			{
				return _idic.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return _idic.SyncRoot;
			}
		}

		public void CopyTo(Array array, int index)
		{
			_idic.CopyTo(array, index);
		}

		/// <summary>
		/// Serialization writes only the inner dictionary's data.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			_dic.GetObjectData(info, context);
		}

		public void OnDeserialization(object sender)
		{
			_dic.OnDeserialization(sender);
		}
	}

	/// <summary>
	/// Adds the ILuaTable interface to a NormalizedDictionary without changing its behaviour;
	/// NormalizeObject builds these from LuaTable values.
	/// </summary>
	[Serializable]
	[DoNotToLua]
	public class NormalizedLuaTable<TKey, TValue> : NormalizedDictionary<TKey, TValue>, ILuaTable
	{
		public NormalizedLuaTable()
		{
		}
	}


	[Serializable]
	[DoNotToLua]
	public class NormalizedList<T> : IList<T>, IList, INormalizedObject
	{
		protected IList<T> _list;
		protected IList _ilist;


		public NormalizedList() : this(new List<T>())
		{
		}

		/// <summary>
		/// A null list leaves both fields unset. NormalizedArray relies on this and installs its
		/// array afterwards with setList.
		/// </summary>
		public NormalizedList(IList<T> list)
		{
			if (list == null) return;

			_list = list;
			_ilist = _list as IList;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		object IList.this[int index]
		{
			get
			{
				return _ilist[index];
			}
			set
			{
				_ilist[index] = (T)LuaTools.NormalizeObject(value, index);
			}
		}

		protected void setList(IList<T> list)
		{
			_list = list;
			_ilist = _list as IList;
		}


		public T this[int index]
		{
			get
			{
				return _list[index];
			}
			set
			{
				_list[index] = (T)LuaTools.NormalizeObject(value, index);
			}
		}

		public int IndexOf(T item)
		{
			return _list.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			_list.Insert(index, (T)LuaTools.NormalizeObject(item, index));
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return _list.IsReadOnly;
			}
		}

		public void Add(T item)
		{
			// No index is known here, so the text "Add" labels any error message instead.
			_list.Add((T)LuaTools.NormalizeObject(item, "Add"));
		}

		/// <summary>
		/// Called by NormalizeObject with the element's position, so its error message can name it.
		/// </summary>
		public void Add(T item, int normalizeKey)
		{
			_list.Add((T)LuaTools.NormalizeObject(item, normalizeKey));
		}

		public void Clear()
		{
			_list.Clear();
		}

		public bool Contains(T item)
		{
			return _list.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item)
		{
			return _list.Remove(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}



		public bool IsFixedSize
		{
			get
			{
				return _ilist.IsFixedSize;
			}
		}

		public int Add(object value)
		{
			return _ilist.Add((T)LuaTools.NormalizeObject(value, "Add"));
		}

		public bool Contains(object value)
		{
			return _ilist.Contains(value);
		}

		public int IndexOf(object value)
		{
			return _ilist.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			// The text "Insert", not index, labels the error message here.
			_ilist.Insert(index, (T)LuaTools.NormalizeObject(value, "Insert"));
		}

		public void Remove(object value)
		{
			_ilist.Remove(value);
		}

		public bool IsSynchronized
		{
			get
			{
				return _ilist.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return _ilist.SyncRoot;
			}
		}

		public void CopyTo(Array array, int index)
		{
			_ilist.CopyTo(array, index);
		}
	}

	[Serializable]
	[DoNotToLua]
	public class NormalizedArray<T> : NormalizedList<T>
	{
		protected T[] _value;

		/// <summary>
		/// The size is fixed at construction. Inherited Add, Insert and Remove reach the array's
		/// IList implementation, which throws NotSupportedException.
		/// </summary>
		public NormalizedArray(int size) : base(null)
		{
			_value = new T[size];
			setList(_value);
		}

		/// <summary>
		/// Applies only when the object is typed as NormalizedArray. Through NormalizedList or an
		/// interface, the base indexer runs on the same array with the same normalization.
		/// </summary>
		public T this[int index]
		{
			get
			{
				return _value[index];
			}
			set
			{
				_value[index] = (T)LuaTools.NormalizeObject(value, index);
			}
		}

		public int Count
		{
			get
			{
				return _value.Length;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return _value.IsReadOnly;
			}
		}
	}
}
