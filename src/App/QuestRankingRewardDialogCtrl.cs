/*
 * A dialog that lists an event's ranking rewards. GetInstance creates it through the UIManager and
 * stores the row prefab; SetData builds the list view, adds one row per reward range keyed by its
 * reward id, and binds each row when it receives data. A row shows the rank range and the count of
 * its first reward, and a long press on a card reward sends a level 1 CardData through the
 * LongPress callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;

namespace App
{
	/// <summary>
	/// The event's ranking rewards: one row per rank range. A long press on a card reward
	/// reports the card (LongPress) for its details.
	/// </summary>
	public class QuestRankingRewardDialogCtrl : DialogBase
	{
		private const string CONTENT = "UI_Layout_Window/Content/";

		private GameObject _listItem;
		private ListView _listView;

		public static QuestRankingRewardDialogCtrl GetInstance(GameObject prefab, GameObject listItem, Transform root = null)
		{
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			// With no root given, the dialog goes under the parent of the main UI root content.
			if (root == null) root = uiManager.GetRootContent("UIRootMain").parent;
			QuestRankingRewardDialogCtrl dialog = uiManager.CreateDialog<QuestRankingRewardDialogCtrl>(prefab, root);
			dialog._listItem = listItem;
			return dialog;
		}

		protected override void initializeObject()
		{
			base.initializeObject();
			FindComponent<Button>(CONTENT + "UI_Parts_Btn_Close_Child").onClick.AddListener(() => { SoundPlayer.CANCEL(); Cancel(); });
		}

		public void SetData(API_GetQuestPlayList.QuestStageData stageData, API_GetEventRewardInfo.EventRewardBase data)
		{
			// One row per line and a maxItem of 10.
			_listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, FindComponent<RectTransform>(CONTENT + "Scroll View"), name + ".RankRewardListView", _listItem, typeof(ListItem), 1, 10);
			_listView.SetItemDataChangedCallback((target, cbParams) =>
			{
				ListItem item = cbParams[0] as ListItem;
				API_GetEventRewardInfo.RankingRewardData reward = (cbParams[1] as ListItemData).ItemData as API_GetEventRewardInfo.RankingRewardData;
				// The range's lower and upper ranks joined into one text.
				item.transform.FindChild("Text_Rank").GetComponent<Text>().text = Scene.QuestEvent.GetRankText(reward.rangeMin) + "～" + Scene.QuestEvent.GetRankText(reward.rangeMax, true);
				// Only the first reward of a range is shown; with no rewards the count text is
				// left empty.
				API_GetEventRewardInfo.RewardData first = (reward.rewardList != null && 0 < reward.rewardList.Count) ? reward.rewardList[0] : null;
				item.transform.FindChild("Text_Num").GetComponent<Text>().text = first != null ? "×" + first.count : string.Empty;
				UIButtonCtrl button = item.GetComponent<UIButtonCtrl>();
				// The row's button is added the first time it is bound and reused after that.
				if (button == null) button = item.gameObject.AddComponent<UIButtonCtrl>();
				// The binding can run again on the same row, so earlier listeners are dropped
				// first, or a long press would also report a card from a previous binding.
				button.onLongPress.RemoveAllListeners();
				// Only categories at or below CARD_ORNAMENT in the category enum get a long press;
				// other rewards have none.
				if (first != null && first.category <= (int)ItemInfo.eCategory.CARD_ORNAMENT)
				{
					// The card is built from the reward's category and item id at level 1, and the
					// listener captures it for this binding.
					CardData card = new CardData() { category = first.category, cardId = first.itemId, level = 1 };
					button.onLongPress.AddListener(() => InvokeCallback(CallbackType.LongPress, card));
				}
				return null;
			});
			// Null data leaves the list empty, though it is still repositioned.
			if (data != null && data.rankingRewardList != null)
			{
				foreach (API_GetEventRewardInfo.RankingRewardData reward in data.rankingRewardList)
					_listView.AddItemData<ListItemData>(reward.rewardId.ToString(), reward);
			}
			_listView.RepositionItem();
		}
	}
}
