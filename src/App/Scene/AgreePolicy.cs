/*
 * Shows the terms-of-use consent popup and ends the scene with a result string once the player
 * decides. StartScene starts a coroutine that loads the popup prefab, finds its three buttons by
 * object name, binds their handlers, localizes every text and plays the open animation. OK and NO
 * both lock the buttons, trigger the close animation and start WaitClose, which polls the animator
 * each frame until the hidden state is reached before calling Exit. The web button opens a webview
 * dialog instead, and that dialog's end callback unlocks the buttons again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AppDbg;
using LitJson;
using Zenlavan;

namespace App.Scene
{
	/// <summary>
	/// 同意画面の進行を司る
	/// </summary>
	[SLua.DoNotToLua]
	public class AgreePolicy : SceneBase 
	{
		//リザルト
		public static readonly string RESULT_SUCCESS = "SUCCESS";


		private Animator mAnimator;							// アニメーター
		/// <summary>
		/// Holds every Button under the loaded prefab, not only the three named ones;
		/// SetButtonInteractable switches all of them together.
		/// </summary>
		private List<Button>	mButtonList = new List<Button>();
		private Button				mButtonOk;					// 決定ボタン


		private Button				mButtonNo;					// 戻るボタン
		private Button				mButtonAgreePolicy;			// 約款ボタン

		GameObject						prefab;						// 本体

		protected override void StartScene()
		{
			//規約同意フローのスタート
			CoroutineManager.GetInstance().StartCO("AgreePolicyProc", AgreePolicyProc());
		}

		protected override void DestroyScene() {
			// prefab is assigned only after the load coroutine finishes, so a scene destroyed
			// before that skips the Destroy.
			if (prefab != null) {
				//生成したPrefabは自分で消してください
				Destroy(prefab);
				prefab = null;
			}

		}

		//規約同意フロー
		private IEnumerator AgreePolicyProc() {
			AppDbg.Debug.Log("利用規約同意フロー");

			//ダイアログ準備
			UIManager uiMng = UIManager.GetInstance();
			Transform uiRoot = uiMng.GetRootContent("UIRootMain");

			// The loader is an enumerator whose final Current is the created object; stepping it
			// here passes each of its yields through this coroutine.
			var coroutine = ResourceLoader.LoadPrefabFromResources(
				"UI/Setting",
				"UI_Canvas_Contract_PopUP",
				uiRoot.parent, true);

			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}

			prefab = coroutine.Current as GameObject;

			Button[] button = prefab.GetComponentsInChildren<Button>();
			mButtonList.AddRange(button);

			//決定・戻るを探し出して登録する
			mButtonOk = mButtonList.Find((x) => x.gameObject.name.Equals("UI_Parts_Btn_OK_Child"));
			mButtonNo = mButtonList.Find((x) => x.gameObject.name.Equals("UI_Parts_Btn_NO_Child"));
			mButtonAgreePolicy = mButtonList.Find((x) => x.gameObject.name.Equals("UI_Parts_Btn_Normal_Child"));

			// Buttons are matched by exact GameObject name; if a name is not present, List.Find
			// returns null and the registration on that button throws.
			UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, mButtonOk.gameObject, OnClickOK);
			UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, mButtonNo.gameObject, OnClickNO);
			UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, mButtonAgreePolicy.gameObject, OnClickAgree);

			LocalizedTextMapper map = LocalizeManager.GetInstance().TextMapper;

			//　タイトルを差し換える
			Text title = prefab.transform.FindChild("UI_Layout_Window/Content/Point/Text_Title").GetComponent<Text>();
			title.text = map.GetText("7.AgreePolicy_TITLE");

			//　メッセージを差し換える
			Text message = prefab.transform.FindChild("UI_Layout_Window/Content/Point/Scroll View/Viewport/Content/Message/Text").GetComponent<Text>();
			message.text = map.GetText("7.AgreePolicy_MESSAGE");

			//ボタンの文字差し換える
			mButtonOk.GetComponentInChildren<Text>().text = map.GetText("7.AgreePolicy_YES");
			mButtonNo.GetComponentInChildren<Text>().text = map.GetText("7.AgreePolicy_NO");
			mButtonAgreePolicy.GetComponentInChildren<Text>().text = map.GetText("7.AgreePolicy_WEBBTN");

			//レイアウトのアニメーターを利用してコントロールする
			mAnimator = prefab.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();

			//ダイアログ要素を出す
			//1.基本フレーム、2.ボタン２
			mAnimator.SetTrigger("Open");
			mAnimator.SetTrigger("Btn_Two");

			SetButtonInteractable(true);

			//念のため Scrollを一番上にしておく
			var scrollRect = prefab.GetComponentInChildren<ScrollRectEx>();
			// For a vertical scrollbar a value of 1 is the top, so the long message opens at its
			// start.
			scrollRect.verticalScrollbar.value = 1f;


			yield break;
			
		}

		private void SetButtonInteractable(bool flag) {
			//ボタンの有効無効化

			foreach (Button button in mButtonList) {
				button.interactable = flag;
			}
		}

		/// <summary>
		/// 決定押下イベント
		/// 規約に同意する流れ
		/// </summary>
		private object OnClickOK(GameObject target, object[] cbParams) {
			SoundPlayer.OK();
			// Locking every button before the close begins keeps a second click from starting
			// another WaitClose.
			SetButtonInteractable(false);
			
			mAnimator.SetTrigger("Close");

			//非同期で、ダイアログを閉じる	
			CoroutineManager.GetInstance().StartCO("WaitClose",WaitClose(RESULT_SUCCESS));

			return null;
		}

		/// <summary>
		/// ダイアログ終了を待ってからフロー終了
		/// </summary>
		/// <returns>The close.</returns>
		/// <param name="exit">Exit - リザルト文字列</param>
		private IEnumerator WaitClose(string exit)
		{
			// isEndCloseAnim is true while layer 0 is in any state other than Base Layer.Hide, so
			// this yields one frame at a time and calls Exit only after the close animation
			// reaches Hide.
			while (isEndCloseAnim())
			{
				yield return true;
			}
			
			Exit(exit);

			yield break;
		}


		/// <summary>
		/// 戻るを押下した時
		/// 規約に同意しない流れ
		/// </summary>
		private object OnClickNO(GameObject target, object[] cbParams) {
			SoundPlayer.CANCEL();
			SetButtonInteractable(false);
			
			// Same steps as OnClickOK, but WaitClose exits with an empty result instead of
			// RESULT_SUCCESS.
			mAnimator.SetTrigger("Close");


			//非同期で、ダイアログを閉じる	
			CoroutineManager.GetInstance().StartCO("WaitClose", WaitClose(string.Empty));
			
			return null;
		}

		/// <summary>
		/// 約款ボタンを押す
		/// </summary>
		private object OnClickAgree(GameObject target, object[] cbParams) {
			SoundPlayer.OK();
			// The buttons stay locked while the webview is open; endDialogCallback unlocks them
			// for whatever callback type it receives.
			SetButtonInteractable(false);
			//LocalizedTextMapperを用意する
			LocalizedTextMapper map = LocalizeManager.GetInstance().TextMapper;

			//webダイアログを開く
			DialogBase csDlg = CmnDialogUtil.CreateWebview(endDialogCallback, MenuDefine.GetAgreePolicyURL(), map.GetText("10.WebView_Title_AgreePolicy"));
			
			csDlg.StartDisplay();

			return null;
		}

		protected object endDialogCallback(DialogBase dlg, DialogBase.CallbackType cbType, object[] cbParams) 
		{
			SetButtonInteractable(true);
			
			return null;
		}

		/// <summary>
		/// 決定などを押下して、ダイアログが消えるのを待つ
		/// </summary>
		private bool isEndCloseAnim()
		{
			// Full path hashes are compared, so only the Hide state on the base layer counts; the
			// hash of the name is recomputed on every poll.
			if (mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide"))
			{
				return true;
			}
			
			return false;
		}
	}
}
