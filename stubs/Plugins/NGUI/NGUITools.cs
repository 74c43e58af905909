// Stands in for NGUI: NGUITools.
using UnityEngine;

public static class NGUITools
{
	// The component on the object or its nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : go.GetComponentInParent<T>();
	}
}
