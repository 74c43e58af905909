// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class CCharDefine
{
	public class F
	{
		public const uint TARGET_DISTANCE_SLOW_MOVE = 0x00000100u;
	}
}
