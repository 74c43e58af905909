// クエストの種類: 対戦(VS)はこのゲームのクエストモードにない
public class QuestDefine
{
	public class eTYPE
	{
		/// <summary>
		/// Stored as -1 cast to QUEST_MODE and compared like any other mode.
		/// </summary>
		public const ActionSystem.QUEST_MODE VS = (ActionSystem.QUEST_MODE)(-1);
	}
}
