/*
 * Shows the result of combining material cards into a base card. StartScene loads the prefabs and
 * the base card's artwork in one serialized coroutine chain. UpdateScene and screen taps then move
 * a step machine through the card animation, the announce animation, an optional limit-break
 * dialog and an experience gauge drawn by one of three category-specific displays. At the end it
 * refreshes user data and fades back to the parent scene. SetData works out the level ranges and
 * the card's after-combine values before any step runs, because the gauge and the taps read them.
 * CombineMaterialInfoDisp is a separate wrapper for one material slot that reports clicks by
 * index.
 */
using Zenlavan;
using App.WebAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App.Scene
{
	/// <summary>
	/// Wraps one material card slot. It holds the slot's card controller, remembers the card shown,
	/// and reports taps using the index fixed at creation.
	/// </summary>
	public class CombineMaterialInfoDisp
	{
		private GameObject _uiObj;

		protected Text _multText;

		protected Text _countText;

		protected Image _cardImage;

		protected Image _rarityFrameImage;

		protected int _index;

		private UICardController _cardCtrl;

		private CardData _data;

		private Action<int> _IconClickCallBack;

		public static readonly int INVALID_PARAM = -1;

		public CombineMaterialInfoDisp(GameObject uiObj, int index, Action<int> iconClickCallBack)
		{
			Init(uiObj, index, iconClickCallBack);
		}

		public void Init(GameObject uiObj, int index, Action<int> iconClickCallBack)
		{
			// With a null uiObj nothing is bound and every field keeps its default.
			if (!(uiObj == null))
			{
				_uiObj = uiObj;
				_IconClickCallBack = iconClickCallBack;
				_index = index;
				// The child named UI_Parts_Card_Child is both the card view and the click target
				// registered below.
				GameObject gameObject = uiObj.transform.FindChild("UI_Parts_Card_Child").gameObject;
				_cardCtrl = gameObject.GetComponent<UICardController>();
				_cardCtrl.Init(gameObject.transform);
				// An empty CardData shows a blank card until SetData supplies a real one.
				_cardCtrl.ui.SetDetail(new CardData());
				SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, gameObject, OnSelectIconClick);
				SetNecessaryCount(CombineCard.INVALID_PARAM);
			}
		}

		public void SetData(CardData data)
		{
			if (data == null)
			{
				_data = null;
				_cardCtrl.ui.SetDetail(new CardData());
			}
			else if (_data == null || (_data != null && _data.index != data.index))
			{
				// Redraws only when the card index changes, so passing the same card again, even
				// with altered fields, does not refresh the view.
				_cardCtrl.ui.SetDetail(data);
				_data = data;
			}
		}

		public void SetNecessaryCount(int num)
		{
			// Each text is written only if it has been assigned, and Init assigns neither. For
			// example, num 3 gives "×" and "3", while a negative num gives an empty string and
			// "--".
			if (_multText != null)
			{
				_multText.text = ((num >= 0) ? "×" : string.Empty);
			}
			if (_countText != null)
			{
				_countText.text = ((num >= 0) ? num.ToString() : "--");
			}
		}

		/// <summary>
		/// The signature matches UIManager button events. The select sound plays even when no
		/// callback was given, and the method returns null.
		/// </summary>
		public object OnSelectIconClick(GameObject target, object[] param)
		{
			if (_IconClickCallBack != null)
			{
				_IconClickCallBack(_index);
			}
			SoundPlayer.SELECT();
			return null;
		}

		/// <summary>
		/// Switches both the Button and the UIButtonCtrl on the card object, so the slot stops
		/// reacting to taps. A missing component is skipped.
		/// </summary>
		public void SetButtonEnabled(bool isEnable)
		{
			if (_cardCtrl.ui != null && !(_cardCtrl.ui.gameObject == null))
			{
				Button component = _cardCtrl.ui.gameObject.GetComponent<Button>();
				if (component != null)
				{
					component.enabled = isEnable;
				}
				UIButtonCtrl component2 = _cardCtrl.ui.gameObject.GetComponent<UIButtonCtrl>();
				if (component2 != null)
				{
					component2.enabled = isEnable;
				}
			}
		}
	}
	[Serializable]
	public class CombineCardResult : SceneBase
	{
		/// <summary>
		/// Steps normally run START, CARD_ANIM, ANNOUNCE, LIMIT_BREAK_INFO, SETUP_EXP_GAUGE,
		/// UPDATE_EXP_GAUGE, END, then NONE once leaving. This differs from the declaration order,
		/// so steps are only compared for equality.
		/// </summary>
		public enum eSCENE_STEP
		{
			NONE,
			START,
			CARD_ANIM,
			ANNOUNCE,
			SETUP_EXP_GAUGE,
			LIMIT_BREAK_INFO,
			UPDATE_EXP_GAUGE,
			END
		}

		/// <summary>
		/// Arrives through EntryParam. StartScene casts it and SetData reads its three fields.
		/// </summary>
		public class SceneEntryParam
		{
			public CardData baseCard;

			public List<CardData> selectedMaterials;

			public API_CombineCardData.CombineInfo combineInfo;
		}

		public class LoadCheck
		{
			public bool isLoadDone = true;
		}

		public static readonly int INVALID_PARAM = -1;

		private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";

		/// <summary>
		/// Filled in LoadCardBill with the file name built there: id "123" gives
		/// "textures/card_bill/Card_123_b.assetbundle".
		/// </summary>
		private static readonly string CARD_TEXTURE_NAME = "textures/card_bill/{0}.assetbundle";

		/// <summary>
		/// Starts at NONE, so UpdateScene does nothing until the result canvas callback in
		/// StartScene sets START.
		/// </summary>
		private eSCENE_STEP _step;

		private GameObject _top;

		private GameObject _UILayoutResult;

		private GameObject _dialogGO;

		private Image _cardImage;

		private Image _frameImage;

		private Animator _statusWinAnimator;

		private Animator _cardWinAnimator;

		private Animator _announceAnimator;

		private Animator _topAnimator;

		private Text _cardNameText;

		/// <summary>
		/// Animator state names that UpdateCard and UpdateAnnounce wait on. Each is set together
		/// with the trigger that leads to it.
		/// </summary>
		private string _successAnimName = "None";

		private string _materialCardAnimName = "None";

		/// <summary>
		/// Overwritten by SetData from combineInfo.success before any step uses it.
		/// </summary>
		private int _success = 2;

		private SkillCardResultDisp _skillCardResultDisp;

		private SupportCardResultDisp _supportCardResultDisp;

		private DecorationCardResultDisp _decorationCardResultDisp;

		private int _materialCount;

		/// <summary>
		/// Chosen by category in SetCardStatus. If the category matches none of the three, it stays
		/// null and both gauge steps go straight to END.
		/// </summary>
		private CardResultDisp _currentStatusDisp;

		/// <summary>
		/// Holds one controller per material slot found, in slot order. SetData fills them by
		/// position.
		/// </summary>
		private List<UICardController> _uiCardControllers = new List<UICardController>(0);

		private GameObject _cardListItem;

		private UIPartsBillChild _UIPartsBillChild;

		private SceneEntryParam _entryParam;

		private string _baseCardIconId;

		/// <summary>
		/// The card's values after the combine, worked out in SetData. A tap during
		/// UPDATE_EXP_GAUGE shows them at once.
		/// </summary>
		private CardData _afterCard;

		public Animator AnnounceAnimator
		{
			get
			{
				return _announceAnimator;
			}
		}

		protected override void StartScene()
		{
			// EntryParam must be a SceneEntryParam with a baseCard, because the icon id is read
			// right away.
			_entryParam = (EntryParam as SceneEntryParam);
			_baseCardIconId = CardParamUtil.GetCardIconId(_entryParam.baseCard);
			// Runs in order: fade out, load the popup dialog prefab, load the card part prefab,
			// load the base card's bill into the shared cache, load the result canvas, then fade
			// in. The card part must load before the canvas callback, because SetUI clones it for
			// every material slot.
			CoroutineManager.BeginSerializer().Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), (Func<object, object>)null).Add(CoroutineManager.Coroutine(new Func<object>(delegate
			{
				UIManager instance = SingletonGO<UIManager>.GetInstance();
				return ResourceLoader.LoadPrefabFromResources("UI/Common/", "UI_Canvas_Window_PopUP", instance.GetRootContent("UIRootMain").parent);
			}), delegate(object loadobj)
			{
				_dialogGO = (loadobj as GameObject);
				return null;
			}))
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"), delegate(object obj2)
				{
					AssetBundleAssetObject assetBundleAssetObject4 = obj2 as AssetBundleAssetObject;
					if (assetBundleAssetObject4 != null)
					{
						_cardListItem = ((object)assetBundleAssetObject4.Asset as GameObject);
					}
					return (object)null;
				})
				.Add(LoadCardBill(_baseCardIconId, "before", SingletonGO<UIPartsBillChild.CardABManager>.GetInstance().dict), (Func<object, object>)null)
				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Canvas_CardResult", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), delegate(object obj2)
				{
					_top = (obj2 as GameObject);
					_top.SetActive(true);
					_UILayoutResult = _top.transform.FindChild("UI_Layout_Result").gameObject;
					// SetUI must run before SetData, since SetData writes into the controllers and
					// displays that SetUI creates.
					SetUI();
					if (_entryParam != null)
					{
						SetData(_entryParam.baseCard, ref _entryParam.selectedMaterials, _entryParam.combineInfo);
					}
					// Only from here does UpdateScene start driving the scene.
					_step = eSCENE_STEP.START;
					return (object)null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), (Func<object, object>)null)
				.AsStart();
		}

		private void SetUI()
		{
			_topAnimator = _UILayoutResult.GetComponent<Animator>();
			GameObject gameObject = _UILayoutResult.transform.FindChild("Status_Window").gameObject;
			_statusWinAnimator = gameObject.GetComponent<Animator>();
			_statusWinAnimator.SetTrigger("Blend");
			GameObject gameObject2 = _UILayoutResult.transform.FindChild("Card_Window").gameObject;
			_cardWinAnimator = gameObject2.GetComponent<Animator>();
			// Looks up slots Card_01 to Card_MAX_MATERIAL; for example, i = 3 gives "Card_03".
			for (int i = 1; i <= CombineCard.MAX_MATERIAL; i++)
			{
				GameObject gameObject3 = gameObject2.transform.FindChild(string.Format("Card_{0:D2}", i)).gameObject;
				if (gameObject3 != null)
				{
					UICardController item = CreatePartsCardChild(string.Format("Test_Card_{0:D2}", i), gameObject3);
					_uiCardControllers.Add(item);
				}
			}
			Transform transform = gameObject2.transform.FindChild("UI_Parts_Bill_Child");
			_UIPartsBillChild = new UIPartsBillChild(transform);
			_cardNameText = _UILayoutResult.transform.FindChild("Text_Name").GetComponent<Text>();
			GameObject gameObject4 = _UILayoutResult.transform.FindChild("Announce").gameObject;
			_announceAnimator = gameObject4.GetComponent<Animator>();
			GameObject gameObject5 = _UILayoutResult.transform.FindChild("Status_Window/Skill").gameObject;
			// All three displays share the Announce object. Which one gets used depends on the
			// base card's category.
			_skillCardResultDisp = new SkillCardResultDisp(gameObject5, CardResultDisp.eRESULT_MODE.COMBINE, gameObject4);
			GameObject gameObject6 = _UILayoutResult.transform.FindChild("Status_Window/Assist").gameObject;
			_supportCardResultDisp = new SupportCardResultDisp(gameObject6, CardResultDisp.eRESULT_MODE.COMBINE, gameObject4);
			GameObject gameObject7 = _UILayoutResult.transform.FindChild("Status_Window/Decoration").gameObject;
			_decorationCardResultDisp = new DecorationCardResultDisp(gameObject7, CardResultDisp.eRESULT_MODE.COMBINE, gameObject4);
			Text component = _UILayoutResult.transform.FindChild("Text_Touch").GetComponent<Text>();
			component.text = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("1850.Result_Screen_Guidance");
		}

		/// <summary>
		/// Coroutine that loads a card's bill texture through a cache keyed by card id and shared
		/// across callers. It ends by yielding an EndEnumerator that carries the texture.
		/// StartScene passes no callback, so there the call only fills the cache.
		/// </summary>
		private static IEnumerator LoadCardBill(string id, string order, Dictionary<string, AssetBundleHandleBase> dict)
		{
			string fileName = "Card_" + id + "_b";
			if (!dict.ContainsKey(id))
			{
				// Stores null as a loading mark before the first yield. Another caller for the
				// same id then finds the key and does not start a second bundle load.
				dict[id] = null;
				EnhancedEnumerator ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, string.Format(CARD_TEXTURE_NAME, fileName));
				while (ABcoroutine.MoveNext())
				{
					yield return ABcoroutine.Current;
				}
				dict[id] = (ABcoroutine.Current as AssetBundleHandleBase);
				if (dict[id] == null)
				{
					// A failed load takes its loading mark out, so the id is loaded again later.
					dict.Remove(id);
					yield break;
				}
			}
			// A null entry here means another load of this id is still running, so this call ends
			// without a texture.
			while (dict[id] == null)
			{
				yield break;
			}
			// The texture inside the bundle has the same name as the bundle file, for example
			// "Card_123_b".
			EnhancedEnumerator coroutine = dict[id].LoadAssetAsync<Texture2D>(fileName);
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
			if (asset == null)
			{
				yield break;
			}
			Texture2D tex = (object)asset.Asset as Texture2D;
			yield return new EndEnumerator(tex);
		}

		/// <summary>
		/// Adds a pointer-down listener covering the whole layout. UpdateStart calls it once, so
		/// taps only count after the card animation has begun; a second call would add another
		/// trigger.
		/// </summary>
		private void SetTouchScreen()
		{
			if (!(_UILayoutResult == null))
			{
				EventTrigger eventTrigger = _UILayoutResult.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener(delegate
				{
					OnTouchScreen();
				});
				eventTrigger.triggers.Add(entry);
			}
		}

		/// <summary>
		/// A tap skips ahead. CARD_ANIM jumps straight to the announce, ANNOUNCE and
		/// LIMIT_BREAK_INFO ignore taps, UPDATE_EXP_GAUGE snaps to the final values, and END leaves
		/// the scene.
		/// </summary>
		private void OnTouchScreen()
		{
			switch (_step)
			{
			case eSCENE_STEP.CARD_ANIM:
			{
				AnimatorStateInfo currentAnimatorStateInfo = _cardWinAnimator.GetCurrentAnimatorStateInfo(0);
				int shortNameHash = currentAnimatorStateInfo.shortNameHash;
				// Replays the current state at normalized time 1, which jumps to its last frame.
				_cardWinAnimator.Play(shortNameHash, 0, 1f);
				SetAnnounceAnimation(_success);
				_step = eSCENE_STEP.ANNOUNCE;
				break;
			}
			case eSCENE_STEP.ANNOUNCE:
			case eSCENE_STEP.LIMIT_BREAK_INFO:
				break;
			case eSCENE_STEP.UPDATE_EXP_GAUGE:
			{
				// Without a display or after-combine card the tap does nothing, and the gauge
				// keeps running to its end.
				if (_currentStatusDisp != null && _afterCard != null)
				{
					_currentStatusDisp.SetFinalResultStatus(_afterCard.category, _afterCard.cardId, _afterCard.level, _afterCard.awakeCnt, _afterCard.exp);
					_step = eSCENE_STEP.END;
				}
				break;
			}
			case eSCENE_STEP.END:
				EndScene();
				break;
			}
		}

		/// <summary>
		/// Sets NONE first, so further taps and updates do nothing while the fade runs. The same
		/// flag value goes to SetNeedUpdateF and GetDataSerializer. The parent's ReturnFromResult
		/// runs while the screen is black, and this component is then destroyed.
		/// </summary>
		private void EndScene()
		{
			_step = eSCENE_STEP.NONE;
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(5u);
			CoroutineManager.BeginSerializer().Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), (Func<object, object>)null).Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(5u))
				.Add(delegate
				{
					if (_parentScene != null && _parentScene is CombineCard)
					{
						CombineCard parentScene = _parentScene as CombineCard;
						parentScene.ReturnFromResult();
					}
					UnityEngine.Object.Destroy(this);
					return (object)null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), (Func<object, object>)null)
				.AsStart();
		}

		/// <summary>
		/// Returns true in every case. Only at END does it also start EndScene, and not while a
		/// dialog is displayed.
		/// </summary>
		public override bool RequestCurrentDestroy()
		{
			if (SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null)
			{
				return true;
			}
			switch (_step)
			{
			case eSCENE_STEP.END:
				EndScene();
				break;
			default:
				return true;
			}
			return true;
		}

		protected override void DestroyScene()
		{
			UnityEngine.Object.Destroy(_top);
			_top = null;
		}

		/// <summary>
		/// Called every frame. LIMIT_BREAK_INFO waits here for the dialog callback, while END and
		/// NONE do nothing each frame, because END waits for a tap.
		/// </summary>
		protected override void UpdateScene()
		{
			switch (_step)
			{
			case eSCENE_STEP.START:
				UpdateStart();
				break;
			case eSCENE_STEP.CARD_ANIM:
				UpdateCard();
				break;
			case eSCENE_STEP.ANNOUNCE:
				UpdateAnnounce();
				break;
			case eSCENE_STEP.LIMIT_BREAK_INFO:
				break;
			case eSCENE_STEP.SETUP_EXP_GAUGE:
				SetupExpGauge();
				break;
			case eSCENE_STEP.UPDATE_EXP_GAUGE:
				UpdateExpGauge();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Runs for a single frame, since it moves the step to CARD_ANIM itself.
		/// </summary>
		private void UpdateStart()
		{
			SetCardAnimation(_materialCount);
			_step = eSCENE_STEP.CARD_ANIM;
			SetTouchScreen();
		}

		private void UpdateCard()
		{
			if (null != _cardWinAnimator)
			{
				AnimatorStateInfo currentAnimatorStateInfo = _cardWinAnimator.GetCurrentAnimatorStateInfo(0);
				// Done when the animator sits in the state named by _materialCardAnimName, for
				// example "Base Layer.Card03" for three materials, and has played through to
				// normalizedTime 1.
				if (currentAnimatorStateInfo.fullPathHash == Animator.StringToHash("Base Layer." + _materialCardAnimName) && currentAnimatorStateInfo.normalizedTime >= 1f)
				{
					SetAnnounceAnimation(_success);
					_step = eSCENE_STEP.ANNOUNCE;
				}
			}
		}

		private void UpdateAnnounce()
		{
			if (null != _announceAnimator)
			{
				AnimatorStateInfo currentAnimatorStateInfo = _announceAnimator.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo.fullPathHash == Animator.StringToHash("Base Layer." + _successAnimName) && currentAnimatorStateInfo.normalizedTime >= 1f)
				{
					_step = eSCENE_STEP.LIMIT_BREAK_INFO;
					// A positive awakeCnt means this combine broke a limit. The dialog shows the
					// old and new awake counts and their max levels; base 1 plus 2 gives 1, 3, and
					// the max levels for 1 and 3. The OK button or a cancel moves on to
					// SETUP_EXP_GAUGE.
					if (_entryParam.combineInfo.awakeCnt > 0)
					{
						_step = eSCENE_STEP.LIMIT_BREAK_INFO;
						LocalDialogCtrl instance = LocalDialogCtrl.GetInstance(_dialogGO, null);
						instance.needShowCloseButton = false;
						LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
						string text = textMapper.GetText("1850.CombineLimitBreak_DialogTitle");
						int awakeCnt = _entryParam.baseCard.awakeCnt;
						// This sum is not capped here, while SetData caps the same sum at 4.
						int num = awakeCnt + _entryParam.combineInfo.awakeCnt;
						int maxLevelByAWakeCount = CardParamUtil.GetMaxLevelByAWakeCount(awakeCnt);
						int maxLevelByAWakeCount2 = CardParamUtil.GetMaxLevelByAWakeCount(num);
						string text2 = string.Format(textMapper.GetText("1850.CombineLimitBreak_DialogText"), awakeCnt, num, maxLevelByAWakeCount, maxLevelByAWakeCount2);
						SingletonGO<UIManager>.GetInstance().SetDialogListTop(instance);
						instance.OpenOneButton(text, text2, textMapper.GetText("1850.CombineLimitBreak_DialogOK"));
						instance.SetCallback(delegate(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
						{
							if (dialogType == DialogBase.CallbackType.Action || dialogType == DialogBase.CallbackType.Canceled)
							{
								_step = eSCENE_STEP.SETUP_EXP_GAUGE;
							}
							return null;
						});
					}
					else
					{
						_step = eSCENE_STEP.SETUP_EXP_GAUGE;
					}
				}
			}
		}

		/// <summary>
		/// Runs for one frame. It loads the result status into the display and marks it DATA_SET
		/// before UpdateExpGauge starts calling Update each frame.
		/// </summary>
		private void SetupExpGauge()
		{
			if (_currentStatusDisp == null)
			{
				_step = eSCENE_STEP.END;
				return;
			}
			_currentStatusDisp.SetResultStatus();
			_currentStatusDisp.Step = CardResultDisp.eDISP_STEP.DATA_SET;
			_step = eSCENE_STEP.UPDATE_EXP_GAUGE;
		}

		/// <summary>
		/// The display's Update returns true once its gauge has finished, which moves the scene to
		/// END.
		/// </summary>
		private void UpdateExpGauge()
		{
			if (_currentStatusDisp == null)
			{
				_step = eSCENE_STEP.END;
			}
			else if (_currentStatusDisp.Update())
			{
				_step = eSCENE_STEP.END;
			}
		}

		/// <summary>
		/// Maps the category to a Status_Window trigger. Other categories leave the trigger name as
		/// an empty string.
		/// </summary>
		private void SetCardStatusCategory(int category)
		{
			if (!(_statusWinAnimator == null))
			{
				string text = string.Empty;
				switch ((CardCategory)category)
				{
				case CardCategory.SPATK:
				case CardCategory.EXATK:
					text = "Skill";
					break;
				case CardCategory.SUPPORT:
					text = "Assist";
					break;
				case CardCategory.ORNAMENT:
					text = "Decoration";
					break;
				}
				_statusWinAnimator.SetTrigger(text);
			}
		}

		/// <summary>
		/// Picks the display for the card's category, gives it the status and fires the matching
		/// window trigger. Other categories leave _currentStatusDisp as it was and fire an empty
		/// trigger name.
		/// </summary>
		private void SetCardStatus(CardData data, CardResultDisp.ResultStatus status)
		{
			string text = string.Empty;
			switch ((CardCategory)data.category)
			{
			case CardCategory.SPATK:
			case CardCategory.EXATK:
				text = "Skill";
				_skillCardResultDisp.SetData(data, status);
				_currentStatusDisp = _skillCardResultDisp;
				break;
			case CardCategory.SUPPORT:
				text = "Assist";
				_supportCardResultDisp.SetData(data, status);
				_currentStatusDisp = _supportCardResultDisp;
				break;
			case CardCategory.ORNAMENT:
				text = "Decoration";
				_decorationCardResultDisp.SetData(data, status);
				_currentStatusDisp = _decorationCardResultDisp;
				break;
			}
			if (null != _statusWinAnimator)
			{
				_statusWinAnimator.SetTrigger(text);
			}
		}

		private void SetCardAnimation(int count)
		{
			if (!(_cardWinAnimator == null))
			{
				// The trigger uses one digit with an underscore, while the state name uses two
				// digits without one: 3 gives trigger "Card_3" and state "Card03". A count of 0 or
				// less uses "None" for both.
				string triggerName = (count <= 0) ? "None" : string.Format("Card_{0:D1}", count);
				_materialCardAnimName = ((count <= 0) ? "None" : string.Format("Card{0:D2}", count));
				_cardWinAnimator.SetTrigger(triggerName);
				SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Kyouka_Anime");
			}
		}

		/// <summary>
		/// Sets _successAnimName together with the trigger, because UpdateAnnounce waits for that
		/// state.
		/// </summary>
		public void SetAnnounceAnimation(int result)
		{
			if (!(_announceAnimator == null))
			{
				string triggerName = "Blend_Success";
				_successAnimName = "Success";
				_announceAnimator.SetTrigger(triggerName);
				SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Gousei_Result");
			}
		}

		public void SetLevelupAnimation(bool isLevelup)
		{
			if (!(_announceAnimator == null))
			{
				string triggerName = isLevelup ? "LevelUp" : "None";
				_announceAnimator.SetTrigger(triggerName);
			}
		}

		public void SetCardName(string name)
		{
			if (_cardNameText != null)
			{
				// name must be non-null; an empty name shows a row of dashes.
				_cardNameText.text = ((name.Length <= 0) ? "--------" : name);
			}
		}

		private void SetData(CardData baseCard, ref List<CardData> materials, API_CombineCardData.CombineInfo combineInfo)
		{
			if (baseCard != null)
			{
				// materials must be non-null here, because its Count is read directly.
				_materialCount = materials.Count;
				_success = combineInfo.success;
				SetCardName(CardParamUtil.GetCardName(baseCard));
				CardResultDisp.ResultStatus resultStatus = new CardResultDisp.ResultStatus();
				resultStatus.success = combineInfo.success;
				resultStatus.addExp = combineInfo.addExp;
				resultStatus.nextExp = combineInfo.nextExp;
				resultStatus.addLevel = combineInfo.addLevel;
				resultStatus.awakeCnt = combineInfo.awakeCnt;
				// The max level comes from the combined awake count, capped at 4. For example,
				// awake 3 plus 2 uses 4.
				resultStatus.maxLevel = CardParamUtil.GetMaxLevelByAWakeCount(Math.Min(4, baseCard.awakeCnt + combineInfo.awakeCnt));
				App.MasterData.CardLevelUp cardLevelUp = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardLevelUp)) as App.MasterData.CardLevelUp;
				int num = baseCard.level;
				int cardRarity = CardParamUtil.GetCardRarity(baseCard);
				Queue<CardResultDisp.LevelUpInfo> queue = new Queue<CardResultDisp.LevelUpInfo>();
				// Queues one entry for each level the gauge passes, starting at the base level,
				// each holding that level's exp threshold and the next one. For example, level 5
				// with addLevel 2 and maxLevel 30 queues levels 5, 6 and 7. With maxLevel 6 only
				// level 5 is queued, because num reaches 6 and the loop breaks.
				for (int i = 0; i < combineInfo.addLevel + 1; i++)
				{
					App.MasterData.CardLevelUp.LevelUpInfo levelUpInfoFromLevel = cardLevelUp.GetLevelUpInfoFromLevel(num, cardRarity);
					App.MasterData.CardLevelUp.LevelUpInfo levelUpInfoFromLevel2 = cardLevelUp.GetLevelUpInfoFromLevel(num + 1, cardRarity);
					CardResultDisp.LevelUpInfo item = new CardResultDisp.LevelUpInfo
					{
						level = num,
						minExp = levelUpInfoFromLevel.exp,
						maxExp = levelUpInfoFromLevel2.exp
					};
					queue.Enqueue(item);
					num++;
					if (resultStatus.maxLevel <= num)
					{
						break;
					}
				}
				resultStatus.levelupInfoQueue = queue;
				resultStatus.baseCardParam = CardParamUtil.GetCardDetailParam(baseCard);
				SetCardStatus(baseCard, resultStatus);
				_afterCard = new CardData();
				_afterCard.index = baseCard.index;
				_afterCard.cardId = baseCard.cardId;
				_afterCard.category = baseCard.category;
				_afterCard.awakeCnt = Math.Min(4, baseCard.awakeCnt + combineInfo.awakeCnt);
				// Level is capped at the card master's max level. Exp is capped at the threshold
				// of resultStatus.maxLevel.
				_afterCard.level = Math.Min(baseCard.mstCardInfo.baseData.maxLevel, baseCard.level + combineInfo.addLevel);
				App.MasterData.CardLevelUp.LevelUpInfo levelUpInfoFromLevel3 = cardLevelUp.GetLevelUpInfoFromLevel(resultStatus.maxLevel, cardRarity);
				_afterCard.exp = Math.Min(levelUpInfoFromLevel3.exp, baseCard.exp + combineInfo.addExp);
				for (int j = 0; j < _uiCardControllers.Count; j++)
				{
					// Slots beyond the number of materials get a blank CardData.
					CardData detail = (materials != null && materials.Count > j) ? materials[j] : new CardData();
					_uiCardControllers[j].ui.SetDetail(detail);
				}
				if (_UIPartsBillChild != null)
				{
					_UIPartsBillChild.SetDetail(baseCard);
				}
			}
		}

		/// <summary>
		/// Clones the loaded card part under parent, names it and adds a controller. It returns
		/// null if the prefab has not loaded.
		/// </summary>
		private UICardController CreatePartsCardChild(string name, GameObject parent)
		{
			if (null != _cardListItem)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(_cardListItem);
				gameObject.name = name;
				gameObject.SetActive(true);
				gameObject.transform.SetParent(parent.transform, false);
				UICardController uICardController = gameObject.AddComponent<UICardController>();
				uICardController.Init(gameObject.transform);
				return uICardController;
			}
			return null;
		}
	}
}
