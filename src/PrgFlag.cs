// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class PrgFlag
{
	public const uint RASTER_COLLISION = 0x00800000u;
	public const uint FIXHP_AIRPLAY = 0x10000000u;
}
