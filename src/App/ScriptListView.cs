/*
 * Forwards list item events to callbacks, each set either as a BindFunction or built from a script
 * module and a function name. Item initialisation and data changes are forwarded whenever a
 * callback is set, but pointer clicks are dropped unless IsInteractable holds. IsInteractable
 * combines InputDisabled with a flag that OnCanvasGroupChanged computes from the CanvasGroups on
 * this object and its parents, and Start computes it once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App
{
	/// <summary>
	/// uGUIを使用するリストビューのスクリプト用クラス
	/// </summary>
	public class ScriptListView: Zenlavan.ListViewBase_uGUI
	{
		// スクリプトバインドコールバック
		protected Zenlavan.BindFunction initializeItemCallback = null;
		protected Zenlavan.BindFunction itemDataChangedCallback = null;
		protected Zenlavan.BindFunction onPointerClickCallback = null;
		// つながっているCanvasGroupが操作をグループ単位で許可しているか
		protected bool isGroupAllowInteraction = true;
		/// <summary>
		/// Scratch list shared by every instance; OnCanvasGroupChanged refills it for each
		/// transform and clears it at the end.
		/// </summary>
		private static readonly List<CanvasGroup> _canvasGroupCache = new List<CanvasGroup>();
		
		#region プロパティ
		// 入力を許可するか
		public virtual bool InputDisabled { get; set; }
		// 入力を許可するか（ゲーム用の入力に制限はつかず、UI全般からの入力を管理するプロパティ）
		public virtual bool IsInteractable { get { return (!InputDisabled && isGroupAllowInteraction); } }
		#endregion
		
		#region メソッド
		public void OnItemInitialize(ScriptListItem listItem)
		{
			if( initializeItemCallback != null )
			{
				initializeItemCallback.Call( listItem );
			}
		}

		public void OnPointerClickHandler( ScriptListItem listItem, Zenlavan.ListItemData itemData )
		{
			if( !IsInteractable ) {return;}
			if( onPointerClickCallback != null )
			{
				onPointerClickCallback.Call( listItem, itemData );
			}
		}

		public void OnItemDataChanged( ScriptListItem listItem, Zenlavan.ListItemData itemData )
		{
			if( itemDataChangedCallback != null )
			{
				itemDataChangedCallback.Call( listItem, itemData );
			}
		}

		public void SetInitializeItemCallback( Zenlavan.ScriptModule module, string funcName)
		{
			initializeItemCallback = makeBindFunction( module, funcName );
		}

		public void SetInitializeItemCallback( Zenlavan.BindFunction bindFunc )
		{
			initializeItemCallback = bindFunc;
		}

		public void SetItemDataChangedCallback( Zenlavan.ScriptModule module, string funcName)
		{
			itemDataChangedCallback = makeBindFunction( module, funcName );
		}

		public void SetItemDataChangedCallback( Zenlavan.BindFunction bindFunc )
		{
			itemDataChangedCallback = bindFunc;
		}

		public void SetPointerClickCallback( Zenlavan.ScriptModule module, string funcName)
		{
			onPointerClickCallback = makeBindFunction( module, funcName );
		}

		public void SetPointerClickCallback( Zenlavan.BindFunction bindFunc )
		{
			onPointerClickCallback = bindFunc;
		}

		/// <summary>
		/// Returns null when module is null or funcName is null or empty, so the module-and-name
		/// setters then clear the callback instead of keeping the old one.
		/// </summary>
		protected Zenlavan.BindFunction makeBindFunction( Zenlavan.ScriptModule module, string funcName)
		{
			Zenlavan.BindFunction result = null;
			if( module != null && !string.IsNullOrEmpty( funcName ) )
			{
				result = new Zenlavan.BindFunction( module, funcName );
			}

			return result;
		}
		protected virtual void Start()
		{
			OnCanvasGroupChanged();
		}

		protected virtual void OnCanvasGroupChanged()
		{
			// CanvasGroupを遡って検索し、一番外側からadjustCanvasGroup()を呼んで
			// isGroupAllowInteraction（CanvasGroup単位でのインタラクション可否）を調整していく
			bool isGroupAllowInteraction = true;
			// Walks from this object up to the scene root. For example, if parent A has an
			// interactable group, grandparent B a non-interactable one, and B's parent C a group
			// with ignoreParentGroups, the walk passes A, sets false at B and stops there, so C is
			// never read and the result is false.
			for( Transform trans = cachedTransform; null != trans; trans = trans.parent )
			{
				// このtransformにアタッチされているCanvasGroupをすべて取得（complexなアセットは複数個ついていたりするので複数個取る）
				trans.GetComponents<CanvasGroup>( _canvasGroupCache );
				bool isAdjusted = false;
				// 取得したCanvasGroupをすべて調整していく（ほとんどは0個か1個）
				for( int i = 0; i < _canvasGroupCache.Count; ++i)
				{
					if(  !_canvasGroupCache[i].interactable )
					{
						isGroupAllowInteraction = false;
						isAdjusted = true;
					}
					// A group that ignores parent groups ends the walk even when it is
					// interactable, so groups above it cannot block interaction.
					if( _canvasGroupCache[i].ignoreParentGroups ) {isAdjusted = true;}
				}
				// 調整済み（ignoreParentGroups==true）だった場合はそこで調整終了
				if(isAdjusted){break;}
			}
			if( isGroupAllowInteraction != this.isGroupAllowInteraction )
			{
				this.isGroupAllowInteraction = isGroupAllowInteraction;
			}

			_canvasGroupCache.Clear();
		}
		#endregion
	}
}
