/*
 * Rebuilds mList from AppSystem.getSoundFiles for "Sound/SE" when the SearchSound context-menu
 * entry on mList is chosen in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SEのサウンドファイル一覧を取得する。
/// </summary>
public class SndLoadList : MonoBehaviour
{
	[ContextMenuItem("SearchSound", "SearchSound")]
	public List<string> mList = new List<string>();

	void SearchSound()
	{
		mList.Clear();

		string[]	buf;
		AppSystem.getSoundFiles("Sound/SE", out buf);
		for(int i = 0; i < buf.Length; i++)
			mList.Add(buf[i]);
	}
}
