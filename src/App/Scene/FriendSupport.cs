/*
 * Shows another player's support deck read-only, taking its cards from the entry parameter.
 * StartScene chooses between two layouts. If any entry has the key "isFriendList", it loads the
 * friend submenu window with a close button and an open animation; otherwise it loads the full
 * support canvas between fades. SetUI matches entries to the five categories by key and draws each
 * slot, with long press as the only slot action. Closing either animates to the hidden state and
 * then destroys the scene, or fades out and destroys it through RequestCurrentDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using App.MasterData;
using App.WebAPI;
using Zenlavan;

namespace App.Scene
{
	[Serializable]
	public class FriendSupport : Zenlavan.SceneBase
	{
		// Asset
		const string SUPPORT_BUNDLE_NAME = "ui/menu/support.assetbundle";
		const string FRIEND_BUNDLE_NAME = "ui/menu/submenu_friend.assetbundle";

		AssetBundleHandleBase _dialogBundle;

		// UI GameObject
		GameObject _top;
		GameObject _UILayoutParty;
		GameObject _cardListItem;
		Canvas _topCanvas;
		Animator _animator;

		/// <summary>
		/// Position i is slot i in _slotDataList and in the "SupportN" display objects.
		/// </summary>
		private readonly string[] _supportCategory = new string[] {
		"free", "atk", "heal", "up", "down"
	};

		// 選択肢保持
		private List<SlotData> _slotDataList;

		// スロット表示用
		private Dictionary<string, SupportDeckSlotDisp> _slotDic;

		public class SlotData
		{
			public string category;
			public API_GetHelperList.SupportCardData cardData;
		}

		/// <summary>
		/// Entries keyed by category, plus an optional "isFriendList" marker entry. No category is
		/// named "isFriendList", so the marker is never drawn as a slot.
		/// </summary>
		private List<API_GetHelperList.SupportCardData> _supportCardDataList;
		private bool isFriendList;
		private SceneEntryParam _entryParam;

		public class SceneEntryParam
		{
			public List<API_GetHelperList.SupportCardData> dataList;
			public Canvas parentCanvas;
		}

		//
		// SceneBase
		//
		/// <summary>
		/// シーン再開処理.
		/// </summary>
		protected override void StartScene()
		{
			// EntryParam must be a SceneEntryParam with a non-null dataList, or the lines below
			// throw.
			_entryParam = this.EntryParam as SceneEntryParam;
			_supportCardDataList = _entryParam.dataList;

			var findindex = _supportCardDataList.FindIndex(c => c.key == "isFriendList");
			isFriendList = 0 <= findindex;

			if (isFriendList)
			{
				CoroutineManager.BeginSerializer()
				.Add(ResourceLoader.LoadPrefab(FRIEND_BUNDLE_NAME, "UI_Canvas_SubMenu_Friend_Support_Child",
				SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent), (object obj) =>
				{
					// canvas
					_top = obj as UnityEngine.GameObject;
					_topCanvas = _top.GetComponent<UnityEngine.Canvas>();

					_UILayoutParty = _top.transform.FindChild("UI_Layout_Window").gameObject;

					var closeBtn = Utility.FindTransform(_top, "UI_Parts_Btn_Close_Child").gameObject;
					SingletonGO<UIManager>.GetInstance().SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, closeBtn, OnCloseButtonClick, null);

					_animator = _UILayoutParty.GetComponent<Animator>();
					SetUI();
					// The window animates open only when the prefab has an Animator; otherwise it
					// simply appears.
					if (_animator)
					{
						_animator.SetTrigger("Open");
					}
					return null;
				})
				.AsStart();
			}
			else
			{
				LocalSystem<NowLoading>.Instance.StartLoading_S();

				CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add(ResourceLoader.LoadPrefab(SUPPORT_BUNDLE_NAME, "UI_Canvas_Support",
				SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent), (object obj) =>
				{
					// canvas
					_top = obj as UnityEngine.GameObject;
					_topCanvas = _top.GetComponent<UnityEngine.Canvas>();

					_UILayoutParty = _top.transform.FindChild("UI_Layout_Party").gameObject;
					SetUI();

					return null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
				.AsStart();
			}
		}

		/// <summary>
		/// A category with no matching entry gets an empty SupportCardData, both on screen and in
		/// _slotDataList, so every slot is non-null afterwards.
		/// </summary>
		private void SetUI()
		{
			// スロット作成
			_slotDic = new Dictionary<string, SupportDeckSlotDisp>();
			var keys = new string[5] { "Support1", "Support2", "Support3", "Support4", "Support5" };
			var window = Utility.FindTransform(_UILayoutParty, "Window").gameObject;
			for (int i = 0; i < _supportCategory.Length; i++)
			{
				var supportgo = window.transform.FindChild(keys[i]).gameObject;

				if (supportgo != null)
				{
					var disp = new SupportDeckSlotDisp(supportgo, i, SupportDeckSlotDisp.OwnerType.OTHER);
					disp.LongPressAction = OpenCardDetail;
					_slotDic.Add(_supportCategory[i], disp);
				}
			}

			_slotDataList = new List<SlotData>(_supportCategory.Length);
			for (int i = 0; i < _supportCategory.Length; i++)
			{
				var category = _supportCategory[i];
				var data = GetSupportCardDataFromCategory(category);

				if (_slotDic[category] != null)
				{
					_slotDic[category].SetUI(data != null ? data : new API_GetHelperList.SupportCardData());
				}

				var slotdata = new SlotData();
				slotdata.category = category;
				slotdata.cardData = data != null ? data : new API_GetHelperList.SupportCardData();

				_slotDataList.Add(slotdata);
			}
		}


		private void UpdateSlotDisp(int slotindex, int cardIndex)
		{
		}

		// カード選択ダイアログ生成
		private void OpenSupportSelectDialog(int slotindex)
		{
		}

		/// <summary>
		/// Only slots with a cardId above 0 open. The helper card's fields are copied into a fresh
		/// CardData, which opens in OTHER mode with no lock callback.
		/// </summary>
		private void OpenCardDetail(int slotindex)
		{
			var _linksup = _slotDataList[slotindex];

			if (_linksup != null && _linksup.cardData != null && 0 < _linksup.cardData.cardId)
			{
				var cardData = new WebAPI.CardData();
				cardData.category = _linksup.cardData.category;
				cardData.cardId = _linksup.cardData.cardId;
				cardData.awakeCnt = _linksup.cardData.awakeCnt;
				cardData.level = _linksup.cardData.level;
				cardData.exp = _linksup.cardData.exp;

				var entryParam = new CardDetails.SceneEntryParam();

				entryParam.mode = CardDetails.eDetailMode.OTHER;
				entryParam.cardData = cardData;
				entryParam.UpdateLockCallBack = null;

				//ダイアログの子にする
				entryParam.canvasSortingOrder = _topCanvas.sortingOrder + 1;

				EntrySubScene<CardDetails>(entryParam);
			}
		}

		/// <summary>
		/// First entry whose key equals the category, or null when none matches or no list is set.
		/// </summary>
		public API_GetHelperList.SupportCardData GetSupportCardDataFromCategory(string category)
		{
			if (_supportCardDataList == null)
				return null;

			foreach (var data in _supportCardDataList)
			{
				if (data.key != null && data.key == category)
				{
					return data;
				}
			}

			return null;
		}


		// 閉じるボタン
		public object OnCloseButtonClick(GameObject target, object[] param)
		{
			// Without an animator, waitAnim returns false at once, so the scene is destroyed on
			// the coroutine's first run.
			if (_animator)
			{
				_animator.SetTrigger("Close");
			}

			// The scene is destroyed in WaitClose, after the close animation (if any) has reached
			// its hidden state.
			SingletonGO<CoroutineManager>.Instance.StartCoroutine(WaitClose());

			SoundPlayer.CANCEL();

			return null;
		}

		/// <summary>
		/// 閉じるアニメーションが終わるまで待つ
		/// </summary>
		/// <returns></returns>
		IEnumerator WaitClose()
		{
			while (waitAnim())
			{
				yield return null;
			}

			GameObject.Destroy(this);
			yield break;
		}

		/// <summary>
		/// アニメーション待機
		/// </summary>
		bool waitAnim()
		{
			if (!_animator)
				return false;
			// Keeps waiting while layer 0's current state is anything other than "Base
			// Layer.Hide". The close animation must therefore end in a state with that path, or
			// the scene is never destroyed.
			if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide"))
				return true;
			// wait
			return false;

		}
		/// <summary>
		/// シーン破棄可能判定.
		/// </summary>
		public override bool RequestCurrentDestroy()
		{
			// Destroys the scene once the fade-out finishes, then fades back in. True is returned
			// without waiting for these steps.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), (dummy) =>
	   {
		   UnityEngine.Object.Destroy(this);
		   return null;
	   })
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
				.AsStart();
			return true;
		}
		/// <summary>
		/// シーン破棄時の呼び出し.
		/// </summary>
		protected override void DestroyScene()
		{
			// Canvasの破棄指示
			GameObject.Destroy(_top);
			_top = null;
		}
	}
}
