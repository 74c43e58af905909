/*
 * Runs a sort-selection dialog for a friend list: one toggle pair picks ascending or descending
 * order, and six toggles pick the sort key. Static fields hold the committed choice across dialog
 * instances, while instance fields hold a working copy. OpenOneButton copies the statics into the
 * working copy, builds the UI, restores the toggles from the statics and then plays the open
 * animation. Toggle listeners edit only the working copy. The NO button handler commits it back to
 * the statics, records the chosen key's label, fires the Action callback and finishes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenlavan;

namespace App
{
	/// <summary>
	/// 絞り込みダイアログの制御を行います（ゲーム内で汎用的に使う場合はパスを気を付けて修正してください）
	/// </summary>
	public class QuestFriendSortDialogCtrl : DialogBase
	{
		/// <summary>
		/// Declaration order matters: each value's integer plus 2 is its index in _sortToggles, so
		/// LOGIN maps to slot 2 and CRITICAL to slot 7.
		/// </summary>
		public enum SortCategory
		{
			LOGIN,      // ログイン時間
			LEVEL,      // レベル
			HP,         // 体力
			ATTACK,     // 攻撃力
			DEFENCE,    // 守備力
			CRITICAL,  // クリティカル
		}
		// ソート
		public static SortCategory sortCategory = SortCategory.LOGIN;

		/// <summary>
		/// Working sort direction for this dialog, 1 for ascending and -1 for descending; it
		/// reaches sortMulti only when onButtonCallback runs.
		/// </summary>
		private int _sortMulti;
		/// <summary>
		/// Committed direction shared by all instances; starting at -1 makes the descending toggle
		/// the one restored on first open.
		/// </summary>
		public static int sortMulti = -1;

		private SortCategory _sortCategory = SortCategory.LOGIN;

		/// <summary>
		/// Label text of the committed key's toggle, written by onButtonCallback; it stays empty
		/// until that runs.
		/// </summary>
		public static string sortText = string.Empty;

		private Animator _animator;
		private Image _raycastTarget;

		/// <summary>
		/// Slots 0 and 1 are the direction toggles and slots 2 to 7 the key toggles, in
		/// SortCategory order.
		/// </summary>
		private Toggle[] _sortToggles = new Toggle[8];

		public static QuestFriendSortDialogCtrl GetInstance(GameObject gobj, Transform root = null)
		{
			// Without an explicit parent, the dialog is created under the parent of the UIRootMain
			// content.
			if( root == null )
			{
				root = UIManager.GetInstance().GetRootContent( "UIRootMain" ).parent;
			}

			return UIManager.GetInstance().CreateDialog<QuestFriendSortDialogCtrl>(
				gobj,
				root
			);
		}

		private void SetUI()
		{
			gameObject.SetActive(true);

			LocalizedTextMapper mapper = LocalizeManager.GetInstance().TextMapper;

			// ウィンドウ
			_animator = GetComponentInChildren<Animator>();

			// 閉じるボタン処理
			FindChild( "UI_Layout_Window/Content/Btn_Close_Child" ).GetComponent<Button>().onClick.AddListener( 
				() =>
				{
					Cancel();
				} 
			);

			// １番目のソート選択（昇順）
			_sortToggles[0] = FindChild( "UI_Layout_Window/Content/Point/Sort1/Btn_Ascending" ).GetComponent<Toggle>();
			_sortToggles[0].onValueChanged.AddListener(
				( isOn ) =>
				{
					// Turning a toggle on writes the working value; turning it off changes no
					// state and only plays the OK sound.
					if( isOn )
					{
						_sortMulti = 1;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// １番目のソート選択（降順）
			_sortToggles[1] = FindChild( "UI_Layout_Window/Content/Point/Sort1/Btn_Descending" ).GetComponent<Toggle>();
			_sortToggles[1].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortMulti = -1;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// ２番目のソート選択（ログイン時間）
			_sortToggles[2] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Login" ).GetComponent<Toggle>();
			// Each key toggle follows the same pattern: on writes its SortCategory to
			// _sortCategory, off only plays the sound.
			_sortToggles[2].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.LOGIN;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// ２番目のソート選択（レベル）
			_sortToggles[3] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Lv" ).GetComponent<Toggle>();
			_sortToggles[3].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.LEVEL;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// ２番目のソート選択（体力）
			_sortToggles[4] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Power" ).GetComponent<Toggle>();
			_sortToggles[4].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.HP;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// ２番目のソート選択（攻撃力）
			_sortToggles[5] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Attack" ).GetComponent<Toggle>();
			_sortToggles[5].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.ATTACK;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);

			// ２番目のソート選択（防御力）
			_sortToggles[6] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Defense" ).GetComponent<Toggle>();
			_sortToggles[6].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.DEFENCE;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);
			
			// ２番目のソート選択（クリティカル）
			_sortToggles[7] = FindChild( "UI_Layout_Window/Content/Point/Sort2/Btn_Blow" ).GetComponent<Toggle>();
			_sortToggles[7].onValueChanged.AddListener(
				( isOn ) =>
				{
					if( isOn )
					{
						_sortCategory = SortCategory.CRITICAL;
					}
					else
					{
						SoundPlayer.OK();
					}
				}
			);
			
			// キャンセルボタン処理
			Button NOButton = FindChild( "UI_Layout_Window/Content/Point/Btn_NO_Child" ).GetComponent<Button>();
			NOButton.onClick.AddListener( () =>
			{
				SoundPlayer.OK();
				// Runs the commit path, which writes the working selection to the statics and then
				// closes the dialog itself.
				onButtonCallback( null, null );
			} );

			// 選択状態を復元
			if( sortMulti == -1)
			{
				_sortToggles[1].isOn = true;
			}
			if( sortMulti == 1 )
			{
				_sortToggles[0].isOn = true;
			}
			// Example: sortCategory HP (2) turns on _sortToggles[4].
			_sortToggles[(int)sortCategory + 2].isOn = true;
		}

		private void SetDetail(ListItemBase item)
		{
			Animator animator = item.GetComponent<Animator>();
		}
		
		protected override IEnumerator endDisplayAnimation( float duration )
		{
			// Stores the open state's hash so the first loop can tell when the Close trigger has
			// moved layer 0 to another state; without it, normalizedTime would be read from the
			// open state.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");
			yield return null;
			while( _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash )
			{
				yield return null;
			}
			// Waits until the Close animation on layer 0 has played through once. The loop before
			// it lets the trigger change the state first.
			while( _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f )
			{
				yield return null;
			}
			yield return new Zenlavan.EndEnumerator();
		}

		private object onButtonCallback(GameObject target, object cbParam)
		{
			sortMulti = _sortMulti;
			sortCategory = _sortCategory;

			// Uses the same enum-to-slot mapping as the restore step, and the bounds check keeps
			// an out-of-range category from indexing past slot 7.
			int index = (int)_sortCategory + 2;
			if(index < _sortToggles.Length)
			{
				Text text = _sortToggles[index].GetComponentInChildren<Text>();
				if(text != null)
				{
					sortText = text.text;
				}
			}

			// From the NO button cbParam is null, so the cast hands null arguments to the Action
			// callback.
			object retVal = this.InvokeCallback( CallbackType.Action, cbParam as object[] );
			
			// Dialogを自身で片付ける
			this.Finish();
			
			return retVal;
		}

		public  void OpenOneButton()
		{
			// The working copies must be seeded before SetUI, so that toggles the user leaves
			// untouched still commit the previous choice.
			_sortMulti = sortMulti;
			_sortCategory = sortCategory;
			SetUI();

			FreeUtil.SetTrigger( _animator, "Btn_One", 0 );
			FreeUtil.SetTrigger( _animator, "Open" , 0 );
		}
		
		private EnhancedEnumerator EndApiCBError(string result_info, int result_code)
		{
			return null;
		}
	}
}
