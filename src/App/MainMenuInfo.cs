/*
 * A main menu record, keyed by its button's GameObject name, that names a scene type to load, a
 * Home method to call and a disable flag.
 */
using System;

using Zenlavan.WebAPI.Response;

namespace App
{
	/// <summary>
	/// メインメニューの項目(ボタン名で引く)
	/// </summary>
	[Serializable]
	public class MainMenuInfo : MasterDataRecord
	{
		public override object PrimaryKey	{ get{ return menuName; } }	// 主キー(ボタンのGameObject名)

		public string	menuName;		// ボタン名
		public string	sceneType;		// 遷移先シーンの型名(空なら遷移なし)
		public string	callMe;			// 呼び出すHomeのメソッド名(空なら呼ばない)
		public bool		isDisable;		// 使用不可
	}
}
