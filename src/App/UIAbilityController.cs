/*
 * Drives a 25-slot ability card grid on the party edit screen. Init wires each slot's card view,
 * lock icon, drag/drop components and tap/long-press handlers, and caches 20 horizontal and 20
 * vertical arrow animators. SetDetail re-reads the selected deck's auxiliaryAbilityList from
 * QuestGO, redraws the slots and computes each card's stats from master data. SetLRArrow and
 * SetUDArrow then raise per-card multipliers for matching neighbours, and the results go into
 * EditParty.abilitySumPower, the deck's abilityBonusList and three stat panels. Choosing a card in
 * the select dialog and ReplaceCard both write to the deck list and then call SetDetail, and Init
 * must run first because every other method uses the fields it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using App.Scene;
using App.MasterData;
using App.WebAPI;
using Zenlavan;

namespace App
{
/// <summary>
/// Stat values for one slot, or a sum of slots. multi starts at 1.0 and each matching neighbour
/// link adds ARROW_MULTI to it.
/// </summary>
public class CardPower
{
    public int hp;
    public int atk;
    public int def;
    public int critical;
    public int move;
    public float multi = 1.0f;
}

public class UIAbilityController : MonoBehaviour
{
    /// <summary>
    /// The pair tables treat the 25 slots as five rows of five, with index = row * 5 + column.
    /// </summary>
    private static readonly int MAX_ABILITY_ITEM = 25;
    /// <summary>
    /// A card can gain up to four links, one per side, so its multiplier ranges from 1.0 to 2.0.
    /// Example: two matching links give 1.5.
    /// </summary>
    private static readonly float ARROW_MULTI = 0.25f;

    EditParty _editParty;
    QuestGO _questGO;

    bool _isInit;
    Image[] _lockImage = new Image[MAX_ABILITY_ITEM];
    /// <summary>
    /// Rebuilt from scratch on every SetDetail call, at the same indexes as auxiliaryAbilityList
    /// and _cards.
    /// </summary>
    CardPower[] _cardsPower = new CardPower[MAX_ABILITY_ITEM];
    UICardController[] _cards = new UICardController[MAX_ABILITY_ITEM];

    /// <summary>
    /// One stats panel. Its Text components are found by child name when it is constructed.
    /// </summary>
    public class RightParts
    {
        Text MainName;
        Text MainHp;
        Text MainAtk;
        Text MainDef;
        Text MainCritical;

        public RightParts(Transform transform)
        {
            MainName = transform.FindChild("Text_Name").GetComponent<Text>();
            MainHp = transform.FindChild("Text_Stamina_Num").GetComponent<Text>();
            MainAtk = transform.FindChild("Text_Power_Num").GetComponent<Text>();
            MainDef = transform.FindChild("Text_Protect_Num").GetComponent<Text>();
            MainCritical = transform.FindChild("Text_Critical_Num").GetComponent<Text>();
        }

        /// <summary>
        /// Used for the total panel, which shows only the summed ability stats.
        /// </summary>
        public void SetInDetailRight(CardPower power)
        {
            MainName.text = "合計";
            MainHp.text = power.hp.ToString();
            MainAtk.text = power.atk.ToString();
            MainDef.text = power.def.ToString();
            MainCritical.text = power.critical.ToString();
        }

        /// <summary>
        /// Each character stat is the user's character value plus the master base plus the support
        /// sum plus the ability sum. Example: hp 100 + hpBase 500 + support 30 + ability 20 shows
        /// 650. A charaId of 0 in user data shows dashes in every field.
        /// </summary>
        public void SetInDetailRight(int charaId, CardPower supportPower, CardPower abilityPower)
        {
            Character c = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<Character>(null);
            Character.CharacterInfo charaInfo = c.GetCharacterInfoFromIDNew(charaId);
            CharaData charaData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(charaId);

            MainName.text = charaData.charaId == 0 ? "ーーーー" : charaInfo.name;
            MainHp.text = charaData.charaId == 0 ? "ーーーー" : (charaData.hp + charaInfo.hpBase + supportPower.hp + abilityPower.hp).ToString();
            MainAtk.text = charaData.charaId == 0 ? "ーーーー" : (charaData.attack + charaInfo.atkBase + supportPower.atk + abilityPower.atk).ToString();
            MainDef.text = charaData.charaId == 0 ? "ーーーー" : (charaData.defence + charaInfo.defBase + supportPower.def + abilityPower.def).ToString();
            MainCritical.text = charaData.charaId == 0 ? "ーーーー" : (charaData.critical + charaInfo.criticalBase + supportPower.critical + abilityPower.critical).ToString();
        }
    }
    /// <summary>
    /// Index 0 is the total panel, 1 the main character and 2 the sub character.
    /// </summary>
    RightParts[] _rightParts = new RightParts[3];

    /// <summary>
    /// 20 in each array: five rows of four horizontal gaps, and four rows of five vertical gaps.
    /// </summary>
    Animator[] _lrAnimator = new Animator[20];
    Animator[] _udAnimator = new Animator[20];

    /// <summary>
    /// Indexed by the 2-bit arrow value the arrow methods build: 0 hides the arrow, 1 and 2 are the
    /// single-direction states, and 3 means both bits are set.
    /// </summary>
    private static readonly string[] arrowStateTbl = {
        "Hide",
        "Arrow_Mini_L",
        "Arrow_Mini_R",
        "Arrow_Mini_LR",
    };

    CardDialogCtrl abilitySelectDialog;
    /// <summary>
    /// Removes the cached dialog, so the next slot tap creates a new one and registers its callback
    /// again.
    /// </summary>
    public void DestroyDialog()
    {
        if (abilitySelectDialog != null)
        {
            GameObject.Destroy(abilitySelectDialog.gameObject);
            abilitySelectDialog = null;
        }
    }

	/// <summary>
	/// Repeat calls return at once, so the components added below are never duplicated. The
	/// editscene argument is not read; _editParty comes from the SceneManager's current scene.
	/// </summary>
	public void Init(Transform transform, EditParty editscene)
	{
        //すでにInitted
        if (_isInit) return;

        _editParty = Singleton<SceneManager>.GetInstance(true).CurrentScene as EditParty;
        _questGO = LocalSystem<QuestGO>.Instance;

        _isInit = true;

        _rightParts[0] = new RightParts(transform.FindChild("Window/Num/Total"));
        _rightParts[1] = new RightParts(transform.FindChild("Window/Num/Cha1"));
        _rightParts[2] = new RightParts(transform.FindChild("Window/Num/Cha2"));

        for (int i = 0; i < MAX_ABILITY_ITEM; ++i)
        {
            //Lock
            string lockName = string.Format("Window/Card/Num_{0:00}/BG_Lock/Lock_Icon", i + 1);
            // Slot paths are 1-based with two digits: i = 0 gives Num_01 and i = 24 gives Num_25.
            _lockImage[i] = transform.FindChild(lockName).GetComponent<Image>();

            //カード描画
            string num = string.Format("Window/Card/Num_{0:00}/UI_Parts_Card_Child", i + 1);

            Transform ui_parts_card_child = transform.FindChild(num);
            GameObject go = ui_parts_card_child.gameObject;

            _cards[i] = go.AddComponent<UICardController>();
            _cards[i].Init(go.transform);
            _cards[i].ui.SetShowNew(false);

            go.AddComponent<DragObjectAbility>();
            DropObjectAbility drop = go.AddComponent<DropObjectAbility>();
            drop.abilityController = this;

            //カードボタン
            UIButtonCtrl button = go.AddComponent<UIButtonCtrl>();
            // Renames the slot's GameObject to its index. The dialog's freeTag carries this string
            // back, and int.Parse in the callback turns it into the slot to fill.
            button.name = i.ToString();
            button.onClick.AddListener(()=>
            {
                // Taps are ignored unless the screen is in the Runing step, no dialog is showing
                // and this slot is not being dragged.
                if (_editParty.EditPartyStep != EditParty.eStep.Runing)
                {
                    return;
                }

                if (SingletonGO<UIManager>.GetInstance(true).GetDisplayDialog() != null)
                {
                    return;
                }

                if (button.GetComponent<DragObjectAbility>().draggingObject != null)
                {
                    return;
                }

                // Leaving Runing blocks further taps until the dialog's close callback restores
                // it.
                _editParty.EditPartyStep = EditParty.eStep.CardList;

                SoundPlayer.OK();

                // Collects every nonzero slot value, where 0 means an empty slot, and passes it to
                // the dialog as removeCardId.
                List<int> removeCardId = new List<int>();
                foreach (var data in _questGO.selectingDeckData.auxiliaryAbilityList)
                {
                    if (data.cardId != 0)
                    {
                        removeCardId.Add(data.cardId);
                    }
                }

                // SpAtk cards come first, followed by ExAtk cards.
                List<CardData> allCrads = new List<CardData>(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardList());
                allCrads.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardList());

                // The callback is registered only when the dialog is created, so a reused dialog
                // keeps it; only freeTag is updated to point at this slot.
                if (abilitySelectDialog != null)
                {
                    abilitySelectDialog.freeTag = button.name;
                    abilitySelectDialog.OpenOneButton(ref allCrads, _editParty.cardListItem, null, removeCardId, false, () =>
                    {
                        _editParty.EditPartyStep = EditParty.eStep.Runing;
                    }, CardDialogCtrl.eDialogType.ABILITY_EDIT_SELECT);
                }
                else
                {
                    abilitySelectDialog = CardDialogCtrl.GetInstance(_editParty.dialogBundle, "AbilitySelectDialog");
                    abilitySelectDialog.freeTag = button.name;

                    abilitySelectDialog.OpenOneButton(ref allCrads, _editParty.cardListItem, null, removeCardId, false, () =>
                    {
                        _editParty.EditPartyStep = EditParty.eStep.Runing;
                    }, CardDialogCtrl.eDialogType.ABILITY_EDIT_SELECT);

                    abilitySelectDialog.SetListType(MenuDefine.eCardListType.SPATKAndEXATK);
                    abilitySelectDialog.SetCallback(delegate(DialogBase instance, DialogBase.CallbackType type, object[] param)
                    {
                        if (type == DialogBase.CallbackType.Action)
                        {
                            _editParty.needChangeAPI = true;

                            CardData cardData = param[0] as CardData;

                            //マークカード登録
                            SingletonGO<App.UIPartsCardChild.CardABManager>.GetInstance(true).AddMarkedCard(cardData);

                            DeckData selectingDeckData = _questGO.selectingDeckData;
                            // Stores the card's user-data index, not its cardId, in the slot.
                            // SetDetail resolves it back through GetCardDataFromIndexAll.
                            selectingDeckData.auxiliaryAbilityList[int.Parse(abilitySelectDialog.freeTag)].cardId = cardData.index;
                            SetDetail();
                        }
                        if (type == DialogBase.CallbackType.LongPress)
                        {
                            UICardListItem ui = param[1] as UICardListItem;
                            if (ui.ui.cardData.cardId == 0)
                            {
                                //何も入ってないところを長押しした場合は無視
                                return null;
                            }

                            // After the detail view closes, the list item is redrawn from its card
                            // data.
                            _editParty.OpenCardDetails(ui.ui.cardData, false, () =>
                            {
                                ui.ui.SetDetail(ui.ui.cardData);
                            });
                        }
                        return null;
                    }, null);
                }
            });

            button.onLongPress.AddListener(()=>
            {
                // Long press uses the same step and drag guards as a tap, but does not check for
                // an open dialog.
                if (_editParty.EditPartyStep != EditParty.eStep.Runing)
                {
                    return;
                }

                if (button.GetComponent<DragObjectAbility>().draggingObject != null)
                {
                    return;
                }

                CardData cardData = button.GetComponent<UICardController>().ui.cardData;
                if (cardData.cardId != 0)
                {
                    _editParty.OpenCardDetails(cardData, false, null);
                }
            });
        }

        //LR Animator初期化
        for (int y = 0; y < 5; ++y)
        {
            for (int x = 0; x < 4; ++x)
            {
                // Horizontal arrows sit under the odd Num_Arrow groups 01 to 09. Example: y = 2, x
                // = 3 gives Num_Arrow_05/Arrow_LR_04 at index 11, which matches pair {13, 14} in
                // SetLRArrow.
                string lrNum = string.Format("Window/Arrow/Num_Arrow_{0, 0:00}/Arrow_LR_{1, 0:00}", y*2+1, x+1);
                _lrAnimator[y*4+x] = transform.FindChild(lrNum).GetComponent<Animator>();
            }
        }

        //UD Animator初期化
        for (int y = 0; y < 4; ++y)
        {
            for (int x = 0; x < 5; ++x)
            {
                // Vertical arrows sit under the even groups 02 to 08. Example: y = 1, x = 0 gives
                // Num_Arrow_04/Arrow_UD_01 at index 5, which matches pair {5, 10} in SetUDArrow.
                string lrNum = string.Format("Window/Arrow/Num_Arrow_{0, 0:00}/Arrow_UD_{1, 0:00}", y*2+2, x+1);
                _udAnimator[y*5+x] = transform.FindChild(lrNum).GetComponent<Animator>();
            }
        }
    }

    /// <summary>
    /// Reads 25 entries from auxiliaryAbilityList, so that list must hold at least MAX_ABILITY_ITEM
    /// entries.
    /// </summary>
    public void SetDetail()
    {
        for (int i = 0; i < _cards.Length; ++i)
        {
            DeckData.AbilityList ability = _questGO.selectingDeckData.auxiliaryAbilityList[i];

            if (ability.isLock)
            {
                _lockImage[i].enabled = true;
                _cards[i].ui.SetDetail(false);
            }
            else
            {
                _lockImage[i].enabled = false;

                //カードを描画
                CardData data = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardDataFromIndexAll(ability.cardId);
                _cards[i].ui.SetDetail(data);
            }
        }

        //カードからパワーを見、内部にストックする。
        for (int i = 0; i < _cardsPower.Length; ++i)
        {
            DeckData.AbilityList ability = _questGO.selectingDeckData.auxiliaryAbilityList[i];
            CardData data = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardDataFromIndexAll(ability.cardId);

            // A new CardPower resets multi to 1.0 before the arrow methods add to it. Empty and
            // locked slots keep zero stats and add nothing to the sums.
            _cardsPower[i] = new CardPower();

            if (data == null)
            {
                continue;
            }

            if (ability.isLock)
            {
                continue;
            }

            // Category 1 reads CardSpatk, and every other category is treated as CardExatk.
            if (data.category == 1)
            {
                CardSpatk cardSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>(null);
                CardSpatk.CardSpatkInfo info = cardSpatk.GetSpAtkInfoFromIDNew(data.cardId);

                _cardsPower[i].hp = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
                _cardsPower[i].atk = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
                _cardsPower[i].def = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
                _cardsPower[i].critical = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
                _cardsPower[i].move = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
            }
            else
            {
                CardExatk cardExatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardExatk>(null);
                CardExatk.CardExatkInfo info = cardExatk.GetExAtkInfoFromIDNew(data.cardId);

                _cardsPower[i].hp = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
                _cardsPower[i].atk = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
                _cardsPower[i].def = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
                _cardsPower[i].critical = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
                _cardsPower[i].move = Utility.CalculateCardParameterByLevel(data.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
            }
        }

        //ストックされたデータから矢印アニメと倍率を計算する。
        SetLRArrow();

        //最後にストックされた倍率を計算して、表示更新。
        //EditParty編成中のアビリティパワーを合算する。
        CardPower cardPower = new CardPower();
        // Runs after SetLRArrow and SetUDArrow have set the multipliers. Each stat is multiplied
        // and truncated per card before summing. Example: atk 30 × 1.25 = 37.5, which adds 37.
        for (int i = 0; i < _cards.Length; ++i)
        {
            cardPower.hp += (int)(_cardsPower[i].hp * _cardsPower[i].multi);
            cardPower.atk += (int)(_cardsPower[i].atk * _cardsPower[i].multi);
            cardPower.def += (int)(_cardsPower[i].def * _cardsPower[i].multi);
            cardPower.critical += (int)(_cardsPower[i].critical * _cardsPower[i].multi);
            cardPower.move += (int)(_cardsPower[i].move * _cardsPower[i].multi);
        }
        _editParty.abilitySumPower = cardPower;

        //ゲーム開始時に送るデータを更新
        int[] abilityList = new int[MAX_ABILITY_ITEM];
        // Replaced with 25 zeros on every call, so no bonus from an earlier layout survives.
        _questGO.selectingDeckData.abilityBonusList = new List<int>(abilityList);

        for (int i = 0; i < MAX_ABILITY_ITEM; ++i)
        {
            // Stored as a whole percent: multi 1.5 gives 50, and an unlinked card gives 0.
            _questGO.selectingDeckData.abilityBonusList[i] = (int)((_cardsPower[i].multi - 1.0f) * 100);
        }

        // Both character panels include the support sum from EditParty and the ability sum just
        // computed.
        _rightParts[0].SetInDetailRight(_editParty.abilitySumPower);
        _rightParts[1].SetInDetailRight(_questGO.selectingDeckData.mainId, _editParty.supportSumPower, _editParty.abilitySumPower);
        _rightParts[2].SetInDetailRight(_questGO.selectingDeckData.subId, _editParty.supportSumPower, _editParty.abilitySumPower);
    }

    /// <summary>
    /// Checks each horizontal neighbour pair. Bit 2 is set, and the left card gains ARROW_MULTI,
    /// when the left card's outState is in the right card's inState; bit 1 and the right card's
    /// gain work the other way round. It reads the states that SetDetail just drew into each slot,
    /// and then calls SetUDArrow itself.
    /// </summary>
    void SetLRArrow()
    {
        //対になる番号一覧
        int[,] pairTbl = {
            { 0, 1 },
            { 1, 2 },
            { 2, 3 },
            { 3, 4 },

            { 5, 6 },
            { 6, 7 },
            { 7, 8 },
            { 8, 9 },

            { 10, 11 },
            { 11, 12 },
            { 12, 13 },
            { 13, 14 },

            { 15, 16 },
            { 16, 17 },
            { 17, 18 },
            { 18, 19 },

            { 20, 21 },
            { 21, 22 },
            { 22, 23 },
            { 23, 24 },
        };

        // Rows do not wrap: slot 4 and slot 5 are never paired.
        for (int i = 0; i < _lrAnimator.Length; ++i)
        {
            // If either card has no outState, the arrow is hidden and neither card gains anything,
            // even when one direction would match.
            if ((_cards[pairTbl[i,0]].ui.outState == ChrDefine.eKENGEKI_STATUS.NONE) ||
                (_cards[pairTbl[i,1]].ui.outState == ChrDefine.eKENGEKI_STATUS.NONE))
            {
                FreeUtil.SetTrigger(_lrAnimator[i], arrowStateTbl[0]);
                continue;
            }

            int arrow = 0;
            //左から右
            for (int j = 0; j < _cards[pairTbl[i,1]].ui.inState.Length; ++j)
            {
                if (_cards[pairTbl[i,0]].ui.outState == _cards[pairTbl[i,1]].ui.inState[j])
                {
                    arrow |= 2;
                    _cardsPower[pairTbl[i,0]].multi += ARROW_MULTI;
                    // Breaking here keeps the gain to one per direction per pair, even if inState
                    // lists the matching state twice.
                    break;
                }
            }

            //右から左
            for (int j = 0; j < _cards[pairTbl[i,0]].ui.inState.Length; ++j)
            {
                if (_cards[pairTbl[i,1]].ui.outState == _cards[pairTbl[i,0]].ui.inState[j])
                {
                    arrow |= 1;
                    _cardsPower[pairTbl[i,1]].multi += ARROW_MULTI;
                    break;
                }
            }
            FreeUtil.SetTrigger(_lrAnimator[i], arrowStateTbl[arrow]);
        }

        SetUDArrow();
    }

    /// <summary>
    /// Checks vertical pairs {k, k + 5}. Here the bits are the other way round from SetLRArrow: the
    /// lower-index card giving to the higher one sets bit 1, and the reverse sets bit 2.
    /// </summary>
    void SetUDArrow()
    {
        //対になる番号一覧
        int[,] pairTbl = {
            { 0, 5 },
            { 1, 6 },
            { 2, 7 },
            { 3, 8 },
            { 4, 9 },

            { 5, 10 },
            { 6, 11 },
            { 7, 12 },
            { 8, 13 },
            { 9, 14 },

            { 10, 15 },
            { 11, 16 },
            { 12, 17 },
            { 13, 18 },
            { 14, 19 },

            { 15, 20 },
            { 16, 21 },
            { 17, 22 },
            { 18, 23 },
            { 19, 24 },
        };

        for (int i = 0; i < _udAnimator.Length; ++i)
        {
            if ((_cards[pairTbl[i,0]].ui.outState == ChrDefine.eKENGEKI_STATUS.NONE) ||
                (_cards[pairTbl[i,1]].ui.outState == ChrDefine.eKENGEKI_STATUS.NONE))
            {
                FreeUtil.SetTrigger(_udAnimator[i], arrowStateTbl[0]);
                continue;
            }

            int arrow = 0;
            //下から上
            for (int j = 0; j < _cards[pairTbl[i,1]].ui.inState.Length; ++j)
            {
                if (_cards[pairTbl[i,0]].ui.outState == _cards[pairTbl[i,1]].ui.inState[j])
                {
                    arrow |= 1;
                    _cardsPower[pairTbl[i,0]].multi += ARROW_MULTI;
                    break;
                }
            }

            //上から
            for (int j = 0; j < _cards[pairTbl[i,0]].ui.inState.Length; ++j)
            {
                if (_cards[pairTbl[i,1]].ui.outState == _cards[pairTbl[i,0]].ui.inState[j])
                {
                    arrow |= 2;
                    _cardsPower[pairTbl[i,1]].multi += ARROW_MULTI;
                    break;
                }
            }

            FreeUtil.SetTrigger(_udAnimator[i], arrowStateTbl[arrow]);
        }
    }

    /// <summary>
    /// Swaps the whole entries, so each slot's isLock flag moves along with its card. The layout is
    /// then recomputed, because neighbour bonuses depend on position.
    /// </summary>
    public void ReplaceCard(int fromIndex, int toIndex)
    {
        DeckData.AbilityList from = _questGO.selectingDeckData.auxiliaryAbilityList[fromIndex];
        DeckData.AbilityList to = _questGO.selectingDeckData.auxiliaryAbilityList[toIndex];

        _questGO.selectingDeckData.auxiliaryAbilityList[fromIndex] = to;
        _questGO.selectingDeckData.auxiliaryAbilityList[toIndex] = from;

        SetDetail();
    }

	void Awake()
	{
	}

}

}
