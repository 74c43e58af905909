// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CoreEtcFlag
{
	public const uint CEF_MOVE_STOP = 0x00400000u;
	public const uint CEF_JUMP_EFFECT = 0x00800000u;
	public const uint CEF_LAND_EFFECT = 0x04000000u;
}
