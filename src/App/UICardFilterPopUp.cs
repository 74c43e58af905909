/*
 * Shows a card filter dialog with three groups of toggles (category, action and type) and sends
 * changed selections back to the card list view. initializeObject finds the toggles by child name,
 * adds them to three lists in enum order, and hooks up the sound and dependency handlers. Oepn
 * forces category flags to suit the list type, locks the categories that type does not allow,
 * copies all flags onto the toggles and keeps the passed lists as a baseline. The No button reads
 * the toggles back, clears action and type flags whose parent category is off, calls ReqFilter
 * only if something changed, and closes. initializeObject must run before Oepn, because Oepn
 * indexes the toggle lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	public class UICardFilterPopUp : DialogBase
	{
		private Animator animator;
		/// <summary>
		/// These hold the very lists passed to Oepn, not copies, so OnNoButton compares against
		/// them; a caller that changes those lists later also changes the baseline.
		/// </summary>
		private List<bool> oldFlgCategory;
		private List<bool> oldFlgAction;
		private List<bool> oldFlgType;
		private UICardListView _uiCardlistView;
        /// <summary>
        /// initializeObject fills these in enum order; a child that is not found is skipped, so
        /// later toggles move to lower indices than the fixed indices used elsewhere expect.
        /// </summary>
        List<Toggle> BtnList_Category = new List<Toggle>();
        List<Toggle> BtnList_Action = new List<Toggle>();
        List<Toggle> BtnList_Type = new List<Toggle>();

        public UICardFilterPopUp() : base()
        {
        }

		/// <summary>
		/// For the restricted list types this writes into the caller's flgCategory in place. Each
		/// flag list must be no longer than its toggle list, because the loops below index the
		/// toggles by the flag count.
		/// </summary>
		public void Oepn(UICardListView parent , MenuDefine.eCardListType listType , List<bool> flgCategory , List<bool> flgAction , List<bool> flgType)
        {
			_uiCardlistView = parent;

			switch (listType)
			{
			// If neither attack category is on, both are switched on; otherwise the flags stay as
			// passed. Example: [F,F,T,F] becomes [T,T,T,F], and SUPPORT stays on even though its
			// toggle is locked.
			case MenuDefine.eCardListType.SPATKAndEXATK:
				if (!flgCategory[(int)MenuDefine.eCardCategoryFilterType.SPATK] && !flgCategory[(int)MenuDefine.eCardCategoryFilterType.EXATK]) {
					flgCategory [(int)MenuDefine.eCardCategoryFilterType.SPATK] = true;
					flgCategory [(int)MenuDefine.eCardCategoryFilterType.EXATK] = true;
				}

				//---------------------------------------------------------
				// カテゴリ
				//---------------------------------------------------------
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SPATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.EXATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SUPPORT].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT].interactable = false;
				break;
			// Only SUPPORT is forced on; the other flags keep their incoming values while their
			// toggles are locked. The ORNAMENT case works the same way.
			case MenuDefine.eCardListType.SUPPORT:
				flgCategory [(int)MenuDefine.eCardCategoryFilterType.SUPPORT] = true;

				//---------------------------------------------------------
				// カテゴリ
				//---------------------------------------------------------
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SPATK].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.EXATK].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SUPPORT].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT].interactable = false;
				break;
			case MenuDefine.eCardListType.ORNAMENT:
				flgCategory [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT] = true;

				//---------------------------------------------------------
				// カテゴリ
				//---------------------------------------------------------
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SPATK].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.EXATK].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SUPPORT].interactable = false;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT].interactable = true;
				break;

			// Only ORNAMENT is forced off; the three allowed categories keep what the caller
			// passed, which may be all off.
			case MenuDefine.eCardListType.SPATKAndEXATKAndSUPPORT:
				flgCategory [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT] = false;

				//---------------------------------------------------------
				// カテゴリ
				//---------------------------------------------------------
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SPATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.EXATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SUPPORT].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT].interactable = false;
				break;

			// Any other list type leaves the flags untouched and unlocks all four categories.
			default:
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SPATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.EXATK].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.SUPPORT].interactable = true;
				BtnList_Category [(int)MenuDefine.eCardCategoryFilterType.ORNAMENT].interactable = true;
				break;
			}

			// Setting isOn fires onValueChanged for each toggle whose value changes, so opening
			// can run OnChangeCategoryToggle and play the select sound.
			for (int i = 0; i < flgCategory.Count; ++i) {
				BtnList_Category [i].isOn = flgCategory [i];
			}

			//---------------------------------------------------------
			// 種別
			//---------------------------------------------------------
			for (int i = 0; i < flgAction.Count; ++i) {
				BtnList_Action [i].isOn = flgAction [i];
			}

			//---------------------------------------------------------
			// タイプ
			//---------------------------------------------------------
			for (int i = 0; i < flgType.Count; ++i) {
				BtnList_Type [i].isOn = flgType [i];
			}

			// The baseline therefore includes any category flags forced above.
			oldFlgCategory = flgCategory;
			oldFlgAction = flgAction;
			oldFlgType = flgType;

            // This must follow the isOn loops, because it reads the category toggles to decide
            // which action and type toggles are usable.
            UpdateSubToggle();

			SingletonGO<UIManager>.GetInstance ().SetDialogListTop (this);
			this.gameObject.SetActive (true);

			LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

            transform.FindChild("UI_Layout_Window/Content/Point/Type/Btn_Type1/Pos/Text").GetComponent<Text>().text = textMapper.GetText("4000.Card_Attack");
            transform.FindChild("UI_Layout_Window/Content/Point/Type/Btn_Type2/Pos/Text").GetComponent<Text>().text = textMapper.GetText("4000.Card_Heal");
            transform.FindChild("UI_Layout_Window/Content/Point/Type/Btn_Type3/Pos/Text").GetComponent<Text>().text = textMapper.GetText("4000.Card_Buff");
            transform.FindChild("UI_Layout_Window/Content/Point/Type/Btn_Type4/Pos/Text").GetComponent<Text>().text = textMapper.GetText("4000.Card_Debuff");

			// Both triggers are skipped when initializeObject found no animator.
			if( animator != null ) animator.SetTrigger("Btn_Close_Hide");
			if( animator != null ) animator.SetTrigger("Open");
			this.NowStatus = Status.Display;
			animationState = AnimationState.Stop;
        }

        public void Close()
        {
            Finish();
        }

		public override void Finish()
		{
			// The close steps run only while the status compares at or below Display; the status
			// is set to Finished before the Close trigger fires.
			if (this.NowStatus <= Status.Display)
			{
				SingletonGO<UIManager>.GetInstance().SetDialogListLast(this);
				this.NowStatus = Status.Finished;
				animationState = AnimationState.Close;
				if( animator != null ) animator.SetTrigger("Close");
			}
		}

		//OnNoButton:このコンポーネントが持つメソッド
		private void OnNoButton()
		{
			// 何かしらの子パーツが切り替わっている
			if( _uiCardlistView != null )
			{
				// The toggles are read back in list order, so these flags line up with the indices
				// Oepn wrote.
				List<bool> flgCategory = BtnList_Category.Select(c => c.isOn).ToList();
				List<bool> flgAction = BtnList_Action.Select(c=>c.isOn).ToList();
				List<bool> flgType = BtnList_Type.Select(c=>c.isOn).ToList();

				// カテゴリで攻撃以外が選択されている場合は行動を全てoffにする
				if (flgCategory[(int)MenuDefine.eCardCategoryFilterType.SPATK] == false && flgCategory[(int)MenuDefine.eCardCategoryFilterType.EXATK] == false) {
					// Example: category [F,F,T,F] with some actions on clears all six action
					// flags, while the type flags survive because SUPPORT is on.
					flgAction = (flgAction.Select (c => false)).ToList ();
				}

				// カテゴリでサポートが選択されていない場合はタイプを全てoffにする
				if (flgCategory[(int)MenuDefine.eCardCategoryFilterType.SUPPORT] == false) {
					flgType = (flgType.Select (c => false)).ToList ();
				}

				// A group with no baseline keeps its flag false, so that group alone never
				// triggers a refilter.
				bool isChangeCategory = false;
				bool isChangeAction = false;
				bool isChangeType = false;

				// カテゴリに変更があったか
				if (oldFlgCategory != null) {
					isChangeCategory = !oldFlgCategory.SequenceEqual (flgCategory);
				}

				// 種別に変更があったか
				if (oldFlgAction != null) {
					isChangeAction = !oldFlgAction.SequenceEqual (flgAction);
				}

				// タイプに変更があったか
				if (oldFlgType != null) {
					isChangeType = !oldFlgType.SequenceEqual (flgType);
				}
                AppDbg.Debug.Log("isChangeCategory = {0},isChangeAction = {1},isChangeType = {2}", isChangeCategory, isChangeAction, isChangeType);
                // ReqFilter receives the cleared lists, and only when at least one group differs;
                // the dialog closes either way.
                if (isChangeCategory || isChangeAction || isChangeType) {
					_uiCardlistView.ReqFilter (flgCategory , flgAction , flgType );
				}
			}

            SoundPlayer.OK();
			Close();
        }

		//OnChangeToggle:このコンポーネントが持つメソッド
		//チェックボックスの値が変更されたら呼ばれる
		private void OnChangeToggle(bool flag)
		{
            // Action and type toggles only play a sound; they do not affect other toggles.
            SoundPlayer.SELECT();
		}

		private void OnChangeCategoryToggle(bool flag)
		{
			SoundPlayer.SELECT();
			UpdateSubToggle ();
		}

		/// <summary>
		/// Indices 0 and 1 are the two attack categories and 2 is SUPPORT, in the order
		/// initializeObject adds them. This changes interactable only; flags on locked toggles are
		/// cleared later by OnNoButton.
		/// </summary>
		private void UpdateSubToggle()
		{
			// カテゴリで攻撃が選択されている時に有効
			if( BtnList_Category[0].isOn || BtnList_Category[1].isOn )
			{
				BtnList_Action.ForEach (c => c.interactable = true);
			}
			else {
				BtnList_Action.ForEach (c => c.interactable = false);
			}


			// カテゴリでサポートが選択されている時に有効
			if (BtnList_Category [2].isOn) {
				BtnList_Type.ForEach (c => c.interactable = true);
			} else {
				BtnList_Type.ForEach (c => c.interactable = false);
			}
		}

		//FindTransform ... 指定の名前の子供であるTransformを返す
		protected Transform findTransform( GameObject gobj , string name )
		{
			return Utility.FindTransform ( gobj , name);
		}

		//子クラスのこのメソッドでオブジェクトを初期化します。
		protected override void initializeObject()
		{
			base.initializeObject();

			Transform tmpTrans = findTransform(this.gameObject, "UI_Layout_Window");
			if( tmpTrans != null )
			{
				Animator anim = tmpTrans.GetComponentInChildren<Animator>();
				
				// The animator comes from the first Animator under the window, and Oepn and Finish
				// reuse it for their triggers.
				animator = anim;
				animator.SetTrigger("Btn_Close_Hide");
			}

			tmpTrans = findTransform(this.gameObject, "UI_Parts_Btn_NO_Child");
			if( tmpTrans != null )
			{
				Button btn = tmpTrans.GetComponent<Button>();
				// The No button is the path by which selections are applied; OnNoButton then
				// closes the dialog.
				btn.onClick.AddListener( OnNoButton );
			}

			// The loop bounds 4, 6 and 4 are the toggle counts of the three groups; each index is
			// cast to its group's enum to pick the child name.
			for( int i = 0; i < 4 ; ++i )
			{
				tmpTrans = null;

				switch( (MenuDefine.eCardCategoryFilterType)i ){

				case MenuDefine.eCardCategoryFilterType.SPATK:
					// 抜刀斬剣攻撃
					tmpTrans = findTransform(this.gameObject, "Btn_Category1");
					break;

				case MenuDefine.eCardCategoryFilterType.EXATK:
					// 剣技精霊奥義
					tmpTrans = findTransform(this.gameObject, "Btn_Category2");
					break;

				case MenuDefine.eCardCategoryFilterType.SUPPORT:
					// 装備支援品
					tmpTrans = findTransform(this.gameObject, "Btn_Category3");
					break;
				case MenuDefine.eCardCategoryFilterType.ORNAMENT:
					// 飾品
					tmpTrans = findTransform(this.gameObject, "Btn_Category4");
					break;
				}

				if( tmpTrans != null )
				{
					Toggle btn = tmpTrans.GetComponent<Toggle>();
					BtnList_Category.Add( btn );
					// Only category toggles recompute which action and type toggles are usable.
					btn.onValueChanged.AddListener( OnChangeCategoryToggle );
				}else{

					// A missing toggle is only logged, so the list ends up one entry shorter.
					AppDbg.Debug.LogError( string.Format( "type {0} is not find!!" , (MenuDefine.eCardCategoryFilterType)i ));
				}
			}

			// Six action toggles, indexed the same way as the action flag lists passed to Oepn and
			// ReqFilter.
			for( int i = 0; i < 6 ; ++i )
			{
				tmpTrans = null;

				switch( (MenuDefine.eSPATKorEXATKCardFilterType)i ){
				
				case MenuDefine.eSPATKorEXATKCardFilterType.IN_TATA:
					tmpTrans = findTransform(this.gameObject, "Btn_Action1");
					break;
				
				case MenuDefine.eSPATKorEXATKCardFilterType.IN_UKI:
					tmpTrans = findTransform(this.gameObject, "Btn_Action2");
					break;
				
				case MenuDefine.eSPATKorEXATKCardFilterType.IN_BUTT:
					tmpTrans = findTransform(this.gameObject, "Btn_Action3");
					break;

				case MenuDefine.eSPATKorEXATKCardFilterType.OUT_TATA:
					tmpTrans = findTransform(this.gameObject, "Btn_Action4");
					break;

				case MenuDefine.eSPATKorEXATKCardFilterType.OUT_UKI:
					tmpTrans = findTransform(this.gameObject, "Btn_Action5");
					break;

				case MenuDefine.eSPATKorEXATKCardFilterType.OUT_BUTT:
					tmpTrans = findTransform(this.gameObject, "Btn_Action6");
					break;
				}
				
				if( tmpTrans != null )
				{
					Toggle btn = tmpTrans.GetComponent<Toggle>();
					BtnList_Action.Add( btn );
					btn.onValueChanged.AddListener( OnChangeToggle );
				}else{
					
					AppDbg.Debug.LogError( string.Format( "type {0} is not find!!" , (MenuDefine.eSPATKorEXATKCardFilterType)i ));
				}
			}

			// Four type toggles, whose labels Oepn sets to attack, heal, buff and debuff text in
			// this order.
			for( int i = 0; i < 4 ; ++i )
			{
				tmpTrans = null;
				
				switch( (MenuDefine.eSUPPORTCardFilterType)i ){
					
				case MenuDefine.eSUPPORTCardFilterType.ATTACK:
					tmpTrans = findTransform(this.gameObject, "Btn_Type1");
					break;
					
				case MenuDefine.eSUPPORTCardFilterType.RECOVERY:
					tmpTrans = findTransform(this.gameObject, "Btn_Type2");
					break;
				case MenuDefine.eSUPPORTCardFilterType.BUFF:
					tmpTrans = findTransform(this.gameObject, "Btn_Type3");
					break;

				case MenuDefine.eSUPPORTCardFilterType.DEBUFF:
					tmpTrans = findTransform(this.gameObject, "Btn_Type4");
					break;
				}
				
				if( tmpTrans != null )
				{
					Toggle btn = tmpTrans.GetComponent<Toggle>();
					BtnList_Type.Add( btn );
					btn.onValueChanged.AddListener( OnChangeToggle );
				}else{
					
					AppDbg.Debug.LogError( string.Format( "type {0} is not find!!" , (MenuDefine.eSUPPORTCardFilterType)i ));
				}
			}
		}
	}
}
