/*
 * Per-scene adventure configuration component that holds a text asset, a default background name,
 * a bundle path pattern, an image list and a list of sequence commands. GetTextSource exposes the
 * asset's text.
 */
using System.Collections.Generic;

using UnityEngine;

namespace App
{
    /// <summary>
    /// アドベンチャー実行設定テーブル
    /// </summary>
    [System.Serializable]
    public class AdventureSetting : MonoBehaviour
    {
        [SerializeField, Header("シーケンスソース")]
        private TextAsset m_TxtSource = null;
        [Header("デフォルト背景ファイル名")]
        public string mBG = "UI_ADV_BG_01";
        /// <summary>
        /// A {0} placeholder in this pattern is meant to be filled with an image name.
        /// </summary>
        [Header("キャラ画像のバンドル名 ({0}: 画像名)")]
        public string mChapterPath = string.Empty;
        [Header("使用画像リスト")]
        public List<string> mImageList = new List<string>();

        [Header("実行命令")]
        public List<AdventureSystem.AdvSequence> mAdvSeqPlayList = new List<AdventureSystem.AdvSequence>();
               
        public string GetTextSource()
        {
            // An unassigned asset yields an empty string, so callers always get non-null text.
            if (null == m_TxtSource) {
                return string.Empty;
            }
            return m_TxtSource.text;
        }
    }
}
