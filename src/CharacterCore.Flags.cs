/*
 * Gives names to bit masks that are set and tested on the characters' flag words, grouped by word
 * in nested classes, along with motion numbers and pad buttons. Names that reference ChrDefine or
 * PadCore stay equal to those values. Within one class, several names often share a value, so a
 * test with one name also matches a bit that was set through the other.
 */
using UnityEngine;

// Flag words of the characters (mAnmF, mPrgF ...): names that ChrDefine (or AtkCtrl) holds point there; the others keep off the bits that other names set, or test, on the same word.
public partial class CharacterCore : MonoBehaviour
{
	public const uint ANMF_BASE_DEFENSE = 0x00000080u;
	/// <summary>
	/// ANMF_EXEC_TO_NEXTFRAME and ANMF_TRANS_CONVERT_ADJUST_POSROT are both 0x00000400, so on the
	/// same word, setting either one makes both tests true.
	/// </summary>
	public const uint ANMF_EXEC_TO_NEXTFRAME = 0x00000400u;
	public const uint ANMF_TRANS_CONVERT_ADJUST_POSROT = 0x00000400u;
	public const uint AN2F_ALLOW_TRIGGER_EFFECT = 0x00000040u;
	public const uint ET2F_ALWAYS_INTERRUPT = 0x00080000u;
	public const uint NO2F_EDT_STD_MOVESTOP = 0x00000002u;
	public const uint NOTF_PDT_COLLI_BLASTSMASH = 0x00400000u;
	public const uint NOTF_PRG_MOTIONQWIERING_CONTINUEQWIERING = 0x00008000u;
	/// <summary>
	/// PRGF_EXEC_MOTIONCANDO and PRGF_EXEC_MOTIONQWIERING are both 0x00000020 and cannot be told
	/// apart on one word.
	/// </summary>
	public const uint PRGF_EXEC_MOTIONCANDO = 0x00000020u;
	public const uint PRGF_EXEC_MOTIONQWIERING = 0x00000020u;
	public class NOTF
	{
		/// <summary>
		/// USE_q, USE_e, USE_u, USE_ESCAPE and WAKEUP_AUTOMOVE all hold 0x00000100. USE_i and USE_o
		/// are separate bits at 0x1000 and 0x2000.
		/// </summary>
		public const uint USE_q = 0x00000100u;
		public const uint USE_e = 0x00000100u;
		/// <summary>
		/// GRABBED and MOVING take the two lowest bits, 0x1 and 0x2.
		/// </summary>
		public const uint GRABBED = 0x00000001u;
		public const uint WAKEUP_AUTOMOVE = 0x00000100u;
		public const uint USE_u = 0x00000100u;
		public const uint USE_i = 0x00001000u;
		public const uint USE_o = 0x00002000u;
		public const uint MOVING = 0x00000002u;
		public const uint LANDING = 0x00010000u;
		public const uint TOUCH_WALL = 0x00020000u;
		public const uint USE_ESCAPE = 0x00000100u;
	}
	public class ANMF
	{
		/// <summary>
		/// Pairs in this class share bits: BLOW and ATTACK_S are 0x200, DAMAGE_DOWN_LOOP and
		/// GRABROUND_XX are 0x2000, UTUBUSE_TIME_XX and DAMAGE_FLYAWAY_ALL are 0x8000,
		/// DAMAGE_GRAPPLE and GRABBED_XX are 0x10000, DAMAGE_NOACT and DAMAGE_XX are 0x400000, and
		/// ATTACK_SPECIAL and HP_TUTUKI are 0x800000.
		/// </summary>
		public const uint BLOW = 0x00000200u;
		public const uint PUNCH_XX = 0x00000010u;
		public const uint DAMAGE_DOWN_LOOP = 0x00002000u;
		public const uint DAMAGE_NOACT = 0x00400000u;
		public const uint UTUBUSE_TIME_XX = 0x00008000u;
		public const uint ATTACK_S = 0x00000200u;
		public const uint GRABROUND_XX = 0x00002000u;
		public const uint DAMAGE_FLYAWAY_ALL = 0x00008000u;
		public const uint DAMAGE_GRAPPLE = 0x00010000u;
		public const uint GRABBED_XX = 0x00010000u;
		public const uint DAMAGE_XX = 0x00400000u;
		public const uint ATTACK_SPECIAL = 0x00800000u;
		public const uint GRAB_XX = 0x01000000u;
		public const uint HP_TUTUKI = 0x00800000u;
		public const uint JAIR_XX = 0x04000000u;
		public const uint DAMAGE_DOWN = 0x08000000u;
	}
	public class PRGF
	{
		public const uint AIR = 0x00000400u;
		/// <summary>
		/// PUSH_RECALC is 0x1000 and PUSH_RECALC_EXEC is 0x20, so these are two separate bits
		/// despite the shared prefix.
		/// </summary>
		public const uint PUSH_RECALC = 0x00001000u;
		public const uint PUSH_RECALC_EXEC = 0x00000020u;
	}
	public class ETCF
	{
		/// <summary>
		/// CONTORL_e and CONTORL_c are the same bit, 0x8.
		/// </summary>
		public const uint CONTORL_e = 0x00000008u;
		public const uint CONTORL_c = 0x00000008u;
		public const uint DMG_SP_ARMOR = 0x00000080u;
		public const uint NODMG_HEIGHT_CHECK = 0x00000800u;
		/// <summary>
		/// GUARD_DMG_DOWN and STANCE_CHARGED are the top two bits of the word, 30 and 31.
		/// </summary>
		public const uint GUARD_DMG_DOWN = 0x40000000u;
		public const uint STANCE_CHARGED = 0x80000000u;
	}
	public class NO2F
	{
		public const uint E_ATTACK_GRAPPLE_NODED_OFF = 0x00000004u;
	}
	public class eAnmF
	{
		public const uint NETWORK_NORECEIVE = 0x00000010u;
		/// <summary>
		/// POS_INTERPORATE, IMPORT, AOMUKE, DOWN_UTUBUSE and FADE_ALPHA_RIM all hold 0x00000400.
		/// </summary>
		public const uint POS_INTERPORATE = 0x00000400u;
		public const uint IMPORT = 0x00000400u;
		public const uint AOMUKE = 0x00000400u;
		public const uint DOWN_UTUBUSE = 0x00000400u;
		public const uint FADE_ALPHA_RIM = 0x00000400u;
	}
	public class eEtcF
	{
		/// <summary>
		/// SEE_AIRDOWN and DOWN_BOUND_EFFECT share 0x8.
		/// </summary>
		public const uint SEE_AIRDOWN = 0x00000008u;
		public const uint DOWN_BOUND_EFFECT = 0x00000008u;
		public const uint SEE_THROW = 0x00000080u;
		public const uint SEE_CHRDOWN = 0x00001000u;
		public const uint SEE_COLLI_ATTACHED = 0x00002000u;
	}
	public class eNotF
	{
		public const uint THROW = 0x00000002u;
		/// <summary>
		/// TDOWN follows ChrDefine's value, so changing it there also changes it here.
		/// </summary>
		public const uint TDOWN = ChrDefine.NOTF.TDOWN;
		public const uint BODYUP = 0x00000100u;
		public const uint SHADOW = 0x00080000u;
	}
	public class ePrgF
	{
		public const uint GROUND_FORCE = 0x00000020u;
		public const uint DEAD = 0x00020000u;
	}
	public class eNo2F
	{
		public const uint SEE_ACTION_PRG = 0x00000001u;
		public const uint DMG_SET_CHARACTER = 0x00000020u;
		public const uint SEE_ACTION = 0x00000040u;
		public const uint DMG_SET_ONESELF = 0x00000080u;
	}
	public class eEt2F
	{
		public const uint SEE_DAMAGE = 0x00000004u;
		public const uint DMG_SET_CHR = 0x00000200u;
	}
	public class eChrF
	{
		public const uint LEADER = 0x20000000u;
		/// <summary>
		/// DEAD comes from ChrDefine. DEAD_DOWNFLAG and DEAD_DOWNFLAG_EDGE are the neighbouring
		/// bits 15 and 16.
		/// </summary>
		public const uint DEAD = ChrDefine.CHRF.DEAD;
		public const uint CPU = 0x00000080u;
		public const uint CHANGE_ANIM = 0x00002000u;
		public const uint SYSTEM_NORECEIVE = 0x00004000u;
		public const uint DEAD_DOWNFLAG = 0x00008000u;
		public const uint DEAD_DOWNFLAG_EDGE = 0x00010000u;
	}
	public class eDmgF
	{
		public const uint ETC06 = 0x00000008u;
	}
	public class eANMF
	{
		/// <summary>
		/// TAKEON and BLOWAWAY share 0x200, GUARD_INPUT and ATK_COUNTER share 0x2000, and
		/// AI_COMVOID and ATTACK_INPUT share 0x8000. FLOAT, ATTACK and DOWN come from ChrDefine.
		/// </summary>
		public const uint AIR = 0x00000010u;
		public const uint TAKEON_INPUT = 0x08000000u;
		public const uint FLOAT = ChrDefine.ANMF.FLOAT;
		public const uint GUARD_INPUT = 0x00002000u;
		public const uint TAKEON = 0x00000200u;
		public const uint ATTACK = ChrDefine.ANMF.ATTACK;
		public const uint AI_COMVOID = 0x00008000u;
		public const uint REQ_ATTACK = 0x00010000u;
		public const uint DOWN = ChrDefine.ANMF.DOWN;
		public const uint ATK_COUNTER = 0x00002000u;
		public const uint ATTACK_INPUT = 0x00008000u;
		public const uint DEAD = 0x00400000u;
		public const uint SERIFU = 0x00800000u;
		public const uint MOVE_AIR = 0x01000000u;
		public const uint BLOWAWAY = 0x00000200u;
		public const uint ATTACK_CTL = 0x04000000u;
		public const uint VALID = 0x00000400u;
	}
	public class eDMGF
	{
		public const uint BLOWAWAY_OFF = 0x00000002u;
		/// <summary>
		/// FORCED_DOWN and NDAM_UKEMI take ChrDefine's DMGF values, and the other names here are
		/// literals.
		/// </summary>
		public const uint FORCED_DOWN = ChrDefine.DMGF.DOWN;
		public const uint DMGSET_LR_AVOIDANCE = 0x00020000u;
		public const uint BLOWAWAY = 0x00002000u;
		public const uint DMGSET = 0x00100000u;
		public const uint PUSH = 0x00004000u;
		public const uint NDAM_UKEMI = ChrDefine.DMGF.NOUKEMI;
		public const uint FORCE_GUARD = 0x00010000u;
	}
	public class eET2F
	{
		public const uint RESULT_STANDUP = 0x00000008u;
		public const uint SPATK_CANCEL = 0x00000800u;
		public const uint TAKEON_PLAY = 0x00001000u;
		public const uint NOMALUKEMI_WAIT = 0x00002000u;
		public const uint DMGSET_COMPLETE = 0x00004000u;
		public const uint GUARD_WAIT = 0x00008000u;
		public const uint USE_KENGEKI_RATE = 0x00010000u;
		/// <summary>
		/// NORMAL_CANCEL is the one name in this class taken from ChrDefine.
		/// </summary>
		public const uint NORMAL_CANCEL = ChrDefine.ET2F.NORMALCANCEL;
	}
	public class eETCF
	{
		/// <summary>
		/// The two down postures take their values from ChrDefine's ETCF.
		/// </summary>
		public const uint DOWN_AOMUKE = ChrDefine.ETCF.AOMUKE;
		public const uint DOWN_UTUBUSE = ChrDefine.ETCF.UTUBUSE;
		public const uint FAINT = 0x00000200u;
		public const uint TAKEON_PLAY = 0x00000800u;
		public const uint TAKEOFF_OK = 0x00008000u;
		public const uint TAKEOFF_PLAY = 0x00020000u;
		public const uint TAKEON_OK = 0x00040000u;
		public const uint GUARD_UP = 0x00080000u;
		public const uint GUARDBREAK = 0x00200000u;
	}
	public class eNO2F
	{
		public const uint INVINCIBLE = 0x00000008u;
	}
	public class eNOTF
	{
		public const uint TAKEON_OK = 0x00000100u;
		public const uint ABL_STIFF_ACT = 0x80000000u;
		/// <summary>
		/// STOPMOVE and TAKEON_NG come from ChrDefine's NOTF, and the other names are literals.
		/// </summary>
		public const uint STOPMOVE_ACTION = 0x00000001u;
		public const uint STOPMOVE = ChrDefine.NOTF.MOVE;
		public const uint ABL_STOPMOVE = 0x20000000u;
		public const uint DOWN = 0x40000000u;
		public const uint TAKEON_NG = ChrDefine.NOTF.TAKEON;
	}
	public class ePR2F
	{
		public const uint SOUSAI = ChrDefine.PR2F.SOUSAI;
		public const uint DOWN_RISE = 0x00000004u;
	}
	public class ePRGF
	{
		/// <summary>
		/// hTAKEON and iUPDATE share 0x20. GUARD_BREAK, iDMG and iGUARD come from ChrDefine.
		/// </summary>
		public const uint hTAKEON = 0x00000020u;
		public const uint ATK_F = 0x00001000u;
		public const uint GUARD_BREAK = ChrDefine.PRGF.GUARDCRASH;
		public const uint STIFF_END = 0x00002000u;
		public const uint iDMG = ChrDefine.PRGF.DAMAGE;
		public const uint GROUND = 0x80000000u;
		public const uint iTAKEON = 0x01000000u;
		public const uint EARUKE_STATE = 0x00010000u;
		public const uint iGUARD = ChrDefine.PRGF.GUARD;
		public const uint GUARD_NOEFT = 0x00000400u;
		public const uint iUPDATE = 0x00000020u;
		public const uint hUPDATE = 0x08000000u;
		public const uint CM_START_FRAME = 0x10000000u;
		public const uint CM_END_FRAME = 0x40000000u;
	}
	public class eAN2F
	{
		public const uint SOUSAIOK = 0x00000001u;
	}
	public class ePRG
	{
		/// <summary>
		/// FLOAT_MOTION and SHIELHIT share 0x20, and GRAB_OK and JUMP share 0x80000000. FALL comes
		/// from ChrDefine.
		/// </summary>
		public const uint FALL = ChrDefine.PRGF.FALL;
		public const uint SYS_PLAYER = 0x00010000u;
		public const uint MUTEKI_TIME_241F = 0x00008000u;
		public const uint NOT_GAUGE = 0x00020000u;
		public const uint GRANP_CHAIN = 0x20000000u;
		public const uint FLOAT_MOTION = 0x00000020u;
		public const uint GRAB_OK = 0x80000000u;
		public const uint SHIELHIT = 0x00000020u;
		public const uint GRABCHAIN = 0x01000000u;
		public const uint GRANP = 0x02000000u;
		public const uint JUMP = 0x80000000u;
	}
	public class ePR2
	{
		/// <summary>
		/// HIT_STOP follows ChrDefine's HITSTOP.
		/// </summary>
		public const uint HIT_STOP = ChrDefine.PR2F.HITSTOP;
		public const uint HIT = 0x00000020u;
		public const uint WEAK_END = 0x00020000u;
	}

	// モーション番号(convMotNoToChr)
	public class MOTNO_SEL
	{
		/// <summary>
		/// Each value is 1998 plus the number after G, so G1 is 1999, G15 is 2013 and G23 is 2021.
		/// </summary>
		public const int G1_WALK_START = 1999;
		public const int G2_WALK_LOOP = 2000;
		public const int G3_WALK_STOP = 2001;
		public const int G15_STEP = 2013;
		public const int G16_STEP_END = 2014;
		public const int G18_STEP_AIR = 2016;
		public const int G20_SHUFFLE_F = 2018;
		public const int G21_SHUFFLE_B = 2019;
		public const int G22_SHUFFLE_R = 2020;
		public const int G23_SHUFFLE_L = 2021;
	}

	// 入力ボタン(PadCore.coreButton)
	public enum ePAD
	{
		/// <summary>
		/// ENFUSEN uses the escape button, the same one that CharacterController2.MASK_SWIPE takes.
		/// </summary>
		ENFUSEN = PadCore.coreButton.isEscape,
		BURST = PadCore.coreButton.isBurst,
	}
}
