/*
 * Drives a paged tutorial or tips dialog. One of the Init overloads loads a tips prefab, from
 * Resources or from an asset bundle, and flattens the TutorialTipsDataList components on it into a
 * per-page image list. A second serialized chain then loads one texture per page and turns it into
 * a sprite. The Init enumerator only finishes once LoadCompleteCallBack sets mIsLoadComplete, so
 * StartTips must be called after it. StartTips picks a group, takes over the scene's back-button
 * handler and opens the window. The Next and Back buttons step mCurrentPage and redraw through
 * setPageData, and Close plays the close animation, restores the back handler and hides the object
 * once the Hide state is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using System;
using System.Xml.Serialization;

namespace App
{
	public class TutorialDialogCtrl : MonoBehaviour
	{
	    /// <summary>
	    /// Set by the TUTORIAL_TYPE overload of Init. The TIPS_TYPE overload stores INVALID, which
	    /// StartTips treats as not needing a pause.
	    /// </summary>
	    TutorialManager.TUTORIAL_TYPE mType;
		/// <summary>
		/// Instance produced by the prefab load. Its TutorialTipsDataList components supply all
		/// page data, and OnDestroy destroys it.
		/// </summary>
		GameObject mTutorialPrefab;

		/**
		 * UI.
		 */
		Animator mAnimator;
		Text mTipsTxt;
		Text mBtnTxt;
		Text mBackBtnTxt;
		Text mPageTxt;
		Image mTipsImgae;

		/// <summary>
		/// True from StartTips until WaitClose sees the close animation reach the Hide state.
		/// </summary>
		public bool IsDisp;

		/// <summary>
		/// One entry per page of one tips group. index is the group (component order on the
		/// prefab), page is the position within it, and sprite is filled later by
		/// PreLoadCompleteCallBack.
		/// </summary>
		class ImageList
		{
			public int index;
			public int page;
			public Zenlavan.AssetBundleHandleBase ABundle;
			public string textureName;
			public Sprite sprite;
		}
		bool mIsLoadComplete;
		/// <summary>
		/// When true, both the prefab and every page texture are loaded from Resources whatever the
		/// tips data reports.
		/// </summary>
		public bool mIsBuildInLoad;

		/// <summary>
		/// Flat page list built by the prefab load callback. PreLoadCompleteCallBack addresses it
		/// by position and setPageData by its (index, page) pair.
		/// </summary>
		List<ImageList> mImageList = new List<ImageList>();

		TutorialTipsDataList[] mTipsList;

		/// <summary>
		/// Group chosen by StartTips, used as an index into mTipsList.
		/// </summary>
		int mCurrentIndex;
		/// <summary>
		/// Zero-based page within the group. mMaxPage is the group's page count, so shown pages run
		/// from 0 to mMaxPage - 1, and reaching mMaxPage means the dialog closes.
		/// </summary>
		int mCurrentPage;
		int mMaxPage = 0;

		string mTitleID;

		/// <summary>
		/// When set, setPageData hides the Next button's Pos child on the last page.
		/// </summary>
		bool mbTipsMode;

		Button	mButtonNext;
		Button	mButtonBack;
		/// <summary>
		/// Pos children of the two buttons; setPageData toggles these rather than the buttons
		/// themselves.
		/// </summary>
		Transform	mNextDisp;
		Transform	mBackDisp;

		/// <summary>
		/// Every UI part is resolved by hierarchy path, so renaming a child in the prefab breaks
		/// these lookups. The window starts inactive and both button handlers are registered once
		/// here.
		/// </summary>
		void Awake()
		{
			mImageList.Clear();

			mButtonNext = gameObject.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Normal_Child").GetComponent<Button>();
			mTipsTxt    = gameObject.transform.FindChild("UI_Layout_Window/Content/Text").GetComponent<Text>();
			mPageTxt    = gameObject.transform.FindChild("UI_Layout_Window/Content/Title/Text").GetComponent<Text>();
			mBtnTxt     = gameObject.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Normal_Child/Pos/Text").GetComponent<Text>();
			mTipsImgae  = gameObject.transform.FindChild("UI_Layout_Window/Content/TPS_Img").GetComponent<Image>();
			mAnimator   = gameObject.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();

			gameObject.SetActive(false);

			//-------------.
			Zenlavan.SingletonGO<Zenlavan.UIManager>.Instance.SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, mButtonNext.gameObject, OnButtonClick, null, null );

            mButtonBack = gameObject.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Normal_Child_Back").GetComponent<Button>();
            Zenlavan.SingletonGO<Zenlavan.UIManager>.Instance.SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, mButtonBack.gameObject, OnBackButtonClick, null, null);

			mBackBtnTxt = gameObject.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Normal_Child_Back/Pos/Text").GetComponent<Text>();


			mNextDisp = mButtonNext.transform.FindChild("Pos");
			mBackDisp = mButtonBack.transform.FindChild("Pos");


		}

		void Update()
		{

		}

		/// <summary>
		/// Destroys the instantiated tips prefab and drops the references to the page data.
		/// </summary>
		void OnDestroy()
		{
			if (mTutorialPrefab != null)
			{
				GameObject.Destroy(mTutorialPrefab);

				mTutorialPrefab = null;
			}

			mImageList.Clear();
			mTipsList = null;
		}

		#region LOAD.
		/// <summary>
		/// Loads the prefab named TIPS_ followed by the enum name. The returned enumerator ends
		/// only after every page texture has also loaded.
		/// </summary>
		public Zenlavan.EnhancedEnumerator Init(TutorialManager.TUTORIAL_TYPE type)
		{
			mType = type;
			mIsLoadComplete = false;

			return SetUpTypeLoad(type.ToString()).AsEnhanced();
		}

		/// <summary>
		/// Same load as the TUTORIAL_TYPE overload, keyed by the tips enum name, but mType becomes
		/// INVALID, so StartTips never requests a pause for it.
		/// </summary>
		public Zenlavan.EnhancedEnumerator Init(TutorialManager.TIPS_TYPE type)
		{
			mType = TutorialManager.TUTORIAL_TYPE.INVALID;
			mIsLoadComplete = false;

			return SetUpTypeLoad(type.ToString()).AsEnhanced();
		}

		/// <summary>
		/// Uses Resources when built-in loading is on or the tips data reports the prefab locally,
		/// taking the ExtendPrefab folder when checkExtendPrefab says so. Otherwise it loads
		/// tutorial/prefab/TIPS_&lt;type&gt;.assetbundle. Either way the prefab is parented under
		/// the parent of the UIRootMain content.
		/// </summary>
		IEnumerator SetUpTypeLoad(string type)
		{
			var serializer = Zenlavan.CoroutineManager.BeginSerializer();

			//ちゅーとりあるどいするのぷれはぶ.
			serializer.Add(
				(mIsBuildInLoad || LocalSystem<NowLoading>.Instance.m_TipsData.checkPrefab(type)) ?
				Zenlavan.ResourceLoader.LoadPrefabFromResources("UI/Common/Tutorial/" + (LocalSystem<NowLoading>.Instance.m_TipsData.checkExtendPrefab("TIPS_" + type) ? "ExtendPrefab" : "Prefab"), "TIPS_" + type, Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true) : 
				Zenlavan.ResourceLoader.LoadPrefab("tutorial/prefab/TIPS_" + type + ".assetbundle", "TIPS_" + type, Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), 
			(obj) =>
			{
				mTutorialPrefab = obj as GameObject;

				mTipsList = mTutorialPrefab.GetComponents<TutorialTipsDataList>();

				// Flattens every group into mImageList. For example, two components holding 3 and
				// 2 entries give (index, page) pairs (0,0), (0,1), (0,2), (1,0) and (1,1).
				int index = 0;
				int page = 0;
				foreach (TutorialTipsDataList prefabItem in mTipsList)
				{
					foreach (var item in prefabItem.mTutorialTipsData)
					{
						ImageList item2 = new ImageList();
						item2.index = index;
						item2.page = page;
						item2.textureName = item.mImageName;
						mImageList.Add(item2);
						page++;
					}

					index++;
					page = 0;
				}

				return null;
			});

			serializer.AsStart("TutorialDialogCtrl", PreLoadCompleteCallBack);

			// Polls once per frame until LoadCompleteCallBack, run after the texture chain, sets
			// the flag.
			while (!mIsLoadComplete)
			{
				yield return null;
			}
		}
		#endregion

		#region LOAD.
		/// <summary>
		/// Loads a prefab by its exact name, with no TIPS_ prefix, and leaves mType as any earlier
		/// Init set it.
		/// </summary>
		public Zenlavan.EnhancedEnumerator Init(string prefabname)
		{
			mIsLoadComplete = false;

			return SetUpLoad(prefabname).AsEnhanced();
		}

		/// <summary>
		/// Same flow as SetUpTypeLoad, with prefabname used unchanged for the local checks, the
		/// Resources asset name and the bundle path.
		/// </summary>
		IEnumerator SetUpLoad(string prefabname)
		{
			var serializer = Zenlavan.CoroutineManager.BeginSerializer();

			//ちゅーとりあるどいするのぷれはぶ.
			serializer.Add(
				(mIsBuildInLoad || LocalSystem<NowLoading>.Instance.m_TipsData.checkPrefab(prefabname)) ?
				Zenlavan.ResourceLoader.LoadPrefabFromResources("UI/Common/Tutorial/" + (LocalSystem<NowLoading>.Instance.m_TipsData.checkExtendPrefab(prefabname) ? "ExtendPrefab" : "Prefab"), prefabname, Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true) : 
				Zenlavan.ResourceLoader.LoadPrefab("tutorial/prefab/" + prefabname + ".assetbundle", prefabname, Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), 
			(obj) =>
			{
				mTutorialPrefab = obj as GameObject;

				mTipsList = mTutorialPrefab.GetComponents<TutorialTipsDataList>();

				int index = 0;
				int page = 0;
				foreach (TutorialTipsDataList prefabItem in mTipsList)
				{
					foreach (var item in prefabItem.mTutorialTipsData)
					{
						ImageList item2 = new ImageList();
						item2.index = index;
						item2.page = page;
						item2.textureName = item.mImageName;
						mImageList.Add(item2);
						page++;
					}

					index++;
					page = 0;
				}

				return null;
			});

			serializer.AsStart("TutorialDialogCtrl", PreLoadCompleteCallBack);

			while (!mIsLoadComplete)
			{
				yield return null;
			}
		}
		#endregion

		//プリフェッチロードComp
		object PreLoadCompleteCallBack(object arg1)
		{
			// Queues one texture load per page in mImageList order. Each callback advances the
			// captured index counter exactly once, including the missing-bundle path, so the
			// counter only matches the right entry if the callbacks fire in the order the loads
			// were added.
			var serializer = Zenlavan.CoroutineManager.BeginSerializer();

			int index = 0;
			foreach (var item in mImageList)
			{
				// Local textures come from Resources under UI/Common/Tutorial/Texture; all others
				// come from a per-texture asset bundle under textures/tutorialtips.
				if (mIsBuildInLoad || LocalSystem<NowLoading>.Instance.m_TipsData.checkTexture(item.textureName))
				{
					serializer.Add(LoadResourceTexture(item.textureName),
					(handle_) =>
					{
						var tmpTex = handle_ as Texture2D;
						if (tmpTex != null)
						{
							// Vector2.zero puts the sprite's pivot at its bottom-left corner. If
							// the load returned no texture, the entry keeps a null sprite but the
							// counter still advances.
							mImageList[index].sprite = Sprite.Create(tmpTex, new Rect(0, 0, (float)tmpTex.width, (float)tmpTex.height), Vector2.zero);
						}
						index++;

						return null;
					});
				}
				else
				{
					serializer.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF("textures/tutorialtips/" + item.textureName + ".assetbundle"),
					(handle_) =>
					{
						var temp = handle_ as Zenlavan.AssetBundleHandleBase;
						if (temp == null)
						{
							// A missing bundle leaves this page without a sprite and the chain
							// carries on, so LoadCompleteCallBack still runs.
							index++;
							return null;
						}

						// The bundle handle is kept on the entry, and the texture is loaded from
						// it under the entry's texture name.
						mImageList[index].ABundle = temp;
						var tmpLoad = mImageList[index].ABundle.LoadAsset<Texture2D>(mImageList[index].textureName);
						var tmpObj = tmpLoad.Asset as Texture2D;
						mImageList[index].sprite = Sprite.Create((Texture2D)tmpObj, new Rect(0, 0, (float)((Texture2D)tmpObj).width, (float)((Texture2D)tmpObj).height), Vector2.zero);
						index++;

						return null;
					});
				}
			}

			// LoadCompleteCallBack is handed to this chain, and it releases the wait loop in
			// SetUpLoad or SetUpTypeLoad.
			serializer.AsStart("TutorialDialogCtrl_Imgae", LoadCompleteCallBack);

			return null;
		}

		Zenlavan.EnhancedEnumerator LoadResourceTexture(string texName)
		{
			return _LoadResourceTexture(texName).AsEnhanced();
		}

		/// <summary>
		/// Wraps Resources.Load in an EndEnumerator so the loaded object reaches the serializer
		/// callback as its handle. A missing texture arrives there as null.
		/// </summary>
		IEnumerator _LoadResourceTexture(string texName)
		{
			yield return new Zenlavan.EndEnumerator(Resources.Load("UI/Common/Tutorial/Texture/" + texName));
		}

		//ロード完了.
		object LoadCompleteCallBack(object arg1)
		{
			mIsLoadComplete = true;

			return null;
		}

		/// <summary>
		/// Advances one page and closes when that steps past the last one. With mMaxPage 3, Next on
		/// page 2 makes mCurrentPage 3, which equals mMaxPage and calls Close. The early return
		/// ignores further taps while the close animation plays.
		/// </summary>
		object OnButtonClick(GameObject target, object[] param)
		{
            if (mMaxPage == mCurrentPage) 
            {
                return null;
            }

			SoundPlayer.OK();

			mCurrentPage++;

			if (mMaxPage == mCurrentPage) 
			{
				Close();
			}
			else
			{
				setPageData();
            }

            return null;
		}

		/// <summary>
		/// Does nothing on the first page; otherwise it steps back one page and redraws.
		/// </summary>
		object OnBackButtonClick(GameObject target, object[] param)
		{
			if( mCurrentPage == 0 ) 
			{
				return null;
			}

			SoundPlayer.OK();

			mCurrentPage--;

			setPageData();

            return null;
		}


        /// <summary>
        /// Redraws the text, title, button labels, arrow visibility and image for mCurrentIndex and
        /// mCurrentPage, so both must be in range for mTipsList.
        /// </summary>
        void setPageData () 
        {
            TutorialTipsData _TipsData = mTipsList[mCurrentIndex].mTutorialTipsData[mCurrentPage];
            Zenlavan.LocalizedTextMapper _Locale = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
            //Tipsテキスト.
            string _TipsText = _Locale.GetText("5200." + _TipsData.mTipsID);
            //特殊文字変換.
            if (string.IsNullOrEmpty(_TipsText) != true)
            {
                // Localized tips text marks line breaks with the literal characters [\n] and
                // spaces with [sp]; these are swapped for CRLF and a real space.
                if (_TipsText.IndexOf("[\\n]") != -1)
                    _TipsText = _TipsText.Replace("[\\n]", "\r\n");
                if (_TipsText.IndexOf("[sp]") != -1)
                    _TipsText = _TipsText.Replace("[sp]", " ");
            }
            mTipsTxt.text = _TipsText;

            //Titleテキスト.
            string _TitleText = _Locale.GetText("5200." + mTitleID) + string.Format("【{0}/{1}】", mCurrentPage + 1, mMaxPage);
            // The title gets a one-based counter appended. For example, page 0 of 3 shows 【1/3】.
            mPageTxt.text = _TitleText;

            // On the last page the forward button reads END instead of NEXT, matching
            // OnButtonClick closing on that tap.
            if (mMaxPage - 1 == mCurrentPage)
            {
                mBtnTxt.text = _Locale.GetText("5200.DIALOG_Tutorial_Button_END");
            }
            else
            {
                mBtnTxt.text = _Locale.GetText("5200.DIALOG_Tutorial_Button_NEXT");
            }
        mBackBtnTxt.text = _Locale.GetText("5200.DIALOG_Tutorial_Button_Back");


			//ページ送りの非表示化.
			if (mbTipsMode)
			{
				if (mMaxPage - 1 == mCurrentPage)
				{
					if (mNextDisp.gameObject.activeSelf)
						mNextDisp.gameObject.SetActive(false);
				}
				else
				{
					if (!mNextDisp.gameObject.activeSelf)
						mNextDisp.gameObject.SetActive(true);
				}

			}



			// The back arrow is hidden only on the first page. The activeSelf checks skip
			// SetActive calls when the state is already right.
			if (mCurrentPage == 0)
			{
				if (mBackDisp.gameObject.activeSelf)
					mBackDisp.gameObject.SetActive(false);
			}
			else
			{
				if (!mBackDisp.gameObject.activeSelf)
					mBackDisp.gameObject.SetActive(true);
			}



            // Looks up the sprite by group and page rather than by list position. A page whose
            // texture failed to load shows a null sprite.
            Sprite sprite = mImageList.Find(x => x.index == mCurrentIndex && x.page == mCurrentPage).sprite;
            mTipsImgae.sprite = sprite;
        }

		/// <summary>
		/// Must follow a completed Init, since it reads mTipsList. index selects the
		/// TutorialTipsDataList component, that is, the group.
		/// </summary>
		public void StartTips( int index = 0, bool bTipsMode = false)
		{
	        // In Home, the current back-button callback is saved for Close to restore. In Battle
	        // the handler is only set, and Close clears it later.
	        App.Scene.Home home = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Home>();
	        if (home)
			{
	        	mOldBackBtnCB = home.GetBackButtonCB();
	            home.SetTutorialBackBtnHandler( OnBackButton );
	        }
			else
			{
				App.Scene.Battle battle = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Battle>();
				if (battle)
				{
					battle.SetBackBtnHandler(OnBackButton);
				}
			}

			// 戦闘中は多重タップ防止
			bool bNeedPause = false;

			IsDisp = true;


			mCurrentIndex = index;
			mCurrentPage = 0;

			mbTipsMode = bTipsMode;

			mMaxPage = mTipsList[ mCurrentIndex ].mTutorialTipsData.Count;
			mTitleID = mTipsList[ mCurrentIndex ].mTitleID;

			// Only these three tutorial types pause the game. Other types, and every dialog opened
			// through the TIPS_TYPE overload, open without pausing.
			if (mType == TutorialManager.TUTORIAL_TYPE.TUTORIAL ||
				mType == TutorialManager.TUTORIAL_TYPE.BATTLE_BOSS ||
				mType == TutorialManager.TUTORIAL_TYPE.BATTLE_STORY)
			{

				bNeedPause = true;
			}

	        Open(bNeedPause);
		}


		Zenlavan.UIManager.EventCallback mOldBackBtnCB;
		/// <summary>
		/// The back key closes the dialog, and true is returned to whichever scene invoked the
		/// handler.
		/// </summary>
		object OnBackButton(GameObject target, object[] cbParams)
		{
			Close();
			return true;
		}

	    void Open(bool isPause)
		{
			if (isPause)
			{
	            PauseBase.ReqPause(true);
			}

			gameObject.SetActive(true);

			// Resetting the trigger before setting it clears any pending Open trigger. setPageData
			// then fills in the first page.
			mAnimator.ResetTrigger("Open");
			mAnimator.SetTrigger("Open");

			setPageData();
	    }

		void Close()
		{
			// Undoes the back-button takeover from StartTips, then runs WaitClose on the
			// CoroutineManager object rather than on this one.
			App.Scene.Home home = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Home>();
			if (home)
			{
				home.SetBackBtnHandler(mOldBackBtnCB);
			}
			else
			{
				App.Scene.Battle battle = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Battle>();
				if (battle)
				{
					battle.ClearBackBtnCB();
				}
			}

			mAnimator.ResetTrigger("Close");
			mAnimator.SetTrigger("Close");
			Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCoroutine( WaitClose() );
		}
	
		/// <summary>
		/// Waits for the Hide state, then clears IsDisp, lifts the pause whenever PauseBase reports
		/// one, and deactivates the window.
		/// </summary>
		IEnumerator WaitClose()
		{
			while (CheckCloseAnimeEnd())
			{
				yield return null;
			}

			IsDisp = false;

			if (PauseBase.GetPause())
			{
	            PauseBase.ReqPause(false);
			}

	        gameObject.SetActive(false);
		}

		/// <summary>
		/// Returns true while layer 0 is in any state other than Base Layer.Hide, so WaitClose
		/// keeps looping until that state is entered.
		/// </summary>
		bool CheckCloseAnimeEnd()
		{
			if (mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.Hide"))
			{
				return false;
			}

			return true;
		}
	}
}
