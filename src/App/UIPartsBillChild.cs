/*
 * Shows one card in a slot of a card list: it looks the card up in master data, sets the slot's
 * sprites and animator triggers, and loads the card picture from an asset bundle in the
 * background. The constructor binds the child images and objects by fixed paths. A SetDetail
 * overload turns the card into a CardContainer through GetContainer, then Setting draws it.
 * GetContainer must run before Setting, because it also writes the inState and outState fields
 * that Setting reads. Icon bundles live in one dictionary on the CardABManager singleton, which
 * every slot shares: a missing key means nobody is loading it, a null value means a load is under
 * way, and any other value is a loaded handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App {
    public class UIPartsBillChild{
        public GameObject gameObject;
        public Button button;
        public Animator animator;
        public Image cardImage;
        public Image frameImage;
        public Image bgImage;
        public Image selectImage;
        public Image buffImage;
        public Image lockImage;
        public Image categoryImage;
        public Button buttonPlus;
        public Text idText;
        public GameObject outStateObject;
        public Image outStateImage;
        /// <summary>
        /// Serializer for the icon load now running, kept so the next Setting call can end it
        /// before starting another load for this slot.
        /// </summary>
        private Zenlavan.EnhancedEnumerator _enhanced;
        /// <summary>
        /// Icon id for which this slot put a null marker in the shared dictionary; it is cleared
        /// once the handle is stored or the marker is released.
        /// </summary>
        private string _loadingId;

        public CardData cardData = new CardData();
        /// <summary>
        /// Starts with three entries; GetContainer replaces it from master data for EXATK and SPATK
        /// cards, and Setting hides each start slot past its length.
        /// </summary>
        public ChrDefine.eKENGEKI_STATUS[] inState = new ChrDefine.eKENGEKI_STATUS[3];
        public List<GameObject> inStateList = new List<GameObject>();
        public List<Image> inStateImageList = new List<Image>();
        public ChrDefine.eKENGEKI_STATUS outState;

        public PowerType needShowPowerType;
        public StatusType needShowStatusType;
        public bool needShowLock;
        /// <summary>
        /// When false, Setting starts no icon load and the card image keeps whatever sprite it
        /// already had.
        /// </summary>
        private bool isIconLoad = true;

        public enum PowerType{
            NON,
            HP,
            ATK,
            DEF,
            CRITICAL,
            MOVE
        }

        public enum StatusType{
            NON,
            NOW_USE,
            NOW_EQUIP,
            NOW_LOCK,
            LIMIT
        }

        /// <summary>
        /// Every child path must exist under target, otherwise GetComponent is called on a null
        /// Transform and throws. The three start objects and their three icons are added in the
        /// same 01, 02, 03 order, so index i in inStateList pairs with index i in inStateImageList.
        /// </summary>
        public UIPartsBillChild(Transform target){
            gameObject = target.gameObject;

            animator = target.GetComponent<Animator>();
            button = target.GetComponent<Button>();
            cardImage = target.FindChild("Pos/Point/Card").GetComponent<Image>();
            frameImage = target.FindChild("Pos/Point/Frame").GetComponent<Image>();
            bgImage = target.FindChild("Pos/Point/BG").GetComponent<Image>();
            buttonPlus = target.FindChild("Pos/plus/Btn_Plus").GetComponent<Button>();
            selectImage = target.FindChild("Pos/Point/Select").GetComponent<Image>();

            buffImage = target.FindChild("Pos/Point/Bill/Icon_Support").GetComponent<Image>();
            categoryImage = target.FindChild("Pos/Point/Bill/Type").GetComponent<Image>();

            inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_01").gameObject);
            inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_02").gameObject);
            inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_03").gameObject);

            inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_01/Icon_BG_Start_01").GetComponent<Image>());
            inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_02/Icon_BG_Start_02").GetComponent<Image>());
            inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_03/Icon_BG_Start_03").GetComponent<Image>());

            outStateObject = target.FindChild("Pos/Point/Bill/BG_End").gameObject;
            outStateImage = target.FindChild("Pos/Point/Bill/BG_End/Icon_BG_End").GetComponent<Image>();

            lockImage = target.FindChild("Pos/Point/Icon_LocK").GetComponent<Image>();
            idText = target.FindChild("Pos/Point/Text_IDNum").GetComponent<Text>();
        }
        
        /// <summary>
        /// Indexed by the card's rare value, with nothing at index 0, so rare 1 to 5 picks a frame,
        /// for example rare 3 gives "UI_Bill_Rare_R"; any value above 5 throws.
        /// </summary>
        private static readonly string[] rareFrameSpriteTbl = {
			string.Empty,
			"UI_Bill_Rare_N",
            "UI_Bill_Rare_HN",
			"UI_Bill_Rare_R",
			"UI_Bill_Rare_SR",
			"UI_Bill_Rare_SSR",
		};

        /// <summary>
        /// Uses the same rare index as rareFrameSpriteTbl, so the frame and the background always
        /// come from the same row.
        /// </summary>
        private static readonly string[] rareBGSpriteTbl = {
			string.Empty,
			"UI_Bill_Rare_N_BG",
            "UI_Bill_Rare_HN_BG",
			"UI_Bill_Rare_R_BG",
			"UI_Bill_Rare_SR_BG",
			"UI_Bill_Rare_SSR_BG",
		};
        public void SetShowLock(bool flag){
            needShowLock = flag;
        }

        public void SetIconLoad(bool flag){
            this.isIconLoad = flag;
        }

        /// <summary>
        /// The card is stored first because GetContainer reads the level from this.cardData. locked
        /// is copied across here because GetContainer never sets it.
        /// </summary>
        public void SetDetail(CardData cardData){
            this.cardData = cardData;

            CardContainer container = GetContainer((CardCategory)cardData.category, cardData.cardId);
            container.locked = cardData.locked;
            Setting(container);
        }

        /// <summary>
        /// Fills only cardId, category and level of the stored CardData; the other fields keep
        /// their earlier values. A cardId of 0 draws the empty placeholder directly and never calls
        /// Setting, so no animator triggers fire on that path.
        /// </summary>
        public void SetDetail(API_GetHelperList.SupportCardData cardData){
            this.cardData.cardId = cardData.cardId;
            this.cardData.category = 3;
            this.cardData.level = cardData.level;

            if (cardData.cardId == 0){
                UISpriteList hideSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
                for (int i = 0; i < inState.Length; i++){
                    inStateList[i].SetActive(false);
                }
                outStateObject.SetActive(false);

                UISpriteList billSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_BILL_RARE);
                frameImage.sprite = billSet.Get("UI_Bill_Rare_None");

                UISpriteList billSetBG = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_BILL_RAREBG);
                bgImage.sprite = billSetBG.Get("UI_Bill_Rare_None_BG");

                // Sprite 0 of the hide set is the blank used to empty an image, here and in
                // Setting.
                cardImage.sprite = hideSet.Get(0);
                buffImage.sprite = hideSet.Get(0); 
                categoryImage.sprite = hideSet.Get(0);
                lockImage.gameObject.SetActive(false);
            } else {
                CardContainer container = GetContainer(CardCategory.SUPPORT, cardData.cardId);
                Setting(container);
            }
        }

        /// <summary>
        /// Only plays an animation and leaves the card data alone. After the Hide trigger has been
        /// waited on, it is reset so a trigger that is still pending cannot fire again later.
        /// </summary>
        public void SetDetail(bool isRemoveCard = true){
            if (isRemoveCard == true){
                FreeUtil.SetTrigger(this.animator, "Remove_ON", 4);
            } else {
                CoroutineManager.BeginSerializer()
                    .Add(FreeUtil.SetTriggerAndWait(this.animator, "Hide", 6))
                    .Add(() => {
                        this.animator.ResetTrigger("Hide");
                        return null;
                    })
                    .AsStart();
            }
        }

        public void SetStatus(StatusType type){
        }

        #region PrivateMethod
        /// <summary>
        /// Builds the display data for one card from master data. For a category outside these
        /// four, or when the lookup returns null, only category and cardId are set, so iconId stays
        /// null and rare stays 0. The level always comes from this.cardData rather than from the
        /// master row.
        /// </summary>
        private CardContainer GetContainer(CardCategory category, int cardId){
            CardContainer container = new CardContainer();
            container.category = category;
            container.cardId = cardId;

            switch (category){
                case CardCategory.EXATK:
                    Zenlavan.MasterDataManager masterDataManagerEx = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance();
                    App.MasterData.CardExatk exAtkData = masterDataManagerEx.GetAccessObject<App.MasterData.CardExatk>();
                    CardExatk.CardExatkInfo exInfo = exAtkData.GetExAtkInfoFromIDNew(cardId);
                    if (exInfo != null) {
                        container.iconId = exInfo.baseData.iconId;
                        container.level = cardData.level;
                        // Changes slot state as well as the container: the skill's start and end
                        // states replace the fields that Setting draws.
                        inState = exInfo.skillData.inState;
                        outState = exInfo.skillData.outState;
                        container.rare = exInfo.baseData.rare;
                    }
                        break;
                case CardCategory.SPATK:
                    Zenlavan.MasterDataManager masterDataManagerSp = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance();
                    App.MasterData.CardSpatk spAtkData = masterDataManagerSp.GetAccessObject<App.MasterData.CardSpatk>();
                    CardSpatk.CardSpatkInfo spInfo = spAtkData.GetSpAtkInfoFromIDNew(cardId);
                    if (spInfo != null){
                        container.iconId = spInfo.baseData.iconId;
                        container.level = cardData.level;
                        inState = spInfo.skillData.inState;
                        outState = spInfo.skillData.outState;
                        container.rare = spInfo.baseData.rare;
                    }
                    break;
                case CardCategory.SUPPORT:
                    Zenlavan.MasterDataManager masterDataManagerSupport = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance();
                    App.MasterData.CardSupport supportData = masterDataManagerSupport.GetAccessObject<App.MasterData.CardSupport>();
                    CardSupport.CardSupportInfo supportInfo = supportData.GetSupportInfoFromIDNew(cardId);
                    if (supportInfo != null) {
                        container.iconId = supportInfo.baseData.iconId;
                        // The buff id is a string in master data; a null leaves buffId at 0, and
                        // text that is not a number makes int.Parse throw.
                        if (supportInfo.baseData.buffId != null){
                            container.buffId = int.Parse(supportInfo.baseData.buffId);
                        }
                        container.level = cardData.level;
                        container.rare = supportInfo.baseData.rare;
                    }
                        break;
                case CardCategory.ORNAMENT:
                    Zenlavan.MasterDataManager masterDataManagerOnamet = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance();
                    App.MasterData.CardOrnament ornamentData = masterDataManagerOnamet.GetAccessObject<App.MasterData.CardOrnament>();
                    CardOrnament.CardOrnamentInfo ornamentInfo = ornamentData.GetOrnamentInfoFromIDNew(cardId);
                    if (ornamentInfo != null){
                        container.iconId = ornamentInfo.baseData.iconId;
                        container.level = cardData.level;
                        container.rare = ornamentInfo.baseData.rare;
                    }
                    break;
            }

            return container;
        }
        

        private void Setting(CardContainer container){
            //再生用リセット
            FreeUtil.SetTrigger(this.animator, "Hide_OFF", 6);

            // An empty card resets the data and shows the remove button, then returns before any
            // sprite is touched, so the images keep their previous content.
            if (container.cardId == 0){
                ClearData();
                FreeUtil.SetTrigger(this.animator, "Remove_Btn", 4);
                return;
            } else {
                FreeUtil.SetTrigger(this.animator, "Remove_OFF", 4);
            }

            UISpriteList hideSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
            // The old marker is released before the old load is ended. If that load had put a null
            // marker in the shared dictionary, removing it lets any other slot waiting on the same
            // id load it itself.
            if (_enhanced != null)
            {
                ReleaseLoadingMarker();
                _enhanced.End();
            }
            if (this.isIconLoad){
                // The load runs LoadIcon and then fires Load_OFF. Load_ON fires only when this
                // slot actually opens the bundle, so a cached icon still gets a Load_OFF.
                _enhanced = CoroutineManager.BeginSerializer()
                    .Add(this.LoadIcon(container.iconId))
                    .Add(() => {
                        FreeUtil.SetTrigger(this.animator, "Load_OFF", 5);
                        return null;
                    })
                    .GetEnumerator();
                _enhanced.AsStart();
            }

            switch (container.category){
                case CardCategory.SPATK:
                    buffImage.sprite = hideSet.Get(0);

                    UISpriteList stateSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_SKILL);
                    for (int i = 0; i < inStateList.Count; i++){
                        // The icons come from IOSpriteListTbl by the state's enum value. For
                        // example, if inState has two entries, slots 0 and 1 are shown and slot 2
                        // is hidden.
                        if (inState.Length <= i){
                            inStateList[i].SetActive(false);
                        } else {
                            inStateList[i].SetActive(true);
                            inStateImageList[i].sprite = stateSet.Get(IOSpriteListTbl[(int)inState[i]]);
                        }
                    }

                    outStateObject.SetActive(true);
                    outStateImage.sprite = stateSet.Get(IOSpriteListTbl[(int)outState]);
                    break;
                case CardCategory.EXATK:
                    buffImage.sprite = hideSet.Get(0);

                    UISpriteList stateSet2 = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_SKILL);
                    for (int i = 0; i < inStateList.Count; i++){
                        if (inState.Length <= i){
                            inStateList[i].SetActive(false);
                        } else {
                            inStateList[i].SetActive(true);
                            inStateImageList[i].sprite = stateSet2.Get(IOSpriteListTbl[(int)inState[i]]);
                        }
                    }

                    outStateObject.SetActive(true);
                    outStateImage.sprite = stateSet2.Get(IOSpriteListTbl[(int)outState]);
                    break;
                case CardCategory.SUPPORT:
                    UISpriteList supportSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);
                    // buffId indexes BuffSpriteListTbl directly, so only 0 to 3 are valid. A
                    // support card with no buff id draws entry 0.
                    buffImage.sprite = supportSet.Get(BuffSpriteListTbl[container.buffId]);

                    for (int i = 0; i < inStateList.Count; i++){
                        inStateList[i].SetActive(false);
                    }

                    outStateObject.SetActive(false);
                    break;
                case CardCategory.ORNAMENT:
                    UISpriteList ornamentSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);
                    buffImage.sprite = hideSet.Get(0);

                    for (int i = 0; i < inStateList.Count; i++){
                        inStateList[i].SetActive(false);
                    }

                    outStateObject.SetActive(false);
                    break;
            }

            UISpriteList categorySet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_TYPE);
            // Category values start at 1, so value 1 maps to "UI_Card_Icon_Type_01", and values 1
            // to 4 cover the table.
            categoryImage.sprite = categorySet.Get(categorySpriteListTbl[(int)container.category - 1]);

            #region Lock
            // Any non-zero locked value shows the lock icon.
            if (container.locked == 0) {
                lockImage.gameObject.SetActive(false);
            } else {
                lockImage.gameObject.SetActive(true);
            }
            #endregion
            #region BillFrame
            //Frame
            UISpriteList billSet = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_BILL_RARE);
            // One rare value picks both the frame and the background below.
            int rareNum = container.rare;

            frameImage.sprite = container.cardId == 0 ? billSet.Get(0) : billSet.Get(rareFrameSpriteTbl[rareNum]);
            #endregion
            #region BillBG
            //BG
            UISpriteList billSetBG = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_BILL_RAREBG);

            bgImage.sprite = container.cardId == 0 ? hideSet.Get(0) : billSetBG.Get(rareBGSpriteTbl[rareNum]);
            #endregion
        }




        /// <summary>
        /// Resets only the data fields to their defaults, with the end state set to WAIT; the
        /// images are left as they are.
        /// </summary>
        private void ClearData(){
            cardData = new CardData();

            needShowPowerType = PowerType.NON;
            needShowStatusType = StatusType.NON;

            inState = new ChrDefine.eKENGEKI_STATUS[3];
            outState = ChrDefine.eKENGEKI_STATUS.WAIT;
        }

        #endregion
        #region ListObject
        public void SetButtonEnabled(bool isEnamble)
        {
            if (button == null)
            {
                return;
            }
            button.enabled = isEnamble;
        }
        #endregion
        #region Sprite
        /// <summary>
        /// Indexed by CardContainer.buffId for support cards.
        /// </summary>
        private string[] BuffSpriteListTbl = {
			"UI_BattleIcon_16_6",
			"UI_BattleIcon_16_7",
			"UI_BattleIcon_16_8",
			"UI_BattleIcon_16_9",
		};

        private string[] categorySpriteListTbl = {
			"UI_Card_Icon_Type_01",
			"UI_Card_Icon_Type_02",
			"UI_Card_Icon_Type_03",
			"UI_Card_Icon_Type_04",
		};

        private string[] statusSpriteListTbl = {
			string.Empty,
			"UI_Card_Icon_Tex_Use",
			"UI_Card_Icon_Tex_Equ",
			"UI_Card_Icon_Tex_Lock",
            "UI_Card_Icon_Tex_Limit",
		};

        /// <summary>
        /// Indexed by the integer value of an eKENGEKI_STATUS; entries 0 and 3 hold empty names,
        /// and a value past the last entry throws.
        /// </summary>
        private string[] IOSpriteListTbl = {
            string.Empty,
			"UI_Card_Icon_System_01",
            "UI_Card_Icon_System_02",
			string.Empty,
            "UI_Card_Icon_System_03",
            "UI_Card_Icon_System_04",
            "UI_Card_Icon_System_05",
		};

        /// <summary>
        /// Loads an icon through the shared dictionary so that each id is opened once. For example,
        /// id "123" gives asset "Card_123_b" inside "textures/card_bill/Card_123_b.assetbundle". A
        /// slot whose GameObject is destroyed stops at the next step and does not touch its image.
        /// </summary>
        private IEnumerator LoadIcon(string id)
        {
            Dictionary<string, AssetBundleHandleBase> dict = CardABManager.GetInstance().dict;
            string assetName = "Card_" + id + "_b";
            //Dictionaryキーのない場合ハンドルをロード
            if (dict.ContainsKey(id) == false)
            {
                FreeUtil.SetTrigger(this.animator, "Load_ON", 5);
                // The null marker goes in before the load starts, so other slots asking for the
                // same id wait in the loop below and do not start a second load.
                dict[id] = null;
                _loadingId = id;
                EnhancedEnumerator coroutine = ResourceLoader.LoadAssetBundlePPF(null, "textures/card_bill/" + assetName + ".assetbundle");
                while (coroutine.MoveNext())
                {
                    // Unity's == returns true for a destroyed object. The marker is released so a
                    // waiting slot can take over the load.
                    if (gameObject == null)
                    {
                        ReleaseLoadingMarker();
                        yield break;
                    }
                    yield return coroutine.Current;
                }
                // The last value the loader yields is taken as the handle. If it is not a handle,
                // the marker is removed so the id can be tried again.
                AssetBundleHandleBase loaded = coroutine.Current as AssetBundleHandleBase;
                if (loaded == null)
                {
                    ReleaseLoadingMarker();
                    yield break;
                }
                dict[id] = loaded;
                _loadingId = null;
            }

            //ハンドルができるまで確認
            while (dict.ContainsKey(id) == false || dict[id] == null)
            {
                if (gameObject == null)
                {
                    yield break;
                }
                // The entry that was loading this id stopped or failed, so this one loads it.
                if (dict.ContainsKey(id) == false)
                {
                    yield return LoadIcon(id);
                    yield break;
                }
                yield return null;
            }

            // By now the dictionary holds a loaded handle for the id, whether this slot loaded it
            // or another one did.
            EnhancedEnumerator coroutine2 = dict[id].LoadAssetAsync<Texture2D>(assetName);
            while (coroutine2.MoveNext())
            {
                if (gameObject == null)
                {
                    yield break;
                }
                yield return coroutine2.Current;
            }

            AssetBundleAssetObject asset = coroutine2.Current as AssetBundleAssetObject;
            Texture2D tex = asset.Asset as Texture2D;

            cardImage.sprite = Utility.CreateSpriteFromTex2D(tex);
        }

        /// <summary>
        /// Removes the entry only while it is still null, so a handle that has finished loading is
        /// never thrown away. _loadingId is cleared in every case.
        /// </summary>
        private void ReleaseLoadingMarker()
        {
            Dictionary<string, AssetBundleHandleBase> dict = CardABManager.GetInstance().dict;
            AssetBundleHandleBase handle;
            if (_loadingId != null && dict.TryGetValue(_loadingId, out handle) && handle == null)
            {
                dict.Remove(_loadingId);
            }
            _loadingId = null;
        }
        #endregion
        #region Text
        /// <summary>
        /// Level 0 gives an empty string; up to 9 adds a space, as in "Lv. 5"; from 10 there is
        /// none, as in "Lv.10". A negative level takes the "Lv. " form.
        /// </summary>
        private string GetLevelString(int level){
            string text = string.Empty;

            if (level == 0) return text;
            if ( level <= 9 ) {
                text = "Lv. " + level.ToString();
            } else {
                text = "Lv." + level.ToString();
            }

            return text;
        }
        #endregion

        /// <summary>
        /// Unloads each stored handle, skipping null in-progress markers, then empties the
        /// dictionary so later LoadIcon calls open their bundles again.
        /// </summary>
        public static void UnloadAllIcon()
        {
            Dictionary<string, AssetBundleHandleBase> dict = CardABManager.GetInstance().dict;
            if (dict != null)
            {
                List<string> removeKeys = new List<string>(dict.Keys);
                foreach (string key in removeKeys)
                {
                    if (dict[key] != null)
                    {
                        dict[key].UnloadAssets();
                    }
                }
                dict.Clear();
            }
        }

        /// <summary>
        /// Singleton that holds the icon bundle dictionary shared by every UIPartsBillChild.
        /// </summary>
        public class CardABManager : SingletonGO<CardABManager>
        {
            public Dictionary<string, AssetBundleHandleBase> dict = new Dictionary<string, AssetBundleHandleBase>();
        }

        /// <summary>
        /// Per-card display data: GetContainer fills it from master data, and SetDetail(CardData)
        /// adds the lock flag.
        /// </summary>
        public class CardContainer {
            public CardCategory category;
            public int cardId;
            public string iconId;
            public int buffId;
            public int locked;
            public int level;
            public int power;
            public int rare;
        }
    

        /// <summary>
        /// Sets the lock icon straight from flag, regardless of the card's locked value; the next
        /// Setting call sets it again from the card.
        /// </summary>
        public void ShowLockImage(bool flag)
        {
            if (this.lockImage == null)
            {
                return;
            }
            this.lockImage.gameObject.SetActive(flag);
        }
    }
}
