using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenlavan;
using App;
using App.WebAPI;

public partial class ActionSystem
{
	private const string UI_BUNDLE = "ui/battle.assetbundle";
	private const string BATTLE_CMN_BUNDLE = "battle/battlecmn.assetbundle";
	private const string CPU_PARAM_BUNDLE = "cpu/cpuparam.assetbundle";
	private const string EFFECT_CMN_BUNDLE = "effects/cmn.assetbundle";
	private const float ANNOUNCE_TIME = 2.0f;		// 開始・終了演出の長さ(秒)

	private float mBattleTimer;						// 残り時間(秒)
	private float mClearTime;						// 経過時間(秒)
	private END_TYPE? mEndType;
	private bool mbMoveScene;
	private bool mbNextStageDisp;

	protected override void Awake()
	{
		base.Awake();
		// ゲームパラメータとバトルの各システムはこのオブジェクトに載っている
		GameParameter gameParameter = GetComponent<GameParameter>();
		// データの無いプレハブでは既定値(Unityのシリアライズと同じ)
		mGameParameter = gameParameter.mSubstance ?? (gameParameter.mSubstance = new GameParameter.Substance());
		mGameParameterAtkList = GetComponent<AtkList>();
		GameCamera = transform.FindChild("GameCamera").GetComponent<ActionTopCamera>();
		UIGameCamera = transform.FindChild("UIGameCamera").GetComponent<Camera>();
		mStage = transform.FindChild("Stage").gameObject;
		DamageObjs = mStage.GetComponentsInChildren<GimmickDamageObject>();
		PathPoints = mStage.GetComponentInChildren<PathPoints>();
		GetComponent<AppSystem>();
		GetComponent<PauseBase>();
		GetComponent<UISystem>();
		GetComponent<AudioSystem>();
		GetComponent<CharacterSystem>();
		GetComponent<EffectSystem>();
		GetComponent<ShotSystem>();
		GetComponent<ItemSystem>();
		GetComponent<StgObjSystem>();
	}

	void Start()
	{
		StartCoroutine(Setup());
	}

	/// <summary>
	/// Battleシーンの作ったパラメータを待ち、UI・キャラを読み込んで開始演出へ
	/// </summary>
	private IEnumerator Setup()
	{
		while (!ActionSystemParameter.isInstance() || FindObjectOfType<SmashModeParameter>() == null)
		{
			yield return null;
		}
		mParameter = ActionSystemParameter.Instance.mParameter;
		mSmashModeParameter = FindObjectOfType<SmashModeParameter>();
		SmashModeParameter.Substance substance = mSmashModeParameter.mSubstance;
		substance.Init();
		mQuestMode = substance.QuestMode;
		StageType = (StageParameter.STAGE_TYPE)substance.StageType;
		mBattleTimer = substance.BattleTime;
		SetStoneNum(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.GetPaidTotalPoint());

		bool tutorial = !SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR);
		ActSysUI = new ActionSystemUI();
		ActSysUI.Initialize();
		// 敵ミニゲージ・ヒット数の原型はシーンに置いてある
		ActSysUI.mEnemyMiniGauge.mBaseEnemyMiniGauge = transform.FindChild("EnemyMiniGauge").gameObject;
		ActSysUI.mPartsHit.mBasePartsHit = transform.FindChild("PartsHit").gameObject;
		EnhancedEnumerator load = ResourceLoader.LoadAssetBundlePPF(BATTLE_CMN_BUNDLE);
		while (load.MoveNext()) yield return load.Current;
		battleCmnHundle = load.Current as AssetBundleHandleBase;
		load = ResourceLoader.LoadAssetBundlePPF(CPU_PARAM_BUNDLE);
		while (load.MoveNext()) yield return load.Current;
		cpuParamHundle = load.Current as AssetBundleHandleBase;
		// 共通エフェクト(撃破時のドロップ・クレジット)
		load = ResourceLoader.LoadAssetBundlePPF(EFFECT_CMN_BUNDLE);
		while (load.MoveNext()) yield return load.Current;
		LocalSystem<EffectSystem>.Instance.loadPreloadEffectArray(new string[] { "eff_cm_0200_00", "eff_cm_0201_00", "eff_cm_0202_00", "eff_cm_0210_00" }, load.Current as AssetBundleHandleBase);

		// キャラの読み込み(プレイヤー全員、雑魚・レア・ボス)
		CharacterSystem chrSys = App.LocalSystem<CharacterSystem>.Instance;
		for (int i = 0; i < mParameter.mPlayerNum; i++)
		{
			List<ActionSystemParameter.SkillCardData> skills = new List<ActionSystemParameter.SkillCardData>(mParameter.mSpAtkCardList[i].mSpAtkCardData);
			if (mParameter.mExAtkCardList[i] != null) skills.Add(mParameter.mExAtkCardList[i].mExAtkCardData);
			loadCharacter(mParameter.mPlayerChrDataList[i], skills);
		}
		// サポートカード(2番はフレンド)
		ActionSystemParameter.SupportCardData[] supports = mParameter.mSupportCardList != null ? mParameter.mSupportCardList.mSupportCardData : new ActionSystemParameter.SupportCardData[0];
		foreach (ActionSystemParameter.SupportCardData card in supports)
		{
			if (card == null || string.IsNullOrEmpty(card.mAssetBundleName)) continue;
			chrSys.loadSupportAssetBundle(card.mAssetBundleName);
			chrSys.loadSupportResource(card.mAssetBundleName);
		}
		List<SmashModeParameter.EnemyData> enemies = getEnemyDataList();
		foreach (SmashModeParameter.EnemyData enemy in enemies)
		{
			loadCharacter(enemy.ChrData, new List<ActionSystemParameter.SkillCardData>(enemy.SkillData));
		}
		while (!chrSys.CheckCharacterResourceLoadEnd())
		{
			yield return null;
		}

		// プレイヤーのチーム: 先頭のメンバーが出撃、残りは控え
		for (int i = 0; i < mParameter.mPlayerNum; i++)
		{
			GameObject chr = chrSys.createChr(null, ChrDefine.eTeam._ALFA, mParameter.mPlayerChrDataList[i], false, ChrDefine.eCHR.PLAYER);
			if (chr == null) continue;
			CharacterCore core = chr.GetComponent<CharacterCore>();
			setupEnemySkill(core, mParameter.mSpAtkCardList[i].mSpAtkCardData, mParameter.mExAtkCardList[i] != null ? mParameter.mExAtkCardList[i].mExAtkCardData : null);
			for (int s = 0; s < supports.Length; s++)
			{
				if (supports[s] != null && !string.IsNullOrEmpty(supports[s].mAssetBundleName)) core.setupSupportCtrl((CharacterCore.eSupportCategory)s, supports[s]);
			}
			chr.transform.localPosition = substance.PlayerPos;
			chr.transform.localEulerAngles = substance.PlayerRotate;
			chr.SetActive(mChrCoreList.Count == 0);
			if (mChrCoreList.Count == 0) mChrCoreList.Add(core);
		}
		// 敵の元(モデル非表示)。雑魚・レアはキャラIDごとにここから複製、ボスはそのまま出す
		foreach (SmashModeParameter.EnemyData enemy in enemies)
		{
			bool boss = enemy == substance.BossData;
			if (!boss && mSmashModeParameter.OriginalObject.ContainsKey(enemy.ChrData.mChrID)) continue;
			GameObject original = chrSys.createChr(null, ChrDefine.eTeam.NUM, enemy.ChrData, true);
			if (original == null) continue;
			foreach (SkinnedMeshRenderer mesh in original.GetComponentsInChildren<SkinnedMeshRenderer>()) mesh.enabled = false;
			if (boss) mSmashModeParameter.BossObject = original;
			else mSmashModeParameter.OriginalObject[enemy.ChrData.mChrID] = original;
		}
		// UIはキャラ(チームのアイコン・ゲージ)を見て組み立てる
		ActSysUI.CreateBattleUIAsset(UI_BUNDLE, "UI_Canvas_Battle");
		ActSysUI.CreateAnnounceUIAsset(UI_BUNDLE, "UI_Canvas_Announce");
		ActSysUI.CreateCutInExSkillUIAsset(UI_BUNDLE, "UI_Canvas_CutInExSkill");
		ActSysUI.CreateCutInExNameUIAsset(UI_BUNDLE, "UI_Canvas_CutInExName");
		if (tutorial)
		{
			InGameTutorialSys = new InGameTutorialSystem();
			ActSysUI.CreateTutorialUIAsset("UI_Canvas_Tutorial_PopUP", "UI/Common/");
		}
		else
		{
			ActSysUI.CreatePauseUIAsset(UI_BUNDLE, "UI_Canvas_Pause");
			ActSysUI.CreateContinueUIAsset(UI_BUNDLE, "UI_Canvas_Continue");
			ActSysUI.CreateResultUIAsset(ActSysUI.mResultWindow.RESULT_BUNDLE_NAME, "UI_Canvas_BattleResult");
		}

		while (!ActSysUI.isLoadUIDoneFinish())
		{
			yield return null;
		}
		bLoadSetup = true;

		// 開始演出
		LocalSystem<NowLoading>.Instance.EndLoading();
		SingletonGO<AppSoundManager>.Instance.PlayBGM(substance.BGMName);
		if (substance.BattleTime <= 0) ActSysUI.mBattleTimer.SetInfinite();
		// 討伐数はボス戦以外で出す
		ActSysUI.mEnemyCounter.SetDisp(mQuestMode != QUEST_MODE.BOSS);
		GSTEP = GStep.READY;
		if (mQuestMode == QUEST_MODE.BOSS)
		{
			mSmashModeParameter.BossAppear();
			// 出てきたボスをプレイヤーの狙える相手に加える(雑魚は補充時に加わる)
			mSmashModeParameter.UpdateTargetList();
			ActSysUI.mAnnounce.BossAnim(substance.BossData.ChrData.mName);
		}
		else
		{
			ActSysUI.mAnnounce.StartAnim();
		}
		yield return new WaitForSeconds(ANNOUNCE_TIME);
		GSTEP = GStep.BATTLE;
		mbBattleStart = true;
	}

	// 雑魚・レア・ボスの設定(ボスは最後)
	private List<SmashModeParameter.EnemyData> getEnemyDataList()
	{
		SmashModeParameter.Substance substance = mSmashModeParameter.mSubstance;
		List<SmashModeParameter.EnemyData> list = new List<SmashModeParameter.EnemyData>();
		if (substance.EnemyGroupDataList != null)
		{
			foreach (SmashModeParameter.EnemyGroupData group in substance.EnemyGroupDataList) list.AddRange(group.EnemyDataList);
		}
		if (substance.RareEnemyDataList != null) list.AddRange(substance.RareEnemyDataList);
		if (substance.BossData != null && substance.BossData.EnemyID > 0) list.Add(substance.BossData);
		return list;
	}

	private void loadCharacter(ActionSystemParameter.CharacterData chrData, List<ActionSystemParameter.SkillCardData> skills)
	{
		CharacterSystem chrSys = App.LocalSystem<CharacterSystem>.Instance;
		chrSys.loadCharacterAssetBundle(chrData);
		chrSys.createChrResource(chrData);
		foreach (ActionSystemParameter.SkillCardData skill in skills)
		{
			if (skill == null || string.IsNullOrEmpty(skill.mAnimName)) continue;
			chrSys.loadSkillAssetBundle(skill.mAnimName, skill.mEffectAssetBundleName);
			chrSys.loadSkillResource(skill.mAnimName, chrData);
		}
	}

	void Update()
	{
		updateHitSlow();
		if (!bLoadSetup) return;
		ActSysUI.Update();
		// チュートリアルの手順はヒントを閉じるまで進めない(次のヒントで上書きしない)。決着後は止める
		if (InGameTutorialSys != null && !mEndType.HasValue && !SingletonGO<TutorialManager>.Instance.IsEndDialog()) InGameTutorialSys.Update();
		if (mbMoveMainmanu)
		{
			// ポーズからのリタイア
			mbMoveMainmanu = false;
			GotoMainMenu(true);
		}
		if (GSTEP == GStep.BATTLE && !mEndType.HasValue) updateBattle();
		if (GSTEP == GStep.RESULT_END && !mbNextStageDisp) dispNextStage();
	}

	// 戦果画面を抜けたら、続きのクエストがあれば次のステージへボタンを出す
	private void dispNextStage()
	{
		mbNextStageDisp = true;
		if (GetBattleScene().mBattleStartParam.mNextQuestInfo == null) return;
		GameObject button = ActSysUI.mResultWindow.mResultObj.transform.FindChild("UI_Layout_BattleResult/Category_2/Button/Btn_NextStage").gameObject;
		UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
		entry.callback.AddListener((data) => ActSysUI.mResultWindow.OnNextStageButtonClick());
		button.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entry);
		button.SetActive(true);
	}

	/// <summary>
	/// 戦闘中: 敵の補充・撃破、時間、キャラチェンジ、勝敗
	/// </summary>
	private void updateBattle()
	{
		SmashModeParameter smash = mSmashModeParameter;
		SmashModeParameter.Substance substance = smash.mSubstance;
		// 体力の尽きたキャラは倒れる
		foreach (CharacterCore core in App.LocalSystem<CharacterSystem>.Instance.ChrCtrlList())
		{
			if (core != null && core.mStatus.MaxLife > 0 && core.mStatus.Life <= 0) Utility.orFLAG(ref core.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD);
		}
		smash.UpdateEnemyDeadandArrow();
		if (mQuestMode != QUEST_MODE.BOSS) smash.UpdateFillEnemy();
		smash.UpdateEnemyAppearCheck();
		updateChrChange();

		mClearTime += Time.deltaTime;
		if (substance.BattleTime > 0)
		{
			mBattleTimer = Mathf.Max(0.0f, mBattleTimer - Time.deltaTime);
			ActSysUI.mBattleTimer.SetBattleTimer(Mathf.CeilToInt(mBattleTimer));
		}

		// EXTRAは規定数討伐でボス出現
		if (mQuestMode == QUEST_MODE.EXTRA && !smash.IsBossAppear && smash.DestroyCount >= substance.ClearDestroyCount)
		{
			smash.BossAppear();
			smash.UpdateTargetList();
			if (smash.IsBossAppear)
			{
				ActSysUI.mEnemyCounter.SetDisp(false);
				ActSysUI.mAnnounce.BossAnim(substance.BossData.ChrData.mName);
			}
		}

		// 勝ち: NORMALは規定数討伐、BOSS・EXTRAはボスを倒す。負け: 全員倒れるか時間切れ
		bool win = (mQuestMode == QUEST_MODE.NORMAL)
			? smash.DestroyCount >= substance.ClearDestroyCount
			: smash.BossCore != null && isDead(smash.BossCore);
		if (win) endBattle(END_TYPE.WIN);
		else if (getAliveMember() < 0) endBattle(END_TYPE.LOSE);
		else if (substance.BattleTime > 0 && mBattleTimer <= 0.0f) endBattle(END_TYPE.TIME);
	}

	private static bool isDead(CharacterCore core)
	{
		return Utility.tstFLAG(core.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD);
	}

	// 生きているメンバー(今のキャラを優先、いなければ-1)
	private int getAliveMember()
	{
		List<CharacterCore> team = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
		for (int i = 0; i < team.Count; i++)
		{
			int id = (mTeam1PCurrentMemberID + i) % team.Count;
			if (!isDead(team[id])) return id;
		}
		return -1;
	}

	/// <summary>
	/// キャラチェンジ: チェンジボタンでクールタイム明けなら次の生きているメンバーへ。
	/// 担当キャラが倒れたら必ずチェンジする
	/// </summary>
	private void updateChrChange()
	{
		List<CharacterCore> team = App.LocalSystem<CharacterSystem>.Instance.Team1P_List;
		mTeam1PCharacterChangeTime = Mathf.Max(0.0f, mTeam1PCharacterChangeTime - Time.deltaTime);
		CharacterCore current = GetCurrentPlayerChr();
		if (current == null || team.Count < 2) return;
		bool dead = isDead(current);
		if (!dead && (mTeam1PCharacterChangeTime > 0.0f || !current.mInput.isTrg((ushort)(1 << (int)ChrDefine.eButton.CHRCHANGE)))) return;
		int next = getAliveMember();
		if (next < 0 || next == mTeam1PCurrentMemberID && !dead) next = (mTeam1PCurrentMemberID + 1) % team.Count;
		if (isDead(team[next])) return;
		CharacterCore core = team[next];
		core.transform.position = current.transform.position;
		core.transform.rotation = current.transform.rotation;
		current.gameObject.SetActive(false);
		core.gameObject.SetActive(true);
		mTeam1PCurrentMemberID = next;
		mChrCoreList[CharacterSystem.mPlayerNo] = core;
		mTeam1PCharacterChangeTime = mGameParameter.mChangeCharacterCoolTime;
	}

	/// <summary>
	/// 決着: 勝てば戦果へ、負けたらコンティニュー確認へ
	/// </summary>
	private void endBattle(END_TYPE type)
	{
		mEndType = type;
		mEndInfo.is_death |= type == END_TYPE.LOSE;
		ActSysUI.mAnnounce.EndAnim(type);
		StartCoroutine(endSequence(type));
	}

	private IEnumerator endSequence(END_TYPE type)
	{
		yield return new WaitForSeconds(ANNOUNCE_TIME);
		bool tutorial = InGameTutorialSys != null;
		if (type == END_TYPE.WIN)
		{
			GSTEP = GStep.RESULT;
			EndQuest(true, (result) =>
			{
				if (tutorial)
				{
					GotoMainMenu(false);
					return;
				}
				ActSysUI.SetAllVisible(false);
				ActSysUI.mResultWindow.IsTutorial = !SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR);
				ActSysUI.mResultWindow.SetUI(mParameter, mSmashModeParameter, mEndInfo, result);
				ActSysUI.mResultWindow.InAnim();
			});
		}
		else if (tutorial)
		{
			GotoMainMenu(true);
		}
		else
		{
			GSTEP = GStep.CONTINUE;
			ActSysUI.mContinueWindow.OpenWindow(ActionSystemUI.ActionUI_ContinueWindow.WINDOW_TYPE.NORMAL);
		}
	}

	/// <summary>
	/// 戦闘結果を送る(EndQuest)。finishは勝利、falseはリタイア
	/// </summary>
	private void EndQuest(bool finish, System.Action<API_EndBattle.ResultData> onComplete)
	{
		mEndInfo.is_finish = finish;
		mEndInfo.clear_time = Mathf.FloorToInt(mClearTime);
		foreach (int count in playerActionCounter.mKengekiCount.Values) mEndInfo.max_kengeki = Mathf.Max(mEndInfo.max_kengeki, count);
		mEndInfo.DropLlist.Clear();
		for (int rank = 1; rank < mSmashModeParameter.DropBoxNum.Length; rank++)
		{
			for (int n = 0; n < mSmashModeParameter.DropBoxNum[rank]; n++) mEndInfo.DropLlist.Add(rank);
		}
		LocalSystem<NowLoading>.Instance.StartLoading_S();
		new API_EndBattle(mEndInfo, (info, code, result) =>
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			onComplete(result);
		}, null).Call();
	}

	/// <summary>
	/// コンティニュー: 石があればContinueQuestで消費して全員復活、無ければショップ確認
	/// </summary>
	public void ContinueSlect()
	{
		if (GetStoneNum() <= 0)
		{
			ActSysUI.mContinueWindow.ReqShopSelectWindow();
			return;
		}
		API_StartBattle.SendStartQuestInfo quest = GetBattleScene().mBattleStartParam.mQuestInfo;
		API_ContinueQuest.SendContinueQuestInfo send = new API_ContinueQuest.SendContinueQuestInfo();
		send.map_id = quest.map_id;
		send.part_id = quest.part_id;
		send.quest_id = quest.quest_id;
		send.is_hard = quest.is_hard;
		LocalSystem<NowLoading>.Instance.StartLoading_S();
		new API_ContinueQuest(send, (info, code, result) =>
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			SetStoneNum(GetStoneNum() - result.dataList.usePaidPoint - result.dataList.useFreePoint);
			ActSysUI.mContinueWindow.CloseWindow();
			foreach (CharacterCore core in App.LocalSystem<CharacterSystem>.Instance.Team1P_List)
			{
				core.mStatus.Life = core.mStatus.MaxLife;
				Utility.clrFLAG(ref core.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD);
			}
			if (mBattleTimer <= 0.0f) mBattleTimer = mSmashModeParameter.mSubstance.BattleTime;
			ActSysUI.mSupprotCardButton.RequestContinue();
			mEndInfo.is_continue = true;
			mEndType = null;
			GSTEP = GStep.BATTLE;
		}, (info, code) =>
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			ActSysUI.mContinueWindow.ReqShopSelectWindow();
			return EnhancedEnumerator.NOP();
		}).Call();
	}

	private App.Scene.Battle GetBattleScene()
	{
		return Singleton<SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Battle>();
	}

	// シーン移動。bEndQuestなら先にリタイアを送る
	private void moveScene(bool bEndQuest, System.Action<App.Scene.Battle> move)
	{
		if (mbMoveScene) return;
		mbMoveScene = true;
		if (bEndQuest) EndQuest(false, (result) => move(GetBattleScene()));
		else move(GetBattleScene());
	}

	public void GotoMainMenu(bool bEndQuest)
	{
		moveScene(bEndQuest, (battle) => battle.MoveMainMenu());
	}

	public void GotoQuest(bool bEndQuest)
	{
		moveScene(bEndQuest, (battle) => battle.MoveQuest());
	}

	public void GotoNextStage()
	{
		moveScene(false, (battle) => battle.MoveNextQuest());
	}

	public void GotoShop()
	{
		GetBattleScene().MoveShop();
	}
}
