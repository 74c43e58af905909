/*===========================================================================*/
/*!
    @file ShotDefine.cs

    Stg Shotのデータ
*/
/*===========================================================================*/

public class ShotDefine
{
	/////////////////////////////////////////////////
	//ShotData.SheetのColumnのインデックス。Projectによって代わるかもしれん。
	public enum eSHOT_TYPE : int		//Type
	{
		/// <summary>
		/// Values run from 0 to 5; NUM is the count, 6, and UNKNOWN shares that value, so it lies
		/// outside any 0..NUM-1 range.
		/// </summary>
		VULCAN = 0,	
		MISSILE,	
		BEAM,		
		LASER,		
		OPTION,		
		SHIELD,		
		//
		NUM,
		//
		UNKNOWN	= NUM,
	};
	////

	///////////////////////////////////////////
	////構造体
	public struct SHOTF
	{
		/// <summary>
		/// Every constant in these structs is a one-bit uint mask, so flags combine with | into one
		/// uint and are tested with &amp;. In SHOTF, bits 0 through 27 each carry exactly one name.
		/// </summary>
		public const uint   SOUSAICHRATK		= (1 <<  0);
		public const uint	CEILINGHIT			= (1 <<  1);	//天井に当たったら消える
		public const uint	FLOOR				= (1 <<  2);	//床に当たったら消える
		public const uint	HITDIVMAXCONTINUE	= (1 <<  3);	//ヒット回数が制限に達しても消えない
		public const uint	HITALLONEHIT		= (1 <<  4);	//１キャラにつき１回しか当たらない
		public const uint	NONCOLLISIONSHOT	= (1 <<  5);	//移動シミュレートの前に強制ヒット
		public const uint	AIRMOVE				= (1 <<  6);	//空中移動
		public const uint	HITSTOP				= (1 <<  7);	//ヒット時、ストップ処理を行う
		public const uint	HITCHECKONLY		= (1 <<  8);	//当たり判定チェックのみ
		public const uint	SHOOTTHROUGH		= (1 <<  9);	//ガードキャラも撃ち抜く
		public const uint	LIFEPAUSE			= (1 << 10);	//弾の寿命ポーズ
		public const uint	MOVEPAUSE			= (1 << 11);	//移動ポーズ
		public const uint	REFLECTOK			= (1 << 12);	//反射が可能
		public const uint	WAYTARGET			= (1 << 13);	//移動方法＝ターゲットに向かって直線移動
		public const uint   AUTOADDDIV			= (1 << 14);	//時間でヒット数が増えていく
		public const uint	CUTINDRAW			= (1 << 15);	//カットイン表示
		public const uint	CHARATKMUTEKI		= (1 << 16);	//攻撃初段ヒットを行う（無敵状態で発射すると必ず処理してしまうフラグであー）
		public const uint	POSTARGET			= (1 << 17);	//ターゲットを向いて移動
		public const uint	TURNTARGET			= (1 << 18);	//ターゲットに向き直る
		public const uint	TURNTARGETANGCHECK	= (1 << 19);	//後ろ側にいたら、前に向かせる
		public const uint	WINTARGETDESTROY	= (1 << 20);	//生存状態以外の時は、ターゲットを消滅させる
		public const uint	SCROLLCOLLISION		= (1 << 21);	//当たり判定もスクロールさせる
		public const uint	THROWSTOP			= (1 << 22);	//投げヒットで停止する
		public const uint	THROWVOIDSELF		= (1 << 23);	//投げヒットで消える
		public const uint	OWNERRATE			= (1 << 24);	//ショットタイムすすまない
		public const uint	OWNERDISP			= (1 << 25);	//発射者のdisp消したらshotも消える
		public const uint	HITAUTOATKDIV		= (1 << 26);	//自動攻撃力回数制限
		public const uint	SIMPLEPUSHCHAR		= (1 << 27);	//弾に体が押された時、ダメージを入れない

		/// <summary>
		/// Bit 28 has five names here and bit 29 has two, so a mask built with one name also
		/// matches the others on that bit. For example, NEARTARGET also satisfies a test for
		/// NOTURNING, and no test can tell them apart.
		/// </summary>
		public const uint	GENERAL00			= (1 << 28);
		public const uint	SHOOTPOSWAYFIX		= (1 << 28);
		public const uint	NEARTARGET			= (1 << 28);
		public const uint	NOTURNING			= (1 << 28);
		public const uint	VANISHNOFOLLOW		= (1 << 28);
		public const uint	GENERAL01			= (1 << 29);
		public const uint	WAYNOCALC			= (1 << 29);
		public const uint	GENERAL02			= (1 << 30);
		/// <summary>
		/// Bit 31 is written with 1u because 1 &lt;&lt; 31 is a negative int, and a negative
		/// constant cannot be converted to uint.
		/// </summary>
		public const uint	GENERAL03			= (1u << 31);
	};
	public struct SHOTF2
	{
		//SHOTWATCHを始める条件
		public const uint	WATCHATK				= (1 <<  0);
		public const uint	WATCHANM				= (1 <<  1);
		public const uint	WATCHANMTIME			= (1 <<  2);
		public const uint	WATCHDMG				= (1 <<  3);
		public const uint   WATCHDMGHANTEIOFF		= (1 <<  4);
		public const uint   WATCHCURRENTCHAR		= (1 <<  5);
		public const uint	WATCHMOTSEQ				= (1 <<  6);
		public const uint	CUTIN					= (1 <<  7);
		public const uint	WATCHGUARD				= (1 <<  8);
		public const uint	WATCHCHENGE				= (1 <<  9);
		//
		public const uint	ONEHITEND_FIELD			= (1 << 10);
		public const uint	UPDATEPOSWAY			= (1 << 11);
		public const uint	WAYNORMAL				= (1 << 12);
		public const uint	WATCHANMDESTROYFADE		= (1 << 13);
		public const uint	HITTARGETGUDSTOP		= (1 << 14);
		public const uint	WATCHEXATK				= (1 << 15);
		public const uint	CAMERAEDGECHECK			= (1 << 16);
		public const uint	WATCHABSCANCELACT		= (1 << 17);
		public const uint	EXATKPRODUCTION			= (1 << 18);
		public const uint	WATCHDEAD				= (1 << 19);
		public const uint	WATCHABSCANCELACTFOLLOWOFF	= (1 << 20);
		public const uint	REQWATCHFLAGCLR				= (1 << 21);
		public const uint	WATCHDMGAFTER				= (1 << 22);
		public const uint	PUSHSHOT	= (1 << 23);
		/// <summary>
		/// _24 to _27 are unnamed slots, while GENERAL00 to GENERAL03 sit on bits 28 to 31 as in
		/// SHOTF and SHOTNF.
		/// </summary>
		public const uint	_24	 = (1 << 24);
		public const uint	_25	 = (1 << 25);
		public const uint	_26	 = (1 << 26);
		public const uint	_27	 = (1 << 27);
		public const uint	GENERAL00			= (1 << 28);
		public const uint	GENERAL01			= (1 << 29);
		public const uint	GENERAL02			= (1 << 30);
		public const uint	GENERAL03			= (1u << 31);
		/// <summary>
		/// WATCH is the union of eleven watch bits (0 to 6, 8, 15, 17 and 19), which is 0xA817F, so
		/// one &amp; shows whether any of them is set. CUTIN, WATCHCHENGE, WATCHANMDESTROYFADE,
		/// WATCHABSCANCELACTFOLLOWOFF and WATCHDMGAFTER are left out.
		/// </summary>
		public const uint	WATCH = (WATCHATK | WATCHANM | WATCHANMTIME | WATCHDMG | WATCHCURRENTCHAR|
									 WATCHDMGHANTEIOFF | WATCHMOTSEQ | WATCHGUARD | WATCHEXATK | WATCHABSCANCELACT | WATCHDEAD);
	};
	public struct SHOTNF
	{
		////ヒット時発動するフラグ
		public const uint	SOUSAI				= (1 <<  0);
	    public const uint   CREATEMOVEWAY		= (1 <<  1);     // 移動ポジションを作成する 
	    public const uint   CHARMUTEKI			= (1 <<  2);    // 攻撃対象を無敵にする 
	    public const uint	HANTEIENTRY			= (1 <<  3);
	    public const uint	SOUSAIHITMARK		= (1 <<  4);
	    public const uint	HITREVISE			= (1 <<  5);
	    public const uint   CLIPING				= (1 <<  6);           // 範囲外処理 
	    public const uint	FLOATFLOORHIT		= (1 <<  7);   // 浮遊床に当たった時、殺す＝0以外の方向では浮遊床に阻まれない
	    public const uint	BREAK				= (1 <<  8);
	    public const uint	WALLHIT				= (1 <<  9);
	    public const uint	HITDAMAGE			= (1 << 10);
	    public const uint	FIELDHITBREAK		= (1 << 11);			//フィールドヒットで破壊
	    public const uint	FIELDHITADDCOUNT	= (1 << 12);   							// フィールドヒット時カウント加算 
	    public const uint	FIELDHITREVISE		= (1 << 13);   							// フィールドヒットで、子撃ち補正をかける
		public const uint	FIELD				= (1 << 14);
		/// <summary>
		/// _15 has no name here but is used through eSHOT_NOT_FLAG.EFFECT_ROT.
		/// </summary>
		public const uint	_15					= (1 << 15);
			//
		public const uint	SPREAD				= (1 << 16);
		public const uint	HITLANDHORIZONTALMOVE = (1 << 17);	//ヒット時、着弾地点へ移動する。
		public const uint	REFLECTSOUSAIHIT	= (1 << 18);	// 反射したら発射したキャラがヒット
		public const uint	EFTSYSTEMDRAW		= (1 << 19);   								// effect_systemの方を使う
		public const uint	CHRHITADDDIV		= (1 << 20);
		public const uint	ALLEND				= (1 << 21);   //全ヒットしたら終了
		//
		public const uint	HANTEI2D			= (1 << 22);   								// 2d判定に強制送致
	    public const uint	DRAW				= (1 << 23);      /*!< 描画する */
	    public const uint	BLOCKINGHITSTOP		= (1 << 24);/*!< ガードされたらヒットストップの処理をすっ飛ばす */
	    public const uint	FOLLOW				= (1 << 25);  /*!< メインカメラの移動に対応する */
	    public const uint	_26				= (1 << 26);
	    public const uint	_27				= (1 << 27);
	    /// <summary>
	    /// As in SHOTF and SHOTF2, bits 28 to 31 are the GENERAL00 to GENERAL03 slots; here each of
	    /// those bits has only one name.
	    /// </summary>
	    public const uint	GENERAL00			= (1 << 28);
	    public const uint	GENERAL01			= (1 << 29);
	    public const uint	GENERAL02			= (1 << 30);
	    public const uint	GENERAL03			= (1u << 31);
	};
	///////////////////////
	public struct SHOTSF
	{
		/// <summary>
		/// ALLHIT combines thirteen bits, 0x30033BF: bits 0 to 5, 7, 8, 9, 12, 13, 24 and 25. It
		/// can reference constants declared below it because C# resolves const values regardless of
		/// order. HIT (bit 11), GUDSTOP and _06 are not part of it.
		/// </summary>
		public const uint	ALLHIT              = (HITCHAR | HITSHOT | HITARM | GUDARM | OFFSET | HITFIELD | GUDHIT | TURNOWNER | HITCHARATK |
											   HITSHOTLOW | HITCHARDMGHIGH | REFLECTSUCCSESS | HITREFLECTATK);	/// 当たったかどうかを調べる 
		///////////////////////
		//ヒットポイント
		public const uint	HITCHAR			= (1 << 0);  // キャラクタにヒットした 
		public const uint	HITSHOT			= (1 << 1);  // ショットにヒット 
		public const uint	HITARM			= (1 << 2);  // 腕にヒットした 
		public const uint	GUDARM			= (1 << 3);  // ガード側がヒットした 
		public const uint	OFFSET			= (1 << 4);  // 位置補正を加えた
		public const uint	HITFIELD		= (1 << 5);  // フィールドにヒットし
		public const uint	_06				= (1 << 6);
		//////	//キャラ処理
		public const uint	GUDHIT			= (1 << 7);  /// ガードでヒットしていたら 
		public const uint	TURNOWNER		= (1 << 8);  // オーナーキャラ向きになったら
		public const uint	HITCHARATK		= (1 << 9);  /// 通常攻撃
		public const uint	GUDSTOP			= (1 << 10);
		public const uint	HIT				= (1 << 11); /// キャラに当たったかのフラグは、子弾が放つフラグ
		public const uint	HITSHOTLOW		= (1 << 12); /// 弾にヒットした
		public const uint	HITCHARDMGHIGH	= (1 << 13); /// ダメージ大
		//処理
		public const uint	_14				= (1 << 14);
		public const uint	TURNING			= (1 << 15); /// ターニング中
		public const uint	GUARDCHAR		= (1 << 16); /// キャラガード中
		public const uint   NOTARGET		= (1 << 17); /// ターゲットがいない
		//
		public const uint   SETUP			= (1 << 18); /// 配置
		//
		public const uint   TIMEOUT			= (1 << 19); /// 出現時間終了
		public const uint   CAMERA			= (1 << 20);
		//status
		public const uint	FIELDSTOP		= (1 << 21); /// フィールドヒットしたので移動参照を停止します
		public const uint   CHENGEATKINFO	= (1 << 22); // サブ攻撃情報に切り替わりました
		public const uint   CAMERAOUTSIDE	= (1 << 23);
		public const uint   REFLECTSUCCSESS	= (1 << 24); /// 反射に成功している
		public const uint   HITREFLECTATK	= (1 << 25); /// 反射とガードによるヒット
		public const uint	PUSHSHOTHIT		= (1 << 26);	///単細胞に体をぶつけたのは押し返しを発生させるため
		public const uint	VISIBLE			= (1 << 27); /// 単細胞見えてるかフラグ
		public const uint	PLAYSOUND		= (1 << 28); /// 衝突音を鳴らしました
		//画面情報
		public const uint	GENERAL00		= (1 << 29);
		/// <summary>
		/// PLAYSOUND takes bit 28, so in SHOTSF GENERAL00 moves to bit 29, which it shares with
		/// HORMING, and GENERAL01 is bit 30. These differ from the GENERAL bits of the other
		/// structs.
		/// </summary>
		public const uint   HORMING			= (1 << 29);
		public const uint	GENERAL01		= (1 << 30);
		//目的
		public const uint	EXIT			= (1u << 31); /// 画面で消す
		//
		public const uint   MOVESTOP		    = (GUDSTOP | FIELDSTOP);
		/// <summary>
		/// MOVESTOP is GUDSTOP | FIELDSTOP, 0x200400; MOVESTOPCLR and GUARD are second names with
		/// the same values as MOVESTOP and GUARDCHAR.
		/// </summary>
		public const uint   MOVESTOPCLR			= MOVESTOP;
		public const uint   GUARD				= GUARDCHAR;

	};
	////
	///////////////////////
	public struct SPREADF
	{
		public const uint	NOLIMIT			= (1 << 0);		/// 時間による減少なし
		public const uint	TIME			= (1 << 1);		/// 時間
		public const uint	HIT				= (1 << 2);		/// キャラに当たった時
		public const uint	HITFLD			= (1 << 3);		/// 地形に当たった時
		public const uint	HITEND			= (1 << 4);		/// 全てのキャラに当たった時
		public const uint	HITFLDEND		= (1 << 5);		/// 全ての地形に当たった時
		public const uint	PARENTOFFSET	= (1 << 6);		/// 生まれるとの親との距離
		public const uint	SHOOTPARENTOFFSET= (1 << 7);	/// 生まれるとの親の発射のオフセットに対応する
		public const uint	OFFSETSHOOTWAY	= (1 << 8);		//ポジションに移動方向に幅をかけて差分を作る
		public const uint	DAMAGE			= (1 << 9);		// ダメージ時
		public const uint	TARGETLASTHITCHR= (1 << 10);		// 展開時のターゲットを(子弾作成者でなく)、最後にヒットしたキャラにするフラグ
		public const uint	TARGETNOWOWNERTARGET	= (1 << 11);		// 展開時のターゲットを(子弾作成者でなく)、持ち主のターゲットにするフラグ
		public const uint	NOTUNDERGROUND	= (1 << 12);		//地面以下の子弾を作らない
		/// <summary>
		/// Only bits 0 to 12 are named; 13 to 31 are numbered placeholders.
		/// </summary>
		public const uint	_13				= (1 << 13);
		public const uint	_14				= (1 << 14);
		public const uint	_15				= (1 << 15);
		public const uint	_16				= (1 << 16);
		public const uint	_17				= (1 << 17);
		public const uint	_18				= (1 << 18);
		public const uint	_19				= (1 << 19);
		public const uint	_20				= (1 << 20);
		public const uint	_21				= (1 << 21);
		public const uint	_22				= (1 << 22);
		public const uint	_23				= (1 << 23);
		public const uint	_24				= (1 << 24);
		public const uint	_25				= (1 << 25);
		public const uint	_26				= (1 << 26);
		public const uint	_27				= (1 << 27);
		public const uint	_28				= (1 << 28);
		public const uint	_29				= (1 << 29);
		public const uint	_30				= (1 << 30);
		public const uint	_31				= (1u << 31);
	};
	////

	////構造体
	/////////////////////
	public struct SHOTDELAYF
	{
		/// <summary>
		/// Only bit 0 is defined, so no other bit of such a mask has a name here.
		/// </summary>
		public const uint	NOVISIBLE		= (1 << 0);		/// 初期状態では見えない
	};
	public struct SHOTCONTACTFLDF
	{
	    public const uint   GROUND			= (1 << 0); /// 平地
	    public const uint   SLOPE			= (1 << 1); /// 傾斜地
	    public const uint   WALL			= (1 << 2); /// 壁
	    public const uint   CEILING			= (1 << 3); /// 天井
		/// <summary>
		/// ALL is 0x0f, the four contact bits GROUND | SLOPE | WALL | CEILING together.
		/// </summary>
		public const uint	ALL				= 0x0f;
	};
	/////////////////////
	/////enum
	//処理の目的
	////
	public enum eSPREAD_CREATE : int
	{
		/// <summary>
		/// For TIME through HITFLDEND the value equals the bit index of the same-named SPREADF
		/// flag, so TIME=1 is bit 1 and HITFLDEND=5 is bit 5. DAMAGE is 6 here but bit 9 in
		/// SPREADF, so 1 &lt;&lt; value gives the SPREADF mask only for those first five.
		/// </summary>
		REQ					= 0,
		TIME,
		HIT,
		HITFLD,
		HITEND,
		HITFLDEND,
		DAMAGE
	};

	public enum eSHOTWATCHEND_MODE : int
	{
		/// <summary>
		/// NONE is 0, so a default-initialized field of this type reads as NONE.
		/// </summary>
		NONE				= 0,
		KILL,
		LIFEEND,
	};

	// ショットの各フラグ(SHOTF/SHOTNF/SHOTSF/SPREADF)の別名
	public class eSHOT_FLAG
	{
		/// <summary>
		/// Each constant in these alias classes copies a bit from SHOTF, SHOTNF, SHOTSF or SPREADF,
		/// so the alias and the original test the same bit. CHASE is bit 18, and ANCHOR is bit 29,
		/// the same bit as SHOTF.WAYNOCALC.
		/// </summary>
		public const uint CHASE = SHOTF.TURNTARGET;
		public const uint ANCHOR = SHOTF.GENERAL01;
	}
	public class eSHOT_NOT_FLAG
	{
		/// <summary>
		/// EFFECT is SHOTNF bit 19, and EFFECT_ROT is the otherwise unnamed bit 15.
		/// </summary>
		public const uint EFFECT = SHOTNF.EFTSYSTEMDRAW;
		public const uint EFFECT_ROT = SHOTNF._15;
	}
	public class eSHOT_SYSTEM_FLAG
	{
		/// <summary>
		/// YRECTMOVE is SHOTSF bit 6 and TURN is bit 15; neither is part of SHOTSF.ALLHIT.
		/// </summary>
		public const uint YRECTMOVE = SHOTSF._06;
		public const uint TURN = SHOTSF.TURNING;
	}
	public class eSHOT_SFLAG
	{
		/// <summary>
		/// HIT_ATTACK (bit 9) is inside SHOTSF.ALLHIT, while HIT_HAVE (bit 11) is not.
		/// </summary>
		public const uint HIT_ATTACK = SHOTSF.HITCHARATK;
		public const uint HIT_HAVE = SHOTSF.HIT;
	}
	public class eSHOT_END_SYSTEM_FLAG
	{
		public const uint TURN_OWNER = SHOTSF.TURNOWNER;
	}
	public class eSHOT_SPREAD_FLAG
	{
		/// <summary>
		/// These map onto SPREADF bits 0 to 12 in order, each once, under different names; a flag
		/// set through either name is seen through the other.
		/// </summary>
		public const uint ONE_CREATE_GROUP = SPREADF.NOLIMIT;
		public const uint IS_TIME_CREATE = SPREADF.TIME;
		public const uint AFTER_HIT_CREATE = SPREADF.HIT;
		public const uint AFTER_HITFLD_CREATE = SPREADF.HITFLD;
		public const uint AFTER_HIT_CREATE_END = SPREADF.HITEND;
		public const uint AFTER_HITFLD_CREATE_END = SPREADF.HITFLDEND;
		public const uint PARENT_NOT_USE = SPREADF.PARENTOFFSET;
		public const uint PARENT_CAHILD_USE = SPREADF.SHOOTPARENTOFFSET;
		public const uint NO_OFFSET_USE = SPREADF.OFFSETSHOOTWAY;
		public const uint AFTER_DAMAGE_CREATE = SPREADF.DAMAGE;
		public const uint HIT_ATTACK = SPREADF.TARGETLASTHITCHR;
		public const uint CREATE_TARGET_OWN_TARGET = SPREADF.TARGETNOWOWNERTARGET;
		public const uint NOT_FLOOR_CREATE = SPREADF.NOTUNDERGROUND;
	}
}
