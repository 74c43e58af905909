/*
 * Registers, loads and downloads a fixed set of master data tables. Each table is described in one
 * static row: an API name, an accessor type and a record type. Initialize registers every row's
 * accessor with MasterDataManager. Load and Request each queue one coroutine per row on a
 * Serializer, each followed by a one-unit progress step, then the caller's callback, and start the
 * chain so rows run in table order. Both pass ConvertSecureInstance as the conversion step. It
 * wraps character and quest records in SecureValue objects on a thread pool task and registers
 * them with SecurityManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Zenlavan;
using App.UserData;
using App.MasterData;

namespace App
{
	using CardLevelUp = App.MasterData.CardLevelUp;
	/// <summary>
	/// Request passes this handler into every GetMasterDataRequest it builds.
	/// </summary>
	public class GetMasterData : DefaultNetworkErrorHandler
	{
		#region MasterData and API Table

		/// <summary>
		/// One table row. The accessor type drives registration, loading and the version lookup.
		/// The record type reaches ConvertSecureInstance as its arg.
		/// </summary>
		protected struct MasterDataInfo
		{
			public MasterDataInfo(string _apiName, System.Type _accessorType, System.Type _recordType)
			{
				apiName = _apiName;
				accessorType = _accessorType;
				recordType = _recordType;
			}
			
			public string apiName;
			public System.Type accessorType;
			public System.Type recordType;
		}
		
		/// <summary>
		/// Rows are loaded and requested in this order. Request reads each row's version through a
		/// branch for its accessor type, so a new row needs a matching branch there.
		/// </summary>
		protected static readonly MasterDataInfo[] masterDataInfoTable = new MasterDataInfo[]
		{
			new MasterDataInfo("GetQuestList",typeof(Quest),typeof(Quest.QuestInfo))
			,new MasterDataInfo("GetMaterialList",typeof(MasterMaterial),typeof(MasterMaterial.MaterialInfo))
			,new MasterDataInfo("GetCharaList", typeof(Character), typeof(Character.CharacterInfo))		
			,new MasterDataInfo("GetGachaList", typeof(Gacha), typeof(Gacha.GachaInfo))	
			,new MasterDataInfo("GetCardSupportList", typeof(CardSupport), typeof(CardSupport.CardSupportInfo))	
			,new MasterDataInfo("GetCardOrnamentList", typeof(CardOrnament), typeof(CardOrnament.CardOrnamentInfo))	
			,new MasterDataInfo("GetCardSpatkList", typeof(CardSpatk), typeof(CardSpatk.CardSpatkInfo))	
			,new MasterDataInfo("GetCardExatkList", typeof(CardExatk), typeof(CardExatk.CardExatkInfo))	
			,new MasterDataInfo("GetEnemyList", typeof(MasterEnemy), typeof(MasterEnemy.EnemyInfo))	
			,new MasterDataInfo("GetEnemyAttackList", typeof(MasterEnemyAttack), typeof(MasterEnemyAttack.EnemyAttackInfo))	
			,new MasterDataInfo("GetMainMenuList", typeof(MstMainMenu), typeof(MainMenuInfo))	
			,new MasterDataInfo("GetCardEvolutionList", typeof(CardEvolution), typeof(CardEvolution.EvolutionInfo))	
			,new MasterDataInfo("GetMapList", typeof(Map), typeof(Map.MapInfo))	
			,new MasterDataInfo("GetPartList", typeof(Part), typeof(Part.PartInfo))	
			,new MasterDataInfo("GetCardLevelUpList", typeof(CardLevelUp), typeof(CardLevelUp.LevelUpInfo))
			,new MasterDataInfo("GetQuestBattleList", typeof(QuestBattle), typeof(QuestBattle.QuestBattleInfo))
		};

		#endregion

		#region Initialize

		/// <summary>
		/// Accessors are registered at start, before Load or Request look them up by type.
		/// </summary>
		protected override void _Start() {
			Initialize();
		}

		public void Initialize()
		{
			var manager = Singleton<MasterDataManager>.GetInstance();
			for (int i = 0,max = masterDataInfoTable.Length; i < max; ++i)
			{
				MasterDataInfo info = masterDataInfoTable[i];
				if(typeof(Zenlavan.LocalizedTextMapper) == info.accessorType)
				{
                    Singleton<LocalizeManager>.GetInstance().TextMapper.CreateCategory(new int[] { 100, 200 }, true);
					manager.EntryAccessObject(Singleton<LocalizeManager>.GetInstance().TextMapper);
				}
				else
				{
					// Registers this row's accessor with the manager by type.
					manager.EntryAccessObjectWithType(info.accessorType);
				}
			}
		}

		#endregion

		#region Load
		
		public void Load(System.Func<object> callback)
		{
			var manager = Singleton<MasterDataManager>.GetInstance();

            // シリアライザ生成
            var serializer = new CoroutineManager.Serializer();

			// Load resets the total and reserves two units per row; for example, 16 rows give 32.
			// Load and Request each add one step per row, and Request does not reset, so running
			// both counts up to that total.
			LocalSystem<NowLoading>.Instance.resetMasterDataTotalProgress ();
			LocalSystem<NowLoading>.Instance.addMasterDataTotalProgress (masterDataInfoTable.Length * 2);

            for (int i = 0,max = masterDataInfoTable.Length; i < max; ++i)
			{
				MasterDataInfo info = masterDataInfoTable[i];
                // Each table's load is followed by its own progress step, so progress advances
                // only after that table finishes.
                serializer.Add(manager.LoadMasterDataWithType(info.accessorType,ConvertSecureInstance,info.recordType),null);
                serializer.Add(CoroutineManager.Function (() => {
					LocalSystem<NowLoading>.Instance.endMasterDataProgress(1);
					return null;
				}),null);
			}

			if(callback != null)
			{
				// The caller's callback runs only after every table has loaded.
				serializer.Add(callback);
			}

			// Nothing runs until the serializer is started here.
			serializer.AsStart("LoadMasterData");
		}
		#endregion

		#region Request
		
		public void Request(System.Func<object> callback)
		{
			var manager = Singleton<MasterDataManager>.GetInstance();

            // シリアライザ生成
            var serializer = new CoroutineManager.Serializer();

            bool isNewestVersion = false;
			string version = string.Empty;

            // For each row, the version currently held by its accessor is read and sent in that
            // table's request. Since version is declared outside the loop, a row whose accessor is
            // not found keeps the value from the row before.
            for (int i = 0,max = masterDataInfoTable.Length; i < max; ++i)
			{
				MasterDataInfo info = masterDataInfoTable[i];
				if(info.accessorType == typeof(Quest) )
				{
					Quest quest = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as Quest;
					if(quest != null) version = quest.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(MasterMaterial))
				{
					MasterMaterial mat = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as MasterMaterial;
					if(mat != null) version = mat.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(Character) )
				{
					Character character = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as Character;
					if(character != null) version = character.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(Gacha) )
				{
					Gacha gacha = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as Gacha;
					if(gacha != null) version = gacha.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardSupport) )
				{
					CardSupport support = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardSupport;
					if(support != null) version = support.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardOrnament) )
				{
					CardOrnament ornament = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardOrnament;
					if(ornament != null) version = ornament.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardExatk) )
				{
					CardExatk exatk = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardExatk;
					if(exatk != null) version = exatk.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardSpatk) )
				{
					CardSpatk spatk = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardSpatk;
					if(spatk != null) version = spatk.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(MasterEnemy) )
				{
					MasterEnemy enemy = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as MasterEnemy;
					if(enemy != null) version = enemy.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(MasterEnemyAttack) )
				{
					MasterEnemyAttack enemyAttack = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as MasterEnemyAttack;
					if(enemyAttack != null) version = enemyAttack.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(MstMainMenu) )
				{
					MstMainMenu menu = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as MstMainMenu;
					if(menu != null) version = menu.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardEvolution) )
				{
					CardEvolution evolution = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardEvolution;
					if(evolution != null) version = evolution.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(Map) )
				{
					Map map = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as Map;
					if(map != null) version = map.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(Part) )
				{
					Part part = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as Part;
					if(part != null) version = part.GetVersion(out isNewestVersion);
				}
				else if(info.accessorType == typeof(CardLevelUp) )
				{
					CardLevelUp levelUp = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as CardLevelUp;
					if(levelUp != null) version = levelUp.GetVersion(out isNewestVersion);
				}
                else if(info.accessorType == typeof(QuestBattle))
                {
                    QuestBattle questBattle = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(info.accessorType) as QuestBattle;
                    if(questBattle != null) version = questBattle.GetVersion(out isNewestVersion);
                }

                // リクエストを直列化
                serializer.Add(manager.GetMasterDataWithType(info.accessorType,new Zenlavan.WebAPI.Request.GetMasterDataRequest (info.apiName,version,null,null,this),ConvertSecureInstance,info.recordType),null);
                serializer.Add(CoroutineManager.Function (() => {
					LocalSystem<NowLoading>.Instance.endMasterDataProgress(1);
					return null;
				}),null);
			}

			// The caller's callback runs after all downloads and before the final progress step.
			if(callback != null)
			{
				serializer.Add(callback);
			}

			// Progress is marked final as the last step, after the callback.
			serializer.Add( CoroutineManager.Function( () =>
			{
				LocalSystem<NowLoading>.Instance.finalMasterDataProgress ();
				return null;
			}),null);

			serializer.AsStart("GetMasterData");
		}
        #endregion

        #region ConvertSecureInstance

        /// <summary>
        /// Wraps the conversion coroutine as an EnhancedEnumerator for the manager's load and
        /// download calls.
        /// </summary>
        public EnhancedEnumerator ConvertSecureInstance(object[] rawInstances,object arg)
		{
			return _convertSecureInstance(rawInstances,arg).AsEnhanced();
		}
		
		/// <summary>
		/// Each Sec class binds one record type to SecureValue, using the fixed number its lambda
		/// returns.
		/// </summary>
		class SecLocalizedTextInfo : SecureValue<Zenlavan.WebAPI.Response.LocalizedTextInfo>
		{
			public SecLocalizedTextInfo(Zenlavan.WebAPI.Response.LocalizedTextInfo value) :
			base(()=>{
				return 0x581B7D6EU;
			},value){}
		}
		class SecCharacterInfo : SecureValue<Character.CharacterInfo>
		{
			public SecCharacterInfo(Character.CharacterInfo value) :
			base(()=>{
				return 0x7E19252CU;
			},value){}
		}
		class SecQuestInfo : SecureValue<Quest.QuestInfo>
		{
			public SecQuestInfo(Quest.QuestInfo value) :
			base(()=>{
				return 0x0F910C7AU;
			},value){}
		}
		
		/// <summary>
		/// arg is the row's record type. Localized text, and any type other than character or quest
		/// records, ends at once without an EndEnumerator result. Character and quest arrays are
		/// wrapped one for one; for example, 120 quest records give 120 SecQuestInfo entries, which
		/// are registered and then returned.
		/// </summary>
		IEnumerator _convertSecureInstance(object[] rawInstances,object arg)
		{
			ISecureBase[] secures = null;
			
			TaskManager.Task task = null;
			if(typeof(Zenlavan.WebAPI.Response.LocalizedTextInfo) == (System.Type)arg)
			{
				yield break;
			}
			else if(typeof(Character.CharacterInfo) == (System.Type)arg)
			{
				task = new TaskManager.Task((t)=>
				{
					// The array is filled inside the task and read below only after the task
					// reports completion.
					secures = new ISecureBase[rawInstances.Length];
					int index = 0;
					foreach(object info in rawInstances)
						secures[index++] = new SecCharacterInfo(info as Character.CharacterInfo);
				});
			}
			else if(typeof(Quest.QuestInfo) == (System.Type)arg)
			{
				task = new TaskManager.Task((t)=>
				{
					secures = new ISecureBase[rawInstances.Length];
					int index = 0;
					foreach(object info in rawInstances)
						secures[index++] = new SecQuestInfo(info as Quest.QuestInfo);
				});
			}
			else
			{
				yield break;
			}
			
			if(task != null)
			{
				// The work runs on the thread pool while this coroutine checks IsCompleted once
				// per frame.
				ThreadManager.AddThreadPoolTask(task);
				while(false == task.IsCompleted) yield return null;
			}
			
			if(secures != null)
			{
				// Every wrapped record is registered with SecurityManager before the array is
				// returned.
				foreach( var secure in secures)
					Singleton<SecurityManager>.GetInstance().AddSecurity(secure);
			}
			
			yield return new EndEnumerator(secures);
		}
		#endregion
	}
}
