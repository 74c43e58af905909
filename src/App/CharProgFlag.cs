// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharProgFlag
	{
		public const uint THROWAFTER = 0x02000000u;
		public const uint AIRNOW = 0x00010000u;
		public const uint FINISH_TAKTKICK = 0x01000000u;
	}
}
