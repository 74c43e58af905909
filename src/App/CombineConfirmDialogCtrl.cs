/*
 * Shows a confirmation dialog that lists the cards picked for combining and reports the player's
 * answer. GetInstance loads the prefab from an asset bundle, creates the dialog under the parent
 * of the "UIRootMain" root content, and stores the list item prefab. SetData must run before the
 * display animation, because startDisplayAnimation builds the list from that data. The Yes button
 * plays a sound, invokes the Action callback and finishes the dialog. The No button goes through
 * Cancel. Both the open and close coroutines wait on layer 0 of the Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	public class CombineConfirmDialogCtrl : DialogBase
	{
		[System.NonSerialized] public string freeTag;
		
		private Animator _animator;
		private Button _yesButton;
		private Button _noButton;
		private ListView _listView;
		private GameObject _cautionTextObj;
		private GameObject _cautionIconObj;
		private Text _msgText;
		/// <summary>
		/// Holds the same list object the caller passed to SetData. While it is null, the list view
		/// gets no rows.
		/// </summary>
		private List<WebAPI.CardData> _dataList;

		public GameObject listItemPref = null;
		
		public static CombineConfirmDialogCtrl GetInstance(AssetBundleHandleBase bundle, GameObject listItem)
		{
			AssetBundleAssetObject assetObj = bundle.LoadAsset<GameObject>("UI_Canvas_Confirmation_PopUP_Child");
			GameObject go = assetObj.Asset as GameObject;
		
			var ret = SingletonGO<UIManager>.GetInstance().CreateDialog<CombineConfirmDialogCtrl>(go, SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, 0.0f);
			ret.listItemPref = listItem;
			return ret;
		}
		
		protected override void initializeObject()
		{
			base.initializeObject();

			_animator = FindChildGameObject("UI_Layout_Confirmation").GetComponent<Animator>();

			_msgText = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text").GetComponent<Text>();
			_cautionTextObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text_Caution");
			_cautionIconObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Icon_Caution");

			_yesButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
			_noButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
			// Listeners are wired once, during initialization, to this instance's handlers.
			_yesButton.onClick.AddListener(() => { OnConfirm(); } );
			_noButton.onClick.AddListener(() => { Cancel(); } );
		}

		protected override IEnumerator startDisplayAnimation(float duration)
		{
			//中身のリストUI更新
			SetUI(ref _dataList, listItemPref);
			// Hides the close button and selects the two-button layout before the Open trigger
			// fires.
			_animator.SetTrigger("Btn_Close_Hide");
			_animator.SetTrigger("Btn_Two");

			yield return null;
			
			// Clearing a stale Open trigger before setting it again leaves exactly one pending
			// trigger.
			_animator.ResetTrigger("Open");
			_animator.SetTrigger("Open");
			yield return null;

			
			// normalizedTime reaches 1.0 when the current state finishes its first pass, so the
			// coroutine ends only once the open clip has played out.
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}
			yield return new EndEnumerator(null);
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{
			// Records the open state's hash so the next loop waits until the Animator has actually
			// left it. Without this, the open state's normalizedTime, already at or past 1, would
			// end the second loop immediately.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
			{
				yield return null;
			}
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}
			yield return new EndEnumerator(null);
		}

		/// <summary>
		/// The list is built from _dataList, which SetData filled.
		/// </summary>
		private void SetUI(ref List<WebAPI.CardData> cardDataList, GameObject listItem)
		{
			LocalizedTextMapper m = Singleton<LocalizeManager>.GetInstance().TextMapper;
			_msgText.text = m.GetText("1850.CombineConform_DialogText");

			//特Bカードが含まれていた場合のMSG
			if (_cautionTextObj != null) { _cautionTextObj.SetActive(Scene.CardParamUtil.IsSelectedHighRareCard(ref _dataList)); }
			if (_cautionIconObj != null) { _cautionIconObj.SetActive(Scene.CardParamUtil.IsSelectedHighRareCard(ref _dataList)); }

			GameObject contentTransform = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Scroll View");
			if (contentTransform != null)
			{
				RectTransform rootRt = contentTransform.transform as RectTransform;
				_listView = FreeUtil.InitListView<ListView>(ListView.Direction.Vertical, rootRt, "CombineConfirmListView", listItem, typeof(UICardListItem), 3, 6);
				if (_listView != null)
				{
					_listView.SetInitializeItemCallback(InitializeItemCallback);
					_listView.SetPointerClickCallback(PointerClickCallback);
					_listView.SetItemDataChangedCallback(ItemDataChangedCallback);
					
					if (_dataList != null)
					{
						foreach (WebAPI.CardData cardData in _dataList)
						{
							// Each row is keyed by the card's index, so index 7 becomes "item_7".
							// The CardData rides along for ItemDataChangedCallback to read.
							var itemData = _listView.AddItemData<ListItemData>(string.Format("item_{0}", cardData.index), cardData);
						}
					}

					// Repositioning and scrolling are deferred through a one-time wait rather than
					// done in the same call that added the rows.
					CoroutineManager
						.GetInstance()
						.StartCO(
							null,
							FreeUtil.WaitOneTime((() => {
								_listView.RepositionItem();
								//　大きさ変えてたHigh-Rareカードたちの高さをリセット
								_listView.ScrollPosition = new Vector2(0, 1);
							})),
							null, null, false);
				}
			}
		}
		
		/// <summary>
		/// This callback does nothing beyond the cast and returns null in every case.
		/// PointerClickCallback behaves the same way.
		/// </summary>
		private object InitializeItemCallback(GameObject target, params object[] cbParams)
		{
			var item = cbParams[0] as ListItem;
			if (null == item)
			{
				return null;
			}
			return null;
		}
		
		private object PointerClickCallback(GameObject target, params object[] cbParams)
		{
			var item = cbParams[0] as ListItem;
			var itemData = cbParams[1] as ListItemData;
			if (null == item || null == itemData)
			{
				return null;
			}
			return null;
		}
		
		private object ItemDataChangedCallback(GameObject target, params object[] cbParams)
		{
			// cbParams carries the row in slot 0 and its data in slot 1. The row is filled only
			// when both casts succeed.
			var item = cbParams[0] as UICardListItem;
			var itemData = cbParams[1] as ListItemData;
			if (null == item || null == itemData)
			{
				return null;
			}
			SetCardItem(item);
			return null;
		}
		
		private void SetCardItem(UICardListItem item)
		{
			if (item == null || item.ItemData == null)
				return;

			// Unwraps two levels: the row's ListItemData, then the CardData that was attached when
			// the row was added.
			WebAPI.CardData cardData = (item.ItemData as ListItemData).ItemData as WebAPI.CardData;
			//カードセット
			item.ui.SetDetail(cardData);
			// Turns off the card's button, so each row only displays the card.
			item.ui.SetButtonEnnble(false);
		}

		public void SetData(ref List<WebAPI.CardData> dataList)
		{
			_dataList = dataList;
		}

		public void OnConfirm()
		{
			SoundPlayer.OK();
			// The Action callback fires before Finish so the caller can start the combine.
			InvokeCallback(CallbackType.Action);
			Finish();
		}

		public override void Cancel()
		{
			// The base dialog cancel runs first, then the cancel sound plays.
			base.Cancel();
			SoundPlayer.CANCEL();
		}
	}
}
