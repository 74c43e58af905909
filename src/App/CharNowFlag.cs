// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharNowFlag
	{
		public const uint IGNORE_DAMAGE_ALL = ChrDefine.NOTF.DMG;
		public const uint IGNORE_DAMAGE_THROW = ChrDefine.NOTF.TDMG;
		public const uint DOWN = 0x00000002u;
	}
}
