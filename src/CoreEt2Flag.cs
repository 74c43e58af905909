// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class CoreEt2Flag
{
	public const uint CEF2_BUFF_INIT_FLG = 0x00000001u;
	public const uint CEF2_JUMPRENDO = 0x00000002u;
}
