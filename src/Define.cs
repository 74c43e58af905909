// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class Define
{
	public class eANMF
	{
		public const uint SKILL_CHAIN_MODE = 0x00002000u;
	}
	public class eCHRF
	{
		public const uint ATUO_PLAY = 0x00000800u;
	}
	public class File
	{
		public const float DEFAULT_THROT_RATE = 1.0f;
	}
}
