/*
 * Friend row in a quest list. initializeItem resolves the toggle, animators, support button and
 * card view from fixed child paths. It also finds the friend's name, icon, login, point and
 * button-label texts, then runs the base setup. Every path must exist, since each lookup calls
 * GetComponent on the transform it finds.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	public class UIQuestFriendListItem : ListItem
	{
		public UnityEngine.UI.Toggle	baseToggle;
		
		public UnityEngine.Animator     baseAnimator;

		public UIPartsCardChild ui;

		public UnityEngine.UI.Button supportButton;

		public UnityEngine.Animator disSelectFriendAnimator;

		public UnityEngine.Animator switchBackAnimator;


		//フレンドの名前.
		public UnityEngine.UI.Text friendname;
		//フレンドアイコン.
		public UnityEngine.UI.Image friendIcon;
		//フレンドアイコンスプライトリスト.
		public UISpriteList friendIconSpriteList;
		//フレンドの最終ログイン時間.
		public UnityEngine.UI.Text friendLoginText;
		//今日貰ったフレンドポイントの数.
		public UnityEngine.UI.Text friendPointText;
		//フレンドの外す 確定テキスト.
		public UnityEngine.UI.Text friendButtonText;

		protected override void initializeItem()
		{
			baseToggle    = transform.GetComponent<UnityEngine.UI.Toggle>();
			baseAnimator  = transform.GetComponent<UnityEngine.Animator>();
			ui = new UIPartsCardChild( transform.FindChild( "Pos/Null_Content/Friend/Content/UI_Parts_Card_Child" ) );

			// disSelectFriendAnimator and switchBackAnimator both come from the Pos/Null_Content
			// object, so they refer to the same Animator.
			disSelectFriendAnimator = transform.FindChild(  "Pos/Null_Content" ).GetComponent<UnityEngine.Animator>();

			supportButton = transform.FindChild( "Pos/Null_Content/Friend/Content/UI_Parts_Btn_Normal_Child" ).GetComponent<UnityEngine.UI.Button>();

			switchBackAnimator = transform.FindChild(  "Pos/Null_Content" ).GetComponent<UnityEngine.Animator>();

			//フレンドの名前テキスト.
			this.friendname = this.transform.FindChild("Pos/Null_Content/Friend/Content/Name/Base/Text").GetComponent<UnityEngine.UI.Text>();
			//フレンドアイコンイメージ.
			this.friendIcon = this.transform.FindChild("Pos/Null_Content/Friend/Content/Icon").GetComponent<UnityEngine.UI.Image>();
			//フレンドアイコンスプライトリスト.
			this.friendIconSpriteList = this.friendIcon.GetComponent<UISpriteList>();
			//フレンドの最終ログインテキスト.
			this.friendLoginText =  this.transform.FindChild("Pos/Null_Content/Friend/Content/Login/Text_Time").GetComponent<UnityEngine.UI.Text>();
			//今日貰ったフレンドポイントの数.
			this.friendPointText = this.transform.FindChild("Pos/Null_Content/Friend/Content/Point/Text_Point").GetComponent<UnityEngine.UI.Text>();
			//フレンドの外す 確定テキスト.
			this.friendButtonText = this.transform.FindChild("Pos/Null_Content/Friend/Content/UI_Parts_Btn_Normal_Child/Pos/Text").GetComponent<UnityEngine.UI.Text>();
			
			// Base initialization runs last, after every field is filled.
			base.initializeItem();
		}

	}
}
