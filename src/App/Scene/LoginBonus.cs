/*
 * Shows the normal login bonus screen and defines LoginStamp, the wrapper for one stamp cell that
 * both this scene and EventLoginBonus use. The scene follows the same load, step and tap flow as
 * the event screen. It differs in using the Default layout, a fallback of 10 stamps and no term
 * text, and after closing it sends Home to the event login bonus check. CreateLoginStamp clones
 * the stamp prefab under a list parent. LoginStamp finds its card icon, item icon, day and count
 * parts, then shows one prize per day.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Zenlavan;

namespace App.Scene
{
	/////////////////////////////////////////////////////////
	[SLua.DoNotToLua]
	public class LoginBonus : SceneBase
	{
		public enum eStep
		{
			PREPARE = 0,
			WAIT,
			START,		// ループ開始
			TODAY_STAMP,// 今日のスタンプ
			END,
		}

		public enum eType
		{
			NORMAL = 0,		// 通常
			EVENT,			// イベント
		}

		/// <summary>
		/// Fallback stamp count used when there is no bonus info or no prize list; with no info the
		/// stamps are built but never filled.
		/// </summary>
		public readonly int					MAX_LOGIN_COUNT = 10;

		private static readonly string		LOGINBONUS_BUNDLE	= "ui/loginbonus.assetbundle";

		private eStep						_step;
		private GameObject					_top = null;					// トップ

		private GameObject					_UILayoutLoginBonus	= null;
		private Animator					_animator			= null;
		private Animator 					_typeAnimator		= null;	// タイプアニメータ
		private Text 						_titleText			= null;	// タイトルテキスト
		private GameObject 					_loginStampPref 	= null;	// ログインスタンププレハブ

		private List<LoginStamp>			_stampList 			= new List<LoginStamp>();

		private WebAPI.LoginBonusInfo		_loginBonusInfo		= null;
		private UserData.GetUserData		_userData			= null;

		// アセットバンドル
		private AssetBundleHandleBase 		_dialogBundle		= null;				// アセットバンドルハンドル


		private string						_removeTargetId		= null;


		//-----------------------------------------------------------------------
		protected override void StartScene()
		{
			name = "LoginBonus";

			_loginBonusInfo = EntryParam as WebAPI.LoginBonusInfo;

			CoroutineManager.BeginSerializer()
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ) )
			.Add( ResourceLoader.LoadPrefab(LOGINBONUS_BUNDLE, "UI_Parts_Login_Stamp", null, true), (object obj) => {
				_loginStampPref = obj as GameObject;
				return null;
			})
			.Add( ResourceLoader.LoadPrefab(LOGINBONUS_BUNDLE, "UI_Canvas_LoginBonus", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent), (object obj) => {

				_top = obj as GameObject;


				// データ.
				_userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;


				_UILayoutLoginBonus	= _top.transform.FindChild("UI_Layout_LoginBonus").gameObject;
				_animator			= _UILayoutLoginBonus.GetComponent<Animator>();
				if(_animator)
				{
					_animator.SetTrigger("Open");
				}

				SetUI();

				return null;
			})
            .Add(wait(0.5f))
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ) )
			.Add(wait(0.5f))
            .AsStart("Start LoginBonus", (arg)=>{
				// Set only at the end of the load, fade and wait sequence; until then the step is
				// PREPARE and UpdateScene does nothing.
				_step = eStep.START;
				return null;
			});
		}

		//-----------------------------------------------------------------------
		protected override void DestroyScene()
		{
			if(_loginStampPref != null){
	            GameObject.Destroy( _loginStampPref );
	            _loginStampPref = null;
			}

			GameObject.Destroy( _top );
			_top = null;
		}


		//-----------------------------------------------------------------------
		protected override void UpdateScene()
		{
			// START plays today's stamp, TODAY_STAMP installs the tap handler, and END does
			// nothing further; each advances the step so it runs only once.
			switch( _step )
			{
                case eStep.PREPARE:
					break;

                case eStep.WAIT:
					UpdateWait();
                    break;

				case eStep.START:
					UpdateStart();
					break;

				case eStep.TODAY_STAMP:
					UpdateStamp();
					break;

				case eStep.END:
					break;
			}
		}


        /// <summary>
        /// 終了待ち
        /// </summary>
		void UpdateWait()
		{
			StartCoroutine(loop(10));
		}


		void UpdateStart()
		{
			if(_loginBonusInfo == null)
			{
				_step = eStep.TODAY_STAMP;
				return;
			}

			// Today's stamp is the 1-based stamp number minus one, so 1 plays index 0.
			int stampIndex = _loginBonusInfo.now_stamp_number - 1;
			_stampList[stampIndex].PlayStamp();

			_step = eStep.TODAY_STAMP;
		}


		void UpdateStamp()
		{
			SetTouchScreen();

			_step = eStep.END;
		}


        //-----------------------------------------------------------------------
        IEnumerator wait( float time )
        {
            yield return new WaitForSeconds( time );
        }
        

        IEnumerator loop(int count)
        {
			// Yields one frame per pass, so loop(10) sets START after ten frames.
			for(int i = 0; i < count; i ++){
                yield return null;
            }

            _step = eStep.START;
        }


        //-----------------------------------------------------------------------
		private void SetUI(  )
        {
			_typeAnimator	= _UILayoutLoginBonus.transform.FindChild("Content").gameObject.GetComponent<Animator>();

			// タイプ.
			SetLoginBonusType(eType.NORMAL);

			// タイトルを設定.
			GameObject titleTextObj = _UILayoutLoginBonus.transform.FindChild("Content/Default/Title/Text").gameObject;
			_titleText = titleTextObj.GetComponent<Text>();
			string title = (_loginBonusInfo != null)?_loginBonusInfo.bonusName:string.Empty;
			SetTitle(title);



			// コンテンツ生成
			int count = (_loginBonusInfo != null && _loginBonusInfo.bonus_prize_list != null ) ? _loginBonusInfo.bonus_prize_list.Length : MAX_LOGIN_COUNT;
			GameObject parent = _UILayoutLoginBonus.transform.FindChild("Content/Default/List").gameObject;
			// One stamp per prize, named by zero-based index: three prizes give stamp_00, stamp_01
			// and stamp_02, shown as days 1 to 3.
			for( int i = 0; i < count; ++i ){
                string name = "stamp_" + string.Format("{0:D2}", i);
                LoginStamp loginStamp = CreateLoginStamp(eType.NORMAL, name, _loginStampPref, parent);
                _stampList.Add(loginStamp);

			}

			if(_loginBonusInfo != null)
			{
				for( int i = 0; i < count; ++i ){
					// A stamp counts as already collected when its day is before today: with
					// now_stamp_number 1, none are marked.
					bool isAcquired = (_loginBonusInfo.now_stamp_number > i+1);
					WebAPI.BonusPrize data = (_loginBonusInfo.bonus_prize_list != null &&_loginBonusInfo.bonus_prize_list.Length > i )?_loginBonusInfo.bonus_prize_list[i]:null;
					_stampList[i].SetData(i+1, data, isAcquired);
				}
			}

        }


		private void SetTouchScreen(){

			// Added only once, since UpdateStamp moves the step to END right after.
			EventTrigger eventTrigger = _UILayoutLoginBonus.AddComponent<EventTrigger>();
			
			var pointerDownEntry = new EventTrigger.Entry () {
				eventID = EventTriggerType.PointerDown
			};
			
			// クリックイベントを設定.
			pointerDownEntry.callback.AddListener ((data) => {
				OnTouchScreen();
			});
			
			eventTrigger.triggers.Add (pointerDownEntry);
		}


		//-----------------------------------------------------------------------
		// タップした時.
		private void OnTouchScreen()
		{

            CoroutineManager.BeginSerializer()
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ) )
            .Add(()=>{
				// The scene is removed while the screen is black.
				Destroy(this);
            	return null;
			})
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ) )
            .AsStart("End LoginBonus", (arg)=>{	
				// Unlike the event screen, Home is found only after the fade-in and is not
				// re-shown or re-enabled here; it continues from its event login bonus check.
				Home home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
				if(home)
				{
					home.mStep = Home.HomeStep.EVENT_LOGIN_BONUS_CHECK;
				}
            	return null;
			});
		}


		//-----------------------------------------------------------------------
		public void SetLoginBonusType(eType type)
		{
			// Default is the fallback trigger, so any value outside the two cases still shows the
			// normal layout.
			string triggerName = "Default";
			switch(type)
			{
			case eType.NORMAL: triggerName = "Default";break;
			case eType.EVENT: triggerName = "Limited";break;
			}

			if(_typeAnimator != null){
				_typeAnimator.SetTrigger(triggerName);
			}
		}


        //-----------------------------------------------------------------------
        public void SetTitle(string title){
            if(_titleText != null){
                _titleText.text = title;
            }
        }


        /// <summary>
        /// エラー.
        /// </summary>
        private EnhancedEnumerator ApiCBError( string result_info, int result_code ){
			return null;
		}

        /// <summary>
        /// Returns null when no prefab was loaded. Otherwise it clones the prefab, names and
        /// activates the clone, and parents it with worldPositionStays false so it keeps its
        /// prefab-local position and scale inside the list.
        /// </summary>
        public static LoginStamp CreateLoginStamp(eType type, string name, GameObject loginStampPref, GameObject parent){
            if(null == loginStampPref){
                return null;
            }

            GameObject uiObj = GameObject.Instantiate( loginStampPref ) as GameObject;
            uiObj.name = name;
            uiObj.SetActive(true);
            uiObj.transform.SetParent( parent.transform, false );

            LoginStamp loginStamp = new LoginStamp(type, uiObj);

            return loginStamp;
        }

	}



	public class LoginStamp{

		private GameObject					_uiObj			= null;
		private Animator					_animator		= null;

		private UIPartsCardChild			_UIPartsCardChild		= null;
		private UIPartsItemIconChild		_UIPartsItemIconChild	= null;
		private Transform					_partsCardTrans			= null;
		private Transform					_partsItemIconTrans		= null;

		private Text						_dayText		= null;
		private Text						_countText		= null;

		public LoginStamp( LoginBonus.eType type,GameObject uiObj ){
			Init(type, uiObj);
		}

		private void Init( LoginBonus.eType type,GameObject uiObj ){

			// With a null object every part stays null, and the text and animator setters then do
			// nothing.
			if(uiObj == null){
				return;
			}

			_uiObj		= uiObj;
			_animator	= uiObj.GetComponent<Animator>();

			_partsCardTrans = uiObj.transform.FindChild("Point/UI_Parts_Card_Child");
			_UIPartsCardChild = new UIPartsCardChild(_partsCardTrans);

			_partsItemIconTrans = uiObj.transform.FindChild("Point/UI_Parts_Item_Icon_Child");
			_UIPartsItemIconChild = new UIPartsItemIconChild(_partsItemIconTrans);

			// 日付.
			_dayText    = uiObj.transform.FindChild("Day/Text_Day").gameObject.GetComponent<Text>();

			// 情報テキスト
			_countText	= uiObj.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();

			// リミテッドタイプを設定。
			SetLoginBonusType(type);
		}

		public void SetDay( int day ){

			if(_dayText != null){
				// A day of zero or less shows a placeholder instead of a number.
				_dayText.text = string.Format("{0:D2}日目", day <= 0?"--":day.ToString());
			}
		}

		public void SetCount( int count ){

			if(_countText != null){
				// A count of zero or less shows a dash placeholder after the multiplication sign.
				_countText.text = string.Format("× {0}", count <= 0?"--------":count.ToString());
			}
		}

		public void SetData(int day, WebAPI.BonusPrize data, bool isAcquired){
			// Null prize data leaves the stamp untouched, including its day, count and stamp
			// state.
			if(data == null){
				return;
			}

			// カード.
			if(data.category <= 4){

				WebAPI.CardData card = new App.WebAPI.CardData();
				card.category	= data.category;
				card.cardId			= data.itemId;

				// カード情報を設定.
				_UIPartsCardChild.SetDetail(card);

				if(_partsItemIconTrans != null){
					_partsItemIconTrans.gameObject.SetActive(false);
				}

			// アイテム.
			}else{

				ItemInfo item = new ItemInfo();
				item.category	= data.category;
				item.itemId		= data.itemId;
				
				// アイテム情報を設定.
				_UIPartsItemIconChild.SetDetail(item);

				// カウントは 0で上書き.
				_UIPartsItemIconChild.SetCount(0);

				if(_partsCardTrans != null){
					_partsCardTrans.gameObject.SetActive(false);
				}

			}

			// Day, count and stamp state are set for both card and item prizes.
			SetDay(day);
			SetCount(data.count);
			SetStampState(isAcquired);
		}

		public void SetLoginBonusType(LoginBonus.eType type)
		{
			string triggerName = "Day_Hide";
			switch(type)
			{
			// NORMAL shows the day label and EVENT hides it; Day_Hide is also the fallback.
			case LoginBonus.eType.NORMAL: triggerName = "Day_ON";break;
			case LoginBonus.eType.EVENT: triggerName = "Day_Hide";break;
			}
			
			if(_animator != null){
				_animator.SetTrigger(triggerName);
			}
		}


		public void SetStampState(bool isAcquired)
		{
			// Only acquired stamps get the stamped look; an unacquired stamp keeps whatever state
			// its animator already has.
			if(_animator != null && isAcquired)
			{
				_animator.SetTrigger("Stamp_Default");
			}
		}


		/// <summary>
		/// スタンプを押すアニメーションを再生.
		/// </summary>
		public void PlayStamp()
		{
			if(_animator != null)
			{
				_animator.SetTrigger("Stamp_IN");
			}

			// The stamp sound plays even when the cell has no animator.
			SingletonGO<AppSoundManager>.GetInstance(true).PlaySE("Sys_Stamp");
		}
	}


}
