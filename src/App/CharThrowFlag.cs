// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharThrowFlag
	{
		public const uint GROUND = AtkCtrl.THRF_THROWGROUND;
		public const uint DAMAGE = 0x00000002u;
		public const uint DAMAGE_NG = 0x00000010u;
		public const uint FOR_CONTINUAL = 0x00000020u;
		public const uint AIR = 0x00000040u;
		public const uint DAME_NODOWN = 0x00000080u;
		public const uint DAME_NOAIR = 0x00000100u;
		public const uint FOR_SAME = 0x00000200u;
		public const uint FOR_STIFFGUARD = 0x00000400u;
		public const uint FOR_THROUGH = 0x80000000u;
	}
}
