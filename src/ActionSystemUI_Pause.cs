using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

/**
 * アクションシステム用のポーズボタンUI
 */
public partial class ActionSystemUI
{
	public partial class ActionUI_PauseButton : ActionUI_Base
	{
        public enum State
        {
            HIDE,   // 何もしてない状態
            IN,     // PAUSE画面移行中
            DISP,   // PAUSE画面表示中
            OUT,    // PAUSE画面から戻り中
            NORMAL = HIDE,
        }

        class InOutArrow
        {
            public int id; // どの位置の状態アイコンに対応するのか示す

            public ChrDefine.eKENGEKI_STATUS[]   mInState;  // この必殺技で入れる攻撃状態
            public ChrDefine.eKENGEKI_STATUS     mOutState; // この必殺技から出る攻撃状態

            public InOutArrow(){ id = -1; }
        }

        public void SetUp(GameObject uiBattleBtn, GameObject uiPauseWindow)
        {
            // ボタンをつなぐ
            mUiPauseBtn = (GameObject)uiBattleBtn.transform.FindChild("UI_Layout_Battle/Button_Pause").gameObject;
            // Uiポーズ画面を探す
            mAnimator = uiPauseWindow.GetComponentInChildren<Animator>();
            // ボタンイベント追加
            {
                UnityEngine.EventSystems.EventTrigger clip = mUiPauseBtn.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>() as UnityEngine.EventSystems.EventTrigger;
                clip.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
                UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
                entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
                entry.callback.AddListener(x => OnPauseButtonClick(null, null));
                clip.triggers.Add(entry);
            }
            // ポーズ中からリタイアボタンを探す
            GameObject btnexit = (GameObject)uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Button_Retire").gameObject;
            {
                UnityEngine.EventSystems.EventTrigger clip = btnexit.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>() as UnityEngine.EventSystems.EventTrigger;
                clip.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
                UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
                entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
                entry.callback.AddListener(x => OnExitButtonClick(null, null));
                clip.triggers.Add(entry);
            }
            // ポーズ中から戻るボタンを探す
            GameObject btnback = (GameObject)uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Button_Back").gameObject;
            {
                UnityEngine.EventSystems.EventTrigger clip = btnback.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>() as UnityEngine.EventSystems.EventTrigger;
                clip.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
                UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
                entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
                entry.callback.AddListener(x => OnBackButtonClick(null, null));
                clip.triggers.Add(entry);
            }
            // ポーズ中からオプションへのボタンを探す
            GameObject btnoption = (GameObject)uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Button_Option").gameObject;
            {
                UnityEngine.EventSystems.EventTrigger clip = btnoption.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>() as UnityEngine.EventSystems.EventTrigger;
                clip.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
                UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
                entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
                entry.callback.AddListener(x => OnSettingButtonClick(null, null));
                clip.triggers.Add(entry);
            }

            // 設定から設定カードを探す
            for( int i=0;i<4;i++ )
            {
                CardPartsObj[i] = (GameObject)uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/Config/Point_Card" + (i+1) + "/UI_Parts_Card_Child").gameObject;
                // 初期化 ついでにアニメーションの取得
                var pxC = CardPartsObj[i].AddComponent<App.UICardController>();
                pxC.Init( CardPartsObj[i].transform );

                if( i < 3 ){ ButtonObj[ i ] = (GameObject)uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/Config/Point_Card" + (i+1) + "/Action").gameObject; }
                // テクスチャ関係の処理
                CardImage[i] = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/Config/Point_Card" + (i+1) + "/UI_Parts_Card_Child/Pos/Point/Card").GetComponent<UnityEngine.UI.Image>();
            }
            // 攻撃エフェクト使用設定を探す
            mEffAnimator = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff").GetComponent<Animator>();
            // 線の矢印アニメーションを設定する
            // ひとつめの必殺技
            Animator tmp;
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_1_2").GetComponent<Animator>();
            mArrowAnimator_SP.Add( tmp );
            // ふたつめの必殺技
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_2_3").GetComponent<Animator>();
            mArrowAnimator_SP.Add( tmp );
            // 三つめ必殺技
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_3_SP").GetComponent<Animator>();
            mArrowAnimator_SP.Add( tmp );

            // 一つ目の通常攻撃
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_AT_1").GetComponent<Animator>();
            mArrowAnimator_AT.Add( tmp );
            // 二つ目の通常攻撃
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_AT_2").GetComponent<Animator>();
            mArrowAnimator_AT.Add( tmp );
            // 三つめの通常攻撃
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_AT_3").GetComponent<Animator>();
            mArrowAnimator_AT.Add( tmp );
            // 一度だけ出せる必殺技
            tmp = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/ConfigEff/Arrow_AT_SP").GetComponent<Animator>();
            mArrowAnimator_AT.Add( tmp );

            // キャラ攻撃終了状態
            _chrOutStateMark = uiPauseWindow.transform.FindChild("UI_Layout_Pause/Window/Point/Config/BG_End/Icon_BG_End").GetComponent<UnityEngine.UI.Image>();

            // 戻るのテキストを探す
            mTextBack   = uiPauseWindow.transform.FindChild( "UI_Layout_Pause/Window/Button_Back/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
            // リタイアボタンのテキストを探す
            mTextRetire = uiPauseWindow.transform.FindChild( "UI_Layout_Pause/Window/Button_Retire/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
            // 設定ボタンのテキストを探す
            mTextOption = uiPauseWindow.transform.FindChild( "UI_Layout_Pause/Window/Button_Option/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();

            // 文言読み込み
            mTextBack.text   = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_PauseBack" );
            mTextRetire.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_PauseRetire" );
            mTextOption.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_PauseOption" );

			//ポーズボタンを消すリストに登録しておく
			App.LocalSystem<ActionSystem>.Instance.mBattleUI.Add( mUiPauseBtn );

            // ポーズ状態を初期に飛ばす
            mState = State.HIDE;
        }

        public override void Update()
        {
            // 状態管理
            switch( mState )
            {
                case State.IN: // 画面に入りきったか確認
                {
                    // ポーズ画面への移行アニメーション終わったらポーズ処理を入れる
                    if( mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.Fade_IN") ){
                        mState = State.DISP;
                    }
                    break;
                }
                case State.OUT: // 画面から出きったか確認
                {
                    // 移行アニメーション終わったら状態を変える
                    if( mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.Hide") ){
                        mState = State.HIDE;
                    }
                    break;
                }
            }
        }
        public object OnPauseButtonClick(GameObject target, object[] param)
        {
            // 戦闘中以外は戻る
            if( App.LocalSystem<ActionSystem>.Instance.GSTEP != ActionSystem.GStep.BATTLE ){ return null; }
            // ゲーム終了処理中は戻る
            if( App.LocalSystem<ActionSystem>.Instance.IsFinish() ){ return null; }
            // 状態がアイドル以外ならポーズ移行しない
            if( mState != State.HIDE ){ return null; }

#if UNITY_EDITOR
#elif UNITY_IOS || UNITY_ANDROID
            // マルチタッチ禁止
            Input.multiTouchEnabled = false;
#endif

            // ポーズ処理にはいったことを宣言
            PauseBase.ReqPause( true, false );
            // ポーズ状態に移行開始
            mState = State.IN;
            // アニメーションの初期化セットフラグを変える
            mAnimator.ResetTrigger("Fade_IN");
            mAnimator.SetTrigger("Fade_IN");

            // ポーズ時BGM流す
            App.LocalSystem<AudioSystem>.Instance.StartPauseBGM();

            App.SoundPlayer.OK();

            // UIの使用データ解放ON
            Zenlavan.SingletonGO<Zenlavan.AssetBundleManager>.Instance.EnabledAutoRelease = true;

            // 設定カードの準備
            SetUpSkillParts();

            return null;
        }
        /**
         * ボタンが押された時の処理
         */
        public object OnExitButtonClick(GameObject target, object[] param)
        {
            // ダイアログ表示中はダメ
            if( mState != State.DISP ){ return null; }

            App.SoundPlayer.OK();

            Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper;
			
			Zenlavan.SingletonGO<App.CommonWindow>.Instance.SetUp( textMapper.GetText( "3000.InGame_RetireDialogTitle" ), // タイトル
              textMapper.GetText( "3000.InGame_RetireDialogMessage" ), // メッセージ
              textMapper.GetText( "3000.InGame_RetireDialogNo" ), // 左ボタン
              textMapper.GetText( "3000.InGame_RetireDialogYes" ), // 右ボタン
              () => { //左ボタン押して閉じる場合
                  App.SoundPlayer.CANCEL();
                } 
              , 
              () => { // Yes押したとき
                  App.SoundPlayer.OK();
                  App.LocalSystem<ActionSystem>.Instance.mbMoveMainmanu = true;
                  App.LocalSystem<AudioSystem>.Instance.StopBGM();
              },
              true, false, true );


            return null;
        }

        /** 
         * 戻るボタンを押した
         */
        public object OnBackButtonClick(GameObject target, object[] param)
        {
            // ダイアログ表示中はダメ
            if( mState != State.DISP ){ return null; }
            
#if UNITY_EDITOR
#elif UNITY_IOS || UNITY_ANDROID
            // マルチタッチ許可
            Input.multiTouchEnabled = true;
#endif
            // ポーズ画面から戻るにはいったことを宣言
            PauseBase.ReqPause( false, false );
            // ポーズオブジェクトの退避処理に入ったことを通知
            mAnimator.ResetTrigger("Fade_OUT");
            mAnimator.SetTrigger("Fade_OUT");
            // アイドル状態に戻った事を通信
            mState = State.OUT;

            // ポーズ前のBGMを再開始する
            App.LocalSystem<AudioSystem>.Instance.EndPauseBGM();

            // 戻るボタン
            App.SoundPlayer.CANCEL();

            // UIの使用データ解放OFF
            Zenlavan.SingletonGO<Zenlavan.AssetBundleManager>.Instance.EnabledAutoRelease = false;

            return null;
        }
        /** 
         * 設定画面への移行 
         */
        public object OnSettingButtonClick(GameObject target, object[] param)
        {
            // ダイアログ表示中はダメ
            if( mState != State.DISP ){ return null; }

            // 設定ダイアログが初期化済みであるか調べる
            App.SettingDialogCtrl loSettingDialog = App.SettingDialogCtrl.getInstance();
            if( loSettingDialog != null ){
                // 表示中のパネルを消す
                mAnimator.Play("Fade_OUT");
                loSettingDialog.OpenDialog( () => {
                    // 消していたパネルを復帰させる
                    mAnimator.Play("Fade_IN");
                } );
                // 決定音
                App.SoundPlayer.OK();
            }
            else
            {
                Debug.LogError( "SettingDialogCtrl is not Initialize." );
            }

            return null;
        }

        #region 設定画面の描画部分

        /**
         * スキルパーツ準備
         */
        public void SetUpSkillParts()
        {
            // データ受取
            CharacterCore chrdata = App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr();

            // 入る状態、出る状態のデータを記憶するクラス
            InOutArrow[] InOutArrow = new InOutArrow[4];

            App.UISpriteList mBgTexList = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData( App.SpriteManager.SPRITE_TYPE.ICON_TRICK_BG );
            App.UISpriteList mStsTexList = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData( App.SpriteManager.SPRITE_TYPE.ICON_TRICK_STATUS );

            // スキルパーツ準備
            for(int i=0;i<4;i++)
            {
                InOutArrow[i] = new InOutArrow();
                CardPartsObj[i].SetActive( false ); // 消す
            }


            if( chrdata.mSpatkInfoList != null && chrdata.mSpatkInfoList.Length > 0 )
            {
                for( int i=0;i<chrdata.mSpatkInfoList.Length;i++ )
                {
                    if( chrdata.mSpatkInfoList[i] != null )
                    {
                        CardPartsObj[i].SetActive( true );
                        App.UICardController  mUiCardController = CardPartsObj[ i ].GetComponent<App.UICardController>();
                        // 必殺技カードの取得
                        App.WebAPI.CardData data = Zenlavan.SingletonGO<App.UserDataManager>.Instance.GetData<App.UDCardData>().GetSpAtkCardDataFromIndex( chrdata.mSpatkInfoList[i].mIndex );

                        // UIパーツ設定
                        if( data != null && mUiCardController.ui != null ){
                            mUiCardController.ui.SetIconLoad(false); // アイコンを読み込まないでください
                            mUiCardController.ui.SetDetail( data );
                        }

                        InOutArrow[i].id = i;
                        InOutArrow[i].mInState  = chrdata.mSpatkInfoList[i].mInState;
                        InOutArrow[i].mOutState = chrdata.mSpatkInfoList[i].mOutState;

                        if( mTexDic.ContainsKey( chrdata.mSpatkInfoList[ i ].mCardID ) &&
                            mSpriteLoadSys.m_PanelIconDic.ContainsKey( mTexDic[ chrdata.mSpatkInfoList[ i ].mCardID ] ) )
                        {
                            CardImage[ i ].sprite = mSpriteLoadSys.m_PanelIconDic[ mTexDic[ chrdata.mSpatkInfoList[ i ].mCardID ] ];
                        }
                    }
                }
            }


            if( chrdata.mExSkillInfo != null )
            {
                // SPアタックカード準備
                CardPartsObj[3].SetActive( true );
                App.UICardController  mUiCardController = CardPartsObj[ 3 ].GetComponent<App.UICardController>();
                // EX必殺技カードの取得
                App.WebAPI.CardData exdata = Zenlavan.SingletonGO<App.UserDataManager>.Instance.GetData<App.UDCardData>().GetExAtkCardDataFromIndex( chrdata.mExSkillInfo.mIndex );

                // UIパーツ設定
                if( exdata != null && mUiCardController.ui != null ){
                    mUiCardController.ui.SetIconLoad(false); // アイコンを読み込まないでください
                    mUiCardController.ui.SetDetail( exdata );
                }

                InOutArrow[3].id = 3;
                InOutArrow[3].mInState  = chrdata.mExSkillInfo.mInState;
                InOutArrow[3].mOutState = chrdata.mExSkillInfo.mOutState;

                if( mTexDic.ContainsKey( chrdata.mExSkillInfo.mCardID ) &&
                    mSpriteLoadSys.m_PanelIconDic.ContainsKey( mTexDic[ chrdata.mExSkillInfo.mCardID ] ) )
                {
                    CardImage[ 3 ].sprite = mSpriteLoadSys.m_PanelIconDic[ mTexDic[ chrdata.mExSkillInfo.mCardID ] ];
                }
            }

            // キャラ攻撃終了状態の読み込み
            App.MasterData.Character characterData = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
            App.MasterData.Character.CharacterInfo xChrInfo = characterData.GetCharacterInfoFromID( chrdata.CharacterInfoData.mChrID );

            string endAttackState = ( xChrInfo != null ) ? xChrInfo.endAttackState : string.Empty;

            ChrDefine.eKENGEKI_STATUS _chrEndAtkState = App.MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>( endAttackState );

            App.UISpriteList mSkillIcon = Zenlavan.SingletonGO<App.SpriteManager>.Instance.GetData( App.SpriteManager.SPRITE_TYPE.ICON_SKILL );

            if( _chrOutStateMark != null )
            {
                _chrOutStateMark.sprite = mSkillIcon.Get( IOSpriteListTbl[ (int)_chrEndAtkState ] );
            }

            // 通常攻撃矢印の描画
            for( int i=0;i<4;i++ ){
                ChrDefine.eKENGEKI_STATUS[] tmpIn = InOutArrow[i].mInState;

                // 確認状態が通常攻撃矢印を出す状態データであったか調べる
                if( tmpIn != null ){
                    int j = System.Array.FindIndex( tmpIn, s => s == _chrEndAtkState );
                    string act = ( _chrEndAtkState != ChrDefine.eKENGEKI_STATUS.CANT_ALL && j >= 0 ) ? "ON" : "OFF";
                    App.FreeUtil.SetTrigger( mArrowAnimator_AT[ i ], act, 0 );
                }
                else
                {
                    App.FreeUtil.SetTrigger( mArrowAnimator_AT[ i ], "OFF", 0 );
                }
            }

            // 必殺技矢印の描画
            for( int i=0;i<3;i++ ){
                ChrDefine.eKENGEKI_STATUS[] tmpIn = InOutArrow[i+1].mInState;

                // 確認状態が必殺技矢印を出す状態データであったか調べる
                if( tmpIn != null ){
                    int j = System.Array.FindIndex( tmpIn, s => s == InOutArrow[i].mOutState );
                    string act = ( InOutArrow[i].mOutState != ChrDefine.eKENGEKI_STATUS.CANT_ALL && j >= 0 ) ? "ON" : "OFF";
                    App.FreeUtil.SetTrigger( mArrowAnimator_SP[ i ], act, 0 );
                }
                else{
                    App.FreeUtil.SetTrigger( mArrowAnimator_SP[ i ], "OFF", 0 );
                }
            }
        }

        #endregion
	}
	public partial class ActionUI_ContinueWindow : ActionUI_Base
	{
		//======================================================================
		// Properties 
		//======================================================================
		public enum WINDOW_TYPE
		{
			NORMAL,	//コンテニュー
			SHOP,	//ショップへ
			RETIRE,	//リタイア
		};
		WINDOW_TYPE mType;
		
		public WINDOW_TYPE ContinueWindowType
		{
			get{
				return mType;
			}
		}
		
		//コンティニューUI
		public GameObject mContinueObj = null;
		
		//Animator
		public UnityEngine.Animator mAnimator;
		
		//面ぼたん2面
		public UnityEngine.UI.Button mButtonTwoOk;
		public UnityEngine.UI.Button mButtonTwoNo;
		//面ぼたん3面
		public UnityEngine.UI.Button mButtonThreeOk;
		public UnityEngine.UI.Button mButtonThreeNo;
		public UnityEngine.UI.Button mButtonThreeBack;
		//文言
		public UnityEngine.UI.Text mTitleText;
		public UnityEngine.UI.Text mStoneText;
		public UnityEngine.UI.Text mStoneNum;
		//ぼたんの文字
		public UnityEngine.UI.Text mTextTwoYes;
		public UnityEngine.UI.Text mTextTwoNo;
		public UnityEngine.UI.Text mTextThreeYes;
		public UnityEngine.UI.Text mTextThreeNo;
		public UnityEngine.UI.Text mTextThreeCancel;

		// 閉じるボタン
		public UnityEngine.GameObject mCloseButtonObj;
		
		//======================================================================
		// method 
		//======================================================================
		
		/**
		 * 初期化処理
		 */
		public override void Init()
		{
			if( mInit ){ return; }

			if( Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.IsInstance ){
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCO(
					"CoroutineSetupData",
					CoroutineSetupData());
			}
		}

		/** 
		 * 実際の初期化処理（ビルド時ループ回避用）
		 */
		protected override IEnumerator CoroutineSetupData()
		{
			while(mContinueObj == null){
				yield return null;
			}
			
			SetUp( mContinueObj );

			mInit = true;
		}
		
		//ウィンドウが開いている間は開けないウィンドウ
		IEnumerator RequestWindow( WINDOW_TYPE type )
		{
			//閉じる
			CloseWindow();
			yield return null;
			//ウィンドウが開いていたら待つ
			while( isEndAnim() == false ){
				yield return null;
			}
			//開く
			OpenWindow( type );
		}
		
		/**
		 * セットアップ
		 */
		public void SetUp( GameObject uiObj )
		{
			//Animator
			mAnimator = uiObj.transform.FindChild( "UI_Layout_Window" ).GetComponent<UnityEngine.Animator>();
			
			//ボタン2面
			mButtonTwoOk  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child" ).GetComponent<UnityEngine.UI.Button>();
			mButtonTwoNo  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child" ).GetComponent<UnityEngine.UI.Button>();
			//ボタン3面
			mButtonThreeOk  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_OK_Child" ).GetComponent<UnityEngine.UI.Button>();
			mButtonThreeNo  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_NO_Child" ).GetComponent<UnityEngine.UI.Button>();
			mButtonThreeBack  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_Back_Child" ).GetComponent<UnityEngine.UI.Button>();
			
			//規約確認ボタン
			Zenlavan.UIManager uiManager = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance();
			GameObject loObj = uiObj.transform.FindChild( "UI_Layout_Window/Content/UI_Btn_LawDisplay_01" ).gameObject;
			uiManager.SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, loObj, onSpecifiedButtonHandler );
			
			//ボタン2ボタンイベント
			mButtonTwoOk.onClick.AddListener(OnButtonTwoOk);
			mButtonTwoNo.onClick.AddListener(OnButtonTwoNo);
			//ボタン3ボタンイベント
			mButtonThreeOk.onClick.AddListener(OnButtonThreeOk);
			mButtonThreeNo.onClick.AddListener(OnButtonThreeNo);
			mButtonThreeBack.onClick.AddListener(OnButtonThreeBack);
			
			//文言
			mTitleText  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Text" ).GetComponent<UnityEngine.UI.Text>();
			mStoneText  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Stone_Stock/Text" ).GetComponent<UnityEngine.UI.Text>();
			mStoneNum   = uiObj.transform.FindChild( "UI_Layout_Window/Content/Stone_Stock/Count/Text_Count" ).GetComponent<UnityEngine.UI.Text>();
			
			mStoneText.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueStoneNum" );
			
			//ボタンの文字
			mTextTwoYes  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
			mTextTwoNo   = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
			mTextThreeYes  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_OK_Child/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
			mTextThreeNo   = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_NO_Child/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
			mTextThreeCancel  = uiObj.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Three/UI_Parts_Btn_Back_Child/Pos/Text" ).GetComponent<UnityEngine.UI.Text>();
			
			mTextTwoYes.text   = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueYes" );
			mTextTwoNo.text    = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueNo" );
			mTextThreeYes.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueGoQuest" );
			mTextThreeNo.text  = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueGoHome" );
			mTextThreeCancel.text  = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueCancel" );

			mCloseButtonObj = uiObj.transform.FindChild( "UI_Layout_Window/Content/UI_Parts_Btn_Close_Child" ).gameObject;
			mCloseButtonObj.SetActive(false);
			
			//ウィンドウを一時的に出す
			mAnimator.SetTrigger( "SStock_ON" );
			
		}

		/**
		 * ウィンドウ開閉
		 */
		public void OpenWindow( WINDOW_TYPE type )
		{
			if( mAnimator ){
				SetButtonInteractable( true );
				
				mStoneNum.text = App.LocalSystem<ActionSystem>.Instance.GetStoneNum().ToString();
				
				string s;
				
				s = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueTitle" );
				s += "\n";
				
				mType = type;
				
				mAnimator.SetTrigger( "Open" );
				if( type == WINDOW_TYPE.NORMAL ){
					s += Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueNormal" );
					mTitleText.text = s;
					mTextTwoYes.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueYes" );
					mTextTwoNo.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueNo" );
					mAnimator.SetTrigger( "Btn_Two" );
				}
				else if( type == WINDOW_TYPE.SHOP ){
					s += Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueShop" );
					mTitleText.text = s;
					mTextTwoYes.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueYes" );
					mTextTwoNo.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueNo" );
					mAnimator.SetTrigger( "Btn_Two" );
				}
				else if( type == WINDOW_TYPE.RETIRE ){
					s += Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueRetire" );
					mTitleText.text = s;
					mTextTwoYes.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueGoQuest" );
					mTextTwoNo.text = Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText( "3000.InGame_ContinueNoRetire" );
					mAnimator.SetTrigger( "Btn_Two" );
				}
			}
		}
		public void CloseWindow()
		{
			if( mAnimator ){
				SetButtonInteractable( false );
				mAnimator.SetTrigger( "Close" );
			}
		}

		/**
		 * 規約確認ボタン押下
		 */
		private object onSpecifiedButtonHandler(GameObject target, object[] cbParams)
		{
			App.SoundPlayer.OK();
			Zenlavan.LocalizedTextMapper textMapper =
				Zenlavan.Singleton<App.LocalizeManager>.GetInstance().TextMapper;
			
			Zenlavan.DialogBase dialog = App.CmnDialogUtil.CreateWebview(
				null,
				MenuDefine.GetSpecifiedLawURL(),
				textMapper.GetText( "10.WebView_Title_SpecifiedLaw" )
				);
			dialog.StartDisplay();
			return null;
		}

		/**
		 * ボタン2ボタンYesが押された
		 */
		void OnButtonTwoOk()
		{
            App.SoundPlayer.OK();
			if( mType == WINDOW_TYPE.NORMAL ){
				//---ステージアイテムの「コンテニュー」分を消費した場合---//
				App.LocalSystem<ActionSystem>.Instance.ContinueSlect();
			}else if( mType == WINDOW_TYPE.SHOP ){
				CloseWindow();
				//---ステージアイテムの「ショップへ行く」分を消費した場合---//
				App.LocalSystem<ActionSystem>.Instance.GotoShop();
			}else if( mType == WINDOW_TYPE.RETIRE ){
				//---リタイアを選んだ場合---//
				// ストーリークリアチュートリアル中の場合クエスト画面、それ以外はメインメニューへ
				if( Zenlavan.SingletonGO<App.TutorialManager>.Instance.ClearCheck( App.TutorialManager.TUTORIAL_STEP.STORY_CLEAR ) == true ){
					App.LocalSystem<ActionSystem>.Instance.GotoQuest( true );
	            }else{
					App.LocalSystem<ActionSystem>.Instance.GotoMainMenu( true );
				}
			}
		}

		/**
		 * ボタン2ボタンNoが押された
		 */
		public void OnButtonTwoNo()
		{
            App.SoundPlayer.OK();
			if( mType == WINDOW_TYPE.NORMAL ){
				//---ステージアイテムの「コンテニュー」分を消費しない場合---//
				//3ボタンのウィンドウを開く前に一旦閉じるための処理
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCO( "RequestWindow", RequestWindow( WINDOW_TYPE.RETIRE ));
				return;
			}else if( mType == WINDOW_TYPE.SHOP ){
				//---ステージアイテムの「ショップへ行く」分を消費しない場合---//
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCO( "RequestWindow", RequestWindow( WINDOW_TYPE.NORMAL ));
			}else if( mType == WINDOW_TYPE.RETIRE ){
				//---リタイアを選ばない場合---//
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCO( "RequestWindow", RequestWindow( WINDOW_TYPE.NORMAL ));
			}
		}

		/**
		 * ボタン3ボタンYesが押された
		 */
		void OnButtonThreeOk()
		{
            App.SoundPlayer.OK();
			App.LocalSystem<ActionSystem>.Instance.GotoQuest( true );
		}

	}
}
