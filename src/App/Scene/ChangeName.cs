/*
 * Reuses the name entry scene for renaming a player who already has a name. SetUpButton switches
 * to the two-button layout and localizes and binds its OK and Close buttons. When the scene is
 * destroyed it either goes straight back to MyRoom's main dialog, if the window was closed without
 * a change, or it sends the new nickname to the server. In that second case it marks user data as
 * needing an update, requests it again, and shows the main dialog only after that request
 * completes.
 */
using AppDbg;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;

namespace App.Scene
{
	/// <summary>
	/// 名前変更シーン
	/// </summary>
	[SLua.DoNotToLua]
	public class ChangeName : EnterName
	{
		protected override void SetUpButton(Animator aAnm, GameObject aRoot)
		{
			if (aAnm)
			{
				aAnm.SetTrigger("Btn_Two");
			}

			if (aRoot)
			{

				mIsOpenWindow = true;
				{
				        // Both buttons are reached by a fixed hierarchy path; the if checks only
				        // whether a Button component was found on that object.
				        Button button = aRoot.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponent<Button>();

						//Localize
						if (button)
						{
				            LocalizedTextMapper map = LocalizeManager.GetInstance().TextMapper;
				            button.GetComponentInChildren<Text>().text = map.GetText("8.EnterName_YES");

				            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, button.gameObject, OnClickOK);
						}
				}

				{
						Button button = aRoot.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponent<Button>();
				        if (button)
				        {
				            LocalizedTextMapper map = LocalizeManager.GetInstance().TextMapper;
				            button.GetComponentInChildren<Text>().text  = map.GetText("8.EnterName_CLOSE");
				            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, button.gameObject, OnClickClose);
				        }
				}
			}
		}

		protected override object OnClickClose(GameObject target, object[] cbParams) {

			// This flag makes DestroyScene skip the nickname request and show the main dialog at
			// once.
			mExitToNoChange = true;
			mIsOpenWindow = false;

			Close();

			SoundPlayer.CANCEL();
			return null;
		}

		protected override void DestroyScene()
		{
			base.DestroyScene();

			System.Action EndAction = () => {

				// The parent is used only when it is a MyRoom; for any other parent the cast
				// yields null and no dialog is shown.
				MyRoom room = _parentScene as MyRoom;
				if (room)
				{
					//名前変更後、メインをセット表示
					room.OnDispMainDialog(true);
				}
			};

			//名前変更しないで終了
			if (mExitToNoChange)
			{
				EndAction();
				return;
			}

			
			//こっちはネットワークから変更し始まる
			AppDbg.Debug.Log(" NameChange -------->> " + EnterName.ResultNickname);

			CoroutineManager.Serializer seri = CoroutineManager.BeginSerializer();
			// AccessSerializer_SetNickname adds the nickname API call to seri itself, from inside
			// this step, and the lambda returns that serializer.
			seri.Add(CoroutineManager.Coroutine(() => {
				return AccessSerializer_SetNickname(seri, EnterName.ResultNickname);
			}, (dummy) => {

				// The UserData bit is flagged as needing an update before GetDataSerializer
				// requests the same bit.
				UserDataManager.Instance.SetNeedUpdateF((uint)UserDataManager.DataCheck.UserData);

				CoroutineManager.Serializer seri2 = CoroutineManager.BeginSerializer();
				seri2.Add(CoroutineManager.Coroutine(() => {
					return UserDataManager.Instance.GetDataSerializer(seri2, (uint)UserDataManager.DataCheck.UserData, false);
				}, (dummy2) => {

					// The main dialog is shown only at the end of this nested chain, after the
					// user data request step.
					EndAction();
					return null;

				}))
				.AsStart();

				return null;
			}))
			.AsStart();

		}

		private EnhancedEnumerator ApiCallError_SetNickname(string result_info, int result_code)
		{
			return null;
		}

		public CoroutineManager.Serializer AccessSerializer_SetNickname(CoroutineManager.Serializer serializer, string aNickname)
		{
			API_SetNickname api = new API_SetNickname(ApiCallComplete_SetNickname, ApiCallError_SetNickname, aNickname);

			return serializer.Add(CoroutineManager.Coroutine(() => {
				return api.CallCoroutine(false);
			}, null));
		}

		private void ApiCallComplete_SetNickname(string result_info, int result_code, API_SetNickname.ResultData result)
		{
		}
	}
}
