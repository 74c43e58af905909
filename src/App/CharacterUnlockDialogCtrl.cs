/*
 * Builds the close button once in initializeObject and fills the name and parts view for each
 * character in SetCharacter. It runs the Open and Close animator triggers and waits for each
 * animation to end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// Tells that a character has been unlocked: its name and parts view; a tap anywhere closes it.
	/// </summary>
	public class CharacterUnlockDialogCtrl : DialogBase
	{
		private Animator _animator;

		protected override void initializeObject()
		{
			base.initializeObject();
			// Its owners wait for it to close
			callbackFilterFlag = CallbackFilter.End;
			_animator = GetComponentInChildren<Animator>();
			Button closeButton = FindChild("UI_Layout_Window/Raycast_Target").GetComponent<Button>();
			closeButton.onClick.AddListener(() => { SoundPlayer.OK(); Finish(); });
		}

		public void SetCharacter(WebAPI.CharaData charaData)
		{
			MasterData.Character master = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.Character)) as MasterData.Character;
			// With no character master, or no entry for the id, the name is left empty.
			MasterData.Character.CharacterInfo info = master != null ? master.GetCharacterInfoFromID(charaData.charaId) : null;
			FindComponent<Text>("UI_Layout_Window/Content/Text_Name").text = info != null ? info.name : string.Empty;
			new UIPartsChaChild(FindChild("UI_Layout_Window/Content/UI_Parts_Cha_Child")).SetDetail(charaData);
		}

		public void SetSortingOrder(int sortingOrder)
		{
			// Sets the root Canvas sort order, which decides whether it draws above other
			// canvases.
			GetComponent<Canvas>().sortingOrder = sortingOrder;
		}

		protected override IEnumerator startDisplayAnimation(float duration)
		{
			_animator.SetTrigger("Open");
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) yield return null;
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{
			// Waits for the state to leave the open one first, since that state already reads
			// normalizedTime 1 or more and would end the last wait at once.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash) yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) yield return null;
		}
	}
}
