/*
 * Shows the nickname popup, checks the entered name locally, sends it to the server through
 * API_CheckNickname, and asks the player to confirm it before leaving the scene. The popup prefab
 * is loaded in a coroutine, its texts and OK button are wired, and mAnimator drives opening and
 * closing. WaitClose and _WaitErrorClose poll the animator until the Hide state is reached before
 * showing the next CommonWindow. The accepted name is kept in the static ResultNickname, which
 * InitGame passes to API_InitGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class EnterName : Zenlavan.SceneBase
	{
		/// <summary>
		/// Set when a name passes the local check, before the server answers, so it holds the last
		/// submitted name.
		/// </summary>
		public static string ResultNickname = null;

		private WebAPI.API_CheckNickname apiCheckNickname;

		Zenlavan.UIPartsRoot enterNameUI;
		InputField inputName;
		public static readonly string RESULT_SUCCESS = "SUCCESS";

		Animator	mAnimator;
		Button		mButtonOk;

		/// <summary>
		/// When true, WaitClose exits the scene without the confirmation window; EnterNameProc
		/// resets it to false.
		/// </summary>
		public bool	mExitToNoChange = false;

		Home m_HomeScene;

		/// <summary>
		/// Set when the popup is reopened after an error or a "one more" choice; OnBackButton
		/// forwards to OnClickClose only while it is true.
		/// </summary>
		protected bool	mIsOpenWindow = false;

		private List<Button> mButtonList = new List<Button>();

		protected override void StartScene()
		{
			// When a Home subscene exists, its back button is routed to OnBackButton while this
			// scene runs, and DestroyScene clears it.
			m_HomeScene = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>();
			if( m_HomeScene )
			{
				m_HomeScene.SetBackBtnHandler( OnBackButton );
			}

			//ただ表示するだけ
			Zenlavan.SingletonGO< Zenlavan.CoroutineManager >.GetInstance().StartCO( "EnterNameProc", this.EnterNameProc() );
		}

		protected virtual object OnClickClose( GameObject target, object[] cbParams )
		{
			return null;
		}

		private object OnBackButton( GameObject target, object[] cbParams )
		{
			if( mIsOpenWindow )
			{
				OnClickClose( null, null );
			}
			// Returns true whether or not a window was open.
			return true;
		}

		private System.Collections.IEnumerator EnterNameProc()
		{
			AppDbg.Debug.Log( "名前入力フロー" );

			// The API object is created once per popup and reused by apiCall for every submission.
			this.apiCheckNickname = new WebAPI.API_CheckNickname( this.apiCompleteCallback, this.apiErrorCallback, this.apiErrorBack );

			var uiMng = Zenlavan.SingletonGO< Zenlavan.UIManager >.GetInstance();
			var uiRoot = uiMng.GetRootContent( "UIRootMain" );

			var resLoad = Zenlavan.ResourceLoader.LoadPrefabFromResources( "UI/Setting", "UI_Canvas_Name_PopUP", uiRoot.parent, true );
			// Steps the loader until it finishes; its last Current is the loaded object used
			// below.
			while( resLoad.MoveNext() )	{ yield return resLoad.Current; }

			// UIデータをResourcesから呼ぶ
			GameObject prefab = resLoad.Current as GameObject;

			this.enterNameUI = uiMng.AddObject< Zenlavan.UIPartsRoot >( "UI_Canvas_Name_PopUP", prefab );

			//ワンクッションおかないと子が取れない
			{
				this.enterNameUI.CollectChildComponent<InputField>(false);

				this.inputName = this.enterNameUI.GetChildComponent< InputField >( "InputField" );
				
				// Buttons are collected from the loaded object so SetButtonInteractable can toggle
				// them together.
				Button[] button = prefab.GetComponentsInChildren<Button>();
				mButtonList.AddRange(button);
			}
			
			{
				var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

				Text text_title = prefab.transform.FindChild( "UI_Layout_Window/Content/Point/Title/Text_Title" ).GetComponent<Text>();
				text_title.text = textMapper.GetText( "8.EnterName_TITLE" );

				Text text_message = prefab.transform.FindChild( "UI_Layout_Window/Content/Point/Name/Text" ).GetComponent<Text>();
				text_message.text = textMapper.GetText( "8.EnterName_MESSAGE" );

				text_message = prefab.transform.FindChild( "UI_Layout_Window/Content/Point/Name/Text_Caution" ).GetComponent<Text>();
				text_message.text = textMapper.GetText( "8.EnterName_Caution" );
			}

			mAnimator = prefab.transform.FindChild( "UI_Layout_Window" ).GetComponent<Animator>();
			mAnimator.SetTrigger( "Open" );
			// Opens the window and hides its close button; SetUpButton then selects the
			// single-button layout.
			mAnimator.SetTrigger( "Btn_Close_Hide" );
			mExitToNoChange = false;

			SetUpButton( mAnimator, prefab );


			SetButtonInteractable( true );
		}
		
		protected virtual void SetUpButton( Animator aAnm, GameObject aRoot )
		{
			if( aAnm ) { aAnm.SetTrigger( "Btn_One" ); }
			if( aRoot )
			{
				// Finds the OK button under the one-button layout, labels it with 8.EnterName_YES
				// and routes its clicks to OnClickOK.
				Button btn = aRoot.transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child" ).GetComponent< Button >();
				if( btn )
				{
					var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
					btn.GetComponentInChildren<Text>().text = textMapper.GetText( "8.EnterName_YES" );
					Zenlavan.SingletonGO< Zenlavan.UIManager >.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, btn.gameObject, OnClickOK );
				}
			}
		}

		protected override void DestroyScene()
		{
			enterNameUI = null;
			inputName = null;

			if( m_HomeScene )
			{
				m_HomeScene.ClearBackBtnCB();
			}
			// Uses the same name the popup was registered under in EnterNameProc.
			Zenlavan.SingletonGO< Zenlavan.UIManager >.GetInstance().DestroyObject( "UI_Canvas_Name_PopUP" );
		}

		private void SetButtonInteractable(bool flag)
		{
			foreach( var v in mButtonList )
			{
				if(v != null)
				{
					v.interactable = flag;
				}
			}
		}

		protected object OnClickOK( GameObject target, object[] cbParams )
		{
			SoundPlayer.OK();

			// Disabled first so repeated presses cannot submit twice; every path that returns to
			// the input re-enables them.
			SetButtonInteractable(false);

			var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

			//文字ルールが何も無いので適当にハードコードしとく
			if(string.IsNullOrEmpty(inputName.text) || inputName.text.Length > 10)
			{//空文字、11文字以上はエラー表示
				// Reached for an empty name or one longer than 10 characters: an 11-character name
				// picks 8.EnterName_ERROR, and an empty field picks 8.EnterName_NULLERROR.
				mAnimator.SetTrigger( "Close" );

				string errorText = string.Empty;
				if(string.IsNullOrEmpty(inputName.text))
				{
					errorText = textMapper.GetText( "8.EnterName_NULLERROR" );
				}
				else
				{
					errorText = textMapper.GetText( "8.EnterName_ERROR" );
				}
				// The error window opens 0.3 seconds after the Close trigger; its button sets a
				// close callback that reopens the popup and re-enables the buttons.
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.GetInstance().StartCO( "WaitClose", this.WaitEClose( 
					()=>
				{
					Zenlavan.SingletonGO< CommonWindow >.Instance.SetUp( null, errorText, 
						textMapper.GetText( "8.EnterName_CLOSE" ), 
						()=>
						{
							SoundPlayer.CANCEL();
							Zenlavan.SingletonGO<CommonWindow>.Instance.SetCloseCallBack( ()=>
								{
									mAnimator.SetTrigger( "Open" );
									mIsOpenWindow = true;
									SetButtonInteractable(true);
								}
							);
						}, true, false, true, true );
					}
				) );
				return null;
			}
			else
			{
				// Stored before the call so the confirmation window can show it once the server
				// accepts.
				ResultNickname = inputName.text;

				this.apiCall(inputName.text);
				return null;
			}
		}

		private System.Collections.IEnumerator WaitEClose( System.Action act )
		{
			// A fixed delay, unlike WaitClose and _WaitErrorClose, which poll the animator.
			yield return new WaitForSeconds( 0.3f );
			act();
		}

		protected void apiCall(string ename)
		{
			this.apiCheckNickname.SetNickname( ename );
			this.apiCheckNickname.Call();
		}

		protected void Close()
		{
			mAnimator.SetTrigger( "Close" );
			Zenlavan.SingletonGO< Zenlavan.CoroutineManager >.GetInstance().StartCoroutine( this.WaitClose() );
		}

		protected void apiCompleteCallback( string result_info, int result_code, WebAPI.API_CheckNickname.ResultData data )
		{
			Close();
		}
		private Zenlavan.EnhancedEnumerator apiErrorCallback(string result_info, int result_code)
		{
			// Only the negative_nickname_error result closes the popup and returns the
			// error-window enumerator; any other result returns null.
			if(result_info.Equals("negative_nickname_error"))
			{
				mAnimator.SetTrigger( "Close" );
				return this.WaitErrorClose();
			}
			return null;
		}
		private void apiErrorBack()
		{
			// Re-enables the buttons so the player can submit again after an API error.
			SetButtonInteractable(true);
		}

		private Zenlavan.EnhancedEnumerator WaitErrorClose()
		{
			return Zenlavan.EnhancedEnumeratorExtensions.AsEnhanced( this._WaitErrorClose() );
		}

		System.Collections.IEnumerator WaitClose()
		{
			// isEndCloseAnim returns true while the animator is not yet in Base Layer.Hide, so
			// this loop waits for the close animation to finish.
			while( this.isEndCloseAnim() )
			{
				yield return true;
			}
			if( this.mExitToNoChange )
			{
				this.Exit( null );
				yield break;
			}

			var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
			var message = ResultNickname + "\n\n" + textMapper.GetText( "8.EnterName_COMPLETE" );

			// Two-button confirmation: the first button reopens the popup for another entry, and
			// the second confirms and exits the scene.
			Zenlavan.SingletonGO< CommonWindow >.Instance.SetUp( textMapper.GetText( "8.EnterName_CHECKTITLE" ), 
					message, textMapper.GetText( "8.EnterName_ONEMORE" ), textMapper.GetText( "8.EnterName_YES" ), 
					()=>
					{
						SoundPlayer.CANCEL();
						Zenlavan.SingletonGO<CommonWindow>.Instance.SetCloseCallBack( ()=>
							{
								mAnimator.SetTrigger( "Open" );
								mIsOpenWindow = true;
								SetButtonInteractable(true);
							}
						);
					}
					, 
					()=>
					{
						SoundPlayer.OK();
						this.Exit( null );
					}
					, 
					true, false, true, true, 0 );
		}

		System.Collections.IEnumerator _WaitErrorClose()
		{

			while( this.isEndCloseAnim() )
			{
				yield return true;
			}

			var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

			// Reopens the popup the same way as the local error window, with 8.EnterName_ERROR as
			// the message.
			Zenlavan.SingletonGO< CommonWindow >.Instance.SetUp( textMapper.GetText( "8.EnterName_CHECKTITLE" ), 
					textMapper.GetText( "8.EnterName_ERROR" ), textMapper.GetText( "8.EnterName_ONEMORE" ), 
					()=>
					{
						SoundPlayer.OK();
						Zenlavan.SingletonGO<CommonWindow>.Instance.SetCloseCallBack( ()=>
							{
								mAnimator.SetTrigger( "Open" );
								mIsOpenWindow = true;
								SetButtonInteractable(true);
							}
						);
					}
					, 
				true, false, true, true );
		}

		bool isEndCloseAnim()
		{
			// Compares layer 0's current state hash with that of Base Layer.Hide; true means the
			// window has not reached Hide yet.
			if(mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash( "Base Layer.Hide" ))
			{
				return true;
			}
			return false;
		}
	}
}
