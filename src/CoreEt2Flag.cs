// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CoreEt2Flag
{
	public const uint CEF2_BUFF_INIT_FLG = 0x00000001u;
	public const uint CEF2_JUMPRENDO = 0x00000002u;
}
