/*
 * Shows a character's details screen: name, level, attribute icon, base, equipment and total
 * stats, profile text and a 3D model. StartScene refuses to run while CardDetails or another
 * instance is active, reads the character and deck ids from Param, and starts two independent
 * chains at once: one loads the background and main UI prefabs and then fills the texts through
 * SetUpStatus, and LoadCharacter loads the model, animator and option models from an asset bundle.
 * The model is built in tmpChrObj and handed to mChrObj only at the end, where InitCamera applies
 * its scale. Close plays the close animations, ends the model chain and runs WaitAnim, which
 * restores the Home UI, destroys the models and exits. DestroyScene then restores the back button,
 * the menu title and the caller's callback, and releases the remaining objects and the bundle.
 */
namespace App.Scene
{
    using AppDbg;
    using Zenlavan;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Keeps this scene class out of the SLua bindings.
    /// </summary>
    [SLua.DoNotToLua]
    public class CharcterDetails : SceneBase
    {
        /// <summary>
        /// Key for both the master Character table and the user's character data; falls back to 1
        /// when Param is missing or carries id 0.
        /// </summary>
        private int mChrID;
        private Text mName;
        private Text mLv;
        private Text mTotalStatusTitle;
        private Text mBaseStatusTitle;
        private Text mEquipStatusTitle;
        private Text mHpTitle;
        private Text mAtkTitle;
        private Text mDefTitle;
        private Text mCriTitle;
        private Text mSpdTitle;
        private Text mTotalHpNum;
        private Text mTotalAtkNum;
        private Text mTotalDefNum;
        private Text mTotalCriNum;
        private Text mTotalSpdNum;
        private Text mBaseHpNum;
        private Text mBaseAtkNum;
        private Text mBaseDefNum;
        private Text mBaseCriNum;
        private Text mBaseSpdNum;
        private Text mEquipHpNum;
        private Text mEquipAtkNum;
        private Text mEquipDefNum;
        private Text mEquipCriNum;
        private Text mEquipSpdNum;
        private Text mComment;
        private Image mType;
        /// <summary>
        /// Root of the main detail canvas. OnBackButton treats it as the sign that the UI has
        /// finished loading.
        /// </summary>
        private GameObject mGObj;
        /// <summary>
        /// Background canvas, loaded before the main canvas. Its worldCamera is set to UIBGCamera.
        /// </summary>
        private GameObject mBGObj;
        /// <summary>
        /// Finished model. It is assigned only in the last step of LoadCharacter, so InitCamera
        /// scales nothing until loading completes.
        /// </summary>
        private GameObject mChrObj;
        /// <summary>
        /// Model instance while it is being built. Later load steps and option callbacks test it
        /// and stop once WaitAnim has destroyed it.
        /// </summary>
        private GameObject tmpChrObj;
        /// <summary>
        /// Camera position used by InitCamera. These serialized values are initialised in the
        /// constructor.
        /// </summary>
        [SerializeField]
        private float ChrCameraPosX;
        [SerializeField]
        private float ChrCameraPosY;
        [SerializeField]
        private float ChrCameraPosZ;
        /// <summary>
        /// Scale factor applied to the model, multiplied by mChrCameraScale.
        /// </summary>
        [SerializeField]
        private float ChrCameraScale;
        /// <summary>
        /// Per-model scale read from HomeChrParam during loading. It starts at 1, so it has no
        /// effect until a model sets it.
        /// </summary>
        private float mChrCameraScale;
        /// <summary>
        /// Parent object named "DetailModelRoot". StartScene searches for that name to remove a
        /// root left from an earlier showing.
        /// </summary>
        private GameObject ModelRoot;
        private Animator animator;
        private Animator animator_bg;
        /// <summary>
        /// Handle of the character bundle. Every load step after the first reads assets through it,
        /// and DestroyScene unloads it with false.
        /// </summary>
        private AssetBundleHandleBase mChrBundleHandle;
        /// <summary>
        /// Model-loading chain created by LoadCharacter. Close ends it so its pending steps stop.
        /// </summary>
        private CoroutineManager.Serializer mChrLoadSerializer;
        /// <summary>
        /// Option models created in parallel loaders. They are tracked here because they are
        /// reparented under the model, and WaitAnim and DestroyScene destroy each of them.
        /// </summary>
        private List<GameObject> mModelOptionList;
        private static readonly string BUNDLE_NAME = "ui/menu/Char.assetbundle";

        /// <summary>
        /// Camera on the "HomeChrCamera" object. It stays null when that object is absent, and
        /// InitCamera then does nothing.
        /// </summary>
        private UnityEngine.Camera mChrCamera;
        private Home mHome;
        /// <summary>
        /// True only when this scene hid Home's menu title, so DestroyScene shows it again only in
        /// that case.
        /// </summary>
        private bool IsMenuTitle;
        private Param mParam;
        /// <summary>
        /// Deck whose equipment feeds the bonus column. It stays 0 when Param is null.
        /// </summary>
        private int mDeckID;
        /// <summary>
        /// Static flag that keeps a second instance from starting. It is set in StartScene and
        /// cleared in DestroyScene.
        /// </summary>
        public static bool IsSceneAcitve;
        /// <summary>
        /// Home's back-button handler from before this scene opened. DestroyScene puts it back.
        /// </summary>
        private Zenlavan.UIManager.EventCallback m_OldBackBtnCB;

        /// <summary>
        /// A scale of 1 for mChrCameraScale means InitCamera uses ChrCameraScale alone until a
        /// model supplies its own factor.
        /// </summary>
        public CharcterDetails() {
            this.mChrID = 1;
            this.ChrCameraPosX = -2.83f;
            this.ChrCameraPosY = 1.25f;
            this.ChrCameraPosZ = 3.49f;
            this.ChrCameraScale = 1f;
            this.mChrCameraScale = 1f;
            this.mModelOptionList = new List<GameObject>();
        }

        protected override void StartScene()
        {
            // This scene does not open while CardDetails is active.
            if (CardDetails.IsSceneAcitve)
            {
                base.Exit(null);
                return;
            }
            // A second instance exits here. Because mHome is still null on both early exits,
            // DestroyScene returns at its first check and leaves the flag owned by the running
            // instance untouched.
            if (!IsSceneAcitve)
            {
                IsSceneAcitve = true;
            }
            else
            {
                base.Exit(null);
                return;
            }
            
            
            // mHome is used throughout. Its null state is what tells DestroyScene that this
            // instance never got past the guards.
            this.mHome = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            // Touch stays blocked until the main UI callback re-enables it.
            LocalSystem<FadeCtrl>.Instance.SetDontTouch(true);
            mModelOptionList.Clear();

            // The dialog back key is disabled and Home's current handler is saved before
            // OnBackButton replaces it. DestroyScene reverses both steps.
            SingletonGO<UIManager>.GetInstance(true).DialogAndroidBackKeyEnabled = false;
            m_OldBackBtnCB = mHome.GetBackButtonCB();
            this.mHome.SetBackBtnHandler(OnBackButton);
            
            // A null Param or an id of 0 selects character 1. A deckID of 0 or less selects the
            // player's main deck. For example, Param{id=7, deckID=0} gives mChrID 7 and mDeckID
            // equal to mainDeckId.
            this.mParam = this.EntryParam as Param;
            if ((this.mParam != null) && (this.mParam.id != 0))
            {
                this.mChrID = this.mParam.id;
                if (this.mParam.deckID > 0)
                {
                    this.mDeckID = this.mParam.deckID;
                }
                else
                {
                    this.mDeckID = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.mainDeckId;
                }
            }
            else
            {
                this.mChrID = 1;
            }

            // LoadCharacter creates a root with this name, so a root left from an earlier showing
            // is removed before a new one is made.
            GameObject oldModelRoot = GameObject.Find("DetailModelRoot");
            if (oldModelRoot != null)
            {
                UnityEngine.Object.Destroy(oldModelRoot);
                oldModelRoot = null;
            }
            GameObject cameraObj = GameObject.Find("HomeChrCamera");
            if (cameraObj)
            {
                this.mChrCamera = cameraObj.GetComponent<UnityEngine.Camera>();
            }

            // At this point only the camera position is applied, because mChrObj is still null.
            // LoadCharacter's final step calls InitCamera again to scale the model.
            InitCamera();
            // The background prefab loads first, then the main canvas. Both are parented to the
            // parent of UIRootMain's root content. LoadCharacter runs alongside this chain and
            // does not wait for it.
            CoroutineManager.BeginSerializer()
                .Add(ResourceLoader.LoadPrefab(BUNDLE_NAME, "UI_Canvas_CharDetails_BG", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, true), delegate(object obj)
            {
                mBGObj = obj as GameObject;
                // animator_bg is stored so Open and Close triggers reach the background too.
                animator_bg = mBGObj.transform.FindChild("UI_Layout_CharDetails").GetComponent<UnityEngine.Animator>();
                GameObject bg = GameObject.Find("UIBGCamera");
                Canvas canvas = mBGObj.GetComponent<Canvas>();
                // The background canvas renders through UIBGCamera.
                canvas.worldCamera = bg.GetComponent<UnityEngine.Camera>();
                return null;
            })
                .Add(ResourceLoader.LoadPrefab(BUNDLE_NAME, "UI_Canvas_CharDetails", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, true), delegate(object obj)
            {
                // Main UI callback. All Text and Image lookups below must succeed before
                // SetUpStatus writes to them.
                this.mGObj = obj as GameObject;
                this.animator = this.mGObj.transform.FindChild("UI_Layout_CharDetails").GetComponent<Animator>();
                Button close = this.mGObj.transform.FindChild("UI_Layout_CharDetails/Content/UI_Parts_Btn_NO_Child").GetComponent<Button>();
                // Close is wired to the close button here. It is also reachable through
                // OnBackButton.
                close.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Close));

                mName = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Name/Text_Name").GetComponent<Text>();
                mLv = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Name/Text_LvNum").GetComponent<Text>();
                mTotalStatusTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Total").GetComponent<Text>();
                mBaseStatusTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Base").GetComponent<Text>();
                mEquipStatusTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Equipment").GetComponent<Text>();
                mHpTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Window/Text_Stamina").GetComponent<Text>();
                mAtkTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Window/Text_Power").GetComponent<Text>();
                mDefTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Window/Text_Protect").GetComponent<Text>();
                mCriTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Window/Text_Critical").GetComponent<Text>();
                mSpdTitle = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Window/Text_Speed").GetComponent<Text>();
                mTotalHpNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Stamina_Num").GetComponent<Text>();
                mTotalAtkNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Power_Num").GetComponent<Text>();
                mTotalDefNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Protect_Num").GetComponent<Text>();
                mTotalCriNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Critical_Num").GetComponent<Text>();
                mTotalSpdNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Total/Text_Speed_Num").GetComponent<Text>();
                mBaseHpNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Stamina_Num").GetComponent<Text>();
                mBaseAtkNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Power_Num").GetComponent<Text>();
                mBaseDefNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Protect_Num").GetComponent<Text>(); 
                mBaseCriNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Critical_Num").GetComponent<Text>(); 
                mBaseSpdNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Base/Text_Speed_Num").GetComponent<Text>(); 
                mEquipHpNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Stamina_Num").GetComponent<Text>(); 
                mEquipAtkNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Power_Num").GetComponent<Text>();
                mEquipDefNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Protect_Num").GetComponent<Text>();
                mEquipCriNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Critical_Num").GetComponent<Text>(); 
                mEquipSpdNum = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Status_All/Status_Equipment/Text_Speed_Num").GetComponent<Text>();
                mComment = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/profile/Text_profile").GetComponent<Text>(); 
                mType = mGObj.transform.FindChild("UI_Layout_CharDetails/Content/Name/Attribute").GetComponent<Image>();


                this.SetUpStatus();
                // Home's footer and body are hidden while the screen is open. WaitAnim shows them
                // again.
                if (this.mHome)
                {
                    this.mHome.SetFooterDisp(false);
                    this.mHome.SetDisp(false);
                    if (this.mHome.IsActiveMenuTitle())
                    {
                        this.mHome.DispOffMenuTitle();
                        this.IsMenuTitle = true;
                    }
                }
                if (this.mParam != null)
                {
                    // The caller's canvases are disabled while the screen is open and re-enabled
                    // in WaitAnim.
                    foreach (Canvas canvas in this.mParam.canvasArray)
                    {
                        canvas.enabled = false;
                    }
                }
                this.animator.SetTrigger("Open");
                this.animator_bg.SetTrigger("Open");
                // Touch is released only after the main UI is loaded and filled.
                LocalSystem<FadeCtrl>.Instance.SetDontTouch(false);
                return null;
            }).AsStart("CharDetailsUILoad");
            this.LoadCharacter();
        }

        /// <summary>
        /// Closes only once the main canvas exists, so a back press during loading does nothing. It
        /// returns true in both cases.
        /// </summary>
        private object OnBackButton(GameObject target, object[] cbParams)
        {
            if (this.mGObj)
            {
                Close();
            }
            return true;
        }

        /// <summary>
        /// Example: ChrCameraScale 1 and a model's mCameraScale 0.8 give s = 0.8. This replaces the
        /// 0.001 scale the model gets when it is instantiated, so the model stays tiny until the
        /// final load step calls this method.
        /// </summary>
        private void InitCamera()
        {
            if (this.mChrCamera)
            {
                this.mChrCamera.enabled = true;

                UnityEngine.Vector3 pos;
                pos.x = this.ChrCameraPosX;
                pos.y = this.ChrCameraPosY;
                pos.z = this.ChrCameraPosZ;
                this.mChrCamera.transform.position = pos;
                float s = this.ChrCameraScale * this.mChrCameraScale;
                if (this.mChrObj)
                {
                    this.mChrObj.transform.localScale = new UnityEngine.Vector3(s, s, s);
                }
            }
        }

        /// <summary>
        /// Fills the labels and three stat columns. Base is master base value plus the character's
        /// own value. Equipment is the sum over the deck's abilities, ornaments and two support
        /// slots. Total is Base plus Equipment.
        /// </summary>
        private void SetUpStatus()
        {
            App.MasterData.Character characterTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
            App.MasterData.Character.CharacterInfo characterInfo = characterTable.GetCharacterInfoFromID(mChrID);
            App.WebAPI.CharaData character = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(mChrID);
            mName.text = characterInfo.name;
            // Shows "Lv." followed by the level, for example "Lv.12".
            mLv.text = "Lv." + character.level;

            UISpriteList uiSprite = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);
            // The icon name ends with the attribute, so attribute 3 gives "UI_BattleIcon_16_3".
            mType.sprite = uiSprite.Get(string.Format("UI_BattleIcon_16_{0}", characterInfo.attribute));

            Zenlavan.LocalizedTextMapper textMaper = Zenlavan.Singleton<LocalizeManager>.GetInstance(true).TextMapper;
            mTotalStatusTitle.text = textMaper.GetText("2000.CharacterParam_TotalStatusTitle");
            mBaseStatusTitle.text = textMaper.GetText("2000.CharacterParam_BaseStatusTitle");
            mEquipStatusTitle.text = textMaper.GetText("2000.CharacterParam_EquipStatusTitle");
            mHpTitle.text = textMaper.GetText("2000.CharacterParam_HP");   
            mAtkTitle.text = textMaper.GetText("2000.CharacterParam_ATK"); 
            mDefTitle.text = textMaper.GetText("2000.CharacterParam_DEF");   
            mCriTitle.text = textMaper.GetText("2000.CharacterParam_CRI");   
            mSpdTitle.text = textMaper.GetText("2000.CharacterParam_SPD");



            int hpNum , atkNum, defNum, criNum, spdNum;
            // Example: hpBase 100 plus character.hp 20 shows 120 in the Base column.
            hpNum = characterInfo.hpBase + character.hp;
            atkNum = characterInfo.atkBase + character.attack;
            defNum = characterInfo.defBase + character.defence;
            criNum = characterInfo.criticalBase + character.critical;
            spdNum = characterInfo.moveBase + character.move;

            mBaseHpNum.text = hpNum.ToString();
            mBaseAtkNum.text = atkNum.ToString();
            mBaseDefNum.text = defNum.ToString();
            mBaseCriNum.text = criNum.ToString();
            mBaseSpdNum.text = spdNum.ToString();

            int hpBonusNum  , atkBonusNum , defBonusNum , criBonusNum , spdBonusNum ;
            hpBonusNum = atkBonusNum = defBonusNum = criBonusNum = spdBonusNum = 0;

            // The deck is looked up by mDeckID, which StartScene took from Param or from the main
            // deck.
            App.WebAPI.DeckData mDCD = SingletonGO<UserDataManager>.Instance.GetData<UDDeckData>().GetDeckDataFromIndex(this.mDeckID);
            
            foreach (App.WebAPI.DeckData.AbilityList ability in mDCD.auxiliaryAbilityList)
            {
                // Slots with cardId 0 are skipped and add nothing.
                if (ability.cardId == 0)
                    continue;
                App.WebAPI.CardData card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardDataFromIndexAll(ability.cardId);
                
                // Category 1 reads the CardSpatk table and category 2 reads the CardExatk table.
                // Any other category adds nothing. The bonus is taken from
                // abilityBonusList[ability.id - 1], so ability ids are 1-based: id 1 reads index
                // 0.
                if (card.category == 1)
                {
                    App.MasterData.CardSpatk cardSpAtkTable = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
                    App.MasterData.CardSpatk.CardSpatkInfo cardSpAtkInfo = cardSpAtkTable.GetSpAtkInfoFromID(card.cardId);
                    hpBonusNum      += Utility.CalculateCardParameterByLevelBonus(card.level, cardSpAtkInfo.baseData.maxLevel, cardSpAtkInfo.baseData.hpMin, cardSpAtkInfo.baseData.hpMax,mDCD.abilityBonusList[ability.id - 1]);
                    atkBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardSpAtkInfo.baseData.maxLevel, cardSpAtkInfo.baseData.atkMin, cardSpAtkInfo.baseData.atkMax, mDCD.abilityBonusList[ability.id - 1]);
                    defBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardSpAtkInfo.baseData.maxLevel, cardSpAtkInfo.baseData.defMin, cardSpAtkInfo.baseData.defMax, mDCD.abilityBonusList[ability.id - 1]);
                    criBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardSpAtkInfo.baseData.maxLevel, cardSpAtkInfo.baseData.criticalMin, cardSpAtkInfo.baseData.criticalMax, mDCD.abilityBonusList[ability.id - 1]);
                    spdBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardSpAtkInfo.baseData.maxLevel, cardSpAtkInfo.baseData.movMin, cardSpAtkInfo.baseData.movMax, mDCD.abilityBonusList[ability.id - 1]);
                }
                else if (card.category == 2)
                {
                    App.MasterData.CardExatk cardExAtkTable = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
                    App.MasterData.CardExatk.CardExatkInfo cardExAtkInfo = cardExAtkTable.GetExAtkInfoFromID(card.cardId);
                    hpBonusNum      += Utility.CalculateCardParameterByLevelBonus(card.level, cardExAtkInfo.baseData.maxLevel, cardExAtkInfo.baseData.hpMin, cardExAtkInfo.baseData.hpMax,mDCD.abilityBonusList[ability.id-1]);
                    atkBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardExAtkInfo.baseData.maxLevel, cardExAtkInfo.baseData.atkMin, cardExAtkInfo.baseData.atkMax, mDCD.abilityBonusList[ability.id - 1]);
                    defBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardExAtkInfo.baseData.maxLevel, cardExAtkInfo.baseData.defMin, cardExAtkInfo.baseData.defMax, mDCD.abilityBonusList[ability.id - 1]);
                    criBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardExAtkInfo.baseData.maxLevel, cardExAtkInfo.baseData.criticalMin, cardExAtkInfo.baseData.criticalMax, mDCD.abilityBonusList[ability.id - 1]);
                    spdBonusNum     += Utility.CalculateCardParameterByLevelBonus(card.level, cardExAtkInfo.baseData.maxLevel, cardExAtkInfo.baseData.movMin, cardExAtkInfo.baseData.movMax, mDCD.abilityBonusList[ability.id - 1]);
                }
            }

            // Ornaments follow the same empty-slot rule as abilities but use
            // CalculateCardParameterByLevel, without a bonus-list entry.
            foreach (App.WebAPI.DeckData.OrnamentList ornament in mDCD.auxiliaryOrnamentList)
            {
                if (ornament.cardId == 0)
                    continue;
                App.WebAPI.CardData card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardDataFromIndexAll(ornament.cardId);
                
                App.MasterData.CardOrnament cardOrnamentTable = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardOrnament)) as App.MasterData.CardOrnament;
                App.MasterData.CardOrnament.CardOrnamentInfo cardOrnamentInfo = cardOrnamentTable.GetOrnamentInfoFromID(card.cardId);
                hpBonusNum      += Utility.CalculateCardParameterByLevel(card.level, cardOrnamentInfo.baseData.maxLevel, cardOrnamentInfo.baseData.hpMin, cardOrnamentInfo.baseData.hpMax);
                atkBonusNum     += Utility.CalculateCardParameterByLevel(card.level, cardOrnamentInfo.baseData.maxLevel, cardOrnamentInfo.baseData.atkMin, cardOrnamentInfo.baseData.atkMax);
                defBonusNum     += Utility.CalculateCardParameterByLevel(card.level, cardOrnamentInfo.baseData.maxLevel, cardOrnamentInfo.baseData.defMin, cardOrnamentInfo.baseData.defMax);
                criBonusNum     += Utility.CalculateCardParameterByLevel(card.level, cardOrnamentInfo.baseData.maxLevel, cardOrnamentInfo.baseData.criticalMin, cardOrnamentInfo.baseData.criticalMax);
                spdBonusNum     += Utility.CalculateCardParameterByLevel(card.level, cardOrnamentInfo.baseData.maxLevel, cardOrnamentInfo.baseData.movMin, cardOrnamentInfo.baseData.movMax);
            }
            // A support slot counts only when its id is above 0 and GetSupportCardDataFromIndex
            // returns a card.
            if (mDCD.supportCardId1 > 0)
            {

                App.WebAPI.CardData support = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(mDCD.supportCardId1);
                if (support != null)
                {

                    App.MasterData.CardSupport cardSupportTable = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObject<App.MasterData.CardSupport>(null);
                    App.MasterData.CardSupport.CardSupportInfo cardSupportInfo = cardSupportTable.GetSupportInfoFromIDNew(support.cardId);
                    hpBonusNum      += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.hpMin, cardSupportInfo.baseData.hpMax);
                    atkBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.atkMin, cardSupportInfo.baseData.atkMax);
                    defBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.defMin, cardSupportInfo.baseData.defMax);
                    criBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.criticalMin, cardSupportInfo.baseData.criticalMax);
                    spdBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.movMin, cardSupportInfo.baseData.movMax);
                }
            }

            // Second support slot, handled the same way as the first.
            if (mDCD.supportCardId2 > 0)
            {

                App.WebAPI.CardData support = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(mDCD.supportCardId2);
                if (support != null)
                {

                    App.MasterData.CardSupport cardSupportTable = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObject<App.MasterData.CardSupport>(null);
                    App.MasterData.CardSupport.CardSupportInfo cardSupportInfo = cardSupportTable.GetSupportInfoFromIDNew(support.cardId);
                    hpBonusNum      += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.hpMin, cardSupportInfo.baseData.hpMax);
                    atkBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.atkMin, cardSupportInfo.baseData.atkMax);
                    defBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.defMin, cardSupportInfo.baseData.defMax);
                    criBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.criticalMin, cardSupportInfo.baseData.criticalMax);
                    spdBonusNum     += Utility.CalculateCardParameterByLevel(support.level, cardSupportInfo.baseData.maxLevel, cardSupportInfo.baseData.movMin, cardSupportInfo.baseData.movMax);
                }

            }
            
            mEquipHpNum.text = hpBonusNum.ToString();
            mEquipAtkNum.text = atkBonusNum.ToString();
            mEquipDefNum.text = defBonusNum.ToString();
            mEquipCriNum.text = criBonusNum.ToString();
            mEquipSpdNum.text = spdBonusNum.ToString();

            // Example: a Base HP of 120 and equipment HP of 35 show 155 in the Total column.
            mTotalHpNum.text = (hpNum + hpBonusNum).ToString();
            mTotalAtkNum.text = (atkNum + atkBonusNum).ToString();
            mTotalDefNum.text = (defNum + defBonusNum).ToString();
            mTotalCriNum.text = (criNum + criBonusNum).ToString();
            mTotalSpdNum.text = (spdNum + spdBonusNum).ToString();  
            
            mComment.text = characterInfo.profile;


        }

        protected override void UpdateScene()
        {
        }

        /// <summary>
        /// Guards Close against a second run, since both the close button and the back button call
        /// it.
        /// </summary>
        private bool IsCloseScene = false;

        /// <summary>
        /// Triggers Close on both animators and ends the model chain so its pending steps do not
        /// run. WaitAnim, started on the CoroutineManager singleton, then finishes the teardown.
        /// </summary>
        private void Close()
        {
            if(IsCloseScene)
                return;

            IsCloseScene = true;
            this.animator.SetTrigger("Close");
            this.animator_bg.SetTrigger("Close");

            // Only this serializer is ended. Option loaders started from it run separately and
            // stop through their own tmpChrObj checks.
            mChrLoadSerializer.GetEnumerator().End();

            SingletonGO<CoroutineManager>.Instance.StartCoroutine(this.WaitAnim());
        }

        /// <summary>
        /// A null mHome means StartScene exited at a guard. In that case nothing here was set up,
        /// and IsSceneAcitve belongs to another instance.
        /// </summary>
        protected override void DestroyScene()
        {
            if (this.mHome == null)
            {
                return;
            }
            IsSceneAcitve = false;

            SingletonGO<UIManager>.GetInstance(true).DialogAndroidBackKeyEnabled = true;
            this.mHome.SetBackBtnHandler(m_OldBackBtnCB);

            // Option models are destroyed again here because DestroyScene can run without WaitAnim
            // having cleared them.
            foreach (GameObject go in mModelOptionList)
            {
                if (go)
                {
                    GameObject.Destroy(go);
                }

            }
            mModelOptionList.Clear();

            if (IsMenuTitle)
            {
                this.mHome.DispOnMenuTitle();
            }
            // The caller's callback runs before the UI objects and model are destroyed.
            if ((this.mParam != null) && (this.mParam.CloseCallBack != null))
            {
                this.mParam.CloseCallBack();
            }
            if (this.mBGObj != null)
            {
                UnityEngine.Object.Destroy(this.mBGObj);
                this.mBGObj = null;
            }
            if (this.mGObj != null)
            {
                UnityEngine.Object.Destroy(this.mGObj);
                this.mGObj = null;
            }
            if (this.mChrObj != null)
            {
                UnityEngine.Object.Destroy(this.mChrObj);
                this.mChrObj = null;
            }
            if (this.ModelRoot != null)
            {
                UnityEngine.Object.Destroy(this.ModelRoot);
                this.ModelRoot = null;
            }
            // The bundle is unloaded after every object built from it has been handed to Destroy.
            if (this.mChrBundleHandle != null)
            {
                this.mChrBundleHandle.UnloadAssets(false);
            }
        }

        /// <summary>
        /// Restores Home and the caller's canvases and destroys the models right away, then waits
        /// for the close animation before calling Exit.
        /// </summary>
        private IEnumerator WaitAnim()
        {
            if (this.mHome)
            {
                this.mHome.SetFooterDisp(true);
                this.mHome.SetDisp(true);
            }
            if (this.mParam != null)
            {
                foreach (Canvas canvas in this.mParam.canvasArray)
                {
                    canvas.enabled = true;
                }
            }

            
            foreach (GameObject go in mModelOptionList)
            {
                if (go)
                {
                    GameObject.Destroy(go);
                }

            }
            mModelOptionList.Clear();

            // Destroying tmpChrObj makes pending load steps and option callbacks return Break when
            // they test it.
            if (this.tmpChrObj != null)
            {
                UnityEngine.Object.Destroy(this.tmpChrObj);
                this.tmpChrObj = null;
            }
            if (this.mChrObj != null)
            {
                UnityEngine.Object.Destroy(this.mChrObj);
                this.mChrObj = null;
            }

            if (this.ModelRoot != null)
            {
                UnityEngine.Object.Destroy(this.ModelRoot);
                this.ModelRoot = null;
            }
            // One frame is yielded so the Close trigger set in Close can move the animator into
            // its out state before that state is read.
            yield return null;
            AnimatorStateInfo animInfo;
            // The loop waits while the main animator is in "Base Layer.OUT" and normalizedTime is
            // below 1, that is, until one pass of that clip has finished. If the state is
            // different, it does not wait.
            for (animInfo = this.animator.GetCurrentAnimatorStateInfo(0); (animInfo.fullPathHash == Animator.StringToHash("Base Layer.OUT")) && (animInfo.normalizedTime < 1f); animInfo = this.animator.GetCurrentAnimatorStateInfo(0))
            {
                yield return new EndEnumerator(null);
            }
            base.Exit(null);
            yield break;
        }

        /// <summary>
        /// Builds names from the master typeId and bodyId. For example, typeId "2" and bodyId "5"
        /// give "character/ch12.assetbundle" and "mdl12_05", because {0:D2} pads to two digits.
        /// int.Parse throws if bodyId is not an integer string. Each failure branch in the chain
        /// returns CoroutineManager.Break, and each success returns null.
        /// </summary>
        public void LoadCharacter()
        {
            App.MasterData.Character characterTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
            App.MasterData.Character.CharacterInfo characterInfo = characterTable.GetCharacterInfoFromID(mChrID);

            string bundlename = @"character/ch1" + characterInfo.typeId + ".assetbundle";
            string chrname = @"mdl1" + characterInfo.typeId + string.Format("_{0:D2}", int.Parse(characterInfo.bodyId));
            // The serializer is stored before any step runs, so Close can end it at any time.
            this.mChrLoadSerializer = CoroutineManager.BeginSerializer();
            {
                this.mChrLoadSerializer.Add(ResourceLoader.LoadAssetBundlePPF(bundlename), delegate(object handle)
                    {
                        this.mChrBundleHandle = handle as AssetBundleHandleBase;
                        // Each later step reads assets through this handle.
                        if (this.mChrBundleHandle == null)
                        {
                            return new CoroutineManager.Break(null);
                        }
                        return null;
                    })
                .Add(CoroutineManager.Coroutine(delegate
                {
                    // Loads the model prefab asynchronously. The callback below receives the
                    // result.
                    return this.mChrBundleHandle.LoadAssetAsync<GameObject>(chrname);
                }, delegate(object at)
                {
                    AssetBundleAssetObject modelAsset = at as AssetBundleAssetObject;
                    if (modelAsset != null)
                    {
                        GameObject asset = modelAsset.Asset as GameObject;
                        if (null != asset)
                        {
                            // The root sits at the origin with unit scale, and the model is placed
                            // inside it at the origin.
                            this.ModelRoot = new GameObject("DetailModelRoot");
                            this.ModelRoot.transform.position = Vector3.zero;
                            this.ModelRoot.transform.eulerAngles = Vector3.zero;
                            this.ModelRoot.transform.localScale = new Vector3(1f, 1f, 1f);
                            this.tmpChrObj = UnityEngine.Object.Instantiate<GameObject>(asset);
                            this.tmpChrObj.transform.parent = this.ModelRoot.transform;
                            this.tmpChrObj.name = "DetailModel";
                            this.tmpChrObj.transform.position = Vector3.zero;
                            this.tmpChrObj.transform.eulerAngles = Vector3.zero;
                            // The model is kept at 0.001 scale until the final step calls
                            // InitCamera.
                            this.tmpChrObj.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                            HomeChrParam chrParam = this.tmpChrObj.GetComponent<HomeChrParam>();
                            // Stores this model's camera scale for InitCamera.
                            this.mChrCameraScale = chrParam.mCameraScale;
                            HandList handList = this.tmpChrObj.GetComponent<HandList>();
                            // For each hand entry with a non-empty left name, only the renderer at
                            // index DefaultHandLeft is enabled on the left and only the one at
                            // DefaultHandRight on the right. Entries with an empty left name skip
                            // the right hand too. Missing objects under "model/" are logged and
                            // skipped.
                            for (int i = 0; i < handList.mHandsList.Count; i++)
                            {
                                if (!handList.mHandsList[i].LeftHandName.Equals(string.Empty))
                                {
                                    GameObject handObj = this.tmpChrObj.transform.Find("model/" + handList.mHandsList[i].LeftHandName) ? this.tmpChrObj.transform.Find("model/" + handList.mHandsList[i].LeftHandName).gameObject : null;
                                    if (handObj != null)
                                    {
                                        SkinnedMeshRenderer leftHandRenderer = handObj.GetComponent<SkinnedMeshRenderer>();
                                        if ((int)handList.DefaultHandLeft == i)
                                        {
                                            leftHandRenderer.enabled = true;
                                        }
                                        else
                                        {
                                            leftHandRenderer.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        AppDbg.Debug.LogError("Not Found Hand : " + handList.mHandsList[i].LeftHandName);
                                    }

                                    handObj = this.tmpChrObj.transform.Find("model/" + handList.mHandsList[i].rigitHandName) ? this.tmpChrObj.transform.Find("model/" + handList.mHandsList[i].rigitHandName).gameObject : null;
                                    if (handObj != null)
                                    {
                                        SkinnedMeshRenderer rigitHandRenderer = handObj.GetComponent<SkinnedMeshRenderer>();
                                        if ((int)handList.DefaultHandRight == i)
                                        {
                                            rigitHandRenderer.enabled = true;
                                        }
                                        else
                                        {
                                            rigitHandRenderer.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        AppDbg.Debug.LogError("Not Found Hand : " + handList.mHandsList[i].rigitHandName);
                                    }
                                }
                            }
                            FaceList faceList = this.tmpChrObj.GetComponent<FaceList>();
                            // Eyes, eye lines and mouths follow the same rule: among the non-empty
                            // names, only the index matching the matching DefaultFace field stays
                            // visible.
                            for (int j = 0; j < faceList.mEyeList.Count; j++)
                            {
                                if (!faceList.mEyeList[j].Equals(string.Empty))
                                {
                                    GameObject eyeObj = this.tmpChrObj.transform.Find("model/" + faceList.mEyeList[j]) ? this.tmpChrObj.transform.Find("model/" + faceList.mEyeList[j]).gameObject : null;
                                    if (eyeObj != null)
                                    {
                                        SkinnedMeshRenderer eyeRenderer = eyeObj.GetComponent<SkinnedMeshRenderer>();
                                        if ((int)faceList.DefaultFace.Eye == j)
                                        {
                                            eyeRenderer.enabled = true;
                                        }
                                        else
                                        {
                                            eyeRenderer.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        AppDbg.Debug.LogError("Not Found Face Eye : " + faceList.mEyeList[j]);
                                    }
                                }
                            }
                            for (int k = 0; k < faceList.mEyeLineList.Count; k++)
                            {
                                if (!faceList.mEyeLineList[k].Equals(string.Empty))
                                {
                                    GameObject eyeLineObj = this.tmpChrObj.transform.Find("model/" + faceList.mEyeLineList[k]) ? this.tmpChrObj.transform.Find("model/" + faceList.mEyeLineList[k]).gameObject : null;
                                    if (eyeLineObj != null)
                                    {
                                        SkinnedMeshRenderer eyeLineRenderer = eyeLineObj.GetComponent<SkinnedMeshRenderer>();
                                        if ((int)faceList.DefaultFace.EyeLine == k)
                                        {
                                            eyeLineRenderer.enabled = true;
                                        }
                                        else
                                        {
                                            eyeLineRenderer.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        AppDbg.Debug.LogError("Not Found Face EyeLine : " + faceList.mEyeLineList[k]);
                                    }
                                }
                            }
                            for (int l = 0; l < faceList.mMouthList.Count; l++)
                            {
                                if (!faceList.mMouthList[l].Equals(string.Empty))
                                {
                                    GameObject mouthObj = this.tmpChrObj.transform.Find("model/" + faceList.mMouthList[l]) ? this.tmpChrObj.transform.Find("model/" + faceList.mMouthList[l]).gameObject : null;
                                    if (mouthObj != null)
                                    {
                                        SkinnedMeshRenderer mouthRenderer = mouthObj.GetComponent<SkinnedMeshRenderer>();
                                        if ((int)faceList.DefaultFace.Mouth == l)
                                        {
                                            mouthRenderer.enabled = true;
                                        }
                                        else
                                        {
                                            mouthRenderer.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        AppDbg.Debug.LogError("Not Found Face Mouth : " + faceList.mMouthList[l]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        AppDbg.Debug.Log(string.Empty + chrname + " MDL LOAD  DATA NOTTING");
                    }
                    return null;
                }), null)
                .Add(CoroutineManager.Coroutine(delegate
                {
                    GameObject animatorObj = null;
                    // The animator prefab is loaded synchronously, and its controller is copied
                    // onto the model's own Animator.
                    AssetBundleAssetObject animatorAsset = this.mChrBundleHandle.LoadAsset<GameObject>("Animator" + characterInfo.typeId);
                    if (animatorAsset != null)
                    {
                        animatorObj = animatorAsset.Asset as GameObject;
                    }
                    if (animatorObj == null)
                    {
                        return new CoroutineManager.Break(null);
                    }
                    Animator animatorSource = animatorObj.GetComponent<Animator>();
                    if (animatorSource == null)
                    {
                        return new CoroutineManager.Break(null);
                    }

                    // If WaitAnim has already destroyed the model, the chain stops here.
                    if (this.tmpChrObj)
                    {
                        Animator animatorDestination = this.tmpChrObj.GetComponent<Animator>();
                        animatorDestination.runtimeAnimatorController = animatorSource.runtimeAnimatorController;
                    }
                    else
                    {
                        return new CoroutineManager.Break(null);
                    }

                    return null;
                }, null), null)


                //Option
                .Add(CoroutineManager.Coroutine(delegate
                {
                    // The option list name follows the model pattern, for example
                    // "OptionList2_05".
                    string optlistname = "OptionList" + characterInfo.typeId + string.Format("_{0:D2}", int.Parse(characterInfo.bodyId));
                    if (this.tmpChrObj == false)
                    {
                        return new CoroutineManager.Break(null);
                    }

                    return this.mChrBundleHandle.LoadAssetAsync<GameObject>(optlistname);
                }, delegate(object at)
                {
                    if (this.tmpChrObj == false)
                    {
                        return new CoroutineManager.Break(null);
                    }

                    GameObject optlistObj = null;
                    AssetBundleAssetObject optlistAsset = at as AssetBundleAssetObject;
                    if (optlistAsset != null)
                    {
                        optlistObj = optlistAsset.Asset as GameObject;
                    }
                    string optlistname = "OptionList" + characterInfo.typeId + string.Format("_{0:D2}", int.Parse(characterInfo.bodyId));
                    if (optlistObj != null)
                    {
                        
                        {
                            OptionList optList = optlistObj.GetComponent<OptionList>();

                            // Each option starts its own parallel loader through AsStart. This
                            // step returns without waiting for them, so the final step can run
                            // before the options are attached.
                            if (optList != false)
                            {

                                for(int i = 0; i < optList.mOptionInfo.Count; i++)
                                {
                                    // A copy is needed because every closure created in this loop
                                    // would share the single loop variable i.
                                    int optIndex = i;
                                    string optionmdlname = "mdl" + optList.mOptionInfo[i].optionName + string.Format("_{0:D2}", int.Parse(characterInfo.bodyId));
                                    string optionanimname = "OptionAnimator" + optList.mOptionInfo[i].optionName;

                                    CoroutineManager.BeginParallelizer(null, true).Add(CoroutineManager.BeginSerializer().Add(CoroutineManager.Coroutine(delegate
                                    {
                                        return this.mChrBundleHandle.LoadAssetAsync<GameObject>(optionmdlname);
                                    }, delegate(object wat)
                                    {
                                        // An option that finishes after teardown does nothing.
                                        if (this.tmpChrObj == false)
                                        {
                                            return new CoroutineManager.Break(null);
                                        }
                                        AssetBundleAssetObject optionAsset = wat as AssetBundleAssetObject;
                                        
                                        if (optionAsset != null)
                                        {
                                            GameObject asset = optionAsset.Asset as GameObject;
                                            if (null != asset)
                                            {
                                                GameObject go = UnityEngine.Object.Instantiate<GameObject>(asset);
                                                // Added to the list right after it is created, so
                                                // WaitAnim and DestroyScene can destroy it even
                                                // after it is reparented.
                                                mModelOptionList.Add(go);
                                                go.name = optionmdlname;

                                                // The prefab's local transform is saved before
                                                // reparenting and restored after, so its offsets
                                                // apply relative to the joint.
                                                Vector3 Dstpos = go.transform.localPosition;
                                                Quaternion Dstrot = go.transform.localRotation;
                                                Vector3 Dstscale = go.transform.localScale;

                                                // The option attaches to the joint path from
                                                // ChrDefine.JointTbl. If that path is not found on
                                                // the model, it attaches to the model root.
                                                Transform parent = this.tmpChrObj.transform.Find(ChrDefine.JointTbl ( optList.mOptionInfo[optIndex].joint).jpath );
                                                if (parent != null)
                                                {
                                                    go.transform.parent = parent;
                                                }
                                                else
                                                {
                                                    go.transform.parent = this.tmpChrObj.transform;
                                                }
                                                go.transform.localPosition = Dstpos;
                                                go.transform.localRotation = Dstrot;
                                                go.transform.localScale = Dstscale;

                                                string weaponpath = "model/weapon";
                                                GameObject defWeapon = go.transform.Find(weaponpath) ? go.transform.Find(weaponpath).gameObject : null;
                                                if (defWeapon != null)
                                                {
                                                    SkinnedMeshRenderer weaponRenderer = defWeapon.GetComponent<SkinnedMeshRenderer>();
                                                    // The weapon renderer's visibility follows the
                                                    // option entry's disp flag.
                                                    weaponRenderer.enabled = optList.mOptionInfo[optIndex].disp;
                                                }
                                                else
                                                {
                                                    AppDbg.Debug.LogError("OPTION_DEFAULT Not Found OptionModel : " + weaponpath);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            return new CoroutineManager.Break(null);
                                        }

                                        return null;
                                    }), null), null).AsStart("Optlist Load" + i);
                                }
                            }
                        }
                    }



                    return null;
                }), null)
                .Add(CoroutineManager.Coroutine(delegate
                {
                    // The model is handed to mChrObj only if it still exists. InitCamera then
                    // replaces the 0.001 scale with the camera scale.
                    if(this.tmpChrObj == false)
                    {
                        return new CoroutineManager.Break(null);
                    }
                    this.mChrObj = this.tmpChrObj;
                    this.InitCamera();
                    return null;
                }, null), null);
            }
            // Starts the chain. StartScene calls this right after starting the UI chain, so both
            // load at the same time.
            mChrLoadSerializer.AsStart("CharDetailsModelLoad");
        }

        private void RemappingShaders()
        {
        }


        /// <summary>
        /// Input from the opener. An id of 0 selects character 1. canvasArray is hidden while the
        /// screen is open. CloseCallBack runs from DestroyScene. A deckID of 0 or less selects the
        /// main deck.
        /// </summary>
        public class Param
        {
            public int id;
            public Canvas[] canvasArray;
            public Action CloseCallBack;
            public int deckID;
        }
    }
}
