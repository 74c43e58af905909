/*
 * Runs a scripted visual-novel scene on a Unity UI: each AdvSequence entry in the setting's play
 * list is run in order by SeqExec, and each entry starts a coroutine or acts at once. Dialogue
 * lines come from an XML table loaded by SetTextFromXml, keyed by id. The next step starts in one
 * of three ways: an effect coroutine calls StartStep when it ends, a text line waits for a tap, or
 * auto mode resumes after a delay. _activeAnimatorCount counts running blocking effects, and
 * input, auto mode and text reveal all wait for it to reach zero. Time.timeScale 0 acts as a pause
 * while the skip dialog or log window is open, and frame-counted effects only advance at timeScale
 * 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenlavan;
using AppDbg;
using System.Xml;
using App.Scene;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using System;
using UI = UnityEngine.UI;


namespace App{
	[System.Serializable]
	public class AdventureSystem : LocalSystem<AdventureSystem> {

		/// <summary>
		/// Handle from the most recent PLAY_BGM step; null until one has run.
		/// </summary>
		public SoundPlayBack BGMCtrl{ get{ return _bgm; }}

		/// <summary>
		/// Script commands dispatched by SeqExec; PLAY_BGM, PLAY_SE and WAIT_ANIMATION with auto on
		/// advance without waiting, and TEXT and WAIT_ANIMATION with auto off wait for a tap.
		/// </summary>
		public enum AdvCommand{
			CHARA_IN,
			CHARA_OUT,
			CHANGE,
			CUT_IN,
			CUT_OUT,
			TEXT,
			WAIT_ANIMATION,
			FLASH,
			SHAKE,
			FADE_BLACK,
			FADE_NORMAL,
			CHANGE_BG,
			FRAME_WAIT,
			PLAY_BGM,
			PLAY_SE,
			STOP_BGM,
		}

		private static readonly string FADE_IN_CHARA = "Fade_IN_Chara";
		/// <summary>
		/// Row 0 holds the enter triggers and row 1 the exit triggers; columns are left, center and
		/// right, matching the indices of _animators.
		/// </summary>
		private static readonly string[,] CHARA_IO_TBL = new string[,] {
			{"Fade_IN_L","Fade_IN","Fade_IN_R"},
			{"Fade_OUT_L","Fade_OUT","Fade_OUT_R"}
		};
		/// <summary>
		/// Rows are in/out; columns are down, left, right, up, chosen by StartCutIO from "l", "r",
		/// "u" or anything else for down.
		/// </summary>
		private static readonly string[,] CUT_IO_TBL = new string[,] {
			{"Fade_IN_D","Fade_IN_L","Fade_IN_R","Fade_IN_U"},
			{"Fade_OUT_D","Fade_OUT_L","Fade_OUT_R","Fade_OUT_U"}
		};
		/// <summary>
		/// Index 0 is the fade-in trigger and index 1 the fade-out trigger, used by CharaFadeIO.
		/// </summary>
		private static readonly string[] FADE_IO_TBL = new string[] { "Fade_IN_Chara","Fade_OUT_Chara" };

		private UI.Text _textName;
		private UI.Text _textMessage;
		private RectTransform _raycastTarget;

		private UI.Image _cutImage;
		private Animator _cutAnimator;

		private UI.Button _logButton;
		private UI.Toggle _autoToggle;
		private UI.Button _skipButton;

		private Animator _sendAnimator;
		private UI.Image _bgImage;

		private Animator _logWindowAnimator;
		private UI.Button _logCloseButton;
		private UI.Image _logFadeImage;
		private UI.Text _logText;
		private UI.Text _logTitle;
		private UI.ScrollRect _logScrollRect;
		private UI.Button _sendButton;
		private UI.Image _flashImage;
		private UI.Image _fadeImage;

		/// <summary>
		/// Format string whose {0} takes a background name; SetCommonTexture formats it a second
		/// time, which leaves an already formatted path as it is.
		/// </summary>
		private static readonly string BG_BUNDLE_NAME = "textures/adv_bg/{0}.assetbundle";

		private static readonly int FLASH_FRAME_COUNT = 30;
		private static readonly int SHAKE_STEP_COUNT = 2;
		/// <summary>
		/// Vertical offsets read from index 8 down to 0, each held SHAKE_STEP_COUNT frames and
		/// doubled before use.
		/// </summary>
		private static readonly int[] SHAKE_POSITION_TBL = new int[] { -3,-1,0,2,-1,-4,0,1,-1,3 };

		private static readonly int BGM_FADE_FRAME_COUNT = 60;

		private static readonly int FADE_FRAME_COUNT = 30;

		/// <summary>
		/// Slots 0, 1 and 2 are the left, center and right positions, the same order as SeqExec's
		/// charaIndex.
		/// </summary>
		private UI.Image[] _charaImages = new UI.Image[3];
		private Animator[] _animators = new Animator[3];

		/// <summary>
		/// Above zero while any blocking effect runs; taps, auto restart and text reveal wait for
		/// zero.
		/// </summary>
		private int _activeAnimatorCount = 0;
		/// <summary>
		/// Index of the next play-list entry; SeqExec increments it before running the entry, and
		/// reaching the list count ends the scene.
		/// </summary>
		private int _listProgress = 0;
		/// <summary>
		/// Greater than 0 while characters are still hidden, -1 when a tap asks for the whole line
		/// at once, and 0 when no text is being revealed.
		/// </summary>
		private int _textProgress = 0;

		/// <summary>
		/// Dialogue entries keyed by the XML id attribute; TEXT steps look them up through
		/// Argument1.
		/// </summary>
		private Dictionary<string,AdvTxtData> mAdvTxtDic = new Dictionary<string,AdvTxtData>();

		private string _nowTextMessage;

		private SoundPlayBack _bgm;

		/// <summary>
		/// Text reveal coroutine, kept so SeqExec and EndAdventure can stop it.
		/// </summary>
		private EnhancedEnumerator _textCo = null;
		private Scene.Adventure _adventure;
		private AdventureSetting _advSetting;
		/// <summary>
		/// Coroutine of the current non-text step, ended whenever a new step starts.
		/// </summary>
		private EnhancedEnumerator mAdvProc;
		private AdventureCommonSetting _advCommonSetting;

		private class AdvTxtData {
			public string
				name,
				text
			;
		};

		#region log
		/// <summary>
		/// One log line; getLogAll only outputs entries up to the first one whose bVisible is
		/// false.
		/// </summary>
		private class LogData{
			public string mText;
			public bool bVisible;
		};
		private List<LogData> mLogList = new List<LogData>();
		#endregion

		/// <summary>
		/// Argument meaning depends on the command: for TEXT, Argument0 is the speaker position
		/// l/c/r, Argument1 the text id, Argument2 a font size or empty, and Argument3 an "r,g,b"
		/// colour in 0-255.
		/// </summary>
		[System.Serializable]
		public class AdvSequence{
			public AdvCommand	AdvCommand;
			public string		Argument0;
			public string		Argument1;
			public string		Argument2;
			public string		Argument3;
		};


		/// <summary>
		/// Sets timeScale back to 1 so the scene does not start paused by a pause state left over
		/// from before.
		/// </summary>
		protected override void Awake() {
            mAdvTxtDic.Clear();

            Time.timeScale = 1f;
        }

		/// <summary>
		/// Escape restores time and sends the log window its OFF trigger, whether or not the log is
		/// open.
		/// </summary>
		private void Update() {
			if( Input.GetKeyDown(KeyCode.Escape) ) {
				Time.timeScale = 1f;
				FreeUtil.SetTrigger(_logWindowAnimator,"OFF");
			}
		}
		/// <summary>
		/// Finds every widget by its exact hierarchy path and wires the input handlers; it needs
		/// _adventure to be set, so Init calls it first.
		/// </summary>
		private void SetUI() {
			_advCommonSetting = GetComponent<AdventureCommonSetting>();
			GameObject ui = _adventure.UILayoutADV;
			_charaImages[0] = ui.transform.FindChild("Chara/Left/Position/Chara").GetComponent<UI.Image>();
			_charaImages[1] = ui.transform.FindChild("Chara/Center/Position/Chara").GetComponent<UI.Image>();
			_charaImages[2] = ui.transform.FindChild("Chara/Right/Position/Chara").GetComponent<UI.Image>();
			_animators[0]	= ui.transform.FindChild("Chara/Left").GetComponent<Animator>();
			_animators[1]	= ui.transform.FindChild("Chara/Center").GetComponent<Animator>();
			_animators[2]	= ui.transform.FindChild("Chara/Right").GetComponent<Animator>();
			_textName = ui.transform.FindChild("Window/Window_Name/Text_Name").GetComponent<UI.Text>();
			_textName.text = string.Empty;
			_textMessage = ui.transform.FindChild("Window/Window_Message/Text_Message").GetComponent<UI.Text>();
			_textMessage.text = string.Empty;
			_raycastTarget = ui.transform.FindChild("Raycast_Target").GetComponent<RectTransform>();
			// The flash overlay is the same object as the tap target, so the Flash effect draws on
			// the surface that takes taps.
			_flashImage = ui.transform.FindChild("Raycast_Target").GetComponent<UI.Image>();

			_cutImage = ui.transform.FindChild("Cut_IN/Position/Img").GetComponent<UI.Image>();
			_cutAnimator = ui.transform.FindChild("Cut_IN").GetComponent<Animator>();

			_logButton = ui.transform.FindChild("Window/Btn_Log").GetComponent<UI.Button>();
			_autoToggle = ui.transform.FindChild("Window/Btn_Auto").GetComponent<UI.Toggle>();
			_skipButton = ui.transform.FindChild("Window/Btn_Skip").GetComponent<UI.Button>();

			_sendAnimator = ui.transform.FindChild("Window/Btn_Send").GetComponent<Animator>();
			// FindChild matches names exactly, so the leading space is part of the path.
			_bgImage = ui.transform.FindChild(" Background").GetComponent<UI.Image>();

			_logWindowAnimator = ui.transform.FindChild("Window_Log").GetComponent<Animator>();
			// The log window animates on unscaled time because opening it sets timeScale to 0.
			_logWindowAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
			_logCloseButton = ui.transform.FindChild("Window_Log/Position/Btn_Close").GetComponent<UI.Button>();
			_logFadeImage = ui.transform.FindChild("Window_Log/Fade").GetComponent<UI.Image>();

			_logTitle = ui.transform.FindChild("Window_Log/Position/Scroll View/Base/Base_Title_Text").GetComponent<UI.Text>();
			_logText = ui.transform.FindChild("Window_Log/Position/Scroll View/Viewport/Content/Log/Text").GetComponent<UI.Text>();
			_logScrollRect = ui.transform.FindChild("Window_Log/Position/Scroll View").GetComponent<ScrollRect>();
			_sendButton = ui.transform.FindChild("Window/Btn_Send").GetComponent<Button>();

			_fadeImage = ui.transform.FindChild("Fade").GetComponent<Image>();
			// The fade overlay starts transparent and ignores raycasts until auto mode or a fade
			// step turns them on.
			_fadeImage.color = new Color( 0,0,0,0 );
			_fadeImage.raycastTarget = false;


			#region contol
			// A pointer-down anywhere on the tap target acts like the send button.
			EventTrigger trigger = _raycastTarget.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener((BaseEventData data) => {
				CommonSendAction();
			});
			trigger.triggers.Add (entry);

			//---------------------------------------------------------------
			trigger = _fadeImage.gameObject.AddComponent<EventTrigger>();
			// While auto mode is on, the overlay catches taps, and a tap while it is fully
			// transparent turns auto off; at nonzero alpha the handler does nothing.
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener((BaseEventData data) => {
				if( _autoToggle.isOn ){
					if( _fadeImage.color.a == 0 ){
						_fadeImage.raycastTarget=false;
						_autoToggle.isOn = false;
					}
				}
			});
			trigger.triggers.Add (entry);

			//---------------------------------------------------------------
			LocalizedTextMapper locMap = Singleton<LocalizeManager>.Instance.TextMapper;
			// skip
			_skipButton.onClick.AddListener(() => {
				// Pauses time while the skip dialog is open, so frame-counted effects and text
				// reveal stop.
				SoundPlayer.OK();
				Time.timeScale = 0f;
				LocalDialogCtrl	dlg =  LocalDialogCtrl.GetInstance(_adventure.dialogGO,_adventure.uiRoot);
				dlg.needShowCloseButton = false;
				// Bit mask so the dialog reports only OK and Closed callbacks.
				dlg.SetCallbackFilter( (1 << (int)DialogBase.CallbackType.OK) | (1 << (int)DialogBase.CallbackType.Closed) );
				string	dlgMessage= string.Format(locMap.GetText("1600.Skip_Message"),
			                              _adventure.mMapName,_adventure.mPartName,_adventure.mQuestName,_adventure.mGoBattleName);
				dlg.OpenTwoButton(locMap.GetText("1600.Skip_Title"),
				                  dlgMessage,
				                  locMap.GetText("1600.Skip_No"),locMap.GetText("1600.Skip_Yes"));
				// Closing the dialog resumes time; a Yes result ends the scene, and EndAdventure's
				// fade callback sets time back to 1.
				dlg.SetCallback( delegate( DialogBase instance, DialogBase.CallbackType type, object[] param ) {
					if( type == DialogBase.CallbackType.Closed){
						Time.timeScale = 1f;
						return null;
					}

					if( (int)param[0] == (int)LocalDialogCtrl.DialogResult.Yes ){
						EndAdventure();
					}
					return null;
				});
			});

			// autoon/off
			_autoToggle.onValueChanged.AddListener( delegate(bool isOn){
				// Turning auto off does nothing here; it only makes WaitAutoRestart stop waiting.
				if( isOn ) {
					SoundPlayer.OK();
					_fadeImage.color = new Color( 0,0,0,0 );
					// Makes the overlay take taps, so the next tap turns auto off again.
					_fadeImage.raycastTarget = true;

					// Advances at once only when nothing is animating and no text is being
					// revealed; otherwise the running text or effect continues the chain.
					if( ( _activeAnimatorCount == 0 )
					   &&( _textProgress <= 0 )
					){
						FreeUtil.SetTrigger(_sendAnimator,"OFF");
						StartStep();
					}
				}
			});

			// log
			_logButton.onClick.AddListener(() => {
				SoundPlayer.OK();
				// Pauses the scene while the log is read; the log close button or Escape sets time
				// back to 1.
				Time.timeScale = 0f;
				FreeUtil.SetTrigger(_logWindowAnimator,"ON");
				// A vertical normalized position of 0 scrolls the log to its bottom, the newest
				// lines.
				_logScrollRect.verticalNormalizedPosition = 0;
			});


			// logclose
			_logCloseButton.onClick.AddListener(() => {
				SoundPlayer.OK();
				Time.timeScale = 1f;
				FreeUtil.SetTrigger(_logWindowAnimator,"OFF");
			});

			_sendButton.onClick.AddListener(()=>{
				CommonSendAction();
			});


			_logTitle.text = locMap.GetText("1600.Log_Title");	//"イベントログ";
			_logText.text = " ";
			_logScrollRect.verticalNormalizedPosition = 0;
			#endregion
		}
		
		/// <summary>
		/// Ignored in auto mode and while effects run; during a reveal a first tap shows the full
		/// line, and a tap after the reveal moves to the next step.
		/// </summary>
		private void CommonSendAction()
		{
			if( _autoToggle.isOn == true ) return;
			if( _activeAnimatorCount != 0) return;
			// Setting -1 makes StartTextRunner's wait loop see a negative value and jump to the
			// full text.
			if (_textProgress > 0) {
				// 一文字ではめんどうなので
				_textProgress = -1;
			} else {
				SingletonGO<AppSoundManager>.Instance.PlaySE("ADV_MessSend");
				FreeUtil.SetTrigger(_sendAnimator,"OFF");
				StartStep();
			}
		}

		public void SetSequence(AdventureSetting advSetting){
			_advSetting = advSetting;
		}

		/// <summary>
		/// Requires SetSequence to have been called first, since the background name and play list
		/// come from _advSetting.
		/// </summary>
		public void Init( Scene.Adventure adventure ){
			_adventure = adventure;
			SetUI();
			// Fades to black and ends the loading screen, loads the background while the screen is
			// black, then fades back and starts the first step.
			CoroutineManager.BeginSerializer()
				.Add(
					CoroutineManager.Coroutine(
						() => LocalSystem<FadeCtrl>.Instance.FadeToBlack(true)
						,(Func<object,object>)delegate(object obj){
						 	LocalSystem<NowLoading>.Instance.EndLoading();
							return null;
						}
					)
				)
				.Add(SetCommonTexture(string.Format(BG_BUNDLE_NAME, _advSetting.mBG),_advSetting.mBG,_bgImage))
				.Add(
					CoroutineManager.Coroutine(
						() => LocalSystem<FadeCtrl>.Instance.FadeToBlack(false)
						,(Func<object,object>)delegate(object obj){
							StartStep();
							return null;
						}
					)
				)
				.AsStart("InitFadeOI");
		}

		//一つずつ実行していく処理
		private void StartStep (){
			// Once every entry has run, including an empty list, the scene ends instead of
			// indexing past the end.
			if( _advSetting.mAdvSeqPlayList.Count <= _listProgress ) {
				EndAdventure();
				return;
			}
			SeqExec(_advSetting.mAdvSeqPlayList [_listProgress]);
		}

		//デジヤメ用xml読み込みトランザクションファイルのをもってくる＆セットする
		public void SetTextFromXml (string xmlDocument){
			// An empty input logs an error and leaves the table unchanged; only child elements
			// named "content" with a non-empty id and inner text are stored.
			XmlDocument xmlDoc = CommonUtility.newXmlDocument();
			
			if (string.IsNullOrEmpty(xmlDocument)==true) {
				AppDbg.Debug.LogError ("XML Document is null or empty");
				return;
			}	
			xmlDoc.LoadXml (xmlDocument);
			XmlElement rootElm = xmlDoc.DocumentElement;
			XmlNodeList nodeList = rootElm.HasChildNodes == true ? rootElm.ChildNodes : null;
			if (nodeList == null) {
				return;
			}
			foreach (XmlNode children in nodeList) {
				XmlAttributeCollection attributes = children.Attributes;
				string innerText = children.InnerText;
				string attrId = null;
				if( "content" != children.Name ) {
				}else {
					if( attributes != null) {
						var attr = attributes.GetNamedItem("id");
						attrId = attr != null ? attr.Value : null; 
					}

					if( !string.IsNullOrEmpty(attrId) && !string.IsNullOrEmpty(innerText)) {


						// The trimmed text is split on commas: the part before the first comma is
						// the speaker name, and the part up to the second comma is the line, e.g.
						// "A,\nB" gives name "A" and text "B" after leading newlines are stripped.
						string str= innerText.Trim();
						AdvTxtData mTxtData = new AdvTxtData();
						mTxtData.name = str.Split(',')[0];
						mTxtData.text = str.Split(',')[1];

						mTxtData.text = mTxtData.text.TrimStart( '\n' );

						// Dictionary.Add throws on a duplicate id.
						mAdvTxtDic.Add(attrId,mTxtData);
					}
				}
			}
			
		}
		
		//シーケンスごと処理を実行する
		protected void SeqExec (AdvSequence seq) {
			// Advances the cursor first, so a StartStep call made while this entry runs moves on
			// to the next entry.
			_listProgress++;
			// Marks every earlier line as shown, including a line whose reveal was cut short,
			// before the log text is rebuilt.
			foreach(LogData _logData in mLogList){
				_logData.bVisible = true;
			}
			_logText.text = getLogAll();
			// Stops the previous step's coroutines so only one text reveal and one effect run at a
			// time.
			if(_textCo != null){ _textCo.End();	_textCo = null; }
			if(mAdvProc != null){ mAdvProc.End();	mAdvProc = null;	}

			// "l" maps to 0, "r" to 2, and any other value to the center slot 1.
			int charaIndex = 1;
			if( seq.Argument0 == "r" ) charaIndex = 2;
			if( seq.Argument0 == "l" ) charaIndex = 0;
			switch (seq.AdvCommand) {
				case AdvCommand.CHANGE:
					// Fades the character out, swaps in image mImageList[Argument1], then fades it
					// back in before continuing.
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add ( CharaFadeIO(charaIndex,false) )
						.Add ( SetCommonTexture(_advSetting.mChapterPath,_advSetting.mImageList[int.Parse(seq.Argument1)],_charaImages[charaIndex]))
						.Add ( CharaFadeIO (charaIndex,true) )
						.Add ( ()=>{
							StartStep();
							_activeAnimatorCount--;
							return null;
						})
						.GetEnumerator();
					mAdvProc.AsStart("Change");
					break;
				case AdvCommand.CHARA_IN:
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add ( SetCommonTexture(_advSetting.mChapterPath,_advSetting.mImageList[int.Parse(seq.Argument1)],_charaImages[charaIndex]))
						.Add ( StartCharaIO(charaIndex,true) )
						.Add ( ()=>{
							StartStep();
							_activeAnimatorCount--;
							return null;
						})
						.GetEnumerator();
					mAdvProc.AsStart("CharaIN");
					break;
				case AdvCommand.CHARA_OUT:
					//:chara OUT: index(position
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add ( StartCharaIO(charaIndex,false) )
						.Add ( ()=>{
							StartStep();
							_activeAnimatorCount--;
							return null;
						})
						.GetEnumerator();
					mAdvProc.AsStart("CharaOUT");
					break;
				case AdvCommand.CUT_IN:
					//カットイン
					//:cut_in id:pos;
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add ( SetCommonTexture( seq.Argument0, seq.Argument1,_cutImage ) )
						.Add ( StartCutIO(seq.Argument2,true) )
						.Add ( ()=>{
							StartStep();
							_activeAnimatorCount--;
							return null;
						})
						.GetEnumerator();
					mAdvProc.AsStart("CutIN");
					break;
				case AdvCommand.CUT_OUT:
					//カットアウト
					//:cut_out pos;
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add ( StartCutIO(seq.Argument0,false) )
						.Add ( ()=>{
							StartStep();
							_activeAnimatorCount--;
							return null;
						})
						.GetEnumerator();
					mAdvProc.AsStart("CutOUT");
					break;
				case AdvCommand.TEXT:
					// Stored in its own field so it can be stopped; after the reveal the step
					// waits for a tap, or in auto mode WaitAutoRestart moves on.
					_textCo = CoroutineManager.BeginSerializer()		//停止できるようにフィールド変数化
						.Add ( StartTextRunner(seq) )
						.Add ( ()=>{
							_textProgress = 0;
							if( _autoToggle.isOn ) {
								WaitAutoRestart().AsStart();
							} else {
								FreeUtil.SetTrigger(_sendAnimator,"ON");
							}
							return null;
						}
					).GetEnumerator();
					_textCo.AsStart("Text");
					break;
				case AdvCommand.WAIT_ANIMATION:
					//:wait_anim;		:タップしたら次行く奴
					_textName.text = string.Empty;
					_textMessage.text = string.Empty;

					// With auto on, WAIT_ANIMATION moves on at once after clearing the text;
					// otherwise the send indicator shows and a tap continues.
					if( _autoToggle.isOn ){
						StartStep();
					}else{
						FreeUtil.SetTrigger(_sendAnimator,"ON");
					}
					break;
				case AdvCommand.FLASH:
					// FLASH, SHAKE, the fades, FRAME_WAIT and STOP_BGM raise the active count
					// themselves and call StartStep when they finish.
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(Flash())
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.SHAKE:
					//:cutperson shake { frame = 0x180e,1 };
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(Shake())
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.FADE_BLACK:
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(WaitFadeBlack())
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.FADE_NORMAL:
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(WaitFadeNormal())
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.CHANGE_BG:
					//:ex_graphic BG;
					_activeAnimatorCount++;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(SetCommonTexture(string.Format(BG_BUNDLE_NAME, seq.Argument0), seq.Argument0, _bgImage) )
						.Add ( ()=>{
								StartStep();
								_activeAnimatorCount--;
								return null;
							}
						)
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.FRAME_WAIT:
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(FrameWait(int.Parse(seq.Argument0)))
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
				case AdvCommand.PLAY_BGM:
					//:BGM play 21 loop;
					_bgm = SingletonGO<AppSoundManager>.Instance.PlayBGM (seq.Argument0);	//bgm曲番号
					// Sound steps continue synchronously, so several in a row run in the same
					// frame.
					StartStep();
					break;
				case AdvCommand.PLAY_SE:
					//:SE play SE_199 onece;
					//SE_200{chikachika}    	SE_201{ヒューン}      	SE_202{バーン}        	SE_203{ドカドカ音}    	SE_204{ゲットだぜ!    	SE_205{めんこい      	SE_206{こうげき      	SE_207{ポヨン        	SE_208{・・・        	SE_209{合成音          	SE_210{・・・        	SE_211{アクネイア      	SE_212{ビャウーン      	SE_213{ザパーン      	SE_214{げいげき!      	SE_215{ずり・・・      	SE_216{   ガサガサ      	SE_217{   ドスドス      	SE_218{   スキップ      	SE_219{   合唱          	SE_220{   しめあげ
					 SingletonGO<AppSoundManager>.Instance.PlaySE (seq.Argument0);	//se名前
					StartStep();
					break;
				case AdvCommand.STOP_BGM:
					//:BGM stop 1000;
					mAdvProc = CoroutineManager.BeginSerializer()
						.Add(StopBGM())
						.GetEnumerator();
					mAdvProc.AsStart();
					break;
			}
			
		}
		/// <summary>
		/// Fires the enter or exit trigger for one position, waits a frame so the new state starts,
		/// then waits until layer 0's normalizedTime reaches 1.
		/// </summary>
		private IEnumerator<AdventureSystem> StartCharaIO (int index,bool isIn){
			int type = isIn ? 0 : 1;
			_animators[index].SetTrigger(CHARA_IO_TBL[type,index]);
			yield return null;
			while ( _animators [index].GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
				yield return null;
			} 
		}
		private IEnumerator<AdventureSystem> StartCutIO(string direction,bool isIn){
			int directionIndex = 0;
			// "l", "r" and "u" pick columns 1-3; anything else, including null, uses column 0.
			switch (direction) {
			case "l":
				directionIndex = 1;
				break;
			case "r":
				directionIndex = 2;
				break;
			case "u":
				directionIndex = 3;
				break;
			}

			int type = isIn ? 0 : 1;
			_cutAnimator.SetTrigger(CUT_IO_TBL[type,directionIndex]);
			yield return null;
			while ( _cutAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
				yield return null;
			} 
		}
		private IEnumerator<AdventureSystem> CharaFadeIO(int index,bool isIn){
			int type = isIn ? 0 : 1;
			_animators[index].SetTrigger(FADE_IO_TBL[type]);
			yield return null;
			while ( _animators [index].GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
				yield return null;
			} 
		}

		private IEnumerator<AdventureSystem> SetCommonTexture(string assetName, string imageName, UI.Image image){
			// The path is a format string taking the image name, so the chapter path can hold {0}.
			assetName = string.Format (assetName,imageName);

			// A bundle already cached by the scene is read synchronously; otherwise it is loaded
			// asynchronously, registered with AddBundle for later steps, and the texture is then
			// loaded from it.
			if (_adventure.GetBundle(assetName) != null) {
				AssetBundleAssetObject obj = _adventure.GetBundle(assetName).LoadAsset <Texture2D>(imageName);
				Texture2D tex = obj.Asset as Texture2D;
				// SetNativeSize resizes the image to the texture's pixel size.
				image.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);
				image.SetNativeSize ();
			}
			else {
				EnhancedEnumerator ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, assetName);
				while(ABcoroutine.MoveNext()) {
					yield return null;
				}
				AssetBundleHandleBase ab = ABcoroutine.Current as AssetBundleHandleBase;
				_adventure.AddBundle(assetName,ab);
				EnhancedEnumerator coroutine = ab.LoadAssetAsync<Texture2D>(imageName);
				while (coroutine.MoveNext()) {
					yield return null;
				}
				AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
				Texture2D tex = asset.Asset as Texture2D;

				image.sprite = Utility.CreateSpriteFromTex2D(tex);
				image.SetNativeSize ();
			}
		}

		/// <summary>
		/// Highlights the speaking position, logs the line, waits for effects to finish, then
		/// reveals the message one character per interval in real time.
		/// </summary>
		private IEnumerator<AdventureSystem> StartTextRunner(AdvSequence seq){		//使っている
			string[] TBL = new string[] {"l","c","r"};
			// Only the position named in Argument0 gets Color_ON; the other two get Color_OFF, and
			// an unmatched value dims all three.
			for( int i=0; i<3; ++i ) if( seq.Argument0 == TBL[i] ) FreeUtil.SetTrigger(_animators[i],"Color_ON",1);
			else FreeUtil.SetTrigger(_animators[i],"Color_OFF",1);
			// The id must exist in mAdvTxtDic; Dictionary throws KeyNotFoundException otherwise.
			AdvTxtData data = mAdvTxtDic[seq.Argument1];
			// Log entry is the name, a separator and a line break when a name exists, the text,
			// then a blank line, e.g. name "A" and text "B" give "A：\nB\n\n".
			string sentence = string.Format("{0}{1}{2}\n\n", data.name, string.IsNullOrEmpty(data.name) ? string.Empty : "：\n", data.text);
			LogData mLogData = new LogData();//text
			// Hidden until the reveal finishes or the next step starts, so the log never shows a
			// line still being typed.
			mLogData.bVisible = false;	//テキスト情報の表示未必を描くので。
			mLogData.mText = sentence;
			int logId = mLogList.Count ();
			mLogList.Add(mLogData);
			
			yield return null;
			
			//テキストをリセット
			_textName.text = data.name;
			_textMessage.text = string.Empty;
			// An empty Argument2 uses the default size; any other value must parse as an int.
			_textMessage.fontSize = (seq.Argument2 == string.Empty) ? _advCommonSetting.MESSAGE_SIZE : int.Parse (seq.Argument2);
			_nowTextMessage = data.text;

			if(string.IsNullOrEmpty(seq.Argument3)) _textMessage.color = new Color(1.0f,1.0f,1.0f);
			else{
				string[] astr = seq.Argument3.Split(',');
				// Each component is divided by 255, e.g. "255,128,0" becomes (1, 0.502, 0).
				_textMessage.color = new Color(float.Parse(astr[0])/255,float.Parse(astr[1])/255,float.Parse(astr[2])/255);
			}
			while ( _activeAnimatorCount != 0) {
				yield return null;
			}
			
			// For "Hello", progress goes 5 to 4 and shows "H", then "He", and so on until it
			// reaches 0 and shows all five characters.
			_textProgress = data.text.Length;
			while (_textProgress > 0) {
				// While paused nothing is revealed and the loop checks again next frame.
				if( Time.timeScale == 0 ) {
					yield return null; 
					continue;
				}

			if (_textMessage == null) {
				yield break;
			}
			--_textProgress;
			if (data.text.Length - _textProgress >= 0) {
				_textMessage.text = data.text.Substring (0, data.text.Length - _textProgress);
			}
				// Uses realtimeSinceStartup, so the reveal speed does not depend on timeScale; an
				// interval of 0 or less reveals the whole line in one frame.
				float endTime = Time.realtimeSinceStartup + _advCommonSetting.TEXT_RUN_INTERVAL;	//0.02f
				if( _autoToggle.isOn ) endTime = Time.realtimeSinceStartup + _advCommonSetting.TEXT_AUTO_RUN_INTERVAL;	//オートは短い
				while( endTime > Time.realtimeSinceStartup )
				{
					// A tap during the wait shows the full line, marks it in the log and ends the
					// coroutine, after which the serializer resets _textProgress to 0.
					if( _textProgress < 0 )
					{
						_textName.text = data.name;
						_textMessage.text = data.text;
						mLogList [logId].bVisible = true;
						_logText.text = getLogAll();
						yield break;
					}
					yield return null;
				}
			}
			
			// Normal completion leaves the same state as a tapped skip: full text shown and the
			// log entry visible.
			_textName.text = data.name;
			_textMessage.text = data.text;
			mLogList [logId].bVisible = true;
			_logText.text = getLogAll();
		}

		/// <summary>
		/// Joins log entries in order and stops at the first hidden one, so a line being revealed
		/// and anything after it are left out.
		/// </summary>
		private string getLogAll(){
			StringBuilder buffer = new StringBuilder ();
			buffer.Length = 0;
			foreach (LogData _logData in mLogList) {
				if( _logData.bVisible == false ){ break; }	//logIDが入っている画面表示が済んでいるものまでは必ずやっている
				buffer.Append (_logData.mText);
			}
		return buffer.ToString();
		}
		/// <summary>
		/// Starts white and opaque and reduces alpha by 1/30 per unpaused frame, e.g. 29/30 after
		/// the first frame and 0 after 30.
		/// </summary>
		private IEnumerator<AdventureSystem> Flash () {
			_activeAnimatorCount++;
			int count = FLASH_FRAME_COUNT;
			_flashImage.color = new Color(1, 1, 1, 1);
			while (count > 0){
				if ( Time.timeScale == 1f) {
					--count;
				}
				_flashImage.color = new Color(1,1,1, ( (float)count/(float)FLASH_FRAME_COUNT ) );
				yield return null;
			}
			_flashImage.color = new Color(1, 1, 1, 0);
			StartStep();
			_activeAnimatorCount--;
		}
		/// <summary>
		/// Runs 18 unpaused frames of vertical background offsets, e.g. count 17 reads index 8 (-1)
		/// and sets y to -2, and the last frame reads index 0 (-3) for y -6, before resetting to 0.
		/// </summary>
		private IEnumerator<AdventureSystem> Shake () {		//震
			_activeAnimatorCount++;
			int count = (SHAKE_POSITION_TBL.Length-1)*SHAKE_STEP_COUNT;
			RectTransform rt = _bgImage.GetComponent<RectTransform>();	//遅い...
			while (count > 0){
				if ( Time.timeScale == 1f) {
					--count;
				}
				rt.anchoredPosition = new Vector2(0,( SHAKE_POSITION_TBL[count/SHAKE_STEP_COUNT]*2 ));
				yield return null;
			}
			rt.anchoredPosition = new Vector2(0,0);
			StartStep();
			_activeAnimatorCount--;
		}
		/// <summary>
		/// Ramps the overlay from transparent to black over 30 unpaused frames, clears the text,
		/// waits one more frame, then continues.
		/// </summary>
		private IEnumerator<AdventureSystem> WaitFadeBlack () {
			// The overlay takes pointer events while it fades; its handler ignores taps while
			// alpha is nonzero.
			_fadeImage.raycastTarget = true;	//効果音とかの操作を多分遮断することに
			_activeAnimatorCount++;
			int count = 0;
			_fadeImage.enabled = true;
			_fadeImage.color = new Color(0, 0, 0, 0);
			while (count < FADE_FRAME_COUNT){
				if ( Time.timeScale == 1f) {
					++count;
				}
				_fadeImage.color = new Color(0, 0, 0, (float)count / (float)FADE_FRAME_COUNT);
				yield return null;
			}
			_fadeImage.color = new Color(0, 0, 0, 1);
			_textName.text = string.Empty;
			_textMessage.text = string.Empty;
			yield return null;
			StartStep();
			_activeAnimatorCount--;
			// The overlay keeps taking raycasts while black; WaitFadeNormal turns this off at the
			// end of its fade.
			_fadeImage.raycastTarget = true;	//効果音とかの操作を多分遮断することに
		}
		/// <summary>
		/// Ramps the overlay from black back to transparent over 30 unpaused frames, then continues
		/// the script.
		/// </summary>
		private IEnumerator<AdventureSystem> WaitFadeNormal () {
			_fadeImage.raycastTarget = true;	//効果音とかの操作を多分遮断することに
			_activeAnimatorCount++;
			int count = FADE_FRAME_COUNT;
			_fadeImage.enabled = true;
			_fadeImage.color = new Color(0, 0, 0, 1);
			while (count > 0) {
				if ( Time.timeScale == 1f) {
					--count;
				}
				_fadeImage.color = new Color(0, 0, 0, (float)count / (float)FADE_FRAME_COUNT);
				yield return null;
			}
			StartStep();
			_activeAnimatorCount--;

			// Only after the overlay is fully clear does it stop taking raycasts.
			_fadeImage.raycastTarget = false;
		}
		/// <summary>
		/// Counts only frames where timeScale is 1, so time spent paused is not counted; a count of
		/// 0 or less continues on the first step.
		/// </summary>
		private IEnumerator<AdventureSystem> FrameWait (int frameNumber) {
			_activeAnimatorCount++;
			int count = 0;
			while (count < frameNumber) {
				if ( Time.timeScale == 1f) {
					++count;
				}
				yield return null;
			}
			StartStep();
			_activeAnimatorCount--;
		}

		/// <summary>
		/// Holds the finished line for base time plus a per-character time, e.g. a base of 1 s,
		/// 0.05 s per character and 20 characters give 2 s.
		/// </summary>
		private IEnumerator<AdventureSystem> WaitAutoRestart () {
			_activeAnimatorCount++;
			float endTime = Time.realtimeSinceStartup + _advCommonSetting.TEXT_AUTO_PAGE_BASE + ( _textMessage.text.Length * _advCommonSetting.TEXT_AUTO_PAGE_INTERVAL );
			// Continues early if auto mode is turned off, but never while paused.
			while ( (endTime > Time.realtimeSinceStartup
			        &&(_autoToggle.isOn == true)
			)
			       ||( Time.timeScale == 0)
			     ) {
				yield return null;
			}
			StartStep();
			_activeAnimatorCount--;
		}
		/// <summary>
		/// Scales BGM volume linearly from its current value to zero over 61 frames (i from 60 down
		/// to 0), ignoring timeScale.
		/// </summary>
		private IEnumerator<AdventureSystem> StopBGM () {
			_activeAnimatorCount++;
			float temp = SingletonGO<AppSoundManager>.Instance.GetVolumeBGM ();
			int i = BGM_FADE_FRAME_COUNT;
			while (i >= 0) {
				SingletonGO<AppSoundManager>.Instance.SetVolumeBGM (temp * ((float)i / (float)BGM_FADE_FRAME_COUNT));
				yield return null;
				--i;
			}
			SingletonGO<AppSoundManager>.Instance.StopBGM ();
			// The saved volume is restored after stopping, so later BGM plays at the earlier
			// level.
			SingletonGO<AppSoundManager>.Instance.SetVolumeBGM (temp);
			StartStep();
			_activeAnimatorCount--;
		}

		#region flow
		/// <summary>
		/// Does nothing while a fade runs; otherwise it empties the play list so any later
		/// StartStep ends again, stops both coroutines, fades to black, then loads the next scene
		/// and sets time back to 1.
		/// </summary>
		private void EndAdventure()
		{
			if( LocalSystem<FadeCtrl>.Instance.isFade() ) return;
			_advSetting.mAdvSeqPlayList.Clear();
			if(_textCo != null) _textCo.End();
			if(mAdvProc != null) mAdvProc.End();

			SingletonGO<CoroutineManager>.Instance.StartCO("FadeBlack",LocalSystem<FadeCtrl>.Instance.FadeToBlack(true) ,
				(obj)=>{
					if( _adventure != null ) _adventure.MoveNextScene();
					Time.timeScale = 1f;
					return null;
				}
			);
		}
		#endregion
	}
}
