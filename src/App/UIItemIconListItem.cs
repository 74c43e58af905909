/*
 * A list item that wraps its own transform in a UIPartsItemIconChild before base initialization,
 * so the wrapper already exists while base setup runs.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenlavan;

namespace App
{
	public class UIItemIconListItem : ListItem
	{
		public UIPartsItemIconChild ui;
		#region implemented abstract members of ListItem
		protected override void initializeItem ()
		{
			ui = new UIPartsItemIconChild(transform);
			base.initializeItem ();
		}
		#endregion
	}
}
