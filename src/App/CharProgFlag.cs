// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
namespace App
{
	public class CharProgFlag
	{
		public const uint THROWAFTER = 0x00002000u;
		public const uint AIRNOW = 0x00004000u;
		public const uint FINISH_TAKTKICK = 0x04000000u;
	}
}
