// Stands in for NGUI: UILabel, a text widget that keeps its text.
public class UILabel : UIWidget
{
	public string text = "";
}
