/*
 * Shows a detail popup for one card. StartScene exits at once if the CharcterDetails flag or this
 * scene's own flag is set; otherwise it loads the card prefab, and the load callback builds the UI
 * through SetUI and SetupDisp before playing the Open animation. SetupDisp picks one of three
 * status panels by the card's category; each panel shares the level, exp, limit-break and stat
 * setters of DetailCardStatusDisp and fills its own extra fields. The lock toggle only changes a
 * local flag, which is sent to the list callback and the lock API once, when OnCloseButtonClick
 * runs from the close or back button. Closing restores the caller's canvases and footer, waits on
 * the close animation and calls Exit; DestroyScene puts back the saved back-button handler and
 * menu title, then runs the close and end callbacks.
 */
namespace App.Scene
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	using Zenlavan;
	using App.MasterData;
	using App.WebAPI;

	/// <summary>
	/// Holds the state of one open card detail popup; the static IsSceneAcitve flag is shared by
	/// all instances, so a second StartScene while one is open exits straight away.
	/// </summary>
	[Serializable]
	public class CardDetails : SceneBase
	{
		public static readonly int INVALID_PARAM = -1;

		private static readonly string CARD_BUNDLE_NAME = "ui/menu/card.assetbundle";
		/// <summary>
		/// SetMode shows the lock button only for OWNED, and StartScene marks the card only for
		/// OWNED or for LIBRARY with a CanGive state. DEFAULT and SUPPORT are aliases of OWNED and
		/// OTHER, so they cannot be told apart at run time.
		/// </summary>
		public enum eDetailMode
		{
			OWNED = 0,       // 所有カード詳細
			LIBRARY = 1,     // 図鑑カード詳細
			OTHER = 2,       // その他カード詳細
			DEFAULT = OWNED,
			SUPPORT = OTHER, // サポートカード詳細
		}

		/// <summary>
		/// Input handed in through EntryParam; StartScene casts it, SetUI reads cardData.locked,
		/// and SetupDisp fills the panels from cardData.
		/// </summary>
		public class SceneEntryParam
		{
			public eDetailMode mode;
			public App.WebAPI.CardData cardData;                          // カード
			/// <summary>
			/// Passed unchanged to the lock API as its result callback; null when the caller does
			/// not need the result.
			/// </summary>
			public Action<string, int, API_SetLockCardData.ResultData> LockApiCompleteCallBack = null;      // ロックオンオフAPI送信完了時に通知するコールパック
			/// <summary>
			/// Called with the card index and the new lock flag just before the API call, and only
			/// when the flag changed in OWNED mode.
			/// </summary>
			public Action<int, bool> UpdateLockCallBack;                  // ロックオンオフ設定するコールパック
			public Action CloseCallBack;                                  // 閉じたとき

			/// <summary>
			/// Caller canvases that are disabled while the popup is open and enabled again at the
			/// start of WaitAnim.
			/// </summary>
			public Canvas[] canvasArray;

			// mode == CardDetails.eDetailMode.LIBRARY の時のみ使用する
			public LibraryCardData.eState libState;

			/// <summary>
			/// Lower bound for the popup canvas sorting order; a higher prefab value is kept.
			/// Example: prefab 10 and param 25 give 25, prefab 30 and param 25 keep 30.
			/// </summary>
			public int canvasSortingOrder;
		};
		private eDetailMode _mode;

		private AssetBundleHandleBase _dialogBundle;

		private GameObject _top;
		private Canvas _topCanvas;

		private GameObject _UILayoutCardDetails;

		private Animator _animator;

		// 左上固定表示部分
		private Animator _statusWinAnimator;
		private GameObject _lockBtnObj;
		private Toggle _lockToggle;
		private Text _cardTitleText;
		private List<DetailCardStatusDisp> _statusDisps;
		private UIPartsBillChild _UIPartsBillChild;
		/// <summary>
		/// _lockFlagOrigin is the lock state when the popup opened and _lockFlag the toggle's
		/// current state; UpdateLockState compares the two.
		/// </summary>
		private bool _lockFlagOrigin;
		private bool _lockFlag;

		/// <summary>
		/// Home's back-button handler, saved in StartScene and put back in DestroyScene.
		/// </summary>
		private UIManager.EventCallback m_OldBackBtnCB = null;

		/// <summary>
		/// Set by the first close so further close or back presses during the animation return at
		/// once.
		/// </summary>
		private bool IsCloseScene = false;

		private SceneEntryParam _entryParam;

		// ホームシーンオブジェクト
		private Home _home;

		/// <summary>
		/// True when StartScene hid the menu title, so DestroyScene shows it again.
		/// </summary>
		private bool IsMenuTitle = false;

		/// <summary>
		/// Runs last in DestroyScene, after the popup object has been destroyed.
		/// </summary>
		private Action actEndCallBack = null;
		/// <summary>
		/// Set when a popup starts and cleared in DestroyScene; StartScene checks it to refuse a
		/// second popup.
		/// </summary>
		public static bool IsSceneAcitve = false;
		public void SetEndCallBack(Action aAct)
		{
			this.actEndCallBack = aAct;
		}

		/// <summary>
		/// シーン開始
		/// </summary>
		protected override void StartScene()
		{

			// キャラ詳細が開きかけならばキャンセル
			if( CharcterDetails.IsSceneAcitve == true )
			{
				// キャラ詳細側でも閉じるように
				this.Exit();	
				return;
			}
			// 非アクティブ切り替え
			if( IsSceneAcitve == false )
			{
				IsSceneAcitve = true;
			}
            else
            {
				// 二重呼ばれで閉じるへ
				this.Exit();	
				return;
            }

			// Home's footer, menu title and back button are changed while the popup is open and
			// restored on close.
			_home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();

			// Blocks touch while the prefab loads; the load callback turns it back on after the
			// Open trigger.
			LocalSystem<FadeCtrl>.Instance.SetDontTouch(true);

			// Turned back on in DestroyScene; meanwhile Home's back button is routed to
			// OnCloseButtonClick.
			SingletonGO<UIManager>.GetInstance().DialogAndroidBackKeyEnabled = false;

			// Must be saved before SetBackBtnHandler replaces it, or DestroyScene could not
			// restore it.
			m_OldBackBtnCB = _home.GetBackButtonCB();
			_home.SetBackBtnHandler(this.OnCloseButtonClick);
			IsCloseScene = false;
			this.gameObject.name = "CardDetails";
			// パラメータ取得
			_entryParam = this.EntryParam as CardDetails.SceneEntryParam;

			if (_entryParam != null && _entryParam.cardData != null)
			{
				var cardData = _entryParam.cardData;
				// && binds tighter than ||, so this reads OWNED, or LIBRARY with CanGive; OTHER
				// cards are never marked.
				if (_entryParam.mode == eDetailMode.OWNED || _entryParam.mode == eDetailMode.LIBRARY && _entryParam.libState == LibraryCardData.eState.CanGive)
				{
					// マーク
					SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().AddMarkedCard(cardData);
				}
			}

			// Needed before the load callback, because SetUI passes _mode to each status panel.
			_mode = _entryParam.mode;
			// UGUIの生成指定.
			CoroutineManager.BeginSerializer()
			.Add(ResourceLoader.LoadPrefab(CARD_BUNDLE_NAME, "UI_Canvas_CardDetails", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent), obj =>
			{
				// Runs once the prefab has loaded; every UI field is filled from here, and touch
				// stays blocked until the end of this callback.
				_top = obj as GameObject;
				_topCanvas = _top.GetComponent<Canvas>();
				// The child paths here and in SetUI must match the prefab hierarchy.
				_UILayoutCardDetails = _top.transform.FindChild("UI_Layout_CardDetails").gameObject;
				_animator = _UILayoutCardDetails.GetComponent<Animator>();

				// UI初期化
				SetUI();

				// Unity's implicit bool check, false when Home was not found or has been
				// destroyed.
				if (_home)
				{
					_home.SetFooterDisp(false);

					if (_home.IsActiveMenuTitle())
					{
						// メニュータイトルが出ていたら消しておく
						_home.DispOffMenuTitle();

						IsMenuTitle = true;
					}
				}

				// キャンバスの表示をOFFにしておく.
				if (_entryParam != null && _entryParam.canvasArray != null)
				{
					foreach (var c in this._entryParam.canvasArray)
					{
						c.enabled = false;
					}
				}

				// 小さかったら大きいものに
				if (_entryParam != null && _topCanvas.sortingOrder < _entryParam.canvasSortingOrder)
				{
					_topCanvas.sortingOrder = _entryParam.canvasSortingOrder;
				}

				// 開くアニメーション.
				if (_animator)
				{
					_animator.SetTrigger("Open");
				}

				// タッチできるように
				LocalSystem<FadeCtrl>.Instance.SetDontTouch(false);
				return null;
			})
			.AsStart();

		}

		/// <summary>
		/// Binds the buttons, lock toggle and status panels, then fills them from the entry card;
		/// it needs _entryParam, _mode and _UILayoutCardDetails set first.
		/// </summary>
		private void SetUI()
		{
			var closeObj = _UILayoutCardDetails.transform.FindChild("Content/UI_Parts_Btn_NO_Child").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, closeObj, OnCloseButtonClick);

			// 左枠
			var leftWinObj = _UILayoutCardDetails.transform.FindChild("Content/Left_Window").gameObject;
			// 左枠情報
			var billChildObj = leftWinObj.transform.FindChild("UI_Parts_Bill_Child");
			// Left panel shows the card picture; its own button is disabled here, and the separate
			// Btn_Scaling opens GalleryCard.
			_UIPartsBillChild = new UIPartsBillChild(billChildObj);
			_UIPartsBillChild.SetButtonEnabled(false);
			
			var scalingObj = leftWinObj.transform.FindChild("Btn_Scaling").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, scalingObj, OnScalingButtonClick);

			// 右枠
			var rightWinObj = _UILayoutCardDetails.transform.FindChild("Content/Right_Window").gameObject;
			// タイトル
			var cardTitleObj = rightWinObj.transform.FindChild("Title_Window/Text_Title").gameObject;
			_cardTitleText = cardTitleObj.GetComponent<Text>();
			// ロックボタン
			_lockBtnObj = rightWinObj.transform.FindChild("Btn_Lock").gameObject;

			// locked == 1 starts locked; any other value starts unlocked.
			_lockFlag = _lockFlagOrigin = _entryParam.cardData.locked == 1;

			_lockToggle = this._lockBtnObj.GetComponentInChildren<Toggle>();
			if (this._lockToggle != null)
			{
				// isOn is set before the listener is added, so the starting state does not run
				// OnChangeLockState or play a sound.
				_lockToggle.isOn = _lockFlagOrigin;
				this._lockToggle.onValueChanged.AddListener(OnChangeLockState);
			}

			// ステータス表示共通
			var statusWinObj = rightWinObj.transform.FindChild("UI_Parts_Status_Window_Child").gameObject;
			_statusWinAnimator = statusWinObj.GetComponent<Animator>();
			_statusDisps = new List<DetailCardStatusDisp>();
			// スキルカードステータス表示
			var skillWinObj = rightWinObj.transform.FindChild("UI_Parts_Status_Window_Child/Skill").gameObject;
			// Panels are added in eStatusDispType order (SKILL, SUPPOT, DECO) because SetupDisp
			// indexes this list with that enum.
			_statusDisps.Add(new SkillDetailCardStatusDisp(skillWinObj, _mode));
			// サポートカードステータス表示
			var supportWinObj = rightWinObj.transform.FindChild("UI_Parts_Status_Window_Child/Assist").gameObject;
			_statusDisps.Add(new SupportDetailCardStatusDisp(supportWinObj, _mode));
			// デコレーションカードステータス表示
			var decoWinObj = rightWinObj.transform.FindChild("UI_Parts_Status_Window_Child/Decoration").gameObject;
			_statusDisps.Add(new DecorationDetailCardStatusDisp(decoWinObj, _mode));

			// 表示設定
			this.SetMode(this._entryParam.mode);
			// SetMode first sets lock button visibility; SetupDisp then fills the title, picture
			// and the matching panel.
			this.SetupDisp(this._entryParam.cardData);
		}

		/// <summary>
		/// カードタイトル
		/// </summary>
		public void SetCardTitle(string title)
		{
			if (_cardTitleText != null)
			{
				_cardTitleText.text = title;
			}
		}

		/// <summary>
		/// カード種類による表示変更
		/// </summary>
		public void SetCardStatusCategory(int category)
		{
			// Plays the panel trigger for a category without filling any data; a category outside
			// the listed ones passes an empty trigger name to the animator.
			if (_statusWinAnimator == null)
			{
				return;
			}
			string trigger = string.Empty;
			switch (category)
			{ 
				case (int)CardCategory.SPATK:
				case (int)CardCategory.EXATK:
					trigger = "Skill";
					break;
				case (int)CardCategory.SUPPORT:
					trigger = "Assist";
					break;
				case (int)CardCategory.ORNAMENT:
					trigger = "Decoration";
					break;
				default:
					break;
			}
			_statusWinAnimator.SetTrigger(trigger);
		}

		public void SetMode(eDetailMode mode)
		{
			// ロックの表示切り替え
			if (_lockBtnObj != null)
			{
				// Lock button only in OWNED; UpdateLockState also skips every other mode.
				_lockBtnObj.SetActive(mode == eDetailMode.OWNED);
			}
		}
		/// <summary>
		/// Fills title, picture and the one status panel for the card's category. Example: a
		/// SUPPORT card fills _statusDisps[1] and plays Assist; a category outside the list fills
		/// the skill panel and passes an empty trigger.
		/// </summary>
		public void SetupDisp(CardData data)
		{
			
			// カード名
			string cardName = CardParamUtil.GetCardName(data);
			this.SetCardTitle(cardName);
			// 左枠
			if (this._UIPartsBillChild != null)
			{
				this._UIPartsBillChild.SetDetail(data);
			}

			string trigger = string.Empty;
			var statusDispType = CardDetails.eStatusDispType.SKILL;
			switch (data.category)
			{ 
				case (int)CardCategory.SPATK:
				case (int)CardCategory.EXATK:
					trigger = "Skill";
					statusDispType = CardDetails.eStatusDispType.SKILL;
					break;
				case (int)CardCategory.SUPPORT:
					trigger = "Assist";
					statusDispType = CardDetails.eStatusDispType.SUPPOT;
					break;
				case (int)CardCategory.ORNAMENT:
					trigger = "Decoration";
					statusDispType = CardDetails.eStatusDispType.DECO;
					break;
				default:
					break;
			}
			this._statusDisps[(int)statusDispType].SetData(data);
			if (_statusWinAnimator != null)
			{
				_statusWinAnimator.SetTrigger(trigger);
			}
		}

		/// <summary>
		/// Shared by the close button and Home's back button. Lock changes are sent first, then the
		/// Close animation starts and WaitAnim waits on it; returns true for the first call and
		/// null for repeats.
		/// </summary>
		public object OnCloseButtonClick(GameObject target, object[] param)
		{
			if (this.IsCloseScene)
			{
				return null;
			}
			this.IsCloseScene = true;
			this.UpdateLockState();

			this._animator.SetTrigger("Close");

			// Runs on the CoroutineManager singleton rather than on this scene object.
			SingletonGO<CoroutineManager>.Instance.StartCoroutine(this.WaitAnim());

			SoundPlayer.CANCEL();

			return true;
		}

		/// <summary>
		/// シーンを終了する.
		/// </summary>
		protected override void DestroyScene()
		{
			// Cleared first so a new popup can open afterwards.
			IsSceneAcitve = false;
			SingletonGO<UIManager>.GetInstance().DialogAndroidBackKeyEnabled = true;

			if (_home)
			{
				_home.SetBackBtnHandler(m_OldBackBtnCB);

				if (IsMenuTitle)
				{
					_home.DispOnMenuTitle();
				}
			}

			// The caller's close callback runs while the popup object still exists.
			if (_entryParam != null && _entryParam.CloseCallBack != null)
			{
				_entryParam.CloseCallBack();
			}

			// 自分のトップの破棄
			GameObject.Destroy(_top);
			this._top = null;

			if (this.actEndCallBack != null)
			{
				this.actEndCallBack.Invoke();
			}
		}

		/// <summary>
		/// Restores what StartScene hid, gives the animator one frame to react to the Close
		/// trigger, then polls each frame while the base layer's current state is Base Layer.Hide
		/// before calling Exit.
		/// </summary>
		private IEnumerator WaitAnim()
		{

			if (this._home)
			{
				this._home.SetFooterDisp(true);
			}
			// 非表示にしていたキャンバスの表示をすべてON.
			if (_entryParam != null && _entryParam.canvasArray != null)
			{
				foreach (var c in this._entryParam.canvasArray)
				{
					c.enabled = true;
				}
			}

			yield return null;

			// 閉じるのを待つ
			for (AnimatorStateInfo info = this._animator.GetCurrentAnimatorStateInfo(0); info.fullPathHash == Animator.StringToHash("Base Layer.Hide"); info = this._animator.GetCurrentAnimatorStateInfo(0))
			{
				yield return null;
			}

			this.Exit();
		}

		/// <summary>
		/// Sends the lock change only for OWNED cards whose flag differs from the opening state.
		/// Example: opened unlocked, toggled on then off, sends nothing; opened unlocked and left
		/// on calls UpdateLockCallBack(index, true) and then the API.
		/// </summary>
		private void UpdateLockState()
		{
			if (this._mode != eDetailMode.OWNED)
			{
				// 所持していない場合は更新しない
				return;
			}
			if (this._lockFlagOrigin == this._lockFlag)
			{
				// 元のロック状態から変わっていない場合は更新しない
				return;
			}

			if (_entryParam.UpdateLockCallBack != null)
			{
				// カード一覧側ロック通知
				_entryParam.UpdateLockCallBack(this._entryParam.cardData.index, this._lockFlag);
			}

			// ロックフラグ設定
			CallSetLockCardDataAPI(this._entryParam.cardData.index);
		}

		/// <summary>
		/// Only records the toggle, updates the lock picture and plays a sound; nothing is sent
		/// until close.
		/// </summary>
		private void OnChangeLockState(bool b)
		{
			this._lockFlag = b;
			if (this._UIPartsBillChild != null)
			{
				this._UIPartsBillChild.ShowLockImage(b);
			}
			
			if (b)
			{
				SoundPlayer.SELECT();
			}
			else
			{
				SoundPlayer.CANCEL();
			}
		}

		/// <summary>
		/// Opens GalleryCard one sorting order above this popup so it draws on top. Example: popup
		/// order 25 gives 26.
		/// </summary>
		public object OnScalingButtonClick(GameObject target, object[] param)
		{
			GalleryCard.SceneEntryParam p = new GalleryCard.SceneEntryParam();
			p.cardData = this._entryParam.cardData;
			p.canvasSortingOrder = this._topCanvas.sortingOrder + 1;
			base.EntrySubScene<GalleryCard>(p);
			SoundPlayer.SELECT();
			return null;
		}

		// API通信 ロック設定 -----------------------------------------
		private void CallSetLockCardDataAPI(int cardId)
		{
			// cardId is cardData.index. The conditional yields the same value as the field itself,
			// so a missing callback is passed on as null.
			System.Action<string, int, API_SetLockCardData.ResultData> aDataCallBack = ((_entryParam.LockApiCompleteCallBack != null) ? _entryParam.LockApiCompleteCallBack : null);

			API_SetLockCardData api = new API_SetLockCardData(cardId, aDataCallBack, null);
			api.Call(false);

		}

		// API通信 ロック設定完了 -----------------------------------------
		private void SetLockCardDataApiCBComplete(string result_info, int result_code, API_SetLockCardData.ResultData result)
		{
		}

		/// <summary>
		/// Base for the three status panels: Init finds the shared text, gauge and limit-break
		/// objects under uiObj, and the setters write values or placeholders. Subclasses use the
		/// parameterless constructor and then call their own Init, which calls base.Init.
		/// </summary>
		public class DetailCardStatusDisp
		{
			public static readonly int INVALID_PARAM = -1;
			public static readonly Color CHANGE_COLOR = new Color( 0f, 0f, 1f);
			
			protected GameObject _uiParentObj;
			protected GameObject _uiObj;

			// レベル
			protected Text _levelText;
			// 次のレベルまでの経験値
			protected Text _expText;

			// こだわりステータス
			protected Text _staminaText;
			protected Text _powerText;
			protected Text _protectText;
			protected Text _criticalText;

			// 限界突破
			protected List<Image> _limitImageList = new List<Image>(0);

			// ゲージ
			protected Image _imageExpGauge;

			protected App.WebAPI.CardData _data;

			// 限界突破画像スプライト
			protected UISpriteList LimitSpriteList;
			public DetailCardStatusDisp() { }

			/// <summary>
			/// Leaves every field unset; the subclasses use the parameterless constructor and call
			/// Init instead.
			/// </summary>
			public DetailCardStatusDisp( GameObject uiObj, eDetailMode mode)
			{
			}
			/// <summary>
			/// A null uiObj leaves all fields null or empty, and every setter then does nothing.
			/// </summary>
			public virtual void Init(GameObject uiObj, eDetailMode mode)
			{
				if (uiObj == null)
				{
					// 初期化しない
					return;
				}
				this._uiObj = uiObj;
				// level
				this._levelText = _uiObj.transform.FindChild("Lv/Text_Count").GetComponent<Text>();
				// levelup
				this._expText = _uiObj.transform.FindChild("Lv/Text_Next_Num").GetComponent<Text>();
				// bar
				this._imageExpGauge = _uiObj.transform.FindChild("EXP_Bar/Bar").GetComponent<Image>();

				// Labels are filled from localized text once here; only the number fields change
				// later.
				var tm = Singleton<LocalizeManager>.GetInstance().TextMapper;
				// stamina
				this._staminaText = _uiObj.transform.FindChild("Status/Point_Status/Text_Stamina_Num").GetComponent<Text>();
				var staminaLabel = _uiObj.transform.FindChild("Status/Point_Status/Text_Stamina").GetComponent<Text>();
				staminaLabel.text = tm.GetText("1850.CardStatus_Stamina");
				// power
				this._powerText = _uiObj.transform.FindChild("Status/Point_Status/Text_Power_Num").GetComponent<Text>();
				var powerLabel = _uiObj.transform.FindChild("Status/Point_Status/Text_Power").GetComponent<Text>();
				powerLabel.text = tm.GetText("1850.CardStatus_Attack");
				// protect
				this._protectText = _uiObj.transform.FindChild("Status/Point_Status/Text_Protect_Num").GetComponent<Text>();
				var protectLabel = _uiObj.transform.FindChild("Status/Point_Status/Text_Protect").GetComponent<Text>();
				protectLabel.text = tm.GetText("1850.CardStatus_Defence");
				// critical
				this._criticalText = _uiObj.transform.FindChild("Status/Point_Status/Text_Critical_Num").GetComponent<Text>();
				var criticalLabel = _uiObj.transform.FindChild("Status/Point_Status/Text_Critical").GetComponent<Text>();
				criticalLabel.text = tm.GetText("1850.CardStatus_Critical");

				// 限界突破.
				for (var i = 1; i <= 4; i++)
				{
					// Icons Limit_Icon_01 to Limit_Icon_04 are optional; missing ones are skipped.
					var obj = _uiObj.transform.FindChild(string.Format("Limit/Limit_Icon_{0:D2}", i));
					if (obj == null)
					{
						continue;
					}
					// Inserting at 0 reverses the order: with all four present the list holds 04,
					// 03, 02, 01.
					_limitImageList.Insert(0, obj.GetComponent<Image>());
				}

				this.LimitSpriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_LIMIT);
			}

			public virtual void ClearAll()
			{

			}

			public virtual void SetData(App.WebAPI.CardData data)
			{
				this._data = data;
			}

			public virtual bool Update()
			{
				bool ret = false;
				return ret;
			}

			/// <summary>
			/// Example: lv 5 and max 10 show "05/10"; any lv of 0 or below shows "--/--" whatever
			/// max is.
			/// </summary>
			public void SetLevel(int lv, int max, bool changed = false)
			{
				if (_levelText != null)
				{
					string cur = lv <= 0 ? "--" : lv.ToString("D2");
					string other = lv <= 0 ? "--" : max.ToString("D2");
					_levelText.text = string.Format("{0}/{1}", cur, other);
				}
			}

			/// <summary>
			/// 0 or less shows "----"; changed paints the number CHANGE_COLOR, otherwise it is
			/// white.
			/// </summary>
			public void SetNextLevelExp(int exp, bool changed = false)
			{
				if (_expText != null)
				{
					_expText.text = exp <= 0 ? "----" : exp.ToString();
					_expText.color = changed ? CHANGE_COLOR : Color.white;
				}
			}

			/// <summary>
			/// INVALID_PARAM hides every icon; any other value shows them all, with ON for list
			/// indexes below limit. Example: limit 2 with four icons turns on indexes 0 and 1,
			/// which are Limit_Icon_04 and Limit_Icon_03.
			/// </summary>
			public void SetLimitBreak(int limit, bool changed = false)
			{
				if (this._limitImageList == null)
				{
					return;
				}
				for (int i = 0; i < this._limitImageList.Count; ++i)
				{
					if (limit == DetailCardStatusDisp.INVALID_PARAM)
					{
						this._limitImageList[i].gameObject.SetActive(false);
					}
					else
					{
						if (!this._limitImageList[i].gameObject.activeSelf)
						{
							this._limitImageList[i].gameObject.SetActive(true);
						}
						this._limitImageList[i].sprite = (i < limit) ? this.LimitSpriteList.Get("UI_Cmm_Limit_ON") : this.LimitSpriteList.Get("UI_Cmm_Limit_OFF");
					}
				}
			}

			/// <summary>
			/// Negative values, INVALID_PARAM included, show "----" while 0 shows "0"; the attack,
			/// defence and critical setters follow the same rule.
			/// </summary>
			public void SetStamina(int stamina, bool changed = false)
			{
				if (_staminaText != null)
				{
					_staminaText.text = stamina < 0 ? "----" : stamina.ToString();
					_staminaText.color = changed ? CHANGE_COLOR : Color.white;
				}
			}

			public void SetAttack(int atk, bool changed = false)
			{
				if (_powerText != null)
				{
					_powerText.text = atk < 0 ? "----" : atk.ToString();
					_powerText.color = changed ? CHANGE_COLOR : Color.white;
				}
			}

			public void SetDefence(int def, bool changed = false)
			{
				if (_protectText != null)
				{
					_protectText.text = def < 0 ? "----" : def.ToString();
					_protectText.color = changed ? CHANGE_COLOR : Color.white;
				}
			}

			public void SetCritical(int critical, bool changed = false)
			{
				if (_criticalText != null)
				{
					_criticalText.text = critical < 0 ? "----" : critical.ToString();
					_criticalText.color = changed ? CHANGE_COLOR : Color.white;
				}
			}

			/// <summary>
			/// Returns true when the bar is full; with no bar image the value stays 0 and it
			/// returns false. Example: current 150, min 100, max 200 gives 0.5; current 200 or more
			/// gives 1.
			/// </summary>
			public bool SetExpGauge(float current, float min, float max)
			{
				float fillValue = 0.0f;
				if (_imageExpGauge != null)
				{
					fillValue = max <= current ? 1.0f : getGaugeValue(current, min, max);
					_imageExpGauge.fillAmount = fillValue;
				}

				return fillValue >= 1.0f;
			}

			// ゲージ計算
			private float getGaugeValue(float value, float min, float max)
			{
				// If min equals max, a current below max gives a negative infinite ratio, which
				// Clamp turns into 0.
				return Mathf.Clamp((value - min) / (max - min), 0.0f, 1.0f);
			}
		}

		/// <summary>
		/// Panel for SPATK and EXATK cards: adds cool time, the enemy state icons, skill name,
		/// comment and icons of the characters that can equip the card.
		/// </summary>
		public class SkillDetailCardStatusDisp : DetailCardStatusDisp
		{
			// スキル説明
			private Text _skillText;
			// クールタイム
			private Text _cooltimeText;
			// 敵タイプIN
			private Dictionary<string, Animator> _inEnemyStatusAnimatorDic;

			// 敵タイプOUT
			private Animator _outEnemyStatusAnimator;

			private Text _outEnemyStatusText;

			// 説明
			private Text _descText;

			// 装備キャラスペース
			private GameObject _equipIconSapceObj;

			// 装備キャラプレファブ
			private GameObject _equipCharIconPref;

			public SkillDetailCardStatusDisp(GameObject uiObj, eDetailMode mode) : base()
			{
				Init(uiObj, mode);
			}

			public override void Init(GameObject uiObj, eDetailMode mode)
			{
				if (uiObj == null)
				{
					// 初期化しない
					return;
				}

				base.Init(uiObj, mode);

				this._skillText = uiObj.transform.FindChild("Skill_Details/Text_Skill").GetComponent<Text>();
				_cooltimeText = uiObj.transform.FindChild("CoolTime/Text_CoolTime_Num").GetComponent<Text>();

				var cooltimeLabel = uiObj.transform.FindChild("CoolTime/Text_CoolTime").GetComponent<Text>();
				cooltimeLabel.text = Singleton<LocalizeManager>.GetInstance().TextMapper.GetText("1850.CardStatus_CoolTime");

				// Keys are paired by position with Icon_IN_01, Icon_IN_02 and Icon_IN_03;
				// SetInEnemyStatus matches against them.
				string[] keyArray = { "TATA", "UKI", "BUTT" };
				this._inEnemyStatusAnimatorDic = new Dictionary<string, Animator>();
				for (int i = 0; i < 3; ++i)
				{
					var enemyStatus = uiObj.transform.FindChild(string.Format("Skill_Details/Icon_IN_{0:D2}", i + 1)).gameObject;
					this._inEnemyStatusAnimatorDic.Add(keyArray[i], enemyStatus.GetComponent<Animator>());
				}

				var outEnemyStatus = uiObj.transform.FindChild("Skill_Details/Icon_Out_01").gameObject;
				this._outEnemyStatusAnimator = outEnemyStatus.GetComponent<Animator>();
				this._outEnemyStatusText = outEnemyStatus.transform.FindChild("Text").GetComponent<Text>();
				_descText = uiObj.transform.FindChild("Point/Description/Characteristic/Text_Characteristic_Sentence").gameObject.GetComponent<Text>();

				this._equipIconSapceObj = uiObj.transform.FindChild("Point/Description/Equipment").gameObject;
				this._equipCharIconPref = uiObj.transform.FindChild("Point/Description/Equipment/Character").gameObject;
				// Kept hidden as the template that SetData clones.
				this._equipCharIconPref.SetActive(false);

				// Shows placeholders until SetData runs.
				this.ClearAll();
			}

			public override void ClearAll()
			{
				this.SetLevel(DetailCardStatusDisp.INVALID_PARAM, DetailCardStatusDisp.INVALID_PARAM);
				this.SetNextLevelExp(DetailCardStatusDisp.INVALID_PARAM);
				this.SetLimitBreak(DetailCardStatusDisp.INVALID_PARAM);
				this.SetStamina(DetailCardStatusDisp.INVALID_PARAM);
				this.SetAttack(DetailCardStatusDisp.INVALID_PARAM);
				this.SetDefence(DetailCardStatusDisp.INVALID_PARAM);
				this.SetCritical(DetailCardStatusDisp.INVALID_PARAM);
				this.SetCoolTime(DetailCardStatusDisp.INVALID_PARAM);
				this.SetExpGauge(0, 0, 100);
			}

			public void SetCoolTime(int cooltime, bool changed = false)
			{
				if (_cooltimeText != null)
				{
					_cooltimeText.text = cooltime < 0 ? "----" : cooltime.ToString();
					_cooltimeText.color = changed ? DetailCardStatusDisp.CHANGE_COLOR : Color.white;
				}
			}

			/// <summary>
			/// Plays IN on each icon whose key is listed; unknown keys are skipped and icons that
			/// are not listed keep their state.
			/// </summary>
			public void SetInEnemyStatus(List<string> keys)
			{
				if (_inEnemyStatusAnimatorDic == null || _inEnemyStatusAnimatorDic.Count <= 0)
				{
					return;
				}

				foreach (string key in keys)
				{
					if (_inEnemyStatusAnimatorDic.ContainsKey(key))
					{
						_inEnemyStatusAnimatorDic[key].SetTrigger("IN");
					}
				}
			}

			/// <summary>
			/// An empty converted name plays Out; otherwise it plays IN and shows the name.
			/// </summary>
			public void SetOutEnemyStatus(string key)
			{
				if (_outEnemyStatusAnimator == null)
				{
					return;
				}

				string name = CardParamUtil.ConvertStatusCharacterMark(key);
				if (name == string.Empty)
				{
					_outEnemyStatusAnimator.SetTrigger("Out");
				}
				else
				{
					_outEnemyStatusAnimator.SetTrigger("IN");
					if (_outEnemyStatusText)
					{
						_outEnemyStatusText.text = name;
					}
				}
			}

			private void SetCardDesc(string desc)
			{
				if (_descText != null)
				{
					_descText.text = desc;
				}
			}

			public void SetSkillText(string text)
			{
				if (_skillText != null)
				{
					_skillText.text = text;
				}
			}

			/// <summary>
			/// Null data or a null detail param leaves the ClearAll placeholders in place.
			/// </summary>
			public override void SetData(CardData data)
			{
				if (data == null)
				{
					return;
				}

				base.SetData(data);

				var param = CardParamUtil.GetCardDetailParam(data);
				if (param != null)
				{
					this.SetLevel(data.level, param.maxLevel);
					// Remaining exp is the next level threshold minus current exp; 0 or less shows
					// "----".
					this.SetNextLevelExp(param.nextLvExp - data.exp);
					this.SetLimitBreak(param.awakeCnt);
					this.SetStamina(param.hp);
					this.SetAttack(param.atk);
					this.SetDefence(param.def);
					this.SetCritical(param.critical);
					this.SetCoolTime(param.coolTime);
					this.SetExpGauge(data.exp, param.curtLvExp, param.nextLvExp);

					// Comma-separated keys: "UKI,BUTT" plays IN on two icons, and an empty string
					// splits into one empty key, which matches nothing.
					List<string> list = new List<string>(param.inEnemyStatus.Split(','));
					this.SetInEnemyStatus(list);
					this.SetOutEnemyStatus(param.outEnemyStatus);
					
					this.SetSkillText(param.skillName);

					this.SetCardDesc(param.comment);
					// 装備キャラ
					var chrMasterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.Character)) as Character;
					var sprData = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.CHR_FACE);
					
					// Characters of every listed kind are merged, each charaId kept once.
					List<Character.CharacterInfo> infoList = new List<Character.CharacterInfo>();
					if (param.equipCharIds != null && param.equipCharIds.Length > 0)
					{
						foreach (var chrKind in param.equipCharIds)
						{
							var tmpList = chrMasterData.GetCharacterInfoFromChrKind(chrKind);
							foreach (var chr in tmpList)
							{
								var chrInfo = chr;
								if (infoList.Find( x => x.charaId == chrInfo.charaId) == null)
								{
									infoList.Add(chrInfo);
								}
							}
						}
					}
					// Icon x is the template x plus width times i, plus 10 for every i of 1 or
					// more. Example with width 80: offsets 0, 90 and 170 from the template x.
					float space = 10;
					for (int i = 0; i < infoList.Count; ++i)
					{
						var chrData = infoList[i];
						if (chrData == null)
						{
							continue;
						}
						var equipCharObj = UnityEngine.Object.Instantiate(_equipCharIconPref) as GameObject;
						equipCharObj.SetActive(true);
						// SetParent keeps world position by default, so local position and scale
						// are set after it.
						equipCharObj.transform.SetParent(_equipIconSapceObj.transform);
						float PrefXSize = _equipCharIconPref.GetComponent<RectTransform>().sizeDelta.x;
						var pos = _equipCharIconPref.transform.localPosition;
						float posX = pos.x + PrefXSize * i + space * Mathf.Min(1f, (float)i);
						equipCharObj.transform.localPosition = new Vector3(posX, pos.y, pos.z);
						equipCharObj.transform.localScale = _equipCharIconPref.transform.localScale;

						equipCharObj.name = string.Format("Character{0:D2}", i + 1);
						var image = equipCharObj.transform.FindChild("Char/Icon").GetComponent<Image>();
						if (image != null)
						{
							// typeId is parsed as an integer and padded to four digits: typeId
							// "12" gives sprite mdl0012; a non-numeric typeId makes int.Parse
							// throw.
							image.sprite = sprData.Get(string.Format("mdl{0:D4}", int.Parse(chrData.typeId)));
						}
					}
				}
			}
		}

		/// <summary>
		/// Panel for SUPPORT cards: adds use count, three ability lines and the comment.
		/// </summary>
		public class SupportDetailCardStatusDisp : DetailCardStatusDisp
		{
			// 使用回数
			private Text _usageCountText;
			// 情報テキスト
			private Text[] _informationTexts;
			// 説明
			private Text _descText;

			public SupportDetailCardStatusDisp(GameObject uiObj, eDetailMode mode) : base()
			{
				Init(uiObj, mode);
			}

			public override void Init(GameObject uiObj, eDetailMode mode)
			{
				if (uiObj == null)
				{
					// 初期化しない
					return;
				}

				base.Init(uiObj, mode);

				// 使用回数
				this._usageCountText = uiObj.transform.FindChild("Frequency/Text_UsageFrequency_Num").GetComponent<Text>();

				// Three fixed text slots; SetInformationText ignores indexes outside them.
				string[] keyArray = { "Text01/Text", "Text02/Text", "Text03/Text" };
				this._informationTexts = new Text[keyArray.Length];
				for (int i = 0; i < keyArray.Length; ++i)
				{
					this._informationTexts[i] = uiObj.transform.FindChild(keyArray[i]).GetComponent<Text>();
				}

				// 説明
				_descText = uiObj.transform.FindChild("Point/Description/Characteristic/Text_Characteristic_Sentence").gameObject.GetComponent<Text>();

				this.ClearAll();
			}

			public override void ClearAll()
			{
				this.SetLevel(DetailCardStatusDisp.INVALID_PARAM, DetailCardStatusDisp.INVALID_PARAM);
				this.SetNextLevelExp(DetailCardStatusDisp.INVALID_PARAM);
				this.SetLimitBreak(DetailCardStatusDisp.INVALID_PARAM);
				this.SetStamina(DetailCardStatusDisp.INVALID_PARAM);
				this.SetAttack(DetailCardStatusDisp.INVALID_PARAM);
				this.SetDefence(DetailCardStatusDisp.INVALID_PARAM);
				this.SetCritical(DetailCardStatusDisp.INVALID_PARAM);
				this.SetExpGauge(0, 0, 100);
				this.SetUsageCount(DetailCardStatusDisp.INVALID_PARAM);
				this.SetInformationText(0, string.Empty);
				this.SetInformationText(1, string.Empty);
				this.SetInformationText(2, string.Empty);

				this.SetCardDesc(string.Empty);
			}

			public void SetUsageCount(int count)
			{
				if (_usageCountText != null)
				{
					_usageCountText.text = count < 0 ? "----" : count.ToString();
				}
			}

			public void SetInformationText(int index, string text)
			{
				if (this._informationTexts != null && (0 <= index && index < this._informationTexts.Length))
				{
					// An empty string shows "----".
					this._informationTexts[index].text = (text.Length <= 0) ? "----" : text;
				}
			}

			private void SetCardDesc(string desc)
			{
				if (_descText != null)
				{
					_descText.text = desc;
				}
			}

			public override void SetData(CardData cardData)
			{
				if (cardData == null)
				{
					return;
				}

				base.SetData(cardData);

				var param = CardParamUtil.GetCardDetailParam(cardData);
				if (param != null)
				{
					this.SetLevel(cardData.level, param.maxLevel);
					this.SetNextLevelExp(param.nextLvExp - cardData.exp);
					// Limit break here comes from cardData.awakeCnt, while the skill panel reads
					// param.awakeCnt.
					this.SetLimitBreak(cardData.awakeCnt);
					this.SetStamina(param.hp);
					this.SetAttack(param.atk);
					this.SetDefence(param.def);
					this.SetCritical(param.critical);
					this.SetExpGauge(cardData.exp, param.curtLvExp, param.nextLvExp);
					this.SetUsageCount(param.usageCount);

					// Slots without a description, all of them when abilityDescs is null, show
					// "----"; indexes past the third are ignored.
					for (int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i)
					{
						string name = (param.abilityDescs != null && param.abilityDescs.Length > i) ? param.abilityDescs[i] : string.Empty;
						this.SetInformationText(i, name);
					}

					this.SetCardDesc(param.comment);
				}
			}
		}

		/// <summary>
		/// Panel for ORNAMENT cards; SetData fills only the ability lines and comment, so level,
		/// exp, stats and limit break keep their ClearAll placeholders.
		/// </summary>
		public class DecorationDetailCardStatusDisp : DetailCardStatusDisp
		{
			// 情報テキスト
			private Text[] _informationTexts;
			// 説明
			private Text _descText;

			public DecorationDetailCardStatusDisp(GameObject uiObj, eDetailMode mode) : base()
			{
				Init(uiObj, mode);
			}

			public override void Init(GameObject uiObj, eDetailMode mode)
			{
				if (uiObj == null)
				{
					// 初期化しない
					return;
				}

				base.Init(uiObj, mode);

				string[] keyArray = { "Text01/Text", "Text02/Text", "Text03/Text" };
				this._informationTexts = new Text[keyArray.Length];
				for (int i = 0; i < keyArray.Length; ++i)
				{
					this._informationTexts[i] = uiObj.transform.FindChild(keyArray[i]).GetComponent<Text>();
				}

				// 説明
				_descText = uiObj.transform.FindChild("Point/Description/Characteristic/Text_Characteristic_Sentence").gameObject.GetComponent<Text>();

				this.ClearAll();
			}

			public override void ClearAll()
			{
				this.SetLevel(DetailCardStatusDisp.INVALID_PARAM, DetailCardStatusDisp.INVALID_PARAM);
				this.SetNextLevelExp(DetailCardStatusDisp.INVALID_PARAM);
				this.SetLimitBreak(DetailCardStatusDisp.INVALID_PARAM);
				this.SetStamina(DetailCardStatusDisp.INVALID_PARAM);
				this.SetAttack(DetailCardStatusDisp.INVALID_PARAM);
				this.SetDefence(DetailCardStatusDisp.INVALID_PARAM);
				this.SetCritical(DetailCardStatusDisp.INVALID_PARAM);
				this.SetExpGauge(0, 0, 100);
				this.SetInformationText(0, string.Empty);
				this.SetInformationText(1, string.Empty);
				this.SetInformationText(2, string.Empty);

				this.SetCardDesc(string.Empty);
			}

			public override void SetData(CardData data)
			{
				if (data == null)
				{
					return;
				}

				base.SetData(data);

				var param = CardParamUtil.GetCardDetailParam(data);
				if (param != null)
				{
					for (int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i)
					{
						string name = (param.abilityDescs != null && param.abilityDescs.Length > i) ? param.abilityDescs[i] : string.Empty;
						this.SetInformationText(i, name);
					}

					this.SetCardDesc(param.comment);
				}
			}

			public void SetInformationText(int index, string text)
			{
				if (this._informationTexts != null && (0 <= index && index < this._informationTexts.Length))
				{
					this._informationTexts[index].text = (text.Length <= 0) ? "----" : text;
				}
			}

			private void SetCardDesc(string desc)
			{
				if (this._descText != null)
				{
					this._descText.text = desc;
				}
			}
		}

		/// <summary>
		/// Index into _statusDisps; the values must match the order in which SetUI adds the panels.
		/// </summary>
		public enum eStatusDispType
		{
			SKILL = 0,
			SUPPOT,
			DECO,
		}
	}
}
