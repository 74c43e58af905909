// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CPrg
{
	public class F
	{
		public const uint NO_JUMP_SPACE = 0x00001000u;
		public const uint IS_OUT_STAGE = 0x40000000u;
	}
}
