/*
 * Shows the account takeover passcode window over the home screen. Start shows a loading screen,
 * hides the home footer and begins LoadUI, which loads the InheritanceSave data and the popup and
 * menu prefabs and wires the OK and Cancel buttons. Once loading completes, parallelCallback opens
 * the window straight away when a saved passcode exists, or first asks API_StartTakeover for a new
 * one. OK submits a newly typed, confirmed passcode through the same API; otherwise a message
 * popup is shown. Closing saves m_InheritanceSave, waits until the animator reaches its Hide
 * state, then restores the home footer and exits. cbStartTakeoverEnd carries the step that runs
 * after an API reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine.UI;
using SLua;
using AppDbg;
using Debug = AppDbg.Debug;

namespace App.Scene
{
  // Inheritance
  [DoNotToLua]
  public class Inheritance : SceneBase
  {
    private Home m_HomeScene;
    private RectTransform m_ContentRoot;
    
    private GameObject m_MenuSetTopGameObject;
    private Animator m_MenuSetTopAnimator;
    private GameObject m_MenuSetButtonObject;
    
    private Transform m_SystemSettingTrn;

    private Text m_TextMyIDNum;
    private InputField m_InputPass;
    private InputField m_ReInputPass;
    
    private Button m_OkButton;
    private Text m_OkButtonText;
    
    private Button m_CancelButton;
    private Text m_CancelButtonText;
    
    private GameObject  m_InheritancePopGo;
    private Animator    m_InheritancePopAnimator;
    private Text        m_InheritancePopText;
    
    
    /// <summary>
    /// The passcode shown when the window opened; OK compares the typed value against it, so
    /// submitting the unchanged code takes the message path instead of calling the API.
    /// </summary>
    private string _passInheritance = string.Empty;

    
    
    App.UserData.GetUserData _userData;
    /// <summary>
    /// Holds the result of Clone on the loaded save data; it is written back by Save on close and
    /// after each successful API reply.
    /// </summary>
    InheritanceSave     m_InheritanceSave;

    // ==================================================
    // method
    // ==================================================
    // シーンを開始
    protected override void StartScene()
    {
      Debug.Log("Inheritance");
      LocalSystem<NowLoading>.Instance.StartLoading_S();
      // ホーム画面のインスタンス取得.
      m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
      if(m_HomeScene){
        m_HomeScene.OutFooterMenu();
      }
      
      // コンテントルートの取得.
      m_ContentRoot = (Zenlavan.SingletonGO<UIManager>.GetInstance(true).GetRootContent()) as RectTransform;

      // 読込.
      CoroutineManager.BeginSerializer()
        .Add(() => {
          LoadUI();
          return null;
        })
        .AsStart();
    }
    
    /// <summary>
    /// Searches every descendant, inactive ones included, and returns the first Transform with that
    /// exact name, or null when none matches.
    /// </summary>
    protected Transform findTransform(GameObject gobj, string name)
    {
        Transform[] trans = gobj.GetComponentsInChildren<Transform>(true);
        return Array.Find(trans, obj => obj.name == name);
    }
    
    // シーンを読み込み.
    private void LoadUI()
    {
      var uiManager = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true);

      CoroutineManager.BeginParallelizer(
        parallelCallback
        , true)
        .Add(
          CoroutineManager.BeginSerializer().Add(()=>{return null;})
        )
        .Add(
          CoroutineManager.BeginSerializer()
            .Add(
              CoroutineManager.Coroutine(
                () => {
                  // The save data must finish loading here, because the next step reads it through
                  // GetData.
                  return SingletonGO<SaveDataManager>.Instance.Load<InheritanceSave>();
                }
                ,null
              ),
              (obj) => {
                _userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
                m_InheritanceSave = SingletonGO<SaveDataManager>.Instance.GetData<InheritanceSave>().Clone() as InheritanceSave;

                return null;
              }
            )
            .Add(
              ResourceLoader.LoadPrefab("UI/Menu/Common.assetbundle", "UI_Canvas_Window_PopUP_Child", m_ContentRoot.transform.parent, true),
              (obj) => {
                  m_InheritancePopGo = obj as GameObject;
                  if (null == m_InheritancePopGo)
                  {
                      return new CoroutineManager.Break();
                  }
                  
                  m_InheritancePopAnimator = m_InheritancePopGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
                  
                  return null;
                  
              }
            )
            .Add(
              ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", "UI_Canvas_Menu_Inheritance", m_ContentRoot.transform.parent, true),
              (obj) => {
                m_MenuSetTopGameObject = obj as GameObject;
                if (m_MenuSetTopGameObject == null)
                {
                    return new CoroutineManager.Break();
                }
                  
                // アニメーターを取得.　
                m_MenuSetTopAnimator = setObject<Animator>(m_MenuSetTopGameObject.transform, "UI_Layout_Window");
                // The close button child is destroyed, so the window can only be closed through
                // Cancel, OK's popups or RequestCurrentDestroy.
                var trs = findTransform(m_MenuSetTopGameObject, "UI_Parts_Btn_Close_Child");
                if (trs != null)
                {
                    GameObject.Destroy(trs.gameObject);       
                }
                trs = findTransform(m_MenuSetTopAnimator.gameObject, "Text_MyID_Num");
                if (trs != null)
                {
                    m_TextMyIDNum = trs.gameObject.GetComponent<Text>();
                }
                // The field under ID/ID holds the passcode itself and the field under ID/Pass
                // holds its re-entry.
                trs = m_MenuSetTopAnimator.transform.FindChild("Content/Point/ID/ID/InputField");
                if (trs != null)
                {
                    m_InputPass = trs.gameObject.GetComponent<InputField>();
                }
                trs = m_MenuSetTopAnimator.transform.FindChild("Content/Point/ID/Pass/InputField");
                if (trs != null)
                {
                    m_ReInputPass = trs.gameObject.GetComponent<InputField>();
                }
                
                trs = findTransform(m_MenuSetTopAnimator.gameObject, "Btn_Two");
                if (trs != null)
                {
                    m_OkButton = setObject<Button>(trs, "UI_Parts_Btn_OK_Child");
                    if (m_OkButton != null)
                    {
                        // Both buttons are disabled before the request so repeated taps cannot
                        // start a second one; the popup callbacks turn them back on.
                        uiManager.SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, m_OkButton.gameObject, (target, param) =>
                        {
                          m_OkButton.interactable = false;
                          m_CancelButton.interactable = false;

                          SoundPlayer.OK();
                          SetInheritanceAndExit();
                          return null;
                        });
                        m_OkButtonText = m_OkButton.GetComponentInChildren<Text>();
                        m_OkButtonText.text = getText("Inheritance_OK");
                    }
                    
                    m_CancelButton = setObject<Button>(trs, "UI_Parts_Btn_NO_Child");
                    if (m_CancelButton != null)
                    {
                        uiManager.SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, m_CancelButton.gameObject, (target, param) =>
                        {
                          m_OkButton.interactable = false;
                          m_CancelButton.interactable = false;

                          SoundPlayer.CANCEL();
                          onBtnClose();

                          return null;
                        });
                        m_CancelButtonText = m_CancelButton.GetComponentInChildren<Text>();
                        m_CancelButtonText.text = getText("Inheritance_Cancel");
            
                    }
                
                }
                return null;
              }
            )
        )
        .AsStart("Option Load");
    }
    
    /// <summary>
    /// A null passcode is sent when nothing is saved, and OpenWindow is passed as the step to run
    /// after the reply.
    /// </summary>
    private object parallelCallback()
    {
      if( m_InheritanceSave != null && 
        !string.IsNullOrEmpty(m_InheritanceSave.inheritance_pass) )
      {
        OpenWindow();
      }else{
        // パスコードを毎回作り直すので再取得
        ReqStartTakeover(null, OpenWindow);
      }

      return null;
    }

    /// <summary>
    /// Fills the fields, enables the buttons and plays the open animation; the loading screen
    /// started in StartScene ends here.
    /// </summary>
    private void OpenWindow()
    {
      initSetting();
      // 決定ボタンイベント
      m_OkButton.interactable = true;
      m_CancelButton.interactable = true;
      
      if ( m_MenuSetTopAnimator != null )
      {
        m_MenuSetTopAnimator.SetTrigger("Btn_Two");
        m_MenuSetTopAnimator.SetTrigger("Open");
      }
      
      LocalSystem<NowLoading>.Instance.EndLoading_S();
    }
    
    // シーンを更新.
    protected override void UpdateScene()
    {
    }
    
    // シーンを破棄
    protected override void DestroyScene()
    {
      // Destroys the menu prefab instance and clears the reference so a second call does nothing.
      if( m_MenuSetTopGameObject != null )
      {
        GameObject.Destroy( m_MenuSetTopGameObject );
        m_MenuSetTopGameObject = null;
      }
    }
    
    // ==================================================
    // 
    // delegate
    // 
    // ==================================================
    // --------------------------------------------------
    // On Button
    // --------------------------------------------------
    public override bool RequestCurrentDestroy()
    {
        // Closing from outside takes the same path as Cancel, so the save data is still written
        // before exit.
        onBtnClose();
        return true;
    }
    
    /// <summary>
    /// The Close trigger is set first; the save runs while the animation plays, and the home screen
    /// is restored and the scene exits only after WaitClose sees the Hide state.
    /// </summary>
    private void onBtnClose()
    {
      if ( m_MenuSetTopAnimator != null )
      {
        SoundPlayer.CANCEL();
        m_MenuSetTopAnimator.SetTrigger("Close");
      }
      
      CoroutineManager.BeginSerializer()
        .Add(CoroutineManager.Coroutine(() => {
            return SingletonGO<SaveDataManager>.Instance.Save<InheritanceSave>(m_InheritanceSave);
          }, null)
        )
        .Add(WaitClose(()=>
        {
            if(m_HomeScene){
              m_HomeScene.InFooterMenu();
    
              m_HomeScene.SetInteractableFooterMenu(true);
              m_HomeScene.MenuListSetDisp(true);
            }
            // エクジット.
            Exit();
        }))
        .AsStart("Save Inheritance");
    }
    
    
    
    private void SetInheritanceAndExit()
    {
      var in_pass = m_InputPass.text;
      var re_pass = m_ReInputPass.text;
    
      // Example: typed "abc", re-entered "abc", current "xyz" sends "abc" to the API; an empty
      // entry, a mismatch or a value equal to the current code takes the else branch.
      if(!string.IsNullOrEmpty(in_pass) && in_pass != _passInheritance && in_pass == re_pass)
      {
        ReqStartTakeover(in_pass, ()=>
        {
          // The popup shows m_InheritanceSave.inheritance_pass, which ApiStartTakeoverCBComplete
          // has just set from the server's reply, not the typed text; closing the popup then
          // closes the scene.
          SingletonGO<CommonWindow>.Instance.SetUp(null, string.Format(getText("Inheritance_Pop_Password"), m_InheritanceSave.inheritance_pass), getText("Inheritance_Pop_Close"), ()=>
          {
              m_OkButton.interactable = true;
              m_CancelButton.interactable = true;
            
            SoundPlayer.OK();
            onBtnClose();
          }, true, false, true, true);
        });
      }else{
        // The window is hidden before the message popup appears, and the popup's close callback
        // sets Open again so the user can retry.
        m_MenuSetTopAnimator.SetTrigger("Close");
        
        // ウィンドウ更新待ち.
        SingletonGO<CoroutineManager>.GetInstance(true).StartCO("InheritanceWindowWaitClose", WaitClose(()=> {
          SingletonGO<CommonWindow>.Instance.SetUp(null, getText("Inheritance_Pop_Message"), getText("Inheritance_Pop_Close"), ()=>
          {
              m_OkButton.interactable = true;
              m_CancelButton.interactable = true;
            
            SoundPlayer.OK();
            SingletonGO<CommonWindow>.Instance.SetCloseCallBack(()=>
            {
              m_MenuSetTopAnimator.SetTrigger("Open");
            });
          }, true, false, true, true);
        }));
      }
    }
    
    /// <summary>
    /// Yields one frame per loop until waitAnim reports the Hide state, then runs act if one was
    /// given.
    /// </summary>
    IEnumerator WaitClose (Action act)
    {
      while(waitAnim())
      {
          yield return null;
      }
      
      if( act != null )
      {
        act();
      }
    }
  
    bool waitAnim()
    {
      // Compares the full path hash of layer 0's current state with "Base Layer.Hide"; any other
      // state counts as still closing.
      if( m_MenuSetTopAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != UnityEngine.Animator.StringToHash("Base Layer.Hide")
        )
      {
          return true;
      }
      return false;
    }

    /// <summary>
    /// Holds a single continuation, so a second request overwrites the first one's; it is set
    /// before the coroutine starts so both API callbacks can read it.
    /// </summary>
    Action cbStartTakeoverEnd;
    // ==================================================
    // 
    // connect with API
    // 
    // ==================================================
    void ReqStartTakeover(string new_pass, Action cbEnd)
    {
        cbStartTakeoverEnd = cbEnd;
        StartCoroutine(ReqStartTakeoverSub(new_pass));
    }

    /// <summary>
    /// The API enumerator is stepped by hand and each Current is yielded, so the call runs inside
    /// this scene's coroutine.
    /// </summary>
    IEnumerator ReqStartTakeoverSub(string new_pass)
    {
      App.WebAPI.API_StartTakeover api = new App.WebAPI.API_StartTakeover( new_pass, ApiStartTakeoverCBComplete, ApiStartTakeoverCBError );
      Zenlavan.EnhancedEnumerator coroutine = api.CallCoroutine(false);
      while(coroutine.MoveNext())
      {
          yield return coroutine.Current;
      }
    }
    
    void ApiStartTakeoverCBComplete(string result_info, int result_code, App.WebAPI.API_StartTakeover.ResultData result)
    {
      // A null result returns early without saving or calling the continuation.
      if(result == null) {
        return;
      }

      if(m_InheritanceSave != null)
      {
        m_InheritanceSave.inheritance_pass = result.code;
      }else{
        // A save object is created when none was loaded, so the returned code is always stored and
        // written.
        m_InheritanceSave = new InheritanceSave();
        m_InheritanceSave.inheritance_pass = result.code;
      }
      SingletonGO<SaveDataManager>.Instance.Save<InheritanceSave>(m_InheritanceSave);

      if(cbStartTakeoverEnd != null) cbStartTakeoverEnd();
    }
    
    // APIのエラー処理
    Zenlavan.EnhancedEnumerator ApiStartTakeoverCBError(string result_info, int result_code)
    {
      if(!string.IsNullOrEmpty(result_info))
      {
        var id = string.Empty;
        // Only "not_supported" maps to a message; any other error info leaves id empty and null is
        // returned.
        switch(result_info)
        {
        case "not_supported":
            id = "Inheritance_Pop_Nonconformity";
            break;
        default:
            break;
        }
        
        if( !string.IsNullOrEmpty(id) )
        {
          // Delegate equality is true when the request came from parallelCallback with OpenWindow
          // as its continuation, and false for a submission from OK.
          var opening = cbStartTakeoverEnd == (Action)OpenWindow;
          SingletonGO<CommonWindow>.Instance.SetUp(null, getText(id), getText("Inheritance_Pop_Close"), ()=>
          {
              m_OkButton.interactable = true;
              m_CancelButton.interactable = true;
            
            SoundPlayer.OK();
            if (opening)
            {
              // On the opening path a missing save object is created first, because initSetting
              // reads inheritance_pass from it.
              if (m_InheritanceSave == null) m_InheritanceSave = new InheritanceSave();
              OpenWindow();
            }
          }, true, false, true, true);
          // NOP is returned only when the popup was shown.
          return EnhancedEnumerator.NOP();
        }
      }
      return null;
    }

    
    public LocalizedTextMapper mTextMap;
    public string getText(string aID)
    {
      // The text mapper is looked up once and cached; without one an empty string is returned.
      if (mTextMap == null)mTextMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
      if (mTextMap != null)
      {
        // Example: "Inheritance_OK" is looked up as "5100.Inheritance_OK".
        string FM = "5100." + aID;
        return mTextMap.GetText(FM);
      }
      return "";
    }

    /**
     * 名前の一致する要素をキャッシュする.
     * @param parent 検索する親
     * @param name 検索する名前
     */
    protected T setObject<T>(Transform parent, string name)
    {
        if (parent == null)
        {
            Debug.LogError(string.Format("{0} parent is not found. ", name));
            return default(T);
        }

        // 配下すべてをキャッシュする.
        var objs = parent.GetComponentsInChildren<Transform>(true);
        var obj = System.Array.Find(objs, o => o.name == name);
        if (obj != null)
        {
            return obj.GetComponent<T>();
        }

        // ゴミ出力する.
        Debug.LogError(string.Format("{0} / {1} object is not found.", parent.name, name));

        // 無いので落とす.
        return default(T);
    }
    
    void initSetting()
    {
      // When either field was not found in the prefab, nothing is filled in.
      if(m_InputPass == null) return;
      if(m_TextMyIDNum == null) return;
      
      _passInheritance = m_InheritanceSave.inheritance_pass;
      m_TextMyIDNum.text = _userData.viewUserUid;
      // Only the first input field is prefilled; the re-entry field is left as it is, so the user
      // must type the code again to submit it.
      m_InputPass.text = _passInheritance;
    }
    
    
  }
  
}
