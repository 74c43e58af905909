using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// The common message dialog: a title, a message and one button or two (No and Yes). A
	/// press reports its button index as Action and closes the dialog.
	/// </summary>
	public class CmnDialogCtrl : DialogBase
	{
		private const string CONTENT = "UI_Layout_Window/Content/";

		public void SetMessage(string title, string message)
		{
			FindComponent<Text>(CONTENT + "Point/Text_Title").text = title;
			FindComponent<Text>(CONTENT + "Text").text = message;
		}

		public void SetOneButton(string text, int index)
		{
			setButton(CONTENT + "Btn_Set/Btn_One/UI_Parts_Btn_OK_Child", text, index);
		}

		public void SetTwoButtonN(string text, int index)
		{
			setButton(CONTENT + "Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child", text, index);
		}

		public void SetTwoButtonY(string text, int index)
		{
			setButton(CONTENT + "Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child", text, index);
		}

		private void setButton(string path, string text, int index)
		{
			GameObject button = FindChildGameObject(path);
			button.SetActive(true);
			button.GetComponentInChildren<Text>().text = text;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, button, onButtonCallback, null, index);
		}

		private object onButtonCallback(GameObject target, object[] cbParams)
		{
			object result = InvokeCallback(CallbackType.Action, cbParams);
			Finish();
			return result;
		}
	}
}
