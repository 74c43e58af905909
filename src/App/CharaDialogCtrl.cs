/*
 * Keeps one dialog, made on first use from the given bundle and reused on every open until
 * DestroyDialog. Each open clears and refills a list view built on the first open, and
 * onItemDataChanged redraws each reused item from its data. Finish and the close animation hide
 * the dialog, and the close action runs only once that animation has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;

namespace App
{
	/// <summary>
	/// Character select dialog of the party editor. A tap reports the CharaData as Action and
	/// closes; a long press reports the character id as a string (LongPress). Characters of the
	/// deck are marked as in use.
	/// </summary>
	public class CharaDialogCtrl : DialogBase
	{
		private const string PREFAB_NAME = "UI_Canvas_Cha_Select_PopUP";
		private const string LAYOUT = "UI_Layout_Cha_Select_PopUP/Content/";

		private static CharaDialogCtrl _instance;

		private Animator _animator;
		private UIChaListView _listView;
		private Dictionary<string, int> _sameIDDic;
		private Action _closeAction;

		protected override void initializeObject()
		{
			base.initializeObject();
			// Sets one bit per CallbackType value, here for Action and LongPress, in the filter
			// that DialogBase keeps.
			callbackFilterFlag = (1 << (int)CallbackType.Action) | (1 << (int)CallbackType.LongPress);
		}

		public static CharaDialogCtrl GetInstance(AssetBundleHandleBase bundle)
		{
			// Made once: later calls return the kept dialog and do not read their bundle.
			if (_instance == null)
			{
				UIManager uiManager = SingletonGO<UIManager>.GetInstance();
				GameObject prefab = bundle.LoadAsset<GameObject>(PREFAB_NAME).Asset as GameObject;
				_instance = uiManager.CreateDialog<CharaDialogCtrl>(prefab, uiManager.GetRootContent("UIRootMain").parent);
			}
			return _instance;
		}

		public static void DestroyDialog()
		{
			if (_instance != null) Destroy(_instance.gameObject);
			// Cleared at once, while Destroy takes effect at the end of the frame, so the next
			// GetInstance makes a new dialog.
			_instance = null;
		}

		/// <summary>
		/// Shows the characters; closeAction runs once the dialog has closed.
		/// </summary>
		public void OpenOneButton(Dictionary<string, int> sameIDDic, ref List<CharaData> charaList, GameObject listItem, string buttonText = null, Action closeAction = null)
		{
			_sameIDDic = sameIDDic;
			_closeAction = closeAction;
			gameObject.SetActive(true);
			_animator = GetComponentInChildren<Animator>();
			// The list view and back button are set up only on the first open, so buttonText takes
			// effect only then.
			if (_listView == null)
			{
				_listView = FreeUtil.InitListView<UIChaListView>(ListViewBase.Direction.Vertical, FindComponent<RectTransform>(LAYOUT + "Point/Scroll/Scroll View"), name + ".ChaListView", listItem, typeof(UIChaListItem), 5, 30);
				_listView.SetInitializeItemCallback(onInitializeItem);
				_listView.SetItemDataChangedCallback(onItemDataChanged);
				Button back = FindComponent<Button>(LAYOUT + "Btn_Set/Btn_One/UI_Parts_Btn_NO_Child");
				back.onClick.AddListener(() => { SoundPlayer.CANCEL(); Cancel(); });
				if (buttonText != null) back.GetComponentInChildren<Text>().text = buttonText;
			}
			_listView.RemoveItemAll();
			_listView.RemoveItemDataAll();
			foreach (CharaData data in charaList)
			{
				_listView.AddItemData<ListItemData>(data.charaId.ToString(), data);
			}
			_listView.ReqSort();
			// Finish leaves the status at Finished, so it is set back to Idle before StartDisplay
			// on each open.
			NowStatus = Status.Idle;
			StartDisplay();
		}

		private object onInitializeItem(GameObject target, object[] cbParams)
		{
			UIChaListItem item = cbParams[0] as UIChaListItem;
			UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl>();
			button.mScrollRectEx = _listView.GetComponent<ScrollRectEx>();
			button.onClick.AddListener(() =>
			{
				SoundPlayer.OK();
				InvokeCallback(CallbackType.Action, item.ui.charaData);
				Finish();
			});
			button.onLongPress.AddListener(() =>
			{
				// charaId 0 is drawn with SetDetail and no data, and a long press on it reports
				// nothing.
				if (item.ui.charaData.charaId == 0) return;
				InvokeCallback(CallbackType.LongPress, item.ui.charaData.charaId.ToString());
			});
			return null;
		}

		private object onItemDataChanged(GameObject target, object[] cbParams)
		{
			UIChaListItem item = cbParams[0] as UIChaListItem;
			ListItemData data = cbParams[1] as ListItemData;
			if (item == null || data == null) return null;
			UIButtonCtrl button = item.GetComponent<UIButtonCtrl>();
			// Item objects are reused for other data, so the button is reset before the redraw.
			if (button != null) button.Reset();
			CharaData chara = data.ItemData as CharaData;
			// Marked in use when sameIDDic holds the id as text; with no dictionary, every item
			// shows NON.
			item.ui.needShowStatusType = (_sameIDDic != null && _sameIDDic.ContainsKey(chara.charaId.ToString())) ? UIPartsChaChild.StatusType.USING : UIPartsChaChild.StatusType.NON;
			if (chara.charaId == 0)
				item.ui.SetDetail();
			else
				item.ui.SetDetail(chara);
			return null;
		}

		protected override IEnumerator startDisplayAnimation(float duration)
		{
			// Btn_One picks the one-button layout before Open; each yield gives the animator a
			// frame to take the trigger.
			_animator.SetTrigger("Btn_One");
			yield return null;
			_animator.SetTrigger("Open");
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) yield return null;
		}

		/// <summary>
		/// Closes to hidden; the dialog is kept for the next open.
		/// </summary>
		public override void Finish()
		{
			// Any status ordered after Display makes a second call do nothing, so a tap during the
			// close does not restart it.
			if (Status.Display < NowStatus) return;
			NowStatus = Status.Finished;
			animationState = AnimationState.Close;
			SingletonGO<UIManager>.GetInstance().SetDialogListLast(this);
			coroutine = endDisplayProc(AnimationDuration, false).AsEnhanced();
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{
			// The open state already reads normalizedTime 1 or more, so the code first waits for
			// the state to change and only then for the close state to end.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash) yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) yield return null;
			if (_closeAction != null) _closeAction();
		}
	}
}
