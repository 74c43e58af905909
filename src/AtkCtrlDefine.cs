public partial class AtkCtrl : UnityEngine.MonoBehaviour
{
	// FLAG
	public const uint FLAG_ENABLE=			(1<<0);
	/// <summary>
	/// FLAG_DELAY, FLAG_ENABLE and FLAG_END mark the three stages of an attack. start sets DELAY,
	/// Execute swaps it for ENABLE when the delay runs out and sets END when the life does, and
	/// only reset clears END.
	/// </summary>
	public const uint FLAG_DELAY=			(1<<1);
	public const uint FLAG_END=				(1<<2);
	public const uint FLAG_PAUSE=			(1<<3);
	public const uint FLAG_ANTI=			(1<<4);		// 相手の攻撃をキャンセルする（プレイヤーの攻撃はキャンセルされない）
	public const uint FLAG_FIELDHIT=		(1<<5);
	public const uint FLAG_SWINGSE=			(1<<6);

	public const uint FLAG_DUMMYATK=		(1<<7);
	
	/// <summary>
	/// Set by setSousai as it clears ENABLE; eFLAG.USE_SOUSAI below has the same value.
	/// </summary>
	public const uint FLAG_SOUSAI=			(1<<8);
	public const uint FLAG_SKILL=			(1<<9);
	/// <summary>
	/// Raised by setHit and cleared only by reset.
	/// </summary>
	public const uint FLAG_HIT=				(1<<10);
	/// <summary>
	/// Set by Execute from FLAG_HIT on a tick past the delay, and likewise kept until reset.
	/// </summary>
	public const uint FLAG_HITED=			(1<<11);	// 自分の攻撃が当たったかどうか

	// 攻撃制御用フラグ
	// atkF（共通項目）
	public const uint ATKF_CONTINUE=			(1<<0);		// 連続技を止めない
	/// <summary>
	/// These bits live in the AtkF mask, not in mFlag, so reusing the same bit positions as the
	/// FLAG_ values causes no clash.
	/// </summary>
	public const uint ATKF_CANCEL=				(1<<1);		// 必殺技キャンセル可能
	public const uint ATKF_JCANCEL=				(1<<2);		// ジャンプキャンセル可能
	public const uint ATKF_AIR=					(1<<3);		// 空中でキャンセル可能
	public const uint ATKF_HIGH=				(1<<4);		// 上段攻撃
	public const uint ATKF_MIDDLE=				(1<<5);		// 中段攻撃
	public const uint ATKF_GROUND=				(1<<6);		// 地上攻撃
	public const uint ATKF_FREEZE=				(1<<7);		// 入力を受け付けない
	public const uint ATKF_OTHERDIR=			(1<<8);		// 入力方向を無視する
	public const uint ATKF_AERIALSPD=			(1<<9);
	public const uint ATKF_NOTAERIALSPD=		(1<<10);	// 終技ヒット時空中でも減速させない
	public const uint ATKF_NCMBTIMESTIFF=		(1<<11);	// 連続技だけど連続技のヒット硬直を食らわせない
	public const uint ATKF_BOUNDAGAIN=			(1<<12);	// 相手の種別に左右されず何回でもバウンドさせる
	public const uint ATKF_NOCHASE=				(1<<13);	// 被ダメージで強制移動しない
	public const uint ATKF_NOSPARMOR=			(1<<14);	// SPアーマーを無視
	public const uint ATKF_NBACKDIRREV=			(1<<15);	// Playerが相手から見て後ろに居る時（コンボの途中で後ろに入られた等）は向きを反転しない
	public const uint ATKF_AIRCOMBORESET=		(1<<16);	// 吹っ飛ばし系の技の派生先として使用されても、空中攻撃をリセットさせない
	/// <summary>
	/// Declared out of bit order, which is harmless: setupAtkF maps fields by name, and each of the
	/// 32 ATKF values is a distinct bit.
	/// </summary>
	public const uint ATKF_HIT_JCANCEL=			(1<<17);	// ヒットで初めてジャンプキャンセル可能になる
	public const uint ATKF_FINISH=				(1<<18);	// 勝負を決める技で、ガードするのもやめる
	public const uint ATKF_METEOR=				(1<<19);	// 浮かせ技として対空で飛ばされない
	public const uint ATKF_WALLHIT=				(1<<20);	// 壁にぶつかると壁ヒット硬直。壁の外に強制移動しない
	public const uint ATKF_DOWNHIT=				(1<<21);	// ダウン相手に当たる。壁ヒット回数を1回だけ消費
	public const uint ATKF_SETUKEMI=			(1<<22);	// 受身を可能にする（追撃も初段受身に変更）
	public const uint ATKF_NOUKEMI=				(1<<23);	// 受身を行わせない（追撃を初段受身に変更）
	public const uint ATKF_NODOWNESC=			(1<<24);	// 追撃が強制的に終わる
	public const uint ATKF_CHGSUCCEED=			(1<<25);	// 変化技のフラグを介在技にも残す
	public const uint ATKF_WALLAGAIN=			(1<<26);	// 壁のめり込みができなくさせる（壁に入り停止してしまう）
	public const uint ATKF_POSDIR=				(1<<27);	// 向いている方向に攻撃
	public const uint ATKF_DOWNHITONLY=			(1<<28);	// 吹っ飛ばし状態になっていても叩き込み状態ならヒットするよ
	public const uint ATKF_NADVG=				(1<<29);	// 近大G消費不可能
	public const uint ATKF_NOCHASETAKEON=		(1<<30);	// 相手が捕まれて居る場合追従しない
	/// <summary>
	/// Bit 31 is written as 1u because 1&lt;&lt;31 is a negative int constant, which a const uint
	/// cannot hold.
	/// </summary>
	public const uint ATKF_NADVGBACK=			(1u<<31);



	// atrF(属性)
	public const uint ATRF_SPATK=				(1<<0);		// 必殺技フラグ
	/// <summary>
	/// setupAtrF fills this bit from the data field EXATK.
	/// </summary>
	public const uint ATRF_EX=					(1<<1);		// EX技
	public const uint ATRF_SHOT=				(1<<2);		// 飛び道具
	public const uint ATRF_THROW=				(1<<3);		// 投げ技
	public const uint ATRF_GRAPPLE=				(1<<4);		// 掴み技
	public const uint ATRF_ATEMI=				(1<<5);		// 当身て
	public const uint ATRF_KEZURI=				(1<<6);		// ヒットしても硬直させない（掠りダメージなど）
	public const uint ATRF_JUMP=				(1<<7);		// 空中ジャンプ
	public const uint ATRF_SHOTATK=				(1<<8);		// 飛び道具で攻撃した
	public const uint ATRF_SHOTHITONLY=			(1<<9);		// 飛び道具が当たらないと発动できない
	public const uint ATRF_GAUGENOADD=			(1<<10);	// ゲージを増やさせない（ヒットさせたくないとき）
	public const uint ATRF_NHITCOUNT=			(1<<11);	// ヒット数を減らしません
	public const uint ATRF_NCMBRATE=			(1<<12);	// 連続技の補正を行わない
	public const uint ATRF_REFLECTSHOT=			(1<<13);	// 飛び道具を反射する
	public const uint ATRF_NWALLBACK=			(1<<14);	// 壁に近かろうが攻撃を当たりやすい位置にしっかりと出す
	public const uint ATRF_COPYMEMBERMSG=		(1<<15);	// 単純な同期を取る情報ではなく、メンバそのものを送る
	public const uint ATRF_SNAPBACK=			(1<<16);	// スナップバック
	public const uint ATRF_SAMETEAMDMG0=		(1<<17);	// 味方同士ダメージ補正を行わない
	public const uint ATRF_NWALLBACK_F=			(1<<18);	// 相手の向いている正面に攻撃判定を出します
	public const uint ATRF_NODAMAGE=			(1<<19);	// ダメージを発生させない
	public const uint ATRF_BUTTONADDATK=		(1<<20);	// ボタン連打攻撃
	public const uint ATRF_NOBEND=				(1<<21);	// 相手がうずくまっても攻撃が当たる
	public const uint ATRF_NOSHOTHIT_SPC=		(1<<22);	// 飛び道具に無敵
	public const uint ATRF_HITSTUN_SPC=			(1<<23);	// 特殊スタン
	public const uint ATRF_NGUARD=				(1<<24);	// ガード不能
	public const uint ATRF_NAIRGUARD=			(1<<25);	// 空中ガード不能
	public const uint ATRF_FORCESTAND=			(1<<26);
	public const uint ATRF_NODMGDOWN=			(1<<27);	// 技のダメージによって叩き込み超堕等に変更されない
	public const uint ATRF_NODMGDAMAGING=		(1<<28);	// 残りHPが少ないときに追加で与えられるダメージを消す
	public const uint ATRF_NSOUSAI=				(1<<29);
	public const uint ATRF_NOTKENGEKI=			(1<<30);	// 剣撃以外の秘伝と認識しない
	/// <summary>
	/// Completes all 32 positions, again with an unsigned shift for the top bit.
	/// </summary>
	public const uint ATRF_31=					(1u<<31);



	// THRF(投げ)
	public const uint THRF_THROWGROUND=			(1<<0);		// 離す場所が地上
	/// <summary>
	/// Throw bits form a third, independent mask, built by setupThrF and read through ThrF.
	/// </summary>
	public const uint THRF_THROWESC=			(1<<1);		// 投げ脱出が可能かどうか
	public const uint THRF_FAILEDBLOW=			(1<<2);		// 失敗時にバランスブローが発生する
	public const uint THRF_THROWCHKLAND=		(1<<3);		// 離した時、相手のジャンプ状態をチェック（と言うよりも、TargetがJump等していた場合にキャンセル）
	public const uint THRF_THROWCHKAIR=			(1<<4);		// 離した時、相手が地上にいた場合にキャンセルする
	public const uint THRF_TDOWNCHKLAND=		(1<<5);		// Targetを離した時、target.personalにAttr.Land属性が含まれて居るかチェック
	public const uint THRF_TDOWNCHKAIR=			(1<<6);		// Targetを離した時、target.personalにAttr.Air属性が含まれて居るかチェック
	public const uint THRF_TDOWNSAMEANM=		(1<<7);		// Targetを離した時、離した時と同じアニメーションに設定する
	public const uint THRF_TDOWNCHKDAMAGE=		(1<<8);		// Targetの最後に食らったダメージ属性をチェック（PREだったらリリース）
	public const uint THRF_TDOWNGUARDSTOP=		(1<<9);		// GuardMoveなどだったら強制的にStandに設定する（TargetがリカバリアニメならStandにする）
	public const uint THRF_THROWNCHKSELF=		(1<<10);	// 離す時、Selfが何かしていたらキャンセル（Self.personalにAttr.Land or Air or Damage属性が含まれて居るかチェック）（相手を離した後に相手が攻撃したりすることに検査）
	public const uint THRF_ATEMISHOT=			(1<<11);	// 飛び道具に対しても当身として動作する
	public const uint THRF_ATEMIEX=				(1<<12);	// Exでも失敗しない
	public const uint THRF_ATEMINHIMID=			(1<<13);	// 仁王立ちでは失敗する
	public const uint THRF_ATEMINLOW=			(1<<14);	// しゃがみでは失敗する
	public const uint THRF_NATEMI=				(1<<15);	// 打たれ中に対して、成功しない
	public const uint THRF_CHKTDMGALL=			(1<<16);	// 離す時duringTimeチェックする
	public const uint THRF_THROWGUARD=			(1<<17);	// 開始時、GuardMoveとかだった場合にキャンセルしない
	public const uint THRF_TGUARDCHKDMG=		(1<<18);	// GuardMove時も、相手のダメージ属性をチェックする
	public const uint THRF_THROWSELFABS=		(1<<19);	// 掴む時、投げの状態に入っていなければ成功させる
	public const uint THRF_THROWTARABS=			(1<<20);	// 掴む時、相手が受け身でなければ成功させる(THRF_TDOWNGUARDSTOPの逆)
	public const uint THRF_THROWCHILD=			(1<<21);	// 掴み時に相手のカラー子モードに拘らず掴める
	public const uint THRF_TGRAPHITNOEFT=		(1<<22);	// 掴み時に相手を投げポーズにさせた時に普通のエフェクトしか出したくないとき
	public const uint THRF_POWER=				(1<<23);
	public const uint THRF_TDOWNMEMCHG=			(1<<24);	// 離すときにメンバが変化するなら
	public const uint THRF_TDOWNDEAD=			(1<<25);	// HPが１以下になる場合は失敗
	public const uint THRF_TDOWNDOWN=			(1<<26);	// ダウン時の掴みにだけ成功する
	public const uint THRF_FAILEDEND=			(1<<27);	// 投げそのものが失敗したり、受け身を取られた時には終わる
	public const uint THRF_WAITHITAFTER=		(1<<28);	// 掴みが成功した後の特定投げ技ヒット確認の待機時間を設定する
	public const uint THRF_FLOAT=				(1<<29);	// 離す時に浮かせ状態
	public const uint THRF_ABSTHROW=			(1<<30);	// 強制投げ
	/// <summary>
	/// Top bit of the throw mask, unsigned for the same reason as ATKF_NADVGBACK.
	/// </summary>
	public const uint THRF_31=					(1u<<31);


	// フラグの別名: 同じフラグは ChrDefine.ANMF などの値を指す
	public const uint ATK_OPT01 = 0x00020000u;
	public const uint ATK_OPT02 = 0x00400000u;
	/// <summary>
	/// Mixes aliases of ATRF bits with raw single-bit values. NOTJUSTGUARD has the value of
	/// ATRF_31, CNSM_GAUGE that of ATRF_SNAPBACK and ADV_GUARD that of ATRF_EX.
	/// </summary>
	public class eATR
	{
		public const uint ONLY_DMGDWONSIDE = 0x00000001u;
		public const uint ADV_GUARD = 0x00000002u;
		/// <summary>
		/// Written as aliases, so they stay equal to the ATRF values if those change.
		/// </summary>
		public const uint THROW = AtkCtrl.ATRF_THROW;
		public const uint DMG_NO_G = 0x00008000u;
		public const uint CNSM_GAUGE = 0x00010000u;
		public const uint FLAT_0 = 0x00800000u;
		public const uint NOTSOUSAI = AtkCtrl.ATRF_NSOUSAI;
		public const uint NOTJUSTGUARD = 0x80000000u;
	}
	/// <summary>
	/// AIR and GROUND alias ATKF bits. SPATK_GROUND has the value of ATKF_CONTINUE and DOWNATTACK
	/// that of ATKF_NADVGBACK.
	/// </summary>
	public class eATK
	{
		public const uint SPATK_GROUND = 0x00000001u;
		public const uint AIR = AtkCtrl.ATKF_AIR;
		public const uint GROUND = AtkCtrl.ATKF_GROUND;
		public const uint ADVANCE = 0x02000000u;
		public const uint HIGHJUMP = 0x20000000u;
		public const uint DOWNATTACK = 0x80000000u;
	}
	/// <summary>
	/// NO_ADD_KNOCKBACK is bit 1, the value of ATKF_CANCEL.
	/// </summary>
	public class eATKF
	{
		public const uint NO_ADD_KNOCKBACK = 0x00000002u;
	}
	/// <summary>
	/// NO_HIT and HIT_DOWNING_JUMP are bits 2 and 3, the values of THRF_FAILEDBLOW and
	/// THRF_THROWCHKLAND.
	/// </summary>
	public class eTHR
	{
		public const uint NO_HIT = 0x00000004u;
		public const uint HIT_DOWNING_JUMP = 0x00000008u;
	}
	/// <summary>
	/// NO is bit 24, the value of THRF_TDOWNMEMCHG.
	/// </summary>
	public class eTHRF
	{
		public const uint NO = 0x01000000u;
	}
	/// <summary>
	/// NO_HITSTOP shares bit 3 with FLAG_PAUSE, while USE_SOUSAI aliases FLAG_SOUSAI.
	/// </summary>
	public class eFLAG
	{
		public const uint NO_HITSTOP = 0x00000008u;
		public const uint USE_SOUSAI = AtkCtrl.FLAG_SOUSAI;
	}
	/// <summary>
	/// eFlag and eFLAG are separate classes because C# names are case-sensitive; LIFE_FREAM is bit
	/// 4, the value of FLAG_ANTI.
	/// </summary>
	public class eFlag
	{
		public const uint LIFE_FREAM = 0x00000010u;
	}
	// calcTdownDamage のフラグ(ChrDefine.TDOWNDMGF)
	public const uint DAMAGE_NODATA = ChrDefine.TDOWNDMGF.COMBORATE;
	public const uint DAMAGE_ATK_GAMEGE_NONE = ChrDefine.TDOWNDMGF.NOGAUGE;
	public const uint DAMAGE_DMG_GAMEGE_NONE = ChrDefine.TDOWNDMGF.NOGAUGET;
	public const uint DAMAGE_KILL_NONE = ChrDefine.TDOWNDMGF.NODEAD;
	public const uint DAMAGE_COM_NONE = ChrDefine.TDOWNDMGF.NOHIT;
}
