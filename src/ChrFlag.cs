// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there.
public class ChrFlag
{
	public const uint BOTMODE = 0x00000004u;
}
