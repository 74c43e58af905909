/*
 * Builds and refreshes the result panel for another kind of card, showing full stats, a usage
 * count and three ability text slots. The constructor runs Init, which finds the usage-count text
 * and the slots under uiObj and then clears every field. SetData draws the base result.
 * UpdateAtLevelUpStatus redraws each step and highlights stats that rose since the previous step,
 * tracked in _currentCardParam. SetResultStatus redraws only level and limit break.
 * SetFinalResultStatus redraws everything against the base result, so each highlight shows the
 * total gain.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using App.WebAPI;

namespace App.Scene
{
	/// <summary>
	/// サポートカードリザルト表示クラス
	/// </summary>
	public class SupportCardResultDisp : CardResultDisp
	{
		// 使用回数表示テキスト
		protected Text _usageCountText=null;

		// 追加情報テキスト
		protected Text[] _informationTexts=null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="uiObj">UIが格納されているGameObject.</param>
		/// <param name="mode">リザルトの表示モード.</param>
		/// <param name="announceAnimObj">演出用のGameObject.</param>
		public SupportCardResultDisp( GameObject uiObj , eRESULT_MODE mode , GameObject announceAnimObj )
		{
			// Init does all the setup; with a null uiObj it returns early and leaves both text
			// references null, so the setters defined here do nothing.
			Init( uiObj , mode , announceAnimObj );
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="uiObj">UIが格納されているGameObject.</param>
		/// <param name="mode">リザルトの表示モード.</param>
		/// <param name="announceAnimObj">演出用のGameObject.</param>
		public override void Init( GameObject uiObj , eRESULT_MODE mode , GameObject announceAnimObj )
		{
			if( uiObj == null )
			{
				return;
			}

			base.Init( uiObj , mode , announceAnimObj );

			// The path is relative to uiObj, and this text is the only target of SetUsageCount.
			_usageCountText = uiObj.transform.FindChild( "Frequency/Text_UsageFrequency_Num" ).GetComponent<Text>();

			string[] informationNames = new string[]
			{
				"Text01/Text" ,
				"Text02/Text" ,
				"Text03/Text" ,
			};

			// The array length follows the path list, so SetInformationText's bounds check rejects
			// any index past the slots found here.
			_informationTexts = new Text[informationNames.Length];
			for( int i=0; i<informationNames.Length; i++ )
			{
				_informationTexts[i] = uiObj.transform.FindChild( informationNames[i] ).GetComponent<Text>();
			}

			// Runs after the lookups so the usage count and slots exist when they are reset.
			ClearAll();
		}

		/// <summary>
		/// 表示をクリアする.
		/// </summary>
		public override void ClearAll()
		{
			// 未指定でクリア
			SetLevel( INVALID_PARAM , INVALID_PARAM , false , false );
			SetNextLevelExp( INVALID_PARAM , false );
			SetLimitBreak( INVALID_PARAM , false );
			SetStamina( INVALID_PARAM , false );
			SetAttack( INVALID_PARAM , false );
			SetDefence( INVALID_PARAM , false );
			SetCritical( INVALID_PARAM , false );
			SetExpGauge( 0.0f , 0.0f , 100.0f );
			// INVALID_PARAM goes through the count < 0 test in SetUsageCount.
			SetUsageCount( INVALID_PARAM , false );
			SetInformationText( 0 , string.Empty , false );
			SetInformationText( 1 , string.Empty , false );
			SetInformationText( 2 , string.Empty , false );
		}

		/// <summary>
		/// 使用回数の表示を更新する.
		/// </summary>
		public void SetUsageCount( int count , bool changed=false )
		{
			// With no usage text found, the call does nothing.
			if( _usageCountText != null )
			{
				// 変化しているかどうか
				_usageCountText.text = ( count<0 ) ? "----" : count.ToString();
				// Unchanged values are set back to white so that an earlier highlight does not
				// remain.
				_usageCountText.color = ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// 追加情報を更新する.
		/// </summary>
		public void SetInformationText( int index , string text , bool changed=false )
		{
			// A null array or an out-of-range index skips the update; empty text shows "----".
			if( _informationTexts != null && 0<=index && index<_informationTexts.Length )
			{
				// 変化しているかどうか
				_informationTexts[index].text = ( text.Length <= 0 ) ? "----" : text;
				_informationTexts[index].color = ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}

		/// <summary>
		/// カードデータ情報を設定する.
		/// </summary>
		public override void SetData( CardData data , ResultStatus status )
		{
			// A null card returns before base.SetData, leaving the display as it was.
			if(data == null){ return; }

			base.SetData( data , status );

			// status must not be null. The remaining exp is nextLvExp minus data.exp, for example
			// 500 − 320 = 180, and the gauge uses the same exp between curtLvExp and nextLvExp.
			CardParamUtil.CardDetailParam detailParam = status.baseCardParam;

			// レベル
			SetLevel( detailParam.level , detailParam.maxLevel , false , false );

			// 次のレベルまでの経験値
			SetNextLevelExp( detailParam.nextLvExp - data.exp , false );

			// 限界突破段階
			SetLimitBreak( detailParam.awakeCnt , false );

			// HP
			SetStamina( detailParam.hp , false );

			// ATK
			SetAttack( detailParam.atk , false );

			// DEF
			SetDefence( detailParam.def , false );

			// CRI
			SetCritical( detailParam.critical , false );

			// レベルの経験値
			SetExpGauge( data.exp , detailParam.curtLvExp , detailParam.nextLvExp );

			// 使用回数
			SetUsageCount( detailParam.usageCount , false );

			// スキル・アビリティなど
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				// A null array or an index past its end gives an empty string, so that slot shows
				// "----".
				string str = ( detailParam.abilityDescs != null && detailParam.abilityDescs.Length > i ) ? detailParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , str , false );
			}
		}

		/// <summary>
		/// レベルアップ・限界突破中ステータスをセットする.
		/// </summary>
		public override void UpdateAtLevelUpStatus( int category , int cardId , int level , int awakeCount , int exp=0 )
		{
			// Level and stats are highlighted when they exceed _currentCardParam, the previous
			// step. Max level and abilities are compared with the base result instead. The
			// remaining exp shows the whole span and the gauge starts at curtLvExp, so it is
			// empty: with curtLvExp 1000 and nextLvExp 1500, 500 is shown.
			CardParamUtil.CardDetailParam detailParam = CardParamUtil.GetCardDetailParam( category , cardId , level , awakeCount );

			// レベル
			SetLevel( level , detailParam.maxLevel , ( _currentCardParam.level < level ) , ( _resultStatus.baseCardParam.maxLevel < detailParam.maxLevel ) );

			// 次のレベルまでの経験値
			SetNextLevelExp( ( detailParam.nextLvExp - detailParam.curtLvExp ) , false );

			// HP
			SetStamina( detailParam.hp , ( _currentCardParam.hp < detailParam.hp ) );

			// ATK
			SetAttack( detailParam.atk , ( _currentCardParam.atk < detailParam.atk ) );

			// DEF
			SetDefence( detailParam.def , ( _currentCardParam.def < detailParam.def ) );

			// CRI
			SetCritical( detailParam.critical , ( _currentCardParam.critical < detailParam.critical ) );

			// レベルの経験値
			SetExpGauge( detailParam.curtLvExp , detailParam.curtLvExp , detailParam.nextLvExp );

			// 使用回数
			SetUsageCount( detailParam.usageCount , ( _currentCardParam.usageCount < detailParam.usageCount ) );

			// スキル・アビリティ
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				// The base text is compared so that a slot stays highlighted in every step after
				// its description first changes.
				string defaultStr  = ( _resultStatus.baseCardParam.abilityDescs != null && _resultStatus.baseCardParam.abilityDescs.Length > i ) ? _resultStatus.baseCardParam.abilityDescs[i] : string.Empty;
				string updatingStr = ( detailParam.abilityDescs != null && detailParam.abilityDescs.Length > i ) ? detailParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , updatingStr , ( defaultStr != updatingStr ) );
			}

			// Storing it makes the next call highlight only what rose in that step, so calls must
			// follow the level-up order.
			_currentCardParam = detailParam;
		}

		/// <summary>
		/// 最終結果ステータスのセット.
		/// </summary>
		public override void SetResultStatus()
		{
			// Awake count is the card's plus the result's, capped at 4 (3 + 2 gives 4). Only level
			// and limit break are redrawn; other fields keep what was last drawn.
			CardParamUtil.CardDetailParam serverParam = CardParamUtil.GetCardDetailParam( _data.category , _data.cardId , _data.level , Math.Min(4,_data.awakeCnt+_resultStatus.awakeCnt) );

			// レベル
			SetLevel( _data.level , serverParam.maxLevel , false , ( _resultStatus.baseCardParam.maxLevel < serverParam.maxLevel ) );

			// 限界段階
			SetLimitBreak( serverParam.awakeCnt , ( _resultStatus.baseCardParam.awakeCnt < serverParam.awakeCnt ) );
		}

		/// <summary>
		/// 最終結果ステータスのセット.
		/// </summary>
		public override void SetFinalResultStatus( int category , int cardId , int level , int awakeCount , int exp=0 )
		{
			// awakeCount is used uncapped. Every comparison here uses the base result, not
			// _currentCardParam, so highlights show the total gain.
			CardParamUtil.CardDetailParam detailParam = CardParamUtil.GetCardDetailParam( category , cardId , level , awakeCount );

			// レベル
			SetLevel( level , detailParam.maxLevel , ( _resultStatus.baseCardParam.level < level ) , ( _resultStatus.baseCardParam.maxLevel < detailParam.maxLevel ) );

			// 次のレベルまで必要な経験値
			SetNextLevelExp( detailParam.nextLvExp - exp , false );

			// 限界段階
			SetLimitBreak( detailParam.awakeCnt , ( _resultStatus.baseCardParam.awakeCnt < detailParam.awakeCnt ) );

			// HP
			SetStamina( detailParam.hp , ( _resultStatus.baseCardParam.hp < detailParam.hp ) );

			// ATK
			SetAttack( detailParam.atk , ( _resultStatus.baseCardParam.atk < detailParam.atk ) );

			// DEF
			SetDefence( detailParam.def , ( _resultStatus.baseCardParam.def < detailParam.def ) );

			// CRI
			SetCritical( detailParam.critical , ( _resultStatus.baseCardParam.critical < detailParam.critical ) );

			// レベルの経験値
			SetExpGauge( exp , detailParam.curtLvExp , detailParam.nextLvExp );

			// 使用回数
			SetUsageCount( detailParam.usageCount , ( _resultStatus.baseCardParam.usageCount < detailParam.usageCount ) );

			// スキル・アビリティ
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				// A slot is highlighted when its final text differs from the base text.
				string defaultStr  = ( _resultStatus.baseCardParam.abilityDescs != null && _resultStatus.baseCardParam.abilityDescs.Length > i ) ? _resultStatus.baseCardParam.abilityDescs[i] : string.Empty;
				string updatingStr = ( detailParam.abilityDescs != null && detailParam.abilityDescs.Length > i ) ? detailParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , updatingStr , ( defaultStr != updatingStr ) );
			}

			// Recorded as the latest parameters once the final values are drawn.
			_currentCardParam = detailParam;
		}
	}
}
