/*
 * Builds and refreshes the result panel for one kind of card, with three extra information text
 * slots that hold ability descriptions. The constructor runs Init, which finds the three slots
 * under uiObj and then clears every field. SetData shows the base ability texts from the result
 * status. UpdateAtLevelUpStatus only records the parameters for each step and draws nothing.
 * SetResultStatus and SetFinalResultStatus look up the card's parameters again and highlight
 * whatever differs from the base result.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using App.WebAPI;


namespace App.Scene
{
	/// <summary>
	/// デコレーションカードリザルト表示クラス
	/// </summary>
	public class DecorationCardResultDisp : CardResultDisp
	{
		// 追加情報テキスト
		protected Text[] _informationTexts=null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="uiObj">UIが格納されているGameObject.</param>
		/// <param name="mode">リザルトの表示モード.</param>
		/// <param name="announceAnimObj">演出用のGameObject.</param>
		public DecorationCardResultDisp( GameObject uiObj , eRESULT_MODE mode , GameObject announceAnimObj )
		{
			// Init does all the setup; with a null uiObj it returns before anything is found, so
			// _informationTexts stays null and later SetInformationText calls do nothing.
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

			// Paths are relative to uiObj, and their order sets slot indices 0 to 2 used by
			// SetInformationText and the ability loops.
			string[] informationNames = new string[]
			{
				"Text01/Text" ,
				"Text02/Text" ,
				"Text03/Text" ,
			};

			_informationTexts = new Text[informationNames.Length];
			for( int i=0; i<informationNames.Length; i++ )
			{
				// The array length follows the path list, so SetInformationText's bounds check
				// rejects any index past the slots found here.
				_informationTexts[i] = uiObj.transform.FindChild( informationNames[i] ).GetComponent<Text>();
			}

			// Runs last so the slots exist when they are reset to the placeholder.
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
			// Empty strings make each slot show "----" in white.
			SetInformationText( 0 , string.Empty , false );
			SetInformationText( 1 , string.Empty , false );
			SetInformationText( 2 , string.Empty , false );
		}

		/// <summary>
		/// カードデータ情報を設定する.
		/// </summary>
		public override void SetData( CardData data , ResultStatus status )
		{
			// A null card returns before base.SetData, leaving the display as it was.
			if(data == null){ return; }

			base.SetData( data , status );

			// status must not be null here; its baseCardParam is the source of the ability texts.
			CardParamUtil.CardDetailParam detailParam = status.baseCardParam;

			// アビリティなど
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				// A null array or an index past its end gives an empty string, so that slot shows
				// "----"; loop indices beyond the three slots are ignored by SetInformationText.
				string str = ( detailParam.abilityDescs != null && detailParam.abilityDescs.Length > i ) ? detailParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , str , false );
			}
		}

		/// <summary>
		/// レベルアップ・限界突破中ステータスをセットする.
		/// </summary>
		public override void UpdateAtLevelUpStatus( int category , int cardId , int level , int awakeCount , int exp=0 )
		{
			// Only stores the parameters for this step as _currentCardParam; no text is redrawn
			// during level-up steps.
			CardParamUtil.CardDetailParam detailParam = CardParamUtil.GetCardDetailParam( category , cardId , level , awakeCount );

			_currentCardParam = detailParam;
		}

		/// <summary>
		/// 最終結果ステータスのセット.
		/// </summary>
		public override void SetResultStatus()
		{
			// Reads _data and _resultStatus, so they must already hold the card and result. The
			// awake count is the card's plus the result's, capped at 4: 3 + 2 gives 4.
			CardParamUtil.CardDetailParam serverParam = CardParamUtil.GetCardDetailParam( _data.category , _data.cardId , _data.level , Math.Min(4,_data.awakeCnt+_resultStatus.awakeCnt) );

			// レベル
			SetLevel( _data.level , serverParam.maxLevel , false , ( _resultStatus.baseCardParam.maxLevel < serverParam.maxLevel ) );

			// 限界段階
			SetLimitBreak( serverParam.awakeCnt , ( _resultStatus.baseCardParam.awakeCnt < serverParam.awakeCnt ) );

			// スキル・アビリティ
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				// A slot is highlighted when its new text differs from the base text, for example
				// when the base is empty and a description now exists.
				string defaultStr  = ( _resultStatus.baseCardParam.abilityDescs != null && _resultStatus.baseCardParam.abilityDescs.Length > i ) ? _resultStatus.baseCardParam.abilityDescs[i] : string.Empty;
				string updatingStr = ( serverParam.abilityDescs != null && serverParam.abilityDescs.Length > i ) ? serverParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , updatingStr , ( defaultStr != updatingStr ) );
			}
		}

		/// <summary>
		/// 最終結果ステータスのセット.
		/// </summary>
		public override void SetFinalResultStatus( int category , int cardId , int level , int awakeCount , int exp=0 )
		{
			// Unlike SetResultStatus, awakeCount is used as passed with no cap, and only the
			// ability slots are redrawn.
			CardParamUtil.CardDetailParam detailParam = CardParamUtil.GetCardDetailParam( category , cardId , level , awakeCount );

			// スキル・アビリティ
			for( int i=0; i<CardParamUtil.MAX_ABILITY_COUNT; i++ )
			{
				string defaultStr  = ( _resultStatus.baseCardParam.abilityDescs != null && _resultStatus.baseCardParam.abilityDescs.Length > i ) ? _resultStatus.baseCardParam.abilityDescs[i] : string.Empty;
				string updatingStr = ( detailParam.abilityDescs != null && detailParam.abilityDescs.Length > i ) ? detailParam.abilityDescs[i] : string.Empty;
				SetInformationText( i , updatingStr , ( defaultStr != updatingStr ) );
			}

			_currentCardParam = detailParam;
		}

		/// <summary>
		/// 追加情報を更新する.
		/// </summary>
		public void SetInformationText( int index , string text , bool changed=false )
		{
			// A null array or an out-of-range index skips the update without error.
			if( _informationTexts != null && 0<=index && index<_informationTexts.Length )
			{
				// 変化しているかどうか
				_informationTexts[index].text = ( text.Length <= 0 ) ? "----" : text;
				// Unchanged entries are set back to white so that a highlight from an earlier call
				// does not remain.
				_informationTexts[index].color = ( changed ) ? CardStatusDisp.UPDATE_PARAM_COLOR : Color.white;
			}
		}
	}
}
