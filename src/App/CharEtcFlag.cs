// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharEtcFlag
	{
		public const uint AFTERTHROW = 0x01000000u;
		public const uint LEVELUP = 0x08000000u;
	}
}
