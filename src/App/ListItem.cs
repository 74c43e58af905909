/*
 * A list row that forwards its click, data-change, per-frame update and initialization events to
 * its owning App ListView, which passes them on to the callbacks set there. During initialization
 * it caches every child MaskableGraphic by object name so labels can be fetched by name later.
 */
using UnityEngine;
using System;
using SLua;
using Zenlavan;

using System.Collections.Generic;

namespace App {
	//-------------------------------------------------
	/** ListItem
	 */
	[SLua.DoNotToLua]
	public class ListItem : ListItemBase_uGUI
	{
		/** OnPointerClick
		 */
		public override void OnPointerClickHandler(GameObject go)
		{
			// Events are dropped when the row's owner is not an App ListView.
			if (null != listView)
			{
				listView.OnPointerClickHandler(this, _itemData as ListItemData);
			}
		}

		/** OnItemDataChanged
		 */
		protected override void onItemDataChanged()
		{
			if (null != listView)
			{
				listView.OnItemDataChanged(this, _itemData as ListItemData);
			}
		}

		/** updateItem
		 */
		protected override void updateItem(float dt)
		{
			base.updateItem(dt);

			if (null != listView)
			{
				listView.OnUpdateItem(this, _itemData as ListItemData, dt);
			}
		}

		/** initialize
		 */
		protected override void initializeItem()
		{
			var components = GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>();
			if (components != null)
			{
				for (int i = 0, imax = components.Length; i < imax; i++)
				{
					var comp = components[i];
					// When names are duplicated, a message is printed and the later component
					// replaces the earlier one.
					if (graphicComponent.ContainsKey(comp.name))
					{
						Zenlavan.DebugLog.Print(string.Empty, "`{0}` is already exists", comp.name);
					}

					graphicComponent[comp.name] = comp;
				}
			}
			
			AddEventNotifier<UIClickEventNotifier>(gameObject, this);
			
			listView = OwnerListView as ListView;
			if (null != listView)
			{
				listView.OnItemInitialize(this);
			}
		}
		
		/** GetCachedGraphic
		 */
		public UnityEngine.UI.MaskableGraphic GetCachedGraphic( string objName )
		{
			UnityEngine.UI.MaskableGraphic cmp;
			// A null, empty or unknown name returns null.
			if ( String.IsNullOrEmpty( objName ) || !graphicComponent.TryGetValue( objName, out cmp ))
				return null;
			return cmp;
		}
		
		//--[メンバ変数]------------------------------------------------------------
		protected ListView listView;
		/* 解像度に応じて変更されないゲームオブジェクトの名前をキーに、動的にcomponentを取得するためのコンテナ。
		 */
		protected Dictionary<string, UnityEngine.UI.MaskableGraphic> graphicComponent
			= new Dictionary<string, UnityEngine.UI.MaskableGraphic>();
	}
}
