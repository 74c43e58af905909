/*
 * Runs the card evolution screen. StartScene fades to black, refreshes user data and loads the
 * dialog bundle and prefabs. It then builds the evolution canvas, waits for its opening animation,
 * and shows either the base card from the entry parameter or an empty skill-category layout.
 * Picking a base card, from the selection dialog or the entry parameter, looks up its evolution
 * master record and fills the before and after status panels and the five material slots. The
 * start button becomes interactable only when IsAvailable finds enough materials and money. The
 * button opens a confirmation dialog whose callback calls the evolution web API, and completion
 * enters the result scene. On return, ReturnFromResult reloads card and player data and either
 * redraws the same card index or clears everything.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App.Scene
{
	[Serializable]
	public class EvolutionCard : SceneBase
	{
		/// <summary>
		/// Marker for "no cost" passed to SetNecessaryStone. Any negative value prints dashes
		/// there, but only this exact value skips the affordability colouring.
		/// </summary>
		public static readonly int INVALID_PARAM = -1;
		/// <summary>
		/// Number of material slots. ClearAll and UpdateMaterials index _materialInfoDispList from
		/// 0 up to this count, so SetUI must have created at least this many entries; it creates
		/// exactly five.
		/// </summary>
		public static readonly int MAX_MATERIAL = 5;
		
		/// <summary>
		/// Bundle handed to the card-selection and confirmation dialogs. The card, icon and canvas
		/// prefabs are loaded by path from DOJO_BUNDLE_NAME.
		/// </summary>
		private static readonly string DIALOG_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
		private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";

		// 現在システムで管理しているカード情報
		private List<App.WebAPI.CardData> _cardDataList = new List<App.WebAPI.CardData>();
		/// <summary>
		/// Snapshot of owned evolution materials that GetMaterialCount searches. It is reloaded
		/// before counts are taken in IsAvailable, UpdateSelectCard and ReturnFromResult, so the
		/// counts reflect the latest user data.
		/// </summary>
		private List<App.WebAPI.MaterialData> _materialDataList = new List<App.WebAPI.MaterialData>();

		/// <summary>
		/// One requirement row: material id, how many the evolution needs, and how many the player
		/// owned when UpdateMaterials built the row.
		/// </summary>
		public class NeedMaterialInfo
		{
			public int materialId;
			public int need;
			public int count;

			public NeedMaterialInfo()
			{
			}

			public NeedMaterialInfo(int id, int n, int c)
			{
				materialId = id; need = n; count = c;
			}
		}
		/// <summary>
		/// Rebuilt by UpdateMaterials with only the positive material ids, in slot order 1 to 5.
		/// The same list object is given to the confirmation dialog and to the result scene.
		/// </summary>
		private List<NeedMaterialInfo> _needMaterials = new List<NeedMaterialInfo>(0);
		/// <summary>
		/// Master record for the selected base card. When it is null, IsAvailable returns false and
		/// the start button stays disabled.
		/// </summary>
		private App.MasterData.CardEvolution.EvolutionInfo _currentEvolutionInfo;


		/// <summary>
		/// Assigned in StartScene, so GetInstance returns null before this scene has started.
		/// </summary>
		private static EvolutionCard _instance = null;
		public static EvolutionCard GetInstance()
		{
			return _instance;
		}

		// アセットバンドル
		private AssetBundleHandleBase _dialogBundle;

		// ダイアログ
		private SelectCardDialogCtrl evolutionCardDialog;						// カード選択

		private Home mHome;
		/// <summary>
		/// Set only when the tutorial save check for DOJO_EVOLUTION returns false. It then drives
		/// loading the tutorial dialog and starting it after the fade-in.
		/// </summary>
		private bool IsTutorial;

		public enum eCARD_INFO_DISP
		{
			BEFORE,
			AFTER,
		}
		
		/// <summary>
		/// Steps are queued on one serializer and depend on fields set by earlier steps.
		/// waitDisplayAnimation reads _animator, which the canvas step sets, and the final setup
		/// reads _userData, which the data step sets.
		/// </summary>
		protected override void StartScene()
		{
			gameObject.name = "EvolutionCard";
			_instance = this;

			mHome = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
			if (this.EntryParam != null)
			{
				_entryParam = this.EntryParam as SceneEntryParam;
			}

			if( false == SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData( TutorialManager.TUTORIAL_TYPE.DOJO_EVOLUTION ) )
			{
				IsTutorial = true;
			}

			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u))
				.Add(() =>
				{
					// This cached list is what GetCardData and GetEvolutionableCardList search.
					// _userData supplies the money shown as possession stones and checked by
					// IsAvailable.
					_cardDataList = CardParamUtil.GetCardListAll(0xFFFFFFFF);
					_userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
					return null;
				})
				.Add(ResourceLoader.LoadAssetBundlePPF(DIALOG_BUNDLE_NAME), (handle) =>
				{
					_dialogBundle = handle as AssetBundleHandleBase;
					return null;
				})
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"), (obj) =>
				{
					var assetBundle = obj as AssetBundleAssetObject;
					if (assetBundle != null)
					{
						// If the loaded object is not an AssetBundleAssetObject, _cardListItem
						// stays null and is passed as-is to the selection dialog.
						_cardListItem = assetBundle.Asset as GameObject;
					}
					return null;
				})
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Item_Icon_Child"), (obj) =>
				{
					var assetBundle = obj as AssetBundleAssetObject;
					if (assetBundle != null)
					{
						// If this cast fails, _itemIconPref stays null. CreateItemIconChild,
						// called from SetUI in a later step, then returns null, and the material
						// slots get no icon objects.
						_itemIconPref = assetBundle.Asset as GameObject;
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Canvas_Evolution",
				                                       Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true),
				                                       (obj) =>
				{
					// The canvas is parented under the parent of the UIRootMain content. SetUI is
					// called only here because it needs _UILayoutEvolution and the icon prefab
					// from the previous step.
					_top = obj as GameObject;
					_topCanvas = _top.GetComponent<Canvas>();
					_UILayoutEvolution = _top.transform.FindChild("UI_Layout_Evolution").gameObject;
					_animator = _UILayoutEvolution.GetComponent<Animator>();

					SetUI();
					return null;
				})
				.Add(waitDisplayAnimation())

				.Add( ()=>{
					// An entry base card goes through UpdateSelectCard, which also refreshes the
					// start button through UpdateMaterials. Otherwise an empty state is drawn:
					// skill layout, dashed cost, the player's money, no arrow, and a disabled
					// button because _baseCard is still null.
					if(_entryParam != null && _entryParam.baseCard != null )
					{
						UpdateSelectCard(_entryParam.baseCard);
					}
					else
					{
						SetCardCategory((int)App.WebAPI.CardCategory.SPATK);
						SetNecessaryStone(App.Scene.EvolutionCard.INVALID_PARAM);
						SetPossessionStone(_userData.money);
						SetArrow(false);
						SetStartBttuon(IsAvailable());
					}
					return null;
				})
				.Add(CoroutineManager.If(() => IsTutorial, SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_EVOLUTION)))
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), (dummy) =>
				{
					// Runs after the fade from black finishes. It starts the tutorial dialog at
					// step 0 and marks DOJO_EVOLUTION in the tutorial save data.
					if( IsTutorial )
					{
						SingletonGO<TutorialManager>.Instance.StartDialog(0);
						SingletonGO<TutorialManager>.Instance.ApplyTutorialSave( TutorialManager.TUTORIAL_TYPE.DOJO_EVOLUTION, true );
					}
					return null;
				})
				.AsStart();
		}

		/// <summary>
		/// Polls layer 0 once per frame until normalizedTime reaches 1.0, which means the current
		/// state has played through once. The value keeps growing on looping states, so those still
		/// end the wait.
		/// </summary>
		private System.Collections.IEnumerator waitDisplayAnimation()
		{
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}
			yield return new EndEnumerator(null);
		}
		
		/// <summary>
		/// Looks up every widget by a fixed child name, so the UI_Canvas_Evolution prefab must
		/// contain each named child; a missing one fails at the .gameObject access. It must run
		/// before any setter that touches the status or material lists.
		/// </summary>
		private void SetUI()
		{
			mHome.SetMenuTitle(this);

			// 矢印
			_arrowObj = _UILayoutEvolution.transform.FindChild("Arrow").gameObject;

			// 左Window 
			var leftWin = _UILayoutEvolution.transform.FindChild("Left_Window").gameObject;
			_leftWinAnimator = leftWin.GetComponent<Animator>();


			var owner = leftWin;
			string[] after_state = {"Skill_Up", "Skill_Under"};
			_skillCardStatusDisp = new List<SkillCardStatusDisp>();
			// Element i is created with mode value i. SetBeforeCard and ClearAllBeforeCard use
			// element 0, and SetAfterCard and ClearAllAfterCard use element 1.
			for (int i = 0; i < after_state.Length; ++i)
			{
				var info = owner.transform.FindChild(after_state[i]).gameObject;
				_skillCardStatusDisp.Add(new SkillCardStatusDisp(info, (CardStatusDisp.eINFO_MODE)i, OpenSelectBaseCardDialog));
			}

			//-----------
			string[] support_after_state = {"Assist_Up", "Assist_Under"};
			_supportCardStatusDisp = new List<SupportCardStatusDisp>();
			for (int i = 0; i < support_after_state.Length; ++i)
			{
				var info = owner.transform.FindChild(support_after_state[i]).gameObject;
				_supportCardStatusDisp.Add(new SupportCardStatusDisp(info, (CardStatusDisp.eINFO_MODE)i, OpenSelectBaseCardDialog));
			}

			//-----------
			string[] ornament_after_state = {"Decoration_Up", "Decoration_Under"};
			_decorationCardStatusDisp = new List<DecorationCardStatusDisp>();
			// Both name arrays hold two entries, so this also creates two decoration panels, at
			// indices 0 and 1.
			for (int i = 0; i < support_after_state.Length; ++i)
			{
				var info = owner.transform.FindChild(ornament_after_state[i]).gameObject;
				_decorationCardStatusDisp.Add(new DecorationCardStatusDisp(info, (CardStatusDisp.eINFO_MODE)i, OpenSelectBaseCardDialog));
			}



			//============================
			// 右Window 
			var rightWin = _UILayoutEvolution.transform.FindChild("Right_Window").gameObject;
			string[] material_list = {"List01", "List02", "List03", "List04", "List05"};
			_materialInfoDispList = new List<EvolutionMaterialInfoDisp>();
			// Creates one display per slot, passing slot index i. Before building it, an item icon
			// is instantiated under that slot's Icon child.
			for (int i=0;i<material_list.Length;i++)
			{
				var obj = rightWin.transform.FindChild(material_list[i]).gameObject;

				// Icon
				var icon_parent = obj.transform.FindChild("Icon").gameObject;
				var icon = CreateItemIconChild("UI_Parts_Item_Icon_Child", icon_parent);

				// 素材情報ウィンドウ管理系作成
				_materialInfoDispList.Add( new EvolutionMaterialInfoDisp(obj, i));
			}

			// 必要石数
			var needStoneObj = rightWin.transform.FindChild(string.Format("Stone/{0}/{1}", "Point_Stone", "Text_Necessary_Num")).gameObject;
			_necessaryStoneNum = needStoneObj.GetComponent<Text>();

			// 所持石数
			var possessionStoneObj = rightWin.transform.FindChild(string.Format("Stone/{0}/{1}", "Point_Stone", "Text_Possession_Num")).gameObject;
			_possessionStoneNum = possessionStoneObj.GetComponent<Text>();

			
			// 覚醒ボタン
			{
				GameObject button = rightWin.transform.FindChild("UI_Btn_OK").gameObject;
				
				// A click goes to OnEvolutionStartButtonClick. The Button component is kept so
				// SetStartBttuon can toggle its interactable state.
				UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, button, OnEvolutionStartButtonClick);
				
				_startBtn = button.GetComponent<UnityEngine.UI.Button>();
			}
		}

		// 進化元の武器、支援カテゴリで表示切り替え
		private void	SetCardCategory(int category)
		{
			// Returns early when called before SetUI has found the left window animator.
			if (_leftWinAnimator == null)
			{
				return;
			}

			// A category outside the four listed leaves state_name empty, and SetTrigger is still
			// called with that empty name.
			var state_name = string.Empty;
			switch ((App.WebAPI.CardCategory)category)
			{
				case App.WebAPI.CardCategory.SPATK:
				case App.WebAPI.CardCategory.EXATK:
					state_name = "Skill";
					break;
					
				case App.WebAPI.CardCategory.SUPPORT:
					state_name = "Assist";
					break;

				case App.WebAPI.CardCategory.ORNAMENT:
					state_name = "Decoration";
					break;
			}

			_leftWinAnimator.SetTrigger(state_name);
		}

		// 必要石数
		public void SetNecessaryStone(int num)
		{
			if (_necessaryStoneNum != null)
			{
				// The colour is reset first so a warning colour from an earlier card does not
				// persist. For example, cost 1200 with 800 money shows "1200" in the not-enough
				// colour; cost -1 shows dashes in the default colour.
				_necessaryStoneNum.color = MenuDefine.DefaultMoney;
				_necessaryStoneNum.text = num < 0 ? "--------" : num.ToString();
				if (num != App.Scene.EvolutionCard.INVALID_PARAM)
				{		
					// A null _userData skips the affordability check and keeps the default colour.
					if (_userData != null && num > _userData.money)
					{
						_necessaryStoneNum.color = MenuDefine.NotEnoughMonery;
					}
				}
			}
		}
		
		// 所持石数
		public void SetPossessionStone(int num)
		{
			if (_possessionStoneNum != null)
			{
				_possessionStoneNum.text = num < 0 ? "--------" : num.ToString();
			}
		}
		
		// 矢印表示非表示
		public void SetArrow(bool isActive)
		{
			if (_arrowObj != null)
			{
				_arrowObj.SetActive(isActive);
			}
		}
		
		// 進化ボタンのアクティブフラグセット
		public void SetStartBttuon(bool isActive)
		{
			if (_startBtn != null)
			{
				_startBtn.interactable = isActive;
			}
		}

		// 情報をクリア
		public void ClearAll()
		{
			// Relies on SetUI having filled _materialInfoDispList. It then redraws the panels in
			// the skill layout with no base card.
			for (int i=0; i<MAX_MATERIAL; i++)
			{
				_materialInfoDispList[i].SetData(null);
			}

			// 武器カテゴリで仮表示
			SetCardCategory((int)App.WebAPI.CardCategory.SPATK);
			ClearAllBeforeCard(App.WebAPI.CardCategory.SPATK);
			ClearAllAfterCard(App.WebAPI.CardCategory.SPATK);
			ClearSelectMaterials();
			SetArrow(false);
			SetNecessaryStone(App.Scene.EvolutionCard.INVALID_PARAM);
			// _userData is loaded in StartScene's data step before any path here can run, and
			// ReturnFromResult reloads it before calling ClearAll.
			SetPossessionStone(_userData.money);
			SetStartBttuon(false);
		}

		// 進化カード生成できるか
		public bool IsAvailable()
		{
			// Reloads owned materials on every call, then checks each of the five slots and
			// finally the money. Needing 3 of a material while owning 2 returns false. An unused
			// slot passes whenever its required number does not exceed the owned count for that
			// id.
			if (_baseCard == null || _currentEvolutionInfo == null)
			{
				return false;
			}

			_materialDataList = SingletonGO<UserDataManager>.Instance.GetData<UDMaterialData>().GetEvolutionMaterialDataList();
			int materialCount1 = GetMaterialCount(_currentEvolutionInfo.materialId1);
			int materialCount2 = GetMaterialCount(_currentEvolutionInfo.materialId2);
			int materialCount3 = GetMaterialCount(_currentEvolutionInfo.materialId3);
			int materialCount4 = GetMaterialCount(_currentEvolutionInfo.materialId4);
			int materialCount5 = GetMaterialCount(_currentEvolutionInfo.materialId5);

			if (materialCount1 < _currentEvolutionInfo.materialNum1)
			{
				return false;
			}
			
			if (materialCount2 < _currentEvolutionInfo.materialNum2)
			{
				return false;
			}

			if (materialCount3 < _currentEvolutionInfo.materialNum3)
			{
				return false;
			}

			if (materialCount4 < _currentEvolutionInfo.materialNum4)
			{
				return false;
			}

			if (materialCount5 < _currentEvolutionInfo.materialNum5)
			{
				return false;
			}

			if (_userData.money < _currentEvolutionInfo.money )
			{
				return false;
			}

			return true;
		}

		// 対象カード選択したときのコールバック
		private void	OpenSelectBaseCardDialog( int index )
		{
			var list = GetEvolutionableCardList();
			var lockList = CardParamUtil.GetEquipedIndexList();
			// ダイアログ生成
			if (evolutionCardDialog == null)
			{
				evolutionCardDialog = SelectCardDialogCtrl.GetInstance(_dialogBundle, "EvolutionCardDialog", _cardListItem);
			}
			evolutionCardDialog.SetData(SelectCardDialogCtrl.eDialogType.EVOLUTION_BASE_SELECT, ref list, lockList, true);
			evolutionCardDialog.SetCallback(
				(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) =>
				{
					// Callbacks with no parameters are ignored for every callback type.
					if (dialogCbParams == null || dialogCbParams.Length <= 0)
					{
						return null;
					}
					
					switch (dialogType)
					{
						case DialogBase.CallbackType.Action:
							// A parameter that is not a CardData becomes null, which
							// UpdateSelectCard treats as a deselect and clears the whole screen.
							App.WebAPI.CardData card = dialogCbParams[0] as App.WebAPI.CardData;
							UpdateSelectCard(card);
							break;

						// カードの詳細を開く
						case DialogBase.CallbackType.LongPress:
						{
							App.WebAPI.CardData card2 = dialogCbParams[0] as App.WebAPI.CardData;
							if (card2 != null)
							{
								// Opens owned-card details one sorting order above the selection
								// dialog. The dialog's SetLockCardData is passed as the details
								// scene's lock callback.
								CardDetails.SceneEntryParam param = new CardDetails.SceneEntryParam();
								param.mode = App.Scene.CardDetails.eDetailMode.OWNED;
								param.cardData = card2;
								param.UpdateLockCallBack = evolutionCardDialog.SetLockCardData;
								var canvas = evolutionCardDialog.gameObject.GetComponent<Canvas>();
								param.canvasSortingOrder = canvas.sortingOrder + 1;
								EntrySubScene<App.Scene.CardDetails>(param);
							}
						}
						break;
					}
					
					return null;
				},
				null
				);
			evolutionCardDialog.ResetAndStartDisplay();
		}

		// 確認ダイアログ開く
		private void	OpenEvolutionConfirmDialog()
		{
			// The callback calls CallEvolutionAPI regardless of callback type or parameters.
			var dialog = EvolutionConfirmDialogCtrl.GetInstance(_dialogBundle, _itemIconPref);
			dialog.SetData(ref _needMaterials);
			
			dialog.SetCallback(
				(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) =>
				{
					CallEvolutionAPI();
					return null;
				},
				null
				);
			dialog.StartDisplay();
		}

		// ベースカードのみを更新する
		private void UpdateSelectCard(App.WebAPI.CardData data)
		{
			// A null card or a card id of 0 resets the selection and the whole display.
			if (data == null || data.cardId == 0)
			{
				_baseCard = null;
				_baseCardIndex = 0;
				_currentEvolutionInfo = null;
				ClearAll();
				return;
			}

			// Picking the card that is already selected returns without refreshing anything.
			if (_baseCard != null && _baseCard.index == data.index)
			{
				return;
			}

			var cardEvolution = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardEvolution)) as App.MasterData.CardEvolution;
			App.MasterData.CardEvolution.EvolutionInfo evolutionInfo = cardEvolution.GetEvolutionlInfoFromID(data.cardId);
			// A card with no evolution record leaves the previous selection and display unchanged.
			if (evolutionInfo == null)
			{
				return;
			}

			_baseCard = data;
			_baseCardIndex = data.index;
			_currentEvolutionInfo = evolutionInfo;
			// Materials are reloaded before UpdateMaterials so its owned counts and the
			// IsAvailable check use current data.
			_materialDataList = SingletonGO<UserDataManager>.Instance.GetData<UDMaterialData>().GetEvolutionMaterialDataList();
			// 武器、支援カテゴリで仮表示
			SetCardCategory(data.category);
			SetBeforeCard(data);
			SetAfterCard(data, evolutionInfo);
			UpdateMaterials(evolutionInfo);

			SetNecessaryStone(evolutionInfo.money);
			SetPossessionStone(_userData.money);
			SetArrow(true);
		}

		// 消費アイテム情報を更新する
		private void UpdateMaterials(App.MasterData.CardEvolution.EvolutionInfo evolutionInfo)
		{
			if( evolutionInfo != null )
			{
				// Material ids that are 0 or negative are skipped, so rows are packed to the
				// front. For example, ids (10, 0, 12, 0, 0) give two rows in slots 0 and 1, and
				// slots 2 to 4 receive null.
				_needMaterials = new List<NeedMaterialInfo>(0);

				if (evolutionInfo.materialId1 > 0)
				{
					_needMaterials.Add(new NeedMaterialInfo(evolutionInfo.materialId1, evolutionInfo.materialNum1, GetMaterialCount(evolutionInfo.materialId1)));
				}
				
				if (evolutionInfo.materialId2 > 0)
				{
					_needMaterials.Add(new NeedMaterialInfo(evolutionInfo.materialId2, evolutionInfo.materialNum2, GetMaterialCount(evolutionInfo.materialId2)));
				}

				if (evolutionInfo.materialId3 > 0)
				{
					_needMaterials.Add(new NeedMaterialInfo(evolutionInfo.materialId3, evolutionInfo.materialNum3, GetMaterialCount(evolutionInfo.materialId3)));
				}

				if (evolutionInfo.materialId4 > 0)
				{
					_needMaterials.Add(new NeedMaterialInfo(evolutionInfo.materialId4, evolutionInfo.materialNum4, GetMaterialCount(evolutionInfo.materialId4)));
				}

				if (evolutionInfo.materialId5 > 0)
				{
					_needMaterials.Add(new NeedMaterialInfo(evolutionInfo.materialId5, evolutionInfo.materialNum5, GetMaterialCount(evolutionInfo.materialId5)));
				}

				for (int i=0; i<MAX_MATERIAL; i++)
				{
					var info = ((_needMaterials != null && _needMaterials.Count > i) ? _needMaterials[i] : null);
					_materialInfoDispList[i].SetData(info);
				}

				// ボタンのアクティブ状態を更新する
				SetStartBttuon(IsAvailable());
			}
		}

		private void ClearSelectMaterials()
		{
			// 進化素材リストのクリア
			foreach( var dispInterface in _materialInfoDispList)
			{
				dispInterface.SetData(null);
			}
		}

		// 進化前所持カードの情報
		private void SetBeforeCard(App.WebAPI.CardData data)
		{
			if( data == null )
			{
				return;
			}

			// Categories outside the four listed leave the before panel untouched.
			switch( (App.WebAPI.CardCategory)data.category )
			{
				case App.WebAPI.CardCategory.SPATK:
				case App.WebAPI.CardCategory.EXATK:
				{
					var skillParam = CardParamUtil.GetCardDetailParam(data);
					_skillCardStatusDisp[0].SetBeforeData(data, skillParam);
				}
				break;
				case App.WebAPI.CardCategory.SUPPORT:
				{
					var supportParam = CardParamUtil.GetCardDetailParam(data);
					_supportCardStatusDisp[0].SetBeforeData(data,supportParam);
				}
				break;

				case App.WebAPI.CardCategory.ORNAMENT:
				{
					var decorationParam = CardParamUtil.GetCardDetailParam(data);
					_decorationCardStatusDisp[0].SetBeforeData(data, decorationParam);
				}
				break;
			}
		}
		
		// 進化後カードの情報
		private void SetAfterCard(App.WebAPI.CardData data, App.MasterData.CardEvolution.EvolutionInfo evolutionInfo)
		{
			if( data == null )
			{
				return;
			}

			// Builds a temporary evolved card that keeps the base card's level, exp, index, lock
			// and awake count but uses the evolved id and category from the master record. Its
			// detail parameters are therefore computed as if the card had evolved at the same
			// level.
			App.WebAPI.CardData evoData = new App.WebAPI.CardData();
			evoData.level = data.level;
			evoData.exp = data.exp;
			evoData.cardId = evolutionInfo.evoCardId;
			evoData.index = data.index;
			evoData.locked = data.locked;
			evoData.awakeCnt = data.awakeCnt;
			evoData.category = (int)evolutionInfo.category;

			// The panel is chosen by the base card's category, not by the evolved card's category.
			switch( (App.WebAPI.CardCategory)data.category )
			{
				case App.WebAPI.CardCategory.EXATK:
				{
					var masterData = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
					var exatkEvolutionInfo = masterData.GetExAtkInfoFromID(evoData.cardId);

					var skillParam1 = CardParamUtil.GetCardDetailParam(data);
					var skillParam2 = CardParamUtil.GetCardDetailParam(evoData);
					_skillCardStatusDisp[1].SetAfterData(data, skillParam1, evoData, skillParam2);
				}
				break;

				case App.WebAPI.CardCategory.SPATK:
				{
					var masterData = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
					var spatkEvolutionInfo = masterData.GetSpAtkInfoFromID(evoData.cardId);

					var skillParam1 = CardParamUtil.GetCardDetailParam(data);
					var skillParam2 = CardParamUtil.GetCardDetailParam(evoData);
					_skillCardStatusDisp[1].SetAfterData(data, skillParam1, evoData,skillParam2);
				}
				break;

				case App.WebAPI.CardCategory.SUPPORT:
				{
					var masterData = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
					var supportEvolutionInfo = masterData.GetSupportInfoFromID(evoData.cardId);

					var supportParam1 = CardParamUtil.GetCardDetailParam(data);
					var supportParam2 = CardParamUtil.GetCardDetailParam(evoData);

					_supportCardStatusDisp[1].SetAfterData(data, supportParam1, evoData,supportParam2);
				}
				break;

				case App.WebAPI.CardCategory.ORNAMENT:
				{
					var masterData = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardOrnament)) as App.MasterData.CardOrnament;
					var ornamentEvolutionInfo = masterData.GetOrnamentInfoFromID(evoData.cardId);

					var decorationParam1 = CardParamUtil.GetCardDetailParam(data);
					var decorationParam2 = CardParamUtil.GetCardDetailParam(evoData);
					_decorationCardStatusDisp[1].SetAfterData(data, decorationParam1, evoData,decorationParam2);
				}
				break;
			}
		}

		// 進化前カードのクリア
		private void ClearAllBeforeCard(App.WebAPI.CardCategory category)
		{
			// Clears an index-0 (before) panel chosen by category. ClearAll passes SPATK here.
			switch( category )
			{
				case App.WebAPI.CardCategory.SPATK:
				case App.WebAPI.CardCategory.EXATK:
				{
					this._skillCardStatusDisp[0].ClearAll();
				}
				break;
				case App.WebAPI.CardCategory.SUPPORT:
				{
					this._skillCardStatusDisp[0].ClearAll();
				}
				break;

				case App.WebAPI.CardCategory.ORNAMENT:
				{
					this._decorationCardStatusDisp[0].ClearAll();
				}
				break;
			}
		}
		
		// 進化後カードのクリア
		private void ClearAllAfterCard(App.WebAPI.CardCategory category)
		{
			// Clears the index-1 (after) panel that matches the category. ClearAll passes SPATK
			// here.
			switch( category )
			{
				case App.WebAPI.CardCategory.SPATK:
				case App.WebAPI.CardCategory.EXATK:
				{
					this._skillCardStatusDisp[1].ClearAll();
				}
				break;

				case App.WebAPI.CardCategory.SUPPORT:
				{
					this._supportCardStatusDisp[1].ClearAll();
				}
				break;

				case App.WebAPI.CardCategory.ORNAMENT:
				{
					this._decorationCardStatusDisp[1].ClearAll();
				}
				break;
			}
		}
		
		public override bool RequestCurrentDestroy()
		{
			// Returns true at once while the fade runs. The component is destroyed only once the
			// screen is black, and then the fade back out is queued.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true),
				     (dummy) =>
				{
					Destroy(this);	// 自分自信はシーンを超えて存在するので、消す
					return null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
				.AsStart();
			return true;
		}

		// インデックスからユーザカードデータを取得
		public App.WebAPI.CardData GetCardData(int index)
		{
			// Linear search of the cached card list by index. It returns null when no card has
			// that index.
			foreach (var info in _cardDataList)
			{
				if (info.index == index)
				{
					return info;
				}
			}
			return null;
		}

		// 進化カード一覧を取得
		private List<App.WebAPI.CardData> GetEvolutionableCardList()
		{
			// Keeps only cached cards that have an evolution record, in the order of the cached
			// list.
			var cardEvolution = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardEvolution)) as App.MasterData.CardEvolution;
			var list = new List<App.WebAPI.CardData>();
			foreach (var cardInfo in _cardDataList)
			{
				var evolutionInfo = cardEvolution.GetEvolutionlInfoFromID(cardInfo.cardId);
				if (evolutionInfo != null)
				{
					list.Add(cardInfo);
				}
			}
			return list;
		}

		protected override void DestroyScene()
		{
			// Destroys the selection dialog, turns the menu title off, and destroys the evolution
			// canvas.
			if (evolutionCardDialog != null)
			{
				Destroy(evolutionCardDialog.gameObject);
				evolutionCardDialog = null;
			}

			mHome.DispOffMenuTitle();
			
			Destroy(_top);
			_top = null;
		}

		private Zenlavan.EnhancedEnumerator EndApiCBError( string result_info, int result_code )
		{
			return null;
		}
		
		/// <summary>
		/// Optional start parameter. A non-null baseCard is preselected through UpdateSelectCard
		/// after the opening animation.
		/// </summary>
		public class SceneEntryParam
		{
			public App.WebAPI.CardData baseCard;
		}

		// Animator
		private GameObject _top;
		private Canvas _topCanvas;
		private Animator _animator = null;
		
		// UI_Layout_Evolution
		private GameObject _UILayoutEvolution = null;
		private GameObject _cardListItem;			// カード一覧ダイアログで使うアイテムのプレファブ
		private GameObject _itemIconPref;			// 素材アイテムラベルのプレファブ

		private Animator _leftWinAnimator;
		public EvolutionMaterialInfoDisp _materialInfoDisp;
		public List<EvolutionMaterialInfoDisp> _materialInfoDispList;
		private Button _startBtn;
		private Text _necessaryStoneNum;
		private Text _possessionStoneNum;
		
		private GameObject _arrowObj;
		
		private	List<SkillCardStatusDisp> _skillCardStatusDisp;
		private List<SupportCardStatusDisp> _supportCardStatusDisp;
		private	List<DecorationCardStatusDisp> _decorationCardStatusDisp;
		private App.WebAPI.CardData _baseCard;	// 進化元のカードデータ
		/// <summary>
		/// Kept so ReturnFromResult can find the same card again by index in the reloaded card
		/// list.
		/// </summary>
		private int _baseCardIndex;
		private App.Scene.EvolutionCard.SceneEntryParam _entryParam;
		
		private GameObject CreateItemIconChild(string name, GameObject parent)
		{
			if (null != _itemIconPref)
			{
				// The instance is activated, and SetParent with worldPositionStays false keeps the
				// prefab's local layout under the parent. Without the prefab, null is returned.
				var obj = GameObject.Instantiate(_itemIconPref) as GameObject;
				obj.name = name;
				obj.SetActive(true);
				obj.transform.SetParent(parent.transform, false);
				return obj;
			}
			return null;
		}
		
		private int GetMaterialCount(int id)
		{
			// Returns the first matching entry's count. A null list or an absent id gives 0; for
			// example, if id 12 is owned 4 times, it returns 4.
			if (_materialDataList == null )
			{
				return 0;
			}

			var material = _materialDataList.Find(x => x.materialId == id);
			return (material != null) ? material.num : 0;
		}

		private UserData.GetUserData _userData;		// 現在ユーザの所持している情報

		#region Evolution Confirm
		/// 進化API
		private void CallEvolutionAPI()
		{
			// ローディングアイコン開始
			LocalSystem<NowLoading>.Instance.StartLoading_S();

			// With no base card, index 0 is sent. The loading icon started here is ended in
			// EvolutionApiCBComplete.
			int base_index = (_baseCard != null) ? _baseCard.index : 0;
			
			var api = new WebAPI.API_EvolutionCardData(base_index,
			                                        EvolutionApiCBComplete,
			                                        EndApiCBError);
			api.Call();
		}
		
		// カード進化API結果
		private void EvolutionApiCBComplete(string result_info, int result_code, WebAPI.API_EvolutionCardData.ResultData result)
		{
			// Builds the result scene's input. The after card copies the base card's index, level,
			// exp, awake count and lock, and takes its id and category from the server result.
			// This reads _baseCard, so it must still be set when the API completes.
			var param = new EvolutionCardResult.SceneEntryParam();

			param.baseCard = _baseCard;
			param.needMaterials = _needMaterials;
			param.evolutionInfo = result.dataList;
			WebAPI.CardData data = new WebAPI.CardData();
			data.cardId = result.dataList.evoCardId;
			data.category = (int)result.dataList.category;
			data.index = _baseCard.index;
			data.level = _baseCard.level;
			data.exp = _baseCard.exp;
			data.awakeCnt = _baseCard.awakeCnt;
			data.locked = _baseCard.locked;
			param.afterCard = data;

			// ローディングアイコン終了
			LocalSystem<NowLoading>.Instance.EndLoading_S();

			// 結果
			EntrySubScene<App.Scene.EvolutionCardResult>(param, null);
		}
		#endregion

		#region BackKeyEvent

		/// <summary>
		/// Opens the confirmation dialog and plays the select sound. The evolution itself starts
		/// only from that dialog's callback.
		/// </summary>
		public object OnEvolutionStartButtonClick( GameObject target, object[] param )
		{
			// ダイアログを出す
			this.OpenEvolutionConfirmDialog();
			SoundPlayer.SELECT();
			return null;
		}
		
		/// <summary>
		/// Reloads cards and player data, then looks up the stored index again. If the card is gone
		/// or has no further evolution, the selection is reset and the screen cleared.
		/// </summary>
		public void ReturnFromResult()
		{
			// 最新情報を獲得
			_cardDataList = CardParamUtil.GetCardListAll(0xFFFFFFFF);
			_userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;

			var data = GetCardData(_baseCardIndex);
			App.MasterData.CardEvolution.EvolutionInfo evolutionInfo = null;
			if (data != null)
			{
				var cardEvolution = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType (typeof(App.MasterData.CardEvolution)) as App.MasterData.CardEvolution;
				evolutionInfo = cardEvolution.GetEvolutionlInfoFromID(data.cardId);
			}
			if (evolutionInfo == null)
			{
				_baseCard = null;
				_baseCardIndex = 0;
				_currentEvolutionInfo = null;
				ClearAll();
				return;
			}
			// Redraws as UpdateSelectCard does, but inline. UpdateSelectCard's same-index early
			// return would otherwise skip this redraw, since the index is unchanged.
			_baseCard = data;
			_baseCardIndex = data.index;
			_currentEvolutionInfo = evolutionInfo;
			_materialDataList = SingletonGO<UserDataManager>.Instance.GetData<UDMaterialData>().GetEvolutionMaterialDataList();
			// 武器、支援カテゴリで仮表示
			SetCardCategory(data.category);
			SetBeforeCard(data);
			SetAfterCard(data, evolutionInfo);
			UpdateMaterials(evolutionInfo);
			
			SetNecessaryStone(evolutionInfo.money);
			SetPossessionStone(_userData.money);
			SetArrow(true);
			SetStartBttuon(IsAvailable());
			_baseCard = data;
			_currentEvolutionInfo = null;
		}
		#endregion
	}
}
