// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class AtkDefine
{
	public class eAttackF
	{
		public const uint NODEFENSE = 0x00000004u;
		public const uint ENABLE_JUSTAVOID = 0x00000008u;
	}
}
