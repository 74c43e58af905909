// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class PLAYSTATE
{
	public const uint UPDATE = 0x00000002u;
	public const uint INACTION = 0x00000020u;
	public const uint DEAD_WAIT = 0x00001000u;
}
