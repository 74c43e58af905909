// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class EnemyDefine
{
	public class F
	{
		public const uint IS_ENEMY = 0x00000040u;
	}
}
