// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
namespace App
{
	public class CharStatusFlag
	{
		public const uint DUMMY = 0x00000080u;
	}
}
