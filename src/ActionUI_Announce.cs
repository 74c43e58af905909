/*
 * Plays the in-battle announcement animations: battle start, boss appearance with its name written
 * vertically, the end result and rare-enemy appearance or escape. Init starts a coroutine that
 * waits for mAnnounceObj to be assigned. SetUp then caches the animators and texts by fixed child
 * paths and sets mInit. The animation methods use those cached references, so they need SetUp to
 * have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Zenlavan;
using App.MasterData;

public partial class ActionSystemUI {

	public class ActionUI_Announce : ActionUI_Base
	{
		/// <summary>
		/// オブジェクト
		/// </summary>
		public GameObject mAnnounceObj;
		/// <summary>
		/// 開始アニメーター
		/// </summary>
		public Animator mAnimatorStart;
		/// <summary>
		/// ボス出現アニメーター
		/// </summary>
		public Animator mAnimatorBoss;
		/// <summary>
		/// 終了アニメーター
		/// </summary>
		public Animator mAnimatorEnd;
		/// <summary>
		/// レア敵アナウンスアニメーター
		/// </summary>
		public Animator mAnimatorRare;
		/// <summary>
		/// レア敵アナウンステキスト1
		/// </summary>
		public Text mRareText1;
		/// <summary>
		/// レア敵アナウンステキスト2
		/// </summary>
		public Text mRareText2;
		/// <summary>
		/// ボス名
		/// </summary>
		private Text mBossName;

		public ActionUI_Announce()
			: base()
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// Once setup has completed, further Init calls do nothing.
			if (mInit) {
				return;
			}
			
			CoroutineSetup().AsStart("Wait ActionUI_Announce Init", null, null, false);
		}
		
		private EnhancedEnumerator CoroutineSetup() { return _CoroutineSetupData().AsEnhanced(); }
		protected IEnumerator _CoroutineSetupData()
		{
			// Polls once per frame until the announcement object has been assigned.
			while (mAnnounceObj == null) {
				yield return (null);
			}
			
			SetUp (mAnnounceObj);
			mInit = true;
		}
		
		/// <summary>
		/// 初期設定
		/// </summary>
		/// <param name="uiObj">Ui object.</param>
		public void SetUp(GameObject uiObj)
		{
			// 開始アニメーション
            GameObject startObj = uiObj.transform.FindChild("UI_Layout_Ann/Ann_Start").gameObject;
			mAnimatorStart = startObj.GetComponent<Animator> ();
			// BOSS登場
			startObj = uiObj.transform.FindChild("UI_Layout_Ann/Ann_Start_Boss").gameObject;
			mAnimatorBoss = startObj.GetComponent<Animator> ();
			// 終了
			startObj = uiObj.transform.FindChild("UI_Layout_Ann/Ann_END").gameObject;
			mAnimatorEnd = startObj.GetComponent<Animator> ();
			// レア敵アナウンス
			startObj = uiObj.transform.FindChild("UI_Layout_Ann/Enemy_Announce").gameObject;
			mAnimatorRare = startObj.GetComponent<Animator> ();

			// ボス名
			mBossName = uiObj.transform.FindChild("UI_Layout_Ann/Ann_Start_Boss/Window/Text").GetComponent<Text> ();
			mRareText1 = uiObj.transform.FindChild("UI_Layout_Ann/Enemy_Announce/Window/Text_Parameter_00").GetComponent<Text> ();
			mRareText2 = uiObj.transform.FindChild("UI_Layout_Ann/Enemy_Announce/Window/Text_Parameter_01").GetComponent<Text> ();

			// The first rare-enemy line is set once here; only the second line changes with each
			// announcement.
			mRareText1.text = Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText("3000.InGame_RareEnemy");
		}

		/// <summary>
		/// 開始
		/// </summary>
		public void StartAnim()
		{
			mAnimatorStart.SetTrigger("Fade_IN");
		}

		/// <summary>
		/// ボス出現
		/// </summary>
		/// <param name="name">Name.</param>
		public void BossAnim(string name)
		{
			// Drops full-width and ASCII spaces and puts each remaining character on its own line,
			// so "Big Boss" becomes B, i, g, B, o, s, s, each followed by a newline.
			string bossName = string.Empty;
			for (int i = 0; i < name.Length; i++) {
				if (name[i].ToString () != "　") {
					if (name[i].ToString () != " ") {
						bossName += name[i];
						bossName += "\n";
					}
				}
			}
			mBossName.text = bossName;
			mAnimatorBoss.SetTrigger("Fade_IN");
		}

		/// <summary>
		/// 終了アニメーション
		/// </summary>
		/// <param name="type">Type.</param>
		public void EndAnim(ActionSystem.END_TYPE type)
		{
			// Any END_TYPE other than WIN, LOSE or TIME triggers no animation.
			if(type == ActionSystem.END_TYPE.WIN)
			{
				mAnimatorEnd.SetTrigger("Clear");
			}
			else if(type == ActionSystem.END_TYPE.LOSE)
			{
				mAnimatorEnd.SetTrigger("Retire");
			}
			else if(type == ActionSystem.END_TYPE.TIME)
			{
				mAnimatorEnd.SetTrigger("TimeOver");
			}
		}

		/// <summary>
		/// レア敵アナウンス
		/// </summary>
		/// <param name="escape">true:逃走したか false:出現したか</param>
		public void RareAnim(bool escape)
		{
			if(escape)
			{
				mRareText2.text = Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText("3000.InGame_RareEscape");
			}
			else
			{
				mRareText2.text = Singleton<App.LocalizeManager>.GetInstance().TextMapper.GetText("3000.InGame_RareApper");
			}

            // Any Fade_IN trigger still pending is cleared before it is set again, so each call
            // requests exactly one fade.
            mAnimatorRare.ResetTrigger("Fade_IN");
			mAnimatorRare.SetTrigger ("Fade_IN");
		}
	}
}
