/*
 * Drives the mission screen's menu bar: it shows the player's currency and card counts, badge
 * counts on the Mission and Daily tabs, a filter button and a receive-all button. Awake locates
 * every widget by name anywhere in the hierarchy and hooks up the listeners, and each listener
 * plays a sound and forwards to the Scene.Mission set through SetRoot. SetRoot must therefore be
 * called before any button is used. The scene drives the display through SetFilterMode,
 * SetAllReceiveEnable, SetReceiveNum and UpdateData.
 */
using UnityEngine;
using Zenlavan;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// ミッション画面のメニューUI
	/// </summary>
	public class MissionMenu : MonoBehaviour
	{
		/// ---------------------------------
		/// UI
		private UnityEngine.UI.Button		Btn_Sort_Child;
		/// <summary>
		/// Stays null if "Btn_Sort_Child" or its "Text" child is not found; SetFilterMode writes to
		/// it without a check.
		/// </summary>
		private UnityEngine.UI.Text			Btn_Sort_Text;
		private UnityEngine.UI.Button		Btn_All_Receive_Child;

		private UnityEngine.UI.Toggle		Btn_Mission;
		private UnityEngine.UI.Toggle		Btn_Daily;
		private Animator					Btn_Mission_Anm;
		private Animator					Btn_Daily_Anm;

		private UnityEngine.UI.Text			Btn_Mission_Num;
		private UnityEngine.UI.Text			Btn_Daily_Num;


		private UnityEngine.UI.Text			Item_Money_Num;
		private UnityEngine.UI.Text			Item_Hikenseki_Num;
		private UnityEngine.UI.Text			Item_Friend_Num;
		private UnityEngine.UI.Text			Item_Kengeki_Num;
		/// ---------------------------------
		/// Member
		private string[]		btn_names;
		private Scene.Mission	missionRoot;
		public	LocalizedTextMapper mTextMap;

		/// <summary>
		/// Fetches the text mapper lazily on first use and prefixes every ID with "1360."; it
		/// returns an empty string when no mapper is available.
		/// </summary>
		public string getText(string aID)
		{
			if (mTextMap==null)
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			if (mTextMap != null)	return mTextMap.GetText( "1360." + aID );
			return string.Empty;
		}

		public void SetRoot(Scene.Mission root)
		{
			missionRoot = root;
		}

		/// <summary>
		/// mode must be a valid index into btn_names. For example, with a text of "A,B,C",
		/// SetFilterMode(1) shows "B" and 3 throws.
		/// </summary>
		public void SetFilterMode(int mode)
		{
			this.Btn_Sort_Text.text = this.btn_names[mode];
		}

		public void SetAllReceiveEnable( bool flag)
		{
			// The button starts disabled in Awake and is only enabled here.
			this.Btn_All_Receive_Child.interactable = flag;
		}
		/// <summary>
		/// Shows a badge when its count is above zero and hides it otherwise. For example, daily=2
		/// and other=0 show "2" on Daily and hide the Mission badge. Hiding leaves the old number
		/// in the text, and the next Display overwrites it.
		/// </summary>
		public void SetReceiveNum(int daily,int other)
		{
			AppDbg.Debug.Log( string.Format("daily = {0},other = {1}",daily,other) );
			if ( 0 < daily )
			{
				this.Btn_Daily_Anm.SetTrigger("Display");
				this.Btn_Daily_Num.text = string.Format("{0}",daily);
			} else {
				this.Btn_Daily_Anm.SetTrigger("Hide");
			}
			if ( 0 < other )
			{
				this.Btn_Mission_Anm.SetTrigger("Display");
				this.Btn_Mission_Num.text = string.Format("{0}", other);
			} else {
				this.Btn_Mission_Anm.SetTrigger("Hide");
			}
		}
		protected Transform findTransform(GameObject gobj, string name)
		{
			// Passing true includes inactive objects. The array also holds gobj itself, and Find
			// returns the first match in array order, or null.
			Transform[] objs = gobj.GetComponentsInChildren<Transform>(true);
			return System.Array.Find(objs, obj => obj.name == name);
		}

		public void UpdateData()
		{
			// All four values are read from the same player data on each call. Awake must have
			// found all four Text_Num labels, or the assignments below throw.
			int hikenseki = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.getTotalPoint();
			int money = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.money;
			int friend = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.friendPoint;
			int kengeki_count = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.getHaveCardNum();
			int kengeki_all = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.maxCard;
			this.Item_Money_Num.text = string.Format("{0}",money);
			this.Item_Hikenseki_Num.text = string.Format("{0}",hikenseki);
			this.Item_Friend_Num.text = string.Format("{0}",friend);
			// The card field shows count over maximum; 12 owned of 50 slots renders as "12/50".
			this.Item_Kengeki_Num.text = string.Format("{0}/{1}",kengeki_count,kengeki_all);
		}

		private void OnFilterBtn()
		{
			SoundPlayer.SELECT();
			missionRoot.ReqChangeFilter();
		}
		private void OnBtnMission( bool flag )
		{
			// onValueChanged fires for both on and off. Acting only on true means a tab switch
			// sends one request, for the tab that became selected.
			if (flag)
			{
				SoundPlayer.SELECT();
				missionRoot.ReqChangeMission();
			}
		}
		private void OnBtnDaily( bool flag)
		{
			if (flag)
			{
				SoundPlayer.SELECT();
				missionRoot.ReqChangeDaily();
			}
		}
		private void OnAllReceive()
		{
			SoundPlayer.OK();
			missionRoot.ReqAllReceive();
		}

		// MonoBehaviour

		void Awake()
		{
			Transform obj;

			// 所持額
			obj = findTransform(this.gameObject,"Item_Money");
			if ( obj != null )
			{
				// Searches the whole subtree of the item, so the first "Text_Num" found anywhere
				// under it is used; a missing one makes the next line throw.
				Transform objtext = findTransform(obj.gameObject,"Text_Num");
				this.Item_Money_Num = objtext.GetComponent<Text>();
			}

			// 所持Hikenseki
			obj = findTransform(this.gameObject, "Item_Hikenseki");
			if ( obj != null )
			{
				Transform objtext = findTransform(obj.gameObject, "Text_Num");
				this.Item_Hikenseki_Num = objtext.GetComponent<Text>();
			}
			// 所持友情Point
			obj = findTransform(this.gameObject,"Item_Friend");
			if ( obj != null )
			{
				Transform objtext = findTransform(obj.gameObject,"Text_Num");
				this.Item_Friend_Num = objtext.GetComponent<Text>();
			}
			// 所持Kengeki
			obj = findTransform(this.gameObject,"Item_Kengeki");
			if ( obj != null )
			{
				Transform objtext = findTransform(obj.gameObject,"Text_Num");
				this.Item_Kengeki_Num = objtext.GetComponent<Text>();
			}

			// ---------------------------------
			// Mission
			obj = findTransform(this.gameObject,"Btn_Mission");
			if ( obj != null )
			{
				this.Btn_Mission = obj.gameObject.GetComponent<Toggle>();
				this.Btn_Mission.onValueChanged.AddListener( this.OnBtnMission );
				Transform textNum = findTransform(obj.gameObject,"Text_Num");
				if ( textNum != null )
				{
					this.Btn_Mission_Num = textNum.gameObject.GetComponent<Text>();
				}
				// アニメーション
				Transform animObj = findTransform(obj.gameObject,"UI_Parts_Circle_Child");
				if ( animObj != null )
				{
					this.Btn_Mission_Anm = animObj.gameObject.GetComponent<Animator>();
				}
			}
			// Daily
			obj = findTransform(this.gameObject,"Btn_Daily");
			if ( obj != null )
			{
				this.Btn_Daily = obj.gameObject.GetComponent<Toggle>();
				// isOn is set before the listener is attached, so starting on the Daily tab does
				// not call ReqChangeDaily during Awake, when missionRoot may still be null.
				this.Btn_Daily.isOn = true;
				this.Btn_Daily.onValueChanged.AddListener( this.OnBtnDaily );
				Transform textNum = findTransform(obj.gameObject,"Text_Num");
				if ( textNum != null )
				{
					this.Btn_Daily_Num = textNum.gameObject.GetComponent<Text>();
				}
				Transform animObj = findTransform(obj.gameObject,"UI_Parts_Circle_Child");
				if ( animObj != null )
				{
					this.Btn_Daily_Anm = animObj.gameObject.GetComponent<Animator>();
				}
			}

			// The labels are loaded before the sort button so the button can show entry 0 as its
			// initial filter name.
			this.btn_names = this.getText("Mission_FilterName").Split(',');
			obj = findTransform(this.gameObject,"Btn_Sort_Child");
			if ( obj != null )
			{
				this.Btn_Sort_Child = obj.gameObject.GetComponent<Button>();
				this.Btn_Sort_Child.onClick.AddListener( this.OnFilterBtn );
				Transform filterText = findTransform(obj.gameObject,"Text");
				if ( filterText != null )
				{
					this.Btn_Sort_Text = filterText.gameObject.GetComponent<Text>();
					this.Btn_Sort_Text.text = btn_names[0];
				}
			}
			// 全受取
			obj = findTransform(this.gameObject,"Btn_All_Receive_Child");
			if ( obj != null )
			{
				this.Btn_All_Receive_Child = obj.gameObject.GetComponent<Button>();
				// Starts disabled; the scene turns it on through SetAllReceiveEnable when there is
				// something to receive.
				this.Btn_All_Receive_Child.interactable = false;
				this.Btn_All_Receive_Child.onClick.AddListener( this.OnAllReceive );
			}
		}

		// ------------------------------------
		// スタート
		void Start()
		{
		}

		// ---------------------------------
		// Update
		void Update()
		{
		}
	}
}
