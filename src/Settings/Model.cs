/*
 * Serializable settings groups shown in the Unity inspector, mostly plain data with tooltips.
 * Debug_Setting answers whether a group/file pair is on its ignore list, using a hash set built
 * from the list on the first query. Keyword_Setting.replace expands <key> markers in text from its
 * keyword list, an optional per-call list and an optional callback. It resolves nested markers
 * innermost first by calling itself and repeats whole-text passes until nothing changes or MaxNest
 * is reached. Its lookup table is filled on the first lookup and kept for later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Zenlavan;

namespace Settings
{
    /// <summary>
    /// デバッグ設定セッティング
    /// </summary>
    [Serializable]
    public class Debug_Setting
    {
        /// <summary>
        /// 非デバッグ時のログモードの有無
        /// </summary>
        [Tooltip("非デバッグ時のログモードの有無")]
        public bool EnableNonDebugLogMode;

        /// <summary>
        /// エディタ上で ESC キー(バックボタン)の押下リピートの有無
        /// </summary>
        [Tooltip("エディタ上で ESC キー(バックボタン)の押下リピートの有無")]
        public bool EnableESCDownRepeatMode;

        /// <summary>
        /// UberAppConsole の有無
        /// </summary>
        [Tooltip("UberAppConsole の有無")]
        public bool EnableUberAppConsole = true;

        /// <summary>
        /// パックファイル無効化リストのデータ
        /// </summary>
        [Serializable]
        public class IgnorePackFileData
        {
            public string FileId;

            public string GroupId;

            public IgnorePackFileData(string groupId, string fileId)
            {
                GroupId = groupId;
                FileId = fileId;
            }

            /// <summary>
            /// XOR of both id hashes, so a pair with group and file swapped hashes the same and
            /// only the comparer's Equals tells them apart; Equals is not overridden here, so
            /// lookups go through IgnorePackFileDataComparer.
            /// </summary>
            public override int GetHashCode()
            {
                return GroupId.GetHashCode() ^ FileId.GetHashCode();
            }
        }

        /// <summary>
        /// Treats two entries as equal when both ids match as strings, which lets the ignore set
        /// find a freshly built probe object instead of needing the same instance.
        /// </summary>
        public class IgnorePackFileDataComparer : IEqualityComparer<Debug_Setting.IgnorePackFileData>
        {
            public bool Equals(Debug_Setting.IgnorePackFileData x, Debug_Setting.IgnorePackFileData y)
            {
                return (x.GroupId == y.GroupId) && (x.FileId == y.FileId);
            }

            public int GetHashCode(Debug_Setting.IgnorePackFileData obj)
            {
                return obj.GetHashCode();
            }
        }


        /// <summary>
        /// パックファイル無効化リスト
        /// </summary>
        [Tooltip("パックファイル無効化リスト")]
        public List<Debug_Setting.IgnorePackFileData> IgnorePackFileLoadPPFList = new List<Debug_Setting.IgnorePackFileData>();

        /// <summary>
        /// Built from IgnorePackFileLoadPPFList on the first check and kept afterwards, so entries
        /// added to the list after that first check are not seen.
        /// </summary>
        private HashSet<Debug_Setting.IgnorePackFileData> cacheIgnorePackFileLoadPPFHash;

        public bool CheckIgnorePackFileLoadPPF(string groupId, string fileId)
        {
            if(cacheIgnorePackFileLoadPPFHash == null) {
                // Duplicate list entries collapse into one set element here.
                cacheIgnorePackFileLoadPPFHash = new HashSet<Debug_Setting.IgnorePackFileData>(new Debug_Setting.IgnorePackFileDataComparer());
                foreach(var data in IgnorePackFileLoadPPFList) {
                    cacheIgnorePackFileLoadPPFHash.Add(data);
                }
            }
            // Argument order is group then file: an entry with GroupId "g" and FileId "f" matches
            // the call ("g", "f") but not ("f", "g").
            return cacheIgnorePackFileLoadPPFHash.Contains(new Debug_Setting.IgnorePackFileData(groupId, fileId));
        }

        /// <summary>
        /// エディッタ上でのストレージの空き容量(MB)
        /// </summary>
        [Tooltip("エディッタ上でのストレージの空き容量(MB)")]
        public float EditorStorageFreeSpaceMB = 1024f;
    }
    /// <summary>
    /// スクリプト用設定セッティング
    /// </summary>
    [Serializable]
    public class Script_Setting
    {
        /// <summary>
        /// FatalError になった際にロードされるシーン名
        /// </summary>
        [Tooltip("FatalError になった際にロードされるシーン名")]
        public string FatalErrorSceneName;

        /// <summary>
        /// デフォルトスクリプトシーンディレクトリ名
        /// </summary>
        [Tooltip("デフォルトスクリプトシーンディレクトリ名")]
        public string DefaultScriptSceneDirName = "Scenes";

        /// <summary>
        /// スクリプトモジュールのキャッシュの有無
        /// </summary>
        [Tooltip("スクリプトモジュールのキャッシュの有無")]
        public bool EnableCacheScriptModule = true;

        /// <summary>
        /// エディッタでの Lua JIT の有無
        /// </summary>
        [Tooltip("エディッタでの Lua JIT の有無")]
        public bool EnableLuaJITInEditor = true;
    }

    /// <summary>
    /// 決済用設定セッティング
    /// </summary>
    [Serializable]
    public class Payment_Setting
    {
    }
    
    /// <summary>
    /// ネットワーク用設定セッティング
    /// </summary>
    [Serializable]
    public class Network_Setting
    {
    }
    
    /// <summary>
    /// システム設定セッティング
    /// </summary>
    [Serializable]
    public class System_Setting
    {
        /// <summary>
        /// 例外になった際にロードされるシーン名
        /// </summary>
        [Tooltip("例外になった際にロードされるシーン名")]
        public string ExceptionSceneName;

        /// <summary>
        /// セキュリティエラーになった際にロードされるシーン名
        /// </summary>
        [Tooltip("セキュリティエラーになった際にロードされるシーン名")]
        public string SecurityErrorSceneName;

        /// <summary>
        /// キャッチされない例外対応の有無
        /// </summary>
        [Tooltip("キャッチされない例外対応の有無")]
        public bool EnableUncaughtException = true;

        /// <summary>
        /// GC 実行間隔(秒)
        /// </summary>
        [Tooltip("GC 実行間隔(秒)")]
        public float GCCollectExecuteTimeSec = 11f;

        /// <summary>
        /// UnloadUnusedAssets 実行間隔(秒)
        /// </summary>
        [Tooltip("UnloadUnusedAssets 実行間隔(秒)")]
        public float UUAExecuteTimeSec = 37f;
    }

    /// <summary>
    /// ビルド用設定セッティング
    /// </summary>
    [Serializable]
    public class Build_Setting
    {
        /// <summary>
        /// iOS 用 ATS 例外ドメイン
        /// </summary>
        [Tooltip("iOS 用 ATS 例外ドメイン")]
        public List<string> iOS_ATSDomains = new List<string>();
    }

    /// <summary>
    /// キーワードセッティング
    /// </summary>
    [Serializable]
    public class KeywordData
    {
        public string Key;
        public string Value;
        public KeywordData() { }
        public KeywordData(string k, string v)
        {
            this.Key = k;
            this.Value = v;
        }
    }
    /// <summary>
    /// キーワードセッティング
    /// </summary>
    [Serializable]
    public class Keyword_Setting
    {
        /// <summary>
        /// 登録したキーワード群
        /// </summary>
        [Tooltip("置き換えキーワード")]
        public List<KeywordData> List = new List<KeywordData>();
        /// <summary>
        /// キーワードを再帰的に置換するときの最大再帰数
        /// </summary>
        [Tooltip("ネスト最大数")]
        public int MaxNest = 100;

        /// <summary>
        /// Keyword table shared by every call on this object: List entries first, then
        /// environmentKeyword entries overwrite equal keys, with values already expanded.
        /// </summary>
        private Dictionary<string, string> cache;
        /// <summary>
        /// Both bracket characters, so one IndexOfAny finds the next opening or closing bracket and
        /// depth can be tracked.
        /// </summary>
        private static readonly char[] parenthesis = new char[] { '>', '<' };
        /// <summary>
        /// 指定した文字列内のキーワードを、設定セッティングのキーワードに置き換える
        /// </summary>
        public string replace(string text, List<KeywordData> environmentKeyword, System.Func<string, string> exKeywordCallback, int nestCount, string addEscape)
        {
            // Null or empty text comes back as given.
            if (string.IsNullOrEmpty(text)) return text;

            int findCurIdx = text.IndexOf('<', 0);
            // Text with no '<' has nothing to expand; the index found here is reused as the first
            // '<' of the first pass instead of searching again.
            if (0 > findCurIdx) return text;

            var returnValue = text;
            bool isHit = true;
            // If nestCount is already at or above MaxNest the loop never runs, so the text is
            // returned unchanged and the warning below fires.
            int nest = nestCount;
            bool keepEscape = true;
            var st = new System.Text.StringBuilder();
            // Each pass rewrites the whole text and runs again only if the previous pass
            // substituted something, up to MaxNest, plus one last pass that resolves escapes.
            // Counting starts at nestCount, so deeper
            // recursive calls get fewer passes.
            for (; nest < MaxNest && isHit; ++nest)
            {
                isHit = false;
                // The last allowed pass resolves escapes itself, because no extra escape pass can
                // follow it.
                if (nest + 1 >= MaxNest) keepEscape = false;
                int i;
                int searchBegin = 0;
                st.Clear();
                while (true)
                {
                    i = searchBegin;
                    int endIdx = 0;
                    bool isEnd = false;
                    while (true)
                    {
                        if (0 <= findCurIdx)
                        {
                            endIdx = findCurIdx;
                            findCurIdx = -1;
                        }
                        else
                        {
                            endIdx = returnValue.IndexOf('<', i);
                            if (0 > endIdx)
                            {
                                st.Append(returnValue.Substring(i));
                                isEnd = true;
                                break;
                            }
                        }
                        // A '<' at index 0 cannot be escaped. A '<' after a backslash is literal:
                        // the backslash is kept until the last pass, which drops it and writes
                        // addEscape before the '<'. Only
                        // '<' can be escaped, so a '>' always closes.
                        if (0 >= endIdx || returnValue[endIdx - 1] != '\\') break;

                        // Copies the text up to the '<' but without its backslash; the backslash
                        // or addEscape is written back next.
                        st.Append(returnValue.Substring(i, endIdx - i - 1));
                        st.Append(keepEscape ? "\\" : addEscape);
                        st.Append('<');
                        i = endIdx + 1;
                    }
                    if (isEnd) break;

                    // Text between the previous marker and this '<' goes out unchanged.
                    st.Append(returnValue.Substring(i, endIdx - i));

                    int depth = 1;
                    isEnd = false;
                    var builder = new System.Text.StringBuilder();
                    var c = '\0';
                    var curEndIdx = 0;
                    // Scanning starts after the opening '<' with depth 1; each inner '<' raises
                    // depth and each '>' lowers it, so the marker ends at the matching '>'.
                    var randomStartIdx = endIdx + 1;
                    while (0 < depth)
                    {
                        curEndIdx = returnValue.IndexOfAny(parenthesis, randomStartIdx);
                        if (0 > curEndIdx)
                        {
                            // No matching '>' before the end: the rest of the text from the '<' is
                            // copied unchanged and the pass ends.
                            st.Append(returnValue.Substring(endIdx));
                            isEnd = true;
                            break;
                        }
                        c = returnValue[curEndIdx];
                        if ('<' == c) ++depth;
                        else --depth;
                        // Inner brackets are kept in the key so the recursive call can expand
                        // them; only the final '>' is left out. For "<x<y>>" the key built is
                        // "x<y>".
                        builder.Append(returnValue.Substring(randomStartIdx, curEndIdx - randomStartIdx + ((0 == depth) ? 0 : 1)));
                        randomStartIdx = curEndIdx + 1;
                    }
                    if (isEnd) break;

                    var s = builder.ToString();
                    // Expands markers inside the key first: with y mapped to z, "x<y>" becomes
                    // "xz", and "xz" is what gets looked up. The extra backslash makes escapes
                    // inside the key survive one more level.
                    var result = replace(s, environmentKeyword, exKeywordCallback, nestCount + 1, addEscape + "\\");

                    if (cache == null) {
                        // The raw dictionary is assigned before values are expanded, so the nested
                        // replace calls below look keys up in unexpanded values instead of
                        // rebuilding the table again.
                        cache = new Dictionary<string, string>();
                        foreach(var data in List) {
                            cache[data.Key] = data.Value;
                        }
	                    if(environmentKeyword != null) {
						    foreach(var data in environmentKeyword) {
							    cache[data.Key] = data.Value;
						    }					    
					    }
                        var temp = new Dictionary<string, string>();
                        // Values are expanded with one more backslash in the escape prefix, so an
                        // escaped '<' in a value is still escaped once pasted into this text and
                        // is not read as a marker on the next pass.
                        var k2 = addEscape + "\\";
                        foreach(var pair in cache) {
                            temp[pair.Key] = replace(pair.Value, environmentKeyword, null, nestCount + 1, k2);
                        }
                        cache = temp;
                    }

                    var val = default(string);
                    if(!cache.TryGetValue(result, out val)) {
                        // A key missing from the table goes to the callback. A null result, or no
                        // callback, writes back the original "<key>" text with its brackets and
                        // does not count as a hit, so unknown markers cause no extra passes.
                        val = exKeywordCallback != null ? exKeywordCallback(result) : null;
                        if(val == null) {
                            val = returnValue.Substring(endIdx, curEndIdx - endIdx + 1);
                        }else {
                            isHit = true;
                        }
                    }else {
                        isHit = true;
                    }
                    st.Append(val);
                    // The next search starts just past the closing '>'.
                    searchBegin = curEndIdx + 1;
                }
                returnValue = st.ToString();
                // No substitution happened but escapes are still kept: one more pass removes them,
                // and nest is decremented so that pass does not use up the MaxNest budget.
                if (!isHit && keepEscape) { keepEscape = false; isHit = true; --nest; }
            }
            // Reached when passes ran out, including when the escape-removing pass fell on the
            // last allowed count; the partly expanded text is still returned.
            if (nest >= MaxNest) DebugLog.PrintWarning("Settings", "Has exceeded the upper limit of the replace nest. {0}", text);
            return returnValue;
        }
        private int _CompareByValueLength(KeywordData y, KeywordData x)
        {
            if (x.Value == null)
            {
                if (y.Value == null)
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (y.Value == null)
                    return 1;
            }
            int retval = x.Value.Length.CompareTo(y.Value.Length);
            if (retval != 0)
                return retval;
            return x.Value.CompareTo(y.Value);
        }
        public string ReverseReplaceSimple(string text, List<KeywordData> environmentKeyword)
        {
            return text;
        }
    }

    /// <summary>
    /// 環境セッティング
    /// </summary>
    [Serializable]
    public class Environments
    {
        /// <summary>
        /// 環境セッティングリスト
        /// </summary>
        [Tooltip("環境セッティングリスト")]
        public List<EnvironmentSetting> List = new List<EnvironmentSetting>();
    }
}
