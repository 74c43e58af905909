/*
 * Shows a small HP gauge over each enemy it is handed, drawing from a fixed pool of five clones of
 * a prototype. The setup coroutine waits for the root and prototype objects, moves the prototype
 * under the battle HP layout, then clones it into the pool and sets mInit; until then every public
 * call returns at once. GaugeAssign claims the first free body for a character and GaugeReturn
 * releases the body bound to that character. Update moves each bound body to its character's
 * screen position and redraws its HP and trailing damage bars every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionSystemUI
{
	/// <summary>
	/// ミニ敵のゲージの担当クラス
	/// </summary>
	[System.Serializable]
	public class ActionUI_EnemyMiniGauge : ActionUI_Base
	{
		// ----------------------------------------------------------
		// member.

		public GameObject mBaseEnemyMiniGauge = null;               /// 敵ミニゲージの原型
		/// <summary>
		/// Filled by Setup and then reused: entries are never removed here, so after a single Setup
		/// call it holds MAX_GAUGE_NUM bodies.
		/// </summary>
		private List<EnemyMiniGaugeBody> mMiniGaugeUIObjList = new List<EnemyMiniGaugeBody>(); /// ミニゲージグラフィック格納用リスト

		// ----------------------------------------------------------
		/// <summary>
		/// コンストラクタ 
		/// </summary>
		public ActionUI_EnemyMiniGauge()
		{
			// Stays false until the setup coroutine finishes, which keeps Update, GaugeAssign and
			// GaugeReturn inert before the pool exists.
			mInit = false;
			mMiniGaugeUIObjList.Clear();
		}

		// ----------------------------------------------------------
		static readonly private int MAX_GAUGE_NUM = 5;
		// ActionUI_Base member functions.

		/// <summary>
		/// データの初期化開始.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator CoroutineSetupData()
		{
			Zenlavan.EndEnumerator wait = new Zenlavan.EndEnumerator();

			// ---------------------------------------------
			// オブジェクト参照の取得を待つ.
			while(mObj == null)
				yield return wait;

			// The prototype is a public field assigned from outside, so the coroutine polls until
			// both it and mObj are set.
			while(mBaseEnemyMiniGauge == null)
				yield return wait;

			// 必要なオブジェクトの設定
			GameObject tmpObj = mObj.transform.FindChild("UI_Layout_Battle/HP_Enemy").gameObject;
			// The prototype must be reparented before Setup: Generate parents every clone to the
			// prototype's parent, so this puts all gauges under the HP_Enemy node.
			mBaseEnemyMiniGauge.transform.SetParent(tmpObj.transform);
			RectTransform rectTransform = mBaseEnemyMiniGauge.GetComponent<RectTransform>();
			// Resets the prototype to the world origin and unit scale so clones start from a
			// neutral transform; Update later overwrites each bound clone's position.
			rectTransform.position = new Vector3(0, 0, 0);
			rectTransform.localScale = new Vector3(1, 1, 1);

			// Setup runs before mInit is set, so the pool is complete by the time any caller is
			// let through.
			Setup(mObj);
			mInit = true;
		}

		/// <summary>
		/// 初期化. 
		/// </summary>
		/// <param name="rootObj"></param>
		public void Setup(GameObject rootObj)
		{
			// ミニゲージ用UIオブジェクトをMAX_GAUGE_NUM数分確保する.
			for(int i = 0 ; i < MAX_GAUGE_NUM ; i++)
			{
				EnemyMiniGaugeBody body = new EnemyMiniGaugeBody();
				// Each body instantiates its own copy of the prototype; the prototype itself is
				// never bound to a character.
				body.Generate(mBaseEnemyMiniGauge);
				mMiniGaugeUIObjList.Add(body);
			}

			InitParam();
		}

		/// <summary>
		/// 効果値の初期化
		/// </summary>
		public void InitParam()
		{
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if(!mInit)
				return;

			// リストが無かったら
			if(mMiniGaugeUIObjList.Count == 0)
				return;

			// Every body is ticked, free ones included; a free body returns at once inside its own
			// Update.
			for(int j = 0 ; j < mMiniGaugeUIObjList.Count ; j++)
				mMiniGaugeUIObjList[j].Update();
		}

		// ----------------------------------------------------------
		public void GaugeAssign(CharacterCore targetChr)
		{
			if(!mInit)
				return;

			if(mBaseEnemyMiniGauge == null)
				return;

			if(targetChr == null)
				return;

			// 空きを探す.
			int freeNo = -1;
			// First-fit search: IsUseCheck returns true for a free body, so freeNo is the lowest
			// free index, and with all five busy the request is dropped without a gauge.
			for(int j = 0 ; j < mMiniGaugeUIObjList.Count ; j++)
			{
				if(mMiniGaugeUIObjList[j].IsUseCheck())
				{
					// 空き
					freeNo = j; break;
				}
			}

			// 空きがあれば
			if(freeNo != -1)
			{
				mMiniGaugeUIObjList[freeNo].GaugeAssign(targetChr);
			}
			else
			{
				// 空きがなければ何もしない.
			}
		}

		public void GaugeReturn(CharacterCore targetChr)
		{
			if(!mInit)
				return;

			if(mBaseEnemyMiniGauge == null)
				return;

			if(targetChr == null)
				return;

			// targetChrと一致したusedを探す.
			int useNo = -1;
			for(int j = 0 ; j < mMiniGaugeUIObjList.Count ; j++)
			{
				// Only bound bodies are compared, matched by instance ID; the lowest matching
				// index is released and a character with no gauge is ignored.
				if(mMiniGaugeUIObjList[j].mIsUsed && mMiniGaugeUIObjList[j].mTargetChr.GetInstanceID() == targetChr.GetInstanceID())
				{
					// 見つけた.
					useNo = j; break;
				}
			}

			// あったら返却
			if(useNo != -1)
			{
				mMiniGaugeUIObjList[useNo].GaugeReturn();
			}
			else
			{
				// 見つからなかった.
			}
		}

		/// <summary>
		/// 敵ゲージ、一つのデータ.
		/// </summary>
		public class EnemyMiniGaugeBody
		{
			// ----------------------------------------------------------
			// data.
			public GameObject      mEnemyMiniGauge = null; /// プレハブで生成した原型.

			private Animator       mAnimator      = null; /// アニメーター参照.
																						   // パーツによって処理を分ける
																						   //── アイコン
			private Image          mImageIcon     = null; /// アイコンのイメージ.
																						   //── HPゲージ
			private Image          mImageGauge    = null; /// HPゲージのイメージ.
																						   //── HPゲージエフェクト
			private Image          mImageGaugeEff = null; /// HPゲージエフェクトのイメージ.

			private RectTransform  mRectTransform = null; /// RectTransform参照.

			// -- 管理用
			public bool            mIsUsed        = false; /// 使われているかどうか.
			/// <summary>
			/// Set by GaugeAssign together with mIsUsed and cleared with it by GaugeReturn.
			/// </summary>
			public CharacterCore   mTargetChr     = null;  /// 適用されているかどうか.

			/// <summary>
			/// Seconds left before the trailing effect bar starts draining after a drop; counted
			/// down in Update.
			/// </summary>
			public float           mDamageSubDelayTime  = 0.0f;  /// 受けたダメージのゲージの流量に待ち時間があるかどうか
			/// <summary>
			/// True from the first frame the HP bar falls below the effect bar until the effect bar
			/// catches up or HP rises.
			/// </summary>
			public bool            mbDamageSubCheck     = false; /// 受けたダメージのゲージの流量チェック

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public EnemyMiniGaugeBody()
			{
				// 初期化.
				mIsUsed = false; mTargetChr = null; mDamageSubDelayTime = 0.0f; mbDamageSubCheck = false;
			}

			/// <summary>
			/// 敵ゲージ登録.
			/// </summary>
			public void Generate(GameObject orgObj)
			{
				// 原型からアクティベート.
				GameObject newObj = GameObject.Instantiate(orgObj) as GameObject;

				// 原型に原型を当てる.
				mAnimator = newObj.GetComponent<Animator>();

				// 各パーツ格納
				GameObject tmpObj = null;
				// These child paths must exist in the prototype; if FindChild finds nothing, the
				// .gameObject access throws.
				tmpObj = newObj.transform.FindChild("Window/Icon").gameObject;
				mImageIcon = tmpObj.GetComponent<Image>();
				tmpObj = newObj.transform.FindChild("Window/HP_Gage").gameObject;
				mImageGauge = tmpObj.GetComponent<Image>();
				tmpObj = newObj.transform.FindChild("Window/HP_Gage_Eff").gameObject;
				mImageGaugeEff = tmpObj.GetComponent<Image>();

				mRectTransform = newObj.GetComponent<RectTransform>();

				// 親を設定.
				newObj.transform.SetParent(orgObj.transform.parent);
		
				// 原型.
				mEnemyMiniGauge = newObj;
			}

			/// <summary>
			/// ゲージ割り当て.
			/// </summary>
			public void GaugeAssign(CharacterCore targetChr)
			{
				if(targetChr == null)
					return;

				// キャラの代入.
				mTargetChr = targetChr;

				// 利用中データ.
				mIsUsed = true;

				mEnemyMiniGauge.SetActive(true);

				// トランジションフラグコントロール.
				mAnimator.SetBool("Fade_IN",false);
				// Clears both fade parameters so only the Fade_IN trigger drives the next
				// transition.
				mAnimator.SetBool("Fade_OUT",false);

				mAnimator.SetTrigger("Fade_IN");

				// アイコンをそれぞれ振り分け.
				if(mImageIcon != null)
				{
					// Picks the icon sprite by the character's material; any other value leaves
					// the sprite set by an earlier assignment in place.
					switch(mTargetChr.mStatus.ChracterMaterial)
					{
						case ChrDefine.eMaterial.NONE:
							mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_0");
							break;
						case ChrDefine.eMaterial.POWER:
							mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_1");
							break;
						case ChrDefine.eMaterial.SKILLFUL:
							mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_2");
							break;
						case ChrDefine.eMaterial.SPEED:
							mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_3");
							break;
						default: break;
					}
				}

				// HPゲージ.
				if(mImageGauge != null)
				{
					// とりあえず100％.
					float hp = 1.0f;
						// Life over MaxLife clamped to 0..1, e.g. 300 of 1200 gives 0.25; both
						// bars start equal, so no damage trail shows on assignment.
						hp = Mathf.Clamp((float)mTargetChr.mStatus.Life / (float)mTargetChr.mStatus.MaxLife, 0.0f, 1.0f);

					// ゲージにダメージを代入.
					mImageGauge.fillAmount = hp;

					// HPゲージエフェクト.
					if(mImageGaugeEff != null)
					{
						mImageGaugeEff.fillAmount = hp;
					}
				}
			}

			/// <summary>
			/// ミニゲージ返却.
			/// </summary>
			public void GaugeReturn()
			{
				mTargetChr = null;
				mIsUsed = false;

				// 各トランジションフラグコントロール.
				mAnimator.SetBool("Fade_IN",false);
				mAnimator.SetBool("Fade_OUT",false);

				// The game object stays active here, and IsUseCheck keeps reporting the body busy
				// while the animator sits in one of its fade states.
				mAnimator.SetTrigger("Fade_OUT");
				mAnimator.SetBool("Hide",true);
			}

			/// <summary>
			/// 更新.
			/// </summary>
			public void Update()
			{
				// 利用していないものは出力しない.
				if(!mIsUsed)
					return;


				// 万一無くなったら非有効化.
				if(mTargetChr == null)
				{
					// A destroyed or cleared target releases the gauge by itself, without waiting
					// for GaugeReturn.
					GaugeReturn(); return;
				}

				// 自身の子孫ルートをスクリーン変換行列で分配.
				Vector3 worldPos = mTargetChr.transform.position;

				// 顔の高さまで上げる.
				worldPos.y += 1.4F;
				
				// The anchor sits 1.4 world units above the character's transform and is projected
				// through the main camera to pixel coordinates used as the gauge position.
				Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
				mRectTransform.position = screenPos;

				// HPゲージのデジタル制御.
				float hp = 1.0f;

				// ゲージに代入.
				if(mImageGauge != null)
				{
					// HPの割合をパーセンテージ化して代入.
					hp = Mathf.Clamp((float)mTargetChr.mStatus.Life / (float)mTargetChr.mStatus.MaxLife, 0.0f, 1.0f);
					mImageGauge.fillAmount = hp;
				}

				// HPゲージエフェクトのデジタル制御
				if(mImageGaugeEff != null)
				{
					// 徐々に減らす.
					float cHp = mImageGauge.fillAmount;
					// cHp is the live HP ratio just written, lHp the effect bar's current fill;
					// tHp defaults to lHp so the trail holds still unless a branch moves it.
					float lHp = mImageGaugeEff.fillAmount;
					float tHp = lHp;

					// Drain rate is fill per second and the delay is seconds: a drop from 0.8 to
					// 0.5 waits 1.25 s, then falls 0.3 at 0.2 per second over 1.5 s.
					float subSpd = 0.2f;

					float delayMax = 1.25f;

					// 現在値と累積gauge表示値でチェック.
					if(cHp < lHp)
					{
						// 減ってる時
						if(!mbDamageSubCheck)
						{
							// 最初のみここ通る.
							mDamageSubDelayTime = delayMax;

							// チェック管理をオンに.
							mbDamageSubCheck = true; 
						}
						else
						{
							// delayTimeが0.0f以上なら、0.0fに向かってDeltaTimeを引いてく.
							if(mDamageSubDelayTime > 0.0f)
							{
								// The first frame of a drop only arms the delay; counting starts
								// on the next frame and is clamped at zero, so draining begins on
								// the frame after it runs out.
								mDamageSubDelayTime -= Time.deltaTime;
								if(mDamageSubDelayTime < 0.0f)
								{
									mDamageSubDelayTime = 0.0f;
								}
							}
							else
							{
								// ダメージ表示割合歯エフェクト表示より小さい場合は表示割合を引いてく.
								float dmp = lHp - subSpd*Time.deltaTime;

								// ぴったり合ってたら
								if(dmp <= cHp)
								{
									// ぴったり合わせておく.
									dmp = cHp;
									
									// false打ち返してやる.
									mbDamageSubCheck = false;
								}
									
								// When the step would pass the HP bar it snaps to it and clears
								// the flag, so the next drop starts a fresh delay.
								tHp = dmp;
							}
						}
					}
					else if(cHp > lHp)
					{
						// On healing the trail jumps straight up to the HP bar instead of
						// draining.
						tHp = cHp;
						mbDamageSubCheck = false;
					}

					mImageGaugeEff.fillAmount = tHp;
				}
			}

			/// <summary>
            /// 利用しているかどうかを返す.
            /// </summary>
            /// <returns></returns>
			public bool IsUseCheck()
			{
				// Returns true when the body is free: unbound, and either inactive or not in a
				// fade state.
				bool retCheck = true;
				if(mIsUsed == true)
				{
					// 利用中.
					retCheck = false;
				}
				else
				{
					// オブジェクトがアクティブかどうか.
					if(mEnemyMiniGauge.activeInHierarchy)
					{
						// 基本判定 - 今使われている.
						AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);

						// Fadeの状態だったら使用中扱い.
						if(info.fullPathHash == Animator.StringToHash("Base Layer.Fada_OUT"))
						{
							retCheck = false;
						}
						else if(info.fullPathHash == Animator.StringToHash("Base Layer.Fada_IN"))
						{
							retCheck = false;
						}
					}
				}

				return retCheck;
			}
		}
	}
}
