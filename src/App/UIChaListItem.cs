/*
 * A list item that wraps its own transform in a UIPartsChaChild before the base item
 * initialization runs.
 */
using UnityEngine;
using Zenlavan;

namespace App
{
	public class UIChaListItem : ListItem
	{
		public UIPartsChaChild ui;
		#region implemented abstract members of ListItem
		protected override void initializeItem ()
		{
			ui = new UIPartsChaChild(transform);
			base.initializeItem ();
		}
		#endregion
	}
}
