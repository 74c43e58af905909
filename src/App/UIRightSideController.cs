/*
 * Fills a right-hand detail panel for the quest stage held in the shared QuestGO instance, with
 * four tabbed views. Awake caches panel elements by child path and wires each tab toggle so that
 * turning it on calls SetDetail with that toggle's index. SetDetail reads selectingStageData
 * together with quest, battle, enemy and character master data. In one pass it redraws the
 * campaign badge, background, boss portrait, clear condition, sortie limit, drop slots, rank
 * rewards, repeat rewards and result figures. QuestGO.selectingDetailTab keeps the current tab so
 * ResetTabIndex can reopen it, and GetCanSortieName and CanSortie read the same character-limit
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;
using App.MasterData;
using App.Scene;

namespace App
{
    public class UIRightSideController : MonoBehaviour
    {
        /// <summary>
        /// Six drop slots. Each index pairs this card widget with the item widget at the same index
        /// in _itemChildren, and SetDetail shows at most one of the pair.
        /// </summary>
        private UIPartsCardChild[] _cardChildren = new UIPartsCardChild[6];
        private UIPartsItemIconChild[] _itemChildren = new UIPartsItemIconChild[6];
        /// <summary>
        /// Four rank reward rows. Row i displays the reward whose count equals 4 - i.
        /// </summary>
        private GameObject[] _rankGO = new GameObject[4];
        /// <summary>
        /// Ten repeat-reward slots. The card and item widgets at the same index in the two arrays
        /// below are found inside each slot's object.
        /// </summary>
        private GameObject[] _repeatCardGO = new GameObject[10];
        private UIPartsCardChild[] _repeatCardChildren = new UIPartsCardChild[10];
        private UIPartsItemIconChild[] _repeatItemChildren = new UIPartsItemIconChild[10];
        private QuestGO _questGO;
        private ToggleGroup _tabToggleGroup;
        private Animator _tabAnimator;
        private GameObject _campaignGO;
        private UISpriteList _bgSpriteList;
        private Image _bgImage;
        private UISpriteList _bossSpriteList;
        private Image _bossImage;
        private GameObject _bossNameGO;
        private Text _clearText;
        private Text _canSortieText;
        private UISpriteList _rankSpriteList;
        private Image _rankImage;
        private Text _resultScoreText;
        private Text _resultTimeText;
        private Text _resultComboText;
        private Text _resultDamageText;

        /// <summary>
        /// Animator trigger for each tab, indexed by toggle number. SetDetail indexes this array
        /// with tabIndex directly, so tabIndex must be 0 to 3.
        /// </summary>
        public static readonly string[] TAB_TRIGGER_NAME = { "Boukentan", "Rank", "Shukai", "Senseki" };
        private LocalizedTextMapper _textMapper;

        void Awake()
        {
            _questGO = LocalSystem<QuestGO>.Instance;
            _textMapper = LocalizeManager.GetInstance().TextMapper;
            _tabToggleGroup = transform.FindChild("Tabu_All").GetComponent<ToggleGroup>();
            var toggles = _tabToggleGroup.transform.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                _tabToggleGroup.RegisterToggle(toggles[i]);
                // Each toggle is renamed to its index so the listener can get the tab number back
                // by parsing the active toggle's name.
                toggles[i].name = i.ToString();
                toggles[i].group = _tabToggleGroup;
                toggles[i].onValueChanged.AddListener(delegate (bool isOn)
                {
                    if (isOn)
                    {
                        // The tab number comes from the group's first active toggle, not from the
                        // captured loop variable, which keeps the listener tied to the group's
                        // state.
                        SetDetail(int.Parse(_tabToggleGroup.ActiveToggles().FirstOrDefault().name));
                    }
                });
            }
            _tabAnimator = this.transform.GetComponent<Animator>();
            _campaignGO = transform.FindChild("Bonus").gameObject;
            _bgSpriteList = transform.FindChild("Img_BG").GetComponent<UISpriteList>();
            _bgImage = _bgSpriteList.GetComponent<Image>();
            _bossSpriteList = transform.FindChild("Boss/Mask_Boss/Img_Boss").GetComponent<UISpriteList>();
            _bossImage = _bossSpriteList.GetComponent<Image>();
            _bossNameGO = transform.FindChild("Boss/Boss_Name").gameObject;
            _clearText = transform.FindChild("Content/Boukentan/Contains/Contains_01/Base/Base_Top/Text").GetComponent<Text>();
            _canSortieText = transform.FindChild("Content/Boukentan/Contains/Contains_02/Base/Base_Top/Text").GetComponent<Text>();
            _rankSpriteList = transform.FindChild("Content/Rank/Contains/SpriteList").GetComponent<UISpriteList>();
            _rankImage = transform.FindChild("Content/Rank/Contains/Rank/Icon").GetComponent<Image>();

            var allDropText = transform.FindChild("Content/Boukentan/Contains/Contains_03/Base_Top/Text_Title").GetComponent<Text>();
            allDropText.text = _textMapper.GetText("1100.Quest_Tuzura");

            for (int i = 0; i < _cardChildren.Length; i++)
            {
                // The "_0" prefix plus i + 1 yields "_01" to "_06", matching the six-entry arrays.
                var card = transform.FindChild("Content/Boukentan/Contains/Contains_03/Card/UI_Parts_Card_Child_0" + (i + 1));
                _cardChildren[i] = new UIPartsCardChild(card);
                // The buttons are disabled, so these drop icons only display and cannot be
                // pressed.
                _cardChildren[i].button.enabled = false;
                _cardChildren[i].SetShowNew(false);
                var item = transform.FindChild("Content/Boukentan/Contains/Contains_03/Item/UI_Parts_Item_Icon_Child_0" + (i + 1));
                _itemChildren[i] = new UIPartsItemIconChild(item);
            }
            for (int i = 0; i < _rankGO.Length; i++)
            {
                _rankGO[i] = transform.FindChild("Content/Rank/Contains/Rank_List/Rank_0" + (i + 1)).gameObject;
                // UIIconMini is attached here at runtime, and SetDetail later fetches it from the
                // same row objects.
                var icon = _rankGO[i].AddComponent<UIIconMini>();
                icon.Init(_rankGO[i].transform.FindChild("Default/Right/Icon").GetComponent<Image>());
            }
            for (int i = 0; i < _repeatCardGO.Length; i++)
            {
                // The "{0, 0:00}" format pads the slot number to two digits, so i = 0 gives "_01"
                // and i = 9 gives "_10".
                _repeatCardGO[i] = transform.FindChild(string.Format("Content/Shukai/Contains/Icon/UI_Parts_Quest_Shukai_{0, 0:00}", i + 1, this.ToString())).gameObject;
                _repeatCardChildren[i] = new UIPartsCardChild(_repeatCardGO[i].transform.FindChild("Point/UI_Parts_Card_Child"));
                _repeatCardChildren[i].button.enabled = false;
                _repeatCardChildren[i].SetShowNew(false);
                _repeatItemChildren[i] = new UIPartsItemIconChild(_repeatCardGO[i].transform.FindChild("Point/UI_Parts_Item_Icon_Child"));
                _repeatItemChildren[i].SetCount(0);
            }
            _resultScoreText = transform.FindChild("Content/Senseki/Contains/Score/Text_Num").GetComponent<Text>();
            _resultTimeText = transform.FindChild("Content/Senseki/Contains/Time/Text_Num").GetComponent<Text>();
            _resultComboText = transform.FindChild("Content/Senseki/Contains/Attack/Text_Num").GetComponent<Text>();
            _resultDamageText = transform.FindChild("Content/Senseki/Contains/Damage/Text_Num").GetComponent<Text>();
            // Starts with every tab off, so SetDetail does not run until ResetTabIndex or a click
            // turns a toggle on.
            _tabToggleGroup.SetAllTogglesOff();
        }

        void SetDetail(int tabIndex)
        {
            // With no selected stage there is nothing to show, and the panel keeps whatever it
            // showed before.
            if (_questGO.selectingStageData == null)
            {
                return;
            }
            // The sound plays only when the tab changes. Reopening the stored tab through
            // ResetTabIndex stays silent.
            if (_questGO.selectingDetailTab != tabIndex) {
                SoundPlayer.OK();
            }
            _questGO.selectingDetailTab = tabIndex;
            var mas = MasterDataManager.GetInstance().GetAccessObject<MasterData.Quest>();
            // Quest info supplies optionParam and dropList. Battle info, matched on map, part and
            // quest id only, supplies stage and clearType.
            var info = mas.GetQuestInfoFromID(_questGO.selectingStageData.mapId, _questGO.selectingStageData.partId, _questGO.selectingStageData.questId, _questGO.selectingStageData.isHard);
            var battMas = MasterDataManager.GetInstance().GetAccessObject<MasterData.QuestBattle>();
            var battInfoList = battMas.GetQuestBattleList();
            var battInfo = MasterData.QuestBattle.GetQuestBattleInfo(battInfoList, _questGO.selectingStageData.mapId, _questGO.selectingStageData.partId, _questGO.selectingStageData.questId);

            FreeUtil.SetTrigger(_tabAnimator, TAB_TRIGGER_NAME[tabIndex]);
            //キャンペーンブックマーク
            if (_questGO.selectingStageData.boostList.Count == 0)
            {
                _campaignGO.SetActive(false);
            }
            else
            {
                _campaignGO.SetActive(true);
                var text = _campaignGO.GetComponentInChildren<Text>();
                // Only the first boost entry is shown, and its type picks the localized format
                // string.
                string onlyKey = string.Format("1100.Quest_Campaign_{0}", _questGO.selectingStageData.boostList[0].type);
                onlyKey = _textMapper.GetText(onlyKey);
                string s;
                // The value is shown divided by 100. With 150, the remainder 50 is at least 10, so
                // "1.5" is shown. With 200, the remainder 0 uses integer division and shows "2".
                // With 205, the remainder 5 also takes this branch and shows "2".
                if (_questGO.selectingStageData.boostList[0].value % 100 < 10)
                {
                    s = (_questGO.selectingStageData.boostList[0].value / 100).ToString();
                }
                else
                {
                    s = ((float)_questGO.selectingStageData.boostList[0].value / 100f).ToString("#0.0");
                }
                text.text = string.Format(onlyKey, s);
            }

            // The "{0, 0:000}" format pads the stage to three digits, so stage 7 selects
            // "UI_Quest_BG_stg007".
            _bgImage.sprite = _bgSpriteList.Get(string.Format("UI_Quest_BG_stg{0, 0:000}", battInfo.stage));

            // A boss id of 0 hides both the portrait and the name.
            if (_questGO.selectingStageData.bossEnemyId == 0)
            {
                _bossNameGO.SetActive(false);
                _bossImage.gameObject.SetActive(false);
            }
            else
            {
                _bossNameGO.SetActive(true);
                _bossImage.gameObject.SetActive(true);
                var enemyMas = MasterDataManager.GetInstance().GetAccessObject<MasterData.MasterEnemy>();
                var enemyInfo = enemyMas.GetEnemyInfoFromID(_questGO.selectingStageData.bossEnemyId);
                var charaMas = MasterDataManager.GetInstance().GetAccessObject<MasterData.Character>();
                var charaInfo = charaMas.GetCharacterInfoFromID(enemyInfo.charaId);
                //雑魚敵の対応
                if (int.Parse(charaInfo.typeId) >= 900)
                {
                    _bossImage.sprite = _bossSpriteList.Get(string.Format("UI_Quest_Mob"));
                }
                else
                {
                    // typeId "12" selects "UI_Quest_0012". typeId is parsed as an integer, so a
                    // non-numeric value throws.
                    _bossImage.sprite = _bossSpriteList.Get(string.Format("UI_Quest_{0, 0:0000}", int.Parse(charaInfo.typeId)));
                }
                // The boss name stays a placeholder until the stage has been cleared at least
                // once.
                if (_questGO.selectingStageData.clearCount == 0)
                {
                    _bossNameGO.GetComponentInChildren<Text>().text = "？？？？";
                }
                else
                {
                    _bossNameGO.GetComponentInChildren<Text>().text = _questGO.selectingStageData.bossEnemyId == 0 ? _textMapper.GetText("1100.Quest_Mob_Boss_Name") : enemyInfo.name;
                }
            }


            string clearTextKey = string.Format("1100.Quest_Clear_{0}", battInfo.clearType);
            _clearText.text = _textMapper.GetText(clearTextKey);

            _canSortieText.text = GetCanSortieName(info.optionParam);

            // Entries with viewOrder 0 sort to the end, and the loop below fills only the first
            // six.
            var sorted = GetSortedDropList(info.dropList);
            for (int i = 0; i < _cardChildren.Length; i++)
            {
                // A slot is hidden when the list is too short, the item id is 0, or viewOrder is
                // 0. Zero-viewOrder entries sort last, so those hidden slots come after the shown
                // ones.
                if (sorted.Count <= i || sorted[i].item_id == 0 || sorted[i].viewOrder == 0)
                {
                    _cardChildren[i].gameObject.SetActive(false);
                    _itemChildren[i].gameObject.SetActive(false);
                    continue;
                }

                // Categories above 4 appear as item icons with a count. Categories 4 and below
                // appear as cards, which show no count.
                if (sorted[i].category > 4)
                {
                    _cardChildren[i].gameObject.SetActive(false);
                    _itemChildren[i].gameObject.SetActive(true);
                    var item = new ItemInfo();
                    item.category = sorted[i].category;
                    item.itemId = sorted[i].item_id;
                    _itemChildren[i].SetCount(sorted[i].count);
                    _itemChildren[i].SetDetail(item);
                }
                else
                {
                    _itemChildren[i].gameObject.SetActive(false);
                    _cardChildren[i].gameObject.SetActive(true);
                    CardData card = new CardData();
                    card.category = sorted[i].category;
                    card.cardId = sorted[i].item_id;
                    _cardChildren[i].SetDetail(card);
                }

            }

            // A null rank hides the rank icon, while the reward rows below are still drawn.
            if (_questGO.selectingStageData.rank == null)
            {
                _rankImage.enabled = false;
            }
            else
            {
                _rankImage.enabled = true;
                switch (_questGO.selectingStageData.rank)
                {
                    // Any rank other than "B", "A" or "S", including an empty string, uses this
                    // sprite.
                    default:
                        _rankImage.sprite = _rankSpriteList.Get("UI_Quest_Icon_Rank_Nyumon");
                        break;
                    case "B":
                        _rankImage.sprite = _rankSpriteList.Get("UI_Quest_Icon_Rank_Mosa");
                        break;
                    case "A":
                        _rankImage.sprite = _rankSpriteList.Get("UI_Quest_Icon_Rank_Meizin");
                        break;
                    case "S":
                        _rankImage.sprite = _rankSpriteList.Get("UI_Quest_Icon_Rank_Tatuzin");
                        break;
                }
            }

            for (int i = 0; i < 4; i++)
            {
                var icon = _rankGO[i].GetComponent<UIIconMini>();
                var text = _rankGO[i].transform.FindChild("Default/Right/Text_Num").GetComponent<Text>();
                var anim = _rankGO[i].transform.FindChild("Clear").GetComponent<Animator>();
                // For i = 0 this looks up count 4, and for i = 3 it looks up count 1, so the top
                // row holds the highest count.
                var reward = GetQUestRankReward(4 - i);
                //ランクごとの報酬がない場合は空を表示
                if (reward == null)
                {
                    // With no reward for this row, its clear animation depends only on whether the
                    // stage has any rank.
                    if (_questGO.selectingStageData.rank == null)
                    {
                        FreeUtil.SetTrigger(anim, "OFF");
                    }
                    else
                    {
                        FreeUtil.SetTrigger(anim, "ON");
                    }
                    icon.category = 0;
                    text.text = _textMapper.GetText("1100.Quest_Repaet_None");
                    icon.SetDetail();
                    continue;
                }

                // An isClear of 0 triggers "OFF", and any other value triggers "ON".
                if (reward.isClear == 0)
                {
                    FreeUtil.SetTrigger(anim, "OFF");
                }
                else
                {
                    FreeUtil.SetTrigger(anim, "ON");
                }
                icon.id = reward.itemId;
                icon.category = reward.category;
                text.text = "×" + reward.num.ToString();
                icon.SetDetail();
            }

            var repeatReward = _questGO.selectingStageData.repeatReward;
            // At most ten repeat rewards appear. Slots past the list's length are hidden, and
            // entries past the tenth are never shown.
            for (int i = 0; i < _repeatCardGO.Length; i++)
            {
                if (repeatReward.Count <= i)
                {
                    _repeatCardGO[i].SetActive(false);
                    continue;
                }
                var anim = _repeatCardGO[i].transform.FindChild("Clear").GetComponent<Animator>();
                var timesText = _repeatCardGO[i].transform.FindChild("Times/Text").GetComponent<Text>();
                _repeatCardGO[i].SetActive(true);
                // The repeat count is followed by a suffix, for example 3 shows as "3周".
                timesText.text = repeatReward[i].count + "周";
                if (repeatReward[i].isClear == 0)
                {
                    FreeUtil.SetTrigger(anim, "OFF");
                }
                else
                {
                    FreeUtil.SetTrigger(anim, "ON");
                }
                var itemNum = _repeatCardGO[i].transform.FindChild("Number/Text").GetComponent<Text>();
                if (repeatReward[i].category > 4)
                {
                    _repeatCardChildren[i].gameObject.SetActive(false);
                    _repeatItemChildren[i].gameObject.SetActive(true);
                    var item = new ItemInfo();
                    item.category = repeatReward[i].category;
                    item.itemId = repeatReward[i].itemId;
                    _repeatItemChildren[i].SetDetail(item);
                    itemNum.text = "×" + repeatReward[i].num.ToString();
                }
                else
                {
                    _repeatItemChildren[i].gameObject.SetActive(false);
                    _repeatCardChildren[i].gameObject.SetActive(true);
                    CardData card = new CardData();
                    card.category = repeatReward[i].category;
                    card.cardId = repeatReward[i].itemId;
                    _repeatCardChildren[i].SetDetail(card);
                    itemNum.text = "×" + repeatReward[i].num.ToString();
                }

            }
            _resultScoreText.text = (_questGO.selectingStageData.score).ToString();
            // Treats time as seconds, so 125 gives 125 / 60 = 2 and 125 % 60 = 5 and shows
            // "02：05". Minutes above 99 take more digits.
            _resultTimeText.text = string.Format("{0, 0:00}：{1, 0:00}", _questGO.selectingStageData.time / 60, _questGO.selectingStageData.time % 60);
            _resultComboText.text = _questGO.selectingStageData.combo.ToString();
            _resultDamageText.text = _questGO.selectingStageData.damage.ToString();
        }

        private List<quest_drop_info> GetSortedDropList(string dropList)
        {
            // Loads every quest_drop_info row and keeps those whose dropList string equals the
            // argument exactly. An unknown key gives an empty list.
            var fullList = new LocalParamGetter<quest_drop_info>().ToList();
            var list = fullList.FindAll(x => x.dropList == dropList);
            //viewOrderが0のものは最後に
            list.Sort((a, b) =>
            {
                // Together these two checks place any zero viewOrder after all nonzero ones,
                // whichever side of the comparison it is on.
                if (a.viewOrder == 0 && b.viewOrder != 0)
                {
                    return 1;
                }
                if (b.viewOrder == 0 && a.viewOrder != 0)
                {
                    return -1;
                }

                // With nonzero viewOrders, the order is viewOrder ascending, then rank descending,
                // then rate ascending, then id ascending. For example, viewOrders 2, 0, 1 come out
                // as 1, 2, 0.
                if ((a.viewOrder - b.viewOrder) != 0)
                {
                    return (a.viewOrder - b.viewOrder);
                }
                if ((a.rank - b.rank) != 0)
                {
                    // The operands are swapped on purpose so that the higher rank comes first when
                    // viewOrder ties.
                    return (b.rank - a.rank);
                }
                if ((a.rate - b.rate) != 0)
                {
                    return (a.rate - b.rate);
                }
                return (a.id - b.id);
            });
            return list;
        }

        /// <summary>
        /// Returns the first rankReward entry whose count matches, or null when none does.
        /// SetDetail treats null as an empty row.
        /// </summary>
        private App.WebAPI.API_GetQuestPlayList.QuestRankReward GetQUestRankReward(int count)
        {
            foreach (var reward in _questGO.selectingStageData.rankReward)
            {
                if (reward.count == count)
                {
                    return reward;
                }
            }
            return null;
        }

        public string GetCanSortieName(string optionParam)
        {
            List<string> names = new List<string>();
            var charaMaster = MasterDataManager.GetInstance().GetAccessObject<MasterData.Character>();
            var charaInfoList = charaMaster.GetCharacterList();
            // Null or empty optionParam means there is no character limit, so the all-member text
            // is returned.
            if (string.IsNullOrEmpty(optionParam))
            {
                return _textMapper.GetText("1100.Quest_All_Member");
            }
            // Expects JSON like {"chrLimit":{"chrKind":"1,3"}}. A missing key or a non-numeric
            // kind throws instead of falling back.
            var jobj = Json.Deserialize(optionParam) as Dictionary<string, object>;
            var param = jobj["chrLimit"] as Dictionary<string, object>;
            string kinds = param["chrKind"] as string;
            var kindList = kinds.Split(new char[] { ',' }).Select(x => int.Parse(x)).ToList();
            for (int i = 0; i < charaInfoList.Length; i++)
            {
                if (kindList.Contains(charaInfoList[i].chrKind))
                {
                    names.Add(charaInfoList[i].name);
                }
            }
            // Joins the names of every character whose chrKind is listed, separated by commas. If
            // nothing matches, the result is an empty string.
            return String.Join(",", names.ToArray());
        }


        /// <summary>
        /// Checks the selected deck against the same chrKind list used by GetCanSortieName. An
        /// empty optionParam allows any deck, and the main character must always match.
        /// </summary>
        public bool CanSortie(string optionParam)
        {
            if (string.IsNullOrEmpty(optionParam))
            {
                return true;
            }
            bool answer = true;
            var jobj = Json.Deserialize(optionParam) as Dictionary<string, object>;
            var param = jobj["chrLimit"] as Dictionary<string, object>;
            string kinds = param["chrKind"] as string;
            var kindList = kinds.Split(new char[] { ',' }).Select(x => int.Parse(x)).ToList();
            var charaMaster = MasterDataManager.GetInstance().GetAccessObject<MasterData.Character>();
            var info = charaMaster.GetCharacterInfoFromIDNew(_questGO.selectingDeckData.mainId);
            if (!kindList.Contains(info.chrKind))
            {
                answer = false;
            }
            info = charaMaster.GetCharacterInfoFromIDNew(_questGO.selectingDeckData.subId);
            // The sub character fails only when its kind is unlisted and its charaId is nonzero.
            // With kinds "1,3", a main of kind 3 and a sub with charaId 0, the result is true.
            if (!kindList.Contains(info.chrKind) && info.charaId != 0)
            {
                answer = false;
            }
            return answer;
        }

        /// <summary>
        /// Turns every tab off, then turns on the stored tab. That toggle goes from off to on, so
        /// its onValueChanged listener fires and SetDetail redraws the panel even when the tab is
        /// unchanged.
        /// </summary>
        public void ResetTabIndex()
        {
            var toggles = _tabToggleGroup.transform.GetComponentsInChildren<Toggle>();
            _tabToggleGroup.SetAllTogglesOff();
            // selectingDetailTab must be a valid index into the toggles found under the group.
            toggles[_questGO.selectingDetailTab].isOn = true;
        }

        //タブの非表示状態に
        public void HideAnimator()
        {
            // Sends the "Hide" trigger to the same animator that SetDetail drives with the tab
            // triggers.
            FreeUtil.SetTrigger(_tabAnimator, "Hide");
        }
    }
}
