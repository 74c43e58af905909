/*
 * Queues skill cut-in requests once ready, and each update call takes the oldest off the queue and
 * fires the animator's Start trigger.
 */
using UnityEngine;

public partial class ActionSystemUI {

	public partial class ActionUI_CutInSkill
	{
		/// <summary>
		/// 必殺技のカットインを呼び出す(Update で順に表示)
		/// </summary>
		public void CutInStart(CharacterCore chr, int equipNo)
		{
			if (!mInit) return;
			mCutInSkillRegistList.Add(new CutInSkillRegist());
		}

		void UpdateBattleCutInSkill()
		{
			if (mCutInSkillRegistList.Count == 0) return;
			mCutInSkillRegistList.RemoveAt(0);
			mAnimator.SetTrigger("Start");
		}
	}
}
