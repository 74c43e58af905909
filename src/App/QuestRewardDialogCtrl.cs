/*
 * Shows a dialog that lists an event's point rewards. GetInstance creates the dialog and stores
 * the list item prefab, and SetData then uses that prefab to build a vertical list view, so
 * SetData must come after GetInstance. Each row is filled from an EventRewardData in the
 * item-changed callback. The close button plays the cancel sound and then cancels the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;

namespace App
{
	/// <summary>
	/// The event's point rewards: one row per reward with the points it needs and its count.
	/// </summary>
	public class QuestRewardDialogCtrl : DialogBase
	{
		private const string CONTENT = "UI_Layout_Window/Content/";

		private GameObject _listItem;
		private ListView _listView;

		public static QuestRewardDialogCtrl GetInstance(GameObject prefab, GameObject listItem, Transform root = null)
		{
			UIManager uiManager = SingletonGO<UIManager>.GetInstance();
			// With no root given, the dialog is created under the parent of the UIRootMain
			// content, which makes it a sibling of that content.
			if (root == null) root = uiManager.GetRootContent("UIRootMain").parent;
			QuestRewardDialogCtrl dialog = uiManager.CreateDialog<QuestRewardDialogCtrl>(prefab, root);
			dialog._listItem = listItem;
			return dialog;
		}

		protected override void initializeObject()
		{
			base.initializeObject();
			FindComponent<Button>(CONTENT + "UI_Parts_Btn_Close_Child").onClick.AddListener(() => { SoundPlayer.CANCEL(); Cancel(); });
		}

		public void SetData(API_GetEventRewardInfo.EventRewardBase data)
		{
			// The list view is rebuilt on every SetData call from _listItem, which only
			// GetInstance sets.
			_listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, FindComponent<RectTransform>(CONTENT + "Scroll View"), name + ".RewardListView", _listItem, typeof(ListItem), 1, 10);
			_listView.SetItemDataChangedCallback((target, cbParams) =>
			{
				ListItem item = cbParams[0] as ListItem;
				API_GetEventRewardInfo.EventRewardData reward = (cbParams[1] as ListItemData).ItemData as API_GetEventRewardInfo.EventRewardData;
				item.transform.FindChild("Text_Point").GetComponent<Text>().text = Scene.QuestEvent.GetPointText(reward.needPoint, true);
				// The count is shown after a multiplication sign, so a count of 3 reads ×3.
				item.transform.FindChild("Text_Num").GetComponent<Text>().text = "×" + reward.count;
				return null;
			});
			// Null data or a null reward list leaves the list empty, but the dialog still opens.
			if (data != null && data.totalRewardList != null)
			{
				foreach (API_GetEventRewardInfo.EventRewardData reward in data.totalRewardList)
					_listView.AddItemData<ListItemData>(reward.rewardId.ToString(), reward);
			}
			_listView.RepositionItem();
			StartDisplay();
		}
	}
}
