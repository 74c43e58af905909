/*
 * Runs three battle HUD parts nested in ActionSystemUI: the first team's character-change button
 * with its cooldown overlay, the boss HP gauge with its lagging damage bar and buff and debuff
 * icons, and the action-button group's setup. Each part waits in a coroutine until its root object
 * mObj is set, binds its child components, and only then sets mInit, which gates the per-frame
 * work. Game state is read from the App.LocalSystem singletons for CharacterSystem and
 * ActionSystem: the team list, the current member, the boss core and the shared sprite lists. The
 * change button is driven by reading the animator state on layer 1 and firing triggers, while
 * mbStartCoolTime and mCoolTimeMax carry the cooldown across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using App;
using UnityEngine;
using UnityEngine.EventSystems;


using UnityEngine.UI;

/// <summary>
/// ゲージUIの制御群
/// </summary>
public partial class ActionSystemUI {

	//
	public partial class ActionUI_PlayerGauge : ActionUI_Base
	{
		//-------------------------------------------------------
		/// <summary>
		/// チェンジボタンの更新
		/// </summary>
		public void UpdateChrChangeBtn()
		{
			// With fewer than two members there is no one to switch to, so the pad flag, the
			// animation and the cooldown display are all left untouched.
			if ( App.LocalSystem<CharacterSystem>.Instance.Team1P_List.Count < 2) {
				return;
			}

			// The returned ID is used directly as an index into Team1P_List, so it must lie inside
			// that list.
			int currentMemberID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();

			CharacterCore core = null;
			core = App.LocalSystem<CharacterSystem>.Instance.Team1P_List[currentMemberID];
			if (core != null) {
				PadCore pad = core.mPad;

				//SM3995.担当キャラは裏に存在した時から常にチェンジボタンは押せるようにしておく.
				if (mChangeButton.interactable && true == mbChangeBtn ) {
					// The pad flag is rewritten on every call. It is true only while the button is
					// interactable and mbChangeBtn is set, so a lock applied elsewhere also clears
					// the pad's change input.
					pad.PushChrChangeButton(true);
				} else {
					pad.PushChrChangeButton(false);
				}


				//SM3994.ボタンのアニメーションを行うので、そのフラグを立てたり下げたする.
				bool isSub = false;
				// isSub turns true as soon as any member carries LOG_OUT, and the loop stops
				// there.
				for ( int i = 0 ; i<App.LocalSystem<CharacterSystem>.Instance.Team1P_List.Count ; ++i ) {
					if ( Utility.tstFLAG( App.LocalSystem<CharacterSystem>.Instance.Team1P_List[i].mChrF , ChrDefine.Chr_FLAG.LOG_OUT ) ) {
						isSub = true;
						break;
					}
				}


				//チェンジボタンを押せるかどか
				//押せないときはアニメーションを行っているはず？
				//押せるときはアニメーションは終了しているはず
				AnimatorStateInfo state = mChangeBtnAnimator.GetCurrentAnimatorStateInfo( 1 );

				//SM3994.操作説明では、担当キャラが倒されると、必ず自動でチェンジするので
				//その仕様でも表示が正しく出来るようにする.
				if ( isSub || Utility.tstFLAG( core.mAnmF , ChrDefine.Anm_FLAG.CHR_CHANGE_LOG_OUT ) ) {

					//SM4128.操作説明当初のコードを許容範囲内で変更.(足りないアニメ追加、位置ずれ修正)
					if ( state.fullPathHash == Animator.StringToHash( "Ef_CoolTime.UI_Battle_Btn_CoolTime_IN" ) ) {
						// A member has logged out, or the current character is in its change
						// log-out animation, while the cooldown intro is playing. The button plays
						// its cooldown exit and is locked under a full overlay. In any other
						// animator state this branch changes nothing this frame.
						mChangeBtnAnimator.SetTrigger( "CoolTime_OUT" );

						mbStartCoolTime						= false;
						mChangeButton.interactable			= false;
						mImageBaseCool.enabled				= true;
						mImageBaseCool.gameObject.SetActive(true);
						mImageBaseCool.fillAmount			= 1.0f;
					} else if ( state.fullPathHash == Animator.StringToHash( "Ef_CoolTime.UI_Battle_Btn_CoolTime_Hide" ) ) {
						// From the hidden cooldown state, the cross intro plays instead, with the
						// same lock and full overlay.
						mChangeBtnAnimator.SetTrigger( "Cros_IN" );

						mbStartCoolTime						= false;
						mChangeButton.interactable			= false;
						mImageBaseCool.enabled				= true;
						mImageBaseCool.gameObject.SetActive(true);
						mImageBaseCool.fillAmount			= 1.0f;
					}

				} else {
					//まだアニメーションが終了していない
					if ( state.fullPathHash == Animator.StringToHash( "Ef_CoolTime.UI_Battle_Btn_Cros_IN" ) ) {

						//チェンジを許可する
						mChangeBtnAnimator.SetTrigger( "Cros_Hide" );

						// When the cross intro has finished playing, the change is allowed: the
						// overlay is hidden and the button is unlocked.
						mbStartCoolTime						= false;
						mImageBaseCool.enabled				= false;
						mImageBaseCool.gameObject.SetActive(false);
						mChangeButton.interactable			= true;
					}

					//orワープ中でないと
					//SM4128.UI_Battle_Btn_Cros_OUT中にCoolTimeを表示させないようリターンを追加.
					else if ( state.fullPathHash != Animator.StringToHash( "Ef_CoolTime.UI_Battle_Btn_Cros_OUT" ) ) {
						// CoolTime is progressing?
						float checkTime						= 0.0f;
						// A false result is handled as "cooldown still running", and the value
						// written into checkTime is the current member's time.
						if ( ! App.LocalSystem<ActionSystem>.Instance.checkChangeCurrentCharacterTime( currentMemberID , ref checkTime , ChrDefine.eTeam._ALFA ) ) {
							//cooltime
							if ( false == mbStartCoolTime	) {
								// The first time read after a cooldown begins becomes
								// mCoolTimeMax, the denominator of the fill ratio. The flag stops
								// later frames from overwriting it.
								mCoolTimeMax				= checkTime;	//max cooltime
								mbStartCoolTime				= true;

								mChangeBtnAnimator.SetTrigger( "CoolTime_IN" );
								mImageBaseCool.enabled		= true;
								mImageBaseCool.gameObject.SetActive(true);
								mChangeButton.interactable	= false;

							}

							float time						= 0.0f;
							// The remaining time is read again into time for this frame's display.
							App.LocalSystem<ActionSystem>.Instance.checkChangeCurrentCharacterTime( currentMemberID , ref time , ChrDefine.eTeam._ALFA );
							float countTime					= (float)time;
							// Rounding up shows whole seconds remaining; for example, 2.3 shows as
							// 3.
							int countInt					= (int)Mathf.CeilToInt( countTime );

							if ( countInt == 0 ) {
								// While the cooldown branch is active, a time that rounds to 0
								// still shows 1, so the counter never reads 0 while the button is
								// locked.
								countInt = 1;
							}

								///ZENLAVAN::Resourceにアセットが入っていないと動かない！
								///frhZIP取り込みの為なら問題なし
								mImageBaseCool.fillAmount	= (float)countTime / (float)mCoolTimeMax;

								// Worked example: with mCoolTimeMax 5 and 2.3 remaining, the fill
								// is 0.46 and the text is "3".
								mCoolTimeText.text			= countInt.ToString();

						} else {
							// CoolTime complete
							if ( mbStartCoolTime ) {
								//SM3994.ボタンのアニメーションを行うので、その追加したトリガーイベントを再生する
								mChangeBtnAnimator.SetTrigger( "CoolTime_OUT" );

								// The completion step runs only once, because the flag is cleared
								// here; later frames in this branch do nothing.
								mbStartCoolTime				= false;
								mImageBaseCool.enabled		= false;
								mImageBaseCool.gameObject.SetActive(false);
								mChangeButton.interactable	= true;
							}
						}
					}
				}
			}
		}
	};//public class ActionUI_PlayerGauge




	//
	[System.Serializable]
	public class ActionUI_BossGauge : ActionUI_Base
	{

		//gauge group
		public GameObject	mUiGaugeRoot;
		/// <summary>
		/// The gauge layout is bound by path in SetUiBossGauge, which replaces any values set in
		/// the inspector.
		/// </summary>
		public GameObject	mUiGaugeKenki;
		public CanvasGroup	mCanvasGroup;

		//--- UI ---
		public Text			mTextGaugeHp;       	// hp
		public Image		mImageIcon;              // icon
		public Image		mImageAttribute;       	// attribute
		public Image		mImageGaugeHp;          // HP gauge
		public Image		mImageGaugeDamage;      // Damage gauge
		public Image		mImageBuff;             // Buff
		public Image		mImageDebuff;           // Debuff

		/// <summary>
		/// Seconds left before the buff and debuff types are chosen again; it counts down by
		/// Time.deltaTime.
		/// </summary>
		private float mBuffDispFrame;
		private UISpriteList mBuffSpriteList;

		// 補助
		public float mDamageSubDelayTime;
		/// <summary>
		/// Set once the one-second hold for the current HP drop has started; cleared when the
		/// damage bar catches up or HP rises.
		/// </summary>
		public bool mbDamageSubCheck;
		/// <summary>
		/// The interval between buff and debuff reselections, in seconds.
		/// </summary>
		private float BUFF_DISP_CHANGE = 2.0f;

		/// <summary>
		/// The type value that means no icon is shown in that slot.
		/// </summary>
		private const int NONE_ICON_DISP = -1;

		/// <summary>
		/// The buff and debuff types currently on screen. They are cast to eBuffType when the boss
		/// is checked for them.
		/// </summary>
		int mBuffType	= NONE_ICON_DISP;
		int mDebuffType = NONE_ICON_DISP;

		public Animator mKenkiAnimator;
		public Animator mAttributeAnimator;

		/// <summary>
		/// The gauge stays inactive until the setup coroutine has bound its parts.
		/// </summary>
		public ActionUI_BossGauge()
		{
			mInit = false;
			mDamageSubDelayTime = 0.0f;
			mbDamageSubCheck = false;
		}
		//-------------------------------------------------------------------------
		protected override IEnumerator CoroutineSetupData ()
		{

			EndEnumerator wait = new EndEnumerator ();
			// Polls once per step until mObj is assigned, and only then binds the child objects.
			while (mObj == null) {
				yield return new EndEnumerator ();
			}
			SetUiBossGauge( mObj );

			mInit = true;
		}

		/// <summary>
		/// ボスゲージのパーツオブジェクト取得.
		/// </summary>
		/// <param name="rootObj"></param>
		public void SetUiBossGauge(GameObject rootObj)
		{
			// Binding depends on these exact child path names under rootObj.
			mUiGaugeRoot			= rootObj   .transform.FindChild("UI_Layout_Battle/Null_Gauge_Boss").gameObject;
			GameObject obj			= mUiGaugeRoot.transform.FindChild("Icon_Set/Icon"           ).gameObject;
			mImageIcon				= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Icon_Set/Attribute"      ).gameObject;
			mImageAttribute			= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Gauge/Gauge_Hp"          ).gameObject;
			mImageGaugeHp			= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Gauge/Gauge_Damage"      ).gameObject;
			mImageGaugeDamage		= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Gauge/Buff/Buff_00"      ).gameObject;
			mImageBuff				= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Gauge/Buff/Buff_01"      ).gameObject;
			mImageDebuff			= obj.GetComponent<Image>();
			obj						= mUiGaugeRoot.transform.FindChild("Gauge/Count/Text_Num"    ).gameObject;
			mTextGaugeHp			= obj.GetComponent<Text>();
			mCanvasGroup			= mUiGaugeRoot.GetComponent<CanvasGroup>();
			mAttributeAnimator		= mUiGaugeRoot.GetComponent<Animator>();

			// The buff sprite list comes from Icon_State, which sits under the layout and not
			// under the gauge root.
			obj						= rootObj   .transform.FindChild("UI_Layout_Battle/Icon_State").gameObject;
			mBuffSpriteList			= obj.GetComponent<UISpriteList>();

			// Run right after binding, so the icon, attribute and buff sprites are set before the
			// first Update.
			InitParam();
		}

		public void InitParam()
		{
			// With no boss, the sprites already set are kept as they are.
			CharacterCore bossCore = App.LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore;
			if ( bossCore == null )
			{
				return;
			}

			//先に体力を更新してしまうと、激怒モード時体力ゲージにSpriteが入っていない
			//ところで、100%にしてしまいアニメーションも行われないので
			//先頭からアイコンだけは更新を入れたほうがよい.
			if ( mImageIcon != null )
			{
				//Animationで画像を前後入れ替えをしているので、Context切り替え毎にアイコンのみ再設定
				string mdlName = string.Format( "mdl{0:D4}", bossCore.mType );

				// The face sprite name is "mdl" plus the boss type padded to four digits; type 12
				// gives "mdl0012". If no sprite is found, the UI_Battle_Mob face is used.
				mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get( mdlName );
				if (mImageIcon.sprite == null)
				{
					mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListFace.Get("UI_Battle_Mob");
				}
			}

			//Animationで画像を前後入れ替えをしているので、Context切り替え毎にアイコンのみ再設定
			if ( mImageAttribute != null )
			{
				// A material outside these four cases leaves the attribute sprite unchanged.
				switch ( bossCore.mStatus.ChracterMaterial )
				{
					case ChrDefine.eMaterial.NONE:      mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_0" );  break;
					case ChrDefine.eMaterial.POWER:     mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_1" );  break;
					case ChrDefine.eMaterial.SKILLFUL:  mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_2" );  break;
					case ChrDefine.eMaterial.SPEED:     mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_3" );  break;
				}
			}

			// Reapplies the current types. Both start at NONE_ICON_DISP, so a fresh gauge shows no
			// icons.
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mBuffType );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mDebuffType );
		}

		//-------------------------------------------------------------------------
		//--- バトル中のボスの操作のUI系の処理 ---
		//-------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// sp026 炎帝城ではここでボスの激怒ゲージの更新を行う
		/// </summary>
		public override void Update()
		{
			
			// Before setup, mImageGaugeDamage and mTextGaugeHp may not be bound, so all updates
			// are skipped.
			if( ! mInit) {
				return;
			}

			//更新しても問題がない表示情報は、共通で更新するようにする.
			//Spriteや設定に失敗した場合、再設定
			UpdateBattleHpGauge();	// boss hp
			UpdateBattleKenkiGauge();	// 激怒ゲージ sp026
			UpdateBuffStateIcon();	// dispBuff
		}

		/// <summary>
		/// bossのHP更新
		/// </summary>
		public void UpdateBattleHpGauge()
		{
			CharacterCore bossCore = App.LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore;
			if( bossCore == null) {
				return;
			}

			float rateHp = 1.0f;

			// Hp
			if ( mImageGaugeHp != null )
			{
				// The ratio is clamped to the range 0 to 1; 750 of 1000 gives 0.75.
				rateHp				= Mathf.Clamp( (float)bossCore.mStatus.Life / (float)bossCore.mStatus.MaxLife, 0.0f, 1.0f );
				mImageGaugeHp.fillAmount = rateHp;
			}

			// Damage
			if ( mImageGaugeDamage != null )
			{
				// This reads the HP image's fill, so the damage block also needs mImageGaugeHp to
				// be bound.
				float rateValue			= mImageGaugeHp.fillAmount;

				float rateDamage		= mImageGaugeDamage.fillAmount;
				float newRate			= rateDamage;
				// The damage bar slides at 0.1 of the gauge per second, after a hold of 1 second.
				float speedValue		= 1.0f / 10.0f;
				float delayDisp			= 1.0f;
				// Trace: HP falls from 1.0 to 0.75. The first frame starts a 1-second hold, and
				// later frames count it down. The bar then slides 0.25 at 0.1 per second, so it
				// meets the HP bar about 3.5 seconds after the hit and the check is cleared.
				if ( rateValue < rateDamage )
				{
					if ( false == mbDamageSubCheck )
					{
						mDamageSubDelayTime = delayDisp;
						mbDamageSubCheck	= true;
					} else if ( mDamageSubDelayTime > 0.0f )
					{
						mDamageSubDelayTime -= Time.deltaTime;

						if ( mDamageSubDelayTime < 0.0f ) {
							mDamageSubDelayTime = 0.0f;
						}
					}
					else
					{
						newRate -= speedValue * Time.deltaTime;

						if ( newRate <= rateValue )
						{
							newRate = rateValue;

							mbDamageSubCheck = false;
						}
					}
				}
				else if ( rateValue > rateDamage )
				{
					//回復ならば、ここで無効にしておく.
					newRate				= rateValue;

					// On healing, the damage bar jumps straight to the HP ratio and any pending
					// hold is dropped.
					mbDamageSubCheck	= false;
				}

				mImageGaugeDamage.fillAmount = newRate;
			}


			string hpNowStr			= string.Empty;
			string hpMaxStr			= string.Empty;
			// Both values are padded to five digits, so 750 of 1000 reads "00750/01000".
			hpNowStr = string.Format( "{0:D5}", bossCore.mStatus.Life );
			hpMaxStr = string.Format( "{0:D5}", bossCore.mStatus.MaxLife );
			mTextGaugeHp.text		= string.Format( "{0}/{1}", hpNowStr, hpMaxStr );

		}

		public void UpdateBattleKenkiGauge()
		{
		}

		public void UpdateBuffStateIcon()
		{
			bool		flag	= false;

			CharacterCore bossCore	= App.LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore;
			if( bossCore != null) {
				//表示しているアイコンのデータが無いならアイコン更新
				if( bossCore.CheckBuff( (ChrParam.BuffElement.eBuffType)mBuffType ).Count == 0 ) {
					// If the boss no longer has the type shown in a slot, only that slot is
					// refreshed at once, without waiting for the interval.
					ForceUpdateBossBuffStateIcon( mBuffType );
				}
				if( bossCore.CheckBuff( (ChrParam.BuffElement.eBuffType)mDebuffType ).Count == 0 ) {
					ForceUpdateBossBuffStateIcon( mDebuffType );
				}
			}
			
			if ( mBuffDispFrame > 0.0f ) {
				// The countdown is clamped at zero, so the next frame takes the reselect branch.
				mBuffDispFrame -= Time.deltaTime;

				if ( mBuffDispFrame < 0.0f ) {
					mBuffDispFrame = 0.0f;
				}
			} else {
				// A reselection is due; with the 2-second interval it happens roughly every two
				// seconds.
				flag = true;
				mBuffDispFrame = BUFF_DISP_CHANGE;
			}

			if ( mBuffType == NONE_ICON_DISP && mDebuffType == NONE_ICON_DISP ) {
				// While both slots are empty, reselection runs every frame, so a new effect
				// appears without waiting for the interval.
				flag = true;
			}

			if ( true == flag && bossCore != null) {
				// SettingBuffType writes both slot types through ref, and then each sprite is
				// updated from its type.
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( bossCore, ref mBuffType, ref mDebuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mBuffType );
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mDebuffType );
			}
		}

		/// <summary>
		/// Refreshes only the slot or slots whose type equals checkType. The other slot's result
		/// goes into a throwaway variable, so that slot keeps its value. If both slots hold
		/// checkType, both are refreshed.
		/// </summary>
		public void ForceUpdateBossBuffStateIcon( int checkType )
		{
			CharacterCore bossCore = App.LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore;
			// This uses CharacterCore's bool conversion as the presence check for the boss.
			if ( bossCore )
			{
				if ( mBuffType == checkType ) {
					int wDebuffType = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( bossCore, ref mBuffType, ref wDebuffType );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, mBuffType );
				}

				if ( mDebuffType == checkType ) {
					int wBuffType = -1;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.SettingBuffType( bossCore, ref wBuffType, ref mDebuffType );
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, mDebuffType );
				}
			}

		}

		/// <summary>
		/// Uses the same material-to-icon mapping as InitParam, and also fires the Ef_Boss trigger
		/// on the gauge root animator. Without an attribute image, neither the sprite nor the
		/// trigger is applied.
		/// </summary>
		public void ChangeAttributeIcon( ChrDefine.eMaterial changeMat )
		{
			if ( mImageAttribute != null )
			{
				switch ( changeMat )
				{
					case ChrDefine.eMaterial.NONE:      mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_0" );  break;
					case ChrDefine.eMaterial.POWER:     mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_1" );  break;
					case ChrDefine.eMaterial.SKILLFUL:  mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_2" );  break;
					case ChrDefine.eMaterial.SPEED:     mImageAttribute.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get( "UI_BattleIcon_16_3" );  break;
				}

				if( mAttributeAnimator != null) {
					mAttributeAnimator.SetTrigger("Ef_Boss");
				}
			}
		}

		/// <summary>
		/// Visibility changes only the group's alpha. Showing the gauge also reruns InitParam, so
		/// the icons match the current boss.
		/// </summary>
		public void SetDisp( bool set )
		{
			if (set)
			{
				mCanvasGroup.alpha = 1.0f;
				InitParam();
			}
			else
			{
				mCanvasGroup.alpha = 0.0f;
			}
		}


		public void ClearBuffStateIcon()
		{
			// Only the sprites are cleared; mBuffType and mDebuffType keep their values, so the
			// next reselection in UpdateBuffStateIcon can show the icons again.
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageBuff, NONE_ICON_DISP );
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.ChangeBuffSprite( mBuffSpriteList, ref mImageDebuff, NONE_ICON_DISP );
		}
	};//public class ActionUI_BossGauge




	[System.Serializable]
	public partial class ActionUI_ActButton : ActionUI_Base
	{

		//
		private bool mGuardPush;

		//--- UI ---
		public bool[]			mAttackPush;

		BattleButton[] mBattleButton;

		//ui battle button
		public GameObject		mUiBattleBtn;

		//-------------------------------------------------------------------------
		public ActionUI_ActButton()
		{
			// Input stays inactive until the setup coroutine has bound the buttons.
			mInit = false;
			mGuardPush = false;
		}
		//-------------------------------------------------------------------------
		protected override IEnumerator CoroutineSetupData ()
		{

			EndEnumerator wait = new EndEnumerator ();
			while (mObj == null) {
				// The same wait object is yielded on each step while the loop polls for mObj.
				yield return wait;
			}
			// The battle buttons are bound only once mObj exists; mInit is set afterwards.
			SetUiBattleBtn( mObj );

			mInit = true;
		}


	};
}
