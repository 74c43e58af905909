// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharStatusFlag
	{
		public const uint DUMMY = 0x00000080u;
	}
}
