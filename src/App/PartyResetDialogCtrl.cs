/*
 * Shows a confirmation popup for resetting a deck, using the Reset part of the same party edit
 * prefab that the copy dialog loads. The caller creates it with GetInstance and passes the deck
 * with SetData. On display, the content animator switches to Edit_Reset and a single panel shows
 * the deck. The OK button raises the Action callback with no argument and finishes the dialog, and
 * the No button cancels with the cancel sound.
 */
using Zenlavan;
using App;
using App.WebAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App
{
    // 編成リセット用画面
    public class PartyResetDialogCtrl : DialogBase
    {
        [NonSerialized]
        List<int> _equipIndexList;

        public string freeTag;

        bool _canSelectEquip;

        protected Animator _animator = null;
        protected Animator _contentAnimator = null;

        protected Button _yesButton = null;
        protected Button _noButton = null;

        protected ListView _listView = null;
        protected GameObject _scrollView = null;
        protected ScrollRect _scrollRect = null;

        /// <summary>
        /// A single panel on the Reset view that shows the deck being reset; it is bound once in
        /// initializeObject.
        /// </summary>
        protected UIPartsPartyDataChild _uiPartsPartyData;
        /// <summary>
        /// Set by SetData and read when the display animation starts.
        /// </summary>
        protected DeckData              _deckData;

        public GameObject listItemPref = null;

        Dictionary<string, string> _updateDict = new Dictionary<string, string>();

        public PartyResetDialogCtrl()
        {
        }

        /// <summary>
        /// Loads the party edit popup prefab and creates the dialog under the parent of the
        /// UIRootMain root content, the same placement the copy dialog uses.
        /// </summary>
        public static PartyResetDialogCtrl GetInstance(AssetBundleHandleBase bundle, GameObject listItem)
        {
            var cutIn = bundle.LoadAsset<GameObject>("UI_Canvas_Party_Edit_PopUP");
            var obj = cutIn.Asset as GameObject;
            var inst = SingletonGO<UIManager>.GetInstance().CreateDialog<PartyResetDialogCtrl>(obj,
                SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, 0f);
            inst.listItemPref = listItem;
            return inst;
        }

        protected override void initializeObject()
        {
            base.initializeObject();

            // Only the Return and Action callback bits are set in the mask.
            callbackFilterFlag = (1 << (int)CallbackType.Return) | (1 << (int)CallbackType.Action);


            _animator = FindChildGameObject("UI_Layout_Window").GetComponent<Animator>();

            _contentAnimator = FindChildGameObject("UI_Layout_Window/Content").GetComponent<Animator>();

            Transform target = FindChild($"UI_Layout_Window/Content/Point/Reset/UI_Parts_Party_Data_Child");
            // The panel is bound here, unlike the copy dialog, which builds its panels at display
            // time, so SetUI only has to fill it in.
            _uiPartsPartyData = new UIPartsPartyDataChild(target);

            _yesButton = FindChildGameObject("UI_Layout_Window/Content/Point/Reset/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
            _yesButton.onClick.AddListener(() => { OnExecute(); });
            _noButton = FindChildGameObject("UI_Layout_Window/Content/Point/Reset/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
            _noButton.onClick.AddListener(() => { Cancel(); });
        }

        protected override IEnumerator startDisplayAnimation(float duration)
        {
            // Selects the reset view inside the shared window before the window opens.
            _contentAnimator.SetTrigger("Edit_Reset");

            SetUI(_deckData);

            yield return null;

            _animator.ResetTrigger("Open");
            // Resetting first clears any Open trigger left pending from an earlier display.
            _animator.SetTrigger("Open");

            yield return null;

            // Waits until the open state has played through to normalizedTime 1.
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            yield return new EndEnumerator();
        }

        protected override IEnumerator endDisplayAnimation(float duration)
        {
            // Remembering the open state's hash lets the next loop wait for the Close transition
            // to begin; otherwise the finished open state would satisfy the normalizedTime check
            // at once.
            int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger("Close");

            yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
                yield return null;

            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            yield return new EndEnumerator();
        }

        private void SetUI(DeckData deckData)
        {
            // Skipped when the panel was not bound.
            if (_uiPartsPartyData != null)
                _uiPartsPartyData.SetDetail(deckData, false);

        }

        /// <summary>
        /// Must be called before the dialog is displayed, because startDisplayAnimation reads
        /// _deckData.
        /// </summary>
        public void SetData(DeckData deckData)
        {
            _deckData = deckData;
        }

        public void OnExecute()
        {
            SoundPlayer.OK();

            // Unlike the copy dialog, no deck is passed with the callback.
            InvokeCallback(CallbackType.Action);
            Finish();
        }

        public override void Cancel()
        {
            // The cancel sound plays after the base dialog's cancel handling.
            base.Cancel();

            SoundPlayer.CANCEL();
        }

    }
}
