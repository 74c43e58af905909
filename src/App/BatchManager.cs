/*
 * Holds the footer's new-item badge flags for quests and gacha; ClearAll turns both off.
 */
using Zenlavan;

namespace App
{
	/// <summary>
	/// フッターのバッジ(新着)表示フラグ
	/// </summary>
	public class BatchManager : SingletonGO<BatchManager>
	{
		public bool IsBatchQuest { get; set; }		// クエストに新着あり
		public bool IsBatchGasha { get; set; }		// ガチャに新着あり

		public void ClearAll()
		{
			IsBatchQuest = false;
			IsBatchGasha = false;
		}
	}
}
