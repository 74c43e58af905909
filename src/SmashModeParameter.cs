/*
 * Runs the enemy side of a smash-style battle: an Inspector-edited Substance describes enemy
 * groups, a rare-enemy list and a boss, and the runtime lists track reserved slots, queued spawns
 * and live enemies. UpdateFillEnemy reserves free group slots and queues spawns once live plus
 * queued enemies fall to the refill threshold, then FillEnemyExec spawns from the OriginalObject
 * prefabs. UpdateEnemyDeadandArrow rolls drops for dead enemies, removes them, counts kills toward
 * the next rare appearance, and points the off-screen arrows at the nearest mid-zako or the rare.
 * UpdateEnemyAppearCheck plays the entry effects of new spawns. Substance.Init must run before
 * filling, because the slot total it computes decides when filling stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmashModeParameter : MonoBehaviour
{
	/// <summary>
	/// Kills since the last rare spawn. DestroyCountUpdate raises it, and it is reset to 0 when a
	/// rare is queued. UpdateFillEnemy compares it with RareAppeareNum.
	/// </summary>
	private int RareAppeareCount;

	[System.NonSerialized] public int DestroyCount;
	/// <summary>
	/// Drop tiers by index: 1 copper, 2 silver, 3 gold, 4 rainbow. Index 0 is never written here.
	/// </summary>
	[System.NonSerialized] public int[] DropBoxNum = new int[5];
	/// <summary>
	/// Boxes won from ordinary enemies that lack the DEATH flag. Boss drops do not add to it, and
	/// its value is pushed to the drop-count UI.
	/// </summary>
	private int DropBoxCount;

	/// <summary>
	/// One flag per arrow. 0 is past the top edge, 1 below the lower limit, 2 left of the screen, 3
	/// right of it. Each index is cast to SERCH_DIR when the arrows are shown.
	/// </summary>
	private bool[] IsEnemyArrowDir = new bool[4];

	[System.NonSerialized] public bool IsBossAppear;
	[System.NonSerialized] public bool IsBossDrop = false;
	[System.NonSerialized] public CharacterCore BossCore = null;
	[System.NonSerialized] public CharacterCore RareCore = null;
	[System.NonSerialized] public GameObject BossObject = null;
	/// <summary>
	/// Latches after SetAllDispOFF so that the hide call runs once, not every frame, while no enemy
	/// is being tracked.
	/// </summary>
	private bool IsArrowOFF;
	/// <summary>
	/// Allows one rare at a time. It is set when a rare is queued and cleared when RemoveEnemy
	/// removes it.
	/// </summary>
	private bool IsRareAppear;

	public class SkillData
	{
		public int Skill_1;
		public int Skill_2;
		public int Skill_3;
	}
	[System.Serializable]
	public class EnemyData
	{
		public int EnemyID;
		[System.NonSerialized] public int Index;
		[System.NonSerialized] public int money;
		[System.NonSerialized] public ActionSystemParameter.CharacterData ChrData;
		/// <summary>
		/// Tier weights are compared with a roll of 1 to 10000, so they read as parts per ten
		/// thousand.
		/// </summary>
		[System.NonSerialized] public App.WebAPI.API_StartBattle.dropRate DropProbability = new App.WebAPI.API_StartBattle.dropRate();
		[System.NonSerialized] public ActionSystemParameter.SkillCardData[] SkillData = new ActionSystemParameter.SkillCardData[3];
	}
	[System.Serializable]
	public class EnemyGroupData
	{
		[Header("敵リスト(中雑魚を一番上にすること)")]
		public List<EnemyData> EnemyDataList;
		[Header("敵グループ中心座標")]
		public Vector3 Pos;
		[Tooltip("半径内にばらけて出現する")]
		[Header("中心座標からの出現範囲(円半径)")]
		public float Radius;
	}
	[System.Serializable]
	public class BossData : EnemyData
	{
		public Vector3 Pos;
		[System.NonSerialized] public ActionSystemParameter.SkillCardData ExSkillData;
	}
	public class EnemyEntryInfo
	{
		public int GroupID;
		public int Num;
	}
	public class EnemyEntryQueData : EnemyEntryInfo
	{
		public ActionSystemParameter.CharacterData ChrData;
		public bool bRare;
	}
	public class CurrentEnemyInfo
	{
		public int GroupID;
		public int Num;
		public int Index;
		public uint EnemyF;
		public CharacterCore ChrCore;
		public App.WebAPI.API_StartBattle.dropRate DropProbability;
		public int money;
	}

	[System.Serializable]
	public class Substance
	{
		[Header("ステージ")]
		public int StageNo;
		[Header("ステージタイプ")]
		public int StageType;
		[Header("クエスト種類")]
		public ActionSystem.QUEST_MODE QuestMode;
		[Header("クリア条件")]
		public ActionSystem.CLEAR_TYPE ClearType;
		[Header("クエスト制限時間")]
		public int BattleTime;
		[Header("難易度")]
		public CPUSystem.DifficultyType Difficulty;
		[Header("BGM")]
		public string BGMName;
		[Header("プレイヤー初期位置")]
		public Vector3 PlayerPos;
		[Header("プレイヤー初期向き")]
		public Vector3 PlayerRotate;

		[Header("クリアに必要な討伐数")]
		public int ClearDestroyCount;

		[Header("最大敵出現可能数")]
		[Tooltip("ゲーム中は常にこの敵数を維持")]
		public int EnemyMax;
		[Tooltip("この敵数以下になったら補充")]
		[Header("敵補充基準値")]
		public int EnemyFillNum;
		[Tooltip("この敵数倒したら出現する可能性がある")]
		[Header("レア敵出現条件")]
		public int RareAppeareNum;
		[Header("レア敵出現率")]
		public int RareProbability;
		[Header("レア敵逃走時間")]
		public int RareEscapeTime;

		[Header("雑魚敵グループ設定")]
		public List<EnemyGroupData> EnemyGroupDataList;

		[Header("レア敵設定(このリストからレア敵が抽選される)")]
		public List<EnemyData> RareEnemyDataList;

		[Header("ボス設定")]
		public BossData BossData;

		[Header("クエスト名")]
		public string QuestName;
		[Header("評価:タイム(秒単位)")]
		public int EvaluationTime;
		[Header("評価:最大連撃数")]
		public int EvaluationCombo;
		[Header("評価:総ダメージ値")]
		public int EvaluationDamage;

		[System.NonSerialized] public int EnemyNum;
		[System.NonSerialized] public int BossNum;

		/// <summary>
		/// Counts every configured enemy entry. Example: groups of 3 and 2 entries, two rare
		/// entries and a boss with EnemyID 5 give EnemyNum 3+2+2+1 = 8 and BossNum 1. A boss with
		/// EnemyID 0 or below is not counted.
		/// </summary>
		public void Init()
		{
			EnemyNum = 0;
			BossNum = 0;
			if (EnemyGroupDataList != null)
			{
				for (int i = 0; i < EnemyGroupDataList.Count; i++)
				{
					EnemyGroupData egData = EnemyGroupDataList[i];
					// A group with a null EnemyDataList would throw here; only the outer lists are
					// null-checked.
					for (int n = 0; n < egData.EnemyDataList.Count; n++)
					{
						EnemyNum++;
					}
				}
			}

			if (RareEnemyDataList != null)
			{
				for (int r = 0; r < RareEnemyDataList.Count; r++)
				{
					EnemyNum++;
				}
			}

			if (BossData != null && BossData.EnemyID > 0)
			{
				EnemyNum++;
				BossNum++;
			}
		}
	}
	public Substance mSubstance;

	private List<EnemyEntryQueData> enemyEntryQueData = new List<EnemyEntryQueData>();
	public Dictionary<int, GameObject> OriginalObject = new Dictionary<int, GameObject>();
	public List<EnemyEntryInfo> EnemyEntryInfoList = new List<EnemyEntryInfo>();
	public List<CurrentEnemyInfo> CurrentEnemyList = new List<CurrentEnemyInfo>();

	public SmashModeParameter()
	{
		RareAppeareCount = 0;
		DestroyCount = 0;
		DropBoxCount = 0;
		BossCore = null;
		IsBossAppear = false;
		IsBossDrop = false;
		IsRareAppear = false;
		IsArrowOFF = false;
		BossObject = null;
	}

	/// <summary>
	/// Also empties the configured group and rare lists inside mSubstance, so Init would count 0
	/// for them afterwards. Counters, DropBoxNum, BossCore, RareCore and the flags are left as they
	/// are.
	/// </summary>
	public void Clear()
	{
		if (mSubstance != null && mSubstance.EnemyGroupDataList != null)
		{
			mSubstance.EnemyGroupDataList.Clear();
		}

		if (mSubstance != null && mSubstance.RareEnemyDataList != null)
		{
			mSubstance.RareEnemyDataList.Clear();
		}

		if (enemyEntryQueData != null)
		{
			enemyEntryQueData.Clear();
		}

		if (mAppearChrCoreList != null)
		{
			mAppearChrCoreList.Clear();
		}

		if (OriginalObject != null)
		{
			OriginalObject.Clear();
		}

		if (EnemyEntryInfoList != null)
		{
			EnemyEntryInfoList.Clear();
		}

		if (CurrentEnemyList != null)
		{
			CurrentEnemyList.Clear();
		}
	}

	/// <summary>
	/// 現在出現中の敵リストから削除
	/// </summary>
	public void RemoveCurrentEnemyList(CurrentEnemyInfo info)
	{
		// Removes by reference, and only the first occurrence.
		CurrentEnemyList.Remove(info);
	}

	// 現在出現中の敵の位置をグループ設定された位置に戻す
	public void InitCurrentEnemyPos()
	{
		// Dead or rolling enemies are left where they are. Each one kept is placed in the group of
		// its slot, which is also true for a rare enemy.
		for (int i = 0; i < CurrentEnemyList.Count; i++)
		{
			CurrentEnemyInfo info = CurrentEnemyList[i];
			if (!Utility.tstFLAG(info.ChrCore.mChrF,ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD) 
				&& !Utility.tstFLAG(info.ChrCore.mChrF,ChrDefine.ECOND_STS.CHARACTER_FLAG_ROLLING))
			{
				EnemyGroupData groupData = mSubstance.EnemyGroupDataList[info.GroupID];
				// 中雑魚はグループ設定された中心座標に設定する
				if (info.Num == 0)
				{
					info.ChrCore.transform.position = groupData.Pos;
				}
				else
				{
					// A fresh random point, not the one used at spawn.
					info.ChrCore.transform.position = GetEnemyStartPosition(groupData.Radius, groupData.Pos);
				}
				// 向きをプレイヤーに向けて初期化する
				SetEnemyStartRotation(info.ChrCore.gameObject);
			}
		}
	}

	// 倒れている敵を探索
	// 画面に見えてない敵を探索
	public void UpdateEnemyDeadandArrow()
	{
		// Set once any dead enemy is removed, so that the lock-on target list is rebuilt a single
		// time after the loop.
		bool bDestroyFlag = false;

		CharacterCore pCore = App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr();
		// Drops the player's lock-on if the target has died, before any enemy is removed.
		if (pCore != null && pCore.mTargetChrCore != null && Utility.tstFLAG(pCore.mTargetChrCore.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD))
		{
			pCore.mLockonTarget = null;
			pCore.mTargetChrCore = null;
		}

		CharacterCore LastingEnemy = null;
		float NearEnemyLength = 0;
		// A live rare always takes the arrow, and the nearest-enemy search below is skipped while
		// RareCore is set.
		if(RareCore)
		{
			LastingEnemy = RareCore;
		}

		for (int i = 0; i < CurrentEnemyList.Count; i++)
		{
			CurrentEnemyInfo info = CurrentEnemyList[i];

			if (Utility.tstFLAG(info.ChrCore.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD))
			{
				ActionSystemUI sysUI = App.LocalSystem<ActionSystem>.Instance.ActSysUI;
				if (Utility.tstFLAG(info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_MID_ZAKO)
					|| Utility.tstFLAG(info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE) )
				{
					sysUI.mEnemyMiniGauge.GaugeReturn(info.ChrCore);
				}
				bool bDrop = false;
				bool bDeath = Utility.tstFLAG(info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_DEATH);

				//確率テーブル
				int dProb = UnityEngine.Random.Range(1, 10001);
				// Drops and money are granted only after the in-game tutorial step counts as
				// cleared. Before that, a dead enemy still gets its kill recorded and is removed.
				if (Zenlavan.SingletonGO<App.TutorialManager>.Instance.ClearCheck(App.TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
				{
					//レインボー
					if (info.DropProbability.rainbow != 0 && dProb <= info.DropProbability.rainbow)
					{
						bDrop = true;
						DropBoxNum[4]++;
						// The drop effect is requested only when the enemy lacks the DEATH flag;
						// the tier count is raised either way.
						if (!bDeath) {
							App.LocalSystem<EffectSystem>.Instance.reqDropEft(EftDefine.eEFTDROP.GOLD, info.ChrCore, info.ChrCore.transform.position, info.ChrCore.transform.eulerAngles);
						}
					}
					//ゴールド
					else if (info.DropProbability.gold != 0 && dProb <= info.DropProbability.gold + info.DropProbability.rainbow)
					{
						bDrop = true;
						DropBoxNum[3]++;
						if (!bDeath) {
							App.LocalSystem<EffectSystem>.Instance.reqDropEft(EftDefine.eEFTDROP.GOLD, info.ChrCore, info.ChrCore.transform.position, info.ChrCore.transform.eulerAngles);
						}
					}
					//シルバー
					else if (info.DropProbability.silver != 0 && dProb <= info.DropProbability.silver + info.DropProbability.gold + info.DropProbability.rainbow)
					{
						bDrop = true;
						DropBoxNum[2]++;
						if (!bDeath) {
							App.LocalSystem<EffectSystem>.Instance.reqDropEft(EftDefine.eEFTDROP.SILVER, info.ChrCore, info.ChrCore.transform.position, info.ChrCore.transform.eulerAngles);
						}
					}
					//カッパー
					else if (info.DropProbability.copper != 0 && dProb <= info.DropProbability.copper + info.DropProbability.silver + info.DropProbability.gold + info.DropProbability.rainbow)
					{
						bDrop = true;
						DropBoxNum[1]++;
						if (!bDeath) {
							App.LocalSystem<EffectSystem>.Instance.reqDropEft(EftDefine.eEFTDROP.BRONZE, info.ChrCore, info.ChrCore.transform.position, info.ChrCore.transform.eulerAngles);
						}
					}
					//金
					else
					{
						// Money is granted only when no box tier was hit. The money total on
						// screen is refreshed from the running result.
						App.LocalSystem<ActionSystem>.Instance.AddResultMoney(info.money);
						App.LocalSystem<ActionSystem>.Instance.ActSysUI.mDropCount.SetMoneyCount(App.LocalSystem<ActionSystem>.Instance.GetResultMoney());

						//エフェクト
						App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0210_00",
							null, ChrDefine.eJoint.J_NULL, string.Empty,
							info.ChrCore.transform.position, UnityEngine.Quaternion.identity, "eff_cm_0210_00", false, false);
						App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Drop_Credit");
					}
				}

				// ドロップしていたらドロップ数を加算
				if (bDrop && !Utility.tstFLAG(info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_DEATH))
				{
					DropBoxCount++;
					App.LocalSystem<ActionSystem>.Instance.ActSysUI.mDropCount.SetBoxCount(DropBoxCount);
				}

				// 撃破数を保持する
				if (!Utility.tstFLAG(info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE))
				{
					App.LocalSystem<ActionSystem>.Instance.AddResultInfoZakoDestroy(info.Index);
				}
				else
				{
					App.LocalSystem<ActionSystem>.Instance.AddResultInfoRareDestroy(info.Index);
				}

				// The effect, the kill counters and the sound run only when RemoveEnemy actually
				// found and destroyed this enemy.
				if (RemoveEnemy(info))
				{
					OnRemoveEffect(info);
					bDestroyFlag = true;

					// 討伐数を保持する
					DestroyCountUpdate();

					//SEの再生
					App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Disappear_Zako");
				}
			}
			//一番近い敵を保持する
			else if (info.Num == 0 && RareCore == null)
			{
				//プレイヤーから敵への距離
				float length = Vector3.Distance(CurrentEnemyList[i].ChrCore.transform.position, App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr().transform.position);
				if (LastingEnemy == null || length < NearEnemyLength)
				{
					LastingEnemy = info.ChrCore;
					NearEnemyLength = length;
				}
			}
		}

		// The boss is rolled at most once, guarded by IsBossDrop. This roll uses the same tiers
		// but touches neither DropBoxCount nor the UI.
		if (BossCore != null && !IsBossDrop && Utility.tstFLAG(BossCore.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD)
			&& Zenlavan.SingletonGO<App.TutorialManager>.Instance.ClearCheck(App.TutorialManager.TUTORIAL_STEP.INGAME_CLEAR)) 
		{
			BossData bossData = mSubstance.BossData;
	
			//確率テーブル
			int dProb = Random.Range(1, 10001);
			//レインボー
			if (bossData.DropProbability.rainbow != 0 && dProb <= bossData.DropProbability.rainbow)
			{
				DropBoxNum[4]++;
			}
			//ゴールド
			else if (bossData.DropProbability.gold != 0 && dProb <= bossData.DropProbability.gold + bossData.DropProbability.rainbow)
			{
				DropBoxNum[3]++;
			}
			//シルバー
			else if (bossData.DropProbability.silver != 0 && dProb <= bossData.DropProbability.silver + bossData.DropProbability.gold + bossData.DropProbability.rainbow)
			{
				DropBoxNum[2]++;
			}
			//カッパー
			else if (bossData.DropProbability.copper != 0 && dProb <= bossData.DropProbability.copper + bossData.DropProbability.silver + bossData.DropProbability.gold + bossData.DropProbability.rainbow)
			{
				DropBoxNum[1]++;
			}
			//金
			else
			{
				App.LocalSystem<ActionSystem>.Instance.AddResultMoney(bossData.money);
			}

			IsBossDrop = true;
		}

		// 画面に見えてない敵も探す(一番近い中雑魚かレア敵のみ)
		if (LastingEnemy != null)
		{
			IsArrowOFF = false;
			// The second argument tells the arrow UI whether the tracked enemy is the rare.
			SearchDispInEnemy(LastingEnemy.transform.position, RareCore != null);
		}
		else
		{
			if(!IsArrowOFF)
			{
				IsArrowOFF = true;
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.mEnemyArrow.SetAllDispOFF();
			}
		}

		// 倒れている敵を削除した場合ロックオンターゲットリストを更新する
		if (bDestroyFlag)
		{
			UpdateTargetList();
		}
	}

	// 退場エフェクトを実行
	public void OnRemoveEffect(CurrentEnemyInfo aInfo)
	{
		// Looks up a shared definition by the name of the character's exit effect. If EffectSystem
		// is missing or has no entry, the character's own exit effect is played instead.
		CmnAnimDirects.Substance substance = null;

		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(aInfo.ChrCore.mCmnAnimDirects.mEftChrExit.Name);
		}

		if(substance != null)
		{
			aInfo.ChrCore.requestEftFromParam(substance.mEftChrExit);
		}
		else
		{
			aInfo.ChrCore.requestEftFromParam(aInfo.ChrCore.mCmnAnimDirects.mEftChrExit);
		}
	}

	// 現在出現中の敵を削除
	public bool RemoveEnemy(CurrentEnemyInfo aInfo)
	{
		if (aInfo == null || aInfo.ChrCore == null)
		{
			return false;
		}

		GameObject enemyObj = aInfo.ChrCore.gameObject;
		if (enemyObj == null)
		{
			return false;
		}

		for (int i = 0; i < CurrentEnemyList.Count; i++)
		{
			if (aInfo == CurrentEnemyList[i])
			{
				// レア敵だった場合はフラグもリセット
				if (Utility.tstFLAG(aInfo.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE))
				{
					IsRareAppear = false;
					RareCore = null;
				}

				RemoveCurrentEnemyList( CurrentEnemyList[i] );
				App.LocalSystem<CharacterSystem>.Instance.DestroyCharacter(enemyObj);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Frees the first reservation that matches aInfo's GroupID and Num, which makes that slot
	/// eligible in the next UpdateFillEnemy pass.
	/// </summary>
	public bool RemoveEntryEnemy(CurrentEnemyInfo aInfo)
	{
		if (aInfo == null)
		{
			return false;
		}

		for (int i = 0; i < EnemyEntryInfoList.Count; i++)
		{
			if (EnemyEntryInfoList[i].Num == aInfo.Num
				&& EnemyEntryInfoList[i].GroupID == aInfo.GroupID)
			{
				EnemyEntryInfoList.Remove(EnemyEntryInfoList[i]);
				break;
			}
		}

		return false;
	}

	/// <summary>
	/// Called once per removed dead enemy. It raises the rare-appearance counter along with the
	/// total.
	/// </summary>
	public void DestroyCountUpdate()
	{
		RareAppeareCount++;
		DestroyCount++;
	}

	public void UpdateTargetList()
	{
		CharacterCore pCore = App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr();
		if (pCore != null)
		{
			// Rebuilds the list first, then updates the current target from it.
			pCore.SetTargetList();
			pCore.updateTarget();
		}
	}

	public void SearchDispInEnemy(Vector3 pos, bool isRare)
	{
		for (int i = 0; i < 4; i++)
		{
			IsEnemyArrowDir[i] = false;
		}

		float UI_Y_PLUS = 50.0f;
		float UI_Y_MINUS = -700.0f;

		// Gives pixel coordinates with the origin at the bottom-left. Example with a
		// 1080-pixel-high screen: y = 1031 gives 1031+50 = 1081 > 1080, which sets index 0. The
		// lower limit of -700 lies well below the bottom edge. A corner can set two flags.
		Vector3 enemyPos = Camera.main.WorldToScreenPoint(pos);

		if (enemyPos.x < 0)
		{
			IsEnemyArrowDir[2] = true;
		}

		if (enemyPos.x > Screen.width)
		{
			IsEnemyArrowDir[3] = true;
		}

		if (enemyPos.y < UI_Y_MINUS)
		{
			IsEnemyArrowDir[1] = true;
		}

		if (enemyPos.y + UI_Y_PLUS > Screen.height)
		{
			IsEnemyArrowDir[0] = true;
		}

		for (int i = 0; i < 4; i++)
		{
			if (IsEnemyArrowDir[i])
			{
				// Every direction is written each call, so arrows no longer flagged are switched
				// off.
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.mEnemyArrow.SetDisp((ActionSystemUI.ActionUI_EnemyArrow.SERCH_DIR)i, true, isRare);
			}
			else
			{
				App.LocalSystem<ActionSystem>.Instance.ActSysUI.mEnemyArrow.SetDisp((ActionSystemUI.ActionUI_EnemyArrow.SERCH_DIR)i, false, isRare);
			}
		}
	}

	/// <summary>
	/// Filled by FillEnemyExec. UpdateEnemyAppearCheck plays each entry's appearance effect and
	/// then removes it.
	/// </summary>
	private List<CharacterCore> mAppearChrCoreList = new List<CharacterCore>();//出現したキャラのコア
	public void UpdateFillEnemy()
	{
		// 敵のスポーン更新
		if (mSubstance != null)
		{

			// 敵数がMAXまで出していた場合は処理しない
			if (EnemyEntryInfoList.Count == (mSubstance.EnemyNum - mSubstance.BossNum))
			{
				return;
			}

			// 待機中と現在出ている敵数を足した数が補充基準値以下の場合は、補充する
			if (CurrentEnemyList.Count + enemyEntryQueData.Count <= mSubstance.EnemyFillNum)
			{
				// MAX(補充する最大数)と現在出ている敵の差を参照する
				int enemyOutNum = mSubstance.EnemyMax - CurrentEnemyList.Count;

				int enemyFillNum = 0;
				// 雑魚グループの最大応援数を数える
				for (int i = 0; i < mSubstance.EnemyGroupDataList.Count; i++)
				{
					EnemyGroupData egData = mSubstance.EnemyGroupDataList[i];

					// 雑魚の数だけ繰り返す
					for (int n = egData.EnemyDataList.Count - 1; n >= 0; n--)
					{
						EnemyData eData = egData.EnemyDataList[n];

						// 現在補充中
						bool bIsEntry = false;
						// 補充要求情報リストから探す
						for (int e = 0; e < EnemyEntryInfoList.Count; e++)
						{
							EnemyEntryInfo eInfo = EnemyEntryInfoList[e];

							if (eInfo.GroupID == i && eInfo.Num == n)
							{
								bIsEntry = true;
								break;
							}
						}

						// 補充予約リストの中にそのIDがいなかった場合
						if (!bIsEntry)
						{
							// レア出現条件を満たしていて、レア抽選に入り、倒した数もレア出現可能な数の場合
							// かつ0番目以外の雑魚(中雑魚は除く)
							if (!IsRareAppear
								&& RareAppeareCount >= mSubstance.RareAppeareNum
								&& n != 0
								&& ( mSubstance.RareProbability != 0 
								&& Random.Range(1,100) <= mSubstance.RareProbability) )
							{
								// レア敵リストから呼んでいいレア敵を探す
								for (int r = 0; r < mSubstance.RareEnemyDataList.Count; r++)
								{
									EnemyData reData = mSubstance.RareEnemyDataList[r];
									// The Dictionary indexer needs every ChrID used to be present
									// in OriginalObject. A missing key throws
									// KeyNotFoundException, not null.
									if (OriginalObject[reData.ChrData.mChrID] != null)
									{
										EnemyEntryQueData enqData = new EnemyEntryQueData();
										enqData.ChrData = reData.ChrData;
										enqData.GroupID = i;
										enqData.Num = n;
										enqData.bRare = true;
										// INするキューリストに保持する
										enemyEntryQueData.Add(enqData);

										// 確定
										EnemyEntryInfo info = new EnemyEntryInfo();
										info.GroupID = i;
										info.Num = n;
										EnemyEntryInfoList.Add(info);

										enemyFillNum++;

										RareAppeareCount = 0;
										IsRareAppear = true;

										break;
									}
								}

								// If no rare entry had a prefab, this slot is neither reserved nor
								// queued this pass; the else branch below is not tried.
								if (enemyFillNum == enemyOutNum)
								{
									break;
								}

							}
							else if (OriginalObject[eData.ChrData.mChrID] != null)
							{
								EnemyEntryQueData enqData = new EnemyEntryQueData();
								enqData.ChrData = eData.ChrData;
								enqData.GroupID = i;
								enqData.Num = n;
								enqData.bRare = false;
								// INするキューリストに保持する
								enemyEntryQueData.Add(enqData);

								// 確定
								EnemyEntryInfo info = new EnemyEntryInfo();
								info.GroupID = i;
								info.Num = n;
								EnemyEntryInfoList.Add(info);

								enemyFillNum++;

								if (enemyFillNum == enemyOutNum)
								{
									break;
								}
							}
						}
					}

					if (enemyFillNum == enemyOutNum)
					{
						break;
					}
				}

			}
		}

		FillEnemyExec();
	}	
	
	// 補充実行
	public void FillEnemyExec()
	{
		// キューリストで補充を促してきた雑魚を出す
		for (int l = 0; l < enemyEntryQueData.Count; l++)
		{
			EnemyEntryQueData enqData = enemyEntryQueData[l];
			if (OriginalObject[enqData.ChrData.mChrID] != null)
			{
				GameObject orobj = OriginalObject[enqData.ChrData.mChrID];

				GameObject enemy = App.LocalSystem<CharacterSystem>.Instance.InstantiateChr(orobj,
					ChrDefine.eTeam.NUM,
					enqData.ChrData.mChrID, 0, 0, enqData.ChrData);

				if (enemy)
				{
					CharacterCore enemyC = enemy.GetComponent<CharacterCore>();
					if (enemyC != null)
					{
						EnemyData data = null;
						EnemyGroupData groupData = mSubstance.EnemyGroupDataList[enqData.GroupID];
						if (enqData.bRare)
						{
							// The loop stops on the first match, so drop rates, money and EnemyID
							// below come from the matching rare entry.
							for (int r = 0; r < mSubstance.RareEnemyDataList.Count; r++)
							{
								data = mSubstance.RareEnemyDataList[r];
								if (data.ChrData.mChrID == enqData.ChrData.mChrID)
								{
									App.LocalSystem<ActionSystem>.Instance.setupEnemySkill(enemyC, data.SkillData, null);
									break;
								}
							}

							// Setting RareCore here makes the arrow track the rare from the next
							// UpdateEnemyDeadandArrow onward.
							RareCore = enemyC;

							// レアの場合は演出用アニメーションを再生する
							App.LocalSystem<ActionSystem>.Instance.ActSysUI.mAnnounce.RareAnim(false);
						}
						else
						{
							data = groupData.EnemyDataList[enqData.Num];

							App.LocalSystem<ActionSystem>.Instance.setupEnemySkill(enemyC, data.SkillData, null);
						}

						// Uses the same rule as InitCurrentEnemyPos: the center point for index 0,
						// otherwise a random point within the group radius.
						if (enqData.Num == 0)
						{
							enemy.transform.localPosition = groupData.Pos;
						}
						else
						{
							enemy.transform.localPosition = GetEnemyStartPosition(groupData.Radius, groupData.Pos);
						}

						// 向きをプレイヤーに向けて初期化する
						SetEnemyStartRotation(enemy.gameObject);

						CurrentEnemyInfo info = new CurrentEnemyInfo();
						info.GroupID = enqData.GroupID;
						info.Num = enqData.Num;
						info.ChrCore = enemyC;
						info.DropProbability = data.DropProbability;
						info.Index = data.Index;
						info.money = data.money;

						// The AI parameter set is chosen by the EnemyID of the entry the spawn
						// came from.
						enemyC.mCpuParamName = CPUCore.GetCpuParamName(data.EnemyID);

						// A rare gets only the RARE flag. An ordinary spawn in slot 0 gets
						// MID_ZAKO, which the gauge return and arrow logic test.
						if (enqData.bRare)
						{
							Utility.orFLAG(ref info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE);
						}
						else if (enqData.Num == 0)
						{
							Utility.orFLAG(ref info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_MID_ZAKO);
						}

						// 現在期間中の敵一覧に保持する
						CurrentEnemyList.Add(info);

						// ターゲットリストを更新する
						if (App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr() != null)
						{
							App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr().SetTargetList();
						}

						// Removing while indexing is fine here because the break right after
						// leaves the loop.
						enemyEntryQueData.Remove(enqData);

						//出現エフェクトチェック用
						mAppearChrCoreList.Add(enemyC);
						break;
					}
				}
			}
		}
	}

	// 指定位置に対して、指定した半径の円内でランダムな位置を指定する
	public Vector3 GetEnemyStartPosition(float radius, Vector3 cpos)
	{
		Vector3 spawnPosition = Vector3.zero;

		Vector2 pos = UnityEngine.Random.insideUnitCircle * radius;
		spawnPosition.x = pos.x;
		spawnPosition.y = 0;
		spawnPosition.z = pos.y;

		// 指定位置に対して出現位置を加算して返す
		spawnPosition = cpos + (spawnPosition);

		return spawnPosition;
	}
	// 初期位置の時指定したオブジェクトの向きを実行時プレイヤーに向ける
	public void SetEnemyStartRotation(GameObject obj)
	{
 		CharacterCore pChar = App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr(); 
		Vector3 targetPos = pChar.transform.position;
		targetPos.y = obj.transform.position.y;

		obj.transform.LookAt(targetPos);
	}

	/// <summary>
	/// Does nothing unless BossObject has been set. BossCore and IsBossAppear are set only once the
	/// spawned boss has a CharacterCore.
	/// </summary>
	public void BossAppear()
	{
		if (BossObject != null)
		{
			GameObject bossObj = App.LocalSystem<CharacterSystem>.Instance.createChr(BossObject,
				ChrDefine.eTeam.NUM, mSubstance.BossData.ChrData, false, 0, 1);

			if (bossObj)
			{
				CharacterCore bossC = bossObj.GetComponent<CharacterCore>();
				if (bossC != null)
				{
					App.LocalSystem<ActionSystem>.Instance.setupEnemySkill(bossC,
						mSubstance.BossData.SkillData,
						mSubstance.BossData.ExSkillData);

					bossObj.transform.localPosition = mSubstance.BossData.Pos;
					SetEnemyStartRotation(bossObj.gameObject);

					BossCore = bossC;

					IsBossAppear = true;
				}
			}
		}
	}

	/// <summary>
	/// Puts a live boss back to its configured position, facing the player, like
	/// InitCurrentEnemyPos does for the zako.
	/// </summary>
	public void ResetBossPosRotate()
	{
		if (BossCore != null)
		{
			BossCore.transform.localPosition = mSubstance.BossData.Pos;
			SetEnemyStartRotation(BossCore.gameObject);
		}
	}

	/// <summary>
	/// Entries with a null core or a null mCmnAnimDirects are kept in the list and checked again on
	/// later calls.
	/// </summary>
	public void UpdateEnemyAppearCheck()
	{
		if (mAppearChrCoreList.Count != 0)
		{
			for (int j = 0; j < mAppearChrCoreList.Count; j++)
			{
				CharacterCore chrCore = mAppearChrCoreList[j];
				if (chrCore != null && chrCore.mCmnAnimDirects != null)
				{
					CmnAnimDirects.Substance substance = null;

					//敵エフェクトを個別に読み込む
					if (App.LocalSystem<EffectSystem>.Instance != null)
					{
						// A shared definition found under the name of the character's appearance
						// effect takes precedence over the character's own.
						substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(chrCore.mCmnAnimDirects.mEftChrAppearance.Name);
					}

					//個別定義がなければデフォルト定義、あるいは未使用の定義で読み込む
					if (substance != null)
					{
						chrCore.requestEftFromParam(substance.mEftChrAppearance);
					}
					else
					{
						chrCore.requestEftFromParam(chrCore.mCmnAnimDirects.mEftChrAppearance);
					}

					// Ordinary spawns reuse the zako disappear sound; only a rare gets its own
					// appearance sound.
					if (!Utility.tstFLAG(chrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE)){
						//SEの再生
						App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Disappear_Zako");
					}else{
						//レア敵出現専用SEの再生
						App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Emergence_RareZako");
					}

					mAppearChrCoreList.RemoveAt(j);
					// Steps back after RemoveAt so that the element moved into slot j is not
					// skipped.
					j--;
				}
			}
		}
	}
}
