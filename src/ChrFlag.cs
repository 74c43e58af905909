// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class ChrFlag
{
	// 操作するキャラ(CharacterCore.CPUInit: これが無いキャラはCPUが動かす)
	public const uint BOTMODE = ChrDefine.CHRF.PLAYABLE;
}
