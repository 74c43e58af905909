/*
 * Static configuration and helpers shared by the CPU sequences: difficulty scale, sequence numbers
 * and their priorities, flag bits, random numbers, a frame timer and the shared behaviour
 * database. Difficulty is a static value in the range 0 to DifficultyMax. SetDifficultyType sets
 * it from a preset, AddDifficulty shifts it with clamping, and the range and rate helpers read it
 * without changing it. The DataBase helpers pass straight through to the one CPUDataBase instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CPUSystem
{
	// CPUが押すボタン(PadCore.coreButton のビット、回避は CPUSeqEscapeHell と同じく 4)
	public enum eBUTTON : int
	{
		JUMP = PadCore.coreButton.isAtkA,
	}

	// 難易度タイプ.
    public enum DifficultyType : int
	{
		VERYEASY = 0,
		EASY,
		NORMAL,
		HARD,
		VERYHARD,
	}

	// 難易度.
    public static readonly int[] DefDifficulty = new int[]
	{
		1024*4	,	//   6 %
		1024*16	,	//  25 %
		1024*32	,	//  50 %
		1024*48	,	//  75 %
		1024*60	,	//  94 %
	};
	
	// 優先順位格納.
    public static readonly int[] DefPriority = new int[]
	{
		-1			, //   NONE
		(int)int.MaxValue		, //   Idle
		(0x100*1)	, //   Independent
		(0xffff)	, //   EscapeHell
		(0x100*16)	, //   Damage
		(0x100*17)	, //   Down
		(0x100*8)	, //   EnemyAttack
		(0x100*9)	, //   EnemyDown
		(0x100*12)	, //   PathMove
		(0x100*12)	, //   DestinationMove
	};


	// 難易度.
	public static int		Difficulty = DefDifficulty[(int)DifficultyType.NORMAL];
    /// <summary>
    /// Upper bound of the difficulty scale. The presets above and the clamp in AddDifficulty are
    /// measured against it.
    /// </summary>
    public static readonly int DifficultyMax = 0xffff;	// 100 %
    public static readonly int NoLimit = 0xffff;	// 無限

	// 数字.
    public enum PadType : int
	{
		ATTACK_NORMAL = 0,	// 通常攻撃.
		ATTACK_SKILL_00,	// スキル攻撃.
		ATTACK_SKILL_01,	// スキル攻撃.
		ATTACK_SKILL_02,	// スキル攻撃.
		ATTACK_EX_SKILL,	// エクストラスキル.
		ESCAPE_FRONT,		// 避け前.
		ESCAPE_BEHIND,		// 避け後ろ.
		ESCAPE_LEFT,		// 避け左.
		ESCAPE_RIGHT,		// 避け右.
		WAIT_SECOND_1,		// 待ちパターン1.
	};

	// シーケンス番号.
    public enum eSEQ : int
	{
		NONE = 0,
		Idle,		// アイドリング.
		Independent,		// 独立アクション.

		/// <summary>
		/// The common sequences from NONE to DestinationMove line up one-to-one with the entries of
		/// DefPriority, so both lists have to change together.
		/// </summary>
		EscapeHell,		// 奈落回避.

		Damage,				// 攻撃被弾.
		Down,		// 自分がダウンしている.
		EnemyAttack,		// 敵が攻撃ボタンを押して攻撃中(攻撃成功).
		EnemyDown,			// 敵を(ダウン攻撃で)ダウンさせた.
		PathMove,	// ムーブパスで移動.
		DestinationMove,	// ムーブポイントで移動.

		CMN_NUM,				// 共通数.

		CHAR_START = 32,		//!< キャラ固有

		//--------------------
		// HELL用

		ENEMY_START = 1000,	// 敵開始.

		// PL0008
		Independent_PL0008 = ENEMY_START + 1,		// 独立アクション.
		/// <summary>
		/// Each character's block spans eight values, from its Independent_ entry to its Dummy_
		/// entry. Example: PL0008 uses 1001 to 1008 and PL0901 starts at 1009.
		/// </summary>
		Dummy_PL0008 = Independent_PL0008 + 7,

		// PL0901
		Independent_PL0901 = Dummy_PL0008 + 1,		// 独立アクション.
		Dummy_PL0901 = Independent_PL0901 + 7,

		// PL0902
		Independent_PL0902 = Dummy_PL0901 + 1,		// 独立アクション.
		Dummy_PL0902 = Independent_PL0902 + 7,

		// PL0903
		Independent_PL0903 = Dummy_PL0902 + 1,		// 独立アクション.
		Dummy_PL0903 = Independent_PL0903 + 7,

		//--------------------
		// VS用

		// NPC00_ u" 雄牛"
		Independent_Yugeki00 , 

		// NPC00_ u" 警備"
		Independent_Keibi00 , 

		// NPC00_ u" 守護"
		Independent_Syugo00 , 

		// NPC00_ u" 獣"
		Independent_Guru00 , 
		Independent_Guru01 , 

		// NPC00_ u" レア"
		Independent_Rare00 , 

		// NPC00_ u" ボス"
		Independent_Boss00 , 


		/// <summary>
		/// The entries after Dummy_PL0903 continue counting from it, so Independent_Yugeki00 is
		/// 1033.
		/// </summary>
		NUM,
	}

	// ダーティー.
	public struct CPUF
	{
		// 脱出パッド
		public const uint NOACTIVE					= 1 << 0x00;
		public const uint _01						= 1 << 0x01;
		public const uint _02						= 1 << 0x02;
		public const uint _03						= 1 << 0x03;
		public const uint _04						= 1 << 0x04;
		public const uint _05						= 1 << 0x05;
		public const uint _06						= 1 << 0x06;
		public const uint _07						= 1 << 0x07;

		// 緊急立ち上がり.
		public const uint _08						= 1 << 0x08;
		public const uint _09						= 1 << 0x09;
		public const uint _10						= 1 << 0x0a;

		// 敵ダウン攻撃.
		public const uint _11						= 1 << 0x0b;

		// 攻撃成功.
		public const uint _12						= 1 << 0x0c;

		// 落下.
		public const uint _13						= 1 << 0x0d;

		// 着地.
		public const uint _14						= 1 << 0x0e;

		// 自動移動終了.
		public const uint _15						= 1 << 0x0f;	// 手動で切り替える.

		// 攻撃予約.
		public const uint RESERVATION_ATTACK		= 1 << 0x10;

		public const uint SKILL_START_SUCCESS		= 1 << 0x11;	// スキル発動開始ステートがONになった.

		// 状態変更ビット立ち.
		public const uint CHANGE_STATE			= 1 << 0x12;
		public const uint _19						= 1 << 0x13;
		public const uint _20						= 1 << 0x14;
		public const uint _21						= 1 << 0x15;
		public const uint _22						= 1 << 0x16;
		public const uint _23						= 1 << 0x17;
		public const uint _24						= 1 << 0x18;
		public const uint _25						= 1 << 0x19;
		public const uint _26						= 1 << 0x1a;
		public const uint _27						= 1 << 0x1b;
		public const uint _28						= 1 << 0x1c;
		public const uint _29						= 1 << 0x1d;
		public const uint _30						= 1 << 0x1e;
		public const uint _31						= 1u << 0x1f;

		/// <summary>
		/// Groups the four named flags above into one mask.
		/// </summary>
		public const uint INITCLEAR				= (NOACTIVE | RESERVATION_ATTACK | SKILL_START_SUCCESS | CHANGE_STATE);	// 初期化で消すステップ
	}

	// CPU用行動データベース.
	public static CPUDataBase DataBase = new CPUDataBase();

	// デフォルトシークエンス.
    public static void SetDefaultSeqList(List<CPUSystem.eSEQ> List){

		// After this loop the list holds one entry per common sequence number, from NONE up to but
		// not including CMN_NUM, so it can be indexed by eSEQ. NONE and EnemyDown map to Idle.
		List.Clear();
		
        for (CPUSystem.eSEQ n = CPUSystem.eSEQ.NONE; n < CPUSystem.eSEQ.CMN_NUM; n++) {
			
            switch (n){
				case CPUSystem.eSEQ.NONE:
				case CPUSystem.eSEQ.EnemyDown:
					// NONEとEnemyDownは手動アイドルにする.
					List.Add(CPUSystem.eSEQ.Idle);
					break;
				default:
					List.Add(n);
					break;
			}
		}
	}

    //-------------------------------------
	// 難易度.
    public static int SetDifficultyType(DifficultyType type)
    {
		Difficulty = CPUSystem.DefDifficulty[(int)type];
		
		return Difficulty;
	}
	
    //-------------------------------------
	// 難易度をアトしながら難易度を返す.
    public static int AddDifficulty(int add, bool isAdd = true)
    {
		int diff = CPUSystem.Difficulty + add;
		
		// Clamps to the range 0 to DifficultyMax. Example: 32768 plus 40000 gives 65535.
		if (diff < 0){
			diff = 0;
		} else if (diff > CPUSystem.DifficultyMax){
			diff = CPUSystem.DifficultyMax;
		}
		
		// With isAdd false the shifted value is only returned, which lets the helpers below
		// preview an offset.
		if (isAdd){	CPUSystem.Difficulty = diff; }

		return diff;
	}
	
    //-------------------------------------
	// 難易度をアトしながら難易度を指定レンジ範囲で返す.
    public static int GetDifficultyRange(int range, int add = 0)
    {
		int diff = AddDifficulty(add, false);
		// Divides the 65536-step scale into equal bands. Example: range 4 gives bands of 16384,
		// and NORMAL at 32768 falls in band 2.
		int WK = (CPUSystem.DifficultyMax+1)/range;
		return diff / WK;
	}
	
    //-------------------------------------
	// 難易度をアトしながら難易度を指定レンジ範囲で返す1.
    public static float GetDifficultyRate(float min, float max, int add = 0)
    {
		int diff = AddDifficulty(add, false);
		// Example: NORMAL at 32768 gives a rate of about 0.5, so the result lands halfway between
		// min and max.
		float rate = (float)diff/(float)CPUSystem.DifficultyMax;
		return Mathf.Lerp(min, max, rate);
	}

	//-------------------------------------
	// 乱数.
    public static int GetRandom(int min, int max)
    {
        // Unity's integer Range excludes max, so (0, 100) returns 0 to 99.
        return UnityEngine.Random.Range(min, max);
    }
	
    public static float GetRandom(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
	
    //-------------------------------------
	public static float UpdateTime(float time)
    {
        // Counts a timer down by one frame's deltaTime. Callers treat a value below 0.0001 as
        // expired.
        return time - UnityEngine.Time.deltaTime;
    }

	public static void DataBaseReset(){	DataBase.Reset(); }
	
	public static void DataBaseUpdate(){ DataBase.Update(); }
	
	public static CPUDataBaseTarget GetDataBaseTarget(GameObject target){ return DataBase.SetTarget(target); }
	
	public static CPUDataBaseType	GetDataBaseType(int type){ return DataBase.SetType(type); }

}
