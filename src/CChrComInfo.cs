// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CChrComInfo
{
	public const uint CHRF_FORCED_RETREAT = 0x00000040u;
}
