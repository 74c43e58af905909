/*
 * Holds the user's material stock. When the full fetch returns, each entry gets its type and
 * iconName from the MasterMaterial master data, and only entries found there are kept; then flag
 * 16 is passed to ClrNeedUpdateF. Lookups search by materialId, by type, or for the two evolution
 * types. All lookups return null while the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App
{
    public class UDMaterialData : IUserDataBase
    {
        List<MaterialData> mMaterialList = new List<MaterialData>();

        public UDMaterialData() { }

        public void Clear()
        {
            mMaterialList.Clear();
        }

        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
            // ユーザー素材データを全て取得
            var callGetMaterial = new API_GetMaterialUserData(ApiMaterialCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetMaterial.CallCoroutine(false)), null);
        }

        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiMaterialCBComplete(string result_info, int result_code, API_GetMaterialUserData.ResultData result)
        {
            // The list is rebuilt from scratch on every response.
            mMaterialList.Clear();

            // 取得データのlistにmaterialのtypeとicon名を紐付け
            foreach (MaterialData data in result.dataList)
            {
                // マスターデータクラスを取得
                MasterMaterial masterMaterial = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterMaterial)) as MasterMaterial;
                // The master table is looked up again for each entry. If it is missing, every
                // entry is skipped and the list stays empty. An entry whose materialId has no
                // MaterialInfo is dropped as well.
                if (masterMaterial != null)
                {
                    // 該当素材id情報を取得
                    MasterMaterial.MaterialInfo info = masterMaterial.GetMaterialInfoFromID(data.materialId);
                    if (info != null)
                    {
                        // 引数データに設定
                        data.type = info.type;
                        // Writes into the response's own MaterialData objects, which are then
                        // stored. The type filters in GetMaterialDataListFromType and
                        // GetEvolutionMaterialDataList depend on the type set here.
                        data.iconName = info.iconName;
                        // ユーザーデータリストに設定
                        mMaterialList.Add(data);
                    }
                }
            }

            // 16u is the flag DATA_TYPE.UserDataDic assigns to UDMaterialData.
            SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF(16u);
        }

        /// <summary>
        /// 素材データListを取得.
        /// </summary>
        /// <returns></returns>
        public List<MaterialData> GetMaterialList()
        {
            return mMaterialList;
        }

        /// <summary>
        /// 素材IDから素材データを取得.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MaterialData GetMaterialDataFromID(int id)
        {
            // Null on an empty list or when no entry has this materialId.
            if (mMaterialList.Count <= 0)
            {
                return null;
            }
            return mMaterialList.Find(x => x.materialId == id);
        }
        
        /// <summary>
        /// 素材データListを取得.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<MaterialData> GetMaterialDataListFromType(int type)
        {
            // An empty list gives null. A loaded list with no entry of this type gives an empty
            // list from FindAll instead.
            if (mMaterialList.Count <= 0)
            {
                return null;
            }
            return mMaterialList.FindAll(x => x.type == type);
        }

        /// <summary>
        /// 進化素材データリストを取得.
        /// </summary>
        /// <returns></returns>
        public List<MaterialData> GetEvolutionMaterialDataList()
        {
            if (mMaterialList.Count <= 0)
            {
                return null;
            }
            // Keeps entries whose type is EVOLUTION or EVOLUTION_JP, with the same
            // null-versus-empty rule as GetMaterialDataListFromType.
            return mMaterialList.FindAll(x => x.type == (int)MasterMaterial.MATERIAL_TYPE.EVOLUTION ||
                                              x.type == (int)MasterMaterial.MATERIAL_TYPE.EVOLUTION_JP);
        }
    }
}
