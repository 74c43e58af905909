/*
 * Holds per-character CPU settings edited in the Unity Inspector: sequence numbers, basic action
 * probabilities, thinking distances and timings, an action table, scouting entries and extra
 * floats. Headers and tooltips supply the editor text. The only code is Attack.Init, which fills
 * an action entry with defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


///////////////////////////////////////////////////////////////////////
////
////	CPUデータ・エディター用拡張クラス
////
///////////////////////////////////////////////////////////////////////
public class CPUParam : MonoBehaviour {
	[Header("CPUシーケンス登録----------------------")]
	public List<CPUSystem.eSEQ> mSeqNoList;


	[Header("CPU基本情報登録----------------------")]
	public Basic		mBasicInfo;
	[Serializable]
	public struct Basic{
		/// <summary>
		/// The tooltips say difficulty adjusts these rates separately, so the stored value is the
		/// base probability.
		/// </summary>
		[Header("攻撃確率(0.0～1.0)")]
		[Tooltip("攻撃行動が発生する確率です。\n0なら何もしない、1なら100%行動開始です。\n別途難易度による確率補正が入ります。")]
		public float		mAttackRate;

		[Header("ガード確率(0.0～1.0)")]
		[Tooltip("ガード行動が発生する確率です。\n0なら何もしない、1なら100%行動開始です。\n別途難易度による確率補正が入ります。")]
		public float		mGuardRate;
		[Header("ガード後反撃確率(0.0～1.0)")]
		[Tooltip("ガード後反撃行動が発生する確率です。\n0なら何もしない、1なら100%行動開始です。\n別途難易度による確率補正が入ります。")]
		public float		mGuardCounterRate;

		/// <summary>
		/// The distance in mSetAtkDist is meant to apply only when this flag is on.
		/// </summary>
		[Header("攻撃範囲をセットするか？")]
		[Tooltip("有効にすると攻撃範囲をセットします")]
		public bool			mSetAtkDistFlag;
		[Header("攻撃範囲")]
		[Tooltip("mSetAtkDistFlagが有効だと攻撃範囲をセットします")]
		public float		mSetAtkDist;
	}

	
	[Header("CPU思考情報登録----------------------")]
	public Think		mThinkInfo;
	[Serializable]
	public struct Think{
		[Header("索敵範囲(0.0～)")]
		[Tooltip("プレイヤーを見つける範囲です")]
		public float		mSearchOnEnemyDist;			//	索敵範囲

		[Header("追尾範囲(0.0～)")]
		[Tooltip("キャラクタを追いかける範囲")]
		public float		mKeepAreaDist;				//	追尾範囲

		[Header("リーダーチェックを行うか？(trueでグループタイプ)")]
		[Tooltip("")]
		public bool			mLeaderCheck;				//	パーティ:リーダーチェック実行
		[Header("リーダーチェックを行う範囲(0.0～)")]
		[Tooltip(" [mLeaderCheck] が有効な時に利用\nこの範囲内ならリーダーに向かって移動します。")]
		public float		mLeaderCheckDist;			//	パーティ:リーダーチェック実行範囲

		[Header("ターゲットから離れる距離(0.0～)")]
		[Tooltip("")]
		public float		mTargetKeepDist;			//	ターゲットから離れる距離

		[Header("グルグルの距離(0.0～)")]
		[Tooltip("")]
		public float		mCircleDist;				//	グルグルの距離

		[Header("グルグルの距離より近い場合距離を取るか？")]
		[Tooltip("")]
		public bool			mCircleCheckNear;			//	グルグルの距離より近い場合距離を取る

		[Header("グルグルをやめる距離「近」(0.0～)")]
		[Tooltip("")]
		public float		mCircleStopDistNear;		//	グルグルをやめる距離「近」

		[Header("グルグルをやめる距離「遠」(0.0～)")]
		[Tooltip("")]
		public float		mCircleStopDistFar;			//	グルグルをやめる距離「遠」

		/// <summary>
		/// Times are given in seconds, one list entry per choice, and the list may be left empty in
		/// the Inspector.
		/// </summary>
		[Header("グルグル時間リスト(秒数指定)")]
		[Tooltip("")]
		public List<float>	mCircleTimeList;			//	グルグル時間リスト

		/// <summary>
		/// This is an integer percentage from 0 to 100, unlike the 0.0 to 1.0 float rates
		/// elsewhere.
		/// </summary>
		[Header("グルグル中前移動確率(0～100%)")]
		[Tooltip("")]
		public int			mCircleFrontMoveProbability;//	グルグル中前移動確率

		[Header("グルグル中前移動時間リスト(秒数指定)")]
		[Tooltip("")]
		public List<float>	mCircleFrontMoveTimeList;	//	グルグル中前移動時間リスト


		[Header("ボス用：横回避率(0.0～1.0)")]
		[Tooltip("")]
		public float		mSideEscapeRand;			//	ボス用：横回避率

		/// <summary>
		/// This is a fraction of life; 0.5 means the change happens at half life.
		/// </summary>
		[Header("ボス用：属性変更の体力指定(0.0～1.0) : (0.5 で50％)")]
		[Tooltip("")]
		public float		mPhaseChangeLife;			//	ボス用：属性変更の体力指定 : (0.5 で50％)

		/// <summary>
		/// This text is added to the end of the character's original CPU parameter name, not used
		/// as a full name.
		/// </summary>
		[Header("ボス用：属性変更ＣＰＵパラメータ名（元の名前に足される）")]
		[Tooltip("")]
		public string		mPhaseChangeParamName;		//	ボス用：属性変更ＣＰＵパラメータ名（元の名前に足される）

		[Header("ボス用：変化属性リスト")]
		[Tooltip("")]
		public List<ChrDefine.eMaterial>	mPhaseChangeMaterialList;
														//	ボス用：変化属性リスト
	}

	[Header("CPUアクション登録----------------------")]
	[Tooltip("行動パターンの登録です。\n行動数を増やす場合はSizeを変更してください。")]
	public List<Attack> mAttackList;
	[Serializable]
	public struct Attack{
		[Header("汎用データ(int)")]
		public List<int> paramI;
		[Header("汎用データ(float)")]
		public List<float> paramF;
		[Header("アクションリスト(行動登録)")]
		[Tooltip("行いたいアクションを登録してください。\nSizeを変更して登録する行動数を変更できます。")]
		public List<CPUSystem.PadType> inputAction;
		/// <summary>
		/// Together with LifeEnableLowerRate, this bounds the life fraction in which the action may
		/// start.
		/// </summary>
		[Header("行動可能ライフレート上限(0.0～1.0)")]
		[Tooltip("行動を開始するためのライフ設定です。\nライフ上限を設定してください。")]
		public float LifeEnableUpperRate;
		[Header("行動可能ライフレート下限(0.0～1.0)")]
		[Tooltip("行動を開始するためのライフ設定です。\nライフ下限を設定してください。")]
		public float LifeEnableLowerRate;
		[Header("行動可能距離開始地点")]
		[Tooltip("行動を開始するための距離設定です。\n開始地点の距離を設定してください。")]
		public float DistStart;
		[Header("行動可能距離終了地点")]
		[Tooltip("行動を開始するための距離設定です。\n終了地点の距離を設定してください。")]
		public float DistEnd;
		/// <summary>
		/// Without Init, the struct's lists are null and every number is 0. Init gives empty lists,
		/// a full life window from 0.0 to 1.0, and a distance window from 0 to 999, so the new
		/// action is not limited by life and is limited by distance only beyond 999.
		/// </summary>
		public void Init(){
			this.paramI = new List<int>();
			this.paramF = new List<float>();
			this.inputAction = new List<CPUSystem.PadType>();
			this.LifeEnableUpperRate = 1.0f;
			this.LifeEnableLowerRate = 0.0f;
			this.DistStart = 0.0f;
			this.DistEnd = 999.0f;
		}
	};


	[Header("CPUスカウト設定登録--------------------")]
	public List<CPUCore.ScoutingWork> mScoutingList;

	
	/// <summary>
	/// These floats have no fixed meaning here; each reader decides what an index means.
	/// </summary>
	[Header("CPU拡張データ登録----------------------")]
	public List<float> mExtraDataList;
}
