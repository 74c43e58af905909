using UnityEngine;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// The party's rank block: the sum of the card powers of the party being edited.
	/// </summary>
	public class UIRankController : MonoBehaviour
	{
		private Scene.EditParty mEditParty;
		private Text mPowerText;

		public void Init(Transform root, Scene.EditParty editParty)
		{
			mEditParty = editParty;
			mPowerText = root.GetComponentInChildren<Text>();
		}

		public void SetHide(bool hide)
		{
			gameObject.SetActive(!hide);
		}

		/// <summary>
		/// Adds up the support, ability and skill powers and shows the total.
		/// </summary>
		public void AllSumPower()
		{
			int sum = sumPower(mEditParty.supportSumPower) + sumPower(mEditParty.abilitySumPower) + sumPower(mEditParty.skillSumPower);
			if (mPowerText != null) mPowerText.text = sum.ToString();
		}

		private static int sumPower(CardPower power)
		{
			return power == null ? 0 : power.hp + power.atk + power.def + power.critical + power.move;
		}
	}
}
