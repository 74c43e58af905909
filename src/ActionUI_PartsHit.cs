/*
 * Pops up hit, damage and heal numbers over characters from a pool of thirty clones of a
 * prototype. The setup coroutine waits for the root and prototype, moves the prototype under the
 * battle Parts_Hit node, clones it into the pool and sets mInit. RequestHitUI_Start claims a free
 * body, or recycles the one shown longest when all thirty are busy, and starts its animation at a
 * jittered screen position. Each frame Update advances every bound body's timer and releases it
 * once its animator has finished the Hide state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionSystemUI
{
	/// <summary>
	/// ヒット部分の担当クラス
	/// </summary>
	public partial class ActionUI_PartsHit : ActionUI_Base
	{
		// ----------------------------------------------------------
		// member.

		static readonly private int MAX_PARTS_NUM = 30;      /// ヒットグラフィックの確保数

		// ----------------------------------------------------------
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

			while(mBasePartsHit == null)
				yield return wait;

			// 必要なオブジェクトの設定
			GameObject tmpObj = mObj.transform.FindChild("UI_Layout_Battle/Parts_Hit").gameObject;
			// Generate parents clones to the prototype's parent, so moving the prototype here
			// places all thirty under Parts_Hit.
			mBasePartsHit.transform.SetParent(tmpObj.transform);
			RectTransform rectTransform = mBasePartsHit.GetComponent<RectTransform>();
			rectTransform.position = new Vector3(0, 0, 0);
			rectTransform.localScale = new Vector3(1, 1, 1);
			// ---------------------------------------------
			Setup(mObj);
			mInit = true;
		}

		/// <summary>
		/// セットアップ. 
		/// </summary>
		/// <param name="rootObj"></param>
		public void Setup(GameObject rootObj)
		{
			// ヒット用UIオブジェクトをMAX_PARTS_NUM数分確保する.
			for(int i = 0 ; i < MAX_PARTS_NUM ; i++)
			{
				PartsHitBody body = new PartsHitBody();
				body.Generate(mBasePartsHit);
				mPartsHitUIObjList.Add(body);
			}

			InitParam();
		}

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
			if(mPartsHitUIObjList.Count == 0)
				return;

			for(int j = 0 ; j < mPartsHitUIObjList.Count ; j++)
				mPartsHitUIObjList[j].Update();
		}

		// ----------------------------------------------------------
		public void RequestHitUI_Start(CharacterCore attackChr, CharacterCore targetChr, int type, int dmg, bool bCritical)
		{
			if(!mInit)
				return;

			if(mBasePartsHit == null)
				return;

			if(targetChr == null)
				return;

			// Zero shows nothing; negative values pass through and become heals.
			if(dmg == 0)
				return;
			
			// 空きを探す.
			int freeNo = -1;
			// IsUseCheck is true for a free body, so this takes the lowest free index.
			for(int j = 0 ; j < mPartsHitUIObjList.Count ; j++)
			{
				if(mPartsHitUIObjList[j].IsUseCheck())
				{
					// 空き
					freeNo = j; break;
				}
			}

			// 空きがあれば
			if(freeNo != -1)
			{
				mPartsHitUIObjList[freeNo].HitUI_Start(attackChr, targetChr, type, dmg, bCritical);
			}
			else
			{
				// 空きがなければ経過が一番古い物を再利用する.
				int maxNo = -1; float maxFream = 0.0F;
				// Picks the body with the largest elapsed time, ties going to the later index;
				// since mFrame starts at zero and only grows, a body is chosen whenever the pool
				// is non-empty.
				for(int j = 0 ; j < mPartsHitUIObjList.Count ; j++)
				{
					if(mPartsHitUIObjList[j].mFrame >= maxFream)
					{
						maxNo = j; maxFream = mPartsHitUIObjList[j].mFrame;
					}
				}

				// 見つかっていたらそれの表示を戻して再利用
				if(maxNo != -1)
				{
					// Resetting first clears the animator flags and deactivates the object, so
					// HitUI_Start restarts the body from zero time.
					mPartsHitUIObjList[maxNo].HitPartsReturn();
					mPartsHitUIObjList[maxNo].HitUI_Start(attackChr, targetChr, type, dmg, bCritical);
				}
			}
		}

		/// <summary>
		/// ヒットUI一つのデータ.
		/// </summary>
		public class PartsHitBody
		{
			// ----------------------------------------------------------
			// data.
			public GameObject    mSelfObj       = null; /// プレハブで生成した原型.

			private Animator        mAnimator       = null; /// アニメーター参照.
			private RectTransform   mRectTransform  = null; /// RectTransform参照.
			public Text           mTextCount      = null; /// ダメージのテキスト表示.

			// -- 管理用
			public bool           mIsUsed        = false; /// 使われているかどうか.
			public CharacterCore  mTargetChr     = null;  /// 適用されているかどうか.
			/// <summary>
			/// Seconds since HitUI_Start, summed from Time.deltaTime while bound; the recycle
			/// search uses it as the body's age.
			/// </summary>
			public float          mFrame         = 0.0F;  /// 経過フレーム.

			// ----------------------------------------------------------
			// base class member functions.

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public PartsHitBody()
			{
				// 初期化.
				mIsUsed = false; mTargetChr = null; mFrame = 0.0F;
			}

			/// <summary>
			/// ヒットUI登録.
			/// </summary>
			public void Generate(GameObject orgObj)
			{
				// 原型からアクティベート.
				GameObject newObj = GameObject.Instantiate(orgObj) as GameObject;

				// 原型に原型を当てる.
				mAnimator = newObj.GetComponent<Animator>();
				mRectTransform = newObj.GetComponent<RectTransform>();

				// The damage text must sit at Hit_All/Text_Num in the prototype.
				GameObject tempObj = newObj.transform.FindChild("Hit_All/Text_Num").gameObject;
				mTextCount = tempObj.GetComponent<Text>();

				// 親を設定.
				newObj.transform.SetParent(orgObj.transform.parent);
		
				// 原型.
				mSelfObj = newObj;

				// 非アクティブ.
				newObj.SetActive(false);
			}

			/// <summary>
			/// ヒットUI表示開始.
			/// </summary>
			public void HitUI_Start(CharacterCore attackChr, CharacterCore targetChr, int type, int dmg, bool bCritical)
			{
				if(targetChr == null)
					return;

				// キャラの代入.
				mTargetChr = targetChr;

				// 利用中データ.
				mIsUsed = true; mFrame = 0.0F;

				// オブジェクトの有効化.
				mSelfObj.SetActive(true);

				// 表示情報の代入.
				Vector3 worldPos = new Vector3();
				// Anchors at the J_X joint projected to screen pixels, lifts it by the shared
				// vertical offset, then jitters it by up to ±100 by ±80 pixels in boss quests and
				// ±40 by ±40 otherwise.
				targetChr.getJointPosition(ChrDefine.eJoint.J_X, ref worldPos);
				Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
				screenPos.y += App.LocalSystem<ActionSystem>.Instance.mDamageUIOffset;
				if(App.LocalSystem<ActionSystem>.Instance.mQuestMode == ActionSystem.QUEST_MODE.BOSS)
				{
					screenPos.x += UnityEngine.Random.Range(-100.0F, 100.0F);
					screenPos.y += UnityEngine.Random.Range(-80.0F, 80.0F);
				}
				else
				{
					screenPos.x += UnityEngine.Random.Range(-40.0F, 40.0F);
					screenPos.y += UnityEngine.Random.Range(-40.0F, 40.0F);

				}

				mRectTransform.position = screenPos;
				mRectTransform.localScale = App.LocalSystem<ActionSystem>.Instance.mDamageUIScale;

				int assignType = 0;
				int playerNo = CharacterSystem.mPlayerNo;
				// Type 1 when the target is the local player's character, looked up by
				// CharacterSystem.mPlayerNo; a negative amount overrides either choice with type
				// 2.
				CharacterCore playerChr = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[playerNo];
				if(targetChr.GetInstanceID() == playerChr.GetInstanceID())
					assignType = 1;

				// ダメージが負数の場合、Healにする.
				if(dmg < 0)
				{
					// Example: dmg -30 shows 30 with the Heal trigger; the sign is dropped before
					// the digit count below.
					dmg = -dmg;
					assignType = 2;
				}
				mTextCount.text = dmg.ToString();

				// HIT、DAMAGE、Healを極振り.
				switch(assignType)
				{
					case 0:
						mAnimator.SetTrigger("Hit");
						break;
					case 1:
						mAnimator.SetTrigger("Damage");
						break;
					case 2:
						mAnimator.SetTrigger("Heal");
						break;
				}

				// ダメージ.
				int digit = (int)System.Math.Log10((double)dmg) + 1;

				// Digits come from Log10, e.g. 250 gives 2.39, truncated to 2, plus one is 3; the
				// count is tested against the larger threshold first to pick the scale trigger.
				if(digit >= App.LocalSystem<ActionSystem>.Instance.mDamageUIDigit2)
					mAnimator.SetTrigger("Scale_Big");
				else if(digit >= App.LocalSystem<ActionSystem>.Instance.mDamageUIDigit1)
					mAnimator.SetTrigger("Scale_Normal");
				else
					mAnimator.SetTrigger("Scale_Min");

				// A critical hit also jumps the animator straight to the Dageki.ON state.
				if(bCritical == true)
					mAnimator.Play("Dageki.ON");
			}

			/// <summary>
			/// ヒットUI返却.
			/// </summary>
			public void HitPartsReturn()
			{
				mTargetChr = null;
				mIsUsed = false;

				// 各トランジションフラグコントロール.
				mAnimator.SetBool("Hit",    false);
				mAnimator.SetBool("Damage", false);
				mAnimator.SetBool("Heal", false);
				mAnimator.SetBool("Hide",   false);
				
				// 表示の流れを元に戻しておく.
				if(mAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide")) 
				{
					// Hide is raised only if the animator is not already in the Hide state; the
					// object is then deactivated and its timer zeroed.
					mAnimator.SetBool("Hide",   true);
				}

				// SetActive.
				mSelfObj.SetActive(false);

				// リセット.
				mFrame = 0.0F;
			}

			/// <summary>
			/// 更新.
			/// </summary>
			public void Update()
			{
				// 利用していないものは出力しない.
				if(!mIsUsed)
					return;

				// A body is released only once the Hide state has played to its end; until then
				// its timer keeps running.
				if(checkHideAnim())
				{
					HitPartsReturn(); return;
				}

				mFrame += Time.deltaTime;
			}

			/// <summary>
			/// 本当に非表示処理に向かってるかチェック.
			/// </summary>
			public bool checkHideAnim()
			{
				AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);
				// A normalizedTime of 1 or more means the Hide clip has played through at least
				// once.
				if((info.fullPathHash == Animator.StringToHash("Base Layer.Hide")) && (info.normalizedTime >= 1.0f))
					return true;

				return false;
			}

			/// <summary>
            /// 利用しているかどうかを返す.
            /// </summary>
            /// <returns></returns>
			public bool IsUseCheck()
			{
				// True means free: unbound, and either inactive or outside the fade states.
				bool retCheck = true;
				if(mIsUsed == true)
				{
					// 利用中.
					retCheck = false;
				}
				else
				{
					// オブジェクトがアクティブかどうか.
					if(mSelfObj.activeInHierarchy)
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
