/*
 * Drives one friend row of the friend list. The constructor finds the row's child objects by fixed
 * paths and wires its buttons to handlers. SetDetail fills in the name, the time since last login,
 * the action buttons, the friend icon and the support card from a FriendInfo. The support,
 * request, propriety and cancel buttons each pass the row's current friendInfo to a callback set
 * through a write-only property, then play the select sound. SetDisplay switches the row between
 * hidden, shown and a Nothing message, and friendInfo stays null until SetDetail has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class UIPartsFriendChild
	{
		public UnityEngine.GameObject gameObject;
		protected UnityEngine.GameObject _UILayoutBtnFriend;
		public UnityEngine.Animator btnSetAnimator;
		public UnityEngine.GameObject nothingGo;
		public UnityEngine.GameObject displayGo;
		public UnityEngine.UI.Text nothingText;
		public UnityEngine.UI.Text nameText;
		public UnityEngine.UI.Text dateText;
		public UnityEngine.UI.Image friendIconImage;
		public UISpriteList friendIconSpriteList;
		public App.WebAPI.CardData cardData;
		public App.WebAPI.API_GetHelperList.SupportCardData supportCardData;
		public App.WebAPI.FriendInfo friendInfo;
		public UIPartsCardChild UIPartsCardChild;
		private Action<int>  _buttonClickAction; 
		private Action<App.WebAPI.FriendInfo>  _supportButtonClickAction; 
		private Action<App.WebAPI.FriendInfo>  _requestButtonClickAction; 
		private Action<App.WebAPI.FriendInfo>  _releaseButtonClickAction; 
		private Action<App.WebAPI.FriendInfo>  _proprietyButtonClickAction; 
		
		/// <summary>
		/// Each path is followed at once by .gameObject or GetComponent, so a missing child makes
		/// this constructor throw. The card's new mark is hidden, and a tap on the card goes to
		/// OpenDetailDialog, which only returns null.
		/// </summary>
		public UIPartsFriendChild( UnityEngine.Transform target )
		{
			this.gameObject = target.gameObject;
			
			_UILayoutBtnFriend = target.FindChild("UI_Layout_Btn_Friend").gameObject;
			nothingGo = _UILayoutBtnFriend.transform.FindChild("Nothing").gameObject;
			displayGo = _UILayoutBtnFriend.transform.FindChild("Display").gameObject;
			
			GameObject friendIconGameObject = _UILayoutBtnFriend.transform.FindChild("Display/Content/Icon/FriendIcon").gameObject;
			friendIconImage = friendIconGameObject.GetComponent<UnityEngine.UI.Image>();
			friendIconSpriteList = friendIconGameObject.GetComponent<UISpriteList>();
			
			nameText = _UILayoutBtnFriend.transform.FindChild("Display/Content/Name/Text").GetComponent<UnityEngine.UI.Text>();
			dateText = _UILayoutBtnFriend.transform.FindChild("Display/Content/Date/Time").GetComponent<UnityEngine.UI.Text>();
			this.UIPartsCardChild = new UIPartsCardChild(_UILayoutBtnFriend.transform.FindChild("Display/UI_Parts_Card_Child") );
			
			this.UIPartsCardChild.SetShowNew( false );
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, this.UIPartsCardChild.gameObject, OpenDetailDialog );
			
			GameObject supportButtonGameObject = _UILayoutBtnFriend.transform.FindChild("Display/Content/Btn_Support_Child").gameObject;
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, supportButtonGameObject, OpenSupportDialog );
			btnSetAnimator = _UILayoutBtnFriend.transform.FindChild("Display/Content/Btn_Set").GetComponent<Animator>();
			
			GameObject reqButton = _UILayoutBtnFriend.transform.FindChild("Display/Content/Btn_Set/Pos_Request/Btn_Request_Child").gameObject;
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, reqButton, OpenRequestDialog );
			
			GameObject roperButton = _UILayoutBtnFriend.transform.FindChild("Display/Content/Btn_Set/Pos_Propriety/Btn_Propriety_Child").gameObject;
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, roperButton, OpenProprietyDialog );
			
			GameObject relButton = _UILayoutBtnFriend.transform.FindChild("Display/Content/Btn_Set/Pos_Cancel/Btn_Cancel_Child").gameObject;
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, relButton, OpenCancelDialog );
			
			GameObject nothingObject = _UILayoutBtnFriend.transform.FindChild("Nothing/Content/Text").gameObject;
			nothingText = nothingObject.GetComponent<UnityEngine.UI.Text>();
		}
		
		/// <summary>
		/// These setters are write-only, and each keeps one delegate, so setting a value again
		/// replaces the earlier one.
		/// </summary>
		public Action<int> ButtonClickAction
		{
			set { _buttonClickAction = value; }
		}
		
		public Action<App.WebAPI.FriendInfo> SupportButtonClickAction
		{
			set { _supportButtonClickAction = value; }
		}
		
		public Action<App.WebAPI.FriendInfo> RequestButtonClickAction
		{
			set { _requestButtonClickAction = value; }
		}
		
		public Action<App.WebAPI.FriendInfo> ReleaseButtonClickAction
		{
			set { _releaseButtonClickAction = value; }
		}
		
		public Action<App.WebAPI.FriendInfo> ProprietyButtonClickAction
		{
			set { _proprietyButtonClickAction = value; }
		}
		
		/// <summary>
		/// A null friend returns at once, so the row keeps the previous friend's data.
		/// </summary>
		public void SetDetail( WebAPI.FriendInfo friend, int  type )
		{
			if ( friend == null ) { return; }
			
			friendInfo = friend;
			
			SetUserName( friendInfo.nickname );
			
			// The time since last login is the player's current date minus the friend's
			// lastLoginDate, both parsed first. A 3-hour gap, for example, gives the string that
			// FreeUtil produces for 3 hours, with 前 appended.
			TimeSpan subTime = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse().Subtract( friendInfo.lastLoginDate.Parse() );
			
			SetLastLoginDate( FreeUtil.GetRemainingTimeString( subTime ) + "前" );
			SetButtonSet( friendInfo.status );
			
			// A new SupportCardData is made on every call, so a friend with no matching card gets
			// an object with default values, not the previous row's card.
			supportCardData = new App.WebAPI.API_GetHelperList.SupportCardData();
			
			App.WebAPI.FriendCardData data = null;
			
			if ( friend.supportCardList != null )
			{
				// type picks the support slot: 0 free, 1 atk, 2 heal, 3 up, 4 down. Any other
				// value, or a null supportCardList, leaves data null.
				switch ( type )
				{
				case 0:
					data = friendInfo.supportCardList.free;
					break;
				case 1:
					data = friendInfo.supportCardList.atk;
					break;
				case 2:
					data	= friendInfo.supportCardList.heal;
					break;
				case 3:
					data = friendInfo.supportCardList.up;
					break;
				case 4:
					data = friendInfo.supportCardList.down;
					break;
				}
			}

			if ( data != null )
			{
				supportCardData.cardId = data.cardId;
				supportCardData.category = data.category;
				supportCardData.index = data.id;
				supportCardData.level = data.level;
			}

			// The card button is enabled only when a card id is set; with data null, cardId stays
			// 0 and the button is disabled.
			SetButtonEnabled( ! ( supportCardData.cardId == 0 ) );

			this.UIPartsCardChild.SetDetail( supportCardData );
			// awakeCnt and exp are written after UIPartsCardChild.SetDetail, so these are the
			// values that remain; they fall back to 0 when there is no card.
			this.UIPartsCardChild.cardData.awakeCnt = ( data != null ) ? data.awakeCnt : 0;
			this.UIPartsCardChild.cardData.exp      = ( data != null ) ? data.exp : 0;

			SetFriendIcon( friendInfo.status );
		}

		public enum eStatus
		{
			HIDE = 0 ,
			DISPLAY ,
			NOTHING
		}

		/// <summary>
		/// HIDE hides both children, DISPLAY shows the friend content, and NOTHING shows the empty
		/// panel and writes message into its text.
		/// </summary>
		public void SetDisplay( eStatus status, string message = "" )
		{
			string label = "Hide";
			
			switch ( status )
			{
			case eStatus.HIDE:
				label = "Hide";
				nothingGo.SetActive( false );
				displayGo.SetActive( false );
				break;
				
			case eStatus.DISPLAY:
				label = "Display";
				nothingGo.SetActive( false );
				displayGo.SetActive( true );
				break;
				
			case eStatus.NOTHING:
				label = "Nothing";
				nothingGo.SetActive( true );
				displayGo.SetActive( false );
				if( nothingText != null )
				{
					nothingText.text = message;
				}
				break;
			}
		}
		
		public void SetUserName( string name )
		{
			if ( nameText != null )
			{
				nameText.text = name;
			}
		}

		public void SetLastLoginDate( string date )
		{
			if ( dateText != null )
			{
				dateText.text = date;
			}
		}
		
		/// <summary>
		/// Only status 1 shows the icon, using the UI_Menu_FriendIcon sprite from the sprite list;
		/// any other status hides it. If either component is missing, nothing changes.
		/// </summary>
		public void SetFriendIcon( int status )
		{
			if ( friendIconImage == null || friendIconSpriteList == null )
			{
				return;
			}
			
			if ( status == 1 )
			{
				friendIconImage.gameObject.SetActive( true );
				friendIconImage.sprite = friendIconSpriteList.Get( "UI_Menu_FriendIcon" );
			}
			else
			{
				friendIconImage.gameObject.SetActive( false );
			}
		}
		
		public void SetButtonSet( int status )
		{
			// Statuses other than ALREADY, APPLYING and PENDING keep the Hide trigger; ALREADY,
			// for example, sets Cancel on the button-set animator.
			string animeTrrigerLabel = "Hide";

			switch ( ( App.Scene.Friend.eFriendStatus )status )
			{
			case App.Scene.Friend.eFriendStatus.ALREADY:
				animeTrrigerLabel = "Cancel";
				break;
			case App.Scene.Friend.eFriendStatus.APPLYING:
				animeTrrigerLabel = "Request";
				break;
			case App.Scene.Friend.eFriendStatus.PENDING:
				animeTrrigerLabel = "Propriety";
				break;
			}
			
			if ( btnSetAnimator != null )
			{
				btnSetAnimator.SetTrigger( animeTrrigerLabel );
			}
		}

		public object OpenDetailDialog( GameObject target, object[] param )
		{
			return null;
		}

		/// <summary>
		/// This handler and the three below pass the row's friendInfo to their callback when one is
		/// set, then play the select sound even when none is set.
		/// </summary>
		public object OpenSupportDialog( GameObject target, object[] param )
		{
			if( _supportButtonClickAction != null )
			{
				_supportButtonClickAction( friendInfo );
			}

			SoundPlayer.SELECT();
			
			return null;
		}

		public object OpenRequestDialog( GameObject target, object[] param )
		{
			if( _requestButtonClickAction != null )
			{
				_requestButtonClickAction( friendInfo );
			}
			
			SoundPlayer.SELECT();

			return null;
		}

		public object OpenProprietyDialog( GameObject target, object[] param )
		{
			if( _proprietyButtonClickAction != null )
			{
				_proprietyButtonClickAction( friendInfo );
			}

			SoundPlayer.SELECT();

			return null;
		}

		/// <summary>
		/// The cancel button reports through the release callback.
		/// </summary>
		public object OpenCancelDialog( GameObject target, object[] param )
		{
			if( _releaseButtonClickAction != null )
			{
				_releaseButtonClickAction( friendInfo );
			}

			SoundPlayer.SELECT();

			return null;
		}

		/// <summary>
		/// Sets the card's Button and its UIButtonCtrl component together, so a card without a
		/// support card neither takes clicks nor runs that control.
		/// </summary>
		public void SetButtonEnabled( bool isEnable )
		{
			if( UIPartsCardChild != null )
			{
				UIPartsCardChild.button.enabled = isEnable;
			}

			UIButtonCtrl buttonCtrl = UIPartsCardChild.gameObject.GetComponent<UIButtonCtrl>();

			if( buttonCtrl != null )
			{
				buttonCtrl.enabled = isEnable;
			}
		}
	}
}
