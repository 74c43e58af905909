// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class PLAYSTATE
{
	public const uint UPDATE = 0x00000002u;
	public const uint INACTION = 0x00000200u;
	public const uint DEAD_WAIT = 0x00001000u;
}
