// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class ChrMotionDefine
{
	public class eFLAG
	{
		public const uint EXCLUDE_MOTION = 0x00000400u;
		public const uint MOVE_STOP = 0x00000400u;
		public const uint CTRL_TAKEONX = 0x00000400u;
	}
	// キャラ別モーション番号(convMotNoToChr)
	public const int CHRMOT_NORMAL_0000 = 0;
	public const int CHRMOT_NORMAL_0005 = 5;
	public const int CHRMOT_NORMAL_0006 = 6;
	public const int CHRMOT_NORMAL_0007 = 7;
	public const int CHRMOT_NORMAL_4000 = 4000;
	public const int CHRMOT_NORMAL_4001 = 4001;
	public const int CHRMOT_NORMAL_4002 = 4002;
	public const int CHRMOT_NORMAL_4003 = 4003;
	// 共通モーション番号(convMotNoToChrCmn)
	public const int CHRCMN_NORMAL_005 = 5;
	public const int CHRCMN_NORMAL_006 = 6;
	public const int CHRCMN_NORMAL_007 = 7;

	// 着地モーション(CHRCTRL_SET_TAKEONTYPE)
	public class eCtrlTakeOnType
	{
		public const int KIRIKOMI_FRONT = 2040;
		public const int BACKENERGY_BUTT = 2041;
	}
}
