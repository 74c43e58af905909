/*
 * Shows one required evolution material: its icon, how many are needed, and how many are owned,
 * with the owned count in red when it is too low. Init looks up the child UI and starts the row
 * hidden with "--" as its count. SetData then fills or hides the row.
 */
namespace App.Scene
{
    using UnityEngine;
    using UnityEngine.UI;

    public class EvolutionMaterialInfoDisp
    {
        public static readonly int INVALID_PARAM = -1;
        protected GameObject _uiObj;
        protected Text _multText;
        protected Text _countText;
        protected Image _itemImage;
        protected Image _frameImage;
        protected int _index = 0;
        protected UIPartsItemIconChild _UIPartsItemIcon;

        // 表示データ群.
        private EvolutionCard.NeedMaterialInfo _data;

        private UISpriteList MaterialSpriteList;

        // コンストラクタ.
        public EvolutionMaterialInfoDisp(GameObject uiObj, int index)
        {
            this.Init(uiObj, index);
        }

        // 初期化.
        public void Init(GameObject uiObj, int index)
        {
            // A null object makes Init do nothing and leaves _uiObj null, so later SetData calls
            // would fail.
            if (uiObj == null) return;

            this._uiObj = uiObj;
            this._index = index;

            this.MaterialSpriteList = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_ITEM);

            this._multText = uiObj.transform.FindChild("Text_X").GetComponent<Text>();
            this._countText = uiObj.transform.FindChild("Text_Num").GetComponent<Text>();

            Transform UIPartsIconChildTr = uiObj.transform.FindChild("Icon/UI_Parts_Item_Icon_Child");
            this._UIPartsItemIcon = new UIPartsItemIconChild(UIPartsIconChildTr);
            this._UIPartsItemIcon.SetCount(0);
            this._UIPartsItemIcon.SetDetail(new ItemInfo());

            // Starts the row hidden with "--" in white until real data arrives.
            this.SetData(null);
            this.SetNecessaryCount(INVALID_PARAM, true);
        }

        /// <summary>
        /// データを設定
        /// </summary>
        /// <param name="data"></param>
        public void SetData(EvolutionCard.NeedMaterialInfo data)
        {
            // A missing entry or a material id of zero or less counts as an empty slot, so the
            // whole row is hidden.
            if (data == null || data.materialId <= 0)
            {
                this._data = null;
                this._uiObj.SetActive(false);
                return;
            }

            if (!this._uiObj.activeSelf)
            {
                this._uiObj.SetActive(true);
            }

            if (this._UIPartsItemIcon != null)
            {
                ItemInfo info = new ItemInfo(10, data.materialId, data.count);
                this._UIPartsItemIcon.SetDetail(info);
                this._UIPartsItemIcon.SetCount(data.need);
            }

            // The owned count turns red when it is short. Example: owned 2 and need 3 shows "2" in
            // red, and owned 3 shows it in white.
            this.SetNecessaryCount(data.count, data.count >= data.need);

            this._data = data;
        }

        /// <summary>
        /// 所持数をセットする
        /// </summary>
        /// <param name="owned">所持数（負で"--"表記）</param>
        /// <param name="isEnough">所持数が十分にあるか</param>
        public void SetNecessaryCount(int owned, bool isEnough)
        {
            if (this._countText != null)
            {
                // Any negative value shows "--", not a number.
                this._countText.text = (owned < 0) ? "--" : owned.ToString();
                this._countText.color = (isEnough) ? Color.white : Color.red;
            }
        }
    }
}
