/*
 * Gathers the prefab names under the common, stage and UI effect folders into mList, in that
 * order, from an Inspector context-menu action.
 */
using UnityEngine;
using System.Collections.Generic;

public class EftCmnList : MonoBehaviour {
	/// <summary>
	/// Unity's ContextMenuItem puts a right-click entry on the mList field that calls searchEffect
	/// by name. That call clears the list first, so a rerun rebuilds it rather than appending.
	/// </summary>
	[ContextMenuItem("SearchEffect","searchEffect")]

	public List<string>	mList = new List<string>();

	/**
	 * エフェクト検索
	 */
	private void searchEffect(){
		//<!リセット
		mList.Clear();

		{//<!共通エフェクト追加
			string[] names;AppSystem.getPrefabFiles("Effects/Cmn", out names);
			for (int i = 0; i < names.Length; i++){
				mList.Add(names[i]);
			}
		}
		
		{//<!ステージエフェクト追加
			string[] names;AppSystem.getPrefabFiles("Effects/Stage", out names);
			for (int i = 0; i < names.Length; i++){
				mList.Add(names[i]);
			}
		}
		
		{//<!UIエフェクト追加
			string[] names;AppSystem.getPrefabFiles("Effects/UIeffects", out names);
			for (int i = 0; i < names.Length; i++){
				mList.Add(names[i]);
			}
		}
	}

}
