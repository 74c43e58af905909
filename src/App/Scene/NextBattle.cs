/*
 * Carries play from one battle of a quest to the next. StartScene reads the NextBattleParam passed
 * in as the entry parameter and gives its quest, deck, helper and support card data to a QuestGO
 * component added to this object. EntryBattle and EntryAdventure each wait one frame and then exit
 * to the Battle or Adventure scene with the start parameter they were given.
 */
using static App.MasterData.Quest;
using App.WebAPI;
using AppDbg;
using Zenlavan;

namespace App.Scene
{
	/*
	 * 複数バトル管理クラス
	 */
	[SLua.DoNotToLua]
	public class NextBattle : Zenlavan.SceneBase
	{
		// 呼び出し元から渡される情報
		public class NextBattleParam
		{
			public QuestInfo				mQuestInfo;			// 遷移先クエストデータ
			public int						mDdeckId;			// バトルデッキID
			public string[]					mHelperData;		// フレンドデータ
			public API_GetHelperList.SupportCardData	mSupportCardData;	// サポートカードデータ
		}
		// 呼び出し元から渡される情報
		public NextBattleParam			mNextBattleParam;
		
		private QuestGO					mQuestGO;

		protected override void StartScene()
		{
			// A missing entry parameter, or one of another type, becomes null through as and sends
			// the player back to Home.
			mNextBattleParam = EntryParam as NextBattleParam;
			
			if (mNextBattleParam == null)
			{
				Debug.LogError("バトル情報がありません!");

				Exit(new Zenlavan.EntrySceneController<Home>());
				return;
			}
			
			//クエスト次クリアクラス生成
			mQuestGO = gameObject.AddComponent<QuestGO>();
			mQuestGO.GoNextQuest(this, mNextBattleParam.mQuestInfo, mNextBattleParam.mDdeckId, mNextBattleParam.mHelperData, mNextBattleParam.mSupportCardData);
		}

		protected override void UpdateScene()
		{
		}
		
		protected override void DestroyScene()
		{
		}

		private System.Collections.IEnumerator CloseScene()
		{
			// Yields a single frame, so each Exit below runs one frame after the entry call rather
			// than during it.
			yield return null;
		}

		// バトル開始シーン
		public void EntryBattle(Battle.BattleStartParam info)
		{
			// The start parameter passed to this method is carried into the Battle scene through
			// its entry controller.
			Zenlavan.CoroutineManager.BeginSerializer()
			.Add(CloseScene().AsEnhanced())
			.Add(() => {
				Exit(new Zenlavan.EntrySceneController<Battle>(info));
				return null;
			})
			.AsStart("EntryBattle");
		}

		// 冒険開始シーン
		public void EntryAdventure(Adventure.AdventureStartParam info)
		{
			Zenlavan.CoroutineManager.BeginSerializer()
			.Add(CloseScene().AsEnhanced())
			.Add(() => {
				Exit(new Zenlavan.EntrySceneController<Adventure>(info));
				return null;
			})
			.AsStart("EntryAdventure");
		}
	}
}
