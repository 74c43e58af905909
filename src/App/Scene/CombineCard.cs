/*
 * Runs the card-combine screen: the player picks a base card and up to six material cards,
 * previews the base card before and after the combine, sees the stone cost against the stones they
 * hold, and confirms to send the combine request. StartScene chains fade-in, user-data fetch,
 * bundle and prefab loading, SetUI, an animation wait and the first base-card state into one
 * serialized coroutine. _baseCard, _selectedMaterials and _userData drive every display update and
 * IsAvailable. SetUI must run before any display method, because those methods index the slot and
 * status lists it builds. A successful request opens CombineCardResult, and ReturnFromResult later
 * rebuilds the screen from refreshed data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.UserData;
using App.WebAPI;
using App.MasterData;
using System.Collections;

namespace App.Scene
{
	using CardLevelUp = App.MasterData.CardLevelUp;
//##############################################################
// CombineCard:ベースとマテリアルを指定してカード合成を行う画面
//##############################################################
[Serializable]
public class CombineCard : SceneBase
{
    /// <summary>
    /// Set in StartScene and returned by GetInstance, so it refers to the instance that started
    /// most recently.
    /// </summary>
    private static CombineCard _instance;
	//--------------------------------------------------
	public class SceneEntryParam
	{
	    public CardData		baseCard;		//ベースのカード情報
	}

	//--------------------------------------------------
    public static readonly int			INVALID_PARAM	= -1;
    /// <summary>
    /// Limits how many cards the material dialog lets the player pick, and sets the fixed number of
    /// slots that UpdateSelectMaterials writes to.
    /// </summary>
    public static readonly int			MAX_MATERIAL	= 6;
    public static readonly int          TEST_CARD_ID    = 1;

    //--------------------------------
    private static readonly string DIALOG_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
    private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
    private static readonly string CARD_TEXTURE_NAME = "textures/card_bill/{0}.assetbundle";
	//
    private AssetBundleHandleBase _dialogBundle;
	//
	private GameObject			_top;					//最上位
	private Canvas				_topCanvas;
	/// <summary>
	/// Read by waitDisplayAnimation; it holds the Animator of the UI_Layout_Blend child.
	/// </summary>
	private Animator			_animator;				//メインのアニメーター
	private GameObject			_UILayoutBlend;
	private GameObject			_cardListItem;			//選択ダイアログで利用するカードアイテム
	/// <summary>
	/// Receives the layout triggers sent by SetCardCategory, which switch the left window between
	/// its skill, assist and decoration layouts.
	/// </summary>
	private Animator			_leftWinAnimator;

	/// <summary>
	/// SetUI builds one entry per material slot, in slot order. UpdateSelectMaterials writes
	/// indexes 0 to MAX_MATERIAL-1, so the list needs at least six entries.
	/// </summary>
	public List<CombineMaterialInfoDisp>	_materialInfoDispList;			//マテリアル情報の表示オブジェクト

	private Button				_startBtn;
	private Text				_necessaryStoneNum;
	private Text				_possessionStoneNum;
	private GameObject			_arrowObj;				//矢印
	/// <summary>
	/// Index 0 drives the before panel and index 1 the after panel, matching eCARD_INFO_DISP.BEFORE
	/// and AFTER.
	/// </summary>
	private List< SkillCardStatusDisp >	_skillCardStatusDisp;
    private List<SupportCardStatusDisp> _supportCardStatusDisp;

	//---
	private CardData			_baseCard;				//選択されたベースのカード
	/// <summary>
	/// Kept apart from _baseCard so that ReturnFromResult can find the base card again by index
	/// after the card list is reloaded.
	/// </summary>
	private int					_baseCardIndex;			//合成結果に遷移したときに必要となるベースカードのIndex
	//
	private List<CardData>		_cardDataList = new List<CardData>();
	/// <summary>
	/// Compared by index against a locked card in UpdateCardLock. GetSelectedIndexList turns it
	/// into the index list sent with the combine request.
	/// </summary>
	private List<CardData>		_selectedMaterials = new List<CardData>(0);		//選択されたマテリアル
	private GetUserData _userData;
	private SceneEntryParam _entryParam;
	private CardData			_debugAfterCard;
	/// <summary>
	/// Set only when the DOJO_COMBINE tutorial has no save record. It gates loading and starting
	/// the tutorial dialog during StartScene.
	/// </summary>
	private bool				IsTutorial;
	private Home				mHome;
	private MultiSelectCardDialogCtrl	multiSelectDialog;
	private SelectCardDialogCtrl		combineCardDialog;

	//--------------------------------
	public static CombineCard GetInstance()
    {
        return _instance;
    }

	//--------------------------------
	private Dictionary<string, AssetBundleHandleBase> _Test_ABHandleDict = new Dictionary<string, AssetBundleHandleBase>();

    //--------------------------------
    private Dictionary<string, Sprite> _cardSpriteDic = new Dictionary<string, Sprite>();

    //--------------------------------
	protected override void StartScene(){

        //==============================================
        this.gameObject.name = "CombineCard";
        _instance = this;
        // SetUI and DestroyScene call into this Home subscene without a null check, so Home must
        // exist when this scene starts.
        mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);

		// エントリーパラメータの取得
		if( EntryParam != null ) {
			_entryParam = EntryParam as SceneEntryParam;
		}
		// The tutorial runs only while its save check fails. The fade-out step marks it as saved,
		// so later entries skip it.
		if( !SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData( TutorialManager.TUTORIAL_TYPE.DOJO_COMBINE ) ) {
			IsTutorial = true;
		}

	// スタートシーケンス開始
		CoroutineExtensions.AsStart( CoroutineManager.BeginSerializer()
			//--------------------------------
			// 黒幕をかける
		.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ) )
		.Add( SingletonGO<UserDataManager>.Instance.GetDataSerializer( 47u ) )
			.Add(()=>{
				// Loaded after the user-data fetch step so that the card list and the player's
				// money reflect the server state.
				_cardDataList			= CardParamUtil.GetCardListAll( 7u );
				_userData				= SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
                return null;
			})
			.Add( ResourceLoader.LoadAssetBundlePPF( DIALOG_BUNDLE_NAME ), (handle)=>{ _dialogBundle = handle as AssetBundleHandleBase; return null; } )
			.Add( ResourceLoader.LoadPrefab( DOJO_BUNDLE_NAME, "UI_Parts_Card_Child", null, false ), (obj)=>{
				AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
				if ( asset != null ){
					_cardListItem = asset.Asset as GameObject;
				}
				return null;} )
			.Add( ResourceLoader.LoadPrefab( DOJO_BUNDLE_NAME, "UI_Canvas_Blend", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, true ), (obj)=>{
				_top					= obj as GameObject;
				_topCanvas				= _top.GetComponent<Canvas>();
				// FindChild returns null for a missing path, so a renamed child in the prefab
				// makes this and every lookup in SetUI throw.
				_UILayoutBlend			= _top.transform.FindChild( "UI_Layout_Blend" ).gameObject;
				_animator				= _UILayoutBlend.GetComponent<Animator>(); 
				SetUI();
				return null;
			})
			//合成準備画面の演出完了待ち
		.Add( waitDisplayAnimation() )
		.Add(()=>{
			// A base card passed in on entry is applied straight away. Without one, ClearAll
			// leaves every slot disabled until the player picks a base from the before panel.
			if (_entryParam != null && _entryParam.baseCard != null){
				//ベースマテリアルがセットされると情報表示等を更新
				UpdateSelectCard( _entryParam.baseCard );
			}else{
				//カードベース選択ダイアログ
				ClearAll();
			}
            return null;
		})

        .Add( CoroutineManager.If( () => { return IsTutorial; },
                                    SingletonGO<TutorialManager>.Instance.LoadDialog( TutorialManager.TUTORIAL_TYPE.DOJO_COMBINE ) ) )
		//--------------------------------
			// 黒幕解除
		.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ), (dummy) =>
            {
                // The tutorial dialog starts only after the screen has faded back in. Saving it
                // right away means it is shown once.
                if(IsTutorial)
                {
                    SingletonGO<TutorialManager>.Instance.StartDialog(0);
                    SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_COMBINE, true);
                }

                return null;
            })
        , null, null );

	}

	//演出終了待ち
	private IEnumerator waitDisplayAnimation()
	{
		// Polls once per frame until layer 0's current state reaches a normalized time of 1, which
		// means its clip has played through once. A looping state passes 1 after its first cycle.
		while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 ){
			yield return null;
		}
		// Ends with an EndEnumerator carrying null, the same form LoadCardBill uses to hand back
		// its asset.
		yield return new EndEnumerator(null);
	}

	//--------------------------------
	private void SetUI() {
        //==============================================
        mHome.SetMenuTitle(this);
        //==============================================
        _arrowObj = _UILayoutBlend.transform.FindChild( "Arrow" ).gameObject;
		GameObject	beforeAfterInfoObj = _UILayoutBlend.transform.FindChild( "Left_Window" ).gameObject;
		_leftWinAnimator = beforeAfterInfoObj.GetComponent<Animator>();
		
		// The loop index becomes the display mode, so "Skill_Up" gets mode 0 and list index 0
		// (BEFORE), and "Skill_Under" gets mode 1 (AFTER). The order of these names must match
		// eCARD_INFO_DISP.
		string[]	cardInfoTypeArray = {"Skill_Up", "Skill_Under"};
		_skillCardStatusDisp = new List< SkillCardStatusDisp >();
		for( int j=0; j<cardInfoTypeArray.Length; j++ ) {
			GameObject obj = beforeAfterInfoObj.transform.FindChild( cardInfoTypeArray[j] ).gameObject;
			obj.SetActive(true);
            // Tapping either skill panel calls OpenSelectBaseCardDialog, so the before and after
            // panels both act as the base-card picker.
            _skillCardStatusDisp.Add( new SkillCardStatusDisp( obj, (CardStatusDisp.eINFO_MODE)j, OpenSelectBaseCardDialog )   );
		}

		string[]	cardInfoTypeArray2 = {"Assist_Up", "Assist_Under"};
		_supportCardStatusDisp = new List< SupportCardStatusDisp >();
		for( int j=0; j<cardInfoTypeArray2.Length; j++ ) {
			GameObject obj = beforeAfterInfoObj.transform.FindChild( cardInfoTypeArray2[j] ).gameObject;
			obj.SetActive(true);
			_supportCardStatusDisp.Add( new SupportCardStatusDisp( obj, (CardStatusDisp.eINFO_MODE)j, OpenSelectBaseCardDialog )   );
		}

		GameObject	rightWin = _UILayoutBlend.transform.FindChild( "Right_Window/Synthesis" ).gameObject;

        //--------------------------------
        string materialTypeObjRootPath = "Material/";
        // Slot i in this array becomes CombineMaterialInfoDisp i, which receives i as its slot
        // index and opens the material dialog when tapped.
        string[] materialTypeObjArray = { "List01", "List02", "List03", "List04", "List05", "List06" };
		_materialInfoDispList = new List<CombineMaterialInfoDisp>();
		for( int i=0; i<materialTypeObjArray.Length; i++ ) {
			GameObject cardInfoObj = rightWin.transform.FindChild( materialTypeObjRootPath + materialTypeObjArray[i] ).gameObject;
			// Puts a copy of the card-item prefab under each slot. If the prefab failed to load,
			// CreateCardPartsChild returns null and no copy is added.
			GameObject cardsInfoListObj = CreateCardPartsChild("UI_Parts_Card_Child", cardInfoObj);
			_materialInfoDispList.Add( new CombineMaterialInfoDisp( cardInfoObj, i, OpenSelectMaterialCardDialog ) );
		}

		_necessaryStoneNum	= rightWin.transform.FindChild( "Stone/Point_Stone/Text_Necessary_Num" ).GetComponent<Text>();
		_possessionStoneNum	= rightWin.transform.FindChild( "Stone/Point_Stone/Text_Possession_Num" ).GetComponent<Text>();
		GameObject btnOKObj 		= rightWin.transform.FindChild( "UI_Btn_OK" ).gameObject;
		// The OK button opens the confirm dialog through OnCombineStartButtonClick. Whether it can
		// be pressed is controlled separately through _startBtn.interactable.
		SingletonGO<UIManager>.GetInstance(true).SetButtonEvent( UIManager.LibraryType.uGUI, btnOKObj, OnCombineStartButtonClick );
		_startBtn			= btnOKObj.GetComponent<Button>();
	}

	//--------------------------------
	private void SetCardCategory( int category )
	{
		if( _leftWinAnimator == null ) {
			return;
		}
		string layoutStr = string.Empty;
		// SPATK and EXATK share the "Skill" layout, SUPPORT uses "Assist" and ORNAMENT uses
		// "Decoration".
		switch( (CardCategory)category ) {
			case CardCategory.SPATK:	layoutStr = "Skill"; break;
			case CardCategory.EXATK:	layoutStr = "Skill"; break;
			case CardCategory.SUPPORT:	layoutStr = "Assist"; break;
			case CardCategory.ORNAMENT:	layoutStr = "Decoration"; break;
		}
		_leftWinAnimator.SetTrigger( layoutStr );
	}

	//必要なストーン数を更新　無効な場合は--------を表示
	public void SetNecessaryStone( int num )
	{
		if( _necessaryStoneNum != null ) {
			// The color is reset on every call, so a warning color from an earlier, higher cost
			// clears once the cost becomes affordable.
			_necessaryStoneNum.color = MenuDefine.DefaultMoney;
			_necessaryStoneNum.text = ( num < 0 ) ? "--------" : num.ToString();

            //==================================================
            if(num != INVALID_PARAM && _userData != null){
                // For example, a cost of 500 against 300 held turns the number to the not-enough
                // color. The dash value -1 is skipped by the check above it.
                if (num > _userData.money)
                {
                    _necessaryStoneNum.color = MenuDefine.NotEnoughMonery;
                }
            }
            //==================================================
        }
    }
    
    //石の保持数を更新　無効な場合は--------を表示
    public void SetPossessionStone( int num )
	{
		if( _possessionStoneNum != null ) {
			_possessionStoneNum.text = ( num < 0 ) ? "--------" : num.ToString();
		}
	}

	//矢印の表示／非表示
	public void SetArrow( bool isActive ) {
		if( _arrowObj != null ) {
			_arrowObj.SetActive( isActive );
		}
	}

	//開始ボタンの有効・無効
	public void SetStartBttuon( bool isActive ) {
		if( _startBtn != null ) {
			_startBtn.interactable = isActive;
		}
	}

	/// <summary>
	/// すべての表示をリセットして初期状態に戻す
	/// </summary>
	public void ClearAll()
	{
		// マテリアルの表示をすべてクリア
		ClearSelectMaterials();
		//マテリアルスロットのEnableをFalseに
		SetMaterialButtonsEnabled( false );
		// ベースとマテリアルに応じて合成後の情報を更新
		SetCardCategory( (int)CardCategory.SPATK );
		// 合成前後の情報を初期化
		ClearAllBeforeCard( CardCategory.SPATK );
		ClearAllAfterCard( CardCategory.SPATK );
		//必要ストーン数を初期化
		SetNecessaryStone( INVALID_PARAM );
		//保有ストーン数を更新
		SetPossessionStone( (_userData != null) ? _userData.money : INVALID_PARAM );
		//矢印の表示/非表示
		SetArrow( false );
		//開始ボタンを無効に
		SetStartBttuon( false );
	}

	//開始ボタンの有効・無効用判定
	public bool IsAvailable() {
		// The checks run in this order: a base must be chosen, at least one material must be
		// chosen, the money must cover the total cost, and the base must not already be fully
		// awakened at its master max level.
		if( _baseCard == null ) {
			return false;
		}
		if( _selectedMaterials == null || _selectedMaterials.Count <= 0 ) {
			return false;
		}
		int necessaryMoney	= CardParamUtil.CalculateTotalCombineCost( _baseCard, _selectedMaterials.Count );
		// _userData must be set before this runs. StartScene sets it before any display update.
		if( _userData.money < necessaryMoney ) {
			return false;
		}
        //WEBAPIと仕様の調整 #13082
        if (_baseCard.awakeCnt >= 4 && _baseCard.level >= _baseCard.mstCardInfo.baseData.maxLevel) {
			return false;
		}
		return true;
	}


	//--------------------------------
	private void OpenSelectBaseCardDialog( int index )
	{
        List<CardData> cardDataList = CardParamUtil.GetCombineBaseCardList();

        List<int> equippedIndexList = CardParamUtil.GetEquipedIndexList();

		if( combineCardDialog == null ) {
            // The dialog is created on first use and reused afterward. Its data and callback are
            // set again on every open.
            combineCardDialog = SelectCardDialogCtrl.GetInstance(_dialogBundle, "_CombineCardDlg", _cardListItem);
		}
        combineCardDialog.SetListType(MenuDefine.eCardListType.SPATKAndEXATKAndSUPPORT);
		combineCardDialog.SetData( SelectCardDialogCtrl.eDialogType.COMBINE_BASE_SELECT, ref cardDataList, equippedIndexList, true );

		combineCardDialog.SetCallback(
			(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) =>{
				// Callbacks that carry no parameters are ignored whatever their type.
				if( dialogCbParams == null || dialogCbParams.Length <= 0 ) {
					return null;
				}

				switch( dialogType ) {
					//====================================================================
					//選択時
					case DialogBase.CallbackType.Action:
						// A null or zero-id card sent here makes UpdateSelectCard clear the base
						// selection.
						CardData targetCard = dialogCbParams[0] as CardData;
						UpdateSelectCard( targetCard );
						break;
					//====================================================================
					//詳細表示指示時
					case DialogBase.CallbackType.LongPress:
						CardData data = dialogCbParams[0] as CardData;
						if( data != null ) {
							var param = new CardDetails.SceneEntryParam();
							param.mode = CardDetails.eDetailMode.OWNED;
							param.cardData = data;
                            // Lock changes made on the details screen are sent back to this dialog
                            // so that its list shows the new lock state.
                            param.UpdateLockCallBack = combineCardDialog.SetLockCardData;
							Canvas _SourceDialogCanvas = combineCardDialog.gameObject.GetComponent<Canvas>();
                            // The details scene is drawn one sorting order above the dialog canvas
                            // so that it appears on top of the dialog.
                            param.canvasSortingOrder = _SourceDialogCanvas.sortingOrder + 1;
							EntrySubScene<CardDetails>( param );
						}
						break;

				}

				return null;
			} );
		combineCardDialog.ResetAndStartDisplay();
	}

	//--------------------------------
	private void OpenSelectMaterialCardDialog( int slotindex )
	{
		// Materials can only be chosen against a base, because both the cost and the preview
		// depend on it.
		if( _baseCard == null ) {
			//ベースのカードがNullの場合は何もしない
			return;
		}
		List<int> equippedIndexList = new List<int>();


		////カード一覧を取得
		// カード合成素材
		// ・全てのカードが合成素材として選択可能。カテゴリー、レア度による条件は存在しない。
		// 　ただし、合成素材が合成に対して悪影響を及ぼす事が無いように、以下の条件を追加する。
		//   「自身がレベルマックス かつ 他カテゴリの覚醒段階2以上のカードは選択できない」
		// ・「今回素材として選択したカードが、過去において選択したカードと重複してはならない。」
		//   （Cur_Select_Card_00 ～ 05 と Before_Select_Card_00 ～ 05 がこの考え方に紐づき重複を防ぐ）
		// ・一度選択したカードは、インベントリの対象リストから除外し、インベントリ上は表示されない。
		List<CardData> cardList = CardParamUtil.GetCardListAll( uint.MaxValue );
		// Removes the base card by index so it cannot be chosen as its own material.
		cardList = cardList.FindAll( (data)=>{ return data.index != _baseCard.index; } );

		//公式："合成に使うカード"ではなく"合成後のカード"だそうです。
		equippedIndexList = CardParamUtil.GetEquipedIndexList();

		if( multiSelectDialog == null ) {
			multiSelectDialog = MultiSelectCardDialogCtrl.GetInstance( _dialogBundle, "CombineMaterialCardDlg",  _cardListItem);
		}
		// Applied on every open because the dialog instance is reused.
		multiSelectDialog.MaxSelectCount = MAX_MATERIAL;
		multiSelectDialog.SetData( MultiSelectCardDialogCtrl.eDialogType.COMBINE_MATERIAL_SELECT
		                           , _baseCard, ref cardList, new List<CardData>( _selectedMaterials ), equippedIndexList);


		multiSelectDialog.SetCallback(
			(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) =>{
				if( dialogCbParams == null || dialogCbParams.Length <= 0 ) {
					return null;
				}

				switch( dialogType ) {
					//====================================================================
					//選択時
					case DialogBase.CallbackType.Action:
						// The Action payload is expected to be a List<CardData>. The cast throws
						// if anything else is sent.
						List<CardData> _selectedList = (List<CardData>)dialogCbParams[0];
						UpdateSelectMaterials( ref _selectedList );
						break;
					case DialogBase.CallbackType.LongPress:
						CardData data = dialogCbParams[0] as CardData;
						if( data != null ) {
							var param = new CardDetails.SceneEntryParam();
							param.mode = CardDetails.eDetailMode.OWNED;
							param.cardData = data;
							// Uses UpdateCardLock rather than the dialog's own method, so locking
							// a card also removes it from the current material selection.
							param.UpdateLockCallBack = UpdateCardLock;
							Canvas _SourceDialogCanvas = multiSelectDialog.gameObject.GetComponent<Canvas>();
                            param.canvasSortingOrder = _SourceDialogCanvas.sortingOrder + 1;
							EntrySubScene<CardDetails>( param );
						}
						break;
				}

				return null;
			} );
		multiSelectDialog.ResetAndStartDisplay();
	}

	//--------------------------------
	private void OpenCombineConfirmDialog() {
		CombineConfirmDialogCtrl confirmDialog = CombineConfirmDialogCtrl.GetInstance( _dialogBundle, _cardListItem);
		confirmDialog.SetData( ref _selectedMaterials );
		// The callback ignores the dialog and callback type, so any callback from the confirm
		// dialog calls CallCombineAPI.
		confirmDialog.SetCallback( (dialog, type, param )=>{
			CallCombineAPI();
			return null;
		});
		confirmDialog.StartDisplay();
	}

	//--------------------------------
	private void UpdateSelectCard( CardData data )
	{
		// A null card or one with cardId 0 counts as "no base", so the screen is reset and the
		// material selection is emptied.
		if( (data == null) || (data.cardId == 0) ) {
			// ベースの選択状態を解除
			_baseCard		= null;
			_baseCardIndex	= 0;
			_selectedMaterials.Clear();	//念のため選択したマテリアル情報をクリア
			ClearAll();
			return;
		}

		// Picking the same base again, matched by index, leaves the existing material choice
		// untouched.
		if( ( _baseCard != null ) && ( _baseCard.index == data.index ) ) {
			//同一のベースが選択された場合は何もしない
			return;
		}
		//ベースカードの情報を記憶
		_baseCard		= data;

        //ベースカードの指定index※内部的に利用
        _baseCardIndex = data.index;

        // セットオブジェクトの初期化
        ClearSelectMaterials();
		//マテリアルスロットのEnableをTrueに
		SetMaterialButtonsEnabled( true );

		// ベースとマテリアルに応じて合成後の情報を更新
		SetCardCategory( data.category );
		//
		SetBeforeCard( data );
		// The preview is drawn with the just-cleared material list, so the after panel starts with
		// the base card's own level and exp.
		SetAfterCard( data, _selectedMaterials );
		//必要なストーン数は合成後のコストなので更新タイミングが前後
		int costNecessaryStone = (data != null) ? CardParamUtil.CalculateTotalCombineCost( _baseCard, _selectedMaterials.Count ) : INVALID_PARAM;
		SetNecessaryStone( costNecessaryStone );
		//保有ストーン数を更新
		SetPossessionStone( _userData.money );
		//矢印の表示/非表示
		SetArrow( true );
		//
        SetStartBttuon(IsAvailable());

    }

	//マテリアルを選択された時に更新
	private void UpdateSelectMaterials( ref List<CardData> selected )
	{
		// ベースとマテリアルに応じて合成後の情報を更新
		if( selected == null ) {
			return;
		}
        for (int i = 0; i < MAX_MATERIAL; i++)
        {
            // Slots beyond the number chosen get an empty CardData. With 2 materials, slots 0 and
            // 1 show the cards and slots 2 to 5 show empty data.
            CardData card = (selected != null && selected.Count > i) ? selected[i] : new CardData();
            _materialInfoDispList[i].SetData(card);
        }
        _selectedMaterials.Clear();
        // Copies the incoming list, so the caller's list and _selectedMaterials stay separate from
        // here on.
        _selectedMaterials = new List<CardData>(selected);
        SetAfterCard(_baseCard, _selectedMaterials);
        // The cost depends only on the base card and the number of materials, not on which
        // materials are chosen.
        SetNecessaryStone( CardParamUtil.CalculateTotalCombineCost( _baseCard, _selectedMaterials.Count ) );
        //開始ボタンの有効化/無効化
        SetStartBttuon(IsAvailable());
    }

	//マテリアルの表示と選択状態を解除する
	private void ClearSelectMaterials()
	{
		// Passing null clears each slot's display. UpdateSelectMaterials passes an empty CardData
		// instead.
		for( int materialslot=0; materialslot<_materialInfoDispList.Count; materialslot++ ) {
			_materialInfoDispList[materialslot].SetData( null );
		}
		_selectedMaterials.Clear();
	}

	//マテリアルスロットの有効・無効を切り替える
	private void SetMaterialButtonsEnabled( bool isEnable )
	{
		for( int materialslot=0; materialslot<_materialInfoDispList.Count; materialslot++ ) {
			_materialInfoDispList[materialslot].SetButtonEnabled( isEnable );
		}
	}

	//--------------------------------
	private void SetBeforeCard( CardData data ) {
		if( data == null ) {
			return;
		}

		// ORNAMENT and any other category leave the before panel unchanged.
		switch( (CardCategory)data.category ) {
			case CardCategory.SPATK:
			case CardCategory.EXATK:
            {
                CardParamUtil.CardDetailParam cardDetailData = CardParamUtil.GetCardDetailParam(data);
                _skillCardStatusDisp[(int)eCARD_INFO_DISP.BEFORE].SetBeforeData( data, cardDetailData);
			}	break;

			case CardCategory.SUPPORT:
            {
                CardParamUtil.CardDetailParam cardDetailData = CardParamUtil.GetCardDetailParam(data);
                _supportCardStatusDisp[(int)eCARD_INFO_DISP.BEFORE].SetBeforeData( data, cardDetailData);
			}	break;
		}
    }
    
    // 合成後情報はMaxLvを見て更新する(3765)
	private void SetAfterCard( CardData data, List<CardData> materials ) {
		if( data == null ) {
			return;
		}

		//
		CardData		afterCardData	= new CardData();
		afterCardData.level	= data.level;
        afterCardData.exp = data.exp;
        afterCardData.cardId = data.cardId;
		afterCardData.index	= data.index;
		afterCardData.locked	= data.locked;
		afterCardData.category	= data.category;
		afterCardData.awakeCnt	= data.awakeCnt;

        int addAwakeCnt = CardParamUtil.GetSameAwakeCategoryCount(data, ref materials);
		// The added awake count is capped at 4. For example, awakeCnt 3 with two qualifying
		// materials gives Math.Min(4, 5) = 4, and the level cap is then looked up for awake count
		// 4.
		afterCardData.awakeCnt = Math.Min(4, afterCardData.awakeCnt + addAwakeCnt);
			//レベル上限を再計算
        int awakeMaxLv	= CardParamUtil.GetMaxLevelByAWakeCount(afterCardData.awakeCnt);

		//
        int materialExp	= data.exp + CardParamUtil.CalculateTotalMaterialExp( ref materials );
        var CardLevelUpMasterData =  Singleton<MasterDataManager>.Instance.GetAccessObjectWithType(typeof(App.MasterData.CardLevelUp)) as App.MasterData.CardLevelUp;
        // Holds a reference to the same preview object, so the level and exp set below are visible
        // through it.
        _debugAfterCard = afterCardData;
        switch ( (CardCategory)data.category ){
			case CardCategory.EXATK:{
				CardExatk dojouMasterData = Singleton<MasterDataManager>.Instance.GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
                var	coData  = dojouMasterData.GetExAtkInfoFromID(data.cardId);
                int level = CardParamUtil.GetCardLevel((CardParamUtil.eCardRare)coData.baseData.rare, materialExp);
                // For example, if the awake cap is 40 and the exp total would reach level 45, the
                // level becomes 40 and the exp becomes the level-40 exp from the CardLevelUp
                // master.
                if (awakeMaxLv <= level){
                    level = awakeMaxLv;
                    CardLevelUp.LevelUpInfo materialLevelInfo = CardLevelUpMasterData.GetLevelUpInfoFromLevel( level, (CardParamUtil.eCardRare)coData.baseData.rare );
                    materialExp = materialLevelInfo.exp;
                }
                afterCardData.exp = materialExp;
                afterCardData.level = level;

                CardParamUtil.CardDetailParam baseCardDetailParam = CardParamUtil.GetCardDetailParam(data);
                CardParamUtil.CardDetailParam afterCardDetailParam = CardParamUtil.GetCardDetailParam(afterCardData);
                _skillCardStatusDisp[(int)eCARD_INFO_DISP.AFTER].SetAfterData(data, baseCardDetailParam, afterCardData, afterCardDetailParam);
			}	break;
			// The same steps as EXATK, but the rarity is read from the SPATK master.
			case CardCategory.SPATK:{
                CardSpatk dojouMasterData = Singleton<MasterDataManager>.Instance.GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
                var	coData  = dojouMasterData.GetSpAtkInfoFromID(data.cardId);
                int level = CardParamUtil.GetCardLevel((CardParamUtil.eCardRare)coData.baseData.rare, materialExp);
                if (awakeMaxLv <= level){
                    level = awakeMaxLv;
                    CardLevelUp.LevelUpInfo materialLevelInfo = CardLevelUpMasterData.GetLevelUpInfoFromLevel( level, (CardParamUtil.eCardRare)coData.baseData.rare );
                    materialExp = materialLevelInfo.exp;
                }
                afterCardData.exp = materialExp;
                afterCardData.level = level;

                CardParamUtil.CardDetailParam baseCardDetailParam = CardParamUtil.GetCardDetailParam(data);
                CardParamUtil.CardDetailParam afterCardDetailParam = CardParamUtil.GetCardDetailParam(afterCardData);
                _skillCardStatusDisp[(int)eCARD_INFO_DISP.AFTER].SetAfterData(data, baseCardDetailParam, afterCardData, afterCardDetailParam);
            }   break;

			// The same clamping steps, but the result is shown in the support after panel instead
			// of the skill panel.
			case CardCategory.SUPPORT:{
                CardSupport dojouMasterData = Singleton<MasterDataManager>.Instance.GetAccessObjectWithType(typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
                var	coData  = dojouMasterData.GetSupportInfoFromID(data.cardId);
                int level = CardParamUtil.GetCardLevel((CardParamUtil.eCardRare)coData.baseData.rare, materialExp);
                if (awakeMaxLv <= level){
                    level = awakeMaxLv;
                    CardLevelUp.LevelUpInfo materialLevelInfo = CardLevelUpMasterData.GetLevelUpInfoFromLevel( level, (CardParamUtil.eCardRare)coData.baseData.rare );
                    materialExp = materialLevelInfo.exp;
                }
                afterCardData.exp = materialExp;
                afterCardData.level = level;

                CardParamUtil.CardDetailParam baseCardDetailParam = CardParamUtil.GetCardDetailParam(data);
                CardParamUtil.CardDetailParam afterCardDetailParam = CardParamUtil.GetCardDetailParam(afterCardData);
                _supportCardStatusDisp[(int)eCARD_INFO_DISP.AFTER].SetAfterData(data, baseCardDetailParam, afterCardData, afterCardDetailParam);
			}	break;

		}

	}
    
    //--------------------------------
    private void ClearAllBeforeCard( CardCategory category )
	{
		// ORNAMENT has no before panel to clear.
		switch( category ) {
			case CardCategory.SPATK:
			case CardCategory.EXATK:
				_skillCardStatusDisp[ (int)eCARD_INFO_DISP.BEFORE ].ClearAll();
				break;

			case CardCategory.SUPPORT:
				_skillCardStatusDisp[ (int)eCARD_INFO_DISP.BEFORE ].ClearAll();
				break;

			case CardCategory.ORNAMENT:
				break;

		}

	}

	//--------------------------------
	private void ClearAllAfterCard( CardCategory category )
	{
		// Only the panel for the given category is cleared. ClearAll passes SPATK, so it clears
		// the skill panels.
		switch( category ) {
			case CardCategory.SPATK:
			case CardCategory.EXATK:
				_skillCardStatusDisp[ (int)eCARD_INFO_DISP.AFTER ].ClearAll();
				break;

			case CardCategory.SUPPORT:
				_supportCardStatusDisp[ (int)eCARD_INFO_DISP.AFTER ].ClearAll();
				break;

			case CardCategory.ORNAMENT:
				break;
		}

	}

	//--------------------------------
	private void UpdateCardLock( int id, bool locked ) {

		//制御的な部分はCtrlで処理する部分かとは思いますが、
		//選択済みの処理をしたほうがよいのでこちらに記述させていただいています。

		//カード詳細画面を操作中にロックをした時のことを考慮して、ロック状態を反映させています。
		if( multiSelectDialog != null ) {
			//カード詳細画面を詳細を操作中にロックした時のことを考慮して、カード一覧のロード状態も変更しておきます。
			multiSelectDialog.SetLockCardData( id, locked );
		}

		//カードのロックが有効になった際は強制的に選択解除
		//※詳細画面を見ている最中にロックされた場合を考慮して判定している。
		if( locked == true ) {
			//カード一覧から指定IDを削除したリストを作成
			List<CardData> tmpSelectMaterial = _selectedMaterials.FindAll( (x)=>{ return x.index != id; } );
			//現在の選択状態と異なる場合は更新
			if( tmpSelectMaterial.Count < _selectedMaterials.Count ) {
				// Runs only when the locked card was actually selected. It redraws the slots, the
				// cost and the start button from the reduced list.
				UpdateSelectMaterials( ref tmpSelectMaterial );
			}
		}

	}

	//--------------------------------
	public override bool RequestCurrentDestroy() {
		// Returns true at once while the fade runs in the background. The component is destroyed
		// at full black and the screen then fades back in.
		CoroutineExtensions.AsStart(CoroutineManager.BeginSerializer()
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ), (dummy)=>{
                // Object.Destroy on this removes only the component, not its GameObject, and the
                // removal takes effect at the end of the frame.
                UnityEngine.Object.Destroy( this );
                return null;
			} )
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ) )
		);

		return true;
	}

	//--------------------------------
	protected override void DestroyScene() {
		//開いてるダイアログがあったら消す
		if( combineCardDialog != null ) {
			// The reused dialogs are destroyed and nulled here so that a later scene instance
			// creates them again.
			UnityEngine.Object.Destroy( combineCardDialog.gameObject );
			combineCardDialog = null;
		}
		if( multiSelectDialog != null ) {
			UnityEngine.Object.Destroy( multiSelectDialog.gameObject );
			multiSelectDialog = null;
		}

		mHome.DispOffMenuTitle();
		UnityEngine.Object.Destroy( _top );
		_top = null;

        //
        SingletonGO<TutorialManager>.Instance.DestroyDialog();
    }

	//--------------------------------
	public CardData GetCardData( int index ) {
		// A linear search by index that returns null when no card matches. ReturnFromResult uses
		// that null to detect a base card that is no longer present.
		foreach( CardData cardData in _cardDataList ) {
			if( cardData.index == index ) {
				return cardData;
			}
		}
		return null;
	}

	//--------------------------------
	private List<int> GetSelectedIndexList() {
		List<int>	indexList = new List<int>( MAX_MATERIAL );
		foreach( CardData data in _selectedMaterials ) {
			// Null entries are skipped, so the request carries only real card indexes.
			if( data == null ) {
				continue;
			}
			indexList.Add( data.index );
		}
		return indexList;
	}

	//--------------------------------
	private EnhancedEnumerator EndApiCBError( string result_info, int result_code ) {
		//エラー画面の出力等の共通処理もしかしたらあるので返却をEnumeratorにしています。(引数にエラー情報渡しました)
		return null;
	}

	//--------------------------------
	private void CallCombineAPI() {
		LocalSystem<NowLoading>.Instance.StartLoading_S();
        // Sends index 0 when no base is set. The start button is normally disabled in that case
        // because IsAvailable returns false.
        int baseCardIndex		= ( _baseCard != null ) ? _baseCard.index : 0;
		List<int> indexList		= GetSelectedIndexList();

		// The request reports success through CombineApiCBComplete and failure through
		// EndApiCBError.
		API_CombineCardData api	= new API_CombineCardData( baseCardIndex, indexList, CombineApiCBComplete, EndApiCBError );
		api.Call( false );
	}

	//--------------------------------
	private void CombineApiCBComplete( string result_info, int result_code, API_CombineCardData.ResultData result ) {
		//演出へ遷移
		var param					= new CombineCardResult.SceneEntryParam();
		param.baseCard				= _baseCard;
		// The result scene receives the same list object that _selectedMaterials holds, so
		// clearing that list (as ClearSelectMaterials does) also empties what the result scene
		// holds.
		param.selectedMaterials		= _selectedMaterials;
		param.combineInfo			= result.dataList;

		// Ends the loading indicator that CallCombineAPI started, before moving to the result
		// scene.
		LocalSystem<NowLoading>.Instance.EndLoading_S();
		EntrySubScene<CombineCardResult>( param );
	}

    public void ReturnFromResult()
    {
        //カード一覧を再取得
        _cardDataList = CardParamUtil.GetCardListAll(7u);
        _userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;

        //ベースカードの取得
        var baseCard = GetCardData(_baseCardIndex);
        // If the stored base index is no longer in the reloaded list, the screen falls back to the
        // initial state with no base selected.
        if (baseCard == null)
        {
            _baseCard = null;
            _baseCardIndex = 0;
            ClearAll();
            return;
        }
        _baseCard = baseCard;
        _baseCardIndex = baseCard.index;

        // 上下の表示を更新
        SetCardCategory(baseCard.category);
        //
        SetBeforeCard(baseCard);
        //
        SetAfterCard(baseCard, null);

        //必要ストーン数を初期化
        SetNecessaryStone(INVALID_PARAM);
        //保有ストーン数を更新
        SetPossessionStone(_userData.money);
        //矢印の表示/非表示
        SetArrow(true);

        // セットオブジェクトの初期化
        ClearSelectMaterials();
        
        // A base that is now fully awakened at max level gets its material slots disabled, which
        // matches the rule in IsAvailable.
        if (_baseCard.awakeCnt >= 4 && _baseCard.level >= _baseCard.mstCardInfo.baseData.maxLevel)
        {
            SetMaterialButtonsEnabled(false);
        }
        
        //開始ボタンの有効化/無効化
        SetStartBttuon(IsAvailable());
        _baseCard = baseCard;
    }
    //--------------------------------
    public object OnCombineStartButtonClick(GameObject target, object[] param)
	{
		// Only opens the confirm dialog. The request is sent when that dialog calls back.
		OpenCombineConfirmDialog();
        SoundPlayer.SELECT();
        return null;
	}

	//--------------------------------
	public enum eCARD_INFO_DISP{
		BEFORE	= 0,		//合成前のカード
		AFTER,				//合成後のカード
	};

	//--------------------------------
    //テクスチャー

    private GameObject CreateCardPartsChild(string name, GameObject parent)
    {
        if (null != _cardListItem)
        {
            // The copy is activated and attached with worldPositionStays set to false, so it takes
            // its layout from the parent slot rather than keeping its world position.
            GameObject obj = GameObject.Instantiate(_cardListItem);
            obj.name = name;
            obj.SetActive(true);
            obj.transform.SetParent(parent.transform, false);

            // A UICardController is added to each copy and initialised with the copy's own
            // transform.
            UICardController prefabCtrl = obj.AddComponent<UICardController>();
            prefabCtrl.Init(obj.transform);
            return obj;
        }
        return null;
    }

	//--------------------------------
	private static IEnumerator LoadCardBill(string id, string order, Dictionary<string, AssetBundleHandleBase> dict)
    {
        // For example, id "12" gives the file name "Card_12_b" and the bundle path
        // "textures/card_bill/Card_12_b.assetbundle".
        string fileName = "Card_" + id + "_b";

        // 読み込んでなければ読み込む
        if (!dict.ContainsKey(id))
        {
            // A null entry is stored before loading starts, so a second call for the same id skips
            // loading and waits at the loop below until the handle arrives.
            dict[id] = null;
            EnhancedEnumerator ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, string.Format(CARD_TEXTURE_NAME, fileName));
            while (ABcoroutine.MoveNext())
            {
                yield return ABcoroutine.Current;
            }
            dict[id] = ABcoroutine.Current as AssetBundleHandleBase;
        }
        while (dict[id] == null)
        {
            yield return null;
        }

        //読み込み終わったらテクスチャーを取得する
        EnhancedEnumerator coroutine = dict[id].LoadAssetAsync<Texture2D>(fileName);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }

        AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
        // If the texture is not found, the coroutine ends without an EndEnumerator, so no asset is
        // handed back.
        if (asset == null)
        {
            yield break;
        }

        yield return new EndEnumerator(asset);
        yield break;
    }

}
}
