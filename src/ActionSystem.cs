/*
 * Holds the battle state shared through the static Instance: the step, parameters, camera and
 * stage references, the controlled characters by player number and the result gathered in
 * mEndInfo. Timing runs on two layers. Hit slow slots are kept per unique id, with slot 0 applying
 * to everyone, and getSystemRate multiplies them. One time stop lets its owner keep normal speed
 * while everyone else runs at its rate. Cut-in methods come in start and end pairs that hide and
 * restore the battle UI through ActSysUI, and the ex name cut-in coroutine drives one pair
 * together with a global hit slow.
 */
using System.Collections.Generic;
using UnityEngine;
using App.WebAPI;

/// <summary>
/// バトルの進行管理。バトルシーンの「System(シングルン配置必須)」に置かれ、
/// 同じオブジェクトの各システムとパラメータを束ねる
/// </summary>
public partial class ActionSystem : App.LocalSystem<ActionSystem>
{
	public enum GStep
	{
		INIT,			// 読み込み
		READY,			// 開始演出
		BATTLE,			// 戦闘中
		CONTINUE,		// 敗北・コンティニュー選択
		RESULT,			// 勝利・戦果
		RESULT_END,		// 戦果画面を抜けた
	}
	public enum QUEST_MODE
	{
		NORMAL,			// 雑魚を規定数討伐
		BOSS,			// ボスを討伐
		EXTRA,			// 雑魚を規定数討伐したらボス出現、ボスを討伐
	}
	public enum CLEAR_TYPE
	{
		NORMAL,			// クエスト種類どおり
	}
	public enum END_TYPE
	{
		WIN,
		LOSE,
		TIME,
	}

	// 必殺技カットイン
	public class SkillCutinPlayer
	{
		public bool mbPlay;
		public int mUniqueId = -1;
	}

	// プレイヤーの行動回数(剣戟)
	public class ActionCounter
	{
		public Dictionary<int, int> mKengekiCount = new Dictionary<int, int>();

		/// <summary>
		/// TryGetValue leaves now at 0 for an id not yet seen, so the first call stores count as it
		/// is.
		/// </summary>
		public void addKengekiCount(int uniqueId, int count)
		{
			int now;
			mKengekiCount.TryGetValue(uniqueId, out now);
			mKengekiCount[uniqueId] = now + count;
		}
	}

	// ヒットスロー(0番は全体)
	class HitSlow
	{
		/// <summary>
		/// Only mRate starts at 1; with mDelay and mTime at 0, a new slot is inactive and reads as
		/// rate 1.
		/// </summary>
		public float mDelay, mTime, mRate = 1.0f;
	}

	public GStep GSTEP = GStep.INIT;
	public ActionSystemUI ActSysUI;
	public GameParameter.Substance mGameParameter;
	public AtkList mGameParameterAtkList;
	public ActionSystemParameter.Parameter mParameter;
	public SmashModeParameter mSmashModeParameter;
	public QUEST_MODE mQuestMode;
	public InGameTutorialSystem InGameTutorialSys;

	public ActionTopCamera GameCamera;
	public Camera UIGameCamera;
	public GameObject mStage;
	public StageParameter.STAGE_TYPE StageType;
	public Color StageEffectColor = Color.white;
	public GimmickDamageObject[] DamageObjs = new GimmickDamageObject[0];
	public PathPoints PathPoints;
	public Zenlavan.AssetBundleHandleBase cpuParamHundle;
	public Zenlavan.AssetBundleHandleBase battleCmnHundle;
	public List<GameObject> mBattleUI = new List<GameObject>();

	public bool bLoadSetup;
	public bool mbBattleStart;
	public bool mbMoveMainmanu;
	public bool mbCutinCamPlay;
	public bool mbThrownOut;
	public bool mbChargeCancel;
	public SkillCutinPlayer mSkillCutinPlayer = new SkillCutinPlayer();
	public ActionCounter playerActionCounter = new ActionCounter();

	// 床の当たりが無いときの床の高さ(生存・倒れた後)。キャラは高さ0の平面に配置される
	public float mMoveLimit = 0.0f;
	public Vector3 mDeadPos = Vector3.zero;
	public float mAdjustSwipeRadian = 45.0f;
	public float mPushStrength = 1.0f;
	public float mDamageUIOffset = 50.0f;
	public Vector3 mDamageUIScale = Vector3.one;
	public int mDamageUIDigit1 = 3;
	public int mDamageUIDigit2 = 4;
	public float mTeam1PCharacterChangeTime;
	public float mTeam2PCharacterChangeTime;

	private int mTeam1PCurrentMemberID;
	private int mTeam2PCurrentMemberID;
	private List<CharacterCore> mChrCoreList = new List<CharacterCore>();	// プレイヤー番号ごとの操作キャラ
	/// <summary>
	/// Scratch list that GetChrCoreList refills and returns on each call.
	/// </summary>
	private List<CharacterCore> mFieldChrList = new List<CharacterCore>();
	private List<HitSlow> mHitSlow = new List<HitSlow>();
	private bool mbTimeSlow;
	private int mTimeSlowOwner;
	private float mTimeSlowRate;
	private int mStoneNum;
	// 戦闘結果(EndQuestで送る)
	private API_EndBattle.SendEndQuestInfo mEndInfo = new API_EndBattle.SendEndQuestInfo();

	public GStep getStep()
	{
		return GSTEP;
	}

	// 参加中のプレイヤー数
	public static int GetJoinChrNum()
	{
		return isInstance() ? Instance.mChrCoreList.Count : 0;
	}

	// 場に出ているキャラ: プレイヤー番号順の操作キャラ、続いて出ている敵
	public List<CharacterCore> GetChrCoreList()
	{
		// The same list object is cleared and returned on every call, so a caller that keeps it
		// will see it change on the next call.
		mFieldChrList.Clear();
		mFieldChrList.AddRange(mChrCoreList);
		if (CharacterSystem.Instance != null)
		{
			foreach (CharacterCore core in CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam.NUM))
			{
				if (core != null && core.gameObject.activeSelf) mFieldChrList.Add(core);
			}
		}
		return mFieldChrList;
	}

	public CharacterCore GetCurrentPlayerChr()
	{
		// Null when mPlayerNo has no controlled character yet, for example mPlayerNo 1 with only
		// one entry.
		return CharacterSystem.mPlayerNo < mChrCoreList.Count ? mChrCoreList[CharacterSystem.mPlayerNo] : null;
	}

	public int getTeam1PCurrentMemberID()
	{
		return mTeam1PCurrentMemberID;
	}

	public int getTeam2PCurrentMemberID()
	{
		return mTeam2PCurrentMemberID;
	}

	/// <summary>
	/// キャラチェンジ可能ならtrue。不可なら残りのクールタイム(秒)をtimeに返す
	/// </summary>
	public bool checkChangeCurrentCharacterTime(int memberID, ref float time, ChrDefine.eTeam team)
	{
		// _ALFA reads the 1P change timer and any other team reads the 2P one.
		time = (team == ChrDefine.eTeam._ALFA ? mTeam1PCharacterChangeTime : mTeam2PCharacterChangeTime);
		return time <= 0.0f;
	}

	public void SetStoneNum(int num)
	{
		mStoneNum = num;
	}

	public int GetStoneNum()
	{
		return mStoneNum;
	}

	// 共闘ヘルパーの情報(StartQuestで送ったもの)
	public string[] GetSelectedHelperData()
	{
		App.Scene.Battle battle = GetBattleScene();
		return battle != null ? battle.mBattleStartParam.mQuestInfo.helper_data : null;
	}

	// 残り時間の割合(1→0)。時間制限なしは1
	public float GetBattleTimerRate()
	{
		int time = mSmashModeParameter != null ? mSmashModeParameter.mSubstance.BattleTime : 0;
		// BattleTime 0 or no SmashModeParameter means no limit and gives 1; otherwise the ratio of
		// mBattleTimer to BattleTime is clamped into 0..1.
		return time > 0 ? Mathf.Clamp01(mBattleTimer / time) : 1.0f;
	}

	public bool IsFinish()
	{
		// The battle counts as finished once mEndType holds any value, whichever END_TYPE it is.
		return mEndType.HasValue;
	}

	// 戦果 ------------------------------------------------
	public void AddResultMoney(int money)
	{
		mEndInfo.ResultMoney += money;
	}

	public int GetResultMoney()
	{
		return mEndInfo.ResultMoney;
	}

	public void AddResultInfoZakoDestroy(int index)
	{
		mEndInfo.ZakoKnockList.Add(index);
	}

	public void AddResultInfoRareDestroy(int index)
	{
		mEndInfo.RareKnockList.Add(index);
	}

	public void AddResultInfoTotalDamage(int damage)
	{
		// total_damage sums every hit while total_max_damage keeps the largest single value; hits
		// of 120 then 80 give 200 and 120.
		mEndInfo.total_damage += damage;
		mEndInfo.total_max_damage = Mathf.Max(mEndInfo.total_max_damage, damage);
	}

	public void SetResultInfoIsNoDamage(bool noDamage)
	{
		mEndInfo.is_no_damage = noDamage;
	}

	public void SetResultInfoMaxCombo(int combo)
	{
		mEndInfo.max_combo = combo;
	}

	public int GetResultInfoMaxCombo()
	{
		return mEndInfo.max_combo;
	}

	// ヒットスロー・時間停止 ------------------------------------
	// キャラが増えたらスロー枠を固有IDの数まで増やす
	public void countHitSlow()
	{
		// Grows the list until indexes 0 to MaxUnique all exist; slots that already exist keep
		// their timers.
		while (mHitSlow.Count <= App.LocalSystem<CharacterSystem>.Instance.MaxUnique)
		{
			mHitSlow.Add(new HitSlow());
		}
	}

	/// <summary>
	/// uniqueIdのキャラ(0なら全体)をdelay秒後からtime秒のあいだrate倍速にする
	/// </summary>
	public void setHitSlow(int uniqueId, float delay, float time, float rate, CharacterCore atkChr = null, CharacterCore dmgChr = null)
	{
		// Grows the list so uniqueId is a valid index; uniqueId has to be 0 or more for the
		// indexer below.
		while (mHitSlow.Count <= uniqueId)
		{
			mHitSlow.Add(new HitSlow());
		}
		// A new call replaces the slot's delay, time and rate, so slows on one id do not stack.
		HitSlow slow = mHitSlow[uniqueId];
		slow.mDelay = delay;
		slow.mTime = time;
		slow.mRate = rate;
	}

	public float getSystemRate(int uniqueId)
	{
		// Slot 0 applies to everyone and a character's own slot multiplies on top: with 0.5 active
		// on slot 0 and 0.2 on slot 3, id 3 runs at 0.1. Ids of 0 and below get slot 0 only.
		return getHitSlowRate(0) * (uniqueId > 0 ? getHitSlowRate(uniqueId) : 1.0f);
	}

	private float getHitSlowRate(int uniqueId)
	{
		if (uniqueId >= mHitSlow.Count) return 1.0f;
		HitSlow slow = mHitSlow[uniqueId];
		// A slot counts only after its delay has run out and while time is left; otherwise it
		// reads 1.
		return (slow.mDelay <= 0.0f && slow.mTime > 0.0f) ? slow.mRate : 1.0f;
	}

	private void updateHitSlow()
	{
		foreach (HitSlow slow in mHitSlow)
		{
			// Delay counts down first and time only after it: with delay 0.1 and time 0.3 the slow
			// starts about 0.1 s in and ends about 0.3 s later. The countdown uses Unity's scaled
			// delta time, not these rates.
			if (slow.mDelay > 0.0f) slow.mDelay -= Time.deltaTime;
			else if (slow.mTime > 0.0f) slow.mTime -= Time.deltaTime;
		}
	}

	// uniqueId以外(-1なら全員)の時間をrate倍にする
	public void setTimeSlow(int uniqueId, float rate = 0.0f)
	{
		mbTimeSlow = true;
		mTimeSlowOwner = uniqueId;
		mTimeSlowRate = rate;
	}

	public float getTimeSlowRate(int uniqueId)
	{
		// The owner keeps 1. A negative owner matches no id, so every caller is slowed. The
		// default rate 0 stops everyone else.
		return (!mbTimeSlow || (uniqueId >= 0 && uniqueId == mTimeSlowOwner)) ? 1.0f : mTimeSlowRate;
	}

	// uniqueIdがかけた時間停止(-1ならどれでも)を解除
	public void endTimeSlow(int uniqueId = -1)
	{
		// A call from an id that is not the owner leaves the time stop running.
		if (uniqueId < 0 || uniqueId == mTimeSlowOwner) mbTimeSlow = false;
	}

	// カットイン ------------------------------------------------
	public void StartSkillCutinUI(CharacterCore owner)
	{
		mSkillCutinPlayer.mbPlay = true;
		mSkillCutinPlayer.mUniqueId = owner.mUniqueId;
		ActSysUI.SetAllVisible(false, true);
	}

	public void EndSkillCutinUI(int uniqueId)
	{
		// Ignores repeated ends and any end from a character other than the one that started the
		// running cut-in.
		if (!mSkillCutinPlayer.mbPlay || mSkillCutinPlayer.mUniqueId != uniqueId) return;
		mSkillCutinPlayer.mbPlay = false;
		ActSysUI.SetAllVisible(true);
	}

	// 技名カットイン。bHideUIならその間バトルUIを隠す
	public void StartCutInExName(CharacterCore owner, int textureId, bool bHideUI)
	{
		if (ActSysUI.mCutInExName.mRootObj != null) ActSysUI.mCutInExName.mRootObj.SetActive(true);
		if (bHideUI) ActSysUI.SetAllVisible(false, true);
	}

	public void EndCutInExName()
	{
		if (ActSysUI.mCutInExName.mRootObj != null) ActSysUI.mCutInExName.mRootObj.SetActive(false);
		ActSysUI.SetAllVisible(true);
	}

	// ヒット時の技名カットイン: delay秒後に出し、slowTime秒のあいだ全体をslowRate倍にする
	public void ReqestCutInExName(CharacterCore atkChr, CharacterCore dmgChr, float delay, float slowRate, float slowTime, int textureId)
	{
		StartCoroutine(cutInExName(atkChr, delay, slowRate, slowTime, textureId));
	}

	private System.Collections.IEnumerator cutInExName(CharacterCore atkChr, float delay, float slowRate, float slowTime, int textureId)
	{
		// WaitForSeconds runs on Unity's scaled time. The slow set below changes only the rates
		// read through getSystemRate, so it does not stretch the second wait.
		yield return new WaitForSeconds(delay);
		StartCutInExName(atkChr, textureId, false);
		// Slot 0 with no delay slows everyone at once for the span the name is shown.
		setHitSlow(0, 0.0f, slowTime, slowRate);
		yield return new WaitForSeconds(slowTime);
		EndCutInExName();
	}

	public void StartDemoCutinCamera()
	{
		mbCutinCamPlay = true;
	}

	public void EndDemoCutinCamera()
	{
		mbCutinCamPlay = false;
	}

	// 頭上の数字
	public void ReqFlyTextDmg(CharacterCore core, int damage)
	{
		ActSysUI.mPartsHit.RequestHitUI_Start(null, core, 0, damage, false);
	}

	// バフ・状態異常の文字はバトルUIに部品がないので出さない
	public void ReqFlyTextBuff(CharacterCore core, MultiPurposeTimer.eBUFFSERIAL buff)
	{
	}

	public void ReqFlyTextDeBuff(CharacterCore core, AtkCtrl.eMATERIAL material)
	{
	}

	// 敵の技を設定
	public void setupEnemySkill(CharacterCore core, ActionSystemParameter.SkillCardData[] skills, ActionSystemParameter.SkillCardData exSkill)
	{
		core.mSpatkInfoList = skills;
		core.mExSkillInfo = exSkill;
	}

	// 演出でステージの表示を切り替える。nameを含む名前の子はSetActive、bRenderer/bParticleで全体の描画・パーティクル
	public void StageDispControl(bool disp, string name, bool bRenderer, bool bParticle)
	{
		if (mStage == null) return;
		if (!string.IsNullOrEmpty(name))
		{
			foreach (Transform child in mStage.GetComponentsInChildren<Transform>(true))
			{
				// String.Contains is case-sensitive, and GetComponentsInChildren with true
				// includes inactive children and mStage itself, so a stage root whose name matches
				// is switched too.
				if (child.name.Contains(name)) child.gameObject.SetActive(disp);
			}
		}
		if (bRenderer)
		{
			foreach (Renderer renderer in mStage.GetComponentsInChildren<Renderer>(true)) renderer.enabled = disp;
		}
		if (bParticle)
		{
			foreach (ParticleSystem particle in mStage.GetComponentsInChildren<ParticleSystem>(true)) particle.gameObject.SetActive(disp);
		}
	}
}
