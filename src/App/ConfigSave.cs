using UnityEngine;
using System;

namespace App
{
    /// <summary>
    /// Saved player settings. The default volumes equal PARAM_MAX.
    /// </summary>
    [System.Serializable]
    public sealed class ConfigSave : ICloneable, ISaveDataBase
    {
        public int  bgm_volume = 10;                                                               // BGMの音量設定
        public int  se_volume = 10;                                                                // SEの音量設定
        public int  voice_volume = 10;                                                             // Voiceの音量設定
        public int  friend_trend;
        public bool push_enable = true;                                                            // スリープ時のPUSH通知
        public bool cutin_enable = true;                                                           // スキル演出カットイン有効
        public const int PARAM_MAX = 10;

        public enum eCustomButtonType
        {
            BUTTON_NORMAL = 0,
            BUTTON_SKILL_00,
            BUTTON_SKILL_01,
            BUTTON_SKILL_02,
            BUTTON_EX_SKILL,
            BUTTON_GUARD,
            BUTTON_SUPPORT_00,
            BUTTON_SUPPORT_01,
            BUTTON_SUPPORT_02,
            BUTTON_VIRTUAL_PAD,
            BUTTON_KENKI_MODE,
            BUTTON_MAX
        }
        

        [Serializable]
        public class actBtnCustomInfo
        {
            public float offsetX;
            public float offsetY;

            /// <summary>
            /// Any difference larger than float.Epsilon counts as a change. saveButton must not be
            /// null.
            /// </summary>
            public bool checkDiff(actBtnCustomInfo saveButton)
            { 
                if (Mathf.Abs(offsetX - saveButton.offsetX) > float.Epsilon)
                {
                    return true;
                }
                if (Mathf.Abs(offsetY - saveButton.offsetY) > float.Epsilon)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Holds BUTTON_MAX (11) entries, and every entry is null until it is assigned.
        /// </summary>
        public actBtnCustomInfo[] atc_button_custom_info = new actBtnCustomInfo[(int)eCustomButtonType.BUTTON_MAX];


        #region ISaveDataBase
        public string GetFileName() { return "ConfigSave"; }

        public string GetVersion() { return "0.1"; }

        public uint GetCryptKey() { return 0x58368a25; }

        /// <summary>
        /// Returns true when any saved field differs. Null entries on this side are skipped; an
        /// entry set here and still null in the other save is a difference. The other save's array
        /// needs at least BUTTON_MAX entries.
        /// </summary>
        public bool CheckUpdate( ConfigSave save ) {
            if(bgm_volume != save.bgm_volume ) return true;
            if(se_volume  != save.se_volume )  return true;
            if(voice_volume != save.voice_volume )  return true;
            if(push_enable != save.push_enable){ return true; }
            if(cutin_enable != save.cutin_enable){ return true; }
            // The bound is BUTTON_MAX, not the array length, so a loaded array shorter than 11
            // throws here.
            for (int i = 0; i < (int)eCustomButtonType.BUTTON_MAX; i++)
            {
                if (atc_button_custom_info[i] == null)
                {
                    continue;
                }
                if (save.atc_button_custom_info[i] == null || atc_button_custom_info[i].checkDiff(save.atc_button_custom_info[i]))
                {
                    return  true;
                }
            }
            if(friend_trend != save.friend_trend) return true;
            return false;
        }
        #endregion

        /// <summary>
        /// The button array and its entries are copied, so an offset changed on the clone leaves
        /// the original as it was and CheckUpdate between the two finds the difference.
        /// </summary>
        public object Clone()
        {
            // 浅いコピー
            var clone = (ConfigSave)MemberwiseClone();
            clone.atc_button_custom_info = Array.ConvertAll(atc_button_custom_info, info => info == null ? null : new actBtnCustomInfo { offsetX = info.offsetX, offsetY = info.offsetY });
            return clone;
        }
    }
}
