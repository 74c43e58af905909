/*
 * Runs one fixed dialog built from a single prefab with OK, NO and policy-agreement buttons, whose
 * texts initializeObject fills from localized keys. initializeObject finds the three buttons by
 * child name, binds NO and OK to onButtonCallback with parameters 0 and 1, and binds the agreement
 * button to OnClickAgree. OK or NO runs the Action callback and finishes the dialog, while Cancel
 * reports Canceled with -1. The agreement button disables every button while a policy web view is
 * open, and endDialogCallback enables them again when it ends. Opening and closing both wait on
 * the "UI_Layout_Window" animator, and closing then runs a one-shot close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenlavan;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// OK・NOの２択と、規約同意ボタンを付けたダイアログのための単一の複合GameObjのスクリプト
	/// </summary>
	public class MinorDialogCtrl : Zenlavan.DialogBase 
	{
		private Animator animator;
		private bool isInAnim = false;
		private Canvas mCanvas = null;	//キャンバス
		private int mDefSort = 0;		//ソーティング順の初期値退避用

		/// <summary>
		/// メッセージ用のText
		/// </summary>
		private Text MainText = null;

		/// <summary>
		/// 左ボタン用のText
		/// </summary>
		private Text LeftText = null;

		/// <summary>
		/// 右ボタン用のText
		/// </summary>
		private Text RightText = null;

		/// <summary>
		/// 中央ボタン用のText
		/// </summary>
		private Text OneText = null;

		/// <summary>
		/// タイトル用のText
		/// </summary>
		private Text TitleText = null;

		/// <summary>
		/// 左ボタン(NO)用のボタン
		/// </summary>
		private Button LeftButton = null;

		/// <summary>
		/// 右ボタン（OK）用のボタン
		/// </summary>
		private Button RightButton = null;

		/// <summary>
		/// クローズ用のボタン
		/// </summary>
		private Button CloseButton = null;

		/// <summary>
		/// 中央に設置するボタン
		/// </summary>
		private Button OneButton = null;

		/// <summary>
		/// ボタンのアニメ名
		/// </summary>
		private string mButtonAnimeName = null;

		/// <summary>
		/// 閉じるときのコールバック
		/// </summary>
		private System.Action CallBackClose = null;

		private bool mbCloseButton = false;

		private Animator mAnimator = null;

		private Button mButtonOk = null;

		private Button mButtonNo = null;

		private Button mButtonAgreePolicy = null;

		/// <summary>
		/// Filled in initializeObject with every Button under the dialog, in hierarchy order;
		/// SetButtonInteractable toggles all of them, including the three found by name.
		/// </summary>
		private List<Button> mButtonList = new List<Button>();

		protected override void initializeObject()
		{
			base.initializeObject ();
			var ary = base.gameObject.GetComponentsInChildren<Button>();

			//Private変数に入れて使いたいけれどScrollViewをBindしているからだめ
			this.mButtonList.AddRange(ary);

			//同一スクリプトでボタンの数が足りない場合はここを変更する。
			//現状MinorDialgCtrlを使用するシーンで OK NO 規約同意 の３ボタンのみ使用のため、ここでは固定で呼んでおく
			this.mButtonOk = this.mButtonList.Find(x => x.gameObject.name.Equals("UI_Parts_Btn_OK_Child"));
			// Find returns null when no child has the name, so the text and event setup below
			// needs all three buttons to exist in the prefab.
			this.mButtonNo = this.mButtonList.Find(x => x.gameObject.name.Equals("UI_Parts_Btn_NO_Child"));
			this.mButtonAgreePolicy = this.mButtonList.Find(x => x.gameObject.name.Equals("UI_Parts_Btn_Normal_Child"));

			// 文言は、ここで固定入力で初期化する
			LocalizedTextMapper LabelMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
			var TextTitle = this.gameObject.transform.FindChild("UI_Layout_Window/Content/Point/Text_Title").GetComponent<Text>();
			TextTitle.text = LabelMap.GetText("1400.Shop_MinorTitle");
			var Message = this.gameObject.transform.FindChild("UI_Layout_Window/Content/Point/Scroll View/Viewport/Content/Message/Text").GetComponent<Text>();
			Message.text = LabelMap.GetText("1400.Shop_MinorMessage");
			this.mButtonOk.GetComponentInChildren<Text>().text = LabelMap.GetText("1400.Shop_AgreeAndBuy");
			this.mButtonNo.GetComponentInChildren<Text>().text = LabelMap.GetText("1400.Shop_DontBuy");
			this.mButtonAgreePolicy.GetComponentInChildren<Text>().text = LabelMap.GetText("7.AgreePolicy_WEBBTN");
			 
			// This animator, not one found among the children, drives both display animations.
			this.mAnimator = this.gameObject.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
			this.SetButtonInteractable(true);
			//Shop種別が変わる場合を考慮して、毎回先頭に戻す
			var scroll = this.gameObject.GetComponentInChildren<ScrollRectEx>();
			scroll.verticalScrollbar.value = 1.0f;

			this.callbackFilterFlag = 6;

			//強制でタップ可能にする
			Zenlavan.UIManager.EventInfo okEvent = SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI, this.mButtonNo.gameObject, onButtonCallback, null, 0);
			okEvent.SetForceEnable (true);
			Zenlavan.UIManager.EventInfo noEvent = SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI, this.mButtonOk.gameObject, onButtonCallback, null, 1);
			noEvent.SetForceEnable (true);
			// The agreement button opens the policy page instead of closing the dialog, so it has
			// its own handler.
			Zenlavan.UIManager.EventInfo agreeEvent = SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI, this.mButtonAgreePolicy.gameObject, this.OnClickAgree, null, 1);
			agreeEvent.SetForceEnable (true);
		}

		private void SetButtonInteractable(bool flag)
		{
			foreach (var button in this.mButtonList)
			{
				button.interactable = flag;
			}
		}

		/*
		 * オープン時にアニメーションさせるための独自処理
		 * animationを使って無理やり制御する
		 */
		protected override IEnumerator startDisplayAnimation(float duration)
		{
			// "Open" and "Btn_Two" are fired together. The wait starts one frame later and ends
			// once the current state reports a normalizedTime of 1.0 or more, and then one more
			// frame passes.
			this.mAnimator.ResetTrigger("Open");
			this.mAnimator.SetTrigger("Open");
			this.mAnimator.SetTrigger ("Btn_Two");
			yield return null;
			while(true)
			{
				AnimatorStateInfo info = this.mAnimator.GetCurrentAnimatorStateInfo (0);
				if(info.normalizedTime < 1.0f)
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
			yield return null;
			yield return new EndEnumerator(null);
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{			
			this.mAnimator.ResetTrigger("Close");
			this.mAnimator.SetTrigger("Close");
			//画面が存在していないとSetTriggerは無视されるので１フレーム送る
			yield return null;
			while(true)
			{
				AnimatorStateInfo info = this.mAnimator.GetCurrentAnimatorStateInfo (0);
				// The close is complete when the state named "Hide" is reached, not when
				// normalizedTime reaches 1.0; until the animator enters that state, the coroutine
				// keeps waiting.
				if(info.IsName("Hide"))
				{
					break;
				}
				else
				{
					yield return null;
				}
			}
			// The close callback runs after the animation and is then cleared, so one
			// SetCloseCallBack call gives at most one invocation.
			if (CallBackClose != null)
			{
				CallBackClose();
				CallBackClose = null;
			}
			yield return new EndEnumerator(null);
		}

		/// <summary>
		/// Unlike the LocalDialogCtrl handler, this one plays no sound. The callback runs before
		/// Finish, and its return value is passed back.
		/// </summary>
		protected virtual object onButtonCallback(GameObject target, object cbParam)
		{
			object ret = InvokeCallback(CallbackType.Action, cbParam as object[]);
			Finish ();
			return ret;
		}

		public override void Cancel()
		{
			// キャンセル無効化フラグが立っていればキャンセル動作をしない
			if (!this.IsCancelable)
			{
				return;
			}

			// UIの演出終了しているならキャンセル動作をしない
			if (this.NowStatus == DialogBase.Status.Finished)
			{
				return;
			}

			// isCanceled is already set when the callback runs, and -1 cannot be confused with the
			// button parameters 0 and 1.
			this.isCanceled = true;
			this.InvokeCallback(CallbackType.Canceled, -1);
			this.Finish();
		}
		//閉じるときの処理
		public void SetCloseCallBack(System.Action act)
		{
			// Replaces any earlier callback, since only one is kept.
			CallBackClose = act;
		}
		// 動的ダイアログ
		object OnClickAgree(GameObject target, object[] cbParams)
		{
			UIManager uiManager = SingletonGO<Zenlavan.UIManager>.GetInstance(true);

			SoundPlayer.OK();

			// All buttons, OK and NO included, stay disabled until endDialogCallback runs when the
			// web view ends.
			this.SetButtonInteractable(false);

			LocalizedTextMapper LabelMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;

			// endDialogCallback is the web view's end callback. The web view is opened and
			// displayed here, and the handler returns null at once.
			DialogBase webview = CmnDialogUtil.CreateWebview(endDialogCallback, MenuDefine.GetAgreePolicyURL(), LabelMap.GetText("10.WebView_Title_AgreePolicy"));
			uiManager.OpenDialog(webview);
			webview.StartDisplay();
			return null;
		}

		/// <summary>
		/// 切り替え対象となるダイアログの終了コールバック
		/// </summary>
		protected object endDialogCallback(DialogBase dlg, CallbackType cbType, object[] cbParams)
		{
			// Re-enables the buttons however the web view ended, because cbType and cbParams are
			// not checked.
			this.SetButtonInteractable(true);

			return null;
		}

	}
}
