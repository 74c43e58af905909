/*
 * Shows battle rewards as card or item icons under a title picked by reward type, and closes on
 * the button or on a tap on the raycast target. GetInstance loads the prefab from the bundle, has
 * UIManager create the dialog under the UI root and stores the two icon prefabs. SetData must
 * store the type and list before the open animation runs, since startDisplayAnimation builds the
 * icons from those fields through SetUI. The open and close coroutines wait on the Animator's
 * state before they end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Zenlavan;
using App;
using App.WebAPI;

namespace App
{
    /// <summary>
    /// 報酬List表示用ダイアログ
    /// </summary>
    public class ResultRewardDialogCtrl : DialogBase
    {
        /// <summary>
        /// Passed as the callback parameter when the confirm button is registered in
        /// initializeObject.
        /// </summary>
        public enum CallbackButtonType
        {
            Confirm,
            Cancel,
        }

        #region フィールド宣言

        /// <summary>
        /// First Animator found among the children; it receives the Open, Btn_One and Close
        /// triggers.
        /// </summary>
        protected Animator _animator;   
        protected Animator _titleAnimator;
        /// <summary>
        /// Parent for the generated icons; when it is null SetUI still sends the title trigger but
        /// creates no icons.
        /// </summary>
        protected GameObject _iconSpacObj;
        protected Text _message;
        protected Button[] _buttons;
        protected Button _closeButton;

        protected GameObject _raycastTarget; 

        /// <summary>
        /// Set by GetInstance after the dialog is created; cloned once per card or item reward
        /// respectively.
        /// </summary>
        public GameObject partsCardChildPref;
        public GameObject itemIconChildPref;

        protected Reward.eRewardType _type;
        /// <summary>
        /// Stored by reference by SetData and read when the open animation starts.
        /// </summary>
        protected List<Reward> _rewardList = null;

		#endregion 

        /// <summary>
        /// The bundle asset name is fixed; dialogName only renames the loaded asset object before
        /// the dialog is created from it.
        /// </summary>
        public static ResultRewardDialogCtrl GetInstance(string dialogName, AssetBundleHandleBase bundle, GameObject cardPref, GameObject itemPref)
        {
            // PrefabからDialogを生成
            AssetBundleAssetObject assetObj = bundle.LoadAsset<GameObject>("UI_Canvas_BattleReward_PopUP_Child");
            GameObject DialogObj = assetObj.Asset as GameObject;
            DialogObj.name = dialogName;
            ResultRewardDialogCtrl retObj = SingletonGO<UIManager>.GetInstance(true).CreateDialog<ResultRewardDialogCtrl>(DialogObj, LocalSystem<UISystem>.Instance.GetUIRoot.transform, 0f, null, null);
            retObj.partsCardChildPref = cardPref;
            retObj.itemIconChildPref = itemPref;

            return retObj;
        }
        protected override void initializeObject()
        {
            // UI初期化
            base.initializeObject();
            
            // アニメーターを取得
            _animator = GetComponentInChildren<Animator>();
            _titleAnimator = FindChildGameObject("UI_Layout_Window/Content").GetComponent<Animator>();
            _iconSpacObj     = FindChildGameObject("UI_Layout_Window/Content/IconSpace");

            callbackFilterFlag = CallbackFilter.Begin | CallbackFilter.End;
            _buttons    = new Button[]{ FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_One").GetComponentInChildren<Button>()  };

            // ボタン登録
            SingletonGO<UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, CallbackButtonType.Confirm);

            // All three title texts are localized here; SetDialogType later sends the trigger
            // named after one of these Title_ children.
            LocalizedTextMapper lm  = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
            // Title報酬
            Text _titleSyukai   = transform.FindChild("UI_Layout_Window/Content/Title_Syukai/Text").GetComponent<Text>();
            _titleSyukai.text   = lm.GetText("3000.InGame_ShukaiRewardDialogTitle");

            // Title段位
            Text _titleDanni    = transform.FindChild("UI_Layout_Window/Content/Title_Danni/Text").GetComponent<Text>();
            _titleDanni.text    = lm.GetText("3000.InGame_RankRewardDialogTitle");

            // Titleイベント
            Text _titleEvent    = transform.FindChild("UI_Layout_Window/Content/Title_Event/Text").GetComponent<Text>();
            _titleEvent.text    = lm.GetText("3000.InGame_EventRewardDialogTitle");

            _raycastTarget = FindChildGameObject("UI_Layout_Window/Raycast_Target");
            // Fires on pointer down rather than on release, and calls Cancel instead of going
            // through onButtonCallback.
            EventTrigger trigger = _raycastTarget.AddComponent<EventTrigger>();
            var clickEntry = new EventTrigger.Entry();
            clickEntry.eventID = EventTriggerType.PointerDown;
            clickEntry.callback.AddListener((data) => { 
                Cancel();
            });
            trigger.triggers.Add(clickEntry);
        }
        
        protected override IEnumerator startDisplayAnimation(float duration)
        {
            // Icons are built here from the fields SetData stored; calling SetData after the
            // dialog has opened does not rebuild them.
            SetUI(_type, ref _rewardList);
			
			_animator.ResetTrigger("Open");
			_animator.SetTrigger("Open");
            // One frame passes so the Open trigger is taken up before normalizedTime is read;
            // otherwise the loop could read the previous state's time.
            yield return null;
			while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
			{
				yield return null;
			}
			//--- アニメーション開始をAnimatorに指示
			yield return null;
			// Btn_One is triggered only after the open state has played to its end.
			_animator.SetTrigger("Btn_One");
			yield return new EndEnumerator(null);
		}
        protected override IEnumerator endDisplayAnimation(float duration)
        {
            // The open state's hash is captured so the first loop waits until the Animator has
            // actually left it; only then does normalizedTime belong to the close state.
            int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger("Close");
            yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
            {
                yield return null;
            }
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return null;
            }
            yield return new EndEnumerator(null);
        }

        protected virtual object onButtonCallback(GameObject target, object cbParam)
        {
            // Plays the OK sound and finishes the dialog whatever the target or parameter.
            SoundPlayer.OK();
            Finish();
            return null;
        }

        /// <summary>
        /// The index i counts every reward, so cards and items share one numbering: for a list
        /// holding an item and then a card, the objects are named Reward_Item_00 and
        /// Reward_Card_01.
        /// </summary>
        private void SetUI(Reward.eRewardType type, ref List<Reward> rewardList)
        {
            // The title is chosen before the null checks, so it is set even with no icon space or
            // no list.
            SetDialogType(type);
            if (_iconSpacObj == null)
            {
                return;
            }
            if (rewardList == null)
            {
                return;
            }

            for (int i = 0; i < rewardList.Count; ++i)
            {
                Reward reward = rewardList[i];
                if (reward.IsCardCategory())
                {
                    //Card生成
                    UIPartsCardChild aPartsCard = CreatePartsCardChild(string.Format("Reward_Card_{0:D2}", i), partsCardChildPref, _iconSpacObj.transform);
                    ResultCardData data = new ResultCardData(reward);
                    aPartsCard.SetDetail(data);
                    // The card's button is disabled so reward cards do not react to taps.
                    aPartsCard.button.enabled = false;
                }
                else
                {
                    //Item生成
                    UIPartsItemIconChild aPartsItemIcon = CreatePartsItemIconChild(string.Format("Reward_Item_{0:D2}", i), itemIconChildPref, _iconSpacObj.transform);
                    ItemInfo itemInfo = new ItemInfo(reward.category, reward.itemId, reward.count);
                    aPartsItemIcon.SetDetail(itemInfo);
                    aPartsItemIcon.SetCount(reward.count);
                }
            }
        }
        public void SetData(Reward.eRewardType type, ref List<Reward> rewardList)
        {
            _type = type;
            _rewardList = rewardList;
        }
        /// <summary>
        /// Maps RANK to Danni, REPEAT to Syukai and EVENT to Event, matching the Title_ children
        /// localized in initializeObject.
        /// </summary>
        private void SetDialogType(Reward.eRewardType type)
        {
            string name = string.Empty;

            switch (type)
            {
                case Reward.eRewardType.RANK:
                    name = "Danni";
                    break;
                case Reward.eRewardType.REPEAT:
                    name = "Syukai";
                    break;
                case Reward.eRewardType.EVENT:
                    name = "Event";
                    break;
            }
            if (_titleAnimator != null)
            {
                _titleAnimator.SetTrigger(name);
            }
        }

        private UIPartsCardChild CreatePartsCardChild(string name, GameObject pref, Transform parent)
        {
            if (pref == null)
            {
                return null;
            }
            GameObject partsCard = GameObject.Instantiate(pref) as GameObject;
            partsCard.name = name;
            partsCard.SetActive(true);
            if (parent != null)
            {
                // worldPositionStays is false, so the clone keeps its prefab local layout under
                // the icon space; the 0.9 scale is applied only when a parent is given.
                partsCard.transform.SetParent(parent, false);
				partsCard.transform.localScale = new Vector3(0.9f,0.9f);
            }

            UIPartsCardChild ret = new UIPartsCardChild(partsCard.transform);
            return ret;
        }

        private UIPartsItemIconChild CreatePartsItemIconChild(string name, GameObject pref, Transform parent)
        {
            if (null == pref)
            {
                return null;
            }
            GameObject PartsItemIcon = GameObject.Instantiate(pref) as GameObject;
            PartsItemIcon.name = name;
            PartsItemIcon.SetActive(true);
            if (parent != null)
            {
                PartsItemIcon.transform.SetParent(parent, false);
				PartsItemIcon.transform.localScale = new Vector3(0.9f,0.9f);
            }

            UIPartsItemIconChild ret = new UIPartsItemIconChild(PartsItemIcon.transform);
            return ret;
        }
    }
}
