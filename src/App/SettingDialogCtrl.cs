/*
 * Runs a settings dialog for sound volume, push notifications and battle cut-ins. createInstance
 * loads a prefab, attaches this component to it and calls initializeObject, which finds the UI
 * parts by name; initSetting then fills the fields from a clone of the ConfigManager cache and
 * wires the toggles. OpenDialog starts the open animation, which sets the state to Active. While
 * Active, Update polls the two sliders and pushes any change through the volume properties into
 * the config copy and the sound manager. Finish plays the close animation and, in a separate
 * serial chain, applies and saves the copy, calls the end callback and sets the push tag.
 */
using System;
using UnityEngine;
using System.Collections;
using Zenlavan;
using AnimationOrTween;
using System.Collections.Generic;
using App;
using App.Scene;
using UnityEngine.UI;

namespace App
{
    public class SettingDialogCtrl : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Update acts only in Active. NONE is an alias of Idle, both 0.
        /// </summary>
        public enum State
        {
            Idle = 0,
            Open,
            Active,
            End,
            NONE = Idle
        }

        /// <summary>
        /// Assigned only in createInstance's load callback. isCreateInstance and getInstance read
        /// it.
        /// </summary>
        private static SettingDialogCtrl m_instance = null;

        public State m_State;
        
        private RectTransform m_ContentRoot;
        private GameObject m_MenuSetTopGameObject;
        private Animator m_Animator;

        private GameObject m_MenuSetButtonObject;

        #region システム設定
        private Transform m_SystemSettingTrn;
        private Slider mBGMSlider;
        private Slider mSESlider;
        private ToggleGroup mPushToggleGroup;
        private Toggle mPushToggleOn;
        private Toggle mPushToggleOff;

        /// <summary>
        /// The default true is overwritten from the config by initSetting. The field is read back
        /// through mPushEnable.
        /// </summary>
        private bool _pushEnable = true;
        #endregion


        #region 戦闘設定
        private Transform m_BattleSettingTrn;
        private Button mButtonKeyConfig;
        private ToggleGroup mCutinToggleGroup;
        private Toggle mCutinToggleOn;
        private Toggle mCutinToggleOff;

        private bool _cutinEnable = true;
        #endregion

        private ToggleGroup mTabToggleGroup;
        private Toggle mTabSystem;
        private Toggle mTabBattle;
        
        private Button m_CloseButton;
        private Action m_EndCallback;

        /// <summary>
        /// Working copy of the config that the property setters edit. Finish applies and saves it.
        /// It stays null if initSetting returns early because a slider was not found.
        /// </summary>
        private ConfigSave mConfigSave;

        /// <summary>
        /// Volumes are stored in tenths, so 7 means 0.7 on the slider.
        /// </summary>
        private int _bgmVolume;
        private int _seVolume;

        public LocalizedTextMapper mTextMap;
		#endregion

		#region Methods
		#region Setter/Getter
		
        /// <summary>
        /// The setter rounds to the nearest tenth and writes the result to the config copy, the
        /// sound manager and the slider. Example: a slider at 0.46 gives RoundToInt(4.6)=5, so 0.5
        /// is stored and the slider snaps to 0.5. On the next Update 0.5 equals 0.5, so the setter
        /// is not called again.
        /// </summary>
        private float mBGMVolume
        {
            get
            {
                return _bgmVolume / 10f;
            }
            set
            {
                _bgmVolume = Mathf.RoundToInt(value * 10);

                mConfigSave.bgm_volume = _bgmVolume;

                float bgm_vol = _bgmVolume / 10f;
                Zenlavan.SingletonGO<AppSoundManager>.Instance.SetVolumeBGM(bgm_vol);

                mBGMSlider.value = bgm_vol;
            }
        }

        /// <summary>
        /// Same tenths rounding and three-way write as mBGMVolume, for sound effects.
        /// </summary>
        private float mSEVolume
        {
            get
            {
                return _seVolume / 10f;
            }
            set
            {
                _seVolume = Mathf.RoundToInt(value * 10);

                mConfigSave.se_volume = _seVolume;

                float se_vol = _seVolume / 10f;
                Zenlavan.SingletonGO<AppSoundManager>.Instance.SetVolumeSE(se_vol);

                mSESlider.value = se_vol;
            }
        }

        /// <summary>
        /// The setter mirrors the value into mConfigSave so that Finish applies it. The getter
        /// reads only the backing field.
        /// </summary>
        private bool mPushEnable
        {
            get
            {
                return _pushEnable;
            }
            set
            {
                _pushEnable = value;
                mConfigSave.push_enable = _pushEnable;
            }
        }

        private bool mCutinEnable
        {
            get
            {
                return _cutinEnable;
            }
            set
            {
                _cutinEnable = value;
                mConfigSave.cutin_enable = _cutinEnable;
            }
        }

        #endregion

        public static bool isCreateInstance()
        {
            return (m_instance != null);
        }

        public static SettingDialogCtrl getInstance()
        {
            return m_instance;
        }

        /// <summary>
        ///  ダイアログの作成
        /// </summary>
        public static void createInstance(Action callback)
        {
            // If an instance already exists, the callback runs at once and nothing is loaded.
            // Otherwise the callback runs only after the prefab loads, under the parent of the
            // UIRootMain content root.
            if (m_instance != null)
            {
                if (callback != null) { callback(); }
                return; //既に作成しているなら何もしない
            }
            var parent = UIManager.GetInstance().GetRootContent("UIRootMain").parent; // ポップアップ階層。UIRootMain直下のContentRootではない
            var res_path = "UI_Canvas_Menu_Setting";
            CoroutineManager.BeginSerializer()
				.Add(
					ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", res_path, parent)
					, (asset) =>
					{
						// If the loaded asset is not a GameObject, the callback is not invoked and
						// m_instance stays null.
						var obj = asset as GameObject;
						if(null == obj)
						{
							return null;
						}
						Zenlavan.SingletonGO<ShareBundleManager>.Instance.AddData(obj);
						// The component is added to the loaded prefab root at runtime, so
						// initializeObject searches from that root.
						m_instance = obj.AddComponent<SettingDialogCtrl>();
						m_instance.initializeObject();
						m_instance.m_State = State.Idle;
						if(null != callback){callback();}
						return null;
					}
				)
			.AsStart();
        }

        /// <summary>
        /// Reparents m_instance rather than this. The two are the same object once the singleton
        /// exists.
        /// </summary>
        public void setParent(Transform parent)
        {
            m_instance.transform.SetParent(parent);
        }

        /// <summary>
        /// オブジェクトコンポーネントの取得
        /// </summary>
        protected void initializeObject()
        {
            // Every later lookup goes through m_Animator.transform, so the animator child must
            // exist before the other parts can be found.
            m_MenuSetTopGameObject = this.gameObject;

            m_Animator = setObject<Animator>(m_MenuSetTopGameObject.transform, "UI_Layout_Quest_Category");
            if (m_Animator != null)
            {
                // The background and label children under the animator are hidden.
                var bg = m_Animator.transform.FindChild("UI_Parts_BG_Child");
                if (bg != null)
                {
                    bg.gameObject.SetActive(false);
                }
                var txt = m_Animator.transform.FindChild("UI_Parts_Label_Child");
                if (txt != null)
                {
                    txt.gameObject.SetActive(false);
                }
            }
            else
            {
                AppDbg.Debug.LogError("m_Animator is not found");
            }

            SettingDialogCtrl self = this;

            #region システム設定
            // The path uses a full-width underscore, which must match the hierarchy name exactly.
            m_SystemSettingTrn = m_Animator.transform.FindChild("Content/Set＿System");
            if (m_SystemSettingTrn != null)
            {
                Transform trn = null;

                trn = m_SystemSettingTrn.FindChild("BGM");
                mBGMSlider = setObject<Slider>(trn, "Slider");

                trn = m_SystemSettingTrn.FindChild("SE");
                mSESlider = setObject<Slider>(trn, "Slider");

                trn = m_SystemSettingTrn.FindChild("Push");
                // The toggle group and both toggles are looked up under the same Push node, and
                // initSetting later binds them together.
                mPushToggleGroup = setObject<ToggleGroup>(trn, "Btn_Choice");
                mPushToggleOn = setObject<Toggle>(trn, "Tab_ON");
                mPushToggleOff = setObject<Toggle>(trn, "Tab_OFF");
            }
            else
            {
                AppDbg.Debug.LogError("m_SystemSettingTrn is not found");
            }
            #endregion

            #region 戦闘設定
            m_BattleSettingTrn = m_Animator.transform.FindChild("Content/Set＿Battle");
            if (m_BattleSettingTrn != null)
            {
                Transform trn = null;

                trn = m_BattleSettingTrn.FindChild("ButtonChange");
                mButtonKeyConfig = setObject<Button>(trn, "UI_Parts_Btn_OK_Child");

                trn = m_BattleSettingTrn.FindChild("CutIn");
                mCutinToggleGroup = setObject<ToggleGroup>(trn, "Btn_Choice");
                mCutinToggleOn = setObject<Toggle>(trn, "Tab_ON");
                mCutinToggleOff = setObject<Toggle>(trn, "Tab_OFF");
            }
            else
            {
                AppDbg.Debug.LogError("m_BattleSettingTrn is not found");
            }
            #endregion

            #region Button
            // Only the close button is wired here. Its label comes from getText, and a click goes
            // to onButtonCallback.
            var btn_parent = m_Animator.transform.FindChild("Content/Btn_Set/Btn_One");

            if (btn_parent != null)
            {
                //閉じるボタン
                m_CloseButton = setObject<Button>(btn_parent, "UI_Parts_Btn_NO_Child");
                if (m_CloseButton != null)
                {
                    UIManager.GetInstance().SetButtonEvent(
                        UIManager.LibraryType.uGUI,
                        m_CloseButton.gameObject,
                        self.onButtonCallback);

                    m_CloseButton.GetComponentInChildren<UnityEngine.UI.Text>().text = self.getText("Setting_Close");
                }
            }
            #endregion

            {
                var trn = m_Animator.transform.FindChild("Content");
                if (trn != null)
                {
                    // The Tab_All group holds the System and Battle tab toggles, which initSetting
                    // registers into it.
                    var toggle_group = mTabToggleGroup = setObject<ToggleGroup>(trn, "Tab_All");
                    if (toggle_group != null)
                    {
                        mTabSystem = setObject<Toggle>(toggle_group.transform, "Tab_System");
                        mTabBattle = setObject<Toggle>(toggle_group.transform, "Tab_Battle");
                    }
                }
            }

            // Runs last because it needs the sliders and toggles found above.
            initSetting();
        }

        /// <summary>
        /// Clears the Home sub-scene's back-button callback when Home is present, then closes
        /// through Finish. Returns null.
        /// </summary>
        public object onButtonCallback(GameObject target, object cbParam)
        {
            Home scene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();
            if (scene)
            {
                scene.ClearBackBtnCB();
            }

            Finish();
            return null;
        }

        private void Update()
        {
            switch (m_State)
            {
                case State.Idle:
                    {
                    }
                    break;
                case State.Open:
                    {
                    }
                    break;
                case State.Active:
                    {
                        // The sliders are polled here instead of using change events. The
                        // properties round to tenths, so the values settle after one write.
                        if (mBGMSlider != null && mSESlider != null)
                        {
                            if (mBGMVolume != mBGMSlider.value)
                            {
                                mBGMVolume = mBGMSlider.value;
                            }

                            if (mSEVolume != mSESlider.value)
                            {
                                mSEVolume = mSESlider.value;
                            }
                        }
                    }
                    break;
                case State.End:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// テキストデータを取得する
        /// </summary>
        public string getText(string aID)
        {
            // The mapper is fetched once and cached. Keys get the prefix "5000.", so
            // "Setting_Close" becomes "5000.Setting_Close". With no mapper the result is an empty
            // string.
            if (mTextMap == null)
            {
                mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
            }

            if (mTextMap != null)
            {
                return mTextMap.GetText("5000." + aID);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns default(T) and logs when parent is null or no descendant has the name. The
        /// search covers parent itself and inactive children. With duplicate names, Array.Find
        /// returns the first match.
        /// </summary>
        protected T setObject<T>(Transform parent, string name)
        {
            if (parent == null)
            {
                AppDbg.Debug.LogError(string.Format("{0} parent is not found. ", name));
                return default(T);
            }

            var children = parent.GetComponentsInChildren<Transform>(true);

            // Names are compared exactly and case-sensitively.
            var trn = Array.Find(children, obj => obj.name == name);
            if (trn != null)
            {
                return trn.GetComponent<T>();
            }

            AppDbg.Debug.LogError(string.Format("{0} / {1} object is not found.", parent.name, name));
            return default(T);
        }

        /// <summary>
        /// Assigns the group and registers the toggle, then adds a listener that forwards isOn.
        /// Both toggleGroup and toggle must be non-null.
        /// </summary>
        protected void setToggle(ToggleGroup toggleGroup, Toggle toggle, Action<bool> onCallback)
        {
            toggle.group = toggleGroup;
            toggleGroup.RegisterToggle(toggle);
            toggle.onValueChanged.AddListener(isOn => onCallback(isOn));
        }

        private void initSetting()
        {
            // Without both sliders, nothing is loaded or wired, and mConfigSave stays null.
            if (mBGMSlider == null || mSESlider == null)
            {
                return;
            }

            // A clone is used, so edits do not reach the cache until Finish applies them.
            mConfigSave = (ConfigSave)Zenlavan.SingletonGO<ConfigManager>.Instance.Cache.Clone();
            _bgmVolume = mConfigSave.bgm_volume;
            _seVolume = mConfigSave.se_volume;
            _pushEnable = mConfigSave.push_enable;
            _cutinEnable = mConfigSave.cutin_enable;

            // The backing fields and sliders are set directly, so the sound manager is not called
            // here. The state is Idle, so Update does not poll yet.
            mBGMSlider.value = _bgmVolume / 10f;
            mSESlider.value = _seVolume / 10f;


            // Each listener reacts only when its toggle turns on and the stored value differs.
            // Example: with push enabled, setting Tab_ON below fires the listener, but mPushEnable
            // is already true, so no sound plays and nothing changes.
            setToggle(mPushToggleGroup, mPushToggleOn, (isOn) =>
            {
                if (isOn && mPushEnable == false)
                {
                    SoundPlayer.SELECT();
                    mPushEnable = true;
                }
            });
            setToggle(mPushToggleGroup, mPushToggleOff, (isOn) =>
            {
                if (isOn && mPushEnable == true)
                {
                    SoundPlayer.SELECT();
                    mPushEnable = false;
                }
            });

            // Runs after the listeners are registered, so the group turns the opposite toggle off.
            if (mPushEnable)
            {
                mPushToggleOn.isOn = true;
            }
            else
            {
                mPushToggleOff.isOn = true;
            }


            // Unity's bool conversion skips this when the button was not found.
            if(mButtonKeyConfig)
            {
                mButtonKeyConfig.onClick.AddListener(() =>
                {
                    onBtnKeyConfig();
                });
            }
            
            #region CutIn
            // Cut-in toggles follow the same rule as push: sound and change only on a real switch.
            setToggle(mCutinToggleGroup, mCutinToggleOn, (isOn) =>
            {
                if (isOn && mCutinEnable == false)
                {
                    SoundPlayer.SELECT();
                    mCutinEnable = true;
                }
            });
            setToggle(mCutinToggleGroup, mCutinToggleOff, (isOn) =>
            {
                if (isOn && mCutinEnable == true)
                {
                    SoundPlayer.SELECT();
                    mCutinEnable = false;
                }
            });

            if (mCutinEnable)
            {
                mCutinToggleOn.isOn = true;
            }
            else
            {
                mCutinToggleOff.isOn = true;
            }
            #endregion

            #region Toggle
            {
                // The tab toggles only play a select sound. Nothing in this method switches the
                // panels.
                setToggle(mTabToggleGroup, mTabSystem, isOn =>
                {
                    if (isOn)
                    {
                        SoundPlayer.SELECT();
                    }
                });
                setToggle(mTabToggleGroup, mTabBattle, isOn =>
                {
                    if (isOn)
                    {
                        SoundPlayer.SELECT();
                    }
                });
            }
            #endregion
        }

        /// <summary>
        /// Only logs the click.
        /// </summary>
        public void onBtnKeyConfig()
        {
            AppDbg.Debug.Log("onclick onBtnKeyConfig.");
        }

		#region ダイアログの開始と終了

		/// <summary>
		/// Replaces any earlier end callback. The state becomes Active only when OpenDialogCo runs.
		/// </summary>
		public void OpenDialog(Action endCallback = null)
		{
			m_State = State.Open;
			m_EndCallback = endCallback;

			#region 開始演出
			
            var co = CoroutineManager
				.GetInstance()
				.StartCO("OpenSettingDialog", OpenDialogCo());
			
			#endregion
		}
		
		/// <summary>
		/// Button-layout triggers are set first. Open is reset before it is set, so a pending
		/// trigger does not stack.
		/// </summary>
		IEnumerator OpenDialogCo()
		{
			m_Animator.SetTrigger("Btn_One");
			m_Animator.SetTrigger("Btn_Close_Hide");

			m_Animator.ResetTrigger("Open");
			m_Animator.SetTrigger("Open");
			// From here on Update polls the sliders.
			m_State = State.Active;

			yield return new EndEnumerator();
		}
		
		/// <summary>
		/// Setting End stops the slider polling. The loading indicator started here is ended by the
		/// last serial step. The close animation and the save chain run independently, so the end
		/// callback can run before the animation reaches Hide.
		/// </summary>
		public void Finish()
		{
            m_State = State.End;

            SoundPlayer.OK();

            LocalSystem<NowLoading>.Instance.StartLoading_S();

            //終了演出の開始
            var co = CoroutineManager
                .GetInstance()
                .StartCO("CloseSettingDialog", CloseDialogCo());

            #region 不要なばあいは判定必要
            // 演出中でも初期化は行う

            CoroutineManager.BeginSerializer()
                .Add(
                    CoroutineManager.Coroutine(() => Zenlavan.SingletonGO<ConfigManager>.Instance.ApplyConfig(mConfigSave))
                    , null
                )
                .Add(() =>
                {
                    //データの保存処理
                    Zenlavan.SingletonGO<ConfigManager>.Instance.Save();   //直ちに保存する
                    return null;
                })
                .Add(() =>
                {
                    // The callback runs after ApplyConfig and Save have completed.
                    if(m_EndCallback != null)
                    {
                        m_EndCallback();
                    }

                    // Returning to Idle leaves the instance in place for a later OpenDialog.
                    m_State = State.Idle;

                    LocalSystem<NowLoading>.Instance.EndLoading_S();

                    // The push tag follows the saved copy, so it is ON or OFF as the user last
                    // chose.
                    if (mConfigSave.push_enable)
                    {
                        GrowthPush.GetInstance().SetTag("PushNotification", "ON");
                    }
                    else
                    {
                        GrowthPush.GetInstance().SetTag("PushNotification", "OFF");
                    }

                    return null;
                })
                .AsStart("Save Option");
            #endregion
        }

        /// <summary>
        /// Yields one frame so that Close can take effect, then waits until layer 0 is in the Hide
        /// state. If Hide is never reached, the loop keeps running.
        /// </summary>
        IEnumerator CloseDialogCo()
		{
			m_Animator.ResetTrigger("Close");
			m_Animator.SetTrigger("Close");
			yield return null;
			
			while(true)
			{
				var info = m_Animator.GetCurrentAnimatorStateInfo(0);
				if(info.IsName("Hide")){break;}
				yield return null;
			}
			
			yield return new EndEnumerator();
		}
		#endregion
		#endregion
	}
}
