// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class CPrg2
{
	public class F
	{
		public const uint _2D_MODE = 0x00400000u;
	}
}
