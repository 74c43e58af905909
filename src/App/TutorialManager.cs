/*
 * Tracks tutorial progress and drives the tutorial UI. A linear step value is read from the player
 * data, advanced through a web API call and compared by ClearCheck, which relies on TUTORIAL_STEP
 * declaration order. Help dialogs are loaded from one prefab through a coroutine serializer and
 * kept in two separate controller fields, one for general tips and one for the mission guide. Two
 * animated overlays, an out-game one and a party-menu one, are registered by the caller and
 * advanced by triggers named after enum values. Per-screen seen flags live in a TutorialSave
 * record that is cloned, changed and saved, with at most one save in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App;
using Zenlavan;
using AppDbg;

namespace App
{
	public class TutorialManager : SingletonGO<TutorialManager>
	{
		#region 定数

		private static readonly string UI_TUTORIAL_PREFAB_PATH = "UI/Common/";
		private static readonly string UI_PREFAB_NAME_TUTORIAL = "UI_Canvas_Tutorial_PopUP";

		/// <summary>
		/// Values are ordered by progress: Init keeps the highest one found and ClearCheck uses
		/// &gt;=, so reordering changes which steps count as cleared. INGAME_SKIP ranks above
		/// INGAME_CLEAR.
		/// </summary>
		public enum TUTORIAL_STEP
		{
			NONE = 0,
			ZAKO_CLEAR,
			INGAME_CLEAR,
			INGAME_SKIP,
			STORY_CLEAR,
			GASHA_CLEAR,
		}

		/// <summary>
		/// Only the DOJO_* values and HOME_MISSION have a seen flag in TutorialSave; the other
		/// values fall through the switches below.
		/// </summary>
		public enum TUTORIAL_TYPE
		{
			INVALID = -1,

			BATTLE_ZAKO = 0,
			BATTLE_BOSS,
			BATTLE_STORY,
			DOJO_TOP,
			DOJO_PARTY,
			DOJO_AUX,
			DOJO_ORNAMENT,
			DOJO_COMBINE,
			DOJO_EVOLUTION,
			DOJO_SELL,
			DOJO_SUPPORT,
			DOJO_KAIKA,
			DOJO_HAGEKI,
			DOJO_JUSTGUARD,
			HOME_MISSION,
			TUTORIAL,

			MAX,
		}

		/// <summary>
		/// mStep is the confirmed step, and mNextStep holds the step sent to the server until its
		/// callback arrives.
		/// </summary>
		private TUTORIAL_STEP mStep;
		private TUTORIAL_STEP mNextStep;

		#endregion

		
		#region パブリックメソッド

		/// <summary>
		/// チュートリアルのステップ
		/// </summary>
		public TUTORIAL_STEP Step { get { return mStep; } }

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// The stored value is a comma-separated list of step names.
			string step_str = UserDataManager.Instance.GetData<UDPlayerData>().PlayerData.tutorialStep;
			if(string.IsNullOrEmpty(step_str))
			{
				mStep = TUTORIAL_STEP.NONE;
			}
			else
			{
				string[] step_strArr = step_str.Split(',');
				TUTORIAL_STEP temp_Step = TUTORIAL_STEP.NONE;
				foreach(string str in step_strArr)
				{
					// 現在進行に入っている値を超えていないかチェック
					TUTORIAL_STEP step = (TUTORIAL_STEP)System.Enum.Parse(typeof(TUTORIAL_STEP), str);
					if(step > temp_Step)
					{
						temp_Step = step;
					}
				}
				mStep = temp_Step;
			}
		}

		/// <summary>
		/// ゾコ戦クリア
		/// </summary>
		public void SetZakoClear()
		{
			CallSetTutorialStep(TUTORIAL_STEP.ZAKO_CLEAR);
		}

		/// <summary>
		/// ボス戦クリア
		/// </summary>
		public void SetInGameClear()
		{
			CallSetTutorialStep(TUTORIAL_STEP.INGAME_CLEAR);
		}

		/// <summary>
		/// ゾコ or ボスSKIP
		/// </summary>
		public void SetInGameSkip()
		{
			CallSetTutorialStep(TUTORIAL_STEP.INGAME_SKIP);
		}

		/// <summary>
		/// ストーリー戦クリア
		/// </summary>
		public void SetStoryClear()
		{
			CallSetTutorialStep(TUTORIAL_STEP.STORY_CLEAR);
		}

		/// <summary>
		/// ガシャクリア
		/// </summary>
		public void SetGashaClear()
		{
			CallSetTutorialStep(TUTORIAL_STEP.GASHA_CLEAR);
		}

		/// <summary>
		/// 指定ステップをクリアしているかチェック
		/// </summary>
		/// <param name="step"></param>
		/// <returns></returns>
		public bool ClearCheck(TUTORIAL_STEP step)
		{
			// Example: after INGAME_SKIP (3), ClearCheck(INGAME_CLEAR) is true and
			// ClearCheck(STORY_CLEAR) is false.
			return mStep >= step;
		}

		/// <summary>
		/// TIPSを開放してるかどうかの
		/// </summary>
		/// <returns></returns>
		public bool CheckTIPSExtend()
		{
			// True only once the step has reached GASHA_CLEAR, the highest value.
			return ClearCheck( TutorialManager.TUTORIAL_STEP.GASHA_CLEAR );
		}

		/// <summary>
		/// 説明ダイアログの読み込み
		/// </summary>
		public EnhancedEnumerator LoadDialog( TUTORIAL_TYPE type )
		{
			// The two serializer steps run in order: first the prefab is instantiated under the
			// parent of UIRootMain and a TutorialDialogCtrl is attached, then Init runs. Init is
			// wrapped in a lambda so that mTutorialDialogCtrl is read after the first step has
			// assigned it; reading it earlier would use the previous controller or null.
			CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();

			serializer.Add(
				ResourceLoader.LoadPrefabFromResources(
					UI_TUTORIAL_PREFAB_PATH,
					UI_PREFAB_NAME_TUTORIAL,
					UIManager.GetInstance().GetRootContent( "UIRootMain" ).parent,
					true
				),
				pObj =>
				{
					GameObject go = pObj as GameObject;
					mTutorialDialogCtrl = go.AddComponent<TutorialDialogCtrl>();

					return null;
				}
			)
			.Add(
				CoroutineManager.Coroutine( () => { return mTutorialDialogCtrl.Init( type ); } )
			);

			return serializer.GetEnumerator();
		}

		/// <summary>
		/// ミッション用誘導ウィンドウの読み込み
		/// </summary>
		/// <returns></returns>
		public EnhancedEnumerator LoadMissionDialog()
		{
			// Follows the same sequence as LoadDialog but stores the controller in
			// mMissionTutorialDialogCtrl, so a mission guide and a general dialog can exist at the
			// same time and be destroyed separately.
			CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();

			serializer.Add(
				ResourceLoader.LoadPrefabFromResources(
					UI_TUTORIAL_PREFAB_PATH,
					UI_PREFAB_NAME_TUTORIAL,
					UIManager.GetInstance().GetRootContent( "UIRootMain" ).parent,
					true
				),
				pObj =>
				{
					GameObject go = pObj as GameObject;
					mMissionTutorialDialogCtrl = go.AddComponent<TutorialDialogCtrl>();

					return null;
				}
			)
			.Add(
				CoroutineManager.Coroutine( () => { return mMissionTutorialDialogCtrl.Init( TUTORIAL_TYPE.HOME_MISSION ); } )
			);

			return serializer.GetEnumerator();
		}

		/// <summary>
		/// 説明ダイアログの読み込み
		/// </summary>
		public EnhancedEnumerator LoadDialog( string prefabname ) {

			// This overload initializes the controller by prefab name instead of by TUTORIAL_TYPE.
			CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
			
			serializer.Add(
				ResourceLoader.LoadPrefabFromResources(
					UI_TUTORIAL_PREFAB_PATH,
					UI_PREFAB_NAME_TUTORIAL,
					UIManager.GetInstance().GetRootContent( "UIRootMain" ).parent,
					true
					),
				pObj =>
				{
					GameObject go = pObj as GameObject;
					mTutorialDialogCtrl = go.AddComponent<TutorialDialogCtrl>();
					return null;
				}
			)
			.Add(
				CoroutineManager.Coroutine( () => { return mTutorialDialogCtrl.Init( prefabname ); } )
			);

			return serializer.GetEnumerator();
		}

		/// <summary>
		/// ダイアログの破棄
		/// </summary>
		public void DestroyDialog()
		{
			// Unity's bool conversion is false for a destroyed object, so a second call, or a call
			// after the object was destroyed elsewhere, does nothing.
			if(mTutorialDialogCtrl)
			{
				GameObject.Destroy( mTutorialDialogCtrl.gameObject );
				mTutorialDialogCtrl = null;
			}
		}

		/// <summary>
		/// ミッション誘導ウィンドウの破棄
		/// </summary>
		/// <returns></returns>
		public void DestroyMissionDialog()
		{
			if(mMissionTutorialDialogCtrl)
			{
				GameObject.Destroy( mMissionTutorialDialogCtrl.gameObject );
				mMissionTutorialDialogCtrl = null;
			}
		}

		/// <summary>
		/// チュートリアルダイアログの開始
		/// </summary>
		public void StartDialog(int index = 0)
		{
			// Needs a controller from LoadDialog or SetTutorialDialog, because the field is not
			// checked here.
			mTutorialDialogCtrl.StartTips(index);
		}
		/// <summary>
		/// ミッションチュートリアルダイアログの開始
		/// </summary>
		public void StartMissionDialog()
		{
			mMissionTutorialDialogCtrl.StartTips(0);
		}

		/// <summary>
		/// ダイアログ終了判定
		/// </summary>
		public bool IsEndDialog()
		{
			// Returns the controller's IsDisp, or false when no controller is loaded.
			return mTutorialDialogCtrl ? mTutorialDialogCtrl.IsDisp : false;
		}

		/// <summary>
		/// ダイアログの差し替え
		/// </summary>
		/// <param name="ctr"></param>
		public void SetTutorialDialog( TutorialDialogCtrl ctr )
		{
			// Replaces the reference only; the previous controller's object is not destroyed here.
			mTutorialDialogCtrl = ctr;
		}

		#endregion // パブリックメソッド


		#region インナーメソッド

		// 送って保持しておく
		public bool IsCallApi;
		private WebAPI.API_SetTutorialStep SetTutorialStep;
		/// <summary>
		/// IsCallApi stays true until the callback arrives. The API object is kept in a field for
		/// the duration of the call. Overlapping calls overwrite mNextStep, so the confirmed step
		/// is whatever mNextStep holds when a callback runs.
		/// </summary>
		private void CallSetTutorialStep(TUTORIAL_STEP step)
		{
			IsCallApi = true;

			mNextStep = step;
			SetTutorialStep = new WebAPI.API_SetTutorialStep(
				step.ToString(),
				ApiCBComplete
			);
			SetTutorialStep.Call();
		}

		private void ApiCBComplete(string result_info, int result_code, WebAPI.API_SetTutorialStep.ResultData result)
		{
			// result_code and result are not read here, so mStep takes the step that was sent,
			// even when it is lower than the current value.
			IsCallApi = false;

			// API通信が正常になってからチュートリアルステップを変更
			mStep = mNextStep;
		}

		#endregion // インナーメソッド


		#region チュートリアルの説明

		/// <summary>
		/// Set by LoadDialog or SetTutorialDialog and cleared by DestroyDialog; the mission field
		/// is handled the same way by its own methods.
		/// </summary>
		public TutorialDialogCtrl mTutorialDialogCtrl;
		public TutorialDialogCtrl mMissionTutorialDialogCtrl;

		#endregion // チュートリアルの説明


		#region チュートリアル用演出

		GameObject mOutGameUIObj;
		Animator mOutGameAnimator;

		/// <summary>
		/// Each name with the Tutorial_ prefix removed is an Animator trigger; the full name is
		/// both a child path and the suffix of a text key.
		/// </summary>
		public enum OUT_NAME
		{
			Tutorial_000,
			Tutorial_001,
			Tutorial_002,
			Tutorial_003,
			Tutorial_004,
			Tutorial_005,

			Tutorial_006,
			Tutorial_007,
		};

		/// <summary>
		/// 拠点用UIの登録　アニメーションとの紐付けも行う
		/// </summary>
		/// <param name="obj"></param>
		public void SetOutGame( GameObject obj )
		{
			mOutGameUIObj = obj;
			// The UI object must have a UI_Layout_Tutorial child with an Animator, which
			// StartOutGame and DispOffOutGame drive.
			mOutGameAnimator = mOutGameUIObj.transform.FindChild( "UI_Layout_Tutorial" ).GetComponent<Animator>();
		}

		/// <summary>
		/// 演出の開始
		/// </summary>
		/// <param name="step"></param>
		public void StartOutGame( OUT_NAME step, bool textFlag = false )
		{
			// Example: Tutorial_003 fires the trigger "003"; with textFlag set, the Text under
			// UI_Layout_Tutorial/Tutorial_003 gets the text for key "5200.OUT_Tutorial_003".
			string anim = step.ToString();
			anim = anim.Replace( "Tutorial_", string.Empty );

			mOutGameAnimator.SetTrigger( anim );
			if(textFlag)
			{
				Text msg = mOutGameUIObj.transform.FindChild( string.Format( "UI_Layout_Tutorial/{0}", step.ToString() ) ).GetComponentInChildren<Text>();
				LocalizedTextMapper mapper = LocalizeManager.GetInstance().TextMapper;
				// Reached when the child exists but has no Text below it; the trigger has already
				// been set by then.
				if(msg)
				{
					msg.text = mapper.GetText( string.Format( "5200.OUT_{0}", step.ToString() ) );
				}
				else
				{
					AppDbg.Debug.LogWarning( "[Warning] StartOutGame : Text Component is Null" );
				}
			}
		}
		
		/// <summary>
		/// 演出に抜けるトリガーを送る
		/// </summary>
		public void DispOffOutGame()
		{
			if(mOutGameAnimator)
			{
				// Resetting first and then setting leaves OFF set whether or not it was already
				// pending.
				mOutGameAnimator.ResetTrigger( "OFF" );
				mOutGameAnimator.SetTrigger( "OFF" );
			}
		}
		
		/// <summary>
		/// 演出の終了
		/// </summary>
		public void EndOutGame()
		{
			// Clears both references, so later DispOffOutGame calls see a null Animator and do
			// nothing.
			if(mOutGameUIObj)
			{
				GameObject.Destroy( mOutGameUIObj );
				mOutGameUIObj = null;
				mOutGameAnimator = null;
			}
		}

		#endregion // チュートリアル演出

		#region パーティメニューの演出

		/// <summary>
		/// Index of the next party-menu step. It starts at Tutorial_000 as the field default and is
		/// only ever increased in this class.
		/// </summary>
		DOJO_STEP mDojoStep;
		GameObject mDojoUIObj;
		Animator mDojoAnimator;
		Button mDojoButton;
		Text mDojoTipsText;
		Text mDojoBtnText;
		public enum DOJO_STEP
		{
			Tutorial_000,
			Tutorial_001,
			Tutorial_002,
			Tutorial_003,
			Tutorial_004,
			Tutorial_005,
			/// <summary>
			/// Sentinel value: reaching it ends the sequence instead of firing a trigger.
			/// </summary>
			DOJO_MAX,
		};

		public enum TIPS_TYPE
		{
			INVALID = -1,

			TIPS_BATTLETEACHING_BASIS = 0,				// ■基本攻撃(通常時)
			TIPS_BATTLETEACHING_KILLERSKILL,			// ■キラースキル
			TIPS_BATTLETEACHING_SUPPORTSKILL,			// ■支援スキル
			TIPS_BATTLETEACHING_KENGEKI,				// ■攻撃TARN
			TIPS_BATTLETEACHING_AWAKENING,				// ■覚醒スキル
			TIPS_BATTLETEACHING_SECRETSKILL,			// ■隠しスキル
			TIPS_BATTLETEACHING_CHARACHANGE,			// ■SP
			TIPS_BATTLETEACHING_ATTRIBUTE,				// ■属性ログ

			MAX,
		}
		/// <summary>
		/// 登録
		/// </summary>
		/// <param name="obj"></param>
		public void SetDojo( GameObject obj )
		{
			mDojoUIObj = obj;
			mDojoAnimator = mDojoUIObj.transform.FindChild( "UI_Layout_Tutorial" ).GetComponent<Animator>();
			mDojoButton = mDojoUIObj.transform.FindChild( "UI_Layout_Tutorial/Window/UI_Parts_Btn_Normal_Child" ).GetComponent<Button>();
			// A listener is added on every SetDojo call, and each button press advances one step
			// through DojoButton.
			mDojoButton.onClick.AddListener( DojoButton );
			mDojoBtnText = mDojoButton.GetComponentInChildren<Text>();
			LocalizedTextMapper mapper = LocalizeManager.GetInstance().TextMapper;
			mDojoBtnText.text = mapper.GetText("5200.DOJO_Tutorial_Button_NEXT");
			mDojoTipsText = mDojoUIObj.transform.FindChild( "UI_Layout_Tutorial/Window/Text" ).GetComponent<Text>();
		}
		/// <summary>
		/// パーティメニューの演出スタート
		/// </summary>
		public void DojoButton()
		{
			SoundPlayer.OK();
			StartDojo();
		}
		
		public void StartDojo()
		{
			// Example: starting from Tutorial_000, six calls fire triggers 000 to 005 with texts
			// from 5200.DOJO_Tutorial_000 to 5200.DOJO_Tutorial_005; the seventh call finds
			// DOJO_MAX and ends the sequence.
			if(mDojoStep == DOJO_STEP.DOJO_MAX) { EndDojo( ); return; }

			string step = mDojoStep.ToString();
			step = step.Replace( "Tutorial_", string.Empty );
			mDojoAnimator.SetTrigger( step );

			LocalizedTextMapper mapper = LocalizeManager.GetInstance().TextMapper;
			string serch = "5200.DOJO_" + mDojoStep.ToString();
			mDojoTipsText.text = mapper.GetText(serch);
			// Enum increment; the counter is checked against DOJO_MAX only at the start of the
			// next call.
			mDojoStep++;
		}
		
		public void EndDojo()
		{
			if(mDojoUIObj)
			{
				// Marks the party-menu intro as seen before the UI is torn down; the bool result
				// is ignored, so nothing is written when another save is already running.
				ApplyTutorialSave( TUTORIAL_TYPE.DOJO_TOP, true );

				// The Home subscene's back-button callback is cleared only when that subscene
				// exists.
				Scene.Home home = SceneManager.Instance.RootScene.GetSubScene<Scene.Home>( false );
				if(home)
				{
					home.ClearBackBtnCB();
				}

				UnityEngine.GameObject.Destroy(mDojoUIObj);
				mDojoUIObj = null;
				mDojoAnimator = null;
				mDojoButton = null;
			}
		}

		#endregion // パーティメニューの演出

		#region サーバーに保存すためのセーブデータ

		/// <summary>
		/// サーバーへのセーブロード
		/// </summary>
		/// <returns></returns>
		public EnhancedEnumerator LoadTutorialSave()
		{
			return SaveDataManager.Instance.Load<TutorialSave>();
		}

		/// <summary>
		/// データの取得
		/// </summary>
		/// <returns></returns>
		public TutorialSave GetTutorialSaveData()
		{
			return SaveDataManager.Instance.GetData<TutorialSave>();
		}

		/// <summary>
		/// 見てるかどうかチェック
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool CheckTutorialSaveData( TUTORIAL_TYPE type )
		{
			// Types without a flag here (BATTLE_*, TUTORIAL, INVALID, MAX) report false, as if
			// never seen.
			switch(type)
			{
			case TUTORIAL_TYPE.DOJO_TOP:		return GetTutorialSaveData().mDojoTop;
			case TUTORIAL_TYPE.DOJO_PARTY:		return GetTutorialSaveData().mDojoParty;
			case TUTORIAL_TYPE.DOJO_AUX:		return GetTutorialSaveData().mDojoAuxiliary;
			case TUTORIAL_TYPE.DOJO_ORNAMENT:	return GetTutorialSaveData().mDojoOrnament;
			case TUTORIAL_TYPE.DOJO_COMBINE:	return GetTutorialSaveData().mDojoCombine;
			case TUTORIAL_TYPE.DOJO_EVOLUTION:	return GetTutorialSaveData().mDojoEvolution;
			case TUTORIAL_TYPE.DOJO_SELL:		return GetTutorialSaveData().mDojoSell;
			case TUTORIAL_TYPE.DOJO_SUPPORT:	return GetTutorialSaveData().mDojoSupport;
			case TUTORIAL_TYPE.DOJO_KAIKA:		return GetTutorialSaveData().mDojoKaika;
			case TUTORIAL_TYPE.DOJO_HAGEKI:		return GetTutorialSaveData().mHageki;
			case TUTORIAL_TYPE.DOJO_JUSTGUARD:	return GetTutorialSaveData().mJust;
			case TUTORIAL_TYPE.HOME_MISSION:	return GetTutorialSaveData().mHomeMisson;
			}
			return false;
		}

		/// <summary>
		/// データの書き込み
		/// </summary>
		/// <param name="type"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
		public bool ApplyTutorialSave( TUTORIAL_TYPE type, bool flag = true )
		{
			// コルーチンが走ってるときに来た時にはざっぱりお断りをする
			if(m_SaveProc != null) { return false; }

			// 変更情報を送る
			TutorialSave pre_data = GetTutorialSaveData().Clone() as TutorialSave;

			// Changes go to a clone, so the live record is not edited here; a type with no case
			// still saves an unchanged copy.
			switch(type)
			{
			case TUTORIAL_TYPE.DOJO_TOP:
				pre_data.mDojoTop = flag;
				break;
			case TUTORIAL_TYPE.DOJO_PARTY:
				pre_data.mDojoParty = flag;
				break;
			case TUTORIAL_TYPE.DOJO_AUX:
				pre_data.mDojoAuxiliary = flag;
				break;
			case TUTORIAL_TYPE.DOJO_ORNAMENT:
				pre_data.mDojoOrnament = flag;
				break;
			case TUTORIAL_TYPE.DOJO_COMBINE:
				pre_data.mDojoCombine = flag;
				break;
			case TUTORIAL_TYPE.DOJO_EVOLUTION:
				pre_data.mDojoEvolution = flag;
				break;
			case TUTORIAL_TYPE.DOJO_SELL:
				pre_data.mDojoSell = flag;
				break;
			case TUTORIAL_TYPE.DOJO_SUPPORT:
				pre_data.mDojoSupport = flag;
				break;
			case TUTORIAL_TYPE.DOJO_KAIKA:
				pre_data.mDojoKaika = flag;
				break;
			case TUTORIAL_TYPE.DOJO_HAGEKI:
				pre_data.mHageki = flag;
				break;
			case TUTORIAL_TYPE.DOJO_JUSTGUARD:
				pre_data.mJust = flag;
				break;
			case TUTORIAL_TYPE.HOME_MISSION:
				pre_data.mHomeMisson = flag;
				break;
			}
			// Save returns an enumerator that SaveDone drives on the CoroutineManager; while
			// m_SaveProc is non-null, further calls return false and drop their change.
			m_SaveProc = SaveDataManager.Instance.Save( pre_data );
			SingletonGO<CoroutineManager>.Instance.StartCoroutine( SaveDone() );
			return true;
		}

		private IEnumerator SaveDone()
		{
			// Steps the save one MoveNext per frame, then clears m_SaveProc, which lets
			// ApplyTutorialSave accept changes again.
			while(m_SaveProc.MoveNext())
			{
				yield return null;
			}
			m_SaveProc = null;
			yield break;
		}

		EnhancedEnumerator m_SaveProc;

		#endregion //サーバーに保存すためのセーブデータ
	}
}
