/*
 * Runs the title screen as a small state machine. On the first start in a process it loads and
 * shows a caution popup and then the title prefab; on later starts it loads only the title.
 * UpdateScene moves mStep from Caution through Wait to Title, where the hidden title object is
 * shown, its buttons are wired and the title music starts. The Start button runs exitTransition, a
 * coroutine that opens the policy, push-notification, login, name-entry and game-init sub-scenes
 * in turn, each waiting on a flag that EndSubSceneNotify sets. The title CanvasGroup is made
 * non-interactable while a flow runs and is re-enabled when the flow aborts or a dialog is
 * dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using System.Collections;

namespace App.Scene
{
[SLua.DoNotToLua]
public class Title : Zenlavan.SceneBase
{
	/// <summary>
	/// Registers the back-button handler, starts loading prefabs and requests the advertising ID.
	/// The screen itself is shown later by UpdateScene, once the loads have finished.
	/// </summary>
	protected override void StartScene()
	{
		Zenlavan.UIManager uiMng = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true);
    uiMng.SetDefaultCancelDelegate(onBackButton);
    Zenlavan.LocalizedTextMapper locMap = Zenlavan.Singleton<LocalizeManager>.GetInstance(true).TextMapper;

    // IsReboot is static, so it survives scene changes. Only the first StartScene in the process
    // shows the caution popup; every later one goes straight to the title.
    if (!IsReboot)
		{
      IsReboot = true;
			// The serializer runs the two loads one after the other. The caution popup is
			// therefore set up, and mStep becomes Caution, before the title prefab finishes;
			// Step.Title then waits on IsloadEnd.
			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer().Add(
			  Zenlavan.ResourceLoader.LoadPrefab(UI_SETTING_BUNDLE_NAME, UI_CAUTION_PREFAB_NAME, uiMng.GetRootContent("UIRootMain").parent, true), (arg) =>
				{
					mCautionObj = arg as GameObject;
          mCautionAnim = mCautionObj.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();

	        CautionTouch = mCautionObj.transform.FindChild("UI_Layout_Window/Raycast_Target").GetComponent<Button>();
          uiMng.SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, CautionTouch.gameObject, OnCautionTouch, null, null);
          // The tap target stays disabled until UpdateScene has counted mCautionTime down, so the
          // popup can't be dismissed in its first second.
          CautionTouch.interactable = false;

          //テキスト設定
          Text l_CautionTittle1 = mCautionObj.transform.FindChild("UI_Layout_Window/Content/Point/Caution1/Text_Title").GetComponent<Text>();
          l_CautionTittle1.text = locMap.GetText("3.Caution_Title1");
          Text l_CautionMessage1 = mCautionObj.transform.FindChild("UI_Layout_Window/Content/Point/Caution1/Text").GetComponent<Text>();
          l_CautionMessage1.text = locMap.GetText("3.Caution_Message1");
          Text l_CautionTittle2 = mCautionObj.transform.FindChild("UI_Layout_Window/Content/Point/Caution2/Text_Title").GetComponent<Text>();
          l_CautionTittle2.text = locMap.GetText("3.Caution_Title2");
          Text l_CautionMessage2 = mCautionObj.transform.FindChild("UI_Layout_Window/Content/Point/Caution2/Text").GetComponent<Text>();
          l_CautionMessage2.text = locMap.GetText("3.Caution_Message2");

          mCautionAnim.SetTrigger("Open");
          // mTimer gates the tap (1 second) and mTimer2 is the auto-close limit (7 seconds);
          // UpdateScene counts both down.
          mTimer = mCautionTime;
          mTimer2 = mCautionTime2;
					mStep = Step.Caution;
					return null;
				}).Add(
			  Zenlavan.ResourceLoader.LoadPrefab(UI_TITLE_BUNDLE_NAME, UI_TITLE_PREFAB_NAME, uiMng.GetRootContent("UIRootMain").parent, true), (arg) =>
				{
					mTitleObj = (arg as GameObject);
					// Kept inactive until UpdateScene reaches Step.Title, so it doesn't appear
					// under the caution popup.
					mTitleObj.SetActive(false);
          IsloadEnd = true;

					return null;
				}), "TitleLoad", null);
    }
    else
		{
			// Without a caution popup, mStep is set to Title only in the load callback, so
			// UpdateScene idles in Step.Start until the prefab exists.
			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer().Add(
			  Zenlavan.ResourceLoader.LoadPrefab(UI_TITLE_BUNDLE_NAME, UI_TITLE_PREFAB_NAME, uiMng.GetRootContent("UIRootMain").parent, true), (arg) =>
			  {
          mStep = Step.Title;
					mTitleObj = (arg as GameObject);
					mTitleObj.SetActive(false);
          IsloadEnd = true;

          return null;
				}), "TitleLoad", null);
		}

    // The callback may arrive at any time. A null or empty ID is stored as "0", which matches the
    // field's initial value.
    com.adjust.sdk.Adjust.getGoogleAdId((string googleAdId) => {
       AdvertisementID = googleAdId;
       if(string.IsNullOrEmpty(AdvertisementID)) AdvertisementID = "0";
    });
  }

  /// <summary>
  /// Only the title object is destroyed here; the caution object is destroyed by UpdateScene when
  /// the Wait step ends.
  /// </summary>
  protected override void DestroyScene()
	{
		base.DestroyScene();

		if (mTitleObj != null)
		{
			GameObject.Destroy(mTitleObj);
			mTitleObj = null;
		}

  }

  /// <summary>
  /// Tap handler for the caution popup. It acts only during Step.Caution and only once mTimer has
  /// reached zero. It then closes the popup with the same steps as the 7-second timeout, moving to
  /// Wait for mWaitTime (0.5 s).
  /// </summary>
  private object OnCautionTouch(GameObject target, object[] cbParams)
  {
    if (mStep == Step.Caution)
    {
      if (mTimer <= 0.0f)
      {
				mStep = Step.Wait;
        mCautionAnim.SetTrigger("Close");
        mTimer = mWaitTime;
      }
    }

    return null;
  }

  /// <summary>
  /// Back-button handler. It offers a quit confirmation only when this scene is current and the
  /// title screen is fully up (Step.End); in any other state the press is ignored. Yes quits the
  /// application, No just plays the OK sound.
  /// </summary>
  private object onBackButton(GameObject target, object[] cbParams)
  {
    LocalizedTextMapper locMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
    if ((Singleton<SceneManager>.Instance.CurrentScene == this) &&
        (mStep == Step.End)) {
      SingletonGO<CommonWindow>.Instance.SetUp(locMap.GetText("3.Title_Back_Title"),
                                               locMap.GetText("3.Title_Back_Message"),
                                               locMap.GetText("3.Title_Back_No"),
                                               locMap.GetText("3.Title_Back_Yes"),
                                               () => { SoundPlayer.OK(); },
                                               () => { Application.Quit(); SoundPlayer.OK(); },
                                               true, false, true, true, 0);
    }

    return null;
  }

  #region SceneStateMachine
  /// <summary>
  /// Per-frame state machine. Example on a first start: after 1 s of Caution the tap becomes
  /// enabled. A tap at 3 s, or the timeout at 7 s, triggers Close and Wait. 0.5 s later the popup
  /// is destroyed, and Title shows the title once its prefab has loaded.
  /// </summary>
  protected override void UpdateScene()
  {
    switch (mStep)
    {
			case Step.Start:
        break;
      case Step.Caution:
        mTimer -= Time.deltaTime;
        mTimer2 -= Time.deltaTime;
        // Timeout path. When mTimer2 expires, mStep changes to Wait and mTimer is reset to
        // mWaitTime, so the check below doesn't fire on this frame.
        if (mTimer2 <= 0.0f)
        {
          mTimer2 = 0.0f;
          mStep = Step.Wait;
          mCautionAnim.SetTrigger("Close");
          mTimer = mWaitTime;
        }

        if (mTimer <= 0.0f)
        {
          // Clamped to zero so the tap handler's <= 0 check stays true on later frames.
          mTimer = 0.0f;
          CautionTouch.interactable = true;
        }
				break;
      case Step.Wait:
				mTimer -= Time.deltaTime;
				if (mTimer <= 0.0f)
				{
					mStep = Step.Title;

          // Destroyed only after the Close animation has had mWaitTime to play.
          GameObject.Destroy(mCautionObj);
          mCautionObj = null;
        }
				
        break;
      case Step.Title:
        // On a first start the title load runs after the caution load and may still be pending
        // here; the state simply retries each frame.
        if (!IsloadEnd) break;

        UIManager uiManager = SingletonGO<Zenlavan.UIManager>.GetInstance(true);
        mTitleObj.SetActive(true);
        initTitleUI(uiManager, mTitleObj);
        // Set again after initTitleUI, as in EndSubSceneNotify, so the back button keeps pointing
        // at this scene's handler.
        uiManager.SetDefaultCancelDelegate(onBackButton);

        // The returned handle is kept so exitTransition can stop the music before leaving the
        // scene.
        mBGMCtrl = SingletonGO<AppSoundManager>.GetInstance(true).PlayBGM("BGM_TITLE_00");

				mStep = Step.End;
        break;
			case Step.End:
			break;
    }
  }

  /// <summary>
  /// Called when a sub-scene ends. Each branch sets the completion flag that the matching call*
  /// coroutine polls, and Login and AgreePolicy also store their string result. The cancel delegate
  /// is reinstated first because the sub-scene may have taken it over.
  /// </summary>
  protected override void EndSubSceneNotify(Zenlavan.SceneBase endScene, Zenlavan.SceneBase.EndStatus endStatus, object resultParam)
  {
    Zenlavan.UIManager uiMng = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true);
    uiMng.SetDefaultCancelDelegate(onBackButton);

    if (endScene is Login) {
      this.isLoginCompleted = true;
      this.loginResult      = resultParam as string;
    } else if (endScene is AgreePolicy) {
      this.isAgreeCompleted = true;
      this.agreeResult      = resultParam as string;
    } else if (endScene is CheckPushNotification) {
      this.isPushNotification = true;
    } else if (endScene is EnterName) {
      this.isNameCompleted = true;
    } else if (endScene is InitGame) {
      this.isInitGameCompleted = true;
    } else if (endScene is Takeover) {
      // Takeover may have changed the saved user ID, so the label is refreshed. The Takeover
      // button disabled the UI, so it is re-enabled here.
      if (! string.IsNullOrEmpty(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserID) && null != this.UserIDText) {
        this.UserIDText.text = string.Format("ID: {0}", SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserID);
      }
      setTitleUIEnabled(true);
    }
  }
  #endregion

  #region タイトルUI

  /// <summary>
  /// Wraps the title prefab in a UIPartsRoot, wires its four named buttons and fills the ID and
  /// version labels. It also makes sure a CanvasGroup exists for setTitleUIEnabled.
  /// </summary>
  private void initTitleUI(Zenlavan.UIManager uiMng, GameObject titleRoot)
  {
    if (null == titleRoot)
      return;

    titleUI = uiMng.AddObject<Zenlavan.UIPartsRoot>(UI_TITLE_PREFAB_NAME, titleRoot);
    titleUI.CollectChildComponent<Button>(true);

    // Start gets an empty text ID, so its label is left as the prefab has it.
    setupTitleButton("Start", ButtonKind.Start, string.Empty);
    setupTitleButton("ClearCache", ButtonKind.ClearCache, "3.Title_Btn_ClearCache");
    setupTitleButton("Takeover", ButtonKind.Takeover, "3.Title_Btn_Takeover");
    setupTitleButton("Inquiry", ButtonKind.ContactUs, "3.Title_Btn_ContactUs");

    UserIDText = titleRoot.transform.FindChild("UI_Layout_title/UserID/Text_UserID").GetComponent<Text>();
    UserIDText.text = string.Empty;
    // The ID label stays empty until a user ID has been saved; exitTransition and the Takeover
    // sub-scene fill it in later.
    if (! string.IsNullOrEmpty(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserID)) {
      UserIDText.text = string.Format("ID: {0}", SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserID);
    }

    UserVerText = titleRoot.transform.FindChild("UI_Layout_title/Version/Text_Version").GetComponent<Text>();
    if (null != UserVerText) {
      UserVerText.text = "Version " + Application.version;
    }

    canvasGroup = titleRoot.GetComponent<CanvasGroup>();
    if (null == canvasGroup) {
      canvasGroup = titleRoot.AddComponent<CanvasGroup>();
    }
  }

  /// <summary>
  /// Looks the button up by name and registers onButtonHandler with the ButtonKind as its only
  /// callback parameter. It then localizes the label, preferring a child named Text and falling
  /// back to any Text below the button. A missing button only logs a warning.
  /// </summary>
  private void setupTitleButton(string buttonName, ButtonKind kind, string textId)
  {
    Button button = titleUI.GetChildComponent<Button>(buttonName);
    if (null == button)
    {
      Zenlavan.DebugLog.PrintWarningZenlavan("Button `{0}` is not found", new object[] { buttonName });
      return;
    }

    Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, button.gameObject, onButtonHandler, null, new object[] { kind });

    Transform textTrans = button.transform.Find("Text");
    Text buttonText = (null != textTrans) ? textTrans.GetComponent<Text>() : null;
    if (buttonText == null) {
      buttonText = button.transform.GetComponentInChildren<Text>();
    }

    if (null != buttonText && ! string.IsNullOrEmpty(textId)) {
      buttonText.text = Singleton<LocalizeManager>.GetInstance(true).TextMapper.GetText(textId);
    }
  }

  #endregion

  #region 経路

  /// <summary>
  /// Full start-up flow that leaves the title for TNextScene. Each sub-step is run by pumping its
  /// enumerator with MoveNext and yielding null, so this coroutine advances one step per frame. The
  /// policy and push steps are skipped once their saved flags are set. A refused policy or a failed
  /// login re-enables the title UI and ends without leaving the scene.
  /// </summary>
  System.Collections.IEnumerator exitTransition<TNextScene>() where TNextScene : Zenlavan.SceneBase
  {
    Zenlavan.UIManager uiMng = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true);

    Zenlavan.WebAPI.AccountData ad = Zenlavan.WebAPI.APIEnvironment.AccountData;

    if (! Zenlavan.SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().mIsAgreePolicy)
    {
      UnityEngine.SceneManagement.Scene ascene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

      EnhancedEnumerator acoroutine = callAgreePolicy().AsEnhanced();
      while (acoroutine.MoveNext())yield return null;

      if(AgreePolicy.RESULT_SUCCESS != agreeResult){
        // 戻れる場合は、ここで戻る処理を走らせる
        // 今は戻れないので、タイトルを表示する
        setTitleUIEnabled(true);
        yield return new Zenlavan.EndEnumerator(null);
        yield break;
      }

      //公式プライバシーポリシーの同意が完了した
      GameUserDataSave wsave = Zenlavan.SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().Clone() as GameUserDataSave;
      // The saved data is cloned, and the clone is passed to Save instead of editing the object
      // that GetData returned.
      wsave.mIsAgreePolicy    = true;
      acoroutine = Zenlavan.SingletonGO<SaveDataManager>.Instance.Save<GameUserDataSave>(wsave);
      while (acoroutine.MoveNext())yield return null;
    }

    // 端末設定通知許可
    if (! Zenlavan.SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().mIsPush)
    {
      EnhancedEnumerator pcoroutine = callPushNotification().AsEnhanced();
      while (pcoroutine.MoveNext())yield return null;

      // 端末設定通知許可が完了した
      GameUserDataSave wsave = Zenlavan.SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().Clone() as GameUserDataSave;
      // The push flag is saved whatever the sub-scene's outcome, so the prompt is shown only once.
      wsave.mIsPush = true;
      EnhancedEnumerator pcoroutine2 = Zenlavan.SingletonGO<SaveDataManager>.Instance.Save<GameUserDataSave>(wsave);
      while (pcoroutine2.MoveNext ()) {
        yield return null;
      }
    }

    UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    EnhancedEnumerator coroutine = this.callLogin().AsEnhanced();
    while (coroutine.MoveNext())yield return null;
    // callLogin ends with an EndEnumerator carrying a bool, which is read here from Current. A
    // null or false result counts as failure.
    System.Nullable<bool> isCreateAccount = coroutine.Current as System.Nullable<bool>;

    if (! (isCreateAccount ?? false))
    {
      // 戻れる場合は、ここで戻る処理を走らせる
      // 今は戻れないので、タイトルを表示する
      setTitleUIEnabled(true);
      yield return new Zenlavan.EndEnumerator(null);
      yield break;
    }

    LocalSystem<NowLoading>.Instance.StartLoading_S();

    // ユーザ情報取得
    SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
    EnhancedEnumerator emu = SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u).GetEnumerator();
    while (emu.MoveNext())yield return null;

    // An empty nickname sends the player through name entry and then game initialization. The
    // loading indicator is hidden while the name sub-scene is open.
    if( string.IsNullOrEmpty(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nickname) )
    {
      LocalSystem<NowLoading>.Instance.EndLoading_S();

      coroutine = this.callEnterName().AsEnhanced();
      while (coroutine.MoveNext())yield return null;

      LocalSystem<NowLoading>.Instance.StartLoading_S();

      //ゲーム初期化
      coroutine = this.callInitGame().AsEnhanced();
      while (coroutine.MoveNext())yield return null;
    }
    // お客様情報の引き継ぎIDが空の場合はサーバから最新のplayerデータ取得をして引き継ぎID最新化
    if( string.IsNullOrEmpty( SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserID ) ) {
      // player情報を最新化
      LocalSystem<NowLoading>.Instance.StartLoading_S();
      // Player data is fetched again only if the nickname is still empty; otherwise the data
      // loaded above is reused to read viewUserUid.
      if ( string.IsNullOrEmpty( SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nickname ) ) {
        // ユーザ情報取得
        SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
        emu = SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u).GetEnumerator();
        while (emu.MoveNext()) {
          yield return null;
        }
      }
      // 引き継ぎIDでグローバルにある引き継ぎIDを更新する
      GameUserDataSave save = Zenlavan.SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().Clone() as GameUserDataSave;
      save.gameUserID = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.viewUserUid;

      m_SaveProc  = Zenlavan.SingletonGO<SaveDataManager>.Instance.Save<GameUserDataSave>(save);
      while (m_SaveProc.MoveNext ()) {
        yield return null;
      }
    }
    LocalSystem<NowLoading>.Instance.EndLoading_S();
    // mBGMCtrl was set when the title was shown, and this flow starts from a title button, so the
    // title music is stopped before leaving.
    mBGMCtrl.Stop();

    uiMng.DestroyObject(UI_TITLE_PREFAB_NAME);

    Zenlavan.SingletonGO<TutorialManager>.Instance.Init();

    SmartBeat.SmartBeat.setUserId( Zenlavan.WebAPI.APIEnvironment.AccountData.gameuser_id );

	  // Exit performs the scene change; the trailing EndEnumerator marks the end of the coroutine
	  // with no result.
	  Exit( new EntrySceneController<TNextScene>() );
    yield return new Zenlavan.EndEnumerator(null);
  }

	/// <summary>
	/// Each call* coroutine clears its flag, opens the sub-scene and waits frame by frame until
	/// EndSubSceneNotify sets the flag again.
	/// </summary>
	System.Collections.IEnumerator callAgreePolicy()
	{
    this.isAgreeCompleted = false;

    this.EntrySubScene<App.Scene.AgreePolicy>();
    while (! this.isAgreeCompleted) { yield return null; }
  }

	System.Collections.IEnumerator callEnterName()
	{
    this.isNameCompleted = false;

    this.EntrySubScene<App.Scene.EnterName>();
    while (! this.isNameCompleted) { yield return null; }
  }

	System.Collections.IEnumerator callPushNotification()
	{
    this.isPushNotification = false;

    this.EntrySubScene<App.Scene.CheckPushNotification>();
    while (! this.isPushNotification) { yield return null; }
  }

  System.Collections.IEnumerator callInitGame()
	{
    this.isInitGameCompleted = false;

    this.EntrySubScene<App.Scene.InitGame>();
    while (! this.isInitGameCompleted) { yield return null; }
  }

  /// <summary>
  /// Unlike the others, it ends by yielding whether loginResult matched Login.RESULT_SUCCESS.
  /// </summary>
  System.Collections.IEnumerator callLogin()
	{
    this.isLoginCompleted = false;

    this.EntrySubScene<App.Scene.Login>();
    while (! this.isLoginCompleted) { yield return null; }

    yield return new Zenlavan.EndEnumerator(App.Scene.Login.RESULT_SUCCESS == loginResult);
  }

  /// <summary>
  /// Toggles interaction for the whole title canvas. Buttons disable it before starting a flow, so
  /// repeated taps can't start that flow twice. Does nothing before initTitleUI has created the
  /// group.
  /// </summary>
  private void setTitleUIEnabled(bool isenabled)
  {
    if (null != this.canvasGroup){
      this.canvasGroup.interactable = isenabled;
    }
  }

  // -------- クリック --------
	private object onButtonHandler(GameObject target, object[] cbParams)
	{
    // Ignores calls that lack the kind parameter setupTitleButton attaches.
    if (null == cbParams || 1 > cbParams.Length)
			return null;

		// The boxed ButtonKind is unboxed as its underlying int and cast back.
		ButtonKind buttonKind = (ButtonKind)((int)cbParams[0]);
		
    switch (buttonKind)
    {
			case ButtonKind.Start:
				SoundPlayer.OK();
        setTitleUIEnabled(false);
        // Runs as a coroutine named Transition. The UI stays disabled until the flow aborts or the
        // scene exits.
        exitTransition<App.Scene.Download>().AsEnhanced().AsStart("Transition");
				break;

      case ButtonKind.ClearCache:
        SoundPlayer.OK();
        setTitleUIEnabled(false);
        
        LocalizedTextMapper locMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;

        // No plays the cancel sound and re-enables the UI. Yes clears the temporary and library
        // cache folders, then re-enables the UI.
        SingletonGO<CommonWindow>.Instance.SetUp(locMap.GetText("3.Title_ClearCache_Title"),
                                                 locMap.GetText("3.Title_ClearCache_Main"),
                                                 locMap.GetText("3.Title_ClearCache_NO"),
                                                 locMap.GetText("3.Title_ClearCache_YES"),
                                                 () => { SoundPlayer.CANCEL(); setTitleUIEnabled(true); },
                                                 () => { SoundPlayer.OK();
                                                           FileManager.CleanupCaches(FileManager.DataPath.Tmp, true);
                                                           FileManager.CleanupCaches(FileManager.DataPath.LibraryCaches, true);

                                                           setTitleUIEnabled(true); },
                                                 true, false, true, true, 0);
        break;

      case ButtonKind.Takeover:
        SoundPlayer.OK();

        setTitleUIEnabled(false);
        // The UI is re-enabled in EndSubSceneNotify when Takeover ends.
        this.EntrySubScene<App.Scene.Takeover>();
				break;

      case ButtonKind.ContactUs:
        Application.OpenURL("http://support.example/contact/faq_list/1835");
        break;

      case ButtonKind.Download:

        setTitleUIEnabled(false);
        exitTransition<App.Scene.Download>().AsEnhanced().AsStart("Transition");

        break;
		}

		return null;
	}
	#endregion
	#region メンバー変数

	private UnityEngine.UI.Text UserIDText;
  private UnityEngine.UI.Text UserVerText;
  private UnityEngine.UI.Button CautionTouch;

  /// <summary>
  /// Seconds before the caution popup accepts a tap.
  /// </summary>
  private const float mCautionTime = 1.0f;
  /// <summary>
  /// Seconds after which the caution popup closes on its own.
  /// </summary>
  private const float mCautionTime2 = 7.0f;

  private static readonly string UI_TITLE_BUNDLE_NAME = "UI/Title";
  private static readonly string UI_TITLE_PREFAB_NAME = "UI_Canvas_Title";
  private static readonly string UI_SETTING_BUNDLE_NAME = "UI/Setting";
  private static readonly string UI_CAUTION_PREFAB_NAME = "UI_Canvas_Caution_PopUP";

  /// <summary>
  /// Static so it outlasts this scene instance; set on the first StartScene.
  /// </summary>
  public static bool IsReboot = false;
	private Step mStep = Step.Start;
	private Animator mCautionAnim;
	private GameObject mCautionObj;
	private GameObject mTitleObj;
  /// <summary>
  /// Set by the title-prefab load callback; Step.Title waits for it.
  /// </summary>
  private bool IsloadEnd = false;
	/// <summary>
	/// Seconds allowed for the caution Close animation before the popup is destroyed.
	/// </summary>
	private float mWaitTime = 0.5f;
  private float mTimer = 0.0f;
  private float mTimer2 = 0.0f;

  private Zenlavan.UIPartsRoot titleUI;
  private CanvasGroup canvasGroup;

  /// <summary>
  /// Completion flags set by EndSubSceneNotify and polled by the call* coroutines.
  /// </summary>
  private bool isLoginCompleted;
  private bool isAgreeCompleted;
  private bool isNameCompleted;
  private bool isInitGameCompleted;
  private bool isPushNotification;
  /// <summary>
  /// Raw sub-scene results, compared against the RESULT_SUCCESS constants.
  /// </summary>
  private string loginResult;
  private string agreeResult;

  private SoundPlayBack mBGMCtrl;
  private Zenlavan.EnhancedEnumerator m_SaveProc;

  /// <summary>
  /// Filled asynchronously by the ID callback in StartScene; holds "0" when the ID received is null
  /// or empty.
  /// </summary>
  public static string AdvertisementID = "0";

  #endregion

  private enum ButtonKind : int
  {
    Start = 0,
    ClearCache = 1,
    Takeover = 2,
    ContactUs = 3,
    Download = 4,
  }

  /// <summary>
  /// Order of the title state machine in UpdateScene; starts after the first one go from Start
  /// straight to Title, skipping Caution and Wait.
  /// </summary>
  private enum Step : int
  {
    Start = 0,
    Caution = 1,
    Wait = 2,
    Title = 3,
    End = 4,
  }
}
}
