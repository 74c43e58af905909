/*
 * A dialog that lists an event ranking. GetInstance creates it through the UIManager and stores
 * the row prefab and data mode; SetData must come next, since it builds the list view, binds each
 * row to a RankingData and stores the player's rank and event points. When the dialog's display
 * animation starts, that stored pair goes to the Action callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;

namespace App
{
	/// <summary>
	/// An event ranking (top 20 or the ten around the player): one row per player. Opening
	/// reports the player's rank text and points as Action.
	/// </summary>
	public class QuestRankingDialogCtrl : DialogBase
	{
		private const string CONTENT = "UI_Layout_Window/Content/";

		private GameObject _listItem;
		private API_GetRankingList.eDataMode _mode;
		private ListView _listView;
		private object[] _myStatus;

		public static QuestRankingDialogCtrl GetInstance(GameObject prefab, GameObject listItem, API_GetRankingList.eDataMode mode, Transform root = null)
		{
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			// With no root given, the dialog is placed under the parent of the main UI root
			// content.
			if (root == null) root = uiManager.GetRootContent("UIRootMain").parent;
			QuestRankingDialogCtrl dialog = uiManager.CreateDialog<QuestRankingDialogCtrl>(prefab, root);
			dialog._listItem = listItem;
			dialog._mode = mode;
			return dialog;
		}

		protected override void initializeObject()
		{
			base.initializeObject();
			// Close plays the cancel sound, then cancels the dialog.
			FindComponent<Button>(CONTENT + "UI_Parts_Btn_Close_Child").onClick.AddListener(() => { SoundPlayer.CANCEL(); Cancel(); });
		}

		public void SetData(API_GetQuestPlayList.QuestStageData stageData, RankingBase ranking)
		{
			// The mode is part of the list view's name, so rankings of different modes get
			// different list views; one row per line and a maxItem of 20.
			_listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, FindComponent<RectTransform>(CONTENT + "Scroll View"), name + "." + _mode + ".RankingListView", _listItem, typeof(ListItem), 1, 20);
			// Runs when a row receives data: cbParams[0] is the row and cbParams[1] wraps the
			// RankingData.
			_listView.SetItemDataChangedCallback((target, cbParams) =>
			{
				ListItem item = cbParams[0] as ListItem;
				RankingData data = (cbParams[1] as ListItemData).ItemData as RankingData;
				item.transform.FindChild("Text_Rank").GetComponent<Text>().text = Scene.QuestEvent.GetRankText(data.rank, true);
				item.transform.FindChild("Text_Name").GetComponent<Text>().text = data.nickname;
				item.transform.FindChild("Text_Point").GetComponent<Text>().text = Scene.QuestEvent.GetPointText(data.point, true);
				return null;
			});
			// A null ranking or list leaves the list empty, though it is still repositioned.
			if (ranking != null && ranking.rankingList != null)
			{
				foreach (RankingData data in ranking.rankingList)
					_listView.AddItemData<ListItemData>(data.gameuserId, data);
			}
			_listView.RepositionItem();
			// Stored as rank then points; points fall back to 0 without stage data, and a null
			// ranking stores null so no callback is sent.
			_myStatus = ranking != null ? new object[] { ranking.myRank, stageData != null ? stageData.eventPoint : 0 } : null;
		}

		protected override System.Collections.IEnumerator startDisplayAnimation(float duration)
		{
			// No animation is played; the player's status is reported and the step ends at once.
			if (_myStatus != null) InvokeCallback(CallbackType.Action, _myStatus);
			yield break;
		}
	}
}
