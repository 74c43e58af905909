// Stands in for UniWebView, a native web view. No page is shown: a load fails at once, as in a web
// view with no network.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public event LoadCompleteDelegate OnLoadComplete;
	public UniWebViewEdgeInsets insets;

	public void Load(string url)
	{
		if (OnLoadComplete != null)
			OnLoadComplete(this, false, "The Internet connection appears to be offline.");
	}

	public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
	}

	public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
	}
}
