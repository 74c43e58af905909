/*
 * Runs the archive menu scene. On start it hides the Home scene's footer, if a Home sub scene
 * exists, then runs one serialized coroutine chain: fade to black, fetch user data, load the
 * archive top prefab under the parent of the UIRootMain content, wire its buttons, and fade back
 * in. A destroy request runs a second chain that restores the footer and exits while the screen is
 * black. The prefab instance loaded on start is destroyed in DestroyScene.
 */
using UnityEngine;
using Zenlavan;
using AppDbg;
using App.WebAPI;

namespace App.Scene
{
    /// <summary>
    /// Archive シーン
    /// </summary>
    [SLua.DoNotToLua]
    public class Archive : Zenlavan.SceneBase
    {
        private static readonly string MENU_BUNDLE_NAME = "ui/menu/menu.assetbundle";
        /// <summary>
        /// Stays null when no Home sub scene is found, so every footer call is guarded by a check
        /// on it.
        /// </summary>
        private Home m_HomeScene = null;
        private GameObject _top;
        private Canvas _topCanvas;
        /// <summary>
        /// シーン開始処理
        /// </summary>
        protected override void StartScene()
        {
            AppDbg.Debug.Log("Archive");
            m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            if (m_HomeScene)
            {
                m_HomeScene.OutFooterMenu();
            }
            
            gameObject.name = "Archive";
            CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u, false))
                .Add(ResourceLoader.LoadPrefab(MENU_BUNDLE_NAME, "UI_Canvas_Menu_Archive_Top", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent), (obj) =>
                {
                    // _top and _topCanvas are set only here, after the prefab has loaded, so SetUI
                    // must run from this callback and not earlier.
                    _top = obj as GameObject;
                    _topCanvas = _top.GetComponent<Canvas>();
                    SetUI();
                    return null;
                })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
        }

        /// <summary>
        /// シーン更新処理
        /// </summary>
        protected override void UpdateScene()
        {

        }

        /// <summary>
        /// シーン破棄処理
        /// </summary>
        protected override void DestroyScene()
        {
            // Removes the prefab instance created in StartScene and clears the reference to it.
            Destroy(_top);   // 廃棄
            _top = null;
        }
        /// <summary>
        /// 現在のシーンを破棄のリクエスト処理
        /// </summary>
        public override bool RequestCurrentDestroy()
        {
            // シーンの変更処理
            CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true),
                dummy =>
                {
                    // Runs after the fade to black has finished, so the footer is restored and
                    // Exit is called while the screen is covered.
                    SetUpExit();                    
                    Destroy(this);
                    return null;
                })
               .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
               .AsStart();
            // Returns at once; the exit and the Destroy happen later, once the coroutine chain
            // reaches its callback.
            return true;
        }

        private void SetUpExit()
        {
            // As in StartScene, the footer is only restored when a Home sub scene was found.
            if (m_HomeScene)
            {
                m_HomeScene.InFooterMenu();
                m_HomeScene.SetInteractableFooterMenu(true);
                m_HomeScene.MenuListSetDisp(true);
            }
            // Called whether or not a Home sub scene was found.
            Exit();
        }

        private void SetUI()
        {
            // 回想 押下
            GameObject goColseBtn = _top.transform.FindChild("UI_Layout_Quest_Category/Content/BtnRecollection/UI_Parts_Btn_OK_Child").gameObject;
            // Of the three buttons, this one and the chara button are only made non-interactable;
            // neither gets a click handler here.
            SetButtonStateInactive(goColseBtn);

            // カード図鑑 押下
            GameObject goCardDictionaryBtn = _top.transform.FindChild("UI_Layout_Quest_Category/Content/BtnDictionaryKenkiC/UI_Parts_Btn_OK_Child").gameObject;
            // Only this button gets a handler, which opens the ArchiveCardList sub scene.
            SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, goCardDictionaryBtn, OnCardDictionaryButtonClick);

            // キャラ図鑑 押下
            GameObject goCharaDictionaryBtn = _top.transform.FindChild("UI_Layout_Quest_Category/Content/BtnDictionaryChara/UI_Parts_Btn_OK_Child").gameObject;
            SetButtonStateInactive(goCharaDictionaryBtn);
        }

        public object OnRecollectionButtonClick(GameObject target, object[] param)
        {
            SoundPlayer.SELECT();
            return null;
        }

        public object OnCardDictionaryButtonClick(GameObject target, object[] param)
        {
            EntrySubScene<ArchiveCardList>();
            SoundPlayer.SELECT();
            return null;
        }

        public object OnCharaDictionaryButtonClick(GameObject target, object[] param)
        {
            SoundPlayer.SELECT();
            return null;
        }

        private void SetButtonStateInactive(GameObject btnObj)
        {

            // A null object is skipped with no change.
            if (btnObj == null)
            {
                return;
            }

            var button = btnObj.GetComponent<UnityEngine.UI.Button>();
            // An object without a Button component is left as it is.
            if (button != null)
            {
                button.interactable = false;
            }
        }
    }
}
