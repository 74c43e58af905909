using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using App;
using App.Scene;
using App.WebAPI;
using UnityEngine;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// B1-B12: a battle set up from the StartQuest answer (Hero 100/100 against Grunts 300 hp, 50 def,
	// one kill to clear) and the rules it rests on.
	public class BattleTests : IDisposable
	{
		// One port for the process: the framework keeps the server address of its first start.
		static readonly int s_port = 19000 + new System.Random().Next(1000);

		// Runs frames in real time (the server answers on its own thread) until done() or the time is up.
		static bool Until(Func<bool> done, int seconds = 30)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds)
					return false;
				PlayerLoop.Frame();
				Thread.Sleep(1);
			}
			return true;
		}

		// Boot, then StartQuest and the battle entered through the master data scene as the quest screen
		// does, up to the fight with the first Grunt on the field; the player stands (the blank model has
		// no action list to pick its idle motion from).
		static CharacterCore StartBattle(Action<API_StartBattle.ResultData> edit = null)
		{
			RuntimeTests.NewRun();
			PlayerLoop.SceneLoaded = Host.Scenes.Fill;
			PlayerLoop.PrefabLoaded = Host.Prefabs.Fill;
			GameServer.Stop();
			GameServer.Start(s_port);
			Host.BootScene.Make(s_port);
			// App.AppInitialize runs once a process: a later start sets up the web API and AppFrame again
			if (AppInterface.IsInitialized)
			{
				AppInterface.SetupWebAPI();
				SingletonGO<AppFrame>.GetInstance();
			}
			Assert.True(Until(() => Singleton<Zenlavan.SceneManager>.Instance != null && Singleton<Zenlavan.SceneManager>.Instance.CurrentScene is Title));
			// The sprites that the Download scene loads; a player past the tutorial
			bool sprites = false;
			CoroutineManager.BeginSerializer().Add(SingletonGO<SpriteManager>.Instance.LoadTextureBundle()).Add(SingletonGO<SpriteManager>.Instance.LoadAssetBundle())
				.Add(CoroutineManager.Function(() => sprites = true)).AsStart("Sprites");
			SingletonGO<TutorialManager>.Instance.SetGashaClear();
			Assert.True(Until(() => sprites && !SingletonGO<TutorialManager>.Instance.IsCallApi));
			API_StartBattle.SendStartQuestInfo send = new API_StartBattle.SendStartQuestInfo { map_id = 1, part_id = 1, quest_id = 1, deck_id = 1 };
			Battle.BattleStartParam param = null;
			new API_StartBattle(send, (info, code, result) => param = new Battle.BattleStartParam { mQuestInfo = send, mBattleInfo = result }, null).Call();
			Assert.True(Until(() => param != null));
			if (edit != null)
				edit(param.mBattleInfo);
			((Root)Singleton<Zenlavan.SceneManager>.Instance.RootScene).EntrySubScene<App.Scene.GetMasterData>(new EntrySceneController<Battle>(param));
			Assert.True(Until(() => ActionSystem.isInstance() && ActionSystem.Instance.GSTEP == ActionSystem.GStep.BATTLE && ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList.Count > 0));
			PlayerLoop.RunFrames(30);
			CharacterCore player = ActionSystem.Instance.GetCurrentPlayerChr();
			player.mCurrentAnim = player.gameObject.AddComponent<AnimIDLE>();
			player.mCurrentAnim.Owner = player;
			return player;
		}

		public void Dispose()
		{
			GameServer.Stop();
		}

		static CharacterCore Enemy()
		{
			return ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList[0].ChrCore;
		}

		// One hit of the player's attack of the given power, through the game's own hit resolution
		static void Hit(CharacterCore player, CharacterCore enemy, int power)
		{
			ChrParam.AtkParam atk = new ChrParam.AtkParam();
			Cloner.FillSerialized(atk, 0);	// as an attack list asset gives it
			player.mAtkCtrl.reset();
			player.mAtkCtrl.start("TEST", atk, 0, 1, power, 0, 0, 0, AtkCtrl.ePOWLV.W, AtkCtrl.ePOINT.MID, 1, 99, 0, 1, 1, 0);
			player.atkExec(enemy, player.mAtkCtrl, atk, enemy.transform.position, Vector3.forward, false);
		}

		[Fact]
		public void BattleFromStartQuestReachesResultWindow()
		{
			CharacterCore player = StartBattle();
			// The player cuts the Grunts down until the kill count is reached
			Assert.True(Until(() =>
			{
				foreach (SmashModeParameter.CurrentEnemyInfo enemy in ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList.ToArray())
					Hit(player, enemy.ChrCore, 1000);
				return ActionSystem.Instance.GSTEP == ActionSystem.GStep.RESULT;
			}));
			// EndQuest's answer reaches the result window
			ActionSystemUI.ActionUI_ResultWindow window = ActionSystem.Instance.ActSysUI.mResultWindow;
			Assert.True(Until(() => window.mResult != null && window.mResultObj.activeSelf));
			Assert.Equal("S", window.mResult.rank);
			Assert.Equal(100, window.mResult.rewardMoney);
		}

		// B5: 100 atk on 50 def at power 1000 gives 100 × √2 × 10 / 100 = 14.1; the fluctuation (±5 %) is
		// drawn after the critical roll. The ratio is capped at 2 and the type table doubles power on skilful.
		[Fact]
		public void DamageFollowsTheFormula()
		{
			CharacterCore player = StartBattle();
			CharacterCore enemy = Enemy();
			UnityEngine.Random.InitState(3);
			Assert.NotEqual(0, UnityEngine.Random.Range(0, 100));
			float spread = 1 + UnityEngine.Random.Range(-0.05f, 0.05f);
			UnityEngine.Random.InitState(3);
			Hit(player, enemy, 1000);
			Assert.Equal(300 - Mathf.Round(14.142136f * spread), enemy.mStatus.Life);

			enemy.mStatus.cDefensePower = 10;	// the battle keeps the stats obfuscated (mbCrypt)
			enemy.mStatus.ChracterMaterial = ChrDefine.eMaterial.SKILLFUL;
			ActionSystem.Instance.mGameParameter.mDamageFluctuation = 0;
			int life = enemy.mStatus.Life;
			UnityEngine.Random.InitState(3);
			Hit(player, enemy, 1000);
			Assert.Equal(life - 40, enemy.mStatus.Life);
		}

		// B9: a dead enemy's roll 1..10000 is taken against rainbow, then rainbow+gold, and so on; no box
		// gives its money. Each kill counts, and a rare's kill frees the rare slot.
		[Fact]
		public void DropRollTakesTheRatesInTurnElseMoney()
		{
			StartBattle(r => r.enemySetting.clearNum = 5);
			SmashModeParameter smash = ActionSystem.Instance.mSmashModeParameter;
			SmashModeParameter.CurrentEnemyInfo info = smash.CurrentEnemyList[0];
			UnityEngine.Random.InitState(5);
			int roll = UnityEngine.Random.Range(1, 10001);
			info.DropProbability = new API_StartBattle.dropRate { rainbow = roll - 1, gold = 1, silver = 10000 };
			Utility.orFLAG(ref info.ChrCore.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD);
			UnityEngine.Random.InitState(5);
			smash.UpdateEnemyDeadandArrow();
			Assert.Equal(new int[] { 0, 0, 0, 1, 0 }, smash.DropBoxNum);
			Assert.Equal(0, ActionSystem.Instance.GetResultMoney());
			Assert.Equal(1, smash.DestroyCount);

			// The next Grunt, as a rare without drop rates: its money (10), and the rare slot is free again
			Assert.True(Until(() => smash.CurrentEnemyList.Count > 0));
			info = smash.CurrentEnemyList[0];
			info.DropProbability = new API_StartBattle.dropRate();
			Utility.orFLAG(ref info.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE);
			smash.RareCore = info.ChrCore;
			Utility.orFLAG(ref info.ChrCore.mChrF, ChrDefine.ECOND_STS.CHARACTER_FLAG_DEAD);
			smash.UpdateEnemyDeadandArrow();
			Assert.Equal(10, ActionSystem.Instance.GetResultMoney());
			Assert.Equal(1, smash.DropBoxNum.Sum());
			Assert.Equal(2, smash.DestroyCount);
			Assert.Null(smash.RareCore);
		}

		// B2: the team down ends the fight in the continue step, and so does the timer running out.
		[Fact]
		public void TeamDeadOrTimeOutGoesToContinue()
		{
			CharacterCore player = StartBattle();
			player.mStatus.Life = 0;
			Assert.True(Until(() => ActionSystem.Instance.GSTEP == ActionSystem.GStep.CONTINUE));
			Assert.Equal(0, ActionSystem.Instance.mSmashModeParameter.DestroyCount);

			player = StartBattle(r => r.time = 1);
			Assert.True(Until(() => ActionSystem.Instance.GSTEP == ActionSystem.GStep.CONTINUE));
			Assert.Equal(1000, player.mStatus.Life);
			Assert.Equal(0, ActionSystem.Instance.GetBattleTimerRate());
		}

		// B12: of the queued reactions the highest priority is taken (Damage over EnemyAttack and PathMove);
		// a running sequence of higher priority keeps its place.
		[Fact]
		public void CpuTakesTheHighestPriorityReaction()
		{
			StartBattle();
			CPUCore cpu = Enemy().mCPU;
			cpu.mReactWait = 0;
			cpu.mPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];
			cpu.mQueList.Clear();	// the Idle that an idle CPU queues for itself
			cpu.AddReqSeq(CPUSystem.eSEQ.PathMove);
			cpu.AddReqSeq(CPUSystem.eSEQ.Damage);
			cpu.AddReqSeq(CPUSystem.eSEQ.EnemyAttack);
			cpu.CheckReaction();
			Assert.Equal(CPUSystem.eSEQ.Damage, cpu.mReqSeqNo);

			cpu.mPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.Down];
			cpu.AddReqSeq(CPUSystem.eSEQ.Damage);
			cpu.CheckReaction();
			Assert.Equal(CPUSystem.eSEQ.NONE, cpu.mReqSeqNo);
		}
	}
}
