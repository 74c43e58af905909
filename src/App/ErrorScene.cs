/*
 * Sets up a fallback error screen: finds a text and a button under /Canvas, replaces their texts
 * with localized strings, and makes the button reboot the app to its start scene.
 */
using System;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenlavan;


namespace App
{
	[DoNotToLua]
	public class ErrorScene : MonoBehaviour
	{
		Text	_text = null;
		Button	_button = null;

		void Start ()
		{
			var	obj = GameObject.Find ("/Canvas/Text");
			if (null != obj) {
				this._text = obj.GetComponent<Text>();
			}
			obj = GameObject.Find ("/Canvas/Button");
			if (null != obj) {
				this._button = obj.GetComponent<Button>();
			}

			var	locMap = LocalizeManager.GetInstance().TextMapper;

	    // テキスト設定
			if (null != this._text) {
				var	message  = locMap.GetText("1.Error_Text");
				// An empty localized string keeps the text already placed in the scene.
				if (!String.IsNullOrEmpty(message)) {
					this._text.text = message;
				}
			}

	    // ボタン設定
			if (null != this._button) {
		    // ボタンテキスト
				Transform child = this._button.transform.FindChild("Text");
				if (null != child) {
					Text text = child.gameObject.GetComponent<Text>();
					if (null != text) {
						var	message  = locMap.GetText("1.Error_Button");
						if (!String.IsNullOrEmpty(message)) {
							text.text = message;
						}
					}
				}

		    // Event
				this._button.onClick.AddListener (() => {
					// Reboot does nothing when no start scene was recorded.
					AppInterface.Reboot ();
				});
			}
		} // Start ()
	} // class ErrorScene
}
