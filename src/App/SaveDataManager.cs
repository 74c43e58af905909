/*
 * Keeps at most one in-memory save object per concrete type and moves it to and from local
 * storage. Save records the object in the list, binary-serializes it and hands the bytes, with the
 * object's version and key, to SaveDataHelper. Load reads the bytes back, deserializes them and
 * records the result, or records a fresh default when nothing usable is found. File names come
 * from an MD5 string of the type's own file name, and both coroutines finish with an EndEnumerator
 * that carries the outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using System.IO;
using System.Text;

namespace App
{
    /// <summary>
    /// セーブデータ集
    /// </summary>
    public class SaveDataManager : SingletonGO<SaveDataManager>
    {
        private List<ISaveDataBase> m_SaveDataList = new List<ISaveDataBase>();

        public void ClearAll()
        {
            m_SaveDataList.Clear();
        }

        /// <summary>
        /// 保存データの所持確認
        /// </summary>
        public bool Contain<T>() where T : class,ISaveDataBase
        {
            T newSaveData = GetData<T>();
            return (null == newSaveData) ? false : true;
        }

        /// <summary>
        /// 取得
        /// </summary>
        public T GetData<T>() where T : class,ISaveDataBase
        {
            // Matches the exact runtime type, so a stored subclass is not returned for its base
            // type; the caller gets a Clone, and edits reach the stored copy only through AddData
            // or Save.
            for( int i=0;i<m_SaveDataList.Count;i++)
            {
                ISaveDataBase prm = m_SaveDataList[i];
                if( prm == null )
                {
                    continue;
                }

                if (prm.GetType() == typeof(T))
                {
                    return prm.Clone() as T;
                }
            }
            return null;
        }

        /// <summary>
        /// 値追加
        /// </summary>
        public void AddData<T>(T newData) where T:class ,ISaveDataBase
        {
            // Replaces the entry of the same runtime type or appends, which keeps one entry per
            // type; null slots are skipped.
            for (int i = 0; i < m_SaveDataList.Count; i++)
            {
                ISaveDataBase prm = m_SaveDataList[i];
                if (prm == null)
                {
                    continue;
                }

                if (prm.GetType() == newData.GetType())
                {
                    m_SaveDataList[i] = newData;
                    return;
                }
            }
            m_SaveDataList.Add(newData);
        }

        /// <summary>
        /// 上書き保存
        /// </summary>
        public EnhancedEnumerator Save<T>(T data) where T : class, ISaveDataBase,new()
        {
            // A null object logs an error and returns null instead of a coroutine, and nothing is
            // stored.
            if (data == null)
            {
				AppDbg.Debug.LogError("Save Data is null");
                return null;
            }
            this.AddData<T>(data);
            return _Save<T>(data).AsEnhanced();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public EnhancedEnumerator Save<T>() where T : class,ISaveDataBase,new()
        {
            // 確保されているデータを保存
            T data = GetData<T>() ?? new T();
            // Saves the stored object, or a freshly constructed default when none is held, and
            // registers that default too.
            this.AddData<T>(data);
            return _Save<T>(data).AsEnhanced();
        }
        private IEnumerator _Save<T>(T data) where T : class,ISaveDataBase
        {
            using (System.IO.MemoryStream memstm = new System.IO.MemoryStream())
            {
                // バイナリシリアライズ
                if (false == CommonUtility.BinaryFormatterSerialize(memstm, data))
                {
                    // A serialization failure ends the coroutine with false and writes nothing.
                    yield return new EndEnumerator(false);
                    yield break;
                }

                // セーブ
                string filename = GetDataFileName(data);
                EnhancedEnumerator coroutine = SaveDataHelper.DataSave(filename, data.GetVersion(), data.GetCryptKey(), memstm.ToArray());
                while (coroutine.MoveNext())
                {
                    // The helper's intermediate values are not forwarded; only its final Current
                    // is passed on in the EndEnumerator.
                    yield return null;
                }
                yield return new EndEnumerator(coroutine.Current);
            }
        }

        /// <summary>
        /// データ読み込み
        /// </summary>
        public EnhancedEnumerator Load<T>() where T : class,ISaveDataBase,new()
        {
            return _Load<T>().AsEnhanced();
        }
        private IEnumerator _Load<T>() where T : class, ISaveDataBase ,new()
        {
            // 読みに行くデータ名作成
            T loadClass = new T();
            // A fresh instance supplies the file name and the key, so Load takes the key from a
            // default T, while Save takes it from the instance being saved.
            string filename = GetDataFileName(loadClass);

            // ローカルセーブからロード
            EnhancedEnumerator coroutine = SaveDataHelper.DataLoad(filename, loadClass.GetCryptKey(), 4194304);
            while (coroutine.MoveNext())
            {
                yield return null;
            }

            // データ取り出し
            SaveDataHelper.DataContainer container = coroutine.Current as SaveDataHelper.DataContainer;
            // Missing data, like a failed deserialize below, registers the default instance so
            // GetData works afterwards, and the coroutine ends with false.
            if (container == null || container.data == null)
            {
                // データ無いので初期化
                AddData<T>(loadClass);
                yield return new EndEnumerator(false);
                yield break;
            }

            using (System.IO.MemoryStream memstm = new System.IO.MemoryStream(container.data))
            {
                // デシリアライズ
                T data = CommonUtility.BinaryFormatterDeserialize(memstm) as T;
                if (data == null)
                {
                    DebugLog.PrintErrorZenlavan("Deserialize error");
                    AddData<T>(loadClass);
                    yield return new EndEnumerator(false);
                    yield break;
                }

                // 追加
                AddData<T>(data);
                // On success the loaded object replaces any earlier one of its type and is also
                // the coroutine's final value.
                yield return new EndEnumerator(data);
            }
        }

        /// <summary>
        /// 上記系クラスのファイル名作成
        /// </summary>
        private static string GetDataFileName<T>(T loadClass) where T : class, ISaveDataBase
        {
            // The type's file-name string is encoded as UTF-16 bytes and turned into an MD5 string
            // under a constant path prefix, so the stored name does not show the file-name string.
            byte[] date = System.Text.Encoding.Unicode.GetBytes(loadClass.GetFileName());
            string result = CommonUtility.MakeMD5String(date, 0);
            string filename = "<doc>/" + result;
            return filename;
        }
    }
}
