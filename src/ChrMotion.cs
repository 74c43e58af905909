// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class ChrMotion
{
	public class eAN2
	{
		public const uint SOUSAI = ChrDefine.AN2F.SOUSAI;
		public const uint ASIMOTO_ATC_STOP = 0x00000040u;
	}
}
