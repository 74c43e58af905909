// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CPrg2
{
	public class F
	{
		public const uint _2D_MODE = 0x00000100u;
	}
}
