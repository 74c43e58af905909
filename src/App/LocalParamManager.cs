/*
 * Loads parameter tables on demand and caches them by name. LoadData first makes sure the shared
 * parameter asset bundle is open, then reads a text asset of the same name from it. It
 * deserializes that text into a TData array through a job-manager task and stores the records in a
 * dictionary keyed by each record's index. GetData hands out that cached dictionary, which is how
 * LocalParamGetter reads it. The bundle handle is opened once and reused until ClearAll.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;
using AppDbg;
using Debug = AppDbg.Debug;

namespace App
{
    /// <summary>
    /// LocalParam数値 マネージャ
    /// </summary>
    public class LocalParamManager : Zenlavan.SingletonGO<LocalParamManager>
    {
        private Zenlavan.AssetBundleHandleBase m_ABHandle = null;
        private Dictionary<string, Dictionary<string, LocalParamBase>> m_DataList = new Dictionary<string, Dictionary<string, LocalParamBase>>();

        // クリア
        public void ClearAll()
        {
            // Dropping the handle as well makes the next LoadData open the bundle again.
            m_DataList.Clear();
            m_ABHandle = null;
        }

        // プロパティデータ取得
        public Dictionary<string, LocalParamBase> GetData<TData>(string name = null)
        {
            // The name defaults to the type's name and must match the one given to LoadData; a
            // table that is not loaded logs a warning and returns null. The cached dictionary
            // itself is returned, not a copy.
            System.Type type = typeof(TData);
            if (string.IsNullOrEmpty(name))
            {
                name = type.Name;
            }
            if (m_DataList.ContainsKey(name) == false)
            {
                Debug.LogWarning("GetData : data not found, " + name);
                return null;
            }
            return m_DataList[name];
        }

        // パラメータ用AB読み込み
        private Zenlavan.EnhancedEnumerator LoadAssetBundle()
        {
            return _LoadAssetBundle().AsEnhanced();
        }
        private IEnumerator _LoadAssetBundle()
        {
            // Once a handle is held, the bundle is not requested again.
            if (m_ABHandle != null)
            {
                yield break;
            }
            Zenlavan.EnhancedEnumerator coroutine = Zenlavan.ResourceLoader.LoadAssetBundlePPF("localparam/data.assetbundle");
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            // The loader's last Current value is taken as the handle; any other value leaves it
            // null and logs an error.
            m_ABHandle = coroutine.Current as Zenlavan.AssetBundleHandleBase;
            if (m_ABHandle == null)
            {
                Debug.LogError("localparam/data.assetbundle not found");
                yield break;
            }
            yield break;
        }

        // データ読み込み
        public Zenlavan.EnhancedEnumerator LoadData<TData>(string bundlename = null) where TData : LocalParamBase
        {
            return _LoadData<TData>(bundlename).AsEnhanced();
        }
        private IEnumerator _LoadData<TData>(string bundlename) where TData:LocalParamBase
        {
            System.Type type = typeof(TData);
            if (string.IsNullOrEmpty(bundlename))
            {
                bundlename = type.Name;
            }

			// Tables already cached are left as they are, so repeat calls finish at once without
			// reloading.
			if( m_DataList.ContainsKey(bundlename) == false )
            {
                // 先にパラメータ用ABを読み込む
                Zenlavan.EnhancedEnumerator coroutine = LoadAssetBundle();
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }

                // 指定の名前のデータ読み込み
                Debug.Log("LocalParamLoad : {0}", bundlename);
                // The table name doubles as the asset name inside the bundle.
                coroutine = m_ABHandle.LoadAssetAsync<TextAsset>(bundlename);
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                Zenlavan.AssetBundleAssetObject assetObj = coroutine.Current as Zenlavan.AssetBundleAssetObject;
                if (assetObj == null)
                {
                    Debug.LogError("{0} not found", bundlename);
                    yield break;
                }
                TextAsset asset = assetObj.Asset as TextAsset;
                if (null == asset)
				{
					Debug.LogError("{0} not found", bundlename);
                    yield break;
                }

                // デシリアライズ
                Zenlavan.JobManager.TaskJsonToObject task = Zenlavan.Singleton<Zenlavan.JobManager>.GetInstance(true).AddCreateTaskJsonToObject(typeof(TData[]), asset.text, null);
                if (task == null)
                {
                    Debug.LogError("{0} can't create task", bundlename);
                    yield break;
                }
                // Yields one CriticalEnumerator per wait step until the task completes.
                while (task.IsCompleted == false)
                {
                    yield return new Zenlavan.CriticalEnumerator();
                }

                // 元データ取得
                TData[] listData = task.Object as TData[];
                uint count = 0;

                // ディクショナリ化（index無ければインクリメント値）
                Dictionary<string, LocalParamBase> dict = new Dictionary<string, LocalParamBase>();
                for (int i = 0; i < listData.Length; i++)
                {
                    TData prm = listData[i];
                    // The counter advances for every record, named or not, so records with index
                    // "", "a", "" get keys "0", "a", "2"; a repeated key overwrites the earlier
                    // record.
                    string index = count.ToString();
                    ++count;
                    if (string.IsNullOrEmpty(prm.index) == false)
                    {
                        index = prm.index;
                    }
                    dict[index] = prm;
                }

                // 登録
                m_DataList[bundlename] = dict;
            }

            yield break;
        }
    }
}
