/*
 * Shows the skill cut-in banner during battle. The setup coroutine waits until mObj is assigned,
 * then caches the banner root, animator and text from fixed child paths and sets mInit. Update
 * does nothing until then, and afterwards hands each frame to UpdateBattleCutInSkill.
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

	[System.Serializable]
	public partial class ActionUI_CutInSkill : ActionUI_Base
	{
		/// <summary>
		/// 出来事を伝えるオブジェクト
		/// </summary>
		public GameObject mUiRoot;
		/// <summary>
		/// アニメーション
		/// </summary>
		public Animator mAnimator;
		/// <summary>
		/// テキスト
		/// </summary>
		public Text mText;
		/// <summary>
		/// 呼び出したスキル　
		/// </summary>
		private List<CutInSkillRegist> mCutInSkillRegistList = new List<CutInSkillRegist> ();

		public ActionUI_CutInSkill() : base()
		{
			// The list of requested skills starts empty for each new instance.
			mCutInSkillRegistList.Clear();
		}

		protected override IEnumerator CoroutineSetupData()
		{
			while (mObj == null) {
				yield return (new EndEnumerator(null));
			}
			
			SetUiCutInSkill (mObj);
			// Setting mInit only after the references are cached keeps Update from running against
			// unset fields.
			mInit = true;
		}

		public void SetUiCutInSkill(GameObject rootObj)
		{
			mUiRoot = rootObj.transform.FindChild("UI_Layout_Battle/Ann_Skill").gameObject;			
			mAnimator = mUiRoot.GetComponent<Animator>();
			//現状テキスト
			mText = mUiRoot.transform.FindChild("Window/Text_Skill").gameObject.GetComponent<Text>();
			//パラメータ初期化
			InitParam ();
		}

		/// <summary>
		/// パラメータを初期化する
		/// </summary>
		public void InitParam()
		{
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			// Per-frame work is skipped until setup has cached the UI references.
			if (!mInit) {
				return;
			}

			//処理
			UpdateBattleCutInSkill ();
		}
	}
}
