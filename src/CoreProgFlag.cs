// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class CoreProgFlag
{
	public const uint CPF_TAKEON = ChrDefine.PRGF.TAKEON;
	public const uint CPF_FALLING = ChrDefine.PRGF.FALL;
	public const uint CPF_JUMPING = 0x00004000u;
	public const uint CPF_JUMP_ORDER = 0x00000020u;
	public const uint CPF_VIBS_STICK = 0x00000020u;
	public const uint CPF_DESCENDING = 0x08000000u;
}
