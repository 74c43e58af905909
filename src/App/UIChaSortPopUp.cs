/*
 * Sort-options dialog for the character list, set up like the card version but with eight
 * character sort toggles and no per-list-type enabling. Opening selects the toggles for the given
 * sort type and direction, records them, and shows the dialog. Confirming sends a new sort to
 * UIChaListView.ReqSort only when the type or direction differs from the recorded one, then
 * finishes the dialog with its Close animation.
 */
namespace App
{
	public class UIChaSortPopUp : Zenlavan.DialogBase
	{
		private UnityEngine.Animator animator;
		/// <summary>
		/// Filled in eCharSortType order by initializeObject; OnNoButton casts a list index
		/// straight back to eCharSortType.
		/// </summary>
		private System.Collections.Generic.List<UnityEngine.UI.Toggle> BtnList_Sort = new System.Collections.Generic.List<UnityEngine.UI.Toggle>();
		private UnityEngine.UI.Toggle Btn_Descending;
		private UnityEngine.UI.Toggle Btn_Ascending;
		private bool oldDescending;
		private int oldSortType;
		private UIChaListView _uiChalistView;

		/// <summary>
		/// initializeObject must have run first, since Btn_Descending, Btn_Ascending and the sort
		/// list are dereferenced here without null checks.
		/// </summary>
		public void Oepn(UIChaListView parent, MenuDefine.eCharSortType sortType, bool isDescending)
		{
			this._uiChalistView = parent;

			if (isDescending)
				this.Btn_Descending.isOn = true;
			else
				this.Btn_Ascending.isOn = true;

			this.oldDescending = isDescending;
			this.oldSortType = (int)sortType;

			// For example, sortType Lv selects the toggle stored at Lv's enum value.
			this.BtnList_Sort[(int)sortType].isOn = true;

			AppDbg.Debug.Log ("Open");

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
			// The block is skipped when the status is ordered after Display.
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
			if (this._uiChalistView != null) 
			{
				// Index of the selected sort toggle; -1 leaves the sort untouched.
				int index = this.BtnList_Sort.FindIndex (c => {
					bool input = true;
					return c.isOn == input;
				});

				if (0 <= index) 
				{
					// Either change alone triggers a sort. Keeping Power but switching from
					// descending to ascending still calls ReqSort(Power, false).
					if (this.oldSortType != index || this.oldDescending != this.Btn_Descending.isOn) 
					{
						this._uiChalistView.ReqSort ((MenuDefine.eCharSortType)index, this.Btn_Descending.isOn);
					}
				}
			}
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

			// One pass per character sort type, 0 through 7, each matched to its Btn_ child name.
			for (int i = 0; i < 8; ++i)
			{
				UnityEngine.Transform buttonTF = null;
				switch ((MenuDefine.eCharSortType)i) 
				{
					case MenuDefine.eCharSortType.ID :
						buttonTF = this.findTransform (this.gameObject, "Btn_ID");
						break;
					case MenuDefine.eCharSortType.Genre :
						buttonTF = this.findTransform (this.gameObject, "Btn_Genre");
						break;
					case MenuDefine.eCharSortType.Lv :
						buttonTF = this.findTransform (this.gameObject, "Btn_Lv");
						break;
					case MenuDefine.eCharSortType.Power :
						buttonTF = this.findTransform (this.gameObject, "Btn_Power");
						break;
					case MenuDefine.eCharSortType.Defense :
						buttonTF = this.findTransform (this.gameObject, "Btn_Defense");
						break;
					case MenuDefine.eCharSortType.Attack :
						buttonTF = this.findTransform (this.gameObject, "Btn_Attack");
						break;
					case MenuDefine.eCharSortType.Blow :
						buttonTF = this.findTransform (this.gameObject, "Btn_Blow");
						break;
					case MenuDefine.eCharSortType.Speed :
						buttonTF = this.findTransform (this.gameObject, "Btn_Speed");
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
					AppDbg.Debug.LogError(string.Format("Btn_{0} is not find!!", ((MenuDefine.eCharSortType)i).ToString()));
				}
				// Set on every pass, so an initialized dialog starts as Finished until Oepn marks
				// it Display.
				this.NowStatus = Zenlavan.DialogBase.Status.Finished;
			}
		}
		#endregion

	}
}
