/*
 * Drives one support-deck slot widget by binding to text children and a card-bill child under a
 * given UI object. It fills them from either a card record or a helper-list record, and shows
 * dashes when the slot is empty. Init must succeed before anything displays, since each setter
 * does nothing while its target reference is null. Tap and long-press handlers are read when the
 * event fires, so ClickAction and LongPressAction can be set after construction. The owner type
 * decides which gestures are wired and how clearing looks.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App.Scene
{
	public class SupportDeckSlotDisp
	{
		public enum OwnerType
		{
			MINE = 0,
			OTHER = 1,
		}
		private OwnerType _type = OwnerType.MINE;

		private GameObject _uiObj = null;

		private Text _levelText = null;
		private Text _staminaText = null;
		private Text _powerText = null;
		private Text _protectText = null;
		private Text _criticalText = null;

		/// <summary>
		/// Used by ClearUI: SetLevel shows "--" for any value up to zero, and the four stat setters
		/// show "----" for any negative value.
		/// </summary>
		private static readonly int INVALID_PARAM = -1;

		/// <summary>
		/// Passed to the click and long-press callbacks so one handler can serve several slots.
		/// </summary>
		private int _slotIndex = -1;

		private UIPartsBillChild _UIPartsBillChild = null;

		private System.Action<int> _clickAction = null;
		private System.Action<int> _longPressAction = null;

		public SupportDeckSlotDisp( GameObject uiObj, int index, OwnerType type = OwnerType.MINE  )
		{
			Init( uiObj, index, type );
		}

		public void Init( GameObject uiObj, int index, OwnerType type )
		{
			// With a null object every reference stays null, so later Set and Clear calls change
			// nothing.
			if ( uiObj == null)
			{
				return;
			}

			//保存
			_uiObj = uiObj;

			_slotIndex = index;
			_type = type;

			// Paths are relative to uiObj and must match the slot prefab's hierarchy.
			_levelText = _uiObj.transform.FindChild( "UI_Btn_Cha/Pos/Point/Text_Lv_Num" ).GetComponent<Text>();
			_staminaText = _uiObj.transform.FindChild( "UI_Btn_Cha/Pos/Point/Text_Stamina_Num" ).GetComponent<Text>();
			_powerText = _uiObj.transform.FindChild( "UI_Btn_Cha/Pos/Point/Text_Power_Num" ).GetComponent<Text>();
			_protectText = _uiObj.transform.FindChild( "UI_Btn_Cha/Pos/Point/Text_Protect_Num" ).GetComponent<Text>();
			_criticalText = _uiObj.transform.FindChild( "UI_Btn_Cha/Pos/Point/Text_Critical_Num" ).GetComponent<Text>();
			// Label captions are set once here and not stored, since nothing changes them later.
			var localizeTextMapper = Singleton< LocalizeManager >.GetInstance( true ).TextMapper;
			_uiObj.transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Stamina").GetComponent<Text>().text = localizeTextMapper.GetText("1850.CardStatus_Stamina");
			_uiObj.transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Power").GetComponent<Text>().text = localizeTextMapper.GetText("1850.CardStatus_Attack");
			_uiObj.transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Protect").GetComponent<Text>().text = localizeTextMapper.GetText("1850.CardStatus_Defence");
			_uiObj.transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Critical").GetComponent<Text>().text = localizeTextMapper.GetText("1850.CardStatus_Critical");
			// The bill child wraps the same transform that receives the button component below.
			_UIPartsBillChild = new UIPartsBillChild( _uiObj.transform.FindChild("UI_Btn_Cha/Pos/PointBill/UI_Parts_Bill_Child") );
			//ボタン追加
			GameObject obj = _uiObj.transform.FindChild("UI_Btn_Cha/Pos/PointBill/UI_Parts_Bill_Child").gameObject;
			// MINE slots respond to tap and long press, while OTHER slots respond to long press
			// only.
			if (type == OwnerType.MINE)
			{
				var button2   = obj.AddComponent<UIButtonCtrl>();
				button2.onClick.AddListener(()=>{
					if ( _clickAction != null )
					{
						_clickAction( _slotIndex );
					}

					// The select sound plays on every tap, even when no click handler is set.
					SoundPlayer.SELECT();
				});

				button2.onLongPress.AddListener(()=>{
					if ( _longPressAction != null )
					{
						_longPressAction( _slotIndex );
					}
				});
			}
			else
			{
				var button2   = obj.AddComponent<UIButtonCtrl>();
				button2.onLongPress.AddListener(()=>{
					if ( _longPressAction != null )
					{
						_longPressAction( _slotIndex );
					}
				});
			}
		}

		public System.Action<int> ClickAction
		{
			set
			{
				_clickAction = value;
			}
		}

		public System.Action<int> LongPressAction
		{
			set
			{
				_longPressAction = value;
			}
		}

		// 引き継ぎ時用キャラ表示
		public void SetUI(App.WebAPI.CardData data)
		{
			// A cardId of 0 counts as an empty slot and clears the display instead of looking up
			// stats.
			if (data == null || data.cardId == 0)
			{
				ClearUI();
				return;
			}

			SetCardImage (data);

			SetLevel( data.level );

			// Stats are derived from category, card id and level rather than read from the record.
			CardParamUtil.CardParam param = CardParamUtil.GetCardParam( data.category, data.cardId, data.level );

			SetStamina( param.hp );
			SetAttack( param.atk );
			SetDefence( param.def );
			SetCritical( param.critical );
		}

		// ヘルパー時用キャラ表示
		public void SetUI(App.WebAPI.API_GetHelperList.SupportCardData data)
		{
			if (data == null || data.cardId == 0)
			{
				ClearUI();
				return;
			}
			// Re-enables tapping, which ClearUI turns off for OTHER slots.
			SetSlotCardClickEnabled (true);

			SetCardImage (data);

			SetLevel( data.level );

			CardParamUtil.CardParam param = CardParamUtil.GetCardParam( data.category, data.cardId, data.level );

			SetStamina( param.hp );
			SetAttack( param.atk );
			SetDefence( param.def );
			SetCritical( param.critical );
		}

		// 表示のクリア
		public void ClearUI()
		{
			// Clearing passes a blank record of the type that matches the owner; only OTHER slots
			// also have tapping disabled.
			if (_type == OwnerType.MINE) 
			{
				SetCardImage (new App.WebAPI.CardData());
			}
			else
			{
				SetCardImage (new App.WebAPI.API_GetHelperList.SupportCardData());
				SetSlotCardClickEnabled( false );
			}

			SetLevel( INVALID_PARAM );
			SetStamina( INVALID_PARAM );
			SetAttack( INVALID_PARAM );
			SetDefence( INVALID_PARAM );
			SetCritical( INVALID_PARAM );

		}

		public void SetCardImage (App.WebAPI.CardData data)
		{
			if (_UIPartsBillChild == null)
			{
				return;
			}

			if (data != null) 
			{
				_UIPartsBillChild.SetDetail (data);
			}
		}

		public void SetCardImage(App.WebAPI.API_GetHelperList.SupportCardData data)
		{
			if (_UIPartsBillChild == null)
			{
				return;
			}

			// Helper records with a cardId of zero or less are swapped for a blank record, while
			// the CardData overload passes any non-null record through unchanged.
			if (data != null && data.cardId > 0) 
			{
				_UIPartsBillChild.SetDetail (data);
			}
			else
			{
				_UIPartsBillChild.SetDetail (new App.WebAPI.API_GetHelperList.SupportCardData());
			}
		}

		public void SetLevel( int lv )
		{
			if ( _levelText != null )
			{
				// For example, 12 gives "Lv.12", while 0 or -1 gives "Lv.--".
				string str = (lv <= 0) ? "--" : lv.ToString();
				_levelText.text = string.Format( "Lv.{0}", str );
			}
		}

		public void SetStamina( int stamina )
		{
			if ( _staminaText != null )
			{
				// Unlike level, a value of 0 is shown as "0"; only negative values show dashes.
				_staminaText.text = (stamina < 0) ? "----" : stamina.ToString();
			}
		}

		public void SetAttack( int atk )
		{
			if ( _powerText != null )
			{
				_powerText.text = (atk < 0) ? "----" : atk.ToString();
			}
		}

		public void SetDefence( int def )
		{
			if ( _protectText != null )
			{
				_protectText.text = (def < 0) ? "----" : def.ToString();
			}
		}

		public void SetCritical( int critical )
		{
			if ( _criticalText != null )
			{
				_criticalText.text = ( critical < 0 ) ? "----" : critical.ToString();
			}
		}


		private void SetSlotCardClickEnabled( bool isEnable )
		{
			if (_UIPartsBillChild == null) 
			{
				return;
			}

			// Both the standard Button and UIButtonCtrl are toggled if present, so either one can
			// stop handling input.
			UnityEngine.UI.Button btn = _UIPartsBillChild.gameObject.GetComponent <UnityEngine.UI.Button>();
			if (btn != null) 
			{
				btn.enabled = isEnable;
			}
			UIButtonCtrl btn2 = _UIPartsBillChild.gameObject.GetComponent <UIButtonCtrl>();
			if (btn2 != null) 
			{
				btn2.enabled = isEnable;
			}
		}

	}
}
