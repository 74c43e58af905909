// Stands in for NGUI: UISprite, a sprite widget (nothing is drawn).
public class UISprite : UIWidget
{
}
