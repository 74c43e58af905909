/*
 * Shows one saved party. The constructor wraps the two character child slots and turns off their
 * buttons. SetDetail looks up the main and sub characters of a DeckData in the user's character
 * data, then fills the slots and the name. SetEditing marks a party that is being edited by making
 * its button non-interactable and showing the in-editing label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenlavan;
using App.WebAPI;

namespace App
{
	public class UIPartsPartyDataChild
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.UI.Image disabledImage;

		public UnityEngine.UI.Text nameText;

		//ユーザの編成中.
		public UnityEngine.UI.Text editingText;

		/// <summary>
		/// Index 0 holds the deck's main character and index 1 its sub character.
		/// </summary>
		public UIPartsChaChild[] uiCharas = new UIPartsChaChild[2];
	
		public UnityEngine.UI.Button button;

		public DeckData deckData;

		/// <summary>
		/// Sets the detail.
		/// </summary>
		public void SetDetail( DeckData deckData, bool idEdit = false)
		{
			this.deckData = deckData;
			this.Setting();

			//編集フラグの設定.
			SetEditing( idEdit );
		}

		public UIPartsPartyDataChild( UnityEngine.Transform target )
		{
			this.gameObject = target.gameObject;

			this.nameText = target.FindChild("Pos/Text").GetComponent<UnityEngine.UI.Text>();

			var charTrans = target.FindChild("Pos/Point/UI_Parts_Cha_Child1");
			this.uiCharas[0] = new UIPartsChaChild(charTrans);

			this.uiCharas[0].SetButtonEnabled(false);

			var charTrans1 = target.FindChild("Pos/Point/UI_Parts_Cha_Child2");
			this.uiCharas[1] = new UIPartsChaChild(charTrans1);

			this.uiCharas[1].SetButtonEnabled(false);

			this.button = this.gameObject.GetComponent<UnityEngine.UI.Button>();

			// The disabled label is optional in the hierarchy, so editingText can stay null.
			var _editTarget = target.FindChild("Pos/Disabled/Text_Disabled");

			if(_editTarget != null)
			{
				this.editingText = _editTarget.GetComponent<UnityEngine.UI.Text>();
				this.editingText.text = "編成中";
			}
		}

		public void SetEditing(bool isEdit)
		{
			if(this.button != null)
			{
				// While editing, the row's button ignores clicks.
				this.button.interactable = !isEdit;
			}

			if(this.editingText != null)
			{
				this.editingText.gameObject.SetActive(isEdit);
			}
		}

		private void Setting()
		{
			// A null deck leaves the previous contents on screen.
			if(this.deckData == null){
				return;
			}

			var charaData = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(this.deckData.mainId);

			// A zero charaId in the returned data hides this slot.
			this.uiCharas[0].SetDetail(charaData);
			
			this.uiCharas[0].button.enabled = false;

			var charaData1 = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(this.deckData.subId);

			this.uiCharas[1].SetDetail(charaData1);

			this.uiCharas[1].button.enabled = false;

			if(this.nameText != null)
			{
				this.nameText.text = this.deckData.name;
			}
		}
	}
}
