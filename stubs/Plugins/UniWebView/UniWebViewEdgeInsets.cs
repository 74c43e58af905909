// Stands in for UniWebView: UniWebViewEdgeInsets, the web view's distances from the screen edges.
public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
	}
}
