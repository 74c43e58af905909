// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CharacterAbility
{
	public class eFLAG
	{
		public const uint NO_DEAD = ChrDefine.ABLF.UNDEAD;
		public const uint RETURN_LIFE = ChrDefine.ABLF.LIFERECOVER;
		public const uint NO_GAUGE = ChrDefine.ABLF.GAUGEFREE;
		public const uint GUARD_NATURE = 0x00000010u;
	}
	public class eFLAG2
	{
		public const uint NO_AIR_ATTACK = 0x00000001u;
		public const uint NO_GAUGE_UP = ChrDefine.AB2F.NGAUGEADD;
		public const uint NO_GAUGE_DOWN = ChrDefine.AB2F.NGAUGESUB;
	}
}
