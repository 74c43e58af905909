// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
namespace App
{
	public class CharEtcFlag
	{
		public const uint AFTERTHROW = 0x01000000u;
		public const uint LEVELUP = 0x08000000u;
	}
}
