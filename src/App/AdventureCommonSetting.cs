/*
 * Holds shared adventure text defaults as public serializable fields: per-character delays for
 * normal and auto play, auto page-advance timing, default message size and a sequence string.
 * Nothing in this class reads these values.
 */
using UnityEngine;

namespace App
{
    [System.Serializable]
    public class AdventureCommonSetting : LocalSystem<AdventureCommonSetting>
    {
        [Header("1文字進行間隔（単位秒）")]
        public float TEXT_RUN_INTERVAL = 0.05f;
        [Header("オート時1文字進行間隔（単位秒）")]
        public float TEXT_AUTO_RUN_INTERVAL = 0.02f;
        [Header("オート時最小ページ進行間隔（単位秒）")]
        public float TEXT_AUTO_PAGE_BASE = 1.0f;
        [Header("オート時1文字ごとに加算するページ進行間隔（単位秒）")]
        public float TEXT_AUTO_PAGE_INTERVAL = 0.04f;
        [Header("デフォルト文字サイズ")]
        public int   MESSAGE_SIZE = 30;
        
        [Header("シーケンス文字列")]
        public string SEQ_NUM = "00001001a";
    }
}
