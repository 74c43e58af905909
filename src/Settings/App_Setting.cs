/*
 * Serializable pair of string settings, app version and app ID, shown with tooltips in the Unity
 * Inspector.
 */
using UnityEngine;

namespace Settings {
	[System.Serializable]
	public class App_Setting {

		// アプリバージョン
		[Tooltip("アプリバージョン")]
		public string AppVersion;

		[Tooltip("アプリID")]
		public string AppID;
	}
}
