/*
 * Fills a card detail panel's uGUI widgets with one card's values, or with a before/after
 * comparison in which raised or altered values are tinted blue. CardStatusDisp finds the shared
 * widgets (name, level, exp, stats, limit marks, card icon) under a given root and offers setters
 * that show dashes for out-of-range values. The skill, support and decoration subclasses each pick
 * their own child root, run base Init, find their extra widgets and then call ClearAll. Callers
 * then use SetBeforeData for one card or SetAfterData with both states, and a null param falls
 * back to ClearAll. Every setter reads the widget references that Init stores, so Init must run
 * before any of them.
 */
namespace App.Scene {
	using UnityEngine;
	using System.Collections.Generic;
	// 各種パラメータ表示処理
	public class CardStatusDisp
	{
		/// <summary>
		/// Rich-text format with the same RGB components as UPDATE_PARAM_COLOR, used where only
		/// part of one Text must be tinted, such as the level or max half of "lv/max".
		/// </summary>
		public const string UPDATE_COLOR_TAG = "<color=#3e8fff>{0}</color>";

		/// <summary>
		/// Chosen at Init: SOURCE makes the card icon clickable through UIManager, while any other
		/// mode disables the icon's Button.
		/// </summary>
		public enum eINFO_MODE
		{
			SOURCE,
			RESULT,
		}

		/// <summary>
		/// Sentinel that ClearAll passes to every numeric setter; -1 fails both the "&lt;= 0" and
		/// "&lt; 0" checks, so each field shows dashes.
		/// </summary>
		public static readonly int INVALID_PARAM = -1;
		public static readonly Color UPDATE_PARAM_COLOR = new Color( 0x3e/255f, 0x8f/255f, 0xff/255f );

		protected GameObject _uiParentObj;
		protected GameObject _uiObj;
		protected CombineCard _parent;

		protected UnityEngine.UI.Text _nameText;
		protected UnityEngine.UI.Text _levelText;
		protected UnityEngine.UI.Text _expText;
		protected UnityEngine.UI.Text _staminaText;
		protected UnityEngine.UI.Text _powerText;
		protected UnityEngine.UI.Text _protectText;
		protected UnityEngine.UI.Text _criticalText;
		protected UnityEngine.UI.Image _imageExpGauge;
		/// <summary>
		/// Invoked with the argument 0 from OnSelectBaseCardIconClick; it is only wired up in
		/// SOURCE mode.
		/// </summary>
		protected System.Action<int> _IconClickCallBack;

		/// <summary>
		/// Filled in reverse by Init so that index 0 holds the highest-numbered limit icon that was
		/// found.
		/// </summary>
		protected List<UnityEngine.UI.Image> _limitImageList = new List<UnityEngine.UI.Image>( 0 );
		
		protected UIPartsCardChild _uiPartsCard;
		
		/// <summary>
		/// Sprite source for the limit marks, fetched at the end of Init; SetLimitBreak depends on
		/// it being set.
		/// </summary>
		private UISpriteList LimitSpriteList;

		/// <summary>
		/// A null uiObj returns before any widget is stored, which leaves the setters as no-ops.
		/// Every child path below must exist under uiObj except the limit icons and
		/// UI_Parts_Card_Child, because GetComponent is called directly on each FindChild result.
		/// </summary>
		public virtual void Init( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack )
		{
			if ( uiObj == null )
			{
				return;
			}

			_uiObj = uiObj;
			_IconClickCallBack = iconClickCallBack;

			_nameText = _uiObj.transform.FindChild( "Text_Name" ).GetComponent< UnityEngine.UI.Text >();
			_levelText = _uiObj.transform.FindChild( "Lv/Text_Count" ).GetComponent< UnityEngine.UI.Text >();
			_expText = _uiObj.transform.FindChild( "Lv/Text_Next_Num" ).GetComponent< UnityEngine.UI.Text >();
			_imageExpGauge = _uiObj.transform.FindChild( "EXP_Bar/Bar" ).GetComponent< UnityEngine.UI.Image >();
			_staminaText = _uiObj.transform.FindChild( "Status/Point_Status/Text_Stamina_Num" ).GetComponent< UnityEngine.UI.Text >();
			_powerText = _uiObj.transform.FindChild( "Status/Point_Status/Text_Power_Num" ).GetComponent< UnityEngine.UI.Text >();
			_protectText = _uiObj.transform.FindChild( "Status/Point_Status/Text_Protect_Num" ).GetComponent< UnityEngine.UI.Text >();
			_criticalText = _uiObj.transform.FindChild( "Status/Point_Status/Text_Critical_Num" ).GetComponent< UnityEngine.UI.Text >();
			
			// 逆から覚えさせることでリストの順番を正しくするためにInsertで追加する
			for ( int i = 0 + 1; i <= 3 + 1; i++ )
			{
				// i runs from 1 to 4, so this looks for Limit_Icon_01 through Limit_Icon_04, and
				// any missing icon is skipped without leaving a gap in the list.
				Transform limitMark = _uiObj.transform.FindChild( string.Format( "Limit/Limit_Icon_{0:D2}", i ) );
				if ( limitMark == null )
				{
					continue;
				}
				// If all four icons exist, the list ends as [04, 03, 02, 01], so SetLimitBreak(2)
				// switches on icons 04 and 03.
				_limitImageList.Insert( 0, limitMark.GetComponent< UnityEngine.UI.Image >() );
			}
			
			// The card child is optional; without it _uiPartsCard stays null and SetCardIcon does
			// nothing.
			Transform uiPartsSetTransform = _uiObj.transform.FindChild( "UI_Parts_Card_Child" );
			if ( uiPartsSetTransform != null )
			{
				_uiPartsCard = new UIPartsCardChild( uiPartsSetTransform );
				
				if ( mode == eINFO_MODE.SOURCE )
				{
					// Registers OnSelectBaseCardIconClick on the card child through the UIManager
					// singleton, so tapping the icon runs the callback and the select sound.
					Zenlavan.SingletonGO< Zenlavan.UIManager >.GetInstance( true ).SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, _uiPartsCard.gameObject, new Zenlavan.UIManager.EventCallback( OnSelectBaseCardIconClick ), null, null );
				}
				else
				{
					// Outside SOURCE mode the card child's own Button, if it has one, is disabled
					// so the icon shows but does not react.
					UnityEngine.UI.Button uiPartsCardButton = uiPartsSetTransform.gameObject.GetComponent<UnityEngine.UI.Button>();
					if (uiPartsCardButton != null)
					{
						uiPartsCardButton.enabled = false;
					}
				}
				
				// Set in both modes once the card child exists.
				_uiPartsCard.needShowNew = false;
			}
			
			// Fetched last, after all widgets are found; subclasses call ClearAll only after
			// base.Init returns, so SetLimitBreak already has its sprites.
			LimitSpriteList = Zenlavan.SingletonGO< SpriteManager >.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_LIMIT );
		}

		/// <summary>
		/// Empty here; each subclass overrides it to reset its widgets and calls it at the end of
		/// its own Init.
		/// </summary>
		public virtual void ClearAll()
		{
		}

		// 変更時と変更後の比較表示対応のため2附属
		// 変更前はSetAfterを何も呼ばずSetBefore()だけ呼ばれて使用するかもしれない
		public virtual void SetBeforeData(
			WebAPI.CardData cardData,
			CardParamUtil.CardDetailParam param )
		{
			// オーバーロードされるのでスーパークラスでは何もしない
		}

		public virtual void SetAfterData(
			WebAPI.CardData beforeCard,
			CardParamUtil.CardDetailParam beforeParam,
			WebAPI.CardData afterCard,
			CardParamUtil.CardDetailParam afterParam )
		{
			// オーバーロードされるのでスーパークラスでは何もしない
		}

		public void SetName( string name )
		{
			if ( _nameText != null )
			{
				// An empty name shows "----"; callers pass string.Empty to clear, since Length is
				// read directly from the argument.
				_nameText.text = name.Length <= 0 ? "----" : name;
			}
		}

		public void SetLevel( int lv, bool changed = false )
		{
			if ( _levelText != null )
			{
				// Pads to two digits: 5 becomes "05" and 123 stays "123"; zero or less shows "--".
				// The whole label is tinted through Text.color.
				_levelText.text = lv <= 0 ? "--" : string.Format( "{0:D2}", lv );
				_levelText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// Writes "lv/max" and tints each half separately with rich-text tags, so a level rise and
		/// a max-level rise can be shown independently.
		/// </summary>
		public void SetLevel( int lv, int max, bool changed = false, bool maxChanged = false )
		{
			if ( _levelText != null )
			{
				string lvStr = lv <= 0 ? "--" : string.Format( "{0:D2}", lv );
				// The dash choice for max is driven by lv rather than max: lv -1 with max 50 gives
				// "--/--". With lv 7, max 40 and changed set, the text becomes
				// "<color=#3e8fff>07</color>/40".
				string maxStr = lv <= 0 ? "--" : string.Format( "{0:D2}", max );
				
				// 変更がある場合は色を変える
				if ( changed )
				{
					lvStr = string.Format( CardStatusDisp.UPDATE_COLOR_TAG, lvStr );
				}
				if ( maxChanged )
				{
					maxStr = string.Format( CardStatusDisp.UPDATE_COLOR_TAG, maxStr );
				}
				
				_levelText.text = string.Format( "{0}/{1}", lvStr, maxStr );
			}
		}

		public void SetNextLevelExp( int exp, bool changed = false )
		{
			if ( _expText != null )
			{
				// Callers pass the remaining exp (next level exp minus current exp); for example
				// 1200 - 1150 shows 50, while a result of zero or less shows "----".
				_expText.text = exp <= 0 ? "----" : exp.ToString();
				_expText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}
		
		/// <summary>
		/// Switches the first limit entries of the list to the ON sprite and the rest to OFF;
		/// INVALID_PARAM turns every mark OFF. The changed flag is not used.
		/// </summary>
		public void SetLimitBreak( int limit, bool changed = false )
		{
			if ( _limitImageList == null )
			{
				return;
			}
			for ( int i = 0; i < _limitImageList.Count ; i++ )
			{
				_limitImageList[ i ].sprite =  i < limit ? LimitSpriteList.Get( "UI_Cmm_Limit_ON" ) : LimitSpriteList.Get( "UI_Cmm_Limit_OFF" );
			}

			// MEMO:Limit突破部分の色変更は未対応
			// 色変えるならスプライト上で対応する必要がありそうです
		}

		public void SetStamina( int stamina, bool changed = false )
		{
			if ( _staminaText != null )
			{
				// This check is "< 0", unlike level and exp, so a stamina of 0 shows "0" rather
				// than dashes; attack, defence and critical behave the same way.
				_staminaText.text = stamina < 0 ? "----" : stamina.ToString();
				_staminaText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		public void SetAttack( int atk, bool changed = false )
		{
			if ( _powerText != null )
			{
				_powerText.text = atk < 0 ? "----" : atk.ToString();
				_powerText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		public void SetDefence( int def, bool changed = false )
		{
			if ( _protectText != null )
			{
				_protectText.text = def < 0 ? "----" : def.ToString();
				_protectText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		public void SetCritical( int critical, bool changed = false )
		{
			if ( _criticalText != null )
			{
				_criticalText.text = critical < 0 ? "----" : critical.ToString();
				_criticalText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// A current at or above max fills the bar completely; otherwise the ratio comes from
		/// getGaugeValue. For example, current 150 between 100 and 200 gives 0.5, and ClearAll's 0,
		/// 0, 100 gives an empty bar.
		/// </summary>
		public void SetExpGauge( int current, int min, int max )
		{
			if ( _imageExpGauge != null )
			{
				_imageExpGauge.fillAmount = max <= current ? 1.0f : getGaugeValue( current, min, max );
			}
		}

		// 数値からゲージ割合を計算する
		private float getGaugeValue( float value, float min, float max )
		{
			// Computed in float, so min equal to max does not throw: a current below max then
			// gives a negative number over zero, which is negative infinity and clamps to 0.
			return Mathf.Clamp( ( value - min ) / ( max - min ), 0.0f, 1.0f );
		}

		// 据わりCard情報設定
		public void SetCardIcon( WebAPI.CardData data )
		{
			if ( _uiPartsCard == null )
			{
				return;
			}

			// A null card is replaced by a new empty CardData, so clearing still redraws the icon
			// in a blank state instead of leaving the previous card.
			_uiPartsCard.SetDetail( data != null ? data : new WebAPI.CardData() );
		}
		
		/// <summary>
		/// Matches the UIManager EventCallback signature that Init registers in SOURCE mode; it
		/// runs the callback with 0, plays the select sound and returns null.
		/// </summary>
		public object OnSelectBaseCardIconClick(GameObject target, object[] param )
		{
			if ( _IconClickCallBack != null )
			{
				_IconClickCallBack( 0 );
			}
			
			SoundPlayer.SELECT();

			return null;
		}
	}

	// 各種パラメータ表示処理(スキルカード用)
	public class SkillCardStatusDisp : CardStatusDisp
	{
		
		/// <summary>
		/// Pairs a status icon's Animator, which receives the "IN" and "Out" triggers, with its
		/// label Text, which receives the change tint.
		/// </summary>
		public class AttackEnemyStatus
		{
			public Animator animator;
			public UnityEngine.UI.Text text;
		}
		private UnityEngine.UI.Text _cooltimeText;	// 風味パラメータは消し（51面）、CoolTime関連は元のまま残す
		private UnityEngine.UI.Text _skillText;

		// 敵に与える効果
		private Dictionary< string, AttackEnemyStatus > _inEnemyStatusDic;	// 状態付与.アニメータの名前と文字列が使用できていたら、勝手に変更する仕様だったけど、うまくできないので、自力指定する
		// MEMO:状態付与は12/12現在、3種いつからアニメーションに追加か不明なので、固定
		private string[] statusTypes = new string[] { "TATA", "UKI", "BUTT" };

		/// <summary>
		/// Single icon whose label text is rewritten from outEnemyStatus, unlike the fixed set of
		/// in-status icons.
		/// </summary>
		private AttackEnemyStatus _outEnemyStatus;	// 状態変化効果

		/// <summary>
		/// Runs the overriding Init below, which in turn runs base.Init and ClearAll.
		/// </summary>
		public SkillCardStatusDisp( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack  )
		{
			Init( uiObj, mode, iconClickCallBack );
		}

		public override void Init( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack  )
		{
			if ( uiObj == null )
			{
				return;
			}

			// Every base widget path is resolved relative to this child, so the panel root passed
			// in must contain UI_Parts_CardSkill_Child.
			GameObject _parentUiObj = uiObj.transform.FindChild( "UI_Parts_CardSkill_Child" ).gameObject;
			base.Init( _parentUiObj, mode, iconClickCallBack );

			_cooltimeText = _parentUiObj.transform.FindChild( "CoolTime/Text_CoolTime_Num" ).GetComponent< UnityEngine.UI.Text >();
			// パラメータ名を文言差し込みで差し換え
			UnityEngine.UI.Text fuzzyTextObj = _parentUiObj.transform.FindChild( "CoolTime/Text_CoolTime" ).GetComponent< UnityEngine.UI.Text >();
			// Replaces the cool-time label with localized text from the LocalizeManager text
			// mapper.
			fuzzyTextObj.text = Zenlavan.Singleton< LocalizeManager >.GetInstance( true ).TextMapper.GetText( "1850.CardStatus_CoolTime" );

			_inEnemyStatusDic = new Dictionary< string, AttackEnemyStatus >();
			// Builds one entry per statusTypes element: element i is bound to Icon_IN_0{i+1} and
			// keyed by its string. Dictionary.Add relies on the three strings being distinct.
			for ( int i = 0; i < statusTypes.Length; ++i )
			{
				GameObject inEnemyStatusIcon = _parentUiObj.transform.FindChild( string.Format( "Skill_Details/Icon_IN_{0:D2}", i + 1 ) ).gameObject; // 出る
				AttackEnemyStatus inEnemyStatus = new AttackEnemyStatus();
				inEnemyStatus.animator = inEnemyStatusIcon.GetComponent< Animator >();
				inEnemyStatus.text = inEnemyStatusIcon.transform.FindChild( "Text" ).GetComponent<UnityEngine.UI.Text>();
				_inEnemyStatusDic.Add( statusTypes[ i ], inEnemyStatus );
			}

			GameObject outEnemyStatusIcon = _parentUiObj.transform.FindChild( "Skill_Details/Icon_Out_01" ).gameObject; // 状態変化
			_outEnemyStatus = new AttackEnemyStatus();
			_outEnemyStatus.animator = outEnemyStatusIcon.GetComponent< Animator >();
			_outEnemyStatus.text = outEnemyStatusIcon.transform.FindChild( "Text" ).GetComponent<UnityEngine.UI.Text>();

			// スプライトの名前と別言語にした際のファイル名の関連性がないので諦め
			_skillText = _parentUiObj.transform.FindChild( "Skill_Details/Text_Skill" ).GetComponent< UnityEngine.UI.Text >();

			// Resets every field to dashes and blank, and triggers "Out" on all status icons.
			ClearAll();
		}

		// 再利用可能ターン設定
		public void SetCoolTime( int cooltime, bool changed = false )
		{
			if ( _cooltimeText != null )
			{
				_cooltimeText.text = cooltime < 0 ? "----" : cooltime.ToString();
				_cooltimeText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR :Color.white;
			}
		}

		// 対象敵にかかる状態(付与)変更
		public void SetInEnemyStatus ( ref List< string > keys )
		{
			if ( keys == null )
			{
				return;
			}

			foreach ( var statusType in statusTypes )
			{
				SetInEnemyStatus( statusType, keys.Contains( statusType ) );
			}
		}

		/// <summary>
		/// An unknown key is ignored. The animator trigger and the label tint are applied
		/// independently, and each is skipped when its component is missing.
		/// </summary>
		public void SetInEnemyStatus ( string key, bool isEnable, bool isChanged = false )
		{
			if ( _inEnemyStatusDic == null || _inEnemyStatusDic.Count <= 0 )
			{
				return;
			}
			
			if ( _inEnemyStatusDic.ContainsKey( key ) )
			{
				if ( _inEnemyStatusDic[ key ].animator != null )
				{
					if ( isEnable )
					{
						_inEnemyStatusDic[ key ].animator.SetTrigger( "IN" );
					}
					else
					{
						_inEnemyStatusDic[ key ].animator.SetTrigger( "Out" );
					}
				}

				if ( _inEnemyStatusDic[ key ].text != null )
				{
					_inEnemyStatusDic[ key ].text.color = isChanged ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
				}

			}
		}

		public void SetInEnemyStatusAfter( List< string > afterKeys, List< string > beforeKeys )
		{
			if ( afterKeys == null )
			{
				return;
			}

			foreach ( var statusType in statusTypes )
			{
				// Only a status newly gained is tinted: before "TATA" and after "TATA,UKI" tints
				// only UKI. A null beforeKeys tints nothing, and a lost status just plays "Out".
				bool isChanged = beforeKeys != null && !beforeKeys.Contains( statusType ) && afterKeys.Contains( statusType );
				SetInEnemyStatus( statusType, afterKeys.Contains( statusType ), isChanged );
			}
		}

		// 対象者にかかる状態(付与)変更
		public void SetOutEnemyStatus ( string key, bool changed = false )
		{
			if ( _outEnemyStatus == null )
			{
				return;
			}
			
			// An empty result from ConvertStatusCharacterMark means no status: the icon plays
			// "Out" and returns early, keeping its old label. If there is no animator, the empty
			// text is written instead.
			string icon = CardParamUtil.ConvertStatusCharacterMark( key );
			if ( _outEnemyStatus.animator != null )
			{
				// 付与無しならアウト、付与ありならインを指定する
				if ( icon == string.Empty )
				{
					_outEnemyStatus.animator.SetTrigger( "Out" );
					return;
				}
				else
				{
					_outEnemyStatus.animator.SetTrigger( "IN" );
				}
			}
			
			// 名前書き換え
			if ( _outEnemyStatus.text != null )
			{
				// The converted mark, not the raw key, becomes the label text.
				_outEnemyStatus.text.text = icon;
				_outEnemyStatus.text.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		// スキル効果テキスト設定
		public void SetSkillText( string text )
		{
			if ( _skillText != null )
			{
				_skillText.text = text;
			}
		}

		// スキルカード詳細情報全クリア
		public override void ClearAll()
		{
			// Uses INVALID_PARAM so each numeric setter shows dashes, and a null icon so
			// SetCardIcon draws an empty card.
			SetCardIcon( null );
			SetName( string.Empty );
			SetLevel( CardStatusDisp.INVALID_PARAM, CardStatusDisp.INVALID_PARAM );
			SetNextLevelExp( CardStatusDisp.INVALID_PARAM );
			SetLimitBreak( CardStatusDisp.INVALID_PARAM );
			SetStamina( CardStatusDisp.INVALID_PARAM );
			SetAttack( CardStatusDisp.INVALID_PARAM );
			SetDefence( CardStatusDisp.INVALID_PARAM );
			SetCritical( CardStatusDisp.INVALID_PARAM );
			SetCoolTime( CardStatusDisp.INVALID_PARAM );
			// ゲージは空を表示しておきたい
			SetExpGauge( 0, 0, 100 );
			// 敵にかかるバッドステータス
			var keys = new List< string >() { string.Empty, string.Empty, string.Empty };
			// Three empty keys match no status type, so every in-status icon receives "Out".
			SetInEnemyStatus( ref keys );
			SetOutEnemyStatus( string.Empty );
			// スキルテキスト
			SetSkillText( string.Empty );
		}

		// データ引渡し
		public override void SetBeforeData(
			WebAPI.CardData cardData,
			CardParamUtil.CardDetailParam param )
		{
			// Only param is checked; cardData must be non-null whenever param is, since its level,
			// exp and awakeCnt are read directly.
			if ( param == null )
			{
				ClearAll();
				return;
			}

			// スキルカード詳細表示情報設定
			SetCardIcon( cardData );
			SetName( param.name );
			SetLevel( cardData.level, param.maxLevel );
			SetNextLevelExp( param.nextLvExp - cardData.exp );
			SetLimitBreak( cardData.awakeCnt );
			SetStamina( param.hp );
			SetAttack( param.atk );
			SetDefence( param.def );
			SetCritical( param.critical );
			SetCoolTime( param.coolTime );
			SetExpGauge( cardData.exp, param.curtLvExp, param.nextLvExp );

			// 敵にかかるバッドステータス
			var keysin = new List< string >( param.inEnemyStatus.Split( ',' ) );
			SetInEnemyStatus( ref keysin );
			SetOutEnemyStatus( param.outEnemyStatus );
			// スキルテキスト
			SetSkillText( param.comment );
		}

		public override void SetAfterData(
			WebAPI.CardData beforeCard,
			CardParamUtil.CardDetailParam beforeParam,
			WebAPI.CardData afterCard,
			CardParamUtil.CardDetailParam afterParam )
		{
			// Only beforeParam is checked; beforeCard, afterCard and afterParam must also be
			// non-null. Numeric tints mark increases only: hp 300 to 320 is tinted, 320 to 300 is
			// not.
			if ( beforeParam == null )
			{
				ClearAll();
				return;
			}
			
			// スキルカード詳細表示情報設定
			SetCardIcon( afterCard );
			SetName( afterParam.name );
			SetLevel( afterCard.level, afterParam.maxLevel, beforeCard.level < afterCard.level, beforeParam.maxLevel < afterParam.maxLevel );
			SetNextLevelExp( afterParam.nextLvExp - afterCard.exp );
			SetLimitBreak( afterCard.awakeCnt );
			SetStamina( afterParam.hp, beforeParam.hp < afterParam.hp );
			SetAttack( afterParam.atk, beforeParam.atk < afterParam.atk );
			SetDefence( afterParam.def, beforeParam.def < afterParam.def );
			SetCritical( afterParam.critical, beforeParam.critical < afterParam.critical );
			// Cool time is tinted when it rises, by the same "before < after" rule as the other
			// numbers.
			SetCoolTime( afterParam.coolTime, beforeParam.coolTime < afterParam.coolTime );
			SetExpGauge( afterCard.exp, afterParam.curtLvExp, afterParam.nextLvExp );

			// 敵にかかるバッドステータス
			var keysin = new List< string >( afterParam.inEnemyStatus.Split( ',' ) );
			var beforeKeysin = new List< string >( beforeParam.inEnemyStatus.Split( ',' ) );
			SetInEnemyStatusAfter( keysin, beforeKeysin );
			// The out-status label is tinted whenever its key differs from before, in either
			// direction.
			SetOutEnemyStatus( afterParam.outEnemyStatus, afterParam.outEnemyStatus != beforeParam.outEnemyStatus );
			// スキルテキスト
			SetSkillText( afterParam.comment );
		}

	}

	/// <summary>
	/// Support-card panel: adds a usage count and three effect description texts to the shared
	/// widgets.
	/// </summary>
	public class SupportCardStatusDisp : CardStatusDisp
	{
		protected UnityEngine.UI.Text _usageCountText;
		protected UnityEngine.UI.Text[] _informationTexts;

		public SupportCardStatusDisp( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack )
		{
			Init( uiObj, mode, iconClickCallBack );
		}

		public override void Init( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack )
		{
			if ( uiObj == null )
			{
				return;
			}

			// Base widgets are resolved under UI_Parts_CardAssist_Child, which must exist under
			// the given root.
			GameObject _parentUiObj = uiObj.transform.FindChild( "UI_Parts_CardAssist_Child" ).gameObject;
			base.Init( _parentUiObj, mode, iconClickCallBack );

			_usageCountText = _parentUiObj.transform.FindChild( "Frequency/Text_UsageFrequency_Num" ).GetComponent< UnityEngine.UI.Text >();

			// サポートカードはテキストを別で持っているのでその対応
			string[] textPath = { "Text01/Text", "Text02/Text", "Text03/Text" };
			_informationTexts = new UnityEngine.UI.Text[ textPath.Length ];
			for ( int i = 0; i < textPath.Length; ++i )
			{
				// The three effect texts are stored in path order, so index 0 is Text01; all three
				// paths must exist.
				_informationTexts[ i ] = _parentUiObj.transform.FindChild( textPath[ i ] ).GetComponent< UnityEngine.UI.Text >();
			}

			ClearAll();
		}

		// 使用可能カウント設定
		public void SetUsageCount( int count, bool changed = false )
		{
			if ( _usageCountText != null )
			{
				_usageCountText.text = count < 0 ? "----" : count.ToString();
				_usageCountText.color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		// 効果説明テキスト設定
		public void SetInformationText( int index, string text, bool changed = false )
		{
			// Indexes outside the three stored texts are dropped silently, so ability slots beyond
			// the third have nowhere to be shown.
			if ( _informationTexts != null && 0 <= index && index < _informationTexts.Length )
			{
				// An empty description shows "----", which is how missing ability slots appear.
				_informationTexts[ index ].text = text.Length <= 0 ? "----" : text;
				_informationTexts[ index ].color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		// サポートカード詳細情報全クリア
		public override void ClearAll()
		{
			// SupportCard
			SetCardIcon( null );
			SetName( string.Empty );
			SetLevel( CardStatusDisp.INVALID_PARAM, CardStatusDisp.INVALID_PARAM );
			SetNextLevelExp( CardStatusDisp.INVALID_PARAM );
			SetLimitBreak( CardStatusDisp.INVALID_PARAM );
			SetStamina( CardStatusDisp.INVALID_PARAM );
			SetAttack( CardStatusDisp.INVALID_PARAM );
			SetDefence( CardStatusDisp.INVALID_PARAM );
			SetCritical( CardStatusDisp.INVALID_PARAM );
			// ゲージは空を表示しておきたい
			SetExpGauge( 0, 0, 100 );
			// サポートカード特有処理設定
			SetUsageCount( CardStatusDisp.INVALID_PARAM );
			// 効果
			SetInformationText( 0, string.Empty );
			SetInformationText( 1, string.Empty );
			SetInformationText( 2, string.Empty );
		}

		// データ引渡し
		public override void SetBeforeData(
			WebAPI.CardData cardData,
			CardParamUtil.CardDetailParam param )
		{
			if ( param == null )
			{
				ClearAll();
				return;
			}

			SetCardIcon( cardData );
			SetName( param.name );
			SetLevel( cardData.level, param.maxLevel );
			SetNextLevelExp( param.nextLvExp - cardData.exp );
			SetLimitBreak( cardData.awakeCnt );
			SetStamina( param.hp );
			SetAttack( param.atk );
			SetDefence( param.def );
			SetCritical( param.critical );
			SetExpGauge( cardData.exp, param.curtLvExp, param.nextLvExp );

			// サポートカードは使用回数、詳細があるので、そこをセットする
			SetUsageCount( param.usageCount );
			// Slots beyond the length of abilityDescs, or every slot when it is null, are filled
			// with empty text and so show dashes.
			for ( int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i )
			{
				string text = param.abilityDescs != null && param.abilityDescs.Length > i ? param.abilityDescs[ i ] : string.Empty;
				SetInformationText( i, text );
			}
		}

		// データ引渡し
		public override void SetAfterData(
			WebAPI.CardData beforeCard,
			CardParamUtil.CardDetailParam beforeParam,
			WebAPI.CardData afterCard,
			CardParamUtil.CardDetailParam afterParam )
		{
			if ( beforeParam == null )
			{
				ClearAll();
				return;
			}
			
			SetCardIcon( afterCard );
			SetName( afterParam.name );
			SetLevel( afterCard.level, afterParam.maxLevel, beforeCard.level < afterCard.level, beforeParam.maxLevel < afterParam.maxLevel );
			SetNextLevelExp( afterParam.nextLvExp - afterCard.exp );
			SetLimitBreak( afterCard.awakeCnt );
			SetStamina( afterParam.hp, beforeParam.hp < afterParam.hp );
			SetAttack( afterParam.atk, beforeParam.atk < afterParam.atk );
			SetDefence( afterParam.def, beforeParam.def < afterParam.def );
			SetCritical( afterParam.critical, beforeParam.critical < afterParam.critical );
			SetExpGauge( afterCard.exp, afterParam.curtLvExp, afterParam.nextLvExp );

			// The usage count is written without a change tint.
			SetUsageCount( afterParam.usageCount );
			for ( int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i )
			{
				string beforeText = beforeParam.abilityDescs != null && beforeParam.abilityDescs.Length > i ? beforeParam.abilityDescs[ i ] : string.Empty;
				string afterText = afterParam.abilityDescs != null && afterParam.abilityDescs.Length > i ? afterParam.abilityDescs[ i ] : string.Empty;
				// Descriptions are tinted whenever the text differs in either direction, unlike
				// the numeric fields, which are tinted only on an increase.
				SetInformationText( i, afterText, beforeText != afterText );
			}
		}
	}

	/// <summary>
	/// Decoration-card panel: uses only the icon, the name and three effect texts; the shared level
	/// and stat widgets are only ever reset to dashes by ClearAll.
	/// </summary>
	public class DecorationCardStatusDisp : CardStatusDisp
	{
		protected UnityEngine.UI.Text[] _informationTexts;

		public DecorationCardStatusDisp( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack )
		{
			Init( uiObj, mode, iconClickCallBack );
		}

		public override void Init( GameObject uiObj, eINFO_MODE mode, System.Action<int> iconClickCallBack )
		{
			if ( uiObj == null )
			{
				return;
			}

			// Base widgets are resolved under UI_Parts_CardDecoration_Child, which must exist
			// under the given root.
			GameObject _parentUiObj = uiObj.transform.FindChild( "UI_Parts_CardDecoration_Child" ).gameObject;
			base.Init( _parentUiObj, mode, iconClickCallBack );

			// テキストを別で持っているのでその対応
			string[] textPath = { "Text01/Text", "Text02/Text", "Text03/Text" };
			_informationTexts = new UnityEngine.UI.Text[ textPath.Length ];
			for ( int i = 0; i < textPath.Length; ++i )
			{
				_informationTexts[ i ] = _parentUiObj.transform.FindChild( textPath[ i ] ).GetComponent< UnityEngine.UI.Text >();
			}

			ClearAll();
		}

		// 効果説明テキスト設定
		public void SetInformationText( int index, string text, bool changed = false )
		{
			if ( _informationTexts != null && 0 <= index && index < _informationTexts.Length )
			{
				// An empty description shows "----", and an index outside the three texts is
				// ignored.
				_informationTexts[ index ].text = text.Length <= 0 ? "----" : text;
				_informationTexts[ index ].color = changed ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		// デコレーションカード詳細情報全クリア
		public override void ClearAll()
		{
			// DecorationCard
			SetCardIcon( null );
			SetName( string.Empty );
			SetLevel( CardStatusDisp.INVALID_PARAM, CardStatusDisp.INVALID_PARAM );
			SetNextLevelExp( CardStatusDisp.INVALID_PARAM );
			SetLimitBreak( CardStatusDisp.INVALID_PARAM );
			SetStamina( CardStatusDisp.INVALID_PARAM );
			SetAttack( CardStatusDisp.INVALID_PARAM );
			SetDefence( CardStatusDisp.INVALID_PARAM );
			SetCritical( CardStatusDisp.INVALID_PARAM );
			// ゲージは空を表示しておきたい
			SetExpGauge( 0, 0, 100 );
			// 効果
			SetInformationText( 0, string.Empty );
			SetInformationText( 1, string.Empty );
			SetInformationText( 2, string.Empty );
		}

		// データ引渡し
		public override void SetBeforeData(
			WebAPI.CardData cardData,
			CardParamUtil.CardDetailParam param )
		{
			if ( param == null )
			{
				ClearAll();
				return;
			}

			// Level, stats, limit marks and gauge are not written here, so they keep whatever the
			// last ClearAll left on them.
			SetCardIcon( cardData );
			SetName( param.name );

			// 効果
			for ( int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i )
			{
				string text = param.abilityDescs != null && param.abilityDescs.Length > i ? param.abilityDescs[ i ] : string.Empty;
				SetInformationText( i, text );
			}
		}

		// データ引渡し
		public override void SetAfterData(
			WebAPI.CardData beforeCard,
			CardParamUtil.CardDetailParam beforeParam,
			WebAPI.CardData afterCard,
			CardParamUtil.CardDetailParam afterParam )
		{
			if ( beforeParam == null )
			{
				ClearAll();
				return;
			}
			
			SetCardIcon( afterCard );
			SetName( afterParam.name );

			// 効果
			for ( int i = 0; i < CardParamUtil.MAX_ABILITY_COUNT; ++i )
			{
				string beforeText = beforeParam.abilityDescs != null && beforeParam.abilityDescs.Length > i ? beforeParam.abilityDescs[ i ] : string.Empty;
				string afterText = afterParam.abilityDescs != null && afterParam.abilityDescs.Length > i ? afterParam.abilityDescs[ i ] : string.Empty;
				// Each slot is tinted when its text differs from the before text, with missing
				// slots treated as empty on both sides.
				SetInformationText( i, afterText, beforeText != afterText );
			}
		}
	}
}
