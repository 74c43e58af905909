/*
 * Shows a pop-up that asks the player to confirm a friend action (cancel, answer a pending request
 * or send a request), with the friend's nickname in the message, and runs a caller's callback once
 * the pop-up has closed. GetInstance builds the dialog from a bundle prefab. OpenDialog then
 * activates it, writes the message through SetUI and starts OpenDialogCo, which wires the two
 * buttons and sets the animator triggers one frame apart. Either button goes through
 * onButtonCallback, which invokes the base callback with the button type and calls Finish.
 * endDisplayProc plays the close animation, hides or destroys the object, then calls the stored
 * end callback.
 */
namespace App
{
	public class FriendConfirmDialogCtrl : Zenlavan.DialogBase
	{
		/// <summary>
		/// Apply shares the value 0 with Confirm, so the two names match the same callback
		/// parameter.
		/// </summary>
		public enum CallbackButtonType
		{
			Confirm,
			Cancel,
			Apply = Confirm,
		}

		protected UnityEngine.Animator				_animator;
		protected UnityEngine.UI.Text                   _message;
		protected UnityEngine.UI.Button[]				_buttons;
		protected UnityEngine.UI.Button					_closeButton;
		/// <summary>
		/// SetUI sets this on every open, and OpenDialogCo reads it to pick the close-button
		/// animator trigger.
		/// </summary>
		private bool									_closeButtonOn;
		/// <summary>
		/// OpenDialog stores this and endDisplayProc runs it at its very end; each open replaces
		/// the earlier callback.
		/// </summary>
		private System.Action							_endCallBack;
		public Zenlavan.LocalizedTextMapper				mTextMap;
		
		/// <summary>
		/// Holds the dialog that GetInstance created; while it is set, GetInstance creates nothing
		/// new.
		/// </summary>
		private static FriendConfirmDialogCtrl _instance = null;

		/// <summary>
		/// Looks up a text under the "1500." prefix: aID "Friend_List_Confirm_Pop_Cancel" reads key
		/// "1500.Friend_List_Confirm_Pop_Cancel". The mapper is fetched from LocalizeManager on
		/// first use and kept in mTextMap. With no mapper the result is an empty string, so
		/// string.Format in SetUI also yields an empty message.
		/// </summary>
		public string getText(string aID)
		{
			if (mTextMap == null)
			{
				mTextMap = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if (mTextMap != null)
			{
				return mTextMap.GetText("1500." + aID);
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Loads the prefab from the given bundle and creates the dialog under the parent of the
		/// "UIRootMain" root content. Only the call that creates the dialog receives it; once
		/// _instance is set, the method returns null and does not read the bundle.
		/// </summary>
		public static FriendConfirmDialogCtrl GetInstance(Zenlavan.AssetBundleHandleBase bundle)
		{
			FriendConfirmDialogCtrl created = null;
			if (_instance == null)
			{
				Zenlavan.AssetBundleAssetObject assetObject = bundle.LoadAsset<UnityEngine.GameObject>("UI_Canvas_SubMenu_Friend_PopUP_Child");
				UnityEngine.GameObject prefab = assetObject.Asset as UnityEngine.GameObject;
				Zenlavan.UIManager uiManager = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance();
				_instance = uiManager.CreateDialog<FriendConfirmDialogCtrl>(prefab, uiManager.GetRootContent("UIRootMain").parent, 0f, null, null);
				created = _instance;
			}
			return created;
		}
		
		protected override void initializeObject()
		{
			base.initializeObject();
			_animator = base.GetComponentInChildren<UnityEngine.Animator>();
			_message = FindChildGameObject("UI_Layout_Window/Content/Point/Message/Text").GetComponent<UnityEngine.UI.Text>();

			var closeButtonObj = FindChildGameObject("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child").gameObject;
			var button = closeButtonObj.GetComponent<UnityEngine.UI.Button>();
			// The close button is wired once here, to Cancel, while the two main buttons are wired
			// again on each open in OpenDialogCo.
			button.onClick.AddListener( Cancel );
		}

		/// <summary>
		/// 終了時のアニメーション
		/// </summary>
		/// <returns>The display animation.</returns>
		/// <param name="duration">Duration.</param>
		protected override System.Collections.IEnumerator endDisplayAnimation(float duration)
		{
			// The hash of the open state is read before the trigger is set, so the loop below can
			// tell when the animator has left that state.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
			_animator.SetTrigger( "Close" );

			//演出終了まで待つ
			yield return null;
			// The state read stays the previous one until the "Close" transition is over, so the
			// wait first lets it change.
			while( _animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash == openStateHash )
			{
				yield return null;
			}
			// normalizedTime counts plays of the current state, so a value of 1 means the close
			// clip has played through once.
			while( _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1 )
			{
				yield return null;
			}

			// The null result travels out as proc.Current in endDisplayProc.
			yield return new Zenlavan.EndEnumerator( null );
		}
		
		private void SetUI( App.Scene.Friend.eFriendSend send, App.WebAPI.FriendInfo info )
		{
			string labelTextId  = string.Empty;
			
			// Reset first, so a dialog reused for another action does not keep the close button
			// from an earlier PROPRIETY open.
			_closeButtonOn = false;
			
			// Each text has a slot filled with the nickname; any other send value leaves the
			// message empty.
			switch( send )
			{
			case App.Scene.Friend.eFriendSend.CANCEL:
				labelTextId = string.Format( getText( "Friend_List_Confirm_Pop_Cancel" ), info.nickname );
				break;
			case App.Scene.Friend.eFriendSend.PROPRIETY:
				_closeButtonOn = true;
				labelTextId = string.Format( getText( "Friend_List_Confirm_Pop_Propriety" ), info.nickname );
				break;
			case App.Scene.Friend.eFriendSend.REQUEST:
				labelTextId = string.Format( getText( "Friend_List_Confirm_Pop_Request" ), info.nickname );
				break;
			}
			
			if( _message != null )
			{
				_message.text = labelTextId;
			}
		}

		public void OpenDialog(App.Scene.Friend.eFriendSend send, App.WebAPI.FriendInfo info, System.Action endCallback )
		{
			this.gameObject.SetActive( true );
			// The callback is kept until the dialog has finished closing; it is not run here.
			_endCallBack = endCallback;

			SetUI( send, info );
			// SetUI runs before the coroutine starts, so _closeButtonOn is already set when
			// OpenDialogCo picks the close-button trigger.
			Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.GetInstance().StartCO("DialogOneButton", OpenDialogCo());
		}

		private System.Collections.IEnumerator OpenDialogCo()
		{
			// The buttons are taken in child order under Btn_Two: the first maps to Confirm and
			// the second to Cancel, so at least two buttons must exist or the indexing throws.
			_buttons = FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_Two").GetComponentsInChildren<UnityEngine.UI.Button>();
			
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, new object[] { CallbackButtonType.Confirm } );
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent( Zenlavan.UIManager.LibraryType.uGUI, _buttons[1].gameObject, onButtonCallback, null, new object[] { CallbackButtonType.Cancel } );
			
			// Each trigger is set one frame after the previous one, in the order Btn_Two, then the
			// close-button state, then Open.
			yield return null;
			
			_animator.SetTrigger( "Btn_Two" );
			
			yield return null;

			if ( _closeButtonOn )
			{
				_animator.SetTrigger( "Btn_Close_On" );
			}
			else
			{
				_animator.SetTrigger( "Btn_Close_Hide" );
			}

			yield return null;
			
			_animator.SetTrigger( "Open" );
		}
		
		protected virtual object onButtonCallback( UnityEngine.GameObject target, object cbParam )
		{
			// cbParam is the object[] holding the CallbackButtonType given in OpenDialogCo; Finish
			// follows for either button.
			object callback = InvokeCallback( Zenlavan.DialogBase.CallbackType.Action, cbParam as object[] );;
			Finish();
			return callback;
		}

		protected override System.Collections.IEnumerator endDisplayProc(float duration, bool endWithDestroy)
		{
			object                              result = null;
			Zenlavan.EnhancedEnumerator          proc;

			//終了演出
			if( this.gameObject.activeSelf == true || this.IsInactiveEndDisplayAnimation == true )
			{
				proc = endDisplayAnimation(duration).AsEnhanced();
				while (proc.MoveNext())
				{
					yield return null;
				}
				result = proc.Current;
			}

			//状態更新(アニメーション処理)
			animationState = Zenlavan.DialogBase.AnimationState.Stop; //終了

			InvokeCallback( Zenlavan.DialogBase.CallbackType.Closed );

			if( endWithDestroy == true )
			{
				NowStatus = Zenlavan.DialogBase.Status.Destroyed;

				// Unity's Destroy takes effect at the end of the frame, so the code below still
				// runs in this pass.
				UnityEngine.Object.Destroy( this.gameObject );
			}
			else
			{
				NowStatus = Zenlavan.DialogBase.Status.Idle;

				this.gameObject.SetActive( false );
			}

			// The end callback runs last: after the Closed callbacks, and after the object has
			// been hidden or destroyed.
			if ( _endCallBack != null )
			{
				_endCallBack();
			}
		                                                              
			yield return new Zenlavan.EndEnumerator( result );
		}
	}
}
