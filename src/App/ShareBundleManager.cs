/*
 * Keeps two registries, one of asset bundle handles and one of prefab GameObjects, so other code
 * can register an item with AddData, look it up by bundle id or object name, and drop it again.
 * Lookups and name-based removals scan from the front, skip null slots and act on the first match.
 * Update prunes both lists once per frame, so a handle that reports IsDestroyed, or a slot that
 * has become null, falls out without an explicit Remove call.
 */
using Zenlavan;
using System.Collections.Generic;
using UnityEngine;

namespace App
{

    public class ShareBundleManager :SingletonGO<ShareBundleManager>
    {
        /// <summary>
        /// Public slot kept apart from m_ABundleList; none of this class's methods read or write
        /// it.
        /// </summary>
        public AssetBundleHandleBase mFontABundle = null;
        List<AssetBundleHandleBase> m_ABundleList = new List<AssetBundleHandleBase>();
        List<GameObject> m_PrefabList = new List<GameObject>();

        void Update()
        {
            // The index advances only when the entry is kept, because RemoveAt shifts later items
            // down: for [A, null, B] the null at index 1 is removed and B, now at index 1, is
            // checked without moving i.
            for (int i = 0; i < m_ABundleList.Count; )
            {
                var item = m_ABundleList[i];
                if (item == null)
                {
                    m_ABundleList.RemoveAt(i);
                    continue;
                }
                if (item.IsDestroyed)
                {
                    m_ABundleList.RemoveAt(i);
                    continue;
                }
                ++i;
            }
            for (int i = 0; i < m_PrefabList.Count; )
            {
                var item = m_PrefabList[i];
                // Unity overloads == for GameObject, so a prefab destroyed elsewhere compares
                // equal to null here and is removed along with true null slots.
                if (null == item)
                {
                    m_PrefabList.RemoveAt(i);
                    continue;
                }
                ++i;
            }
        }

        /// <summary>
        /// Only empties both lists and calls nothing on the handles or objects they held.
        /// </summary>
        public void ClearAll()
        {
            m_ABundleList.Clear();
            m_PrefabList.Clear();
        }

        /// <summary>
        /// Removes just the first handle whose BundleId equals name and then returns, so a second
        /// entry with the same id stays; an unknown name changes nothing.
        /// </summary>
        public void RemoveAB(string name)
        {
            for (int i = 0; i < m_ABundleList.Count; ++i)
            {
                var data = m_ABundleList[i];
                if (data == null)
                {
                    continue;
                }
                else
                {
                    if (data.BundleId == name)
                    {
                        m_ABundleList.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Matches on the GameObject's name, so of two prefabs sharing a name only the earlier one
        /// in the list is removed.
        /// </summary>
        public void RemovePrefab(string name)
        {
            for (int i = 0; i < m_PrefabList.Count; ++i)
            {
                GameObject data = m_PrefabList[i];
                if (null == data)
                {
                    continue;
                }
                else
                {
                    if (data.name == name)
                    {
                        m_PrefabList.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public void Remove(AssetBundleHandleBase ab)
        {
            m_ABundleList.Remove(ab);
        }

        public void Remove(GameObject go)
        {
            m_PrefabList.Remove(go);
        }

        /// <summary>
        /// Both Contain methods reuse the Get lookups and so share their first-match, null-skipping
        /// scan.
        /// </summary>
        public bool ContainAB(string name)
        {
            var data = GetDataAB(name);
            return !(null == data);
        }

        public bool ContainPrefab(string name)
        {
            var data = GetDataPrefab(name);
            return null != data;
        }

        public AssetBundleHandleBase GetDataAB(string name)
        {
            for (int i = 0; i < m_ABundleList.Count; ++i)
            {
                var data = m_ABundleList[i];
                if (data == null)
                {
                    continue;
                }
                else
                {
                    if (data.BundleId == name)
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        public GameObject GetDataPrefab(string name)
        {
            for (int i = 0; i < m_PrefabList.Count; ++i)
            {
                GameObject data = m_PrefabList[i];
                if (null == data)
                {
                    continue;
                }
                else
                {
                    if (data.name == name)
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Appends the handle unless List.Contains finds it already listed; the check runs only
        /// once the loop reaches a non-null entry, so into an empty list the handle is appended
        /// directly.
        /// </summary>
        public void AddData(AssetBundleHandleBase newData)
        {
            for (int i = 0; i < m_ABundleList.Count; ++i)
            {
                AssetBundleHandleBase handle = m_ABundleList[i];
                if (handle == null)
                {
                    continue;
                }
                else
                {
                    if (m_ABundleList.Contains(newData))
                    {
                        return;
                    }
                }
            }
            m_ABundleList.Add(newData);
        }

        public void AddData(GameObject newData)
        {
            for (int i = 0; i < m_PrefabList.Count; ++i)
            {
                GameObject data = m_PrefabList[i];
                if (null == data)
                {
                    continue;
                }
                else
                {
                    if (m_PrefabList.Contains(newData))
                    {
                        return;
                    }
                }
            }
            m_PrefabList.Add(newData);
        }
    }
}
