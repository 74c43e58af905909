/*
 * Drives one character-slot widget. The constructor caches the Animator, Button and child Image
 * and Text components by fixed hierarchy paths. SetDetail then either fills the slot from a
 * character's save data and master data, or turns it into a text-only remove slot. The filled path
 * fires Remove_OFF and takes the face, attribute and status sprites from SpriteManager atlases;
 * the remove path fires Remove_ON. Set needShowPowerType and needShowStatusType before
 * SetDetail(CharaData), because Setting reads them only when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using App;
using App.WebAPI;

namespace App
{
	public class UIPartsChaChild
	{
		public enum PowerType
		{
			NON,
			HP,
			ATK,
			DEF,
			CRITICAL,
		}
		public enum StatusType
		{
			NON,
			USING,
		}
		public UnityEngine.GameObject gameObject;
		public UnityEngine.Animator animator;
		public UnityEngine.UI.Image iconImage;
		public UnityEngine.UI.Image frameImage;
		public UnityEngine.UI.Image attributeImage;
		public UnityEngine.UI.Text levelText;
		public UnityEngine.UI.Text powerText;
		public UnityEngine.UI.Button button;
		public MasterData.Character.CharacterInfo charaInfo;
		public CharaData charaData;
		public UnityEngine.UI.Image statusImage;
		public PowerType needShowPowerType;
		public StatusType needShowStatusType;
		public UnityEngine.UI.Text removeText;
		/// <summary>
		/// Status sprite names indexed by the integer value of StatusType; NON is handled
		/// separately, so USING (1) selects the second entry.
		/// </summary>
		private string[] statusSpriteListTbl = new string[] {
			string.Empty,
			"UI_Card_Icon_Tex_Use",
			"UI_Card_Icon_Tex_Equ",
			"UI_Card_Icon_Tex_Lock",
			"UI_Card_Icon_Tex_Limit",
		};
		/// <summary>
		/// Every FindChild path must exist under target, otherwise GetComponent is called on null
		/// and the constructor throws; the Animator and Button on target itself may be absent.
		/// </summary>
		public UIPartsChaChild(UnityEngine.Transform target)
		{
			this.gameObject = target.gameObject;
			this.animator = target.GetComponent<UnityEngine.Animator>();
			this.button = target.GetComponent<UnityEngine.UI.Button>();
			this.iconImage = target.FindChild ("Pos/Point/Icon").GetComponent<UnityEngine.UI.Image>();
			this.frameImage = target.FindChild ("Pos/Point/Frame").GetComponent<UnityEngine.UI.Image>();
			this.attributeImage = target.FindChild ("Pos/Point/Attribute").GetComponent<UnityEngine.UI.Image>();
	
			this.levelText = target.FindChild ("Pos/Point/Text_Lv").GetComponent<UnityEngine.UI.Text>();
			this.powerText = target.FindChild ("Pos/Point/Text_Num").GetComponent<UnityEngine.UI.Text>();
			this.statusImage = target.FindChild("Pos/Point/Icon_Center").GetComponent<UnityEngine.UI.Image> ();
			this.removeText = target.FindChild("Pos/Remove/Text").GetComponent<UnityEngine.UI.Text> ();
		}
		/// <summary>
		/// Master info is looked up by charaId before Setting, which dereferences charaInfo for any
		/// nonzero id.
		/// </summary>
		public void SetDetail(CharaData charaData)
		{
			this.charaData = charaData;
			var masterChara = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObject<MasterData.Character>();
			this.charaInfo = masterChara.GetCharacterInfoFromIDNew(charaData.charaId);

			this.Setting();
		}
		/// <summary>
		/// Clears the stat texts and shows the given label without calling Setting, so the images
		/// keep whatever sprites they had before.
		/// </summary>
		public void SetDetail(string text = "外す")
		{
			//外すボタンが入る時は チャラのデータは0
			this.charaData = new CharaData();

			//Gameobjectをアクティブにしときます
			this.gameObject.SetActive(true);

			FreeUtil.SetTrigger(this.animator, "Remove_ON", 4);
			this.powerText.text = string.Empty;
			this.levelText.text = string.Empty;
			this.removeText.text = text;
		}
		private void Setting()
		{
			// Resets to the normal layout first, so a slot that was used as the remove slot shows
			// character data again.
			FreeUtil.SetTrigger(this.animator, "Remove_OFF", 4);

			var charaIcon = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);

			// A zero charaId means an empty slot, so the widget is hidden and nothing else is
			// updated.
			if(this.charaData.charaId == 0)
			{
				this.gameObject.SetActive(false);
				return;
			}
			else 
			{
				this.gameObject.SetActive(true);
			}

			var charaFace = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.CHR_FACE);

			int resourceCount = (this.charaInfo.charaId < charaFace.Count()) ? this.charaInfo.charaId : charaFace.Count() - 1;
			
			//エクセルの1.mdlデシマル読みとしてcharaInfoID -1する
			resourceCount--;

			//リソース無い時の為
			if(charaData.charaId == 0 )
			{
				this.iconImage.sprite = charaIcon.Get(0);
			}
			else
			{
				// typeId must parse as an integer; it is zero-padded to four digits, so "12" looks
				// up sprite "mdl0012".
				this.iconImage.sprite = charaFace.Get(string.Format("mdl{0:D4}", int.Parse(this.charaInfo.typeId)));
			}

			var attributeIcon = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);

			// The attribute index is clamped to the last sprite: with 5 sprites, attribute 7 uses
			// index 4.
			int resourceAttributeCount = (this.charaInfo.attribute < attributeIcon.Count()) ? this.charaInfo.attribute : attributeIcon.Count() - 1;
			this.attributeImage.sprite = attributeIcon.Get(resourceAttributeCount);

			this.levelText.text = "Lv." + this.charaData.level.ToString();

			// DEF and CRITICAL have no case here, so powerText keeps its previous content for
			// them.
			switch(this.needShowPowerType)
			{
				case PowerType.NON:
					this.powerText.text = string.Empty;
				break;
				case PowerType.HP:
					this.powerText.text = charaData.hp.ToString();
				break;
				case PowerType.ATK:
					this.powerText.text = charaData.attack.ToString();
				break;
			}

			var statusListIcon = Zenlavan.SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_USE);

			if(this.needShowStatusType == StatusType.NON)
			{
				this.statusImage.sprite = charaIcon.Get(0);
			}

			else
			{
				this.statusImage.sprite = statusListIcon.Get(this.statusSpriteListTbl[(int)this.needShowStatusType]);
			}
		}
		/// <summary>
		/// Buttonを押す事ができるか.
		/// </summary>
		public void SetButtonEnabled(bool isEnamble)
		{
			// The Button is optional on the slot object, so a missing one is skipped.
			if(this.button == null)
			{
				return;
			}

			this.button.enabled = isEnamble;
		}
	}
}
