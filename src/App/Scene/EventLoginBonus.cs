/*
 * Shows the event (limited) login bonus screen. StartScene fades out, loads the stamp prefab and
 * the canvas from the login bonus bundle, builds one stamp per prize, fades back in and only then
 * sets the step to START. UpdateScene then walks the steps once each: START plays today's stamp,
 * TODAY_STAMP adds the tap handler and END waits. Until the load sequence finishes the step stays
 * PREPARE, so nothing happens per frame. A tap fades out, shows Home again, removes this scene and
 * sends Home to its helper check.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Zenlavan;
using Zenlavan.WebAPI;

namespace App.Scene
{
	/////////////////////////////////////////////////////////
	[SLua.DoNotToLua]
	public class EventLoginBonus : SceneBase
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
		/// Number of stamps built when there is no bonus info or no prize list.
		/// </summary>
		public readonly int					MAX_LOGIN_COUNT = 31;

		private static readonly string		LOGINBONUS_BUNDLE	= "ui/loginbonus.assetbundle";

		private eStep						_step;
		private GameObject					_top = null;					// トップ

		private GameObject					_UILayoutLoginBonus	= null;
		private Animator					_animator			= null;
		private Animator 					_typeAnimator		= null;	// タイプアニメータ
		private Text 						_titleText			= null;	// タイトルテキスト
		private Text 						_termText			= null;	// 期間テキスト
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
			name = "EventLoginBonus";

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
				// Reached only after the fade-in and both waits, so the stamp animation starts on
				// a visible screen.
				_step = eStep.START;
				return null;
			});
		}

		//-----------------------------------------------------------------------
		protected override void DestroyScene()
		{
			// Destroys the loaded stamp prefab and the canvas instance created in StartScene.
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

			// now_stamp_number is 1-based: a value of 3 plays the stamp at index 2, the third day.
			int stampIndex = _loginBonusInfo.now_stamp_number - 1;
			_stampList[stampIndex].PlayStamp();

			_step = eStep.TODAY_STAMP;
		}


		void UpdateStamp()
		{
			// The step moves to END right after, so the tap handler is added once; a tap before
			// this point does nothing.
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
			for(int i = 0; i < count; i ++){
                yield return null;
            }

            _step = eStep.START;
        }


        //-----------------------------------------------------------------------
		private void SetUI(  )
        {
			// Selects the Limited layout, so the title, term and list below are all looked up
			// under Content/Limited.
			_typeAnimator	= _UILayoutLoginBonus.transform.FindChild("Content").gameObject.GetComponent<Animator>();

			// タイプ.
			SetLoginBonusType(LoginBonus.eType.EVENT);

			// タイトルを設定.
			GameObject titleTextObj = _UILayoutLoginBonus.transform.FindChild("Content/Limited/Title/Text").gameObject;
			_titleText = titleTextObj.GetComponent<Text>();
			string title = (_loginBonusInfo != null)?_loginBonusInfo.bonusName:string.Empty;
			SetTitle(title);
			
			// 期間を設定.
			GameObject termTextObj = _UILayoutLoginBonus.transform.FindChild("Content/Limited/Title/TextNum").gameObject;
			_termText = termTextObj.GetComponent<Text>();


			// コンテンツ生成
			int count = (_loginBonusInfo != null && _loginBonusInfo.bonus_prize_list != null ) ? _loginBonusInfo.bonus_prize_list.Length : MAX_LOGIN_COUNT;
			GameObject parent = _UILayoutLoginBonus.transform.FindChild("Content/Limited/List").gameObject;
			// Stamps are named by zero-based index, e.g. seven prizes give stamp_00 to stamp_06;
			// without prize data the fallback count of 31 is used.
			for( int i = 0; i < count; ++i ){
                string name = "stamp_" + string.Format("{0:D2}", i);
                LoginStamp loginStamp = LoginBonus.CreateLoginStamp(LoginBonus.eType.EVENT, name, _loginStampPref, parent);
                _stampList.Add(loginStamp);

			}

			if(_loginBonusInfo != null)
			{
				for( int i = 0; i < count; ++i ){
					// Days before today count as acquired: with now_stamp_number 3, indexes 0 and
					// 1 (days 1 and 2) are marked, and day 3 is left for PlayStamp.
					bool isAcquired = (_loginBonusInfo.now_stamp_number > i+1);
					// When the prize list is null, count is the fallback 31 and each stamp gets
					// null data, which SetData ignores.
					WebAPI.BonusPrize data = (_loginBonusInfo.bonus_prize_list != null &&_loginBonusInfo.bonus_prize_list.Length > i )?_loginBonusInfo.bonus_prize_list[i]:null;
					_stampList[i].SetData(i+1, data, isAcquired);
				}

				SetTerm(_loginBonusInfo.startDate, _loginBonusInfo.endDate);
			}
        }


		private void SetTouchScreen(){

			// A PointerDown anywhere on the login bonus layout closes the screen.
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
			// Home is looked up before the fade so it can be shown again while the screen is
			// black.
			Home mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);

            CoroutineManager.BeginSerializer()
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ) )
            .Add(()=>{
				if(mHome){
					mHome.SetDisp(true);
				}

				// The scene is destroyed while the screen is black, after Home has been made
				// visible again.
				Destroy(this);
            	return null;
			})
			.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ) )
            .AsStart("End LoginBonus", (arg)=>{	
				if(mHome)
				{
					// Home resumes at its helper check and gets its interaction back once the
					// fade-in has finished.
					mHome.mStep = Home.HomeStep.USED_HELPER_CHECK;
					mHome.SetInteractableHomeAll(true);
				}
            	return null;
			});
		}


		//-----------------------------------------------------------------------
		public void SetLoginBonusType(LoginBonus.eType type)
		{
			// NORMAL maps to Default and EVENT to Limited; Default is kept for any other value.
			string triggerName = "Default";
			switch(type)
			{
			case LoginBonus.eType.NORMAL: triggerName = "Default";break;
			case LoginBonus.eType.EVENT: triggerName = "Limited";break;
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


        //-----------------------------------------------------------------------
        public void SetTerm(DateTimePHP start, DateTimePHP end){
			// The start date is shifted by 9 hours before being formatted as month and day; the
			// end date is formatted as parsed.
			DateTime startTime = start.Parse().AddHours( 9 );
            string startText = startTime.ToString("MM月dd日");
			string endText = end.Parse().ToString("MM月dd日");
            SetTermText(startText, endText);
        }

        //-----------------------------------------------------------------------
        public void SetTermText(string start, string end){
            if(_termText != null){
				_termText.text = "期間：" + start + " ～ " + end;
            }
        }


        //-----------------------------------------------------------------------
        private EnhancedEnumerator ApiCBError( string result_info, int result_code ){
			return null;
		}


	}
}
