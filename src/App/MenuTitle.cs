/*
 * Shows the title and description of the current menu scene, along with a notice button whose
 * badge counts cleared missions. Awake caches child widgets by fixed hierarchy paths, sets the
 * localized button label, wires the click handler and hides the object. SetMenuTitle or
 * DispOnMenuTitle later makes it visible. While active, Update polls the player's
 * clearStateMissionNum every frame and fires the badge's Display or Hide trigger whenever that
 * count changes. A click passes several guards and then enters the Mission sub-scene.
 */
using UnityEngine;
using Zenlavan;
using AppDbg;

using Random = UnityEngine.Random;
using UnityEngine.UI;
namespace App
{
	/// <summary>
	/// メニューのタイトル表示
	/// </summary>
	public class MenuTitle : MonoBehaviour
	{
		/// <summary>
		/// Root of the whole notice area (button and badge); SetBattle switches it off as a unit.
		/// </summary>
		private GameObject mTaskObj;
		private Text mTitleText;
		private Text mExplanationText;
		
		private Text mTaskText;
		
		private Animator mAnimator;
		private Animator mNorticeAnimator;
		private Text mNorticeText;

		private Scene.Home mHomeScene;
		private SceneBase mScene;
		/// <summary>
		/// Last count written to the badge; Update compares against it so the Display trigger fires
		/// once per change, not every frame.
		/// </summary>
		private int mOldClearStateMissionNum;
		/// <summary>
		/// True while the badge is meant to be shown, so Update sends Hide only once after the
		/// count falls to zero.
		/// </summary>
		private bool displayFlag = false;

		private Button mButton;
		/// <summary>
		/// Public gate for clicks; OnClickOK clears it before changing scene, and only outside code
		/// can set it true again.
		/// </summary>
		public bool IsClickEnable=true;
		private bool mButtonInteractable = true;

		public void SetHomeScene(Scene.Home home)
		{
			mHomeScene = home;
		}


		// MonoBehaviour
		void Awake()
		{
			// Every path below must exist under this object, or FindChild returns null and the
			// chained GetComponent call throws.
			mAnimator = base.transform.FindChild("UI_Layout_Menu_Title_Window").GetComponent<Animator>();
			mTitleText = base.transform.FindChild("UI_Layout_Menu_Title_Window/Title").GetComponentInChildren<Text>();
			mExplanationText = base.transform.FindChild("UI_Layout_Menu_Title_Window/Description").GetComponentInChildren<Text>();
			mTaskObj = base.transform.FindChild("UI_Layout_Menu_Title_Window/Notice").gameObject;
			mTaskText = base.transform.FindChild("UI_Layout_Menu_Title_Window/Notice/UI_Parts_Btn_Notice_Child/Pos").GetComponentInChildren<Text>();
			mNorticeAnimator= base.transform.FindChild("UI_Layout_Menu_Title_Window/Notice/UI_Parts_Btn_Notice_Child/UI_Parts_Circle_Child").GetComponent<Animator>();
			mNorticeText = base.transform.FindChild("UI_Layout_Menu_Title_Window/Notice/UI_Parts_Btn_Notice_Child/UI_Parts_Circle_Child/Text_Num").GetComponent<Text>();
			var mapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			mTaskText.text = mapper.GetText("1000.Home_Task_Button");
			mButton = base.transform.FindChild("UI_Layout_Menu_Title_Window/Notice/UI_Parts_Btn_Notice_Child").GetComponent<Button>();
			// OnClickOK is registered with no extra parameters, so its cbParams argument is not
			// used.
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, mButton.gameObject, OnClickOK, null, null);
			// Starts hidden; SetMenuTitle and DispOnMenuTitle are the calls that show it.
			this.gameObject.SetActive(false);
		}

		void Update()
		{
			// Trace: the count goes 0 to 3, so Display fires, "3" is shown and old becomes 3. It
			// stays at 3, so nothing happens. It drops to 2, so Display fires again with "2". It
			// falls to 0 while displayFlag is set, so the else branch hides the badge.
			if ( SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum > 0 && mOldClearStateMissionNum != SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum)
			{
				// Clearing a pending trigger before setting it stops a stale trigger from being
				// consumed after this one.
				mNorticeAnimator.ResetTrigger("Display");
				mNorticeAnimator.SetTrigger("Display");
				mNorticeText.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum.ToString();
				mOldClearStateMissionNum = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum;
				displayFlag = true;
			}
			else if ( displayFlag && SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum <= 0)
			{
				mNorticeAnimator.ResetTrigger("Hide");
				mNorticeAnimator.SetTrigger("Hide");
				// Resetting to 0 makes the first branch treat any later positive count as a
				// change.
				mOldClearStateMissionNum = 0;
				displayFlag = false;
			}
		}

		/// <summary>
		/// Returns null on every path; the return value carries no meaning for callers here.
		/// </summary>
		private object OnClickOK(GameObject target, object[] cbParams)
		{
			// 操作不能
			if (!IsClickEnable)
			{
				return null;
			}
			// Separate from IsClickEnable: SetButtonInteractable toggles this one, and it is never
			// cleared by a click.
			if (!this.mButtonInteractable)
			{
				return null;
			}
			// ネットワーク通信中は無視
			if (LocalSystem<NowLoading>.Instance.IsActive() == true)
			{
				return null;
			}
			//フェード中は無視
			if (LocalSystem<FadeCtrl>.Instance.isFade())
			{
				return null;
			}

			// Cleared before the scene change starts, so a second tap during the transition is
			// ignored.
			IsClickEnable = false;
			SoundPlayer.OK();
			// 現在の面からミッション面に移動 現在の仕様ではハードコートになります
			Singleton<SceneManager>.GetInstance().CurrentScene.wrappedEntrySubScene<Scene.Mission>("Out", null);
			return null;

		}

		/// <summary>
		/// The localization key comes from the scene's full type name with the namespace prefix
		/// removed; for example, App.Scene.QuestCategory becomes "QuestCategory" and looks up
		/// "1000.Home_MenuTitle_QuestCategory" and "1000.Home_MenuTips_QuestCategory".
		/// </summary>
		public void SetMenuTitle(SceneBase scene)
		{
			mScene = scene;
			System.Type type = mScene.GetType();
			this.gameObject.SetActive(true);
			var mapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			string key = type.ToString();
			key = key.Replace("App.Scene.", string.Empty);
			mTitleText.text = mapper.GetText("1000.Home_MenuTitle_" + key);
			mExplanationText.text = mapper.GetText("1000.Home_MenuTips_" + key);

			// The QuestCategory scene hides the description panel, and every other scene shows it.
			if (type == typeof(Scene.QuestCategory))
			{
				mAnimator.ResetTrigger("Description_Hide");
				mAnimator.SetTrigger("Description_Hide");
			}
			else
			{
				mAnimator.ResetTrigger("Description");
				mAnimator.SetTrigger("Description");
			}
			if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum > 0)
			{
				mNorticeAnimator.ResetTrigger("Display");
				mNorticeAnimator.SetTrigger("Display");
				mNorticeText.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum.ToString();
				mOldClearStateMissionNum = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum;
				displayFlag = true;
			}
			else if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum <= 0)
			{
				// No Hide trigger is sent here; clearing the flag only stops Update from sending
				// one later.
				displayFlag = false;
			}
		}
		/// <summary>
		/// Shows the window again and refreshes the badge. When the Home scene has a QuestCategory
		/// sub-scene, it also hides the description, unless the current scene is a card or
		/// character detail opened from EditParty.
		/// </summary>
		public void DispOnMenuTitle()
		{
			this.gameObject.SetActive(true);
			// May be null; the check below treats a missing Home scene as nothing to do for the
			// description.
			var homeScene = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Scene.Home>();
			if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum > 0)
			{
				mNorticeAnimator.ResetTrigger("Display");
				mNorticeAnimator.SetTrigger("Display");
				mNorticeText.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum.ToString();
				mOldClearStateMissionNum = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.clearStateMissionNum;
				displayFlag = true;
			}
			// nullの時は無視する
			if (homeScene && homeScene.GetSubScene<Scene.QuestCategory>())
			{
				// 現在の面がカードやキャラクターの詳細のとき
				if (Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.CurrentScene is Scene.CardDetails
				 || Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.CurrentScene is Scene.CharcterDetails)
				{
					// 親面がEditPartyであれば何もしない
					if (Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.CurrentScene.ParentScene != null
					 && Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.CurrentScene.ParentScene is App.Scene.EditParty)
					{
						// Returning here leaves the description animator untouched; the badge was
						// already refreshed above.
						return;
					}
					mAnimator.ResetTrigger("Description_Hide");
					mAnimator.SetTrigger("Description_Hide");
				}
				else
				{
					mAnimator.ResetTrigger("Description_Hide");
					mAnimator.SetTrigger("Description_Hide");
				}
			}
		}
		public void DispOffMenuTitle()
		{
			this.gameObject.SetActive(false);
		}
		public bool IsActive()
		{
			return this.gameObject.activeSelf;
		}
		/// <summary>
		/// Hides the notice area only; the title and description stay visible.
		/// </summary>
		public void SetBattle()
		{
			mTaskObj.SetActive(false);
		}
		public void SetButtonInteractable(bool flag)
		{
			mButtonInteractable = flag;
		}
	}
}
