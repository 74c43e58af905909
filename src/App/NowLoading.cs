/*
 * Drives the loading overlay entirely through Animator triggers, with UIType recording which
 * overlay is showing. StartLoading_S shows the short NORMAL overlay, and StartLoading or
 * CoroutineStartLoding show the LONG one; both end methods hide whichever is up. In LONG mode,
 * Update animates the status dots and redraws master-data progress from counters that the reset,
 * add and end methods maintain. A tips dialog can also be loaded into the TIPS node by LoadDialog.
 * It is then shown either right after loading or later through startTips, and it is destroyed by
 * DestroyDialog when loading ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using System;
using System.Collections.Generic;

namespace App {
	public class NowLoading :LocalSystem<NowLoading>  {
		static readonly string UI_PREFAB_NAME_TUTORIAL					= "UI_Canvas_Tutorial_PopUP";
		private Animator animator = null;

		/// <summary>
		/// NONE is -1, so a test of UIType &lt;= NORMAL is true both when hidden and during the
		/// short overlay.
		/// </summary>
		public enum eType
		{
			NONE = -1,
			NORMAL,
			LONG,
			MAX,
		}
		public eType UIType { set; get; }
		/// <summary>
		/// Acts only on a change. Turning it on shows the download panel and fires "Update";
		/// turning it off hides the panel and fires "Default".
		/// </summary>
		public bool mbDownLoad { set {
					if( _download != value ){
					  if( value ){
						  m_DownLoadObj.SetActive(true);
						  animTrigger("Update");
					  } else {
						  m_DownLoadObj.SetActive(false);
						  animTrigger("Default");
					  }
					  _download = value;
				  }
			} get { return _download; }
		}

		/// <summary>
		/// Resets the trigger before setting it, so any earlier unconsumed set of the same trigger
		/// is cleared first.
		/// </summary>
		private void animTrigger( string trigger ) {
			animator.ResetTrigger(trigger);
			animator.SetTrigger(trigger);
		}

		// Screen objects.
		private GameObject m_LoadGameObject			= null;
		private Transform m_Tips;
		private GameObject m_DownLoadObj = null;
		private Image m_DownLoadGage = null;
		private Text m_DownLoadText = null;
		private Text m_DownLoadPercent = null;
		private Text m_DownLoadNum = null;
		private Text m_Caution = null;
		private Text m_LoadText = null;
		public TipsDataList m_TipsData;

		public bool mIsDownloadOK;				// Icon,MovieDlはNowLoadingが担当します。
		public bool mIsWaitLoadTIPS;			// TIPS取得中true
		public bool mIsTIPSOK;					// TIPS表示してOKか
		public bool mIsTipsActive;				// TIPS表示中か
		public TutorialDialogCtrl mTutorialDialogCtrl;	// ロード中に表示するダイアログ

		private string				_tipstype;
		private float processTime		= 0f;
		private float checkTextAnimTime = 0f;
		private int mDotNum = 0;
		private readonly float LongTimeDotChange = 0.5f;
		private readonly int mDotMax = 3;
		private readonly string AccessText = "通信中";
		private readonly string LoadText = "読込中";
		private readonly string DownloadText = "ダウンロード中";
		private bool mbAccess = false;
		private bool _download = false;
		private bool mbMDPrgMode = false;
		private int mPrgTotal = 0;
		private int mPrgCurrent = 0;
		protected override void Awake () {
			base.Awake ();
			animator = GetComponentInChildren<Animator> ();
			UIType = eType.NONE;
		}
		// Use this for initialization
		void Start ()
		{
			// All parts are found by name anywhere below this object. The "Download" node must
			// exist, because its GameObject is read straight away.
			m_LoadGameObject = this.gameObject;
			var download = this.setObject<Transform>(m_LoadGameObject.transform,"Download");
			m_DownLoadObj = download.gameObject;
			m_DownLoadGage = this.setObject<Image>(m_LoadGameObject.transform, "gage");
			m_DownLoadText = this.setObject<Text>(m_LoadGameObject.transform, "Text_Download");
			m_DownLoadPercent = this.setObject<Text>(m_LoadGameObject.transform, "Text_Percent");
			m_DownLoadNum = this.setObject<Text>(m_LoadGameObject.transform, "Text_PercentNum");
			m_Caution = this.setObject<Text>(m_LoadGameObject.transform, "Text_Caution");
			m_DownLoadObj.SetActive(false);
			var load = this.setObject<Transform>(m_LoadGameObject.transform,"Load");
			if( load != null){
				m_LoadText = load.GetComponentInChildren<Text>();
			}
			m_Tips = this.setObject<Transform> (m_LoadGameObject.transform, "TIPS");
			m_TipsData = Resources.Load<TipsDataList>("UI/Common/Tutorial/TIPS_DataList");
		}
		
		// Update is called once per frame
		void Update () {
			// Nothing animates while hidden. In LONG mode, master-data progress is redrawn every
			// frame only when no file download is active.
			if(UIType != eType.NONE) {	// 表示中
				processTime += Time.deltaTime;
				if( UIType == eType.LONG ) {
					setLoadText();	// ロード中のテキストの動的変更を行う。
					if (mbDownLoad == false && mbMDPrgMode) {
						setMasterDataLoadProgress (mPrgCurrent, mPrgTotal);
					}
				}
			}
		}

		void OnDestroy() {
		}

		/// <summary>
		/// Starts from NONE or upgrades a short NORMAL overlay to LONG; it has no effect while LONG
		/// is already showing. The tips dialog is loaded only when preload is false and
		/// mIsDownloadOK is set.
		/// </summary>
		public void StartLoading(bool access = false, bool preload = false) {
			if(UIType <= eType.NORMAL) {
				UIType = eType.LONG;
				animator.SetTrigger("Fade_IN");
				animator.SetTrigger("Default");
				mbAccess = access;
				processTime = 0f;
				if (!preload && mIsDownloadOK) {
					setTIPS(true);
				}
			}
		}

		public void EndLoading() {
			if(UIType != eType.NONE) {
				UIType = eType.NONE;
				animator.SetTrigger("Fade_OUT");
				animator.SetTrigger("TIPS_Hide");
				mbDownLoad = false;
				// Destroying the dialog also clears mIsTipsActive and mIsTIPSOK.
				DestroyDialog();
			}
		}

		
		//-----------------------------------------------
		// StartLoading
		//-----------------------------------------------
		public void StartLoading_S() {
			// Acts only while hidden, so a LONG overlay is never downgraded.
			if(UIType == eType.NONE) {
				UIType = eType.NORMAL;
				animator.SetTrigger("Fade_IN");
				animator.SetTrigger("Loading");
				processTime = 0f;
			}
		}
		
		/// <summary>
		/// Ends either overlay type, like EndLoading, but fires "Loading_Hide" instead of
		/// "TIPS_Hide".
		/// </summary>
		public void EndLoading_S() {
			if(UIType != eType.NONE) {
				UIType = eType.NONE;
				animator.SetTrigger("Fade_OUT");
				animator.SetTrigger("Loading_Hide");
				mbDownLoad = false;
				DestroyDialog();
			}
		}

		public bool IsActive() {
			return (UIType != eType.NONE);
		}

		/// <summary>
		/// Expects a rate from 0 to 1 and floors the percentage. For example, 0.456 shows 45％ and
		/// fills the gauge to 0.456.
		/// </summary>
		public void setDownLoadProgress(float percentRate) {
			int rv = 0;
			rv =  Mathf.FloorToInt( percentRate * 100.0f );
			m_DownLoadPercent.text = String.Format("{0}％", rv );
			m_DownLoadGage.fillAmount = percentRate;
		}

		public void setFileDownLoadProgress (int nowNum, int maxNum) {
			// The file counter and caution text are shown here and hidden again by
			// setMasterDataLoadProgress.
			if (!m_DownLoadNum.gameObject.activeSelf) {
				m_DownLoadNum.gameObject.SetActive(true);
			}
			if (!m_Caution.gameObject.activeSelf) {
				m_Caution.gameObject.SetActive(true);
			}
			m_DownLoadNum.text = String.Format ("{0}/{1}", nowNum, maxNum);
		}


		public void setMasterDataLoadProgress (int now, int max) {
			if (m_DownLoadNum.gameObject.activeSelf) {
				m_DownLoadNum.gameObject.SetActive(false);
			}
			if (m_Caution.gameObject.activeSelf) {
				m_Caution.gameObject.SetActive(false);
			}
			int rv = 0;
			// For example, now 3 and max 8 give a rate of 0.375, which shows 37％.
			float rate = (float)now / (float)max;
			rv =  Mathf.FloorToInt( rate * 100.0f );
			m_DownLoadPercent.text = String.Format("{0}％", rv );
			m_DownLoadGage.fillAmount = rate;
		}

		private void setLoadText() {
			checkTextAnimTime += Time.deltaTime;
			// Every 0.5 s, mDotNum advances through 0, 1, 2, 3 and wraps to 0. Each of the three
			// positions is either a dot or a space, so the text keeps its length. For example, a
			// count of 2 gives the word followed by two dots and a space.
			if( checkTextAnimTime >= LongTimeDotChange ) {
				mDotNum++;
				if(mDotNum > mDotMax ) mDotNum = 0;
				m_LoadText.text = String.Format("{0}{1}{2}{3}",mbAccess ? AccessText : LoadText,mDotNum >= 1 ? ".":" ",mDotNum>=2?".":" ",mDotNum>=3?".":" ");
				if(mbDownLoad || mbMDPrgMode){
					m_DownLoadText.text = String.Format("{0}{1}{2}{3}",DownloadText,mDotNum >= 1 ? ".":" ",mDotNum>=2?".":" ",mDotNum>=3?".":" ");
				}

				checkTextAnimTime = 0f;
			}
		}

		private void setTIPS(bool buildInMode) {
			// Runs LoadDialog with preload false, so the tips are shown as soon as localization is
			// ready.
			CoroutineManager.BeginSerializer().Add(LoadDialog(buildInMode, false)).AsStart ();
		}

		// ロード中に表示するダイアログを生成する
		public EnhancedEnumerator LoadDialog(bool buildInMode = true,bool preload = true) {
			var coro = CoroutineManager.BeginSerializer();
			buildInMode = true;
			// Chooses a random tips entry before the prefab load, and the same entry is passed to
			// Init.
			_tipstype = m_TipsData.getRandomTips();
			// UI表示
			coro.Add(ResourceLoader.LoadPrefabFromResources("UI/Common/", UI_PREFAB_NAME_TUTORIAL, m_Tips, true),delegate(object handle){
				GameObject resobj = handle as GameObject;
				mTutorialDialogCtrl = resobj.AddComponent<TutorialDialogCtrl>();
				mTutorialDialogCtrl.mIsBuildInLoad = true;
				RectTransform rectTranstrans = resobj.GetComponent<RectTransform>();
				if(rectTranstrans) {
					rectTranstrans.localPosition = new Vector3(0.0f,0.0f,0.0f);
				}
				resobj.SetActive(true);
				return null;
			});
			coro.Add( CoroutineManager.Coroutine( () => {return mTutorialDialogCtrl.Init(_tipstype); }));
			// With preload, the dialog is only marked ready, and startTips must show it later.
			// Without preload, it waits for the localize files, then starts the tips, sends
			// ReqPause(false, false) and fires the "TIPS" animation.
			if (preload)
			{
				coro.Add(CoroutineManager.Coroutine(delegate() {
					mIsTIPSOK = true;
					return null;
				}));
			}
			else
			{
				// 非同期ロードタイミング対応
				coro.Add(_waitLoadLocalize().AsEnhanced()).Add(
					CoroutineManager.Coroutine(delegate () {
						mTutorialDialogCtrl.StartTips(0, true);
						PauseBase.ReqPause(false, false);
						animator.SetTrigger("TIPS");

						mIsTIPSOK = true;
						mIsTipsActive = true;
						return null;
					}));
			}
			return coro.GetEnumerator();
		}


		// ロード中に表示するダイアログの表示を開始する
		//---------------------------------------------------------------
		public void startTips()
		{
			// Returns when the tips are already showing. Requires a finished LoadDialog, which
			// sets mIsTIPSOK; otherwise it only logs an error.
			if (mIsTipsActive)
			{
				return;
			}
			if (mIsTIPSOK)
			{
				mTutorialDialogCtrl.StartTips(0, true);
				PauseBase.ReqPause(false, false);
				animator.SetTrigger("TIPS");
				mIsTipsActive = true;
			}
			else
			{
				AppDbg.Debug.LogError("TIPS didn't setup.");
			}
		}
		
		
		/// <summary>
		/// ローカライズファイルロード待ち
		/// <summary>
		protected System.Collections.IEnumerator _waitLoadLocalize()
		{
			// Polls once per frame until the localize loader reports it is done.
			while (!LocalizeLoader.bLocalizeLoaded) {
				yield return null;
			}
			
			yield return new EndEnumerator(null);
		}

		// ロード中に表示するダイアログを破棄
		//---------------------------------------------------------------
		public void DestroyDialog()
		{
			// No-op when no dialog exists, so both end methods may call it freely.
			if (mTutorialDialogCtrl)
			{
				DestroyObject(mTutorialDialogCtrl.gameObject);
				mTutorialDialogCtrl = null;
				mIsTipsActive = false;
				mIsTIPSOK = false;
			}
		}


		/// <summary>
		/// Returns the component of the first descendant (the parent itself included) whose name
		/// matches exactly. If the parent is null or nothing matches, it logs an error and returns
		/// default(T).
		/// </summary>
		protected T setObject<T>(Transform parent,string name)
		{
			if (parent == null)
			{
				AppDbg.Debug.LogError (string.Format ("{0} parent is not found. ", name));
				return default(T);
			}
			
			Transform[] transforms = parent.GetComponentsInChildren<Transform>(true);
			Transform targetTransform = Array.Find(transforms,obj => obj.name == name);
			if (targetTransform != null)
			{
				return targetTransform.GetComponent<T>();
			}
			else
			{
				AppDbg.Debug.LogError(string.Format("{0} / {1} object is not found.",parent.name, name));
			}
			
			return default(T);
		}

		//! アニメーション終了判定
		//---------------------------------------------------------------
		public bool isEndAnim()
		{
			var info = animator.GetCurrentAnimatorStateInfo(0);
			// True only while layer 0 is in "Base Layer.Fade_IN" with normalizedTime at or past 1;
			// any other state gives false.
			if (info.fullPathHash == Animator.StringToHash("Base Layer.Fade_IN"))
			{
				return (info.normalizedTime >= 1.0f);
			}

			return false;
		}
		
		//-----------------------------------------------
		// 表示開始(コルーチン)
		//-----------------------------------------------
		public System.Collections.Generic.IEnumerator<NowLoading> CoroutineStartLoding()
		{
			// Opens the LONG overlay like StartLoading, but without the "Default" trigger, the
			// access text or tips. It then yields a frame and waits until isEndAnim reports the
			// fade-in done.
			if(UIType <= eType.NORMAL) {
				UIType = eType.LONG;
				animator.SetTrigger("Fade_IN");
			}
			yield return null;
			
			while(!isEndAnim())
			{
				yield return null;
			}
		}


		// マスターデータダウンロードの合計数をリセット
		public EnhancedEnumerator resetMasterDataTotalProgress() {
			// Zeroes both counters and the gauge and shows the download panel directly, without
			// going through mbDownLoad.
			mPrgTotal = 0;
			mPrgCurrent = 0;
			setDownLoadProgress (0.0f);
			animTrigger("Update");
			m_DownLoadObj.SetActive(true);
			return null;
		}

		// マスターデータダウンロードの合計数を増やす
		public EnhancedEnumerator addMasterDataTotalProgress(int add = 1) {
			// Turns on master-data mode, which makes Update draw mPrgCurrent over mPrgTotal while
			// no file download is active.
			mbMDPrgMode = true;
			mPrgTotal = mPrgTotal + add;
			return null;
		}
		
		// マスターデータダウンロード合計数の現在を増やす
		public EnhancedEnumerator endMasterDataProgress(int add = 1) {
			// Never passes the total. For example, current 4 plus 3 with a total of 5 gives 5.
			mPrgCurrent = Mathf.Min( mPrgCurrent + add, mPrgTotal );
			return null;
		}

		// マスターデータダウンロード合計数の現在を増やす
		public EnhancedEnumerator endMasterDataProgressDelay(int add = 1) {
			// Wraps the increment in an iterator, so the count rises when the returned enumerator
			// is run rather than when this method is called.
			return _EndProgress(add).AsEnhanced ();
		}
		private System.Collections.Generic.IEnumerator<NowLoading> _EndProgress(int add = 1) {
			endMasterDataProgress(add);
			yield break;
		}
		
		// マスターデータダウンロード完了
		public EnhancedEnumerator finalMasterDataProgress() {
			// Hides the panel and leaves master-data mode, so Update stops redrawing progress.
			animTrigger("Default");
			m_DownLoadObj.SetActive (false);
			mbMDPrgMode = false;
			return null;
		}
	}
}
