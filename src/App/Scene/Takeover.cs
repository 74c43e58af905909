/*
 * Runs the account takeover popup, which loads the user ID and code input window and moves the
 * account named by those inputs onto this device. Pressing OK checks both fields. When local
 * account data is incomplete it goes straight to a Login sub-scene; otherwise it runs a check API,
 * and a passed check opens Login. A successful Login triggers the end-takeover API. When that call
 * succeeds, the account file, user data and inheritance save are rewritten in sequence, and
 * closing the result dialog exits the scene. On the error paths a localized dialog is shown, and
 * its button reopens the popup instead of exiting.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using Zenlavan.WebAPI;
using App.WebAPI;

namespace App.Scene
{
	public class Takeover : SceneBase
	{
		/// <summary>
		/// Created once in StartScene and reused for every end-takeover call; its results arrive in
		/// apiCompleteCallback.
		/// </summary>
		private App.WebAPI.API_EndTakeover	apiEndTakeover;

		private UIPartsRoot	takeoverUI;
		private InputField	inputUID;
		private InputField	inputCode;

		private DialogBase.Callback	dialogCallback;

		private Animator		mAnimator;

		/// <summary>
		/// Copies of the UID and code sent with the last end-takeover call; they are written into
		/// the saved user and inheritance data once that call succeeds.
		/// </summary>
		private string	mCurrentUserID;
		private string	mCurrentCode;

		protected override void StartScene()
		{
			UIManager				uiMng	= SingletonGO<UIManager>.GetInstance();
			LocalizedTextMapper		textMapper	= LocalizeManager.GetInstance().TextMapper;

			// WebAPIのインスタンス作成.
			apiEndTakeover	= new App.WebAPI.API_EndTakeover(this.apiCompleteCallback);

			dialogCallback = errorDialogCallback;

			// The prefab loads asynchronously, and every field below, including mAnimator, is set
			// only inside this callback. The buttons are wired only after those fields exist.
			ResourceLoader.LoadPrefab("UI/Setting", "UI_Canvas_ID_PopUP", uiMng.GetRootContent("UIRootMain").parent, true).AsStart("StartTakeover", (arg) => {
				GameObject	go	= arg as GameObject;
				if(null == go)
				{
					// ロードが完了していなければ終了.
					Exit();
					return null;
				}

				mAnimator = go.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();

				// UIマネージャ-に割り当て.
				takeoverUI	= uiMng.AddObject<UIPartsRoot>("UI_Canvas_ID_PopUP", go);
		
				// Collects the InputField children before the two lookups by name below; Button
				// children are collected the same way before the button lookups.
				takeoverUI.CollectChildComponent<InputField>(false);

				inputUID  = takeoverUI.GetChildComponent<InputField>("Input_UID");
				inputCode = takeoverUI.GetChildComponent<InputField>("Input_Code");

				takeoverUI.CollectChildComponent<Button>(false);

				Button	btn;

				// CANCELボタンにコールバック登録.
				btn	= takeoverUI.GetChildComponent<Button>("UI_Parts_Btn_NO_Child");
				// Cancel and the Android back key both run onBackButton, which animates the window
				// closed and then exits the scene.
				uiMng.SetButtonEventWithCancel(UIManager.LibraryType.uGUI, btn.gameObject, this.onBackButton , null, "TakeoverCancel");

				// OKボタンにコールバック登録.
				btn	= takeoverUI.GetChildComponent<Button>("UI_Parts_Btn_OK_Child");
				uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, btn.gameObject, this.onTakeoverButton , null);

				btn  = null;

				// Android の Back キー
				uiMng.SetDefaultCancelDelegate(this.onBackButton);

				// Plays the Open animation; CloseCoroutine later waits on the matching Close
				// state.
				OpenDialog();

				return null;
			});
		}

		protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
		{
			// Login is entered from onTakeoverButton or after a passed check. Only its success
			// result proceeds to the end-takeover API, using the text still in the inputs. Any
			// other result drops the loading overlay started on OK and leaves the scene.
			if(endScene is Login)
			{
				if(Login.RESULT_SUCCESS == resultParam as string)
				{
					apiCall(inputUID.text , inputCode.text);
				}
				else
				{
					LocalSystem<NowLoading>.Instance.EndLoading_S();
					Exit();
				}
			}
		}

		protected override void DestroyScene()
		{
			this.takeoverUI		= null;
			this.inputUID		= null;
			this.inputCode		= null;

			// The name must match the one used with AddObject in StartScene.
			SingletonGO<UIManager>.GetInstance().DestroyObject("UI_Canvas_ID_PopUP");
		}

		protected void setLabel(UIPartsRoot partsRoot, string labelName, string text)
		{
			// Looks the label up under takeoverUI and leaves the text unchanged when no child has
			// that name.
			Text	label = this.takeoverUI.GetChildComponent<Text>(labelName);

			if(null != label)
			{
				label.text = text;
			}

			label	= null;
		}

		// TAKEOVERボタンイベント.
		protected object onTakeoverButton(GameObject target, params object[] cbParams)
		{
			SoundPlayer.OK();

			var uid = inputUID.text;
			var code = inputCode.text;

			// 空だったらエラー.
			if (string.IsNullOrEmpty(uid))
			{
				// An empty field closes the window first. CloseCoroutine shows the error only
				// after the Close animation ends, and the dialog's button reopens the window.
				mAnimator.SetTrigger("Close");

				StartCoroutine(CloseCoroutine("5.Takeover_EmptyUID"));
				return null;
			}

			// 空だったらエラー.
			if (string.IsNullOrEmpty(code))
			{
				mAnimator.SetTrigger("Close");

				StartCoroutine(CloseCoroutine("5.Takeover_EmptyCode"));
				return null;
			}

			LocalSystem<NowLoading>.Instance.StartLoading_S();

			AccountData acdata = APIEnvironment.AccountData;

			// A missing credential skips the check API and runs Login directly; otherwise the
			// server checks the UID and code before Login.
			if(string.IsNullOrEmpty(acdata.app_id) || string.IsNullOrEmpty(acdata.gameuser_id) || string.IsNullOrEmpty(acdata.password))
			{
				EntrySubScene<Login>("TakeOver");
			}
			else
			{
				App.WebAPI.API_CheckTakeover	apiCheck = new App.WebAPI.API_CheckTakeover(apiCheckCompleteCallback, apiCheckErrorCallback);

				apiCheck.SetUIDAndCode(uid , code);
				apiCheck.Call();
			}

			return null;
		}

		// Backボタンのイベント.
		protected object onBackButton(GameObject target, params object[] cbParams)
		{
			mAnimator.SetTrigger("Close");

			StartCoroutine(CloseCoroutine());

			SoundPlayer.CANCEL();

			return null;
		}

		// 閉じるアニメーションが終了した後にシーンを破棄する.
		IEnumerator CloseCoroutine(string errorText = null)
		{
			while (true)
			{
				AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);

				// Waiting continues until the animator has actually entered the Close state. Once
				// it has, the loop ends when normalizedTime reaches 1, so 0.97 keeps waiting and
				// 1.0 stops.
				if (info.fullPathHash == Animator.StringToHash("Base Layer.Close"))
				{
					// 正規化された時間が0.0～1.0の間は、まだ再生中とみなす.
					if (info.normalizedTime < 1.0f)
					{
						yield return null;
					}
					else
					{
						break;
					}
				}
				else
				{
					yield return null;
				}
			}

			// No error text means a plain cancel, so the scene exits; with a text id, the error
			// dialog is shown and the scene stays.
			if (string.IsNullOrEmpty(errorText))
			{
				this.Exit();
			}
			else
			{
				createDialog(errorText, "5.Takeover_Btn_Close", false);
			}
		}

		protected void apiCall(string uid, string code)
		{
			mCurrentUserID	= uid;
			mCurrentCode	= code;

			LocalSystem<NowLoading>.Instance.StartLoading_S();

			apiEndTakeover.SetUIDAndCode(uid, code);
			apiEndTakeover.Call();
		}

		protected void apiCheckCompleteCallback(string result_info, int result_code, App.WebAPI.API_CheckTakeover.ResultData data)
		{
			// A passed check does not move the account yet; it only leads to Login, whose success
			// triggers the end-takeover call in EndSubSceneNotify.
			EntrySubScene<Login>("TakeOver");
		}

		private EnhancedEnumerator apiCheckErrorCallback(string result_info, int result_code)
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();

			string	textId	= string.Empty;
			// Any result_info not listed leaves textId as string.Empty.
			switch(result_info)
			{
				case "same_user":		textId = "5.Takeover_SameUser";		break;
				case "miss_lock_to":	textId = "5.Takeover_MissLockTo";	break;
				case "miss_lock_from":	textId = "5.Takeover_MissLockFrom";	break;
				case "miss_lock_code":	textId = "5.Takeover_MissLockCode";	break;
				case "expiration":		textId = "5.Takeover_Expiration";	break;
				case "not_found":		textId = "5.Takeover_NotFound";		break;
				case "app_end":			textId = "6.Network_APP_END";		break;
			}

			createDialog(textId, "5.Takeover_Btn_Close", false);

			return EnhancedEnumerator.NOP();
		}

		// APIの結果を受け取るコールバック.
		protected void apiCompleteCallback(string result_info, int result_code, App.WebAPI.API_EndTakeover.ResultData data)
		{
			string	textId = string.Empty;

			switch(result_info)
			{
				// An empty result_info is the success case; it also selects the save sequence
				// below and makes the dialog exit the scene.
				case "":					textId = "5.Takeover_Complete";		break;
				case "same_user":			textId = "5.Takeover_SameUser";		break;
				case "miss_lock_to":		textId = "5.Takeover_MissLockTo";	break;
				case "miss_lock_from":		textId = "5.Takeover_MissLockFrom";	break;
				case "miss_lock_code":		textId = "5.Takeover_MissLockCode";	break;
				case "expiration":			textId = "5.Takeover_Expiration";	break;
				case "not_found":			textId = "5.Takeover_NotFound";		break;
			}

			if(string.Empty == result_info)
			{
				GameUserDataSave	saveGameUserDataSave	= SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().Clone() as GameUserDataSave;
				InheritanceSave		saveInheritance			= null;

				// アカウントファイルの再作成.
				AccountData			acdata	= APIEnvironment.AccountData;
				// The account is cloned and only the game user id from the response is replaced,
				// so the live AccountData is not touched until the file is saved.
				AccountData			newac	= acdata.Clone() as AccountData;
				newac.gameuser_id   = data.gameuserId;

				// The steps run in order, and a failed account save breaks the chain before the
				// environment, user data or inheritance save are changed.
				CoroutineManager.BeginSerializer()
				.Add(_saveAccountData(newac).AsEnhanced(), (a) => {
					// The account save step yields EndEnumerator with a bool; null or any other
					// type counts as failure.
					bool	isSave = (a as bool?) ?? false;
					if(isSave == false)
					{
						// 保存に失敗してるので終了.
						// ( nullだったら 原因はわからないが、保存に失敗した )
						return new CoroutineManager.Break(null);
					}

					// 保存完了したんでAPIEnvironmentにセット.
					APIEnvironment.SetAccountData (newac);

					// ユーザーデータを変更して保存予約.
					saveGameUserDataSave.gameUserID			= mCurrentUserID;
					saveGameUserDataSave.mIsAgreePolicy		= true;

					return null;
				})
				.Add(SingletonGO<SaveDataManager>.Instance.Save<GameUserDataSave>(saveGameUserDataSave), (arg) => {
					return null;
				})
				.Add(CoroutineManager.Coroutine(() => { return SingletonGO<SaveDataManager>.Instance.Load<InheritanceSave>(); }), (obj) => {
					saveInheritance = SingletonGO<SaveDataManager>.Instance.GetData<InheritanceSave>().Clone() as InheritanceSave;
					saveInheritance.inheritance_pass = mCurrentCode;
					return null;
				})
				.Add(CoroutineManager.Coroutine(() => { return SingletonGO<SaveDataManager>.Instance.Save<InheritanceSave>(saveInheritance); }), (arg) => {

					LocalSystem<NowLoading>.Instance.EndLoading_S();

					return null;
				})
				.AsStart("SaveAccount");

				// The Close animation starts while saving continues, and the result dialog is
				// created right after.
				mAnimator.SetTrigger("Close");
			}
			else
			{
				LocalSystem<NowLoading>.Instance.EndLoading_S();
			}

			// Only success passes isexit true, so closing the dialog leaves the scene; failures
			// reopen the popup.
			createDialog(textId, "5.Takeover_Btn_Close", string.Empty == result_info);
		}


		/** ダイアログを開く. */
		private void OpenDialog()
		{
			mAnimator.SetTrigger("Open");
		}

		// -------------------------------------------------------
		/** アカウント情報をセーブする */
		private IEnumerator _saveAccountData(AccountData ad)
		{
			using (MemoryStream memstm = new MemoryStream())
			{
				// On serialize failure EndEnumerator(false) is yielded and nothing is saved.
				if (false == CommonUtility.BinaryFormatterSerialize(memstm, ad))
				{
					// アカウント情報のシリアライズに失敗したら終了.
					yield return new EndEnumerator(false);
					yield break;
				}

				string filename = Login.GetAccountDataFileName();

				// アカウント情報保存
				EnhancedEnumerator	coroutine	= SaveDataHelper.DataSave(filename, Login.GetAccountDataVersion(), Login.GetAccountCryptKey(), memstm.ToArray());
				// DataSave is stepped by hand, one step per frame, so its final Current can be
				// forwarded as this coroutine's result.
				while (coroutine.MoveNext())
				{
					// 終了を待つ.
					yield return null;
				}

				// The serializer step in apiCompleteCallback reads this wrapped value as bool?.
				yield return new EndEnumerator(coroutine.Current);
			}

			yield break;
		}
		
		/** エラーダイアログのコールバック. */
		protected object errorDialogCallback(DialogBase dlg, DialogBase.CallbackType cbType, params object[] cbParams)
		{
			// Returns null without acting; it is only stored in dialogCallback.
			return null;
		}

		protected void createDialog(string textId, string btnId, bool isexit = false)
		{
			var uiMng = SingletonGO<UIManager>.GetInstance();
			var textMapper = LocalizeManager.GetInstance().TextMapper;

			SingletonGO<CommonWindow>.Instance.SetUp(
				null,
				textMapper.GetText(textId),
				textMapper.GetText(btnId),
				() => { 

					SoundPlayer.OK();
					
					// isexit is captured when the dialog is created.
					if (isexit)
					{
						this.Exit();
					}
					else
					{
						// Reopening is deferred to the window's close callback, so the Open
						// trigger fires after the common window has closed.
						SingletonGO<CommonWindow>.Instance.SetCloseCallBack(this.OpenDialog);

					}
				}
				, true
				, false
				, true
				, true
				);
		}
	}
}
