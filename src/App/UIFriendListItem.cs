/*
 * A list item that builds a UIPartsFriendChild over its own transform before base initialization
 * runs.
 */
namespace App
{
	public class UIFriendListItem : ListItem
	{
		public UIPartsFriendChild ui;

		protected override void initializeItem()
		{
			ui = new UIPartsFriendChild( this.transform );
			
			base.initializeItem();
		}
	}
}
