// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class ChrAnmFlag
{
	public const uint TAIL_SCALE_UP = 0x00000010u;
}
