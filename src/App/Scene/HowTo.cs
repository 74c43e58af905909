/*
 * Runs the help dialog as a scene on top of the home screen. On start it hides the home footer and
 * routes the device back button here, then opens HowToDialogCtrl: if no instance exists it creates
 * one and hands it the opening step as a callback, otherwise it opens the existing instance at
 * once. The dialog is opened with finalizeScene as its close callback, so closing it restores the
 * home footer and menu, removes the tutorial dialog and exits the scene.
 */
using System;
using Zenlavan;
using UnityEngine;
using UnityEngine.UI;
using SLua;
using AppDbg;
using App.WebAPI;
using Debug = AppDbg.Debug;

namespace App.Scene
{
  [DoNotToLua]
  public class HowTo : SceneBase
  {
    private Home m_HomeScene;
    private RectTransform m_ContentRoot;
    private HowToDialogCtrl m_SettingDialog;
    
    // ==================================================
    // method
    // ==================================================
    // シーンを開始
    protected override void StartScene()
    {
      Debug.Log("Option");
      
      // ホーム画面のインスタンス取得.
      m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
      if (m_HomeScene)
      {
        m_HomeScene.SetBackBtnHandler(this.OnBackButton);
        m_HomeScene.OutFooterMenu();
      }
      
      // コンテントルートの取得.
      m_ContentRoot = (Zenlavan.SingletonGO<UIManager>.GetInstance(true).GetRootContent()) as RectTransform;

      // Runs once the help dialog closes: puts the home footer and menu back, removes the tutorial
      // dialog, then exits. The footer and menu are only put back when the home scene was found
      // above.
      System.Action finalizeScene = () => {
        if (m_HomeScene)
        {
          m_HomeScene.InFooterMenu();
          m_HomeScene.SetInteractableFooterMenu(true);
          m_HomeScene.MenuListSetDisp(true);
        }
        SingletonGO<TutorialManager>.Instance.DestroyDialog();
        
        Exit();
      };
      // Parents the dialog to the parent of the "UIRootMain" root content, then opens it so
      // finalizeScene runs when it closes.
      System.Action isFinish = () => {
        m_SettingDialog = HowToDialogCtrl.getInstance();
        
        m_SettingDialog.setParent(Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent);
        m_SettingDialog.OpenDialog(finalizeScene);
      };
      
      // The If branch passes isFinish to createInstance rather than calling it here, so the dialog
      // is not opened before an instance exists; when an instance is already there, isFinish runs
      // directly.
      CoroutineManager.BeginSerializer()
        .Add(
          CoroutineManager.If(
            () => {return !HowToDialogCtrl.isCreateInstance();},
            CoroutineManager.BeginSerializer()
              .Add(() => {
                HowToDialogCtrl.createInstance(isFinish);
                return null;
              }),
            CoroutineManager.BeginSerializer()
              .Add(() => {
                isFinish();
                return null;
              })
          )
        )
        .AsStart();
    }
    
    
    //******************************************************************
    //
    // 端末の戻るボタンコールバック
    //
    //******************************************************************
    private object OnBackButton(GameObject target, object[] cbParams)
    {
      // 情報ボードの表示中.
      if(HowToDialogCtrl.getInstance() && !SingletonGO<TutorialManager>.Instance.IsEndDialog()) {
        // The back button cancels the dialog only while an instance exists and the tutorial dialog
        // has not ended; true is returned in every case.
        HowToDialogCtrl.getInstance().Cancel();
      }
      return true;
    }
    
    // シーンを更新.
    protected override void UpdateScene()
    {
    }
    
    // シーンを破棄
    protected override void DestroyScene()
    {
    }
  }
}
