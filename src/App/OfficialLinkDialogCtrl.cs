/*
 * Builds and drives a single shared dialog that shows a list of link buttons. createInstance loads
 * a canvas prefab and then a button template into the canvas's scroll content, attaches this
 * component and calls initializeObject, which clones the template into rows and wires the list and
 * close buttons. OpenDialog plays the open animation; Finish, reached from the close button or
 * Cancel, plays the close animation, runs the end callback and, once the animator reaches its Hide
 * state, destroys the canvas and clears the static instance. Because of that, createInstance must
 * be called again before the dialog can reopen.
 */
using AppDbg;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using Debug = AppDbg.Debug;

namespace App
{
    /// <summary>
    /// OfficialLink画面管理クラス.
    /// </summary>
    public class OfficialLinkDialogCtrl : MonoBehaviour
    {
        /// <summary>
        /// ステート
        /// </summary>
        public enum State
        {
            Idle,       // 待機
            Open,       // 起動中
            Active,     // 起動完了
            End,        // 終了
        }

        /// <summary>
        /// シングルトンのインスタンス
        /// </summary>
        private static OfficialLinkDialogCtrl m_instance;

        /// <summary>
        /// 表示物のルート.
        /// </summary>
        private RectTransform m_ContentRoot;

        /// <summary>メニュー</summary>
        public State m_State = State.Idle;                      // ステート
        /// <summary>
        /// Root of the loaded canvas; initializeObject sets it to this component's own GameObject,
        /// and CloseDialogCo destroys it.
        /// </summary>
        private GameObject           m_MenuSetTopGameObject = null;   // メニュートップ
        /// <summary>
        /// Template button loaded into m_ChildTop and kept inactive; each row is a clone of it
        /// placed under the same parent.
        /// </summary>
        private GameObject           m_BtnBaseObject        = null;   // メニューのボタンのベースになるオブジェクト
        private GameObject           m_ChildTop             = null;   // メニューの子の表示領域用

        /// <summary>
        /// Taken from the child named UI_Layout_Menu_List; SetDisp drives it with triggers and
        /// CloseDialogCo polls it for the Hide state.
        /// </summary>
        private Animator m_Animator = null;

        /// <summary>
        /// UI系
        /// </summary>
        private Text mTextId;   //!< プレイヤーID
        private Text mTextLogin;        //!< ログイン時間
        private Text mTextName;         //!< プレイヤー名

        private Button m_NameButton;    //!< プレイヤー名(変更用)
        private Button m_CloseButton;   //!< 終了ボタン

        /// <summary>
        /// Stored by OpenDialog and invoked from Finish.
        /// </summary>
        private Action m_EndCallback = null;
        /// <summary>
        /// Invoked once initialization finishes at the end of createInstance's second load.
        /// </summary>
        private Action m_CreateCallBack = null;
        public           LocalizedTextMapper mTextMap;

        /// <summary>
        /// Looks up a descendant by slash-separated path relative to aObj and runs aAct on it only
        /// when the object, path, target and action are all present; a missing path silently does
        /// nothing.
        /// </summary>
        private Action<GameObject, string, Action<GameObject>> FindAction = (GameObject aObj, string aStr, Action<GameObject> aAct) => {
            if ((aObj != null) && (!string.IsNullOrEmpty(aStr))) {
                Transform           lTarget = aObj.transform.FindChild(aStr);
                if ((lTarget != null) && (aAct != null)) {
                    aAct(lTarget.gameObject);
                }
            }
        };

        //　メニューの横幅と、一つのメニューの横幅の幅
        public static float mMenuWideStep = 150;


        /// <summary>
        /// シングルトンに成功したかどうか
        /// </summary>
        /// <returns></returns>
        public static bool isCreateInstance()
        {
            // Becomes true as soon as the canvas loads and the component is added, before the
            // button template has loaded and initializeObject has run.
            return (m_instance != null) ? true : false;
        }

        /// <summary>
        /// インスタンスを返す
        /// </summary>
        /// <returns></returns>
        public static OfficialLinkDialogCtrl getInstance()
        {
            return m_instance;
        }
        
        /// <summary>
        /// インスタンスを創ります。
        /// </summary>
        /// <returns></returns>
        public static void createInstance(Action callback)
        {
            // An existing instance is reused, and the callback runs at once instead of waiting for
            // any load.
            if (null != m_instance) {
                if (null != callback) { callback(); }
                return;
            }

            // The canvas is placed next to the main UI root content, under that content's parent.
            Transform               lParent     = SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent;
            string                  lCanvasName = "UI_Canvas_Menu_List";
            string                  lPrefabName = "UI_Parts_Btn_Menu_List_Child";
            CoroutineManager.Serializer lSerializer = CoroutineManager.BeginSerializer();
            
            lSerializer.Add(ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", lCanvasName, lParent), obj => {
                var lCanvasObj = obj as GameObject;
                // If the canvas fails to load, no instance is created and the callback is never
                // invoked.
                if (null == lCanvasObj) {
                    return null;
                }
                //一度だけ読み込んで後は使いまわす
                SingletonGO<ShareBundleManager>.Instance.AddData(lCanvasObj);
                //読み込んだGameObjectにコンポーネントを設定しているのみ
                m_instance = lCanvasObj.AddComponent<OfficialLinkDialogCtrl>();
                m_instance.m_CreateCallBack = callback;
                // The template load is nested inside this lookup, so if the scroll content path is
                // missing the button template is never loaded, initializeObject is not run and the
                // callback is not invoked.
                m_instance.FindAction(lCanvasObj, "UI_Layout_Menu_List/Content/Scroll View/Viewport/Content", (aObj) => {
                    m_instance.m_ChildTop = aObj;
                    CoroutineManager.Serializer lSerializer2 = CoroutineManager.BeginSerializer();

                    lSerializer2.Add(ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", lPrefabName, m_instance.m_ChildTop.transform), obj2 => {
                        m_instance.m_BtnBaseObject = obj2 as GameObject;
                        if (null == m_instance.m_BtnBaseObject) {
                            return null;
                        }
                        //一旦無効化しておく
                        m_instance.m_BtnBaseObject.SetActive(false);
                        
                        m_instance.initializeObject();
                        
                        m_instance.m_State = State.Idle;
                        
                        if (null != m_instance.m_CreateCallBack) {
                            m_instance.m_CreateCallBack();
                        }
                        return null;
                    }).AsStart();
                });
                return null;
            }).AsStart();
        }

        /// <summary>
        /// 親object設定.
        /// </summary>
        /// <param name="parent"></param>
        public void setParent(Transform parent)
        {
            // Moves the shared instance rather than this, which matters only if they differ.
            m_instance.transform.SetParent(parent);
        }

        /// <summary>
        /// 初期化系
        /// </summary>
        protected void initializeObject()
        {
            m_MenuSetTopGameObject = this.gameObject;       //! >> 親

            // アニメーターコンポーネントの取得
            m_Animator = setObject<Animator>(m_MenuSetTopGameObject.transform, "UI_Layout_Menu_List");

            // Removes any ScrollRectEx from the scroll view, leaving the list without that
            // scrolling component.
            m_instance.FindAction(m_MenuSetTopGameObject, "UI_Layout_Menu_List/Content/Scroll View", (aSv) => {
                ScrollRectEx lScroll = aSv.GetComponent<ScrollRectEx>();
                if (lScroll) {
                    DestroyImmediate(lScroll);
                }
            });

            int lRow = 1;           // 一旦１固定
            // lStep is the total spread of the rows; with lRow fixed at 1 it is 150 × 0 = 0.
            float lStep     = mMenuWideStep * (lRow-1);

            for (int i=0; i < lRow; i++) {
                // Each clone becomes a sibling of the template, under the same scroll content.
                GameObject  lIchi   = UnityEngine.Object.Instantiate(m_BtnBaseObject, m_BtnBaseObject.transform.parent) as GameObject;

                //! >> 名前
                lIchi.name      = i.ToString();
                    
                lIchi.SetActive(true);
                {
                    RectTransform    lTmpAnchor  = m_BtnBaseObject.GetComponent<RectTransform>();
                    RectTransform    lTmp        = lIchi.GetComponent<RectTransform>();

                    if((lTmpAnchor != null) && (lTmp != null)){
                        Vector3  lPos = lTmpAnchor.localPosition;

                        // Centres the rows around the template's y: with lRow = 3, lStep = 300, so
                        // rows sit at y = 150, 0 and −150; with the current single row the clone
                        // sits at y = 0.
                        lPos.y = (lStep / 2) - ( mMenuWideStep * i );
                        lTmp.localPosition = new Vector3(lPos.x, lPos.y, lPos.z);            
                    }
                }

                // The label key is built from the row index, e.g. row 0 reads OfficialLink_Btn_0
                // (looked up as 5000.OfficialLink_Btn_0).
                FindAction(lIchi, "Pos/Text ", (aObj)=> {
                    Text lText = aObj.GetComponent<Text>();
                    if (lText) {
                        lText.text = m_instance.OtherGetText("OfficialLink_Btn_" + i.ToString());
                    }
                });

                Button     lButton = lIchi.GetComponent<Button>();
                if (lButton != null) {
                    SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, lButton.gameObject, onListButtonCallback, null);
                }
            }

            FindAction(m_MenuSetTopGameObject, "UI_Layout_Menu_List/Content/Point/Title/Text_Title", (aObj) => { 
                Text lText = aObj.GetComponent<Text>();
                if (lText) {
                    lText.text = m_instance.OtherGetText("OfficialLink_Title");
                }
            });
        
            // Close
            Transform   lCloseBtn = m_Animator.transform.FindChild("Content/Btn_Set/Btn_One");
            if (lCloseBtn != null) {
                // setObject searches every descendant of Btn_One, including inactive ones, for the
                // object named UI_Parts_Btn_NO_Child.
                m_CloseButton = setObject<Button>(lCloseBtn, "UI_Parts_Btn_NO_Child");
                if (m_CloseButton != null) {
                    SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, m_CloseButton.gameObject, onButtonCallback, null);
                    // Pressing this button calls onButtonCallback, which goes straight to Finish.
                    m_CloseButton.GetComponentInChildren<Text>().text = getText("Setting_Close");               //! >> NO
                }
            }

            // 更新
            UpdateText();
        }

        /// <summary>
        /// ListUIでコールバック
        /// </summary>
        protected virtual object onListButtonCallback(GameObject target, object cbParam)
        {
            // Dispatches on the clone's name set in initializeObject; only row 0 opens a web page,
            // rows 1 and 2 just log, and other names do nothing.
            switch (target.name)
            {
                case "0":
                    Debug.LogWarning(" [OfficialLink Button] : >> 0");
                    Application.OpenURL("https://official-site.example/");
                    break;

                case "1":
                    Debug.LogWarning(" [OfficialLink Button] : >> 1");
                    break;

                case "2":
                    Debug.LogWarning(" [OfficialLink Button] : >> 2");
                    break;

                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// コールバック
        /// </summary>
        protected virtual object onButtonCallback(GameObject target, object cbParam)
        {
            // Unlike Cancel, this path leaves the Home scene's back-button callback in place.
            Finish();

            return null;
        }

        /// <summary>
        /// キャンセルボタン.
        /// </summary>
        public void Cancel()
        {
            //ボタンを押したら終了する
            App.Scene.Home scene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Home>();
            // The back-button callback is cleared only when a Home sub-scene exists; Finish runs
            // either way.
            if (scene)
            {
                scene.ClearBackBtnCB();
            }
            Finish();
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// UIオブジェクトを取得します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected T setObject<T>(Transform parent, string name)
        {
            if (parent == null)
            {
                // Logs and returns null or the default value for value types when there is no
                // parent to search.
                Debug.LogError(string.Format("{0} parent is not found. ", name));
                return default(T);
            }
            //親オブジェクトから取得する
            Transform[] tChildren = parent.GetComponentsInChildren<Transform>(true);

            // Takes the first match in the order GetComponentsInChildren returns, so a duplicated
            // name resolves to the earlier object.
            Transform tChild = Array.Find(tChildren, (Transform obj) =>
            {
                return obj.name == name;
            });

            if (tChild != null)
            {
                // Returns null if the named object lacks a T component; no error is logged in that
                // case.
                return tChild.GetComponent<T>();
            }
            Debug.LogError(string.Format("{0} / {1} object is not found.", parent.name, name));
            return default(T);
        }

        /// <summary>
        /// テキストを更新します。
        /// </summary>
        private void UpdateText()
        {
        }

        #region Dialog Methods (Open/Close)

        /// <summary>
        /// ダイアログのオープン.
        /// </summary>
        /// <param name="endCallback">ダイアログ終了時コールバック</param>
        public void OpenDialog(Action endCallback = null)
        {
            // The state moves Open, then Active inside OpenDialogCo; Active is set as soon as the
            // triggers are sent, without waiting for the animation.
            m_State = State.Open;

            // Replaces any earlier callback; null means nothing is notified on Finish.
            m_EndCallback = endCallback;

            // コルーチンを開始
            SingletonGO<CoroutineManager>.GetInstance().StartCO("OpenSettingDialog", OpenDialogCo());

            return;
        }

        /// <summary>
        /// ダイアログ起動用コルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator OpenDialogCo()
        {
            SetDisp(true);

            this.m_State = State.Active;

            yield return new EndEnumerator(null);
        }

        /// <summary>
        /// ダイアログの終了.
        /// </summary>
        public void Finish()
        {
            // End holds until the serialized step below runs the end callback and sets Idle again.
            m_State = State.End;

            SoundPlayer.OK();
            
            // コルーチンを開始
            SingletonGO<CoroutineManager>.GetInstance().StartCO("CloseSettingDialog", CloseDialogCo());

            // The end callback and the return to Idle are queued on their own serializer rather
            // than after CloseDialogCo, so nothing here ties them to the Hide animation finishing.
            CoroutineManager.Serializer lSerializer = CoroutineManager.BeginSerializer();
            lSerializer.Add(() => {
                // 終了通知を送る.
                if (null != m_EndCallback) {
                    m_EndCallback();
                }
                m_State = State.Idle;
                return null;
            }).AsStart("Save Option");
        }

        /// <summary>
        /// ダイアログ終了用コルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator CloseDialogCo()
        {
            SetDisp(false);

            // アニメーションが終了するまで待機
            while (true)
            {
                yield return null;
                // Checks layer 0 once per frame, starting a frame after the Close trigger is set,
                // and stops only when that layer is in the state named Hide.
                if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Hide")) {
                    break;
                }
            }
            
            if (m_MenuSetTopGameObject) {
                // This destroys the canvas that carries this component; the component is then
                // destroyed and the static reference cleared, so isCreateInstance returns false
                // afterwards.
                Destroy(m_MenuSetTopGameObject);
                m_MenuSetTopGameObject = null;
            }
            Destroy(m_instance);
            m_instance = null;

            yield return new EndEnumerator(null);
        }

        /// <summary>
        /// Sends the Open triggers (plus Btn_One) when aFlag is true and the Close trigger when
        /// false; with no animator it does nothing.
        /// </summary>
        public void SetDisp(bool aFlag)
        {
            if (m_Animator == null) {
                return;
            }

            if (aFlag) {
                m_Animator.SetTrigger("Btn_One");

                // Resetting and setting the same trigger leaves it set.
                m_Animator.ResetTrigger("Open");
                m_Animator.SetTrigger("Open");
                UpdateText();
            }
            else {
                m_Animator.ResetTrigger("Close");
                m_Animator.SetTrigger("Close");
            }
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// キーからテキストを返す.
        /// </summary>
        /// <param name="aID"></param>
        /// <returns></returns>
        public string getText(string aID)
        {
            if (mTextMap == null) {
                // The text mapper is fetched from LocalizeManager the first time it is needed and
                // cached for later calls.
                mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
            }

            if (mTextMap != null) {
                // All keys are looked up under the 5000 prefix, e.g. Setting_Close becomes
                // 5000.Setting_Close.
                return mTextMap.GetText("5000." + aID);
            }

            return string.Empty;
        }

        /// <summary>
        /// その他画面のテキストを取得
        /// </summary>
        public string OtherGetText(string aKey, params System.Object[] args)
        {
            string  lMessage = string.Empty;

            // テキスト取得
            if (mTextMap == null) {
                mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
            }

            if (mTextMap != null) {
                lMessage = mTextMap.GetText("5000." + aKey);
            }

            // An empty lookup returns an empty string instead of formatting; otherwise args fill
            // the message's placeholders.
            if (!string.IsNullOrEmpty(lMessage) && lMessage != string.Empty) {
                return string.Format(lMessage, args);
            }
            
            return string.Empty;
        }

        #endregion
    }
}
