/*
 * A row type for ScriptListView that mirrors ListItem. It caches child MaskableGraphics by name
 * for GetCachedGraphic and forwards clicks and data changes to its owning ScriptListView. It does
 * not forward per-frame updates.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using AppDbg;
using Zenlavan;

namespace App {
	//-------------------------------------------------
	/** ScriptListItem
	 */
	public class ScriptListItem : ListItemBase_uGUI
	{
		/** OnPointerClick
		 */
		public override void OnPointerClickHandler(GameObject go)
		{
			if (null != scriptListView)
			{
				scriptListView.OnPointerClickHandler(this, _itemData as ListItemData);
			}
		}

		/** OnItemDataChanged
		 */
		protected override void onItemDataChanged()
		{
			if (null != scriptListView)
			{
				scriptListView.OnItemDataChanged(this, _itemData as ListItemData);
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
					if (graphicComponent.ContainsKey(comp.name))
					{
						// Duplicate names log a warning, and the later graphic replaces the
						// earlier one.
						Zenlavan.DebugLog.PrintWarning("`{0}` is already exists", comp.name);
					}

					graphicComponent[comp.name] = comp;
				}
			}
			
			AddEventNotifier<UIClickEventNotifier>(gameObject, this);
			
			// If the owner is not a ScriptListView, events from this row are ignored.
			scriptListView = OwnerListView as ScriptListView;
			if (null != scriptListView)
			{
				scriptListView.OnItemInitialize(this);
			}
		}
		
		/** GetCachedGraphic
		 */
		public UnityEngine.UI.MaskableGraphic GetCachedGraphic( string objName )
		{
			UnityEngine.UI.MaskableGraphic cmp;
			if ( String.IsNullOrEmpty( objName ) || !graphicComponent.TryGetValue( objName, out cmp ))
				return null;
			return cmp;
		}
		
		//--[メンバ変数]------------------------------------------------------------
		protected ScriptListView scriptListView;
		/* 解像度に応じて変更されないゲームオブジェクトの名前をキーに、動的にcomponentを取得するためのコンテナ。
		 */
		protected Dictionary<string, UnityEngine.UI.MaskableGraphic> graphicComponent
			= new Dictionary<string, UnityEngine.UI.MaskableGraphic>();
	}

	
} //App
