/*
 * Card list row that builds its card parts when initialized and hides its effect child when
 * disabled.
 */
using UnityEngine;
using Zenlavan;

namespace App
{
	public class UICardListItem : ListItem
	{
		public UIPartsCardChild ui;

		public UICardListItem () : base()
		{
		}
		
		override protected void initializeItem()
		{
			// Each call replaces ui with a new parts object built on this row's transform.
			ui = new UIPartsCardChild (this.transform);

			base.initializeItem();
		}

		// OnDisable ...アクティブでなくなった時に呼ばれる
		void OnDisable()
		{
			//-------------------------------------
			// カードエフェクトを止める
			//-------------------------------------
			// ここで止めないとシーンを切り替えたりアプリを切り替えた時にメモリリークを起こす可能性がある

			// エフェクトを非表示にする
			this.gameObject.transform.FindChild ("Pos").gameObject.SetActive (false);

		}

    }
}
