// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
namespace App
{
	public class CharAnimFlag
	{
		public const uint ATHROW = 0x00400000u;
		public const uint FLOATING = ChrDefine.ANMF.FLOAT;
		public const uint BTHROW = 0x00000010u;
		public const uint ATTACK = ChrDefine.ANMF.ATTACK;
		public const uint SKILL = ChrDefine.ANMF.SPATK;
		public const uint GUARD = ChrDefine.ANMF.GUARD;
		public const uint TDOWN_CON = 0x00010000u;
		public const uint STIFFGUARD = 0x00400000u;
		public const uint SHOOT = 0x00010000u;
		public const uint DAMAGE_THROW = 0x08000000u;
	}
}
