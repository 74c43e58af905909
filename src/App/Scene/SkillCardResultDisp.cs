/*
 * A skill-card version of the result display. Its constructor runs the base Init plus its own
 * lookups for a cool-time value, three enemy-status icons keyed by the statusTypes strings, one
 * out-status icon and a skill description, then blanks everything through ClearAll. SetData shows
 * the card's starting parameters. During the gauge animation the base class calls
 * UpdateAtLevelUpStatus for each level gained; it fetches that level's parameters from
 * CardParamUtil and highlights each stat that rose above baseCardParam. SetResultStatus and
 * SetFinalResultStatus show the end state, including newly gained enemy statuses, and both read
 * the ResultStatus stored by SetData, so SetData must come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using App.WebAPI;

namespace App.Scene
{
	public class SkillCardResultDisp : CardResultDisp
	{
		// 有効になるステータス
		private	string[]	statusTypes	= new string[]{ "TATA", "UKI", "BUTT" };

		private	Text			_cooltimeText;					// クールタイム
		/// <summary>
		/// Keyed by each statusTypes string, bound in the same order as Icon_IN_01 to Icon_IN_03.
		/// </summary>
		private	Dictionary< string, Animator >	_inEnemyStatusAnimatorDic;		// 付与可能
		private	Animator		_outEnemyStatusAnimator;		// 無限状態
		private	Text			_outEnemyStatusText;			// 無限状態
		private	Text			_skillText;						// スキル説明
		
		private	Dictionary< string, AttackEnemyStatus >	_inEnemyStatusDic;		// 付与可能
		private	AttackEnemyStatus		_outEnemyStatus;		// 無限状態

		/// <summary>
		/// 素材カードに表示する勢力情報など
		/// </summary>
		public class AttackEnemyStatus
		{
			public	Animator	animator;
			public	Text		text;
		}

		/// <summary>
		/// Calls the virtual Init, which resolves to the override below; the base parameterless
		/// constructor runs first and does nothing.
		/// </summary>
		public SkillCardResultDisp( GameObject uiObj, eRESULT_MODE mode, GameObject announceAnimObj )
		{
			// 初期化し直し
			Init( uiObj, mode, announceAnimObj );
		}
		
		/// <summary>
		/// UIが持っている情報を元に表示の初期化
		/// </summary>
		public override void Init( GameObject uiObj, eRESULT_MODE mode, GameObject announceAnimObj )
		{
			// Needed because the lookups below use uiObj directly; the null check inside base.Init
			// only returns from base.Init itself.
			if( uiObj == null )
			{
				return;
			}
			base.Init( uiObj, mode, announceAnimObj );

			_cooltimeText		= uiObj.transform.FindChild( "CoolTime/Text_CoolTime_Num" ).GetComponent< Text >();
			Text	cooltimeText	= uiObj.transform.FindChild( "CoolTime/Text_CoolTime" ).GetComponent< Text >();
			// The label comes from the localization table; the number beside it is set through
			// SetCoolTime.
			cooltimeText.text	= LocalizeManager.GetInstance().TextMapper.GetText( "1850.CardStatus_CoolTime" );

			_inEnemyStatusDic	= new Dictionary<string, AttackEnemyStatus>();
			// The i-th statusTypes entry binds to Icon_IN_0(i+1), so TATA maps to Icon_IN_01 and
			// BUTT to Icon_IN_03; a new type needs a matching icon under Skill_Details.
			for( int i = 0; i < statusTypes.Length; ++i )
			{
				GameObject	statusObj	= uiObj.transform.FindChild( string.Format( "Skill_Details/Icon_IN_{0:D2}", ( i + 1 ) ) ).gameObject;
				AttackEnemyStatus	attackStatus	= new AttackEnemyStatus();
				attackStatus.animator	= statusObj.GetComponent< Animator >();
				attackStatus.text		= statusObj.transform.FindChild( "Text" ).GetComponent< Text >();
				// Add throws on a duplicate key, so the statusTypes entries must stay distinct.
				_inEnemyStatusDic.Add( statusTypes[ i ], attackStatus );
			}
			
			GameObject	outStatusObj		= uiObj.transform.FindChild( "Skill_Details/Icon_Out_01" ).gameObject;
			_outEnemyStatus				= new AttackEnemyStatus();
			_outEnemyStatus.animator	= outStatusObj.GetComponent< Animator >();
			_outEnemyStatus.text		= outStatusObj.transform.FindChild( "Text" ).GetComponent< Text >();

			_skillText			= uiObj.transform.FindChild( "Skill_Details/Text_Skill" ).GetComponent< Text >();

			// Blanks every field, so the UI shows dashes until SetData runs.
			ClearAll();
		}

		public override void ClearAll()
		{
			// INVALID_PARAM is -1, which each setter shows as dashes; both the level and the max
			// are dashed because lv is below 1.
			SetLevel( INVALID_PARAM, INVALID_PARAM );
			SetNextLevelExp( INVALID_PARAM );
			// A limit of -1 turns every limit icon off.
			SetLimitBreak( INVALID_PARAM );
			SetStamina( INVALID_PARAM );
			SetAttack( INVALID_PARAM );
			SetDefence( INVALID_PARAM );
			SetCritical( INVALID_PARAM );
			SetCoolTime( INVALID_PARAM );
			// A value of 0 in a 0 to 100 range gives an empty bar.
			SetExpGauge( 0.0f, 0.0f, 100.0f );
			SetSkillText( string.Empty );
		}

		/// <summary>
		/// 攻撃クールタイム
		/// </summary>
		/// <param name="cooltime"></param>
		public void SetCoolTime( int cooltime, bool changed = false )
		{
			if( _cooltimeText != null )
			{
				_cooltimeText.text	= ( cooltime < 0 ) ? "----" : cooltime.ToString();
				_cooltimeText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// 付与される敵勢力の設定
		/// </summary>
		/// <param name="keys">Keys.</param>
		public void SetInEnemyStatus( ref List< string > keys )
		{
			// keys is passed by ref but never reassigned; a null list leaves the icons as they
			// were.
			if( keys == null )
			{
				return;
			}
			foreach( string type in statusTypes )
			{
				// Every known type gets a trigger, IN when it is listed and Out otherwise; listed
				// keys that are not in statusTypes are ignored.
				SetInEnemyStatus( type, keys.Contains( type ) );
			}
		}

		/// <summary>
		/// 個別に付与される勢力の設定
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="isEnable">If set to <c>true</c> is enable.</param>
		/// <param name="isChanged">If set to <c>true</c> is changed.</param>
		public void SetInEnemyStatus( string key, bool isEnable, bool isChanged = false )
		{
			// With no bound icons nothing happens, and keys outside the dictionary are ignored.
			if( _inEnemyStatusDic == null || _inEnemyStatusDic.Count <= 0 )
			{
				return;
			}
			if( _inEnemyStatusDic.ContainsKey( key ) )
			{
				if( _inEnemyStatusDic[ key ].animator != null )
				{
					if( isEnable )
					{
						_inEnemyStatusDic[ key ].animator.SetTrigger( "IN" );
					}
					else
					{
						_inEnemyStatusDic[ key ].animator.SetTrigger( "Out" );
					}
				}
				if( _inEnemyStatusDic[ key ].text != null )
				{
					// Only the text colour marks a change; the icon plays the same trigger either
					// way.
					_inEnemyStatusDic[ key ].text.color = ( isChanged ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
				}
			}
		}

		/// <summary>
		/// リザルト用の付与される予定の敵勢力の設定
		/// </summary>
		/// <param name="afterKeys">結果で付与される敵勢力.</param>
		/// <param name="beforeKeys">合成前の敵勢力.</param>
		public void SetInEnemyStatusAfter( List< string > afterKeys, List< string > beforeKeys )
		{
			if( afterKeys == null )
			{
				return;
			}
			foreach( string type in statusTypes )
			{
				// A type counts as changed only when it is new, meaning absent before and present
				// after; a null beforeKeys highlights nothing. For example, before {TATA} and
				// after {TATA, UKI} highlights only UKI.
				bool	changedFlag	= beforeKeys != null && !beforeKeys.Contains( type ) && afterKeys.Contains( type );
				SetInEnemyStatus( type, afterKeys.Contains( type ), changedFlag );
			}
		}

		/// <summary>
		/// 付与される敵勢力の設定
		/// </summary>
		/// <param name="key"></param>
		public void SetOutEnemyStatus( string key, bool changed = false )
		{
			if( _outEnemyStatus == null )
			{
				return;
			}
			// CardParamUtil converts the key into display text; an empty result means there is no
			// out-status.
			string	conversionKey	= CardParamUtil.ConvertStatusCharacterMark( key );
			if( _outEnemyStatus.animator != null )
            {
				// With an animator present, an empty result plays Out and returns, leaving the old
				// text in place; without an animator the text is set to the empty string instead.
				if( conversionKey == string.Empty )
				{
					_outEnemyStatus.animator.SetTrigger( "Out" );
					return;
				}
				else
				{
					_outEnemyStatus.animator.SetTrigger( "IN" );
				}
            }
            if( _outEnemyStatus.text != null )
            {
				_outEnemyStatus.text.text	= conversionKey;
				_outEnemyStatus.text.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
            }
		}

		/// <summary>
		/// スキル説明の置き換えテキスト
		/// </summary>
		/// <param name="text"></param>
		public void SetSkillText( string text )
		{
			if( _skillText != null )
			{
				_skillText.text	= text;
			}
		}

		// カードの情報からステータス表示を行う
		public override void SetData( CardData data, ResultStatus status )
		{
			// A null card leaves the display unchanged; status must be non-null because
			// base.SetData reads it.
			if( data == null )
			{
				return;
			}

			base.SetData( data, status );

			CardParamUtil.CardDetailParam	paramData	= status.baseCardParam;

			SetLevel( paramData.level, paramData.maxLevel );
			// Remaining experience is the next threshold minus the card's current exp, so
			// nextLvExp 500 with exp 420 shows 80.
			SetNextLevelExp( paramData.nextLvExp - data.exp );
			SetLimitBreak( paramData.awakeCnt );
			SetStamina( paramData.hp );
			SetAttack( paramData.atk );
			SetDefence( paramData.def );
			SetCritical( paramData.critical );
			SetCoolTime( paramData.coolTime );

			// Draws the bar at the card's own exp within the span of its current level.
			SetExpGauge( data.exp, paramData.curtLvExp, paramData.nextLvExp );
			
			// Split does not trim, so entries must be comma-separated with no spaces to match
			// statusTypes; an empty string gives one empty entry, which matches nothing and turns
			// every icon Out.
			List< string >	inEnemyList	= new List< string >( paramData.inEnemyStatus.Split( new char[]{ ',' } ) );
			SetInEnemyStatus( ref inEnemyList );
			SetOutEnemyStatus( paramData.outEnemyStatus );
			
			SetSkillText( paramData.comment );
		}

		/// <summary>
		/// Called by the base class each time the bar fills; awakeCount arrives already capped at
		/// 4.
		/// </summary>
		public override void UpdateAtLevelUpStatus( int category, int cardId, int level, int awakeCount, int exp = 0 )
		{
			// パラメータの更新
			CardParamUtil.CardDetailParam	paramData	= CardParamUtil.GetCardDetailParam( category, cardId, level, awakeCount );

			// Each flag compares the new value with baseCardParam rather than with the previous
			// level, so once a stat has risen it stays highlighted on every later level.
			SetLevel( level, paramData.maxLevel, ( _resultStatus.baseCardParam.level < level ), ( _resultStatus.baseCardParam.maxLevel < paramData.maxLevel ) );
			// Shows the full span of the new level, because the bar restarts from its bottom.
			SetNextLevelExp( paramData.nextLvExp - paramData.curtLvExp );
			SetStamina( paramData.hp, ( _resultStatus.baseCardParam.hp < paramData.hp ) );
			SetAttack( paramData.atk, ( _resultStatus.baseCardParam.atk < paramData.atk ) );
			SetDefence( paramData.def, ( _resultStatus.baseCardParam.def < paramData.def ) );
			SetCritical( paramData.critical, ( _resultStatus.baseCardParam.critical < paramData.critical ) );
			// Cool time is highlighted when it increases, using the same greater-than test as the
			// other stats.
			SetCoolTime( paramData.coolTime, ( _resultStatus.baseCardParam.coolTime < paramData.coolTime ) );

			// current equals min here, so the bar is drawn empty for the new level.
			SetExpGauge( paramData.curtLvExp, paramData.curtLvExp, paramData.nextLvExp );
            // Keeps the most recently reached level's parameters as the current set.
            _currentCardParam   = paramData;
		}
		
		/// <summary>
		/// 最終的な値を入れる
		/// </summary>
		public override void SetResultStatus( )
		{
			// 最終データからパラメータの更新
			CardParamUtil.CardDetailParam	paramData	= CardParamUtil.GetCardDetailParam( _data.category, _data.cardId, _data.level, Math.Min( 4, _data.awakeCnt + _resultStatus.awakeCnt ) );
			
			// Level uses _data.level with changed set to false, so only the max can be highlighted
			// here; stats, exp and the gauge keep what the animation left.
			SetLevel(				_data.level,		paramData.maxLevel,	false, ( _resultStatus.baseCardParam.maxLevel < paramData.maxLevel ) );
			SetLimitBreak(			paramData.awakeCnt,		( _resultStatus.baseCardParam.awakeCnt < paramData.awakeCnt ) );
			// Both strings are split the same way, so SetInEnemyStatusAfter can compare their
			// entries directly.
			List< string >	afterInEnemyList	= new List< string >( paramData.inEnemyStatus.Split( new char[]{ ',' } ) );
			List< string >	beforeInEnemyList	= new List< string >( _resultStatus.baseCardParam.inEnemyStatus.Split( new char[]{ ',' } ) );
			SetInEnemyStatusAfter( afterInEnemyList,	beforeInEnemyList );
			// Highlighted when the raw out-status string differs from the starting one, including
			// when it becomes empty.
			SetOutEnemyStatus( paramData.outEnemyStatus,	paramData.outEnemyStatus != _resultStatus.baseCardParam.outEnemyStatus );
			
			SetSkillText( paramData.comment );
		}

		/// <summary>
		/// Sets every field at once from the given level, awake count and exp, whereas
		/// SetResultStatus leaves stats, exp and the gauge alone.
		/// </summary>
		public override void SetFinalResultStatus( int category, int cardId, int level, int awakeCount, int exp = 0 )
		{
			// パラメータの更新
			CardParamUtil.CardDetailParam	paramData	= CardParamUtil.GetCardDetailParam( category, cardId, level, awakeCount );
			
			SetLevel(		level,				paramData.maxLevel,	( _resultStatus.baseCardParam.level < level ), ( _resultStatus.baseCardParam.maxLevel < paramData.maxLevel ) );
			// exp is taken as the card's total, so with the default of 0 the whole nextLvExp
			// threshold is shown.
			SetNextLevelExp(paramData.nextLvExp - exp,	false );
			SetLimitBreak(	paramData.awakeCnt,	( _resultStatus.baseCardParam.awakeCnt < paramData.awakeCnt ) );
			SetStamina(		paramData.hp,		( _resultStatus.baseCardParam.hp < paramData.hp ) );
			SetAttack(		paramData.atk,		( _resultStatus.baseCardParam.atk < paramData.atk ) );
			SetDefence(		paramData.def,		( _resultStatus.baseCardParam.def < paramData.def ) );
			SetCritical(	paramData.critical,	( _resultStatus.baseCardParam.critical < paramData.critical ) );
			SetCoolTime(	paramData.coolTime,	( _resultStatus.baseCardParam.coolTime < paramData.coolTime ) );

			// With exp 0 and a nonzero curtLvExp, the clamp keeps the bar empty.
			SetExpGauge( exp, paramData.curtLvExp, paramData.nextLvExp );
			List< string >	afterInEnemyList	= new List< string >( paramData.inEnemyStatus.Split( new char[]{ ',' } ) );
			List< string >	beforeInEnemyList	= new List< string >( _resultStatus.baseCardParam.inEnemyStatus.Split( new char[]{ ',' } ) );
			SetInEnemyStatusAfter( afterInEnemyList,	beforeInEnemyList );
			SetOutEnemyStatus( paramData.outEnemyStatus,	paramData.outEnemyStatus != _resultStatus.baseCardParam.outEnemyStatus );
			
			SetSkillText( paramData.comment );
            // Stored as the latest parameter set, as UpdateAtLevelUpStatus also does.
            _currentCardParam   = paramData;
		}
	}
}
