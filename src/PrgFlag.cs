// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class PrgFlag
{
	public const uint RASTER_COLLISION = 0x00000020u;
	public const uint FIXHP_AIRPLAY = 0x00000400u;
}
