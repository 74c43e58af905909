// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CoreAnmFlag
{
	public const uint CAF_ATOKU = 0x00800000u;
	public const uint CAF_JUMP_END = 0x00000400u;
}
