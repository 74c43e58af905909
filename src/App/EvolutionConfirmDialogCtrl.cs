/*
 * Shows a card-evolution confirmation dialog that lists the needed materials. The static factory
 * loads the dialog prefab from an asset bundle, creates the dialog through UIManager and stores
 * the list item prefab. The caller passes the material list through SetData before the dialog
 * opens, because startDisplayAnimation reads that list when it builds the vertical list view and
 * then plays the open animation. When an entry's data changes, SetCardItem fills its icon from the
 * matching material. The OK button plays a sound, fires the Action callback and finishes, while
 * the NO button goes through Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Zenlavan;
using App;
using App.Scene;

namespace App
{
	/// <summary>
	/// 進化確認ダイアログ
	/// </summary>
	public class EvolutionConfirmDialogCtrl : DialogBase
	{
        [NonSerialized]
        public string freeTag;

		public static EvolutionConfirmDialogCtrl GetInstance(
			AssetBundleHandleBase bundle,
			GameObject listItem
		) 
		{
			var resource = bundle.LoadAsset<GameObject>("UI_Canvas_Confirmation_PopUP_Child");
			GameObject prefab = resource.Asset as GameObject;

			// The dialog is parented to the parent of the "UIRootMain" root content, not to that
			// content itself.
			EvolutionConfirmDialogCtrl instance = SingletonGO<UIManager>.GetInstance().CreateDialog<EvolutionConfirmDialogCtrl>(
				prefab,
				SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent
				);

			// Stored for startDisplayAnimation, which passes it to SetUI as the prefab for each
			// list entry.
			instance.listItemPref = listItem;
			return instance;
		}

		private Animator _animator;

		private Button _yesButton;
		private Button _noButton;
		private ListView _listView;
		private GameObject _cautionTextObj;
		private GameObject _cautionIconObj;
		
		private Text _msgText;

		private List<App.Scene.EvolutionCard.NeedMaterialInfo> _dataList;
		UISpriteList MaterialSpriteList;
		/// <summary>
		/// リストに表示するプレハブ
		/// </summary>
		public GameObject listItemPref;

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void initializeObject()
		{
			base.initializeObject();
			
			_animator = FindChildGameObject("UI_Layout_Confirmation").GetComponent<Animator>();
			
			_msgText = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text").GetComponent<Text>();
			_cautionTextObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text_Caution");
			_cautionIconObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Icon_Caution");

			_yesButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
			_noButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
			_yesButton.onClick.AddListener(()=>{ OnConfirm();});
			_noButton.onClick.AddListener(()=>{ Cancel();});

		}

		protected override IEnumerator startDisplayAnimation(float duration)
		{
			//メッセージ設定
   			SetUI(ref _dataList, listItemPref);

			//ボタンはOKとキャンセルのみ
			_animator.SetTrigger("Btn_Close_Hide");
            // These triggers pick the two-button layout and hide the close button before the
            // one-frame wait and the Open trigger.
            _animator.SetTrigger("Btn_Two");
            yield return null;

			//ダイアログ表示アニメ
			_animator.ResetTrigger("Open");
			_animator.SetTrigger("Open");
			// One frame passes before polling so the state info can reflect the Open transition;
			// the loop ends once normalizedTime reaches 1, at the end of the state's first pass.
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0) {
				yield return null;
			}
			yield return new EndEnumerator ();
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{
			// The current state's hash is kept so the first loop can tell when the animator has
			// left it after "Close".
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");
			// The state read stays the one before "Close" until its transition is over, so the
			// wait first lets it change.
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash) {
				yield return null;
			}
			// Once in the new state, waits until it has played through once before ending.
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0) {
				yield return null;
			}
			yield return new EndEnumerator ();
		}

		/// <summary>
		/// 素材の表示設定
		/// </summary>
		private void SetUI(ref List<App.Scene.EvolutionCard.NeedMaterialInfo> dataList, GameObject listItem)
		{
			LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			
			// Sets the localized message and hides the caution text and icon when they exist in
			// the prefab.
			_msgText.text = textMapper.GetText ("1850.EvolutionConform_DialogText");
			if (_cautionTextObj != null) {
				_cautionTextObj.SetActive(false);
			}
			if (_cautionIconObj != null) {
				_cautionIconObj.SetActive(false);
			}

			GameObject scrollTarget = FindChildGameObject ("UI_Layout_Confirmation/Content/Point/Scroll View");

			if (null != scrollTarget) {
				RectTransform scrollTargetRT = scrollTarget.transform as RectTransform;
				_listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, scrollTargetRT, "EvolutionConfirmListView", listItem, typeof(UIItemIconListItem), 3, 6);
				// If list view creation returns null, no callbacks or items are set.
				if (_listView != null)
				{
					_listView.SetInitializeItemCallback(InitializeItemCallback);
					_listView.SetPointerClickCallback(PointerClickCallback);
					_listView.SetItemDataChangedCallback(ItemDataChangedCallback);

					if (_dataList != null)
					{
						foreach (var data in _dataList)
						{
							// Each material is keyed by its materialId, e.g. materialId 105 gives
							// the key "item_105", and carries its NeedMaterialInfo as the item's
							// data.
							ListItemData addItem = _listView.AddItemData<ListItemData>(string.Format("item_{0}", data.materialId), data);
						}
					}
					

					// 強制レイアウト再構築
					SingletonGO<CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(() => {
						// This runs after FreeUtil.WaitOneTime, so the items added above are
						// already in the list when it is repositioned and its scroll position is
						// set to (0, 1).
						_listView.RepositionItem();
						_listView.ScrollPosition = new Vector2(0f, 1f);
					}));
				}
			}
		}
		
		// アイテムが初期化された時
		private object InitializeItemCallback(GameObject target, object[] cbParams)
		{
			// Returns null on both paths, so item initialization adds nothing here.
			ListItem item = cbParams[0] as ListItem;
			if (null == item)
			{
				// 該当のアイテムではなかった
				return null;
			}
			
			return null;
		}
		
		// アイテムが押された時
		private object PointerClickCallback(GameObject target, object[] cbParams)
		{
			// Clicks only pass a type check and return null, so tapping a material does nothing.
			ListItem item = cbParams[0] as ListItem;
			ListItemData itemData = cbParams[1] as ListItemData;
			if (null == item || null == itemData)
			{
				// 該当のアイテムではなかった
				return null;
			}
			
			return null;
		}
		
		// アイテムのデータが変更された時
		private object ItemDataChangedCallback(GameObject target, object[] cbParams)
		{
			// Entries use UIItemIconListItem, the item type given to InitListView, so other items
			// are ignored.
			UIItemIconListItem item = cbParams[0] as UIItemIconListItem;
			ListItemData itemData = cbParams[1] as ListItemData;
			if (null == item || null == itemData)
			{
				// 該当のアイテムではなかった
				return null;
			}
			SetCardItem(item);
		
			return null;
		}
		/// <summary>
		/// 素材アイテムの表示
		/// </summary>
		private void SetCardItem(UIItemIconListItem item)
		{
			if (item == null || item.ItemData == null)
				return;
			
			// The ListItemData wraps the NeedMaterialInfo that SetUI passed to AddItemData.
			var data = (item.ItemData as ListItemData).ItemData as App.Scene.EvolutionCard.NeedMaterialInfo;
			// The icon detail gets the material's count field, and SetCount gets its need field.
			item.ui.SetDetail(new ItemInfo(ItemKind.Item, data.materialId, data.count));
			item.ui.SetCount(data.need);
		}

		/// <summary>
		/// 素材のリスト設定
		/// </summary>
		/// <param name="dataList">Data list.</param>
		public void SetData (ref List<App.Scene.EvolutionCard.NeedMaterialInfo> dataList)
		{
			// Keeps the caller's list reference, so changes made to that list before the dialog
			// opens show up in it.
			_dataList = dataList;
		}
		public void OnConfirm()
		{
			SoundPlayer.OK();
			// Listeners for the Action callback are invoked before Finish closes the dialog.
			InvokeCallback(DialogBase.CallbackType.Action);
			Finish();
		}
		
		/// <summary>
		/// 破棄時に呼び出す
		/// </summary>
		public override void Cancel()
		{
			// The base cancel runs first, then the cancel sound plays.
			base.Cancel ();
			SoundPlayer.CANCEL();
		}
	}
}
