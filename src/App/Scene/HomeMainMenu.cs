/*
 * Wires the home screen's right-side menu buttons (present, shop, friend, mission) to one click
 * handler and routes accepted clicks to the Home scene. Awake passes this GameObject to the UI
 * manager, then looks up each button by a fixed path under the returned parts root. For the
 * present, friend and mission buttons it also keeps the badge Animator and count Text. Clicks do
 * nothing until SetHomeScene supplies the Home reference. After that, a click is accepted only
 * while Home is in its UPDATE step and no loading screen or fade is active.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine.UI;
 
namespace App.Scene
{
	/// <summary>
	/// ホームメニュー.
	/// </summary>
	public class HomeMainMenu : MonoBehaviour
	{
		/// <summary>
		/// Stays null until SetHomeScene sets it; while null, OnChangeMenu ignores every click.
		/// </summary>
		private Home   m_HomeScene   = null;    // ホームシーン

        /// <summary> UIパーツルート. </summary>
        public UIPartsRoot m_UIPartsRoot = null;    //UIのモノ的なもの
		/// <summary> プレゼントバッチひょうじアニメーター. </summary>
		public Animator m_PresentBatchAnimator = null;
		/// <summary> フレンドバッチひょうじアニメーター. </summary>
		public Animator m_FriendBatchAnimator = null;
		/// <summary> ミッションバッチひょうじアニメーター. </summary>
		public Animator m_MissionBatchAnimator = null;
		/// <summary> プレゼントバッチ個数. </summary>
		public Text m_PresentBatchNum = null;
		/// <summary> フレンドバッチ個数. </summary>
		public Text m_FriendBatchNum = null;
		/// <summary> ミッションバッチ個数. </summary>
		public Text m_MissionBatchNum = null;
		/// <summary> ボタンリスト. </summary>
		private List<Button> mButtonList = new List<Button>();
		
        void    Awake()
        {
            UIManager ui = UIManager.GetInstance(true);
            // Passes this GameObject to UIManager.AddObject under the name "HomeMainMenu" and
            // keeps the returned parts root, which is the base for every path lookup below.
            this.m_UIPartsRoot = ui.AddObject("HomeMainMenu", gameObject, typeof(UIPartsRoot)) as UIPartsRoot;

            // Each button is optional: a missing path skips its wiring and leaves its badge fields
            // null. mButtonList is filled in lookup order: present, shop, friend, mission.
            GameObject homeButton = this.m_UIPartsRoot.FindChildGameObject("UI_Layout_Home/Right_Menu/Button_Present");
            if (null != homeButton) {
                // Passing true lets GetComponentInChildren also find a Button on an inactive
                // child, so a button hidden at startup is still collected and wired.
                Button button = homeButton.GetComponentInChildren<Button>(true);
                mButtonList.Add(button);
                // All four buttons share this handler, which passes the clicked GameObject's name
                // to Home.ChangeMenu to pick the menu.
                UIUtil.AddEventHandler(button, OnChangeMenu);
				// Badge parts are found by fixed paths relative to the button; the shop button has
				// no badge lookup.
				this.m_PresentBatchAnimator = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child").GetComponent<Animator>();
				this.m_PresentBatchNum = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child/Text_Num").GetComponent<Text>();
			}
			
            homeButton = this.m_UIPartsRoot.FindChildGameObject("UI_Layout_Home/Right_Menu/Button_Shop");
            if (null != homeButton) {
                Button button = homeButton.GetComponentInChildren<Button>(true);
                mButtonList.Add(button);
                UIUtil.AddEventHandler(button, OnChangeMenu);
            }

            homeButton = this.m_UIPartsRoot.FindChildGameObject("UI_Layout_Home/Right_Menu/Button_Friend");
            if (null != homeButton) {
                Button button = homeButton.GetComponentInChildren<Button>(true);
                mButtonList.Add(button);
                UIUtil.AddEventHandler(button, OnChangeMenu);
				this.m_FriendBatchAnimator = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child").GetComponent<Animator>();
				this.m_FriendBatchNum = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child/Text_Num").GetComponent<Text>();
			}

            homeButton = this.m_UIPartsRoot.FindChildGameObject("UI_Layout_Home/Right_Menu/Button_Mission");
            if (null != homeButton) {
                Button button = homeButton.GetComponentInChildren<Button>(true);
                mButtonList.Add(button);
                UIUtil.AddEventHandler(button, OnChangeMenu);
				this.m_MissionBatchAnimator = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child").GetComponent<Animator>();
				this.m_MissionBatchNum = homeButton.transform.FindChild("Pos/Point/UI_Parts_Circle_Child/Text_Num").GetComponent<Text>();
			}
        }

        /// <summary>
        /// 子のHOMEを設定.
        /// </summary>
        /// <param name="home">Home.</param>
        private void    SetHomeSceneChild(Home home)
        {
        }

		/// <summary>
		/// メニュー切り替え押した時.
		/// </summary>
		/// <returns>The change menu.</returns>
		/// <param name="target">Target.</param>
		/// <param name="cbParams">Parameters.</param>
		private object OnChangeMenu(GameObject target, object[] cbParams)
		{
			if( null == this.m_HomeScene ) {
				// HOME の参照が取得できていない
				return null;
			}

			// With no target there is no name to pass to ChangeMenu, so the click is dropped
			// before any sound or state change.
			if( null == target ) {
				return null;
			}

			if( this.m_HomeScene.mStep != Home.HomeStep.UPDATE ) {
				// HOME が passive step に変わっているなら無視
				return null;
			}

			if( LocalSystem<NowLoading>.Instance.IsActive() ) {
				// ローディング中は無視
				return null;
			}

			if( LocalSystem<FadeCtrl>.Instance.isFade() ) {
				// フェード中は無視
				return null;
			}

            // 決定SE
            SoundPlayer.OK();

            // メニューを閉じるボタンを無効に.
            this.m_HomeScene.SetInteractableHomeAll(false);

			// メニュー切り替え.
			this.m_HomeScene.ChangeMenu(target.name, null, target);
			// Accepted and rejected clicks both return null, so the caller cannot tell them apart
			// from the return value.
			return null;
		}

        /// <summary>
        /// このゲームオブジェクトをシセット.
        /// </summary>
        /// <param name="home">Home.</param>
        public void SetHomeScene(Home home)
        {
            // Setting this enables click handling in OnChangeMenu; passing null turns it off
            // again.
            this.m_HomeScene = home;

            // SetHomeSceneChild has an empty body, so only the field assignment above takes
            // effect.
            SetHomeSceneChild(home);
        }

        /// <summary>
        /// ボタンのインタラクションをセットする.
        /// </summary>
        /// <param name="flag"></param>
        public void SetInteractableAll(bool flag)
        {
            // Affects only the buttons collected in Awake; calling this before Awake has run finds
            // an empty list and changes nothing.
            foreach( Button btn in mButtonList)
            {
                btn.interactable = flag;
            }
        }
	}
}
