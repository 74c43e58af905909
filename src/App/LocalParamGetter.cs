/*
 * Gives callers a typed, read-only view of one parameter table that LocalParamManager has already
 * loaded. The constructor fetches the shared dictionary by type name or by the given name, and
 * lookups, count and enumeration read it directly. If the manager or the table is missing, the
 * dictionary stays null and every member behaves as empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AppDbg;
using Debug = AppDbg.Debug;

namespace App
{
    /// <summary>
    /// ローカルパラメータ 検索用クラス、呼び出し元に提供する
    /// </summary>
    public class LocalParamGetter<TData> : IEnumerable<TData> where TData : LocalParamBase
    {
        private Dictionary<string, LocalParamBase> m_ParamList;

        // コンストラクタ
        public LocalParamGetter(string name = null)
        {
            LocalParamManager prmMng = LocalParamManager.Instance;
            if (null == prmMng)
            {
                Debug.LogError("localParamMng not created");
                return;
            }

            // The manager's dictionary is held by reference and never fetched again, so the table
            // must be loaded with LoadData before construction.
            m_ParamList = prmMng.GetData<TData>(name);
        }

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}

        // データを保持しているか
        public bool HasData
        {
            get
            {
                return !(null == m_ParamList);
            }
        }

        // 値を取得する
        public TData Get(string index)
        {
            // A null, empty or unknown index logs a warning and returns null; a stored item that
            // is not a TData also yields null through the as cast.
            if (Contains(index) == false)
            {
                Debug.LogWarning("LocalParamGetter not found : {0}", index);
                return null;
            }

            return m_ParamList[index] as TData;
        }

        // 有効データ数
        public int Count
        {
            get
            {
                if (null == m_ParamList)
                {
                    return 0;
                }
                return m_ParamList.Count;
            }
        }

        // 指定indexの値を保持しているか
        public bool Contains(string index)
        {
            if (string.IsNullOrEmpty(index))
            {
                return false;
            }

            if (null == m_ParamList)
            {
                return false;
            }

            return m_ParamList.ContainsKey(index);
        }

        // IEnumelatorを使っていろいろ
        public IEnumerator<TData> GetEnumerator()
        {
            if (null == m_ParamList)
            {
                yield break;
            }

            // Yields the values only, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, LocalParamBase> res in m_ParamList)
            {
                yield return res.Value as TData;
            }
            yield break;
        }
    }
}
