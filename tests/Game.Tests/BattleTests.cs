using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using App;
using App.Scene;
using App.WebAPI;
using UnityEngine;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// A battle set up from the StartQuest answer (Hero 1000 hp, 100 atk against Grunts 300 hp, 50 def,
	// one kill to clear), fought with the battle screen's pad and buttons, and the rules it rests on.
	public class BattleTests : IDisposable
	{
		const string Attack = "UI_Layout_Battle/Null_Btn_Action/Button_AT";

		// Boot, then StartQuest and the battle entered through the master data scene as the quest screen
		// does (with the server's helper and his support card when asked), up to the fight with the first
		// Grunts on the field.
		static CharacterCore StartBattle(Action<API_StartBattle.ResultData> edit = null, bool helper = false)
		{
			World.Start();
			// The sprites that the Download scene loads; a player past the tutorial
			bool sprites = false;
			CoroutineManager.BeginSerializer().Add(SingletonGO<SpriteManager>.Instance.LoadTextureBundle()).Add(SingletonGO<SpriteManager>.Instance.LoadAssetBundle())
				.Add(CoroutineManager.Function(() => sprites = true)).AsStart("Sprites");
			SingletonGO<TutorialManager>.Instance.SetGashaClear();
			World.Until(() => sprites && !SingletonGO<TutorialManager>.Instance.IsCallApi);
			API_StartBattle.SendStartQuestInfo send = new API_StartBattle.SendStartQuestInfo { map_id = 1, part_id = 1, quest_id = 1, deck_id = 1 };
			Battle.BattleStartParam param = null;
			new API_StartBattle(send, (info, code, result) => param = new Battle.BattleStartParam { mQuestInfo = send, mBattleInfo = result }, null).Call();
			World.Until(() => param != null);
			if (edit != null)
				edit(param.mBattleInfo);
			if (helper)
			{
				API_GetHelperList.HelperList helpers = null;
				new API_GetHelperList((info, code, result) => helpers = result, null).Call();
				World.Until(() => helpers != null);
				param.mSelectingSupportCard = helpers.helperList[0].supportCardList[0];
			}
			((Root)Singleton<Zenlavan.SceneManager>.Instance.RootScene).EntrySubScene<App.Scene.GetMasterData>(new EntrySceneController<Battle>(param));
			World.Until(() => ActionSystem.isInstance() && ActionSystem.Instance.GSTEP == ActionSystem.GStep.BATTLE && ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList.Count > 0);
			Type("frames 30");
			return ActionSystem.Instance.GetCurrentPlayerChr();
		}

		public void Dispose()
		{
			GameServer.Stop();
		}

		// A typed command of the player loop
		static void Type(string command)
		{
			PlayerLoop.Command(command, TextWriter.Null);
		}

		// What the tree command prints of the object at the path
		static string Tree(string path)
		{
			StringWriter output = new StringWriter();
			PlayerLoop.Command("tree " + path, output);
			return output.ToString();
		}

		static List<CharacterCore> Enemies()
		{
			return ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList.Select(e => e.ChrCore).ToList();
		}

		// Lets the Grunts walk up to the player, then taps the attack button until one of them is hit; gives the
		// lives of those on the field before the hit and after it.
		static Dictionary<CharacterCore, int[]> HitWithAttack(CharacterCore player)
		{
			World.Until(() => Enemies().Any(e => Vector3.Distance(e.transform.position, player.transform.position) < 2.5f));
			Dictionary<CharacterCore, int> before = Enemies().ToDictionary(e => e, e => e.mStatus.Life);
			World.Until(() =>
			{
				Type("press " + Attack);
				return before.Any(e => e.Key.mStatus.Life < e.Value);
			});
			return before.ToDictionary(e => e.Key, e => new int[] { e.Value, e.Key.mStatus.Life });
		}

		[Fact]
		public void BattleFromStartQuestReachesResultWindow()
		{
			CharacterCore player = StartBattle();
			// The player cuts the Grunts down until the kill count is reached
			World.Until(() =>
			{
				if (Enemies().Any(e => Vector3.Distance(e.transform.position, player.transform.position) < 2.5f))
					Type("press " + Attack);
				return ActionSystem.Instance.GSTEP == ActionSystem.GStep.RESULT;
			});
			// EndQuest's answer reaches the result window
			ActionSystemUI.ActionUI_ResultWindow window = ActionSystem.Instance.ActSysUI.mResultWindow;
			World.Until(() => window.mResult != null && window.mResultObj.activeSelf);
			Assert.Equal("S", window.mResult.rank);
			Assert.Equal(100, window.mResult.rewardMoney);
		}

		// The StartQuest answer's positions are read alike on a device whose locale writes a decimal comma.
		[Fact]
		public void PositionsReadAlikeInACommaLocale()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				CharacterCore player = StartBattle(r => r.playerPos = "1.5,0,-2");
				Assert.InRange(player.transform.position.x, 1f, 2f);
				Assert.InRange(player.transform.position.z, -2.5f, -1.5f);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		// The support card's shot hits a Grunt, the pad's drag walks the player, guard and
		// skill play from their buttons, a held guard stays in its loop and ends with the touch, the Grunts hit the
		// player on their own (he plays his damage) and a held guard lessens their hit, and the pause holds the clock
		// and the Grunts until the window's Back.
		[Fact]
		public void PadAndButtonsDriveThePlayerAndPauseHoldsTheBattle()
		{
			CharacterCore player = StartBattle(helper: true);
			Type("press UI_Layout_Battle/Null_Btn_Support/Button_Support1");
			World.Until(() => Tree("UI_Layout_Battle/Null_Btn_Support").Contains("Count [Text: 2]") && Enemies().Any(e => e.mStatus.Life < e.mStatus.MaxLife));

			Vector3 start = player.transform.position;
			Type("drag UI_Layout_Battle/Pad/Window 0 100 30");
			Assert.True(player.transform.position.z > start.z + 0.3f);
			Type("press UI_Layout_Battle/Null_Btn_Action/Button_TR1");
			Type("frames 2");
			Assert.IsType<AnimSKILL_BASE>(player.mCurrentAnim);
			World.Until(() => player.mCurrentAnim is AnimIDLE);
			Assert.Contains("Base_Cool [Image", Tree("UI_Layout_Battle/Null_Btn_Action/Button_TR1"));
			Type("hold UI_Layout_Battle_DE/Button_DE");
			Assert.IsType<AnimGUARD_IDLE>(player.mCurrentAnim);
			Assert.True(player.mCurrentAnim.AnimFramePass > 10);
			World.Until(() => player.mCurrentAnim is AnimIDLE);
			Type("press " + Attack);
			Type("frames 2");
			Assert.IsType<AnimATK_00>(player.mCurrentAnim);
			World.Until(() => player.mStatus.Life < player.mStatus.MaxLife);
			Type("frames 1");
			Assert.IsType<AnimDAMAGE_CMN_H_W>(player.mCurrentAnim);
			int hit = player.mStatus.MaxLife - player.mStatus.Life, life = player.mStatus.Life;
			World.Until(() =>
			{
				Type("hold UI_Layout_Battle_DE/Button_DE");
				return player.mStatus.Life < life;
			});
			Assert.True((life - player.mStatus.Life) * 5 < hit);

			Type("press UI_Layout_Battle/Button_Pause");
			string clock = Tree("UI_Layout_Battle/Time");
			Vector3[] places = Enemies().Select(e => e.transform.position).ToArray();
			Type("frames 90");
			Assert.Equal(clock, Tree("UI_Layout_Battle/Time"));
			Assert.Equal(places, Enemies().Select(e => e.transform.position).ToArray());
			Type("press UI_Layout_Pause/Window/Button_Back");
			Type("frames 90");
			Assert.NotEqual(clock, Tree("UI_Layout_Battle/Time"));

			// the skill again once its cool-down has run out
			World.Until(() => !Tree("UI_Layout_Battle/Null_Btn_Action/Button_TR1").Contains("Base_Cool [Image") && player.mCurrentAnim is AnimIDLE);
			Type("press UI_Layout_Battle/Null_Btn_Action/Button_TR1");
			Type("frames 2");
			Assert.IsType<AnimSKILL_BASE>(player.mCurrentAnim);
		}

		// The helper's support card fired again refreshes its defence buff on the player; it adds no second one.
		[Fact]
		public void SupportCardAgainRefreshesItsBuff()
		{
			CharacterCore player = StartBattle(helper: true);
			World.Until(() =>
			{
				Type("press UI_Layout_Battle/Null_Btn_Support/Button_Support1");
				return Tree("UI_Layout_Battle/Null_Btn_Support").Contains("Count [Text: 1]");
			});
			Assert.Single(player.mStatus.mBuffList, b => b.mBuffType == ChrParam.BuffElement.eBuffType.DEF_UP);
		}

		// 100 atk on 50 def at power 1000 gives 100 × √2 × 10 / 100 = 14.1, rounded; no fluctuation or critical
		// here. The ratio is capped at 2 and the type table doubles power on skilful.
		[Fact]
		public void DamageFollowsTheFormula()
		{
			CharacterCore player = StartBattle(r => r.playerSetting[0].status.critical = 0);
			ActionSystem.Instance.mGameParameter.mDamageFluctuation = 0;
			ActionSystem.Instance.mGameParameter.mCriticalDmgRate = 1;	// a critical rate of 0 still crits one roll in 100
			Dictionary<CharacterCore, int[]> hit = HitWithAttack(player);
			Assert.Contains(hit.Values, l => l[0] == 300 && l[1] == 286);

			foreach (CharacterCore enemy in Enemies())
			{
				enemy.mStatus.cDefensePower = 10;	// the battle keeps the stats obfuscated (mbCrypt)
				enemy.mStatus.ChracterMaterial = ChrDefine.eMaterial.SKILLFUL;
			}
			World.Until(() => player.mCurrentAnim is AnimIDLE);
			hit = HitWithAttack(player);
			Assert.Contains(hit.Values, l => l[0] - l[1] == 40);
		}

		// An attack cancelled by a clash (setSousai, as when it meets a Grunt's of the same priority) can hit
		// nothing for the rest of its window.
		[Fact]
		public void ClashedAttackStaysDisabled()
		{
			CharacterCore player = StartBattle();
			World.Until(() => Enemies().Any(e => Vector3.Distance(e.transform.position, player.transform.position) < 2.5f));
			Type("press " + Attack);
			World.Until(() => player.mAtkCtrl.isEnable());
			player.mAtkCtrl.setSousai();
			World.Until(() =>
			{
				Assert.False(player.mAtkCtrl.isEnable());
				return player.mAtkCtrl.isEnd() || !player.mAtkCtrl.AtkStart;
			});
		}

		// A dead enemy's roll 1..10000 is taken against rainbow, then rainbow+gold, and so on; no box gives its
		// money. Each kill counts. The first Grunt drops copper always, the second has no rates.
		[Fact]
		public void DropRollTakesTheRatesInTurnElseMoney()
		{
			StartBattle(r =>
			{
				r.enemySetting.clearNum = 5;
				foreach (API_StartBattle.enemy enemy in r.enemySetting.groupData[0].enemyList)
				{
					enemy.hp = 20;
					enemy.dropRate = new API_StartBattle.dropRate { copper = enemy.index == 1 ? 10000 : 0 };
				}
			});
			CharacterCore player = ActionSystem.Instance.GetCurrentPlayerChr();
			SmashModeParameter smash = ActionSystem.Instance.mSmashModeParameter;
			int copper = 0, money = 0;
			List<SmashModeParameter.CurrentEnemyInfo> alive = smash.CurrentEnemyList.ToList();
			World.Until(() =>
			{
				foreach (SmashModeParameter.CurrentEnemyInfo gone in alive.Where(e => !smash.CurrentEnemyList.Contains(e)))
				{
					if (gone.DropProbability.copper > 0)
						copper++;
					else
						money += gone.money;
				}
				alive = smash.CurrentEnemyList.ToList();
				if (Enemies().Any(e => Vector3.Distance(e.transform.position, player.transform.position) < 2.5f))
					Type("press " + Attack);
				return smash.DestroyCount >= 2 && copper + money / 10 >= 2;
			});
			Assert.Equal(new int[] { 0, copper, 0, 0, 0 }, smash.DropBoxNum);
			Assert.Equal(money, ActionSystem.Instance.GetResultMoney());
			Assert.Equal(2, smash.DestroyCount);
		}

		// A rare Grunt takes its drops and money from the rare entry that spawned it, the first of two of its kind.
		[Fact]
		public void RareEnemyTakesItsOwnEntry()
		{
			StartBattle(r =>
			{
				r.enemySetting.rare = r.enemySetting.groupData[0].enemyList;
				r.enemySetting.rareAppendRate = 100;
				r.enemySetting.rare[0].dropMoney = 7;
				r.enemySetting.rare[1].dropMoney = 9;
			});
			SmashModeParameter.CurrentEnemyInfo rare = ActionSystem.Instance.mSmashModeParameter.CurrentEnemyList[0];
			Assert.True(Utility.tstFLAG(rare.ChrCore.mEnemyF, ChrDefine.ECND_ENEMY.ENEMY_FLAG_RARE));
			Assert.Equal(new int[] { 1, 7 }, new int[] { rare.Index, rare.money });
		}

		// The team down ends the fight in the continue step, and so does the timer running out.
		[Fact]
		public void TeamDeadOrTimeOutGoesToContinue()
		{
			CharacterCore player = StartBattle();
			player.mStatus.Life = 0;
			World.Until(() => ActionSystem.Instance.GSTEP == ActionSystem.GStep.CONTINUE);
			Assert.Equal(0, ActionSystem.Instance.mSmashModeParameter.DestroyCount);

			player = StartBattle(r => r.time = 1);
			World.Until(() => ActionSystem.Instance.GSTEP == ActionSystem.GStep.CONTINUE);
			Assert.Equal(1000, player.mStatus.Life);
			Assert.Equal(0, ActionSystem.Instance.GetBattleTimerRate());
		}

		// Two ranged attacks' capsules clash when the distance between their segments is under the summed radii:
		// 1.5 apart with radii of 1 they overlap by 0.5. A sphere hit by a thinner capsule is hit on its own surface.
		[Fact]
		public void CapsulesClashWithinTheirSummedRadii()
		{
			Collision.GeomCapsule a = new Collision.GeomCapsule(null) { mWPosS = Vector3.zero, mWPosE = new Vector3(0, 2, 0), radius = 1 };
			Collision.GeomCapsule b = new Collision.GeomCapsule(null) { mWPosS = new Vector3(1.5f, 0, 0), mWPosE = new Vector3(1.5f, 2, 0), radius = 1 };
			Collision.HIT_RESULT ret = new Collision.HIT_RESULT();
			Assert.True(Collision.CheckCapsule(ref ret, a, b));
			Assert.Equal(0.5f, ret.hitRange, 3);

			Collision.GeomSphere s = new Collision.GeomSphere(null) { mWPos = new Vector3(0.6f, 1, 0), radius = 1 };
			a.radius = 0.5f;
			Assert.True(Collision.CheckSphereCapsule(ref ret, s, a));
			Assert.Equal(1f, (ret.pos - s.mWPos).magnitude, 3);
		}

		// Of the queued reactions the highest priority is taken (Damage over EnemyAttack and PathMove);
		// a running sequence of higher priority keeps its place.
		[Fact]
		public void CpuTakesTheHighestPriorityReaction()
		{
			StartBattle();
			CPUCore cpu = Enemies()[0].mCPU;
			cpu.mReactWait = 0;
			cpu.mPriority = CPUSystem.DefPriority[(int)CPUSystem.eSEQ.NONE];
			cpu.mQueList.Clear();	// what the Grunt has queued for itself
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

		// A Grunt facing 170° sees a target at -170° ahead of it, across the turn at ±180°, and one at 10° behind it.
		[Fact]
		public void CpuSeesTheTargetAheadAcrossTheHalfTurn()
		{
			StartBattle();
			CPUCore cpu = Enemies()[0].mCPU;
			cpu.mCtrl.transform.rotation = Quaternion.Euler(0, 170, 0);
			cpu.mTargetDir = -170;
			Assert.False(cpu.checkTargetBack());
			cpu.mTargetDir = 10;
			Assert.True(cpu.checkTargetBack());
		}
	}
}
