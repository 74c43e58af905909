// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class ChrAnmFlag
{
	public const uint TAIL_SCALE_UP = 0x00000004u;
}
