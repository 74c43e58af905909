/*
 * Maps buff type ids to one of two icon slots, and drives the player's battle gauge panel, which
 * shows the active and the reserve team member. ActionUI_Base.Init starts a setup coroutine
 * through the CoroutineManager singleton. In ActionUI_PlayerGauge that coroutine waits until mObj
 * is assigned, then looks up every widget by path, hooks the change button's pointer events and
 * fills in the first values. From then on, each Update refreshes both HP gauges, the trailing
 * damage bar, the buff icons and the character change animation. mbChangeAnim pauses the HP and
 * buff refresh from ReqestChrChangeAnim until ChangeInit, which moves to the next reserve index
 * and swaps the stored buff types between the two panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionSystemUI
{
	/// <summary>
	/// Returns 0 for the first group of buff types, 1 for the second, and -1 for any value no case
	/// lists. The value is the int form of eBuffType, so callers cast the enum first. For example,
	/// ATTACK_UP gives 0, DEFENSE_DOWN gives 1, and an unlisted id gives -1.
	/// </summary>
	public int checkBuffIcon (int buffType)
	{
		// Stays -1 when no case matches.
		int no = -1;
        //バフ
        switch (buffType) {
		case (int)ChrParam.BuffElement.eBuffType.ATTACK_UP :	// 001 ちから↑
		case (int)ChrParam.BuffElement.eBuffType.RIGIDITY_DEFENSE_UP :	// 002 姿勢↑
		case (int)ChrParam.BuffElement.eBuffType.KNOCKDOWN_DEFENSE_UP :	// 003 ダウン防御↑
		case (int)ChrParam.BuffElement.eBuffType.DEFENSE_UP :	// 004 防御↑
		case (int)ChrParam.BuffElement.eBuffType.SPEED_UP :	// 005 移動速度↑
		case (int)ChrParam.BuffElement.eBuffType.GENERAL_DEFENSE_UP :	// 006 全防御↑
		case (int)ChrParam.BuffElement.eBuffType.RECOVERY :	// 007 絆回復
		case (int)ChrParam.BuffElement.eBuffType.SUPER_ARMOR :	// 008 スーパーアーマー
		case (int)ChrParam.BuffElement.eBuffType.UNRIVALED_POWER :	// 009 超絶火事場
		case (int)ChrParam.BuffElement.eBuffType.KENKI_GAUGE_BOOST :	// 051 絆腹ブースト
		case (int)ChrParam.BuffElement.eBuffType.SUPER_ARMOR_EX :	// 052 スーパーアーマーEX
		case (int)ChrParam.BuffElement.eBuffType.NO_ANTIAIR :	// 053 対空無効
		case (int)ChrParam.BuffElement.eBuffType.FORCED_INVALIDATION :	// 054 強制詠み無効
		case (int)ChrParam.BuffElement.eBuffType.VALOR_DEBUFF_NULLIFIER :	// 055 剛力消去
		case (int)ChrParam.BuffElement.eBuffType.SHARED_TRANSFER_ACTION_NOT_ALLOWED :	// 056 共状態表示不可
		case (int)ChrParam.BuffElement.eBuffType.FORCED_EXECUTION :	// 057 強制発動
		{
			no = 0;
			break;
		}
		case (int)ChrParam.BuffElement.eBuffType.DAMAGE_MINUS_RATIO :	// 101 ダメージを減少
		case (int)ChrParam.BuffElement.eBuffType.RIGIDITY_DEFENSE_DOWN :	// 102 姿勢↓
		case (int)ChrParam.BuffElement.eBuffType.KNOCKDOWN_DEFENSE_DOWN :	// 103 ダウン防御↓
		case (int)ChrParam.BuffElement.eBuffType.DEFENSE_DOWN :	// 104 防御↓
		case (int)ChrParam.BuffElement.eBuffType.SPEED_DOWN :	// 105 移動速度↓
		case (int)ChrParam.BuffElement.eBuffType.REVERSAL_SPEED_DOWN :	// 107 反転移動速度↓
		case (int)ChrParam.BuffElement.eBuffType.KENKI_GAUGE_DRAIN :	// 151 絆腹減少
		case (int)ChrParam.BuffElement.eBuffType.SUPER_ARMOR_BREAK :	// 152 スーパーアーマー解除
		case (int)ChrParam.BuffElement.eBuffType.AIR_JUMP_ACTION_NOT_ALLOWED :	// 153 空ジャンプ不可
		case (int)ChrParam.BuffElement.eBuffType.AIR_DASH_ACTION_NOT_ALLOWED :	// 154 空中ダッシュ不可
		case (int)ChrParam.BuffElement.eBuffType.REVERSAL_SPEED :	// 155 反転移動
		case (int)ChrParam.BuffElement.eBuffType.ANTIAIR :	// 157 対空可能
		case (int)ChrParam.BuffElement.eBuffType.NIL :	// 268
		{
			no = 1;
			break;
		}
		// This type uses slot 0, the same as the first group.
		case (int)ChrParam.BuffElement.eBuffType.EX_INACTIVATE :	// 251 強制技封印解除
		{
			no = 0;
			break;
		}
		// These four types share slot 1 with the second group.
		case (int)ChrParam.BuffElement.eBuffType.SHARED_ATTACK_DAMAGE_UP :
		case (int)ChrParam.BuffElement.eBuffType.KENKI_DAMAGE :
		case (int)ChrParam.BuffElement.eBuffType.SHARED_CATALYZE_IGNITION_COST_DOWN :
		case (int)ChrParam.BuffElement.eBuffType.SHARED_CATALYZE_GAUGE_INCREASE :
		{
			no = 1;
			break;
		}
		// This type uses slot 0.
		case (int)ChrParam.BuffElement.eBuffType.EX_RELEASE_BLOCK :
		{
			no = 0;
			break;
		}
		}
		return no;
	}

	/// <summary>
	/// Base for UI pieces whose setup runs as a coroutine. Init only starts it. mInit becomes true
	/// only when a subclass's coroutine sets it, so the guard in Init takes effect only after setup
	/// has finished. If no CoroutineManager instance exists, Init does nothing and the piece stays
	/// uninitialised.
	/// </summary>
	public class ActionUI_Base
	{
		/// <summary>
		/// The root object that setup waits for. Setup cannot finish until something outside this
		/// class assigns it.
		/// </summary>
		public GameObject mObj;

		protected bool mInit;
		public ActionUI_Base ()
		{
			mInit = false;
		}
		public bool getInit
		{
			get{return mInit;}
		}
		public virtual string getName
		{
			// Uses the runtime type's full name, so each subclass gets its own name without
			// overriding this.
			get{return GetType().FullName;}
		}
		public virtual void Init()
		{
			if( mInit ){return;}

			if( Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.IsInstance )
			{
				Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.Instance.StartCoroutine( CoroutineSetupData() );
			}
		}
		/// <summary>
		/// The default only yields once. It never sets mInit, so a subclass that relies on Init
		/// must override it.
		/// </summary>
		protected virtual IEnumerator CoroutineSetupData(){yield return null;}

		/// <summary>
		/// Does nothing here. Subclasses override it and should return early until mInit is set.
		/// </summary>
		public virtual void Update(){}
	}
	
	[System.Serializable]
	public partial class ActionUI_PlayerGauge : ActionUI_Base
	{
		private static readonly int CHANGE_IDX_MAX = 2;

		/// <summary>
		/// The root panel and its four sub-panels. SetUiPlayerHP finds them under fixed paths below
		/// mObj.
		/// </summary>
		public GameObject mUiGaugeRoot;
		public GameObject mUiGaugePlayer;
		public GameObject mUiGaugeKenki;
		public GameObject mUiGaugeWaiting;
		public GameObject mUiGaugeChange;

		public Text mTextGaugeHp;

		/// <summary>
		/// Widgets for the active character. The mWaiting* fields below mirror them for the reserve
		/// character, and both sets are found under the same relative paths.
		/// </summary>
		public Image mImageIcon;
		public Image mImageAttribute;
		public Image mImageGaugeHp;
		public Image mImageGaugeDamage;
		public Image mImageBuff;
		public Image mImageDebuff;
		public Text mWaitingTextGaugeHp;

		public Image mWaitingImageIcon;
		public Image mWaitingImageAttribute;
		public Image mWaitingImageGaugeHp;
		public Image mWaitingImageGaugeDamage;
		public Image mWaitingImageBuff;
		public Image mWaitingImageDebuff;
		public Button mChangeButton;
		public Animator mChangeBtnAnimator;

		/// <summary>
		/// Cooldown count text and base image, found under the change button.
		/// </summary>
		public Text mCoolTimeText;
		public Image mImageBaseCool;
		public bool mbStartCoolTime;
		public float mCoolTimeMax;

		/// <summary>
		/// Set true on pointer down or enter and false on pointer up or exit, so it follows whether
		/// the change button is held.
		/// </summary>
		private bool	mbChangeBtn;

		/// <summary>
		/// Sprite source passed to ChangeBuffSprite for all four buff images.
		/// </summary>
		private App.UISpriteList mBuffSpriteList;

		/// <summary>
		/// Buff type currently shown in each of the four icon slots, with -1 meaning no icon.
		/// ChangeInit swaps the player pair with the waiting pair.
		/// </summary>
		private int mPlBuffType = -1;
		private int mPlDebuffType = -1;
		private int mWaitBuffType = -1;
		private int mWaitDebuffType = -1;
		
		/// <summary>
		/// Seconds between scheduled buff icon reselections. mBuffDispFrame counts down by
		/// Time.deltaTime, so it is measured in seconds.
		/// </summary>
		private float BUFF_DISP_CHANGE = 2.0f;
		private float mBuffDispFrame;
		
		/// <summary>
		/// Countdown and arming flag for the pause before the damage bar starts shrinking toward
		/// the HP bar.
		/// </summary>
		public float mDamageSubDelayTime;
		public bool mbDamageSubCheck;

		public Animator mKenkiAnimator;
		/// <summary>
		/// True from ReqestChrChangeAnim until ChangeInit. While it is set, the HP and buff refresh
		/// methods return at once.
		/// </summary>
		public bool mbChangeAnim;
		public int mChangeIndex;
		public Animator mChangeAnimator;

		/// <summary>
		/// Index into Team1P_List of the character shown in the waiting panel, or -1 when the team
		/// has one member.
		/// </summary>
		public int mWaitingChrIdx;

		public ActionUI_PlayerGauge() : base()
		{
			mDamageSubDelayTime = 0;
			mbDamageSubCheck = false;
			mbChangeAnim = false;
			mbChangeBtn = false;
			mbStartCoolTime = false;
			mCoolTimeMax = 0;
		}
		
		/// <summary>
		/// Yields the same wait object each step until mObj is set, then builds the UI. It sets
		/// mInit only after that, which is what lets Update start working.
		/// </summary>
		protected override IEnumerator CoroutineSetupData ()
		{
			var wait = new Zenlavan.EndEnumerator();
			while( mObj == null )
			{
				yield return wait;
			}
			
			SetUiPlayerHP( mObj );

			mInit = true;
		}

		/// <summary>
		/// Every path looked up here must exist, because .gameObject is read straight from each
		/// lookup's result. InitParam runs at the end and depends on all the fields set before it.
		/// </summary>
		public void SetUiPlayerHP( GameObject rootObj )
		{
			mUiGaugeRoot = rootObj.transform.FindChild( "UI_Layout_Battle/Null_Gauge_Player" ).gameObject;
			mUiGaugePlayer = mUiGaugeRoot.transform.FindChild( "Null_Gauge_Player" ).gameObject;
			mUiGaugeKenki = mUiGaugeRoot.transform.FindChild( "Gauge_Kenki" ).gameObject;
			mUiGaugeWaiting = mUiGaugeRoot.transform.FindChild( "Null_Gauge_Waiting" ).gameObject;
			mUiGaugeChange	= mUiGaugeRoot.transform.FindChild( "Button_Change" ).gameObject;
			
			// The gauge under Gauge_Kenki starts hidden.
			if( mUiGaugeKenki != null )
			{
				mUiGaugeKenki.SetActive( false );
			}

			// Both panels use identical child paths, so the same sequence fills both sets of
			// fields.
			var obj = mUiGaugePlayer.transform.FindChild( "Icon_Set/Icon" ).gameObject;
			mImageIcon = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Icon_Set/Attribute" ).gameObject;
			mImageAttribute = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Gauge/Gauge_Hp" ).gameObject;
			mImageGaugeHp = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Gauge/Gauge_Damage" ).gameObject;
			mImageGaugeDamage = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Gauge/Buff/Buff_00" ).gameObject;
			mImageBuff = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Gauge/Buff/Buff_01" ).gameObject;
			mImageDebuff = obj.GetComponent< Image >();
			obj = mUiGaugePlayer.transform.FindChild( "Gauge/Count/Text_Num" ).gameObject;
			mTextGaugeHp = obj.GetComponent< Text >();
			
			obj = mUiGaugeWaiting.transform.FindChild( "Icon_Set/Icon" ).gameObject;
			mWaitingImageIcon = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Icon_Set/Attribute" ).gameObject;
			mWaitingImageAttribute = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Gauge/Gauge_Hp" ).gameObject;
			mWaitingImageGaugeHp = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Gauge/Gauge_Damage" ).gameObject;
			mWaitingImageGaugeDamage = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Gauge/Buff/Buff_00" ).gameObject;
			mWaitingImageBuff = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Gauge/Buff/Buff_01" ).gameObject;
			mWaitingImageDebuff = obj.GetComponent< Image >();
			obj = mUiGaugeWaiting.transform.FindChild( "Gauge/Count/Text_Num" ).gameObject;
			mWaitingTextGaugeHp = obj.GetComponent< Text >();
			
			// The Button and its Animator sit on the same object as the change panel.
			obj = mUiGaugeChange;
			mChangeButton = obj.GetComponent< Button >();
			mChangeBtnAnimator = obj.GetComponent< Animator >();

			// GetComponentInChildren also checks the object itself before its children.
			obj = mUiGaugeChange.transform.Find( "Base_Cool" ).gameObject;
			mImageBaseCool = obj.GetComponentInChildren< Image >();
			obj = mUiGaugeChange.transform.FindChild( "Ef_Cool/Count" ).gameObject;
			mCoolTimeText = obj.GetComponentInChildren<Text>();
			mChangeAnimator = mUiGaugeRoot.GetComponent< Animator >();

			// Each call adds another EventTrigger component. Pointer down and pointer enter both
			// count as a press, and pointer up and pointer exit both count as a release, so
			// sliding onto or off the button behaves like pressing or releasing it.
			var eventTrigger = mChangeButton.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
			
			var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
			entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
			// The handlers ignore their arguments, so null is passed for both.
			entry.callback.AddListener( ( x ) => OnButtonClick( null, null ) );
			eventTrigger.triggers.Add( entry );
			
			entry = new UnityEngine.EventSystems.EventTrigger.Entry();
			entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
			entry.callback.AddListener( ( x ) => OnButtonClick( null, null ) );
			eventTrigger.triggers.Add( entry );
			
			entry = new UnityEngine.EventSystems.EventTrigger.Entry();
			entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
			entry.callback.AddListener( ( x ) => OnButtonUp( null, null ) );
			eventTrigger.triggers.Add( entry );
			
			entry = new UnityEngine.EventSystems.EventTrigger.Entry();
			entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
			entry.callback.AddListener( ( x ) => OnButtonUp( null, null ) );
			eventTrigger.triggers.Add( entry );



			obj = rootObj.transform.FindChild( "UI_Layout_Battle/Icon_State" ).gameObject;
			mBuffSpriteList = obj.GetComponent< App.UISpriteList >();
			
			// Runs last because it reads the widgets assigned above.
			InitParam();
		}

		/// <summary>
		/// Records the press even when the button is not interactable. When the button is
		/// interactable, it tells the current team member's pad that the change button was pushed.
		/// It always returns null.
		/// </summary>
		public object OnButtonClick( GameObject target, object[] param )
		{
			mbChangeBtn = true;

			if (!mChangeButton.interactable)
			{
				return null;
			}

			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore ch = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];
			if( ch == null )
			{
				return null;
			}

			PadCore pad = ch.mPad;
			pad.PushChrChangeButton(true);
			return null;
		}
		
		/// <summary>
		/// Clears the press flag and always returns null.
		/// </summary>
		public object OnButtonUp( GameObject target, object[] param )
		{
			mbChangeBtn = false;
			return null;
		}

		/// <summary>
		/// The reserve index is fixed at 1 whenever the team has more than one member. For example,
		/// a team of three gives 1, and a team of one gives -1, which hides the waiting panel and
		/// the change button. SetupIcon runs before the HP refresh so icons are in place first.
		/// </summary>
		public void InitParam()
		{
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();

			// 入れ替えキャラの決定
			if( App.LocalSystem< CharacterSystem >.Instance.Team1P_List.Count > 1 )
			{
				mWaitingChrIdx = 1;
			}
			else
			{
				mWaitingChrIdx = -1;
			}

			SetupIcon();

			// HPゲージの更新
			UpdateBattlePlayerHp();
			UpdateWaitingChrHp();

			if( mWaitingChrIdx == -1 )
			{
				// 控えてるやついないなら隠しとく
				mUiGaugeWaiting.SetActive( false );
			}
			if( mWaitingChrIdx == -1 )
			{
				// キャラ変更ボタンを利かなくする
				mChangeButton.interactable = false;
				mUiGaugeChange.SetActive( false );
			}
		}

		/// <summary>
		/// The face sprite name is "mdl" followed by the character's mType padded to four digits,
		/// so a type value of 12 looks up "mdl0012". The attribute icon is chosen by material, and
		/// any material not listed leaves the previous sprite in place. The reserve panel is filled
		/// only when a reserve exists.
		/// </summary>
		public void SetupIcon()
		{
			// プレイヤー
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore ch = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];

			if( ch != null )
			{
				if( mImageIcon != null )
				{
					// アイコン
					string icon_Name = string.Format( "mdl{0:D4}", ch.mType );
					mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get( icon_Name );
				}
				if( mImageAttribute != null )
				{
					// 属性アイコン
					switch( ch.mStatus.ChracterMaterial )
					{
						case ChrDefine.eMaterial.NONE:
							mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_0" );
							break;
						case ChrDefine.eMaterial.POWER:
							mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_1" );
							break;
						case ChrDefine.eMaterial.SKILLFUL:
							mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_2" );
							break;
						case ChrDefine.eMaterial.SPEED:
							mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_3" );
							break;
					}
				}
			}
			
			// 控え
			if( mWaitingChrIdx != -1 )
			{
				CharacterCore waitingCh = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ mWaitingChrIdx ];
				
				if( waitingCh != null )
				{
					if( mWaitingImageIcon != null )
					{
						string waitingIcon = string.Format( "mdl{0:D4}", waitingCh.mType );
						mWaitingImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get( waitingIcon );
					}
					if( mWaitingImageAttribute != null )
					{
						switch( waitingCh.mStatus.ChracterMaterial )
						{
							case ChrDefine.eMaterial.NONE:
								mWaitingImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_0" );
								break;
							case ChrDefine.eMaterial.POWER:
								mWaitingImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_1" );
								break;
							case ChrDefine.eMaterial.SKILLFUL:
								mWaitingImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_2" );
								break;
							case ChrDefine.eMaterial.SPEED:
								mWaitingImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_3" );
							break;
						}
					}
				}
			}
			// Reapplies the stored buff types to all four slots. After ChangeInit has swapped
			// those types, this makes the icons match their new panels.
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mPlBuffType );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mPlDebuffType );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageBuff, mWaitBuffType );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageDebuff, mWaitDebuffType );
		}

		/// <summary>
		/// Does nothing until setup has finished. UpdateChrChange runs even while mbChangeAnim is
		/// set, which is how the end of the change animation clears that flag through ChangeInit.
		/// </summary>
		public override void Update()
		{
			if( ! mInit ) return;
			
			UpdateBattlePlayerHp();
			UpdateWaitingChrHp();
			UpdateBuffStateIcon();
			UpdateChrChange();

			UpdateChrChangeBtn();
		}

		/// <summary>
		/// The HP bar fill is Life/MaxLife clamped to 0..1, so 750/1000 gives 0.75. The damage bar
		/// trails it. When HP falls below the damage bar, the first frame arms a one-second delay,
		/// later frames count that delay down, and then the bar shrinks by 0.1 per second until it
		/// meets the HP bar. From 1.0 to 0.75 that is one second of waiting plus 2.5 seconds of
		/// shrinking. When HP rises above the damage bar, the bar jumps up at once.
		/// </summary>
		public void UpdateBattlePlayerHp()
		{
			if( mbChangeAnim ) return;
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore ch = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];
			
			if( ch == null )
			{
				return;
			}
			
			float lifeGaugeValue = 1f;
			if( mImageGaugeHp != null )
			{
				//U gauge
				lifeGaugeValue = Mathf.Clamp( (float)ch.mStatus.Life / (float)ch.mStatus.MaxLife, 0f, 1f );
				mImageGaugeHp.fillAmount = lifeGaugeValue;
			}
			if( mImageGaugeDamage != null )
			{
				// 減少分
				var hpAmount = mImageGaugeHp.fillAmount;
				var orgAmount = mImageGaugeDamage.fillAmount;
				float setAmount = orgAmount;
				
			
				var FadeT = 0.1f;
				var DelayTime = 1f;
				if( hpAmount < orgAmount )
				{
					// This frame only arms the delay, so shrinking starts on a later frame.
					if( mbDamageSubCheck == false ){
						mDamageSubDelayTime = DelayTime;
						mbDamageSubCheck = true;
					}
					else{
						if( mDamageSubDelayTime > 0 ){
							mDamageSubDelayTime -= Time.deltaTime;
							// Clamping at 0 sends the next frame into the shrinking branch.
							if( mDamageSubDelayTime < 0 ) mDamageSubDelayTime = 0;
						}
						else{
							setAmount = orgAmount - FadeT * Time.deltaTime;
							// Stops exactly at the HP value and disarms, so the next drop starts a
							// fresh delay.
							if( setAmount <= hpAmount ) {
								setAmount = hpAmount;
								mbDamageSubCheck = false;
							}						
						}
					}
				}
				else if( hpAmount > orgAmount ){
					setAmount = hpAmount;
					mbDamageSubCheck = false;
				}
				mImageGaugeDamage.fillAmount = setAmount;
			}
			
			
			string life = string.Empty;
			string maxLife =String.Empty;			
			// Both numbers are padded to five digits, for example "00750/01000".
			life = string.Format( "{0:D5}", ch.mStatus.Life );
			maxLife = string.Format( "{0:D5}", ch.mStatus.MaxLife );
			mTextGaugeHp.text = String.Format( "{0}/{1}", life, maxLife );
		}

		/// <summary>
		/// The reserve panel has no trailing damage bar. Both images get the same fill, so the
		/// damaged part never shows. This is skipped during the change animation and when there is
		/// no reserve.
		/// </summary>
		public void UpdateWaitingChrHp()
		{
			if( mbChangeAnim ) return;
			if( mWaitingChrIdx == -1 ) return;
			
			CharacterCore ch = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ mWaitingChrIdx ];
			if( ch == null )
			{
				return;
			}
			
			float lifeGaugeValue = 1f;
			if( mImageGaugeHp != null )
			{
				//U gauge
				lifeGaugeValue = Mathf.Clamp( (float)ch.mStatus.Life / (float)ch.mStatus.MaxLife, 0f, 1f );
				mWaitingImageGaugeHp.fillAmount = lifeGaugeValue;
				mWaitingImageGaugeDamage.fillAmount = lifeGaugeValue;
			}
			
			string life = string.Empty;
			string maxLife =String.Empty;			
			life = string.Format( "{0:D5}", ch.mStatus.Life );
			maxLife = string.Format( "{0:D5}", ch.mStatus.MaxLife );
			mWaitingTextGaugeHp.text = String.Format( "{0}/{1}", life, maxLife );
		}
		
		/// <summary>
		/// Uses layer 0's normalized playback time on mKenkiAnimator as the gauge fill. The state
		/// currently playing decides what happens, and the ratio mSkillPoint/mMaxSkillPoint is
		/// clamped to 0..1. Any state other than the three named ones restarts Kenki_UP at 0.
		/// </summary>
		public void UpdateBattleKenkiGauge()
		{
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore ch = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];
			
			if( ch == null )
			{
				return;
			}

			AnimatorStateInfo normalAniState = mKenkiAnimator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo maxAniState = mKenkiAnimator.GetCurrentAnimatorStateInfo(1);

			float kenkiGaugeValue = 1f;
			bool bMax = false;
			if( normalAniState.fullPathHash == Animator.StringToHash("Normal.Kenki_UP") )
			{
				kenkiGaugeValue =
					Mathf.Clamp( (float)ch.mStatus.mSkillPoint / (float)ch.mStatus.mMaxSkillPoint, 0f, 1f );
				if( kenkiGaugeValue >= 1f )
				{
					bMax = true;
				}

				if( !bMax )
				{
					//歪んだフレームが来ても対応できるように調整
					float ignoreTime = 0.01f;
					// Limits how far the gauge can rise in one call to 0.01 plus deltaTime past
					// the current time, so the gauge climbs instead of jumping. For example, at
					// time 0.2 with a ratio of 0.6 and deltaTime 0.016, the position becomes
					// 0.226. A ratio below the current time is applied directly.
					if( kenkiGaugeValue > normalAniState.normalizedTime )
					{
						float oldRate = kenkiGaugeValue;
						kenkiGaugeValue = normalAniState.normalizedTime + (ignoreTime + Time.deltaTime);
						if( kenkiGaugeValue > oldRate )
						{
							kenkiGaugeValue = oldRate;
						}
					}

					mKenkiAnimator.Play( Animator.StringToHash( "Normal.Kenki_UP" ), 0, kenkiGaugeValue );
				}
				else
				{
					// At full, the Max trigger fires and the GAUGE_EX_MAX sound plays, and
					// positioning stops.
					mKenkiAnimator.SetTrigger( "Max" );
					App.LocalSystem<AudioSystem>.Instance.PlaySE( "GAUGE_EX_MAX" );
				}
			}
			else if( normalAniState.fullPathHash == Animator.StringToHash( "Normal.Kenki_Max" ) )
			{
				// Leaves the Max state only after its clip has finished, and only if the ratio has
				// dropped below full.
				if( normalAniState.normalizedTime >= 1f )
				{
					kenkiGaugeValue =
						Mathf.Clamp( (float)ch.mStatus.mSkillPoint / (float)ch.mStatus.mMaxSkillPoint, 0f, 1f );
					if( kenkiGaugeValue >= 1f )
					{
						bMax = true;
					}

					if( !bMax )
					{
						mKenkiAnimator.SetTrigger( "Down" );
						mKenkiAnimator.SetTrigger( "ONOff" );
					}
				}
			}
			else if( normalAniState.fullPathHash == Animator.StringToHash( "Normal.Kenki_Down" ) )
			{
				kenkiGaugeValue =
					Mathf.Clamp( (float)ch.mStatus.mSkillPoint / (float)ch.mStatus.mMaxSkillPoint, 0f, 1f );
				if( kenkiGaugeValue > 0f )
				{
					// The Down clip is positioned at 1 minus the ratio, so a ratio of 0.3 plays
					// from 0.7. When the ratio reaches zero, the UP and ONOff triggers fire.
					mKenkiAnimator.Play( Animator.StringToHash( "Normal.Kenki_Down" ), 0, ( 1f - kenkiGaugeValue ) );
				}
				else
				{
					mKenkiAnimator.SetTrigger( "UP" );
					mKenkiAnimator.SetTrigger( "ONOff" );
				}
			}
			else
			{
				mKenkiAnimator.SetTrigger( "UP" );
				mKenkiAnimator.Play( Animator.StringToHash( "Normal.Kenki_UP" ), 0, 0f );
			}
		}

		//バフ状態のアイコン更新
		public void UpdateBuffStateIcon()
		{
			// Unlike the other refresh methods, both team indexes are bounds-checked against
			// Team1P_List.Count here, and a missing character just skips its panel.
			if( mbChangeAnim ) return;
			
			//プレイヤー
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore player = null;
			if (selectCharaID < App.LocalSystem<CharacterSystem>.Instance.Team1P_List.Count)
			{
				player = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];
			}
			
			//控え
			CharacterCore waitChr = null;
			if( mWaitingChrIdx != -1 && mWaitingChrIdx < App.LocalSystem< CharacterSystem >.Instance.Team1P_List.Count )
			{
				waitChr = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ mWaitingChrIdx ];
			}
			
			// When CheckBuff finds nothing for a type currently shown, that slot is reselected
			// immediately instead of waiting for the timer.
			if( player != null )
			{
				// 現在有効なバフは表示しているバフにあるものか？
				if( player.CheckBuff( (ChrParam.BuffElement.eBuffType)mPlBuffType, -1, null, null, null, true, true ).Count == 0 )
				{
					ForceUpdateActivePlayerBuffStateIcon( mPlBuffType );
				}
				if( player.CheckBuff( (ChrParam.BuffElement.eBuffType)mPlDebuffType, -1, null, null, null, true, true ).Count == 0 )
				{
					ForceUpdateActivePlayerBuffStateIcon( mPlDebuffType );
				}
			}
			if( waitChr != null )
			{
				// 現在有効なバフは表示しているバフにあるものか？
				if( waitChr.CheckBuff( (ChrParam.BuffElement.eBuffType)mWaitBuffType, -1, null, null, null, true, true ).Count == 0 )
				{
					ForceUpdateAheadPlayerBuffStateIcon( mWaitBuffType );
				}
				if( waitChr.CheckBuff( (ChrParam.BuffElement.eBuffType)mWaitDebuffType, -1, null, null, null, true, true ).Count == 0 )
				{
					ForceUpdateAheadPlayerBuffStateIcon( mWaitDebuffType );
				}
			}

			bool bPlUpdate = false;
			bool bWtUpdate = false;
			// The timer counts down to 0. On the frame it reaches 0, both panels are reselected
			// and the timer resets to 2 seconds.
			if( mBuffDispFrame > 0 )
			{
				mBuffDispFrame -= Time.deltaTime;
				if( mBuffDispFrame < 0 )
				{
					mBuffDispFrame = 0;
				}
			}
			else{
				bPlUpdate = true;
				bWtUpdate = true;
				mBuffDispFrame = BUFF_DISP_CHANGE;
			}
			
			// A panel with both slots empty is reselected every frame, so a newly gained buff
			// appears without waiting for the timer.
			if( mPlBuffType == -1 && mPlDebuffType == -1 )
			{
				bPlUpdate = true;
			}
			if( mWaitBuffType == -1 && mWaitDebuffType == -1 )
			{
				bWtUpdate = true;
			}
			
			if( bPlUpdate && player != null )
			{
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( player, ref mPlBuffType, ref mPlDebuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mPlBuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mPlDebuffType );
			}
			if( bWtUpdate && waitChr != null )
			{
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( waitChr, ref mWaitBuffType, ref mWaitDebuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageBuff, mWaitBuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageDebuff, mWaitDebuffType );
			}
		}

		/// <summary>
		/// Reselects only the slot or slots whose stored type equals checkType. The other output of
		/// SettingBuffType goes into the throwaway dammy, so the other slot keeps its value. A
		/// checkType of -1 matches any empty slot.
		/// </summary>
		public void ForceUpdateActivePlayerBuffStateIcon( int checkType )
		{
			//プレイヤー
			int selectCharaID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
			CharacterCore player = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ selectCharaID ];
			if( player ){
				if( mPlBuffType == checkType )
				{
					int dammy = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( player, ref mPlBuffType, ref dammy );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mPlBuffType );
				}
				if( mPlDebuffType == checkType )
				{
					int dammy = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( player, ref dammy, ref mPlDebuffType );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mPlDebuffType );
				}
			}
		}

		/// <summary>
		/// Same as the active-player version, but for the reserve panel. It returns at once when
		/// there is no reserve.
		/// </summary>
		public void ForceUpdateAheadPlayerBuffStateIcon( int checkType )
		{
			//控え
			if( mWaitingChrIdx == -1 ) return;
			
			CharacterCore waitChr = App.LocalSystem< CharacterSystem >.Instance.Team1P_List[ mWaitingChrIdx ];
			if( waitChr )
			{
				if( mWaitBuffType == checkType )
				{
					int dammy = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( waitChr, ref mWaitBuffType, ref dammy );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageBuff, mWaitBuffType );
				}
				if( mWaitDebuffType == checkType )
				{
					int dammy = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( waitChr, ref dammy, ref mWaitDebuffType );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageDebuff, mWaitDebuffType );
				}
			}
		}
		
		//バフ状態のアイコン更新
		public void ClearBuffStateIcon()
		{
			// Blanks all four icons by passing -1. The stored type fields are left unchanged, so a
			// later SetupIcon or reselection shows them again.
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, -1 );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, -1 );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageBuff, -1 );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mWaitingImageDebuff, -1 );
		}

		/// <summary>
		/// Watches layer 0 of the root panel's Animator. When the Change state's clip reaches its
		/// end, it returns the animator to Default and applies the swap.
		/// </summary>
		public void UpdateChrChange()
		{
			AnimatorStateInfo stateInfo = mChangeAnimator.GetCurrentAnimatorStateInfo( 0 );
			if( stateInfo.fullPathHash == Animator.StringToHash( "Base Layer.Change" ) )
			{
				if( stateInfo.normalizedTime >= 1f )
				{
					mChangeAnimator.SetTrigger( "Default" );
					ChangeInit();
				}
			}
		}

		public void ChangeInit()
		{
			// キャラ入れ替え
			++mWaitingChrIdx;
			if( mWaitingChrIdx >= App.LocalSystem< CharacterSystem >.Instance.Team1P_List.Count )
			{
				mWaitingChrIdx = 0;
			}

			// キャラ入れ替え時のバフアイコン切替
			int tmp		= mPlBuffType;
			int tmpD	= mPlDebuffType;
			mPlBuffType		= mWaitBuffType;
			mPlDebuffType	= mWaitDebuffType;
			mWaitBuffType	= tmp;
			mWaitDebuffType	= tmpD;

			SetupIcon();

			// チェンジボタングレー状態を設定
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.ChrChangeActBtnSetting();

			//damage gauge 0
			mImageGaugeDamage.fillAmount = 0;
			mWaitingImageGaugeDamage.fillAmount = 0;

			// Cleared last, so the HP and buff refresh resume only once the swap is complete.
			mbChangeAnim = false;
		}

		public void ReqestChrChangeAnim()
		{
			// Starts the Change animation and pauses the HP and buff refresh until UpdateChrChange
			// sees the clip end and calls ChangeInit.
			mChangeAnimator.SetTrigger( "Change" );
			mbChangeAnim = true;
		}
	}
}
