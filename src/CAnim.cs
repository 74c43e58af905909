// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CAnim
{
	public class F
	{
		public const uint IS_GROUND_STATUS = 0x00800000u;
		public const uint IS_NOTTING_BIT_ACTIONS = 0x01000000u;
		public const uint UNBOUNDENDY = 0x00400000u;
		public const uint NO_DAMAGE_MOVE = 0x04000000u;
		public const uint IS_JUMP_SPACE = 0x08000000u;
	}
}
