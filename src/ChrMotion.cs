// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class ChrMotion
{
	public class eAN2
	{
		public const uint SOUSAI = ChrDefine.AN2F.SOUSAI;
		public const uint ASIMOTO_ATC_STOP = 0x00080000u;
	}
}
