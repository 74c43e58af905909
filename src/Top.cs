/*
 * Runs the room create/join screen. Start zeroes the shared player net ids, caps the frame rate,
 * makes sure a persistent audio object exists, then builds the NGUI layouts and binds button
 * callbacks by object path or method name. Button handlers mostly set flags (OnTapConnect, isBack,
 * isSingle, isTitle) and start a fade-out. Update watches the fade and, once a connect tap has
 * waited 5 seconds after the fade ended, fades back in and clears the tap. The quick menu opens
 * and closes through Animator bools, and its 'fade' collider is enabled only while it is open.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

public class Top : MonoBehaviour {

	private string mMessage = string.Empty;
	/// <summary>
	/// Counts down every frame in Update and wraps back to 5 once it reaches zero.
	/// </summary>
	private float mReconnectTimer = 5.0f;

	public GUIStyle textLeft;
	public bool isHost;

	/// <summary>
	/// Filled in UISetUp by GameObject.Find; index i of each array pairs with index i of
	/// UImodeNameLeft or UImodeNameRight.
	/// </summary>
	private GameObject[] UImodeLeft = new GameObject[2];
	private GameObject[] UImodeRight= new GameObject[3];
	/// <summary>
	/// Indexed [list row, state]; the state index follows UIstateName, so [j,1] is the 'on' object
	/// and [j,2] the 'select' object of list j+1.
	/// </summary>
	private GameObject[,] UIAccessPoint = new GameObject[3, 3];

	private UILabel UImodeIP;
	private UILabel UIguide;

	private bool isBack;
	private bool isSingle;
	private bool isTitle;

	private float FadeEndTime;
	private bool OnTapConnect;


	// ボタンの文字列を取得するために使用する
	// 本来は取得などはしたくないけれど、引き継ぎなのでそのまま作ります
	private string[] UImodeNameLeft = new string[]
	{
		"Adjust_set_up",		//左上ボタン
		"Adjust_server_out"		//左下ボタン
	};

	private string[] UImodeNameRight = new string[]
	{
		"Adjust_list_not",	
		"Adjust_list_trans",
		"Adjust_list_on",
	};
	private string[] UIstateName = new string[]
	{
		"none",
		"on",
		"select",
	};
	/// <summary>
	/// -1 means nothing chosen; OnTapSelectAccessPoint1 to 3 set 0 to 2.
	/// </summary>
	private int SelectAccessPointNo = -1;
	private int SelectRoomNo = -1;

	private UnityEngine.Animator		quickMenuAnim;
	private UnityEngine.BoxCollider		quickMenuCol;

	public Top () {
	}
	
	private static string mErrMessage = string.Empty;
	/// <summary>
	/// -1 means no message; TopErrMessage sets it to 15.
	/// </summary>
	private static float ErrDispTime = -1.0f;

	/// <summary>
	/// Static, so its four entries are shared by all instances and outlive scene loads; Start
	/// zeroes them on each visit.
	/// </summary>
	public static int[] mPlayerNetID = new int[4];

	void Awake () {
	}
	
	void Start () {

		for (int i = 0; i < 4; ++i) {
			mPlayerNetID[i] = 0;
		}


		Application.targetFrameRate = 30;
		
		//SoundSystem存在チェック.
		if (!GameObject.Find("AudioSystem")) {
			// Created only when no object named AudioSystem exists; DontDestroyOnLoad keeps it
			// across scene loads, so later visits to this scene skip this branch.
			GameObject obj = new GameObject("AudioSystem");
			obj.AddComponent<AudioSystem>();
			obj.AddComponent<AudioListener>();//なければポーっていう音が鳴る.
			GameObject.DontDestroyOnLoad(obj);
		}
		
		UISetUp();
		BackSetUp ();

		OnTapConnect = false;
		mReconnectTimer = 5.0f;
	}

	void UISetUp() {
		isBack = false;
		UISystem uiSystem = App.LocalSystem<UISystem>.Instance;

		//フェードイン
		uiSystem.FadeIn();

		//鯖一覧
		uiSystem.CreateUI("UI/Prefabs/cmn/UI_layout_cmn_server_select", "UI_layout_cmn_server_select");
		// Labels are looked up by hierarchy path under the layout created just above, so that
		// CreateUI must come first.
		UILabel label = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/mode/Adjust_set_up/Label");
		label.text = "ルーム作成";
		label = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/mode/Heading/Label");
		label.text = "ルーム作成／入室";
		label = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/mode/Adjust_server_out/Label");
		label.text = "通信初期化中・・・";
		
		label = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/header/Adjust/Label");
		if (GameInformation.isQuestMode ()) {
			label.text = "ふたりで" + "遊ぶ";
		} else {
			label.text = "Matching";
		}
		
		//背景
		uiSystem.CreateUI("UI/Prefabs/cmn/UI_layout_outside", "UI_layout_outside");

		for (int i = 0; i < 2; i++) {
			// Find only sees active objects in the scene; a null result makes the GetComponent
			// call throw.
			UImodeLeft[i] = GameObject.Find(UImodeNameLeft[i]);
			UIButton button0 = UImodeLeft[i].GetComponent<UIButton>();
			if (button0) 
			{
				EventDelegate.Add(button0.onClick, this.OnTapServer);
			}
			
		}
		
		for (int i = 0; i < 3; i++)
		{
			UImodeRight[i] = GameObject.Find(UImodeNameRight[i]);
			
			// Only Adjust_list_on (index 2) gets a click handler and owns the IP label; the other
			// two objects are only stored.
			if (i == 2) 
			{
				UIButton button1 = UImodeRight [i].GetComponent<UIButton> ();
				if (button1) 
				{
					EventDelegate.Add (button1.onClick, this.OnTapList);
				}
				
				UImodeIP = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/mode/Adjust_list_on/Label_ip");
				
				if (UImodeIP) 
				{
					UImodeIP.text = string.Empty;
				}
			}
		}
		
		UIguide = uiSystem.GetUIComponent<UILabel>("UI_layout_cmn_server_select/guide/Adjust_footer/Label");
		
		if (UIguide) 
		{
			UIguide.text = string.Empty;
		}

		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < 3; i++)
			{
				// Example: j = 0, i = 1 gives 'mode_list/list_1/on'.
				UIAccessPoint [j, i] = GameObject.Find("mode_list/list_" + (j + 1) + "/" + UIstateName[i]);
			}

			UIButton button2 = UIAccessPoint[j, 1].GetComponent<UIButton> ();

			if (button2)
			{
				// The handler is bound by method name, so list_1 calls OnTapSelectAccessPoint1,
				// which selects access point 0; renaming those methods breaks the link.
				EventDelegate tmp = new EventDelegate (this, "OnTapSelectAccessPoint" + (j + 1));
				EventDelegate.Add (button2.onClick, tmp);
			}

			button2 = UIAccessPoint[j, 2].GetComponent<UIButton> ();

			if (button2)
			{
				EventDelegate.Add (button2.onClick, this.OnTapReleaseAccessPoint);
			}

			if (UIAccessPoint[j, 1] != null)
			{
				UIAccessPoint[j, 1].SetActive(false);
			}

			if (UIAccessPoint[j, 2] != null)
			{
				UIAccessPoint[j, 2].SetActive(false);
			}
		}

		GameObject button = uiSystem.CreateUI("UI/Prefabs/Default/layout_menu/UI_layout_popup_quick_menu", "UI_layout_popup_quick_menu");
		if (button != null)
		{
			this.quickMenuAnim = button.GetComponent<UnityEngine.Animator>();
			this.quickMenuCol = uiSystem.GetUIComponent<UnityEngine.BoxCollider>(button, "fade");
			if (this.quickMenuCol != null) 
			{
				this.quickMenuCol.enabled = false;
			}
			
			for (int i = 0; i < 10; i++) 
			{			
				// D2 pads the number, so i = 0 looks up button_01 and i = 9 looks up button_10.
				UIButton button5 = uiSystem.GetUIComponent<UIButton>(button, "popup/scroll_view/grid/button_" + string.Format("{0:D2}", i + 1));
				if (button5 != null)
				{
					EventDelegate tmp = new EventDelegate(this, "OnTapQuickMenuEathBtn");
					// The button itself is the argument, so OnTapQuickMenuEathBtn can read its
					// number from the name.
					tmp.parameters[0].obj = button5.gameObject;
					EventDelegate.Add(button5.onClick, tmp);
					
					// Quickメニューの中に出ていくボタンを非表示に設定
					if(i == 3 || i == 5 || i == 7 || i == 8)
					{
						// Indices 3, 5, 7 and 8 are button_04, 06, 08 and 09, the same numbers
						// whose switch cases in OnTapQuickMenuEathBtn do nothing.
						button5.isEnabled = false;
					}
				}
			}

			
			UIButton backButton = uiSystem.GetUIComponent<UIButton>(button, "popup/button/button_01");
			if (backButton != null)
			{
				EventDelegate.Add(backButton.onClick, this.OnTapQuickMenuCloseButton);
			}
			
			button.transform.localPosition = new Vector3(0, 0, -1);
		}
	}

	void OnTapServer()
	{
		// Marks this client as host and clears any access point or room choice.
		App.LocalSystem<UISystem>.Instance.FadeOut();
		isHost = true;
		OnTapConnect = true;

		SelectAccessPointNo = -1;
		SelectRoomNo = -1;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}
	
	void OnTapList()
	{
		App.LocalSystem<UISystem>.Instance.FadeOut();
		OnTapConnect = true;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}

	void BackSetUp() {
		// バックボタンコールバック
		GameObject o = GameObject.Find ("UI_parts_cmn_button_back");
		
		if (o != null) {
			// タップイベントの追加
			UIButton button = o.GetComponent ("UIButton") as UIButton;
			
			if (button != null) {
				EventDelegate.Add (button.onClick, this.OnTapBackButton);
			}
		}
		
		// ホームボタン
		o = GameObject.Find ("button_home");
		
		if (o != null) {
			// タップイベントの追加
			UIButton button = o.GetComponent ("UIButton") as UIButton;
			
			if (button != null) {
				EventDelegate.Add (button.onClick, this.OnTapQuickMenuButton);
			}
		}
	}

	void Update () {
	
		//フェードアウトが終わっているかどうか
		if (App.LocalSystem<UISystem>.Instance.IsFadeEnd () && OnTapConnect)
		{
			// FadeEndTime grows only while the fade-out has finished and a connect tap is pending;
			// any other frame resets it, so the 5-second wait restarts from zero each time. At 30
			// fps that is about 150 frames.
			FadeEndTime += Time.deltaTime;

			if (FadeEndTime >= 5.0f)
			{
				App.LocalSystem<UISystem>.Instance.FadeIn();
				OnTapConnect = false;
			}
		}
		else
		{
			FadeEndTime = 0.0f;
		}



		//UIの表示切り替えなど
		UIDispControl();

		//エラーメッセージ
		MessageControl();
		
		//シーン遷移
		SceneControl();

		// Reset happens before this frame's subtraction, so the value cycles from just under 5
		// down to about 0.
		if (mReconnectTimer <= 0)
		{
			mReconnectTimer = 5.0f;
		}
		mReconnectTimer -= Time.deltaTime;



	}

	void MessageControl() {

	}


	void SceneControl()  {

	}

	void UIDispControl(){

	}
	
	void OnGUI() {
	}

	public static void TopErrMessage(string message)
	{
		// Static, so it can be called without a Top instance; it only stores the message and a
		// 15-second display time.
		mErrMessage = message;
		ErrDispTime = 15.0f;
	}

	/// <summary>
	/// Raises the tap back button event.
	/// </summary>
	void OnTapBackButton()
	{
		// isBack ignores repeated taps once the fade-out has begun; only UISetUp sets it back to
		// false.
		if (isBack) {
			return;
		}
		App.LocalSystem<AudioSystem>.Instance.PlaySE("cancel5");
		isBack = true;
		App.LocalSystem<UISystem>.Instance.FadeOut();
	}

	/// <summary>
	/// Raises the tap quick menu button event.
	/// </summary>
	void OnTapQuickMenuButton()
	{
		// The quick menu cannot open while a connect tap is pending.
		if (OnTapConnect) {
			return;
		}

		// Needs quickMenuCol from UISetUp, which stays null when the menu prefab or its 'fade'
		// child was not found.
		this.quickMenuCol.enabled = true;

		// 開く
		App.LocalSystem<UISystem>.Instance.AnimSetBool(this.quickMenuAnim, "in", true, 0.25f);
		// SE
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}

	void OnTapSelectAccessPoint1()
	{
		SelectAccessPointNo = 0;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}

	void OnTapSelectAccessPoint2()
	{
		SelectAccessPointNo = 1;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}

	void OnTapSelectAccessPoint3()
	{
		SelectAccessPointNo = 2;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
	}
	void OnTapReleaseAccessPoint()
	{
		SelectAccessPointNo = -1;
		App.LocalSystem<AudioSystem>.Instance.PlaySE("cancel5");
	}

	int GetIconNum( GameObject IconObj )
	{
		int ret;
		// Reads the number after the last underscore: 'button_07' gives '07', then 7. A name with
		// no underscore is parsed whole, and non-numeric text throws FormatException.
		int c = IconObj.name.LastIndexOf ("_");
		string num = IconObj.name.Substring (c + 1);
		ret = int.Parse (num);
		return ret;
	}
	
	public void OnTapQuickMenuCloseButton()
	{
		// BoxColliderの無効化
		this.quickMenuCol.enabled = false;
		
		// 閉じる
		this.quickMenuAnim.SetBool("out", true);
		
		// SE
		App.LocalSystem<AudioSystem>.Instance.PlaySE("cancel5");
	}
	
	public void OnTapQuickMenuEathBtn(GameObject obj)
	{
		int num;
		num = GetIconNum (obj);
		
		//button1.はじめから いくつもある
		//button2.続きから いまは一回だけです動かない
		//button3.ふたりであそぶ（CO-OP）
		//button4.ほんきであそぶ
		//button5.あつまって対戦
		//button6.カンタン撮影
		//button7.入力設定
		//button8.効果音
		//button9.遊び方
		//button10.はなそうか(クレジット)

		switch (num)
		{
		// Cases only set flags; every tap, including the cases that do nothing, still closes the
		// menu and fades out below.
		case 1://はじめから(SingleMode)
			isBack = true;
			break;
		case 2://つづきから
			isBack = true;
			break;
		case 3://ふたりであそぶ
			GameInformation.GameMode = GameInformation.eGameMode.SingleBattle;
			isSingle = true;
			break;
		case 4://ほんきで
			//未実装
			break;
		case 5://あつまって対戦
			isBack = true;
			break;
		case 6://カンタン撮影
			//未実装
			break;
		case 7://入力設定
			isBack = true;
			break;
		case 8://効果音
			//未実装
			break;
		case 9://操作説明
			//未実装
			break;
		case 10://タイトル
			isTitle = true;
			break;
		default://想定外
			break;
		}

		// Closes the menu the same way OnTapQuickMenuCloseButton does, but plays the decision
		// sound instead of the cancel sound.
		this.quickMenuCol.enabled = false;
		
		// 閉じる
		this.quickMenuAnim.SetBool("out", true);

		// SE
		App.LocalSystem<AudioSystem>.Instance.PlaySE("decision9");
		
		App.LocalSystem<UISystem>.Instance.FadeOut ();
	}

}
