// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public class AnmDefine
{
	/// <summary>
	/// Stands outside the nested classes; the same value appears as eAnimF.NOHIT_VIYER, eAnimF.UI
	/// and eProcess.JUMPOLD.
	/// </summary>
	public const uint ETCF_MATSRCATK = 0x04000000u;
	/// <summary>
	/// Values written in hex are fixed here, while the others follow ChrDefine.ANMF, so a change
	/// there moves them too.
	/// </summary>
	public class eAnimF
	{
		public const uint WIN = 0x00000200u;
		public const uint AVOID = 0x00010000u;
		/// <summary>
		/// Same bit as WIN, so setting either one sets the other and a test of one also matches the
		/// other.
		/// </summary>
		public const uint AIR = 0x00000200u;
		public const uint JUMP = ChrDefine.ANMF.JUMP;
		public const uint LAST_FRAME = 0x00000010u;
		/// <summary>
		/// Same bit as LAST_FRAME; the two cannot be told apart on one word.
		/// </summary>
		public const uint FALLDMG = 0x00000010u;
		public const uint INIT = 0x01000000u;
		public const uint TAKEON = 0x00002000u;
		public const uint ATTACK = ChrDefine.ANMF.ATTACK;
		public const uint YOROJIN = 0x00008000u;
		// anmInit clears ChrDefine.ANMF.ANMCLEAR
		public const uint NOACT = ChrDefine.ANMF.TURN;
		public const uint DAMAGE = ChrDefine.ANMF.DAMAGE;
		public const uint KENGEKI = 0x00400000u;
		public const uint ATKACT2 = 0x00800000u;
		// the guard: keeps anmUpdateIdle from asking for the guard's stand again while it is held
		public const uint CATCH = ChrDefine.ANMF.GUARD;
		public const uint APPROACH = ChrDefine.ANMF.APPROACH;
		public const uint NOHIT_VIYER = 0x04000000u;
		public const uint DUMMY_CATCH = 0x08000000u;
		/// <summary>
		/// Same bit as NOHIT_VIYER above.
		/// </summary>
		public const uint UI = 0x04000000u;
		public const uint ESCAPE = ChrDefine.ANMF.ESCAPE;
	}
	/// <summary>
	/// WALLCRASH alone follows ChrDefine.PRGF; the rest are fixed values.
	/// </summary>
	public class eProcess
	{
		public const uint EME_JUST = 0x01000000u;
		public const uint CATCH = 0x02000000u;
		public const uint ONGROUND = 0x20000000u;
		public const uint ARMAMENT = 0x00000400u;
		public const uint HITSTOP = 0x00000800u;
		public const uint WALLCRASH = ChrDefine.PRGF.KABE;
		public const uint INPUT_ESCAPE = 0x00000020u;
		public const uint ATKMODE = 0x00008000u;
		public const uint THROW = 0x00001000u;
		public const uint THROWESCAPE = 0x00080000u;
		public const uint CANNOTESCAPE = 0x00100000u;
		public const uint REQ_ATTACK = 0x00800000u;
		public const uint JUMPOLD = 0x04000000u;
		public const uint JUMP_EDGE = 0x08000000u;
		public const uint POSITION_LOCK = 0x10000000u;
		public const uint ANYTIIME_ATTACK = 0x00010000u;
	}
	/// <summary>
	/// DEAD, INERT and AUTO follow ChrDefine.CHRF; DSHLK, RENZOK and CHRINIT are fixed.
	/// </summary>
	public class eChrF
	{
		public const uint DSHLK = 0x10000000u;
		public const uint DEAD = ChrDefine.CHRF.DEAD;
		// INERT and AUTO: ChrDefine.CHRF.ANMCLEAR, which anmInit clears; ANMCHG forces the next animReq
		public const uint INERT = ChrDefine.CHRF.ANMCHG;
		public const uint RENZOK = 0x00000800u;
		public const uint AUTO = ChrDefine.CHRF.ANMSTARTORDER;
		public const uint CHRINIT = 0x80000000u;
	}
	public class eAn2F
	{
		// anmInit clears each word's ANMCLEAR on a change of animation: these seven are the bits of ChrDefine.AN2F.ANMCLEAR
		public const uint ATKSPD = ChrDefine.AN2F.BATTLEWIN;
		public const uint ESCAPE_OUT = ChrDefine.AN2F.JUSTGUARD;
		public const uint ESCAPE_IN = ChrDefine.AN2F.SOUSAI;
		public const uint ESCAPE_AIR = ChrDefine.AN2F.GUARDSUCCESS;
		public const uint REVENGE_A = ChrDefine.AN2F.RUSHTIME;
		public const uint REVENGE_B = ChrDefine.AN2F.KENKIRELASE;
		public const uint ATKSPEED_SLOWLIGHT = ChrDefine.AN2F.TARGET_MOVE;
		/// <summary>
		/// A fixed value and not one of the seven; if it shared a bit of ChrDefine.AN2F.ANMCLEAR,
		/// anmInit would clear it on each change of animation.
		/// </summary>
		public const uint SPDASHOLD = 0x00040000u;
	}
	public class eEtcF
	{
		public const uint THROW_NOCANCEL = 0x00000200u;
		public const uint NOATKCHR = 0x00020000u;
		/// <summary>
		/// CATCHATK also names different values in eEt2F and eNotF; each is a bit of its own word.
		/// </summary>
		public const uint CATCHATK = 0x00040000u;
		public const uint THROW_ATK = 0x20000000u;
		public const uint THROW_SRAMBLEACT = 0x00200000u;
		public const uint YACL_PERSEVERANCE = 0x00400000u;
		public const uint THROW_DMG = 0x00000010u;
		public const uint NOJUMP_CHK = 0x01000000u;
	}
	/// <summary>
	/// JUMP_CANCEL follows ChrDefine.ET2F, and FORCE_TARGET takes the top bit of the uint.
	/// </summary>
	public class eEt2F
	{
		public const uint THROW_EXTEND = 0x00000001u;
		public const uint THROW_3STEPOK = 0x00000002u;
		public const uint CATCHATK = 0x00000040u;
		public const uint THROW_FOLLOWING = 0x00000080u;
		public const uint LEVER_TURN = 0x08000000u;
		public const uint JUMP_CANCEL = ChrDefine.ET2F.JUMPCANCEL;
		public const uint FORCE_TARGET = 0x80000000u;
	}
	/// <summary>
	/// All three damage bits are fixed values.
	/// </summary>
	public class eDMGF
	{
		public const uint COMBOATK = 0x00800000u;
		public const uint WIND_IN = 0x00080000u;
		public const uint IDLE_DISABLE = 0x00000001u;
	}
	public class eNotF
	{
		public const uint NOZIGZAG = 0x00000001u;
		/// <summary>
		/// LOCKON, SOUSAINOW and CATCHATK share this one bit, so setting any of them sets all
		/// three.
		/// </summary>
		public const uint LOCKON = 0x00000100u;
		public const uint SOUSAINOW = 0x00000100u;
		public const uint CATCHATK = 0x00000100u;
		public const uint WARNINGINPUT = 0x00040000u;
		public const uint INITIAL_NOH = 0x10000000u;
		public const uint AIRDEFENSE = 0x40000000u;
	}
	public class eNo2F
	{
		public const uint GROUND = 0x00040000u;
		public const uint CLASS = 0x00080000u;
		public const uint ROLLING2D = 0x00200000u;
	}
}
