// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CCharDefine
{
	public class F
	{
		public const uint TARGET_DISTANCE_SLOW_MOVE = 0x00000001u;
	}
}
