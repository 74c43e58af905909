// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class CoreAnmFlag
{
	public const uint CAF_ATOKU = 0x00000400u;
	public const uint CAF_JUMP_END = 0x08000000u;
}
