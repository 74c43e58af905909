/*
 * Unity component that only holds two asset bundle handle references for other code to set or
 * read.
 */
using UnityEngine;
using Zenlavan;

namespace App
{
    /// <summary>
    /// ホームカード.
    /// </summary>
    public class HomeCard : MonoBehaviour
    {
        public AssetBundleHandleBase homeCardHandle;    // ホームカードハンドル
        public AssetBundleHandleBase homeCardBGHandle;  // ホームカード背景ハンドル
    }
}
