/*
 * Loads UI sprite data and texture bundles and hands them out by enum key. LoadAssetBundle builds
 * a chain that first opens the shared sprite bundle and then, for each SPRITE_TYPE not yet in
 * m_DataList, loads a named prefab from it and stores its UISpriteList component; GetData reads
 * that dictionary afterwards. Separately, the constructor maps every TEX_TYPE to a TEX_BUNDLE
 * naming a per-type bundle, and LoadTextureBundle loads all of them in enum order into each
 * entry's mHandle. ClearAll empties the sprite dictionary and releases the quest boss texture
 * bundle alone.
 */
using AppDbg;
using System;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine;

namespace App
{
    public class SpriteManager : SingletonGO<SpriteManager>
    {
        /// <summary>
        /// Each value is a key of m_DataList filled by exactly one step of LoadAssetBundle; a value
        /// with no matching step is never loaded, and GetData returns null for it.
        /// </summary>
        public enum SPRITE_TYPE
        {
            CHR_FACE,     //!< 汎用顔アイコン
            BATTLE_ICON,  //!< 戦闘用アイコン
            ICON_CARD_RARE,    //!< カード用レア度
            ICON_CARD_RAREBG,    //!< カード用レア背景
            ICON_HIDE,
            ICON_SKILL,
            ICON_USE,  //!< 化身使用回数アイコン
            ICON_TYPE, //!< 属性アイコン
            ICON_TRICK_STATUS, //!< 奥義ステータスアイコン
            ICON_TRICK_BG,//!< 奥義背景アイコン
            ICON_ITEM,//!< アイテムアイコン
            ICON_BILL_RARE,//!< 超絶レア度アイコン
            ICON_BILL_RAREBG,//!< 超絶レア背景アイコン
            BATTLE_RESULT, //!< バトルリザルトアイコン
            ICON_ITEM_MINI, //!< アイテム小アイコン
            ICON_LIMIT, //!< 「限界突破」アイコン
            ICON_QUEST_RANK, //!< クエストランク
        }
        /// <summary>
        /// Values are used as consecutive integers: LoadTextureBundle casts 0 up to TEX_TYPE_MAX -
        /// 1 back to this enum, so every value before TEX_TYPE_MAX needs an entry in the
        /// constructor's dictionary or the lookup there throws.
        /// </summary>
        public enum TEX_TYPE
        {
            ADV_COMP,
            ALPHA,
            BATTLE_3D,
            BATTLE_16,
            BATTLERESULT_16,
            CMN_16,
            CMN_COMP,
            CMN_ITEM,
            CMN_ITEM_MINI,
            DOUJOU_16,
            DOUJOU_COMP,
            GASHA_16,
            ICON_BATTLE_FACE,
            ICON_BATTLE_ICON_16,
            ICON_QUEST_BG,
            ICON_QUEST_BOSS,
            ICON_RARE_16,
            LOGINBONUS,
            MENU_COMP,
            QUEST_16,
            /// <summary>
            /// Loop bound only; it has no bundle entry and has to stay last.
            /// </summary>
            TEX_TYPE_MAX
        }
        /// <summary>
        /// Pairs a bundle name stem with the handle loaded for it; mHandle stays null until
        /// LoadTextureBundle's callback for this entry runs.
        /// </summary>
        [Serializable]
        public class TEX_BUNDLE
        {
            public string mBundleName;
            public AssetBundleHandleBase mHandle;

            public TEX_BUNDLE(string name)
            {
                mBundleName = name;
                mHandle = null;
            }
            /// <summary>
            /// Builds the load path from the stem, so "adv_comp" gives
            /// "ui/sprites/adv_comp.assetbundle"; the string is rebuilt on every call.
            /// </summary>
            public string getBundleName()
            {
                {
                    var str = "ui/sprites/{0}.assetbundle";
                    return String.Format(str, mBundleName);
                }
            }
        }

        /// <summary>
        /// Sprite lists by type; an entry exists once its load step found a GameObject prefab, and
        /// ClearAll empties the whole dictionary.
        /// </summary>
        Dictionary<SPRITE_TYPE, UISpriteList> m_DataList;
        /// <summary>
        /// Handle of the shared sprite bundle, set by the first step of LoadAssetBundle and read by
        /// the load delegate of each later step in that chain.
        /// </summary>
        AssetBundleHandleBase m_ABHandle;
        [SerializeField]
        public readonly Dictionary<TEX_TYPE, TEX_BUNDLE> m_TexBundleList;

        /// <summary>
        /// Being readonly, m_TexBundleList can only be assigned here; later code changes the
        /// mHandle fields of its entries, not the dictionary itself.
        /// </summary>
        public SpriteManager()
        {
            m_DataList = new Dictionary<SPRITE_TYPE, UISpriteList>();
            // The stems mostly match the lowercased enum names, but LOGINBONUS uses
            // "loginbonus_tex" and ICON_BATTLE_ICON_16 uses "icon_battleicon_16". Dictionary.Add
            // throws on a repeated key, so each TEX_TYPE may appear only once.
            var texBundle = new Dictionary<TEX_TYPE, TEX_BUNDLE>();
            texBundle.Add(TEX_TYPE.ADV_COMP, new TEX_BUNDLE("adv_comp"));
            texBundle.Add(TEX_TYPE.ALPHA, new TEX_BUNDLE("alpha"));
            texBundle.Add(TEX_TYPE.BATTLE_3D, new TEX_BUNDLE("battle_3d"));
            texBundle.Add(TEX_TYPE.BATTLE_16, new TEX_BUNDLE("battle_16"));
            texBundle.Add(TEX_TYPE.BATTLERESULT_16, new TEX_BUNDLE("battleresult_16"));
            texBundle.Add(TEX_TYPE.CMN_16, new TEX_BUNDLE("cmn_16"));
            texBundle.Add(TEX_TYPE.CMN_COMP, new TEX_BUNDLE("cmn_comp"));
            texBundle.Add(TEX_TYPE.CMN_ITEM, new TEX_BUNDLE("cmn_item"));
            texBundle.Add(TEX_TYPE.CMN_ITEM_MINI, new TEX_BUNDLE("cmn_item_mini"));
            texBundle.Add(TEX_TYPE.DOUJOU_16, new TEX_BUNDLE("doujou_16"));
            texBundle.Add(TEX_TYPE.DOUJOU_COMP, new TEX_BUNDLE("doujou_comp"));
            texBundle.Add(TEX_TYPE.GASHA_16, new TEX_BUNDLE("gasha_16"));
            texBundle.Add(TEX_TYPE.ICON_BATTLE_FACE, new TEX_BUNDLE("icon_battle_face"));
            texBundle.Add(TEX_TYPE.ICON_BATTLE_ICON_16, new TEX_BUNDLE("icon_battleicon_16"));
            texBundle.Add(TEX_TYPE.ICON_QUEST_BG, new TEX_BUNDLE("icon_quest_bg"));
            texBundle.Add(TEX_TYPE.ICON_QUEST_BOSS, new TEX_BUNDLE("icon_quest_boss"));
            texBundle.Add(TEX_TYPE.ICON_RARE_16, new TEX_BUNDLE("icon_rare_16"));
            texBundle.Add(TEX_TYPE.LOGINBONUS, new TEX_BUNDLE("loginbonus_tex"));
            texBundle.Add(TEX_TYPE.MENU_COMP, new TEX_BUNDLE("menu_comp"));
            texBundle.Add(TEX_TYPE.QUEST_16, new TEX_BUNDLE("quest_16"));
            m_TexBundleList = texBundle;
        }

        /// <summary>
        /// Emptying the sprite dictionary makes the next LoadAssetBundle load every SPRITE_TYPE
        /// again; of the texture bundles only ICON_QUEST_BOSS is unloaded, and the other handles
        /// and m_ABHandle are kept.
        /// </summary>
        public void ClearAll()
        {
            m_DataList.Clear();
            // The indexer throws KeyNotFoundException for a missing key; the constructor adds
            // ICON_QUEST_BOSS, so this lookup succeeds.
            var data = m_TexBundleList[TEX_TYPE.ICON_QUEST_BOSS];
            if (data != null)
            {
                if (data.mHandle != null)
                {
                    data.mHandle.UnloadAssets(true);
                    // Clearing the reference makes a second ClearAll skip the unload instead of
                    // calling UnloadAssets on the same handle again.
                    data.mHandle = null;
                }
            }
        }

        /// <summary>
        /// Returns null and logs a warning when type has not been loaded; it can also return null
        /// for a loaded type whose prefab had no UISpriteList.
        /// </summary>
        public UISpriteList GetData(SPRITE_TYPE type = SPRITE_TYPE.CHR_FACE)
        {
            if (!m_DataList.ContainsKey(type))
            {
                // The logged name is this component's GameObject name, not the requested type.
                AppDbg.Debug.LogWarning("GetData : data not found, " + name);
                return null;
            }
            return m_DataList[type];
        }

        /// <summary>
        /// The chain opens the sprite bundle first and sets m_ABHandle, which every later step's
        /// LoadAssetAsync delegate reads.
        /// </summary>
        public CoroutineManager.Serializer LoadAssetBundle()
        {
            return CoroutineManager.BeginSerializer()
                .Add(ResourceLoader.LoadAssetBundlePPF("ui/common/sprite.assetbundle"),
                (handle) =>
                {
                    // A result that is not an AssetBundleHandleBase leaves m_ABHandle null, and
                    // then a CoroutineManager.Break is returned instead of null, since each later
                    // step calls LoadAssetAsync on m_ABHandle.
                    m_ABHandle = handle as AssetBundleHandleBase;
                    if (m_ABHandle == null)
                    {
                        return new CoroutineManager.Break();
                    }
                    return null;
                })
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.CHR_FACE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Face"),
                (at) =>
                {
                    // The surrounding If step requires the key to be absent from m_DataList, which
                    // keeps the Add below from hitting an existing key. If the result is not an
                    // AssetBundleAssetObject, or its Asset is not a GameObject, nothing is stored
                    // and the type stays absent, so the next LoadAssetBundle call tries it again.
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            // GetComponent returns null when the prefab has no UISpriteList, and
                            // that null is still stored, so the key then counts as loaded and is
                            // not retried.
                            m_DataList.Add(SPRITE_TYPE.CHR_FACE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.BATTLE_ICON), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Battle"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.BATTLE_ICON, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_CARD_RARE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Card_Rare"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_CARD_RARE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_CARD_RAREBG), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Card_RareBG"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_CARD_RAREBG, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_HIDE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Hide"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_HIDE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_SKILL), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_skill"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_SKILL, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_USE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Tex"),
                (at) =>
                {
                    // ICON_USE is filled from the prefab named "Icon_Tex".
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_USE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_TYPE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Type"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_TYPE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_TRICK_STATUS), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Trick_Status"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_TRICK_STATUS, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_TRICK_BG), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Trick_Bg"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_TRICK_BG, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_ITEM), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Item"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_ITEM, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_BILL_RARE), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Bill_Rare"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_BILL_RARE, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_BILL_RAREBG), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Bill_RareBG"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_BILL_RAREBG, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.BATTLE_RESULT), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Battle_Result"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.BATTLE_RESULT, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_ITEM_MINI), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Item_Mini"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_ITEM_MINI, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_LIMIT), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Limit"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            m_DataList.Add(SPRITE_TYPE.ICON_LIMIT, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ))
                .Add(CoroutineManager.If(() => !m_DataList.ContainsKey(SPRITE_TYPE.ICON_QUEST_RANK), CoroutineManager.Coroutine(
                () => m_ABHandle.LoadAssetAsync<GameObject>("Icon_Quest_Rank"),
                (at) =>
                {
                    var abAsset = at as AssetBundleAssetObject;
                    if (abAsset != null)
                    {
                        var val = abAsset.Asset as GameObject;
                        if (val != null)
                        {
                            // Last step of the chain; a new SPRITE_TYPE needs its own step like
                            // this one, with the same key in the If guard and in Add.
                            m_DataList.Add(SPRITE_TYPE.ICON_QUEST_RANK, val.GetComponent<UISpriteList>());
                        }
                    }
                    return null;
                })
                ));
        }

        /// <summary>
        /// Queues one load per texture bundle in enum order and returns the serializer's
        /// enumerator; each handle is written into the TEX_BUNDLE object held by m_TexBundleList,
        /// so ClearAll and other readers of that dictionary see it.
        /// </summary>
        public EnhancedEnumerator LoadTextureBundle()
        {
            var ser = CoroutineManager.BeginSerializer();
            for (int i = 0; i < (int)TEX_TYPE.TEX_TYPE_MAX; i++)
            {
                // bundle is declared inside the loop body, so each callback captures its own
                // entry; the loop counter i is not captured.
                var bundle = m_TexBundleList[(TEX_TYPE)i];
                ser.Add(ResourceLoader.LoadAssetBundlePPF(bundle.getBundleName()), (handle) =>
                {
                    // The result is not checked: anything other than an AssetBundleHandleBase
                    // leaves mHandle null, and the callback returns null just as it does when the
                    // handle is set.
                    bundle.mHandle = handle as AssetBundleHandleBase;
                    return null;
                });
            }
            return ser.GetEnumerator();
        }
    }
}
