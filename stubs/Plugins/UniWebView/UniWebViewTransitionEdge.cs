// Stands in for UniWebView: UniWebViewTransitionEdge.
public enum UniWebViewTransitionEdge
{
	None,
}
