// Stands in for NGUI: UIGrid, which lays out its children (no layout is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			list.Add(transform.GetChild(i));
		return list;
	}
}
