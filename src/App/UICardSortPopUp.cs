/*
 * Sort-options dialog for a card list. initializeObject finds the window animator, the confirm
 * button, the direction toggles and the card sort toggles by child name, and hooks their
 * callbacks. Oepn shows the current sort state, limits which sort toggles are usable for the list
 * type, and brings the dialog to the top of the UI manager's list with its Open trigger.
 * Confirming compares the toggles with the state saved at open and calls the list view's ReqSort
 * only on a change. Finish then moves the dialog to the end of the list and plays Close.
 */
namespace App
{
	public class UICardSortPopUp : Zenlavan.DialogBase
	{
		private UnityEngine.Animator animator;
		/// <summary>
		/// Sort toggles are stored in eCardSortType order, and a list index is used as the sort
		/// value. That index matches the enum only while every button was found, because missing
		/// buttons are skipped rather than inserted.
		/// </summary>
		private System.Collections.Generic.List<UnityEngine.UI.Toggle> BtnList_Sort = new System.Collections.Generic.List<UnityEngine.UI.Toggle>();
		private UnityEngine.UI.Toggle Btn_Descending;
		private UnityEngine.UI.Toggle Btn_Ascending;
		/// <summary>
		/// Direction and sort type as passed to Oepn, kept so that confirming without a change
		/// skips re-sorting.
		/// </summary>
		private bool oldDescending;
		private int oldSortType;
		private UICardListView _uiCardlistView;

		public void Oepn(UICardListView parent, MenuDefine.eCardListType listtype,MenuDefine.eCardSortType sortType, bool isDescending)
		{
			_uiCardlistView = parent;

			if (isDescending)
				this.Btn_Descending.isOn = true;
			else
				this.Btn_Ascending.isOn = true;

			AppDbg.Debug.Log(listtype.ToString());
			// Indices 0 to 2 are never changed here. Any list type other than the two below
			// enables 3 to 8; SUPPORT disables only 3; ORNAMENT disables 3 to 8. For an ornament
			// list, only the first three sort toggles keep whatever state they already had.
			switch (listtype) {	
				default:
					BtnList_Sort [4].interactable = true;
					BtnList_Sort [5].interactable = true;
					BtnList_Sort [6].interactable = true;
					BtnList_Sort [7].interactable = true;
					BtnList_Sort [8].interactable = true;
					BtnList_Sort [3].interactable = true;
					break;
				case MenuDefine.eCardListType.SUPPORT:
					BtnList_Sort [4].interactable = true;
					BtnList_Sort [5].interactable = true;
					BtnList_Sort [6].interactable = true;
					BtnList_Sort [7].interactable = true;
					BtnList_Sort [8].interactable = true;
					BtnList_Sort [3].interactable = false;
					break;
				case MenuDefine.eCardListType.ORNAMENT:
					BtnList_Sort [4].interactable = false;
					BtnList_Sort [5].interactable = false;
					BtnList_Sort [6].interactable = false;
					BtnList_Sort [7].interactable = false;
					BtnList_Sort [8].interactable = false;
					BtnList_Sort [3].interactable = false;
					break;
			}

			this.oldDescending = isDescending;
			this.oldSortType = (int)sortType;
			// Turning on a toggle that was off raises its onValueChanged, which plays the select
			// sound through OnChangeToggle. A sortType at or past the list's count throws.
			this.BtnList_Sort[(int)sortType].isOn = true;


			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetDialogListTop(this);
			this.gameObject.SetActive(true);
			if(this.animator != null)
			{
				this.animator.SetTrigger("Open");
			}
			this.NowStatus = Zenlavan.DialogBase.Status.Display;
			this.animationState = Zenlavan.DialogBase.AnimationState.Stop;
		}


		public void Close()
		{
			this.Finish();
		}

		public override void Finish ()
		{
			// Only a status ordered no later than Display gets through. The dialog is moved to the
			// end of the UI manager's list before the Close trigger plays.
			if (this.NowStatus <= Zenlavan.DialogBase.Status.Display) 
			{
				Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetDialogListLast(this);
				this.NowStatus = Zenlavan.DialogBase.Status.Finished;
				this.animationState = Zenlavan.DialogBase.AnimationState.Close;
				if(this.animator != null)
				{
					this.animator.SetTrigger("Close");
				}
			}
		}

		private void OnNoButton()
		{
			if (this._uiCardlistView != null) 
			{
				// Finds the first toggle that is on, or -1 when none is; if several are on, the
				// lowest index wins.
				int index = this.BtnList_Sort.FindIndex (c => {
					bool input = true;
					return c.isOn == input;
				});

				if (0 <= index) 
				{
					// Example: opened as Lv descending, the user only switches to ascending. The
					// type is unchanged, but Btn_Descending.isOn is now false, so ReqSort(Lv,
					// false) runs.
					if (this.oldSortType != index || this.oldDescending != this.Btn_Descending.isOn) 
					{
						this._uiCardlistView.ReqSort ((MenuDefine.eCardSortType)index, this.Btn_Descending.isOn);
					}
				}
			}
			// The sound and close happen in every case, including when no list view was given or
			// nothing changed.
			SoundPlayer.OK ();
			this.Close();
		}



		private void OnChangeToggle(bool flag)
		{
			if (flag) 
			{
				SoundPlayer.SELECT ();
			}
		}

		protected UnityEngine.Transform findTransform(UnityEngine.GameObject gobj, string name)
		{
			return Utility.FindTransform(gobj, name);
		}

		#region implemented abstract members of DialogBase
		protected override void initializeObject()
		{
			base.initializeObject ();

			UnityEngine.Transform tf = this.findTransform(this.gameObject, "UI_Layout_Window");
			if (tf != null) 
			{
				this.animator = tf.GetComponentInChildren<UnityEngine.Animator>();
			}

			tf = this.findTransform (this.gameObject, "UI_Parts_Btn_NO_Child");
			if (tf !=null) {
				UnityEngine.UI.Button btn = tf.GetComponent<UnityEngine.UI.Button> ();
				btn.onClick.AddListener (this.OnNoButton);
			}
		



			tf = this.findTransform(this.gameObject, "Btn_Ascending");
			if(tf != null)
			{
				this.Btn_Ascending = tf.GetComponent<UnityEngine.UI.Toggle>();
				this.Btn_Ascending.onValueChanged.AddListener(this.OnChangeToggle);
			}
			tf = this.findTransform(this.gameObject, "Btn_Descending");
			if(tf != null)
			{
				this.Btn_Descending = tf.GetComponent<UnityEngine.UI.Toggle>();
				this.Btn_Descending.onValueChanged.AddListener(this.OnChangeToggle);
			}

			// Nine passes, one per card sort type from 0 to 8; each toggle found also gets the
			// select-sound callback.
			for (int i = 0; i < 9; ++i)
			{
				UnityEngine.Transform buttonTF = null;
				switch ((MenuDefine.eCardSortType)i) 
				{
					case MenuDefine.eCardSortType.Rare :
						buttonTF = this.findTransform (this.gameObject, "Btn_Rare");
						break;
					case MenuDefine.eCardSortType.Get :
						buttonTF = this.findTransform (this.gameObject, "Btn_Get");
						break;
					case MenuDefine.eCardSortType.Equipment :
						buttonTF = this.findTransform (this.gameObject, "Btn_Equipment");
						break;
					case MenuDefine.eCardSortType.Lv :
						buttonTF = this.findTransform (this.gameObject, "Btn_Lv");
						break;
					case MenuDefine.eCardSortType.Time :
						buttonTF = this.findTransform (this.gameObject, "Btn_Time");
						break;
					case MenuDefine.eCardSortType.Power :
						buttonTF = this.findTransform (this.gameObject, "Btn_Power");
						break;
					case MenuDefine.eCardSortType.Attack :
						buttonTF = this.findTransform (this.gameObject, "Btn_Attack");
						break;
					case MenuDefine.eCardSortType.Defense :
						buttonTF = this.findTransform (this.gameObject, "Btn_Defense");
						break;
					case MenuDefine.eCardSortType.Blow :
						buttonTF = this.findTransform (this.gameObject, "Btn_Blow");
						break;
				}

				if(buttonTF != null)
				{
					UnityEngine.UI.Toggle btn = buttonTF.GetComponent<UnityEngine.UI.Toggle>();
					this.BtnList_Sort.Add(btn);
					btn.onValueChanged.AddListener(this.OnChangeToggle);
				}
				else
				{
					// A missing button is only logged, which shifts every later toggle down one
					// index.
					AppDbg.Debug.LogError(string.Format("Btn_{0} is not find!!", ((MenuDefine.eCardSortType)i).ToString()));
				}
			}
		}
		#endregion
	
	}
}
