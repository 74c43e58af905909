// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class EnemyDefine
{
	public class F
	{
		public const uint IS_ENEMY = 0x00000040u;
	}
}
