/*
 * Unity component holding one float scale value and one asset bundle handle.
 */
using UnityEngine;
using Zenlavan;

namespace App
{
    /// <summary>
    /// ホームキャラ.
    /// </summary>
    public class HomeChr : MonoBehaviour
    {
        public float   homeChrScale;
        public AssetBundleHandleBase   homeChrHandle;
    }
}
