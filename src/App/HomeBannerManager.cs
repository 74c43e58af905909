/*
 * Runs a home-screen banner carousel. ReloadApi queues a banner-info request, and its completion
 * stores the result and can call CreateBanner. CreateBanner clones one hidden template image per
 * Home-category entry under a copy root and starts each texture load. Each Update call, timed with
 * Time.deltaTime, tears everything down while no root is set. Otherwise it polls isDoneReadAll to
 * fade loaded banners in, waits three seconds once all are ready, then plays a one-step slide that
 * wraps positions around the strip. Swipes from the attached CmnSwipe start manual slides, and
 * taps on a banner switch to the gasha, quest or news screen.
 */
using Zenlavan;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using App.Scene;
using static ActionSystemUI;
using App.WebAPI;

namespace App
{
	public class HomeBannerManager : SingletonGO<HomeBannerManager>
	{
		/// <summary>
		/// Bundle path templates: ReadTexture fills {0} with the banner's image name, and
		/// CreateBanner picks one by the entry's State type.
		/// </summary>
		static readonly string UI_BANNER_BUNDLE_EVENT_NAME = "textures/Banner/event/{0}.assetbundle";
		static readonly string UI_BANNER_BUNDLE_GASHA_NAME = "textures/Banner/gasha/{0}.assetbundle";
		static readonly string UI_BANNER_BUNDLE_NEWS_NAME = "textures/Banner/news/{0}.assetbundle";

		/// <summary>
		/// Set when a quest-category banner is tapped, just before the footer switches to the quest
		/// menu; nothing here clears it.
		/// </summary>
		public bool MoveQuestBanner;

		/// <summary>
		/// Scene references captured by SetRootObject: the UI root, the hidden template image, the
		/// parent that holds the clones, the template's width used as spacing between banners, and
		/// the swipe component added to the root.
		/// </summary>
		public class Work
		{
			public GameObject	objUIRoot;
			public GameObject	objBannerSrc;
			public GameObject	objCopyRoot;
			public float		bannerStepX;
			public CmnSwipe		swip;
		}

		/// <summary>
		/// One carousel slot. no is its index in the Home category list, and basePosX its wrapped
		/// slot offset (index times bannerStepX, shifted by each finished slide). fastPisX is the
		/// clone's original local x, and alpha is the fade step that grows on each call while the
		/// image fades in.
		/// </summary>
		public class BannerData
		{
			public int				no;
			public API_GetBannerInfoData.DataList data;
			public float			basePosX;
			public float			fastPisX;
			public GameObject		objBanner;
			public float			alpha;
			public BannerImageReader cmpTexReader;
		}

		/// <summary>
		/// Takes one banner's texture through three stages that isDoneReadAll polls: ReadTexture
		/// registers the request and hides the image, setTexture assigns the sprite once loading is
		/// reported done, and addColorRate fades it in.
		/// </summary>
		public class BannerImageReader
		{
			ActionUI_SpriteLoadSystem.LoadCheck mTexLoad;
			ActionUI_SpriteLoadSystem mLoadSys;
			bool mLoadSet;
			bool mSetTexture;
			string mName;
			string mNameBundle;
			GameObject mObjPic;
			Image mImgPic;

			/// <summary>
			/// Returns false when the object is null or has no Image, so ReadTexture registers no
			/// load for it.
			/// </summary>
			bool setObject(GameObject aPic)
			{
				mObjPic = aPic;
				if (mObjPic == null)
				{
					return false;
				}
				mImgPic = mObjPic.GetComponent<Image>();
				if (mImgPic == null)
				{
					return false;
				}

				mObjPic.SetActive(true);
				return true;
			}

			public bool ReadTexture(string aStrTexName, ActionUI_SpriteLoadSystem aLoadSys, GameObject aPic, string aBundleName)
			{
				// A reader accepts only one request; later calls return false without loading
				// again.
				if (mLoadSet)
				{
					return false;
				}

				if (!setObject(aPic))
				{
					return false;
				}

				if (mTexLoad == null)
				{
					mTexLoad = new ActionUI_SpriteLoadSystem.LoadCheck();
				}

				mName = aStrTexName;
				mNameBundle = string.Format(aBundleName, mName);
				// The flag is raised before the request is issued; isDoneRead treats a lowered
				// flag as finished.
				mTexLoad.isLoadDone = true;
				mLoadSys = aLoadSys;
				mLoadSys.LoadSupportIcon(mName, mNameBundle, mTexLoad);

				// Alpha starts at zero so the banner stays invisible until the fade driven by
				// isDoneReadAll brings it up.
				mImgPic.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				mObjPic.SetActive(true);
				mLoadSet = true;
				return true;
			}

			public bool isEntryRead()
			{
				return mLoadSet;
			}

			public bool isDoneRead()
			{
				if (mTexLoad != null)
				{
					return !mTexLoad.isLoadDone;
				}
				return false;
			}

			public bool isSetTexture()
			{
				return mSetTexture;
			}

			public bool setTexture()
			{
				// Nothing happens until the load has been requested and reported done.
				if (!isEntryRead() || !isDoneRead())
				{
					return false;
				}
				if (mLoadSys.m_PanelIconDic.ContainsKey(mName))
				{
					mImgPic.sprite = mLoadSys.m_PanelIconDic[mName];
				}
				// The flag is set even when no sprite is stored under mName, so the fade still
				// runs over the image's existing sprite.
				mSetTexture = true;
				return true;
			}

			/// <summary>
			/// Adds aRate to the current alpha and clamps the sum to 0..1, so repeated calls
			/// accumulate.
			/// </summary>
			public void addColorRate(float aRate)
			{
				if (mImgPic)
				{
					Color wk = mImgPic.color;
					wk.a = Mathf.Clamp(wk.a + aRate, 0.0f, 1.0f);
					mImgPic.color = wk;
				}
			}
		}

		/// <summary>
		/// When false, onBtnEvent_Swaip ignores both swipes and taps.
		/// </summary>
		public bool IsButtonInteractable = true;
		protected Work mWork = new Work();
		protected enum eStatus
		{
			Wait,
			Slide,
		}
		/// <summary>
		/// Wait counts up to an automatic slide; Slide plays the eased step animation one frame per
		/// Update.
		/// </summary>
		protected eStatus mStatus;
		private eStatus mStatusBack;
		protected float mWaitSec;
		/// <summary>
		/// Seconds of fully loaded display before an automatic left slide.
		/// </summary>
		private float mWaitMax = 3.0f;
		/// <summary>
		/// Signed distance of the current slide: minus bannerStepX for a left slide, plus for a
		/// right one.
		/// </summary>
		protected float mTargetDic;
		protected int mSlideFrame;
		/// <summary>
		/// Frame count of a slide; SetSlide sets it to 15 before each slide starts.
		/// </summary>
		private int mSlideFrameMax = 8;

		List<BannerData> mBannerList = new List<BannerData>();
		GameObject mHitObj;
		/// <summary>
		/// Runs the action on the named child, a slash path included, only when the parent, the
		/// name and the child all exist, so a missing path is skipped silently.
		/// </summary>
		System.Action<GameObject, string, System.Action<GameObject>> FindAction = (aObj, aStr, aAct) =>
		{
			if (aObj && !string.IsNullOrEmpty(aStr))
			{
				Transform wk = aObj.transform.FindChild(aStr);
				if (wk && aAct != null)
				{
					aAct(wk.gameObject);
				}
			}
		};

		#region APIデータ 取得
		/// <summary>
		/// Set by ReloadApi; when true, the API completion rebuilds the banners.
		/// </summary>
		bool mRequestCreateBanner;
		System.Action mCallBack;
		private EnhancedEnumerator ApiCallError_GetBannerInfoData(string result_info, int result_code)
		{
			// ここは自由に記述して構いません。
			return null;
		}
		public CoroutineManager.Serializer AccessSerializer_GetBannerInfoData(CoroutineManager.Serializer serializer)
		{
			API_GetBannerInfoData api = new API_GetBannerInfoData(ApiCallComplete_GetBannerInfoData, ApiCallError_GetBannerInfoData);


			return serializer.Add(CoroutineManager.Coroutine(() => api.CallCoroutine()));
		}
		private void ApiCallComplete_GetBannerInfoData(string result_info, int result_code, API_GetBannerInfoData.ResultData result)
		{
			// The result and call count are updated before the caller's callback runs, so the
			// callback already sees the new data; CreateBanner runs after it.
			mApiResult = result;
			mCallCount++;
			if( mCallBack != null)
			{
				mCallBack();
			}

			if( mRequestCreateBanner )
			{
				CreateBanner();
			}
		}
		API_GetBannerInfoData.ResultData mApiResult;
		/// <summary>
		/// Counts completed banner API calls; GetCallCount exposes it so callers can tell that a
		/// fresh result arrived.
		/// </summary>
		int mCallCount;

		ActionUI_SpriteLoadSystem	mSpriteLoadSys;


		/// <summary>
		/// Matches entries whose Category string equals the enum member's name, e.g. eCategory.Home
		/// matches "Home"; before any API result the list is empty.
		/// </summary>
		public List<API_GetBannerInfoData.DataList> GetCategoryList(API_GetBannerInfoData.eCategory aCategory)
		{
			List<API_GetBannerInfoData.DataList> listWaku = new List<API_GetBannerInfoData.DataList>();

			if( mApiResult == null )
			{
				return listWaku;
			}

			for (int i = 0; i < mApiResult.dataList.Length; ++i)
			{
				API_GetBannerInfoData.DataList wk = mApiResult.dataList[i];
				// コンボ判定
				if (wk.Category == aCategory.ToString())
				{
					listWaku.Add(wk);
				}
			}
			return listWaku;
		}
		#endregion
		#region 画面生成
		public int GetCallCount()
		{
			return mCallCount;
		}

		public bool isHome()
		{
			// Having a UI root is what counts as being on the home screen; Unity's overloaded null
			// check also treats a destroyed root as absent.
			return (mWork.objUIRoot != null) ? true : false;
		}

		public void SetRootObject(GameObject aRoot)
		{
			mWork.objUIRoot = aRoot;
			mWork.objBannerSrc = null;
			mNowPos = 0.0f;


			// Any earlier CmnSwipe is removed so the new one is the only handler wired to this
			// manager's callbacks.
			CmnSwipe wkSwip = mWork.objUIRoot.GetComponent<CmnSwipe>();
			if (wkSwip)
			{
				GameObject.Destroy(wkSwip);
				wkSwip = null;
			}
			mWork.swip = mWork.objUIRoot.AddComponent<CmnSwipe>();
			if (mWork.swip)
			{
				mWork.swip.Initial(onBtnEvent_Swaip, 30.0f, null, checkClickPos);
			}
			// The template is hidden and moved up out of Alpha, so destroyBannerObject, which
			// destroys every child of Alpha, never removes it; its width becomes the spacing
			// between clones.
			FindAction(mWork.objUIRoot, "Alpha/Img_Banner", (aObj) =>
			{
				mWork.objBannerSrc = aObj;
				RectTransform wk = aObj.GetComponent<RectTransform>();
				if (wk)
				{
					mWork.bannerStepX = wk.rect.width;
				}
				aObj.SetActive(false);
				aObj.transform.SetParent(aObj.transform.parent.parent);
			});

			//１つのイメージをコピーしてバナーを作る
			FindAction(mWork.objUIRoot, "Alpha", (aObj) =>
			{
				mWork.objCopyRoot = aObj;
			});

		}

		public CoroutineManager.Serializer ReloadApi(System.Action aCallBack, bool aCreateBanner = false)
		{
			mCallBack = aCallBack;
			mRequestCreateBanner = aCreateBanner;
			CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
			serializer = AccessSerializer_GetBannerInfoData(serializer);

			return serializer;
		}



		private void destroyBannerObject()
		{
			if (isHome())
			{
				if (mWork.objCopyRoot)
				{
					// Object.Destroy removes the clones only after the current frame's update,
					// while the list is cleared at once.
					foreach (Transform wkWorpObj in mWork.objCopyRoot.transform)
					{
						GameObject.Destroy(wkWorpObj.gameObject);
					}
				}
			}

			if (mBannerList.Count > 0)
			{
				mBannerList.Clear();
			}
		}




		public void CreateBanner()
		{
			if( !isHome() )
			{
				return;
			}

			// Existing clones and the list are dropped first, so repeated calls rebuild from
			// scratch; the sprite loader is reused but cleared.
			destroyBannerObject();

			if (mSpriteLoadSys == null)
			{
				mSpriteLoadSys = new ActionUI_SpriteLoadSystem();
			}
			else
			{
				mSpriteLoadSys.ClearSpriteLoadSystem();
			}


			List<API_GetBannerInfoData.DataList> category = GetCategoryList(API_GetBannerInfoData.eCategory.Home);

			for (int i = 0; i < category.Count; ++i)
			{
				mBannerList.Add(new BannerData() { no = i, data = category[i] });
			}

			int num = 0;
			foreach( var wk in mBannerList)
			{
				GameObject wkObj = GameObject.Instantiate(mWork.objBannerSrc, mWork.objCopyRoot.transform) as GameObject;
				wk.objBanner = wkObj;
				wkObj.name = wk.no.ToString();
				// Slots run left to right: with bannerStepX 600, the third banner (num 2) gets
				// basePosX 1200.
				wk.basePosX = num * mWork.bannerStepX;

				Vector3 wkPos = wkObj.transform.localPosition;
				// fastPisX keeps the clone's own starting x, so later offsets are added to it
				// rather than replacing it.
				wk.fastPisX = wkPos.x;
				wkPos.x += wk.basePosX;
				wkObj.transform.localPosition = new Vector3(wkPos.x, wkPos.y, wkPos.z);
				wkObj.SetActive(true);

				string categoryBundle = string.Empty;
				// Type.GetType returns null for an unknown name, so such entries fall through to
				// the news bundle, as any state other than Gasha or QuestCategory does.
				Type stateType = Type.GetType(wk.data.State);
				if (stateType == typeof(Gasha))
				{
					categoryBundle = UI_BANNER_BUNDLE_GASHA_NAME;
				}
				else if (stateType == typeof(QuestCategory))
				{
					categoryBundle = UI_BANNER_BUNDLE_EVENT_NAME;
				}
				else
				{
					categoryBundle = UI_BANNER_BUNDLE_NEWS_NAME;
				}
				wk.cmpTexReader = new BannerImageReader();
				wk.cmpTexReader.ReadTexture(wk.data.Image, mSpriteLoadSys, wkObj, categoryBundle);
				num++;
			}
		}

		public bool isDoneReadAll()
		{
			//未生成
			if( !isHome() )
			{
				return true;
			}

			if( mBannerList == null )
			{
				return true;
			}

			foreach (var wk in mBannerList)
			{
				if (wk.cmpTexReader == null)
				{
					continue;
				}
				if (wk.cmpTexReader.isEntryRead())
				{
					if (!wk.cmpTexReader.isDoneRead())
					{
						return false;
					}
					else if ( !wk.cmpTexReader.isSetTexture() )
					{
						wk.cmpTexReader.setTexture();
					}
					else
					{
						// The step grows by 0.05 per call and the grown value is added to alpha,
						// so alpha runs 0.05, 0.15, 0.30, 0.50, 0.75 and clamps to 1 on the sixth
						// call.
						wk.alpha += 0.05f;
						wk.cmpTexReader.addColorRate(wk.alpha);
					}

				}
			}
			return true;
		}

		public void Update()
		{
			// Without a root everything is torn down on every call, so leaving home frees the
			// clones and the sprite loader.
			if( !isHome() )
			{
				if (mSpriteLoadSys != null)
				{
					mSpriteLoadSys.ClearSpriteLoadSystem();
				}
				mSpriteLoadSys = null;
				destroyBannerObject();
				return;
			}

			mStatusBack = mStatus;

			// 全員が準備できてスタートする
			bool isRead = isDoneReadAll();

			switch (mStatus)
			{
				case eStatus.Wait:
					{
						float delta = Time.deltaTime;
						// The timer advances only once every banner has loaded; after mWaitMax
						// seconds the strip slides left.
						if (isRead)
						{
							mWaitSec += delta;
						}
						if (mWaitSec >= mWaitMax)
						{
							// With fewer than two banners SetSlide returns early on every call, so
							// the timer stays past the limit without any slide.
							SetSlide(true);
						}
					}
					break;
				case eStatus.Slide:
					{
						// Frames 0 to 14 draw eased offsets; on the next call the full distance is
						// committed to basePosX and the state returns to Wait.
						if (mSlideFrame >= mSlideFrameMax)
						{
							UpdateOffset(mTargetDic);
							mStatus = eStatus.Wait;
						}
						else
						{
							float wkPos = GetOffset(mSlideFrame, mSlideFrameMax, mTargetDic);
							SetBannerOffset(wkPos);
							mSlideFrame++;
						}
					}
					break;
			}
		}

		public void SetSlide(bool aLeft )
		{
			// Ignored while a slide is running or when there are fewer than two banners; it also
			// restarts the wait timer, so a manual swipe delays the next automatic slide.
			if (mStatus != eStatus.Wait)
				return;
			if (mBannerList.Count < 2)
				return;

			mTargetDic = (aLeft) ? -mWork.bannerStepX : mWork.bannerStepX;
			mSlideFrame = 0;
			mSlideFrameMax = 15;
			mStatus = eStatus.Slide;
			mWaitSec = 0.0f;
		}

		public float GetOffset(int aOfs, int aMax, float aRang)
		{
			// The angle comes from the mSlideFrame and mSlideFrameMax fields: frame 5 of 15 gives
			// 5*90/15 = 30 degrees, sin 0.5, half of aRang. The integer division steps the angle
			// in whole degrees, and the last drawn frame (14) reaches 84 degrees.
			int wkOfs = mSlideFrame * 90 / mSlideFrameMax;
			float wkRad = (Mathf.Deg2Rad * wkOfs);
			return (Mathf.Sin(wkRad) * aRang);
		}

		protected float mNowPos = 0.0f;
		public void SetBannerOffset(float aOffset)
		{
			// Only moves the clones for display; basePosX stays unchanged until UpdateOffset
			// commits the slide.
			foreach (var wk in mBannerList)
			{
				if (wk.objBanner == null)
				{
					continue;
				}
				Vector3 wkPos = wk.objBanner.transform.localPosition;
				wkPos.x = GetLimitBannerPos(wk.basePosX + wk.fastPisX + aOffset);
				wk.objBanner.transform.localPosition = new Vector3(wkPos.x, wkPos.y, wkPos.z);
			}
		}

		public void UpdateOffset(float aOffset)
		{
			// Commits a finished slide by shifting each slot's base position and wrapping it back
			// into range.
			foreach (var wk in mBannerList)
			{
				float nowPos = wk.basePosX + aOffset;
				wk.basePosX = GetLimitBannerPos(nowPos);
			}
		}

		/// <summary>
		/// 表示範囲より外に出る位置を補正して正規化した位置に変える
		/// </summary>
		public float GetLimitBannerPos(float pos)
		{
			//足りない分をちょっとプラス
			float wkOfsPos = mWork.bannerStepX * 1.5f;
			// Wraps pos into [-wkOfsPos, area - wkOfsPos): with step 100 and 4 banners, the area
			// is 400 and the margin 150, so -200 becomes 200 and 260 becomes -140. The margin is
			// capped at half the area, so with 2 banners it is 100.
			float wkAreaDis = mWork.bannerStepX * mBannerList.Count;
			if (wkOfsPos > wkAreaDis/2)
			{
				wkOfsPos = (wkAreaDis / 2);
			}
			return (Mathf.Repeat(pos + wkOfsPos, wkAreaDis) - wkOfsPos);
		}
		#endregion
		#region UI タッチイベント
		public void onBtnEvent_Swaip(CmnSwipe.eDirection aH, CmnSwipe.eDirection aV, Vector3 aEndPos)
		{
			if (!IsButtonInteractable)
			{
				return;
			}
			// A horizontal swipe starts a slide in its direction; no horizontal movement counts as
			// a tap, which is checked again at the end position.
			switch (aH)
			{
				case CmnSwipe.eDirection.Non:
					if (checkClickPos(aEndPos))
					{
						foreach (var wk in mBannerList)
						{
							// mHitObj is the last raycast hit kept by checkClickPos; a tap opens a
							// banner only when that object is a clone itself, not one of its
							// children.
							if (wk.objBanner == mHitObj)
							{
								EventClick(wk);
								break;
							}
						}
					}
					break;
				case CmnSwipe.eDirection.Left:
					SetSlide(true);
					break;
				case CmnSwipe.eDirection.Right:
					SetSlide(false);
					break;
			}
		}


		private bool isBannerArea(GameObject aThis, int count)
		{
			GameObject go = aThis;
			// Walks up at most count levels, starting with aThis itself; with count 3, the hit,
			// its parent or its grandparent must be the copy root, so a child of a clone still
			// passes.
			for (int i = 0; i < count; ++i)
			{
				if (go == null)
				{
					return false;
				}
				if (go.gameObject == mWork.objCopyRoot)
				{
					return true;
				}
				if (go.transform.parent == null)
				{
					return false;
				}

				go = go.transform.parent.gameObject;

			}
			return false;
		}

		private bool checkClickPos(Vector3 aPos)
		{
			// ダイアログシーン中はスルー(PopUpが可変に増えて重複しても問題ないようにする)
			if (!(Singleton<SceneManager>.Instance.CurrentScene is Home))
			{
				return false;
			}
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.position = aPos;
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointer, results);
			// 当たり判定なし、と見なす
			bool findtouch = (results.Count == 0) ? false : true;

			// A tap counts only when the pointer hits something and every UI hit lies in the
			// banner area; a single hit elsewhere rejects it.
			foreach (RaycastResult wk in results)
			{
				if (!isBannerArea(wk.gameObject, 3))
				{
					findtouch = false;
					break;
				}

				mHitObj = wk.gameObject;
			}
			return findtouch;
		}

		void EventClick(BannerData aHitData)
		{
			// Nothing happens when no Home sub-scene exists; otherwise the banner's State type
			// picks the target the same way CreateBanner picks the bundle.
			Home home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();

			if (home)
			{
				Type stateType = Type.GetType(aHitData.data.State);
				if (stateType == typeof(Gasha))
				{
					Gasha.SetRequestGasha(aHitData.data.GroupType, -1);
					home.HomeMenuFooter.OnChangeFooterMenuGasha();
				}
				else if (stateType == typeof(QuestCategory))
				{
					MoveQuestBanner = true;
					home.HomeMenuFooter.OnChangeFooterMenuQuest();
				}
				else
				{
					home.CallNewsWebview();
				}
				return;
			}

		}
		#endregion UI タッチイベント



	}
}
//EOF
