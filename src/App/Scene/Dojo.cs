/*
 * Loads the dojo UI bundle while the screen is faded to black, then builds the top canvas and
 * wires its buttons. If the tutorial applies, it adds a tutorial overlay, then fades back in and
 * re-enables the Home buttons. Most buttons go through Send, which fades out, disables the top
 * canvas and enters a sub scene; EndSubSceneNotify turns the canvas back on. The blend and
 * evolution buttons open card selection dialogs instead, each built on first use from the loaded
 * bundle and card item prefab and kept afterwards. The serializer steps run in order, so the
 * bundle and card prefab are stored before any button exists that could build a dialog.
 */
using Zenlavan;
using App.WebAPI;
using SLua;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App.Scene
{
	/// <summary>
	/// 道場シーン
	/// </summary>
	[DoNotToLua]
	public class Dojo : Zenlavan.SceneBase
	{
		/// <summary>
		/// アセットバンドル名
		/// </summary>
		private static readonly string DOJO_BUNDLE = "ui/menu/doujou.assetbundle";

		/// <summary>
		/// トップキャンバス
		/// </summary>
		private GameObject _top;

		/// <summary>
		/// Top遷移パネル
		/// </summary>
		private GameObject _UIDojoTop;

		/// <summary>
		/// TOPのキャンバス
		/// </summary>
		private Canvas _topCanvas;

		/// <summary>
		/// trueの時、チュートリアル
		/// </summary>
		private bool IsTutorial = false;

		/// <summary>
		/// ホームレファレンス
		/// </summary>
		private Home mHome;

		/// <summary>
		/// Filled by the first two serializer steps and passed to SelectCardDialogCtrl.GetInstance
		/// for both dialogs; the prefab stays null if the loaded object is not an
		/// AssetBundleAssetObject.
		/// </summary>
		private AssetBundleHandleBase _dialogBundle;
		private GameObject _cardListItemPref;
		/// <summary>
		/// Both dialogs start null, are built on the first press of their button, are reused on
		/// later presses and are destroyed in DestroyScene.
		/// </summary>
		private SelectCardDialogCtrl combineCardDialog;
		private SelectCardDialogCtrl evolutionCardDialog;

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void StartScene()
		{
			gameObject.name = typeof(Dojo).Name;

			// ホームの参照を取得
			mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();

			// The flag is set when the save-data check for the dojo top tutorial returns false;
			// the If step later reads it through a lambda, so it sees the value at the time that
			// step runs.
			if(!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_TOP))	// ニューゲームか
			{
				IsTutorial = true;
			}

			//フェード黒くして
			//アセットバンドル読み込んで
			//カード表示用のアセットを読み込んで
			//UIインスタンスする
			//フェード元に戻して

			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), null)
				.Add(ResourceLoader.LoadAssetBundlePPF(DOJO_BUNDLE), obj =>
				{
					// A failed cast leaves the handle null, and that null is what the dialogs
					// would later receive.
					_dialogBundle = obj as AssetBundleHandleBase;
					return null;
				})
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Parts_Card_Child"), obj =>
				{
					var abAssetObj = obj as AssetBundleAssetObject;
					if (abAssetObj != null)
					{
						_cardListItemPref = abAssetObj.Asset as GameObject;
					}
					return null;
				})
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Canvas_Doujou_Top", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), obj =>
					{
						// The canvas is parented to the parent of the UIRootMain content, and
						// every FindChild path below must exist in this prefab for its button to
						// be wired.
						_top = obj as GameObject;

						_UIDojoTop = _top.transform.FindChild("UI_Doujou_Top").gameObject;

						//TOPのキャンバスをプロパティに保存
						_topCanvas = _top.GetComponent<Canvas>();

						// ボタンアタッチ
						UnityEngine.UI.Button editPartyButton = _UIDojoTop.transform.FindChild("ModeButton/Edit/Btn_EditParty").GetComponent<UnityEngine.UI.Button>();
						// Each of these listeners goes through Send, so the sound, the fade and
						// the disabling of the canvas all happen before the sub scene is entered.
						editPartyButton.onClick.AddListener(() => Send<EditParty>());

						UnityEngine.UI.Button EditSupportButton = _UIDojoTop.transform.FindChild("ModeButton/Edit/Btn_EditSupport").GetComponent<UnityEngine.UI.Button>();
						EditSupportButton.onClick.AddListener(() => Send<EditSupport>());

						// [修] MP-2002 ボタン割当
						UnityEngine.UI.Button CombineCardButton = _UIDojoTop.transform.FindChild("ModeButton/Card/Btn_CardBlend").GetComponent<UnityEngine.UI.Button>();
						CombineCardButton.onClick.AddListener(()
							=>
						{
							//ここで選べるリストを取得
							var dataList = CardParamUtil.GetCombineBaseCardList();	//有効なカードのリストを持ってくる
							var equipList = CardParamUtil.GetEquipedIndexList();	//セット中のカードを持ってくる

							// The dialog is reused, so the list, data and callback are set again
							// on every press to reflect the current cards.
							if(combineCardDialog == null)
							{
								combineCardDialog = SelectCardDialogCtrl.GetInstance(_dialogBundle,"CombineCardDlg", _cardListItemPref);
							}
							// Only the combine dialog sets a list type; the evolution dialog never
							// calls SetListType.
							combineCardDialog.SetListType(MenuDefine.eCardListType.SPATKAndEXATKAndSUPPORT);	//所持カードリストを設定
							combineCardDialog.SetData(SelectCardDialogCtrl.eDialogType.COMBINE_BASE_SELECT, ref dataList, equipList);
							combineCardDialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
							{
								// A callback with no parameters does nothing; otherwise the first
								// parameter is taken as the chosen CardData.
								if (dialogCbParams == null || dialogCbParams.Length <= 0)
								{
									return null;
								}
								switch (dialogType)
								{
								case DialogBase.CallbackType.Action:
									CombineCard.SceneEntryParam param = new CombineCard.SceneEntryParam();
									param.baseCard = dialogCbParams[0] as CardData;
									Send<CombineCard>(param);
									break;
								case DialogBase.CallbackType.LongPress:
									//詳細画面を開く
									CardData dData = dialogCbParams[0] as CardData;
									if(dData != null)
									{
										CardDetails.SceneEntryParam entryParam = new CardDetails.SceneEntryParam();
										entryParam.mode = CardDetails.eDetailMode.OWNED;
										entryParam.cardData = dData;
										//錠前切られた時
										entryParam.UpdateLockCallBack = combineCardDialog.SetLockCardData;
										var canvas = combineCardDialog.gameObject.GetComponent<Canvas>();
										// Placing the details canvas one order above the dialog
										// puts it on top, e.g. a dialog at sortingOrder 10 gives
										// details 11. EntrySubScene is called directly here,
										// without Send's fade or canvas disabling, so the dialog
										// stays behind it.
										entryParam.canvasSortingOrder = canvas.sortingOrder + 1;
										EntrySubScene<CardDetails>(entryParam);
									}
									break;
								default:
									break;
								}
								return null;
							},null);

							// Display starts only after SetData and SetCallback, so a press shows
							// the fresh list.
							combineCardDialog.ResetAndStartDisplay();
							SoundPlayer.OK();
						});

						UnityEngine.UI.Button EvolutionCardButton = _UIDojoTop.transform.FindChild("ModeButton/Card/Btn_CardEvolution").GetComponent<UnityEngine.UI.Button>();
						EvolutionCardButton.onClick.AddListener(()
							=>
						{

							//ここで選べるリストを取得
							List<CardData> dataList = CardParamUtil.GetEvolutionableCardList();	//有効なカードのリストを持ってくる
							var equipList = CardParamUtil.GetEquipedIndexList();				//セット中のカードを持ってくる

							if(evolutionCardDialog == null)
							{
								evolutionCardDialog = SelectCardDialogCtrl.GetInstance(_dialogBundle, "EvolutionCardDlg", _cardListItemPref);
							}
							// Same flow as the combine dialog, but the source list comes from
							// GetEvolutionableCardList and the Action case sends EvolutionCard.
							evolutionCardDialog.SetData(SelectCardDialogCtrl.eDialogType.EVOLUTION_BASE_SELECT, ref dataList, equipList);
							evolutionCardDialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
							{
								if (dialogCbParams == null || dialogCbParams.Length <= 0)
								{
									return null;
								}
								switch (dialogType)
								{
								case DialogBase.CallbackType.Action:
									EvolutionCard.SceneEntryParam param = new EvolutionCard.SceneEntryParam();
									param.baseCard = dialogCbParams[0] as CardData;
									Send<EvolutionCard>(param);
									break;
								case DialogBase.CallbackType.LongPress:
									CardData data = dialogCbParams[0] as CardData;
									if(data != null)
									{
										//詳細画面を開く
										CardDetails.SceneEntryParam entryParam = new CardDetails.SceneEntryParam();
										entryParam.mode = CardDetails.eDetailMode.OWNED;
										entryParam.cardData = data;
										//錠前切られた時
										entryParam.UpdateLockCallBack = evolutionCardDialog.SetLockCardData;
										var canvas = evolutionCardDialog.gameObject.GetComponent<Canvas>(); ;
										entryParam.canvasSortingOrder = canvas.sortingOrder + 1;
										EntrySubScene<CardDetails>(entryParam);
									}
									break;
								default:
									break;
								}
								return null;
							},null);
							evolutionCardDialog.ResetAndStartDisplay();
							SoundPlayer.OK();
						});

						UnityEngine.UI.Button SellCardButton = _UIDojoTop.transform.FindChild("ModeButton/Card/Btn_CardBuy").GetComponent<UnityEngine.UI.Button>();
						SellCardButton.onClick.AddListener(() => Send<SellCard>());

						// その他ボタンアタッチ
						UnityEngine.UI.Button kaikabanButton = _UIDojoTop.transform.FindChild("ModeButton/Etc/Btn_Kaikaban").GetComponent<UnityEngine.UI.Button>();
						kaikabanButton.onClick.AddListener(() => Send<Kaikaban>());

						// タイトル情報をセットする
						mHome.SetMenuTitle(this);

						return null;
					})
				.Add(
					CoroutineManager.If(() => IsTutorial,
						CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefab("UI/Tutorial/OutGame.assetbundle", "UI_Canvas_Tutorial_OutGame_Dojou", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true)
						, obj => 
						{
							// This runs only in tutorial mode. The overlay prefab goes to
							// TutorialManager, and the back button is pointed at OnBackButton
							// before StartDojo is called.
							SingletonGO<TutorialManager>.Instance.SetDojo(obj as GameObject);					// TutorialManagerにPrefabを渡す

							// バックボタン設定
							if(mHome)
							{
								mHome.SetBackBtnHandler(OnBackButton);
							}

							SingletonGO<TutorialManager>.Instance.StartDojo();
							return null;
						}))
						)
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false).AsEnhanced(), dummy => {
					// フェード終了後にHome上のボタン操作の抑制を解除する
					if(mHome){mHome.SetInteractableHomeAll(true);}

					return null;
				})
				.AsStart();
		}

		/// <summary>
		/// サブシーン呼び出し
		/// </summary>
		/// <typeparam name="T">呼び出すシーンのクラス名を指定</typeparam>
		/// <param name="param">サブシーンに引き渡すデータ</param>
		/// <param name="arg">参照。通常はnull</param>
		private void Send<T>(object param = null, object arg = null) where T : Zenlavan.SceneBase
		{
			// The sound plays at once, before the fade-out step starts.
			SoundPlayer.OK();

			// FadeOutしてから、サブシーンを呼び出し
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), null)
				.Add(() =>
				{
					// TOPキャンバスを押せないようにする
					_topCanvas.enabled = false;

					// The top canvas is disabled first, so it cannot be pressed while the sub
					// scene is open; EndSubSceneNotify re-enables it.
					EntrySubScene<T>(param, arg);

					return null;
				})
				.AsStart();
		}

			
		/// <summary>
		/// サブシーン終了通知
		/// </summary>
		protected override void EndSubSceneNotify(Zenlavan.SceneBase endScene, Zenlavan.SceneBase.EndStatus endStatus, object resultParam)
		{
			// With RemoveParent, the method returns without restoring the title or the canvas.
			if(endStatus == Zenlavan.SceneBase.EndStatus.RemoveParent)
			{
				return;
			}
				
			// For other end statuses, the menu title is set again and the canvas disabled by Send
			// is turned back on.
			mHome.SetMenuTitle(this);

			// TOPキャンバスを押せるようにする
			_topCanvas.enabled = true;

			return;
		}

		/// <summary>
		/// 遷移
		/// 次のシーンを呼ぶ場合はここに書く
		/// </summary>
		public override bool RequestCurrentDestroy()
		{
			// ※戻り値はtrueで「このシーンを破棄してよい」、falseで「こなシーンを破棄しない」を示す
			// このシーンの終了演出を入れるようにコルーチンですよ

			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), null)
				.Add(() =>
				{
					// The title is hidden and the component destroyed only after the fade to
					// black, and the fade back runs as the next step.
					mHome.DispOffMenuTitle();
					Destroy(this);
					return null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), null)
				.AsStart();

			// True is returned at once, while the destruction itself happens later inside the
			// coroutine.
			return true;
		}

		/// <summary>
		/// 終了
		/// </summary>
		protected override void DestroyScene()
		{
			// The dialogs are separate objects from _top, so each is destroyed and its field
			// cleared here.
			if (combineCardDialog != null)
			{
				Destroy(combineCardDialog.gameObject);
				combineCardDialog = null;
			}
			if (evolutionCardDialog != null)
			{
				Destroy(evolutionCardDialog.gameObject);
				evolutionCardDialog = null;
			}
			// 一番最後にPrefabを削除
			Destroy(_top);
		}

		/// <summary>
		/// バックキーを押下した際の挙動
		/// </summary>
		/// <returns>バックキー押下を通知するかどうか</returns>
		private object OnBackButton(GameObject target, object[] cbParams)
		{
			// TutorialManager is told the dojo tutorial has ended, and true is always returned to
			// the back button caller.
			SingletonGO<TutorialManager>.Instance.EndDojo();
			return true;
		}
	}
}
