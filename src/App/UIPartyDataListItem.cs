/*
 * List row whose initialization wraps its own transform in a party display before base setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	public class UIPartyDataListItem : ListItem
	{
		public UIPartsPartyDataChild ui;

		protected override void initializeItem()
		{
			ui = new UIPartsPartyDataChild( transform );

			base.initializeItem();
		}
	}
}
