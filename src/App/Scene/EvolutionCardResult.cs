/*
 * Plays the result screen shown after a card evolves. It loads its UI and card textures, then runs
 * a step machine from UpdateScene. The machine plays the material card animation, swaps in the
 * evolved card, plays the evolution announcement and writes the final stats. A tap can skip the
 * card animation, and a tap on the last step closes the scene. The step field is shared by the
 * per-frame update and the tap handler. Many setup methods read objects that SetUI found, so SetUI
 * must run before SetData or any animation call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;
using App.MasterData;

namespace App.Scene
{
    using CardLevelUp = App.MasterData.CardLevelUp;
    [Serializable]
    public class EvolutionCardResult : SceneBase
    {
        /// <summary>
        /// Input handed in through EntryParam: the card before and after evolving, the materials
        /// used, and the evolution info from the web API.
        /// </summary>
        public class SceneEntryParam
        {
            public CardData baseCard;
            public CardData afterCard;
            public List<EvolutionCard.NeedMaterialInfo> needMaterials;
            public API_EvolutionCardData.EvolutionInfo evolutionInfo;
        }

        /// <summary>
        /// Steps are taken in this order: START, then CARD_ANIM, then ANNOUNCE, then UPDATE_PARAM,
        /// then END. SETUP_EXP_GAUGE and UPDATE_EXP_GAUGE run the status display's own gauge
        /// update. NONE means nothing runs, before loading finishes and after EndScene.
        /// </summary>
        public enum eSCENE_STEP
        {
            NONE = 0,
            START,
            CARD_ANIM,
            ANNOUNCE,
            SETUP_EXP_GAUGE,
            UPDATE_EXP_GAUGE,
            UPDATE_PARAM,
            END,
        }

        public class LoadCheck
        {
            public bool isLoadDone = true;
        }

        /// <summary>
        /// Passed to icon SetCount so the material icons show no count of their own.
        /// </summary>
        public static readonly int INVALID_PARAM = -1;

        /// <summary>
        /// Read by both UpdateScene and OnTouchScreen, so the frame loop and a tap move through the
        /// same steps.
        /// </summary>
        private eSCENE_STEP _step = eSCENE_STEP.NONE;

        private GameObject _top;

        private GameObject _UILayoutResult;
        private Image _cardImage;
        private Image _frameImage;
        private Animator _statusWinAnimator;
        private Animator _cardWinAnimator;
        private Animator _topAnimator;
        private Animator _announceAnimator;
        private Text _cardNameText;
        private SkillCardResultDisp _skillCardResultDisp;
        private SupportCardResultDisp _supportCardResultDisp;
        private DecorationCardResultDisp _decorationCardResultDisp;

        /// <summary>
        /// One slot per material position, filled by SetUI in order Card_01, Card_02 and so on.
        /// Index i shows the i-th entry of the material list.
        /// </summary>
        private List<UIItemIconController> _uiItemIconList = new List<UIItemIconController>(0);
        /// <summary>
        /// The number of materials. SetCardAnimation uses it to choose which card animation to
        /// play.
        /// </summary>
        private int _materialCount;
        public Animator AnnounceAnimator { get { return this._announceAnimator; } }
        /// <summary>
        /// The status display that matches the base card's category, chosen in SetCardStatus. It
        /// stays null if the category matches no case.
        /// </summary>
        private CardResultDisp _currentStatusDisp;

        /// <summary>
        /// Icon prefab loaded in StartScene. It is a template that CreatePartsItemIconChild copies,
        /// so it must be loaded before SetUI runs.
        /// </summary>
        private GameObject _cardListItem = null;

        /// <summary>
        /// Card picture that first shows the base card and is then switched to the evolved card
        /// when the announcement starts.
        /// </summary>
        private UIPartsBillChild _UIPartsBillChild;

        protected override void StartScene()
        {
            // The icon ids and name are worked out here, before the loads start, because the load
            // steps below use them as arguments.
            this._entryParam = this.EntryParam as SceneEntryParam;

            this._beforeCardIconId = CardParamUtil.GetCardIconId(this._entryParam.baseCard);

            this._afterCardIconId = CardParamUtil.GetCardIconId(this._entryParam.afterCard);

            this._afterCardName = CardParamUtil.GetCardName(this._entryParam.afterCard);

            // The steps are chained in this order: fade to black, load the icon prefab, preload
            // both card textures into the shared bundle dictionary, instantiate the canvas, build
            // the UI, fill it with data, then fade back in. The step only becomes START inside the
            // canvas callback, so UpdateScene does nothing until the UI exists.
            CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Item_Icon_Child"), o =>
                {
                    // A failed load leaves _cardListItem null, and then every material icon slot
                    // is null.
                    var ab = o as AssetBundleAssetObject;
                    if (null != ab)
                        this._cardListItem = ab.Asset as GameObject;
                    return null;
                })
                .Add(LoadCardBill(this._beforeCardIconId, "before", SingletonGO<UIPartsBillChild.CardABManager>.GetInstance(true).dict))
                .Add(LoadCardBill(this._afterCardIconId, "after", SingletonGO<UIPartsBillChild.CardABManager>.GetInstance(true).dict))
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Canvas_CardResult", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, true), obj =>
                {
                    this._top = obj as GameObject;

                    this._top.SetActive(true);

                    // SetUI and every later lookup search from this layout object, so it must be
                    // set first.
                    this._UILayoutResult = this._top.transform.FindChild("UI_Layout_Result").gameObject;

                    this.SetUI();

                    if (this._entryParam != null)
                    {
                        this.SetData(this._entryParam.baseCard, ref this._entryParam.needMaterials, this._entryParam.evolutionInfo);
                    }

                    // Setting START here begins the per-frame steps on the next UpdateScene.
                    this._step = eSCENE_STEP.START;

                    return null;
                })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
        }

        private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
        private static readonly string CARD_TEXTURE_NAME = "textures/card_bill/{0}.assetbundle";

        private void SetUI()
        {
            // Each child is looked up by its path in the canvas prefab. If a path is missing,
            // FindChild gives null and the access throws.
            this._topAnimator = this._UILayoutResult.GetComponent<Animator>();
            GameObject statusWinGo = this._UILayoutResult.transform.FindChild("Status_Window").gameObject;
            this._statusWinAnimator = statusWinGo.GetComponent<Animator>();
            // The status window starts in its evolution state. SetCardStatus fires this trigger
            // again after choosing a category.
            this._statusWinAnimator.SetTrigger("Evolution");

            GameObject cardWinGo = this._UILayoutResult.transform.FindChild("Card_Window").gameObject;
            this._cardWinAnimator = cardWinGo.GetComponent<Animator>();
            // Slots are numbered from 1 with two digits. For example, with MAX_MATERIAL 3 it looks
            // up Card_01, Card_02 and Card_03.
            for (int i = 1; i <= EvolutionCard.MAX_MATERIAL; i++)
            {
                GameObject cardGo = cardWinGo.transform.FindChild(string.Format("Card_{0:D2}", i)).gameObject;
                if (cardGo != null)
                {
                    // If the icon prefab failed to load, this gives null. That null is still
                    // added, which keeps list indices matched to slot numbers.
                    UIItemIconController uiItem = this.CreatePartsItemIconChild(string.Format("Test_Card_{0:D2}", i), cardGo);
                    this._uiItemIconList.Add(uiItem);
                }
            }

            Transform UIPartsBillChildTr = cardWinGo.transform.FindChild("UI_Parts_Bill_Child");
            this._UIPartsBillChild = new UIPartsBillChild(UIPartsBillChildTr);

            this._cardNameText = this._UILayoutResult.transform.FindChild("Text_Name").GetComponent<Text>();

            GameObject announceGo = this._UILayoutResult.transform.FindChild("Announce").gameObject;
            this._announceAnimator = announceGo.GetComponent<Animator>();

            GameObject skillGo = this._UILayoutResult.transform.FindChild("Status_Window/Skill").gameObject;
            // All three displays share the announce object and run in evolution mode. Only one is
            // used, chosen later by category.
            this._skillCardResultDisp = new SkillCardResultDisp(skillGo, CardResultDisp.eRESULT_MODE.EVOLUTION, announceGo);

            GameObject supportGo = this._UILayoutResult.transform.FindChild("Status_Window/Assist").gameObject;
            this._supportCardResultDisp = new SupportCardResultDisp(supportGo, CardResultDisp.eRESULT_MODE.EVOLUTION, announceGo);

            GameObject decorationGo = this._UILayoutResult.transform.FindChild("Status_Window/Decoration").gameObject;
            this._decorationCardResultDisp = new DecorationCardResultDisp(decorationGo, CardResultDisp.eRESULT_MODE.EVOLUTION, announceGo);

            Text touchText = this._UILayoutResult.transform.FindChild("Text_Touch").GetComponent<Text>();
            touchText.text = Singleton<LocalizeManager>.GetInstance(true).TextMapper.GetText("1850.Result_Screen_Guidance");
        }

        /// <summary>
        /// Loads one card's large texture through an asset bundle cache shared between callers, and
        /// ends by yielding an EndEnumerator that carries the texture. Example: id "1234" builds
        /// the file name "Card_1234_b" and the bundle path
        /// "textures/card_bill/Card_1234_b.assetbundle".
        /// </summary>
        static IEnumerator LoadCardBill(string id, string order, Dictionary<string, AssetBundleHandleBase> dict)
        {
            string FileName = "Card_" + id + "_b";

            if (!dict.ContainsKey(id))
            {
                // A null entry marks the id as loading, so a call that starts meanwhile does not
                // load the same bundle a second time.
                dict[id] = null;
                EnhancedEnumerator abCoroutine = ResourceLoader.LoadAssetBundlePPF(null, string.Format(CARD_TEXTURE_NAME, FileName));
                while (abCoroutine.MoveNext())
                {
                    // Passes each step of the inner load through, so the caller's coroutine waits
                    // on it.
                    yield return abCoroutine.Current;
                }
                dict[id] = abCoroutine.Current as AssetBundleHandleBase;
                if (dict[id] == null)
                {
                    // A failed load takes its loading mark out, so the id is loaded again later.
                    dict.Remove(id);
                    yield break;
                }
            }

            while (dict[id] == null) yield break;

            // The texture asset inside the bundle has the same name as the bundle file.
            EnhancedEnumerator coroutine = dict[id].LoadAssetAsync<Texture2D>(FileName);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }

            // If no asset comes back, the coroutine ends without an EndEnumerator, so there is no
            // texture result.
            AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
            if (asset == null) yield break;

            Texture2D tex = asset.Asset as Texture2D;

            yield return new EndEnumerator(tex);
        }

        /// <summary>
        /// 画面をタッチ時の処理を設定
        /// </summary>
        private void SetTouchScreen()
        {
            // Called from UpdateStart once the step machine is running. It adds a new EventTrigger
            // on each call.
            if (this._UILayoutResult == null) return;

            EventTrigger eventTrigger = this._UILayoutResult.AddComponent<EventTrigger>();

            EventTrigger.Entry clickEntry = new EventTrigger.Entry();
            // Reacts on pointer down rather than on click, so a tap counts as soon as the finger
            // touches the screen.
            clickEntry.eventID = EventTriggerType.PointerDown;
            clickEntry.callback.AddListener((UnityEngine.EventSystems.BaseEventData data) =>
            {
                this.OnTouchScreen();
            });

            eventTrigger.triggers.Add(clickEntry);
        }

        /// <summary>
        /// Handles taps by step. Taps in the other steps are ignored.
        /// </summary>
        private void OnTouchScreen()
        {
            switch (this._step)
            {
                case eSCENE_STEP.CARD_ANIM:
                    {
                        Animator anim = this._cardWinAnimator;
                        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                        int hash = info.shortNameHash;
                        // Playing the current state at normalized time 1 jumps the card animation
                        // to its end. The lines after it then do the same work UpdateCard does
                        // when the animation ends by itself.
                        anim.Play(hash, 0, 1f);
                        this.SetAnnounceAnimation(this._success);

                        this.ExchangeAfterCard(this._entryParam.afterCard);

                        this.SetCardName(this._afterCardName);

                        this._step = eSCENE_STEP.ANNOUNCE;
                    }
                    break;

                case eSCENE_STEP.UPDATE_EXP_GAUGE:
                    {
                        if (this._currentStatusDisp != null && this._entryParam.afterCard != null)
                        {
                            this._currentStatusDisp.SetFinalResultStatus(
                                this._entryParam.afterCard.category,
                                this._entryParam.afterCard.cardId,
                                this._entryParam.afterCard.level,
                                this._entryParam.afterCard.awakeCnt,
                                this._entryParam.afterCard.exp);
                            // Skips the rest of the gauge animation by writing the final values at
                            // once. If the display or the evolved card is missing, the step does
                            // not change.
                            this._step = eSCENE_STEP.END;
                        }
                    }
                    break;

                case eSCENE_STEP.END:
                    // EndScene sets the step to NONE, so further taps while it closes do nothing.
                    this.EndScene();
                    break;
            }
        }

        private void EndScene()
        {
            // Resetting the step first stops UpdateScene and the tap handler from acting while the
            // fade and data refresh run.
            this._step = eSCENE_STEP.NONE;
            // Marks the same user data flag that the next step reloads, so the parent scene
            // returns to fresh data.
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(21u);
            CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(21u, false))
                .Add(() => {
                    // Only an EvolutionCard parent is told that the result screen has closed. Any
                    // other parent is skipped, and the scene is destroyed either way.
                    if (this._parentScene != null && this._parentScene is EvolutionCard)
                    {
                        (this._parentScene as EvolutionCard).ReturnFromResult();
                    }

                    Destroy(this);
                    return null;
                })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
        }

        /// <summary>
        /// Always returns true. It closes the scene by itself only when it is already on the END
        /// step.
        /// </summary>
        public override bool RequestCurrentDestroy()
        {
            if (this._step != eSCENE_STEP.END)
            {
                return true;
            }

            this.EndScene();

            return true;
        }

        /// <summary>
        /// Destroys the canvas made in StartScene and closes any tutorial dialog.
        /// </summary>
        protected override void DestroyScene()
        {
            GameObject.Destroy(this._top);
            this._top = null;

            SingletonGO<TutorialManager>.Instance.DestroyDialog();
        }

        protected override void UpdateScene()
        {
            switch (this._step)
            {
                case eSCENE_STEP.START:
                    this.UpdateStart();
                    break;

                case eSCENE_STEP.CARD_ANIM:
                    this.UpdateCard();
                    break;

                case eSCENE_STEP.ANNOUNCE:
                    this.UpdateAnnounce();
                    break;

                case eSCENE_STEP.SETUP_EXP_GAUGE:
                    this.SetupExpGauge();
                    break;

                case eSCENE_STEP.UPDATE_EXP_GAUGE:
                    this.UpdateExpGauge();
                    break;

                case eSCENE_STEP.UPDATE_PARAM:
                    this.UpdateParam();
                    break;
            }
        }

        /// <summary>
        /// Runs once. It starts the card animation for the material count and adds the tap handler.
        /// </summary>
        private void UpdateStart()
        {
            this.SetCardAnimation(this._materialCount);
            this._step = eSCENE_STEP.CARD_ANIM;

            this.SetTouchScreen();
        }

        private void UpdateCard()
        {
            if (this._cardWinAnimator != null)
            {
                AnimatorStateInfo info = this._cardWinAnimator.GetCurrentAnimatorStateInfo(0);
                // Waits until the card window is in the state named by SetCardAnimation and has
                // played it once. Example: with 3 materials it waits for "Base Layer.Card03" to
                // reach normalized time 1.0.
                if (info.fullPathHash == Animator.StringToHash("Base Layer." + _materialCardAnimName)
                    && info.normalizedTime >= 1.0f)
                {
                    this.SetAnnounceAnimation(this._success);

                    this.ExchangeAfterCard(this._entryParam.afterCard);

                    this.SetCardName(this._afterCardName);

                    this._step = eSCENE_STEP.ANNOUNCE;
                }

            }
        }

        /// <summary>
        /// Moves on once the announcement state chosen in SetAnnounceAnimation has played to its
        /// end. It then goes straight to UPDATE_PARAM, which writes the final stats.
        /// </summary>
        private void UpdateAnnounce()
        {
            if (this._announceAnimator != null)
            {
                AnimatorStateInfo info = this._announceAnimator.GetCurrentAnimatorStateInfo(0);
                if (info.fullPathHash == Animator.StringToHash("Base Layer." + _successAnimName)
                    && info.normalizedTime >= 1.0f)
                {
                    this._step = eSCENE_STEP.UPDATE_PARAM;
                }
            }
        }

        /// <summary>
        /// Starts the display's own gauge animation. Without a display there is nothing to show, so
        /// it jumps to END.
        /// </summary>
        private void SetupExpGauge()
        {
            if (this._currentStatusDisp == null)
            {
                this._step = eSCENE_STEP.END;
                return;
            }

            this._currentStatusDisp.Step = CardResultDisp.eDISP_STEP.DATA_SET;
            this._step = eSCENE_STEP.UPDATE_EXP_GAUGE;
        }

        private void UpdateExpGauge()
        {
            if (this._currentStatusDisp == null)
            {
                this._step = eSCENE_STEP.END;
                return;
            }

            // The display's Update returns true when its animation is done. Until then this step
            // stays and is polled every frame.
            bool isFinish = this._currentStatusDisp.Update();
            if (isFinish)
            {
                this._step = eSCENE_STEP.END;
                return;
            }
        }

        /// <summary>
        /// Writes the evolved card's category, id, level, awake count and exp into the display in
        /// one go, then waits on END for a tap.
        /// </summary>
        private void UpdateParam()
        {
            if (this._currentStatusDisp == null)
            {
                this._step = eSCENE_STEP.END;
                return;
            }

            if (this._entryParam.afterCard != null)
            {
                this._currentStatusDisp.SetFinalResultStatus(
                    this._entryParam.afterCard.category,
                    this._entryParam.afterCard.cardId,
                    this._entryParam.afterCard.level,
                    this._entryParam.afterCard.awakeCnt,
                    this._entryParam.afterCard.exp);
            }
            this._step = eSCENE_STEP.END;
        }

        /// <summary>
        /// Chooses the status window sub-panel by card category. SPATK and EXATK share the Skill
        /// panel. Any other category leaves the trigger as an empty string.
        /// </summary>
        private void SetCardStatusCategory(int category)
        {
            if (this._statusWinAnimator == null) return;
            string trigger = string.Empty;
            switch ((CardCategory)category)
            {
                case CardCategory.SPATK:
                case CardCategory.EXATK:
                    trigger = "Skill";
                    break;
                case CardCategory.SUPPORT:
                    trigger = "Assist";
                    break;
                case CardCategory.ORNAMENT:
                    trigger = "Decoration";
                    break;
            }
            this._statusWinAnimator.SetTrigger(trigger);
        }

        /// <summary>
        /// Fills the display that matches the card's category and stores it as the current display.
        /// After that, every step that reads _currentStatusDisp uses that one display.
        /// </summary>
        private void SetCardStatus(CardData data, CardResultDisp.ResultStatus status)
        {
            string trigger = string.Empty;
            switch ((CardCategory)data.category)
            {
                case CardCategory.SPATK:
                case CardCategory.EXATK:
                    trigger = "Skill";
                    this._skillCardResultDisp.SetData(data, status);
                    this._currentStatusDisp = this._skillCardResultDisp;
                    break;
                case CardCategory.SUPPORT:
                    trigger = "Assist";
                    this._supportCardResultDisp.SetData(data, status);
                    this._currentStatusDisp = this._supportCardResultDisp;
                    break;
                case CardCategory.ORNAMENT:
                    trigger = "Decoration";
                    this._decorationCardResultDisp.SetData(data, status);
                    this._currentStatusDisp = this._decorationCardResultDisp;
                    break;
            }
            if (this._statusWinAnimator != null)
            {
                this._statusWinAnimator.SetTrigger(trigger);
                this._statusWinAnimator.SetTrigger("Evolution");
            }
        }

        /// <summary>
        /// The trigger and the awaited state name use different formats. Example: count 3 gives
        /// trigger "Card_3" and state "Card03". A count of 0 or less gives "None" for both.
        /// </summary>
        private void SetCardAnimation(int count)
        {
            if (this._cardWinAnimator == null) return;
            string trigger = count <= 0 ? "None" : string.Format("Card_{0:D1}", count);
            this._materialCardAnimName = count <= 0 ? "None" : string.Format("Card{0:D2}", count);
            this._cardWinAnimator.SetTrigger(trigger);
            SingletonGO<AppSoundManager>.GetInstance(true).PlaySE("Dojo_Kyouka_Anime");
        }

        /// <summary>
        /// Set by SetAnnounceAnimation and read by UpdateAnnounce. It stays "None" until the
        /// announcement starts.
        /// </summary>
        private string _successAnimName = "None";
        private string _materialCardAnimName = "None";
        /// <summary>
        /// The evolution outcome code, passed to SetAnnounceAnimation. SetData sets it to 3
        /// together with the display status.
        /// </summary>
        private int _success = 3;

        /// <summary>
        /// The result argument does not change the trigger. Every call fires "Evolution" and
        /// records it as the state UpdateAnnounce waits for.
        /// </summary>
        public void SetAnnounceAnimation(int result)
        {
            if (this._announceAnimator == null) return;
            string trigger = "Evolution";
            this._successAnimName = "Evolution";
            this._announceAnimator.SetTrigger(trigger);
            SingletonGO<AppSoundManager>.GetInstance(true).PlaySE("Dojo_Shinka_Result");
        }

        public void SetLevelupAnimation(bool isLevelup)
        {
            if (this._announceAnimator == null) return;
            string trigger = isLevelup ? "LevelUp" : "None";
            this._announceAnimator.SetTrigger(trigger);
        }

        /// <summary>
        /// An empty name shows as a row of dashes.
        /// </summary>
        public void SetCardName(string name)
        {
            if (this._cardNameText != null)
                this._cardNameText.text = name.Length <= 0 ? "--------" : name;
        }

        /// <summary>
        /// Fills the screen with the base card's state before the animation: name, status display,
        /// material icons and card picture. It returns early on a null base card, and then
        /// _currentStatusDisp stays null.
        /// </summary>
        private void SetData(CardData baseCard, ref List<EvolutionCard.NeedMaterialInfo> materials,
            API_EvolutionCardData.EvolutionInfo evolutionInfo)
        {
            if (baseCard == null) return;

            // The list is read here before any null check, so materials must not be null.
            this._materialCount = materials.Count;

            this.SetCardName(CardParamUtil.GetCardName(baseCard));

            CardResultDisp.ResultStatus status = new CardResultDisp.ResultStatus();

            this._success = status.success = 3;

            CardLevelUp cardLevelUpMaster = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardLevelUp)) as CardLevelUp;
            int next_card_level = baseCard.level;
            int cardRarity = CardParamUtil.GetCardRarity(baseCard);

            Queue<CardResultDisp.LevelUpInfo> levelupInfoQueue = new Queue<CardResultDisp.LevelUpInfo>();
            // 再生分のレベルアップ情報を一括で積んでおく
            for (int i = 0; i < status.addLevel + 1; i++)
            {
                CardLevelUp.LevelUpInfo levelInfo       = cardLevelUpMaster.GetLevelUpInfoFromLevel(next_card_level, cardRarity);
                CardLevelUp.LevelUpInfo nextLevelInfo   = cardLevelUpMaster.GetLevelUpInfoFromLevel(next_card_level + 1, cardRarity);
                CardResultDisp.LevelUpInfo info = new CardResultDisp.LevelUpInfo();
                info.level      = next_card_level;
                info.minExp     = levelInfo.exp;
                info.maxExp     = nextLevelInfo.exp;
                levelupInfoQueue.Enqueue(info);
                next_card_level += 1;
            }
            status.levelupInfoQueue = levelupInfoQueue;

            status.baseCardParam = CardParamUtil.GetCardDetailParam(baseCard);

            this.SetCardStatus(baseCard, status);

            UISpriteList UISpriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_ITEM);

            MasterMaterial materialMaster = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterMaterial)) as MasterMaterial;

            // Walks every icon slot. A slot with no matching material keeps its earlier contents.
            // A slot that is null because its prefab failed to load throws here when a material
            // falls on it.
            for (int i = 0; i < this._uiItemIconList.Count; i++)
            {
                EvolutionCard.NeedMaterialInfo data = materials != null && materials.Count > i ? materials[i] : null;
                if (data != null)
                {
                    ItemInfo info = new ItemInfo(10, data.materialId, data.count);
                    this._uiItemIconList[i].ui.SetDetail(info);
                    // INVALID_PARAM hides the count on the icon, because the material count is
                    // already part of its detail info.
                    this._uiItemIconList[i].ui.SetCount(EvolutionCardResult.INVALID_PARAM);
                }
            }

            if (this._UIPartsBillChild != null)
            {
                // Shows the pre-evolution card. ExchangeAfterCard replaces it when the
                // announcement starts.
                this._UIPartsBillChild.SetDetail(baseCard);
            }
        }

        private UIItemIconController CreatePartsItemIconChild(string name, GameObject parent)
        {
            if (null != this._cardListItem)
            {
                // Each copy is put under its slot with worldPositionStays false, so it takes the
                // slot's layout and not its own world position.
                GameObject go = Instantiate(_cardListItem) as GameObject;
                go.name = name;
                go.SetActive(true);
                go.transform.SetParent(parent.transform, false);

                UIItemIconController ui = go.AddComponent<UIItemIconController>();
                ui.Init(go.transform);

                return ui;
            }
            return null;
        }

        private string _beforeCardIconId;

        private string _afterCardIconId;

        private string _afterCardName;

        private SceneEntryParam _entryParam;

        private void ExchangeAfterCard(CardData cardData)
        {
            if (this._UIPartsBillChild != null)
            {
                this._UIPartsBillChild.SetDetail(cardData);
            }
        }
    }
}
