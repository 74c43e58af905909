/*
 * Drives a card result screen: it finds Text, Image and Animator components by child path under a
 * UI object, takes a card's data plus a result status, and animates an experience gauge one level
 * at a time. The caller sets Step to DATA_SET and then calls Update repeatedly. Each DATA_SET call
 * dequeues the next LevelUpInfo and draws the bar. Each GAUGE_UP call adds a fixed amount of
 * experience until the level's maxExp or the total gained experience is reached. A filled bar
 * plays the level-up announcement and calls the virtual UpdateAtLevelUpStatus hook so subclasses
 * can refresh stats. Init must run before SetData, and SetData before Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine.UI;
using App.WebAPI;

namespace App.Scene
{
	/// <summary>
	/// Base result display holding the gauge state machine and the shared stat setters; its virtual
	/// hooks ClearAll, UpdateAtLevelUpStatus, SetResultStatus and SetFinalResultStatus do nothing
	/// here.
	/// </summary>
	public class CardResultDisp
	{
		/// <summary>
		/// 更新時に表示を変えるためのタグ
		/// </summary>
		public const string UPDATE_COLOR_TAG = "<color=#3e8fff>{0}</color>";

		/// <summary>
		/// 素材消化画面の表示状態
		/// </summary>
		public enum eDISP_STEP
		{
			NONE = 0,			// なんもしていない
			/// <summary>
			/// Nothing in this class moves out of NONE, so the caller must set this step to start;
			/// UpdateGauge also returns here after each level entry finishes.
			/// </summary>
			DATA_SET,			// 最初にデータのセット
			GAUGE_UP,			// ゲージアップ
			/// <summary>
			/// Reached when the queue is missing or empty, or when a null entry is found; Update
			/// returns true while in this step.
			/// </summary>
			END,				// 終了
		}

		/// <summary>
		/// リザルトモード
		/// </summary>
		public enum eRESULT_MODE
		{
			COMBINE,	// 合成リザルト
			EVOLUTION,	// 進化リザルト
		}

		/// <summary>
		/// レベルアップ毎の経験値設定
		/// </summary>
		public class LevelUpInfo
		{
			public	int		level;			// レベル
			public	int		minExp;			// 最小経験値
			/// <summary>
			/// The bar fraction is (exp - minExp) / (maxExp - minExp), and maxExp is also the value
			/// UpdateGauge stops at before moving to the next entry.
			/// </summary>
			public	int		maxExp;			// 最大経験値
		}

		/// <summary>
		/// リザルト用のステータス
		/// </summary>
		public class ResultStatus
		{
			public	int			success;			// 成功or失敗
			/// <summary>
			/// Added to the card's exp to give _totalExp, and divided by 60 to give the per-call
			/// gauge step.
			/// </summary>
			public	int			addExp;				// 増加経験値
			public	int			nextExp;			// 次のレベルアップまでの経験値
			public	int			addLevel;
			/// <summary>
			/// Added to the card's own awake count and capped at 4 when level-up stats are looked
			/// up.
			/// </summary>
			public	int			awakeCnt;
			/// <summary>
			/// Once the displayed level reaches this value, the bar is pinned full at the current
			/// entry's maxExp.
			/// </summary>
			public	int			maxLevel;

			/// <summary>
			/// Subclasses compare each new stat against this set to decide which values get
			/// highlighted.
			/// </summary>
			public  CardParamUtil.CardDetailParam baseCardParam;        // 変更前パラメータ

			// レベル毎の各表示フローで使用する経験値リスト
			public	Queue<LevelUpInfo>  levelupInfoQueue;
		}

		/// <summary>
		/// 現在の表示フラグ
		/// </summary>
		private	eDISP_STEP			_step;
		/// <summary>
		/// 現在の表示フラグ
		/// </summary>
		public	eDISP_STEP			Step { get { return _step; } set { _step = value; } }
		protected GameObject		_uiParentObj;
		protected GameObject		_uiObj;
		protected CombineCardResult	_parent;

		// 表示パラメータ
		protected Text		        _levelText;
		protected Text		        _expText;
		protected Text		        _staminaText;
		protected Text		        _powerText;
		protected Text		        _protectText;
		protected Text		        _criticalText;
		protected Image		        _imageExpGauge;
		// 表示に使う数値はAPIのAttackior側の計算結果を使う
		protected ResultStatus		_resultStatus;
		/// <summary>
		/// Null between entries; UpdateGauge clears it when an entry is done so that UpdateData
		/// dequeues the next one.
		/// </summary>
		protected LevelUpInfo		_currentInfo;		// 現在の情報
        protected CardParamUtil.CardDetailParam  _baseCardParam;     // ベースになるパラメータ

        /// <summary>
        /// Starts as status.baseCardParam in SetData; subclasses replace it with the parameters of
        /// each newly reached level.
        /// </summary>
        protected CardParamUtil.CardDetailParam  _currentCardParam;     // 現在のレベルに対応したパラメータ
		protected CardData			_data;				// 表示させるカードのデータ
		// 表示中使う一時変数
		protected float				_tempExp;					// 現在の経験値
		/// <summary>
		/// The final experience value: the bar never goes past it, and reaching it ends the current
		/// entry.
		/// </summary>
		protected float				_totalExp;					// 獲得予定の経験値
		/// <summary>
		/// Incremented once each time the bar fills.
		/// </summary>
		protected int				_tempLevel;				// 表示中のレベル

		/// <summary>
		/// 無効な値
		/// </summary>
		public static readonly int	INVALID_PARAM	= -1;

		// **********************************************************
		// アニメーション用パラメータ
		protected Animator		_announceAnimator;				// アナウンス表示アニメーション
		protected Animator		_statusUpLevelAnimator;			// レベルが上がったときのアニメーション
		protected Animator		_statusUpLimitAnimator;			// 限界突破レベルが上がったときのアニメーション
		protected Animator		_statusUpHpAnimator;			// HPが上がったときのアニメーション
		protected Animator		_statusUpAtkAnimator;			// 攻撃が上がったときのアニメーション
		protected Animator		_statusUpDefAnimator;			// 防御が上がったときのアニメーション
		protected Animator		_statusUpCriticalAnimator;		// クリティカルが上がったときのアニメーション

		// 経験値ゲージに1フレームで加算される量
		protected float				_addExpGaugeVal		= 100.0f;
		protected float				_addExpFactor		= 1.0f;			// 実験値ブースト
		// レベル最大時のImageリスト
		protected List<Image>		_limitImageList		= new List<Image>( 0 );
		/// <summary>
		/// Supplies the ON and OFF sprites for the limit icons; it is loaded at the end of Init.
		/// </summary>
		protected UISpriteList		LimitSpriteList;

		// **********************************************************

		/// <summary>
		/// 空の表示用UI
		/// </summary>
		public	CardResultDisp()
		{
		}

		/// <summary>
		/// Leaves every field at its default value; Init must still be called to bind the UI.
		/// </summary>
		public CardResultDisp( GameObject uiObj, eRESULT_MODE mode, GameObject announceAnimObj )
		{
		}
		
		/// <summary>
		/// UIが持っている情報を元に表示の初期化
		/// </summary>
		public virtual void Init( GameObject uiObj, eRESULT_MODE mode, GameObject announceAnimObj )
		{
			// Returning here leaves every UI reference null; the setters check for null, so they
			// then change nothing.
			if( uiObj == null )
			{
				return;
			}
			_uiObj = uiObj;

			// The UI object must contain each of these child paths, because a missing child makes
			// FindChild return null and the chained GetComponent call throws.
			_levelText			= _uiObj.transform.FindChild( "Lv/Text_Count" ).GetComponent< Text >();
			_expText			= _uiObj.transform.FindChild( "Lv/Text_Next_Num" ).GetComponent< Text >();
			_imageExpGauge		= _uiObj.transform.FindChild( "EXP_Bar/Bar" ).GetComponent< Image >();
			
			// 各ステータス
			_staminaText		= _uiObj.transform.FindChild( "Status/Point_Status/Text_Stamina_Num" ).GetComponent< Text >();
			_powerText			= _uiObj.transform.FindChild( "Status/Point_Status/Text_Power_Num" ).GetComponent< Text >();
			_protectText		= _uiObj.transform.FindChild( "Status/Point_Status/Text_Protect_Num" ).GetComponent< Text >();
			_criticalText		= _uiObj.transform.FindChild( "Status/Point_Status/Text_Critical_Num" ).GetComponent< Text >();
			// Looks up icons 01 to 04 and skips any that are missing; Insert(0) stores them in
			// reverse, so when all four exist index 0 holds Limit_Icon_04.
			for( int i = 1; i <= 4; ++i )
			{
				Transform tmpObj	 = _uiObj.transform.FindChild( string.Format( "Limit/Limit_Icon_{0:D2}", i ) );
				if( tmpObj == null )
				{
					continue;
				}
				_limitImageList.Insert( 0, tmpObj.GetComponent< Image >() );
			}
			// Animator
			_announceAnimator			= announceAnimObj.GetComponent< Animator >();
			// announceAnimObj is not null-checked, so it must be supplied and must contain each of
			// these StatusUP children.
			_statusUpLevelAnimator		= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_Lv" ).gameObject.GetComponent< Animator >();
			_statusUpLimitAnimator		= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_Limit" ).gameObject.GetComponent< Animator >();
			_statusUpHpAnimator			= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_01" ).gameObject.GetComponent< Animator >();
			_statusUpAtkAnimator		= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_02" ).gameObject.GetComponent< Animator >();
			_statusUpDefAnimator		= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_03" ).gameObject.GetComponent< Animator >();
			_statusUpCriticalAnimator	= announceAnimObj.transform.FindChild( "StatusUP/StatusUP_04" ).gameObject.GetComponent< Animator >();

			LimitSpriteList = SpriteManager.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_LIMIT );
		}

		/// <summary>
		/// Empty here; SkillCardResultDisp overrides it to blank every field.
		/// </summary>
		public virtual void ClearAll()
		{
		}

		/// <summary>
		/// 必要な情報の設定
		/// </summary>
		public virtual void SetData( CardData data, ResultStatus status )
		{
			_data				= data;
			_resultStatus		= status;
            // status must be non-null; its baseCardParam becomes the starting parameter set.
            _currentCardParam   = status.baseCardParam;
			_tempExp			= data.exp;
			_tempLevel			= data.level;
			// Example: exp 120 plus addExp 300 gives a target of 420.
			_totalExp			= data.exp + status.addExp;
			// The whole gain is spread over roughly 60 GAUGE_UP calls, however many levels it
			// crosses; addExp 300 moves 5 per call. With addExp 0 the step is 0, and the entry
			// still ends because _tempExp already equals _totalExp.
			_addExpGaugeVal		= status.addExp / 60.0f;
		}

		/// <summary>
		/// レベルアップ時になるステータス情報の取得
		/// </summary>
		public virtual void UpdateAtLevelUpStatus( int category, int cardId, int level, int awakeCount, int exp = 0 )
		{
		}
		
		/// <summary>
		/// 最終的な値を入れる
		/// </summary>
		public virtual void SetResultStatus()
		{
		}

		/// <summary>
		/// Empty here; subclasses use it to show every value for a given level and exp at once.
		/// </summary>
		public virtual void SetFinalResultStatus( int category, int cardId, int level, int awakeCount, int exp = 0 )
		{
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <returns>true:終了 false:更新中</returns>
		public virtual bool Update()
		{
			bool	ret	= false;

			// Runs one step per call. With two queued entries the order is DATA_SET, several
			// GAUGE_UP, DATA_SET, several GAUGE_UP, then DATA_SET on the empty queue, which sets
			// END. Because of that, true is only returned one call after the queue empties.
			switch( _step )
			{
			case eDISP_STEP.DATA_SET:
				{
					UpdateData();
					break;
				}
			case eDISP_STEP.GAUGE_UP:
				{
					UpdateGauge();
					break;
				}
			// NONE does nothing and returns false, so Update keeps reporting false until the
			// caller sets a step.
			case eDISP_STEP.NONE:
				break;
			case eDISP_STEP.END:
				ret = true;
				break;
			}

			return	ret;
		}

		/// <summary>
		/// レベルを設定
		/// </summary>
		/// <param name='lv'>設定するレベル</param>
		public void SetLevel( int lv, bool changed = false )
		{
			if( _levelText != null )
			{
				// A level of 0 or below shows dashes; other levels are padded to at least two
				// digits, so 5 shows as 05 and 120 as 120.
				_levelText.text		= ( lv <= 0 ) ? "--" : string.Format( "{0:D2}", lv );
				_levelText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
			// The pop-up animation plays only when the value changed.
			if( _statusUpLevelAnimator != null && changed )
			{
				_statusUpLevelAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// レベルをセットする
		/// </summary>
		/// <param name="lv">Level</param>
		/// <param name="max">Max.</param>
        /// <param name="changed">If set to <c>true</c> changed.</param>
        /// <param name="maxChanged">If set to <c>true</c> maxchanged.</param>
		public void SetLevel( int lv, int max, bool changed = false, bool maxChanged = false )
		{
			if( _levelText != null )
			{
				string lvStr	= ( lv <= 0 )  ? "--" : string.Format( "{0:D2}", lv );
				// The max is also dashed when lv, not max, is 0 or below, so ClearAll's call shows
				// --/--.
				string maxStr	= ( lv <= 0 )  ? "--" : string.Format( "{0:D2}", max );

                if( changed )
                {
                    // Changed parts are wrapped in rich-text colour tags rather than recolouring
                    // the whole Text, so the level and the max can be highlighted separately; a
                    // changed 12 with an unchanged max of 40 shows the tagged 12, then /40.
                    lvStr       = string.Format( UPDATE_COLOR_TAG, lvStr );
                }
                if( maxChanged )
                {
                    maxStr      = string.Format( UPDATE_COLOR_TAG, maxStr );
                }
				_levelText.text		= string.Format( "{0}/{1}", lvStr, maxStr );
			}
			if( _statusUpLevelAnimator != null && changed )
			{
				_statusUpLevelAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// 次のレベルまでの経験値を設定する
		/// </summary>
		/// <param name='exp'>次のレベルアップまでの経験値</param>
		public void SetNextLevelExp( int exp, bool changed = false )
		{
			if( _expText != null )
			{
				// A remaining value of 0 or less shows four dashes, which is what happens at max
				// level when the bar is pinned at maxExp.
				_expText.text		= ( exp <= 0 ) ? "----" : exp.ToString();
				_expText.color		= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// 現在の限界突破数からImageを更新
		/// </summary>
		/// <param name='limit'>最大<c>4</c></param>
		public void SetLimitBreak( int limit, bool changed = false )
		{
			if( _limitImageList == null )
			{
				return;
			}
			// Icons at an index below limit get the ON sprite. A limit of -1 or 0 turns every icon
			// off. Because of the reversed insert in Init, a limit of 1 lights the icon at index
			// 0, which is Limit_Icon_04 when all four icons exist.
			for( int i = 0; i < _limitImageList.Count; ++i )
			{
				_limitImageList[ i ].sprite = ( i < limit ) ? LimitSpriteList.Get( "UI_Cmm_Limit_ON" ) : LimitSpriteList.Get( "UI_Cmm_Limit_OFF" );
			}
			if( _statusUpLimitAnimator != null && changed )
			{
				_statusUpLimitAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// Hpの値を設定する
		/// </summary>
		/// <param name="stamina"></param>
		public void SetStamina( int stamina, bool changed = false )
		{
			if( _staminaText != null )
			{
				// Only negative values show dashes here, so 0 is displayed as 0, unlike in the
				// level and exp setters; attack, defence and critical follow the same rule.
				_staminaText.text	= ( stamina < 0 ) ? "----" : stamina.ToString();
				_staminaText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
			if( _statusUpHpAnimator != null && changed )
			{
				_statusUpHpAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// 攻撃力の設定
		/// </summary>
		/// <param name='atk'></param>
		public void SetAttack( int atk, bool changed = false )
		{
			if( _powerText != null )
			{
				_powerText.text	= ( atk < 0 ) ? "----" : atk.ToString();
				_powerText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
			if( _statusUpAtkAnimator != null && changed )
			{
				_statusUpAtkAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// 防御力の設定
		/// <param name='def'></param>
		/// </summary>
		public void SetDefence( int def, bool changed = false )
		{
			if( _protectText != null )
			{
				_protectText.text	= ( def < 0 ) ? "----" : def.ToString();
				_protectText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
			if( _statusUpDefAnimator != null && changed )
			{
				_statusUpDefAnimator.SetTrigger( "Status_UP" );
			}
		}

		/// <summary>
		/// Criticalの値を設定する
		/// </summary>
		/// <param name='critical'></param>
		public void SetCritical( int critical, bool changed = false )
		{
			if( _criticalText != null )
			{
				_criticalText.text	= ( critical < 0 ) ? "----" : critical.ToString( );
				_criticalText.color	= ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
			if( _statusUpCriticalAnimator != null && changed )
			{
				_statusUpCriticalAnimator.SetTrigger( "Status_UP" );
			}
		}

		public bool SetExpGauge( float current, float min, float max )
		{
			// A current value at or past max gives a bar of exactly 1; otherwise the clamped
			// fraction is used.
			float ret	= ( max <= current ) ? 1.0f : getGaugeValue( current, min, max );
			if( _imageExpGauge != null )
			{
				_imageExpGauge.fillAmount	= ret;
			}
			// True only when the bar is full, which the caller reads as a level gained; this
			// holds whether or not a gauge image exists.
			return	ret >= 1.0f;
		}
		
		private float getGaugeValue( float value, float min, float max )
		{
			// Example: value 150 with min 100 and max 200 gives 0.5; values below min clamp to 0.
			return Mathf.Clamp( ( value - min ) / ( max - min ), 0, 1.0f );
		}
		
		/// <summary>
		/// レベルアップ開始時の演出を再生させる
		/// </summary>
		public void StartLevelUpAnimation()
		{
			if( _announceAnimator != null )
			{
				_announceAnimator.SetTrigger( "LevelUp" );
			}
		}

		/// <summary>
		/// 現在のデータを取得して使用する情報を取得する
		/// </summary>
		private void UpdateData()
		{
			// A missing status, a missing queue or an empty queue ends the display on this call;
			// Update reports true on the next call.
			if( _resultStatus == null || _resultStatus.levelupInfoQueue == null || _resultStatus.levelupInfoQueue.Count == 0 )
			{
				// 表示終了
				_step = eDISP_STEP.END;
				return;
			}
			// Entries are consumed in order and never put back.
			_currentInfo = _resultStatus.levelupInfoQueue.Dequeue();
			if( _currentInfo == null )
			{
				_step = eDISP_STEP.END;
				return;
			}
			// Draws the bar at the carried-over experience before animating; after a level-up
			// _tempExp equals the previous maxExp, so if this entry's minExp equals that value the
			// bar starts empty.
			SetExpGauge( _tempExp, _currentInfo.minExp, _currentInfo.maxExp );
			// The cast truncates the float, so 99.5 remaining shows as 99.
			SetNextLevelExp( ( int ) ( _currentInfo.maxExp - _tempExp ), false );
			_step = eDISP_STEP.GAUGE_UP;
		}

		/// <summary>
		/// 経験値ゲージ表示更新
		/// </summary>
		private void UpdateGauge()
		{
			if( _currentInfo == null )
			{
				// 表示終了
				_step = eDISP_STEP.END;
				return;
			}
			// ゲージアップ上限経験値に達したか
			bool	limitFlag	= false;
			// 上限に達したかどうか調べる
			if( _tempExp + ( _addExpGaugeVal ) >= _currentInfo.maxExp )
			{
				// Capping at maxExp keeps one call from crossing into the next level; the rest of
				// the gain continues from maxExp once the next entry is dequeued.
				_tempExp	=_currentInfo.maxExp;
			}
			else
			{
				_tempExp	+= _addExpGaugeVal;
			}
			
			// ゲージアップ上限経験値に達した
			if( _tempExp >= _totalExp )
			{
				// Example: with maxExp 200, a total of 180 and a step of 50 from 150, the value
				// first caps at 200 and then at 180, so the bar stops short of full and no level
				// is gained.
				_tempExp		= _totalExp;
				limitFlag		= true;
			}

			// This is true only when the bar is full, that is, when _tempExp reached maxExp and
			// the total allowed it.
			bool	levelFlag		= SetExpGauge( _tempExp, _currentInfo.minExp, _currentInfo.maxExp );
			SetNextLevelExp( ( int ) ( _currentInfo.maxExp - _tempExp ), false );

			// Either flag ends this entry; if neither is set the step stays GAUGE_UP and the next
			// Update adds another increment.
			if( limitFlag || levelFlag )
			{
				// レベルが変わったらレベル表示を変更する
				if( levelFlag )
				{
					_tempLevel++;
					// At max level the bar is pinned full, and the remaining count becomes 0,
					// which SetNextLevelExp shows as dashes.
					if( _resultStatus.maxLevel <= _tempLevel )
					{
						_tempExp	= _currentInfo.maxExp;
						SetExpGauge( _tempExp, _currentInfo.minExp, _currentInfo.maxExp );
						SetNextLevelExp( ( int ) ( _currentInfo.maxExp - _tempExp ), false );
					}
                    StartLevelUpAnimation();
					// The awake count passed on is the card's plus the result's, capped at 4, so 3
					// + 2 gives 4; _data must already have been set by SetData.
					UpdateAtLevelUpStatus( _data.category, _data.cardId, _tempLevel, Math.Min( 4, _data.awakeCnt + _resultStatus.awakeCnt ) );
				}
				// 経験値表示の更新が終わっているので次に行く
				_step		= eDISP_STEP.DATA_SET;
				// Clearing the entry lets the next DATA_SET call dequeue the following one.
				_currentInfo = null;
				return;
			}
		}
	}
}
