/*
 * Loads character, skill and support assets from asset bundles and keeps track of the characters
 * spawned from them, as a single LocalSystem component. Loading happens in two phases. First, the
 * load...AssetBundle methods register a CharacterSystemResource keyed by bundle path and open its
 * bundles. Then the matching load...Resource methods and createChrResource wait for that handle
 * and pull named assets into the entry's childList, recording progress in LoadEndCount and the
 * option counters. Each parallel job started here raises LoadCount and parallelCallback lowers it,
 * so CheckCharacterResourceLoadEnd can report when all jobs have called back. createChr and
 * InstantiateChr then take a pooled model or clone a base object, attach a CharacterCore with a
 * new unique id, and record it in the global and per-team lists that the lookup, enemy-list and
 * DestroyCharacter methods read and update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Zenlavan;

using App;
using Debug = App.Debug;
using App.MasterData;
using static ActionSystemParameter;

public class CharacterSystem : LocalSystem<CharacterSystem> {

	/// <summary>
	/// Team container objects found under the CHR_Root object in Awake; createChr and
	/// InstantiateChr parent each new character under one of these, so they must be found before
	/// any character is created.
	/// </summary>
	private GameObject mTeam1P;
	private GameObject mTeam2P;
	private GameObject mTeam3P;
	private GameObject mTeam4P;
	private GameObject mTeamEnemy;

	public static readonly string	PrefabPath = "Prefabs/chr/";
	/// <summary>
	/// Static, so it is shared across scenes; Awake resets it and mPlayerPadNo to 0 each time a
	/// CharacterSystem starts.
	/// </summary>
	public static int               mPlayerNo = 0;
	public static int               mPlayerPadNo = 0;
	/// <summary>
	/// Built in Awake by OR-ing the masks of two layers each, so a single raycast mask covers both
	/// the normal and the fill variant of floor or wall.
	/// </summary>
	public static int               FloorLayerMask = 0;
	public static int               WallLayerMask = 0;
	/// <summary>
	/// NONE is -1, so the four sides take the values 0 to 3; GetPlayerSide maps each of these to
	/// one entry of the mPlayerSide rotation table.
	/// </summary>
	public enum		ePLAYER_SIDE
	{
		NONE = -1,
		SIDE_1P,
		SIDE_2P,
		SIDE_3P,
		SIDE_4P,
	}

	/// <summary>
	/// One registry entry per asset bundle path. gobj is both the lookup key, through its name, and
	/// the parent of every inactive instance loaded for this bundle. The counters let waiting
	/// coroutines tell when this bundle's load chains have finished.
	/// </summary>
	[System.Serializable]
	public class CharacterSystemResource
	{
		public GameObject gobj;
		public int chrId;
		/// <summary>
		/// handle stays null until the bundle open succeeds; _waitLoadAssetBundle polls it, and
		/// every later asset load on this entry goes through it.
		/// </summary>
		public AssetBundleHandleBase handle;
		public AssetBundleHandleBase effecthandle;
		/// <summary>
		/// Set when a bundle open returns no handle, so _waitLoadAssetBundle stops polling instead
		/// of waiting for a handle that will never come.
		/// </summary>
		public bool mbHandleLoadFaild = false;
		/// <summary>
		/// Starts at 0 for a new entry and rises by one for each further
		/// _CreateCharacterSystemResource call with the same key; the load methods start the real
		/// bundle load only when it is still 0.
		/// </summary>
		private int mCreateCount = 0;

		/// <summary>
		/// Raised by one at the end of each resource chain, or on a failed bundle open;
		/// _waitLoadCharacterSystemResource compares it with CreateCount.
		/// </summary>
		private int mLoadEndCount = 0;

		/// <summary>
		/// Option tracking filled in by createChrResource: InfoCount is the number of entries in
		/// the OptionList, ResCount rises once per finished option load, and ListEnd is set after
		/// the option step has run. _waitLoadCharacterResorce waits on all three.
		/// </summary>
		public bool mbLoadOptionListEnd = false;
		public int mLoadOptionResCount = 0;
		public int mLoadOptionInfoCount = 0;

		public List<GameObject> childList = new List<GameObject>();

		public int CreateCount{
			get{ return mCreateCount ; }
			set{ mCreateCount = value ; }
		}
		public int LoadEndCount{
			get{ return mLoadEndCount ; }
			set{ mLoadEndCount = value ; }
		}
		/// <summary>
		/// Linear search by exact name; returns the first match, or null when nothing with that
		/// name has been added to childList.
		/// </summary>
		public GameObject getLoadedGameObject(string name)
		{
			for( int i = 0 ; i < childList.Count ; ++i )
			{
				var go = childList[i];
				if(go.name == name)
				{
					return go;
				}
			}
			return null;
		}
	
	
		/// <summary>
		/// Returns null in two cases: when the bundle is not open yet, or when an object with this
		/// name is already in childList. The caller's chain then gets no asset object, and its
		/// addChildListAsset callback adds nothing, so repeated calls do not add the same asset
		/// twice.
		/// </summary>
		public EnhancedEnumerator LoadAssetAsync(string name)
		{
			if( handle == null )
			{
				return null;
			}
			var obj = getLoadedGameObject(name);
			if( obj == null )
			{
				return handle.LoadAssetAsync<GameObject>(name);
			}
			return null;
		}

		/// <summary>
		/// Adds the bundle's GameObject asset itself, not an instance, which is what loadResource
		/// later finds by name. Returns false when the result is not an AssetBundleAssetObject.
		/// </summary>
		public bool addChildListAsset( object asset )
		{
			var obj = asset as AssetBundleAssetObject;
			if( obj != null )
			{
				GameObject go= obj.Asset as GameObject;

				childList.Add(go);
				return true;
			}
			return false;
		}
	};

	/// <summary>
	/// Every registered bundle entry, in the order it was first requested. Lookups match by
	/// substring of gobj.name, so the earliest matching entry wins.
	/// </summary>
	public List<CharacterSystemResource> ChrResList = new List<CharacterSystemResource>();

	public static UnityEngine.Color[] PlayerColor = new Color[]{
		new Color32(0xFF, 0xB9, 0x00, 0xFF),
		new Color32(0x00, 0xAB, 0xFF, 0xFF),
		new Color32(0xA4, 0xFF, 0x00, 0xFF),
		new Color32(0xFF, 0x00, 0xC6, 0xFF),
		new Color32(0x1E, 0xF6, 0xFF, 0xFF),
	};
	
	private SpecialSetting			mSpecialSetting;
	
	private CharacterPost mChrPost;
	private List<GameObject>        mChrList;
	private List<CharacterCore>     mChrCtrlList;

	private List<CharacterCore>     mTeam1P_List  = new List<CharacterCore>();
	private List<CharacterCore>     mTeam2P_List  = new List<CharacterCore>();
	private List<CharacterCore>     mTeam3P_List  = new List<CharacterCore>();
	private List<CharacterCore>     mTeam4P_List  = new List<CharacterCore>();
	private List<CharacterCore>     mTeamEnemy_List  = new List<CharacterCore>();

	//ローカルで保持しているキャラクターオブジェクト（プール）
	public GameObject ChrResObject;
	/// <summary>
	/// Pre-incremented when a character is created, so starting at -1 makes the first character's
	/// id 0. Awake resets it; mMaxUniqueId is not reset there.
	/// </summary>
	private int       mUniqueIdCnt = -1;
	private int       mMaxUniqueId = -1;
	/// <summary>
	/// Number of parallel load jobs started but not yet called back; see parallelCallback and
	/// CheckCharacterResourceLoadEnd.
	/// </summary>
	private int		mLoadCount;

	//プレイヤーの方向を向かせる変数
	private Quaternion[] mPlayerSide = new Quaternion[]{
		Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f)),
		Quaternion.Euler(new Vector3(0.0f, -90.0f, 0.0f)),
		Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f)),
		Quaternion.Euler(new Vector3(0.0f, 180, 0.0f))
	};

	public SpecialSetting SpecialSetting
	{
		get{return mSpecialSetting;}
	}
	public List<CharacterCore> Team1P_List
	{
		get{return mTeam1P_List;}
	}
	public List<CharacterCore> Team2P_List
	{
		get{return mTeam2P_List;}
	}
	public List<CharacterCore> TeamEnemy_List
	{
		get{return mTeamEnemy_List;}
	}
	/// <summary>
	/// Hands out the live list, not a copy, so callers see later registrations and removals.
	/// </summary>
	public List<CharacterCore> ChrCtrlList()
	{
		return mChrCtrlList;
	}
	public int MaxUnique
	{
		get{return mMaxUniqueId;}
	}

	public int LoadCount{
		get{return mLoadCount;}
		set{mLoadCount = value;}
	}


	//-------------------------------------------
	// LifeCycle
	//-------------------------------------------
	protected override void Awake()
	{
		// CharacterPre is only ensured to exist. CharacterPost is kept so DestroyCharacter can
		// unregister characters from it.
		if( gameObject.GetComponent<CharacterPre>() == null )
		{
			gameObject.AddComponent<CharacterPre>();
		}
		mChrPost = gameObject.GetComponent<CharacterPost>();
		if( mChrPost == null )
		{
			mChrPost = gameObject.AddComponent<CharacterPost>();
		}

		//各種初期化
		mPlayerNo = 0;
		mPlayerPadNo = 0;

		//キャラクターのルートを作る。
		GameObject go = AppSystem.createGameObject("chr/CHR_Root",Vector3.zero,Quaternion.identity,"CHR_Root");
		// The team containers depend on the CHR_Root object having children named team1P to team4P
		// and teamEnemy. If the root is missing, only an error is logged and the team fields stay
		// null.
		if(go != null)
		{
			mTeam1P = go.transform.FindChild("team1P").gameObject;
			mTeam2P = go.transform.FindChild("team2P").gameObject;
			mTeam3P = go.transform.FindChild("team3P").gameObject;
			mTeam4P = go.transform.FindChild("team4P").gameObject;
			mTeamEnemy = go.transform.FindChild("teamEnemy").gameObject;
			go.isStatic = true;
		}else
		{
			Debug.LogError("ChrRoot Not Found!!");
		}


		// Must run before characters query floor or wall hits, since the static masks start at 0.
		FloorLayerMask = Utility.NameToLayerMask("Floor") | Utility.NameToLayerMask("FillFloor");
		WallLayerMask = Utility.NameToLayerMask("Wall") | Utility.NameToLayerMask("FillWall");
		
		// mChrList and mChrCtrlList are filled and emptied together, one entry each per character,
		// so the same index refers to the same character; getCurrentChar relies on this.
		mChrList = new List<GameObject> ();
		mChrCtrlList = new List<CharacterCore> ();
		Debug.Log ("リスト作成　キャラクターコア");

		// Any existing CHR_Disp object in the scene is destroyed when the system starts.
		GameObject dispObj = GameObject.Find("CHR_Disp");
		if( dispObj )
		{
			Destroy(dispObj);
		}
		// ChrResObject may already be assigned in the scene; otherwise an empty object is made. In
		// both cases it is moved under this system, and every resource entry's gobj is parented to
		// it.
		if ( ChrResObject == null )
		{
			ChrResObject = new GameObject( );
		}
		ChrResObject.transform.parent = gameObject.transform;
		ChrResObject.name = "ChrResObject";
		
		// A fresh SpecialSetting with default values is made on each Awake and exposed read-only
		// through the SpecialSetting property.
		mSpecialSetting = new SpecialSetting();
		mSpecialSetting.SettingDefault();
		
		//全キャラクターのUniIDをクリアする。
		mUniqueIdCnt = -1;
	}
	void Start()
	{
	}
	void Update()
	{
	}
	void LateUpdate()
	{
	}
	

	private static bool checkNullObject( GameObject obj )
	{
		return obj == null;
	}
	private static bool checkNullCore( CharacterCore core )
	{
		return core == null;
	}

	/// <summary>
	/// Returns the existing entry when the key already matches one, after raising its CreateCount;
	/// otherwise it registers a new entry with CreateCount 0. Example: the first call with
	/// "skill/abc.assetbundle" returns a new entry with count 0, and a second call returns the same
	/// entry with count 1, so only the first caller starts a load.
	/// </summary>
	private CharacterSystemResource _CreateCharacterSystemResource( string name )
	{
		CharacterSystemResource chrRes = null;
		chrRes = _GetCharacterSystemResource(name );

		if(chrRes != null)
		{
			chrRes.CreateCount++;
			return chrRes;
		}
		chrRes = new CharacterSystemResource();

		if( chrRes != null )
		{
			// The new gobj is named after the asset path, which is how _GetCharacterSystemResource
			// and createGameObject find this entry later.
			if( chrRes.gobj == null )
			{
				chrRes.gobj = new GameObject();
				chrRes.gobj.name = name;
				chrRes.gobj.transform.parent = ChrResObject.transform;
			}

			ChrResList.Add(chrRes);
		}
		return chrRes;
	}

	/// <summary>
	/// param 1 selects the effect bundle handle; 0 and any other value select the main handle. An
	/// unknown name returns null.
	/// </summary>
	public AssetBundleHandleBase getCharacterAssetbundleHandle( int param , string name)
	{
		var chrRes = _GetCharacterSystemResource(name );
		if(chrRes != null)
		{
			switch(param)
			{
			case 0: 
			{ return chrRes.handle; }
			case 1: 
			{return chrRes.effecthandle;}
			default:
			{return chrRes.handle;}
			}
		}
		return null;
	}
		
	/// <summary>
	/// Matches when name occurs anywhere in gobj.name, not only on equality. Example:
	/// loadSkillResource looks up "skill/abc" and still finds the entry registered as
	/// "skill/abc.assetbundle".
	/// </summary>
	private CharacterSystemResource _GetCharacterSystemResource( string name )
	{
		for( int i = 0 ; i < ChrResList.Count ; i++ )
		{
			if( ChrResList[i].gobj.name.IndexOf(name) >= 0 )
			{
				return ChrResList[i];
			}
		}
		return null;
	}
	private EnhancedEnumerator waitLoadAssetBundle(CharacterSystemResource chrRes)
	{
		return _waitLoadAssetBundle(chrRes).AsEnhanced();
	}
	/// <summary>
	/// Yields one frame first, then polls on each yield until the bundle handle is set or the
	/// failure flag is raised. The bundle's individual asset loads have not necessarily finished at
	/// that point.
	/// </summary>
	private IEnumerator _waitLoadAssetBundle( CharacterSystemResource chrRes )
	{
		if( chrRes != null )
		{
			yield return null;
		}
		WaitForSeconds wait = new WaitForSeconds(0.0f);
		while(chrRes.handle == null)
		{
			if(chrRes.mbHandleLoadFaild == true)
				break;
			yield return wait;
		}


		yield return null;
	}

	private EnhancedEnumerator waitLoadCharacterResorce(CharacterSystemResource chrRes)
	{
		return _waitLoadCharacterResorce(chrRes).AsEnhanced();
	}
		
	/// <summary>
	/// Two phases: it first waits until createChrResource has processed the OptionList, then until
	/// every option load it started has raised mLoadOptionResCount. If the OptionList was missing,
	/// the info count stays 0 and the second phase ends at once.
	/// </summary>
	private IEnumerator _waitLoadCharacterResorce( CharacterSystemResource chrRes )
	{
		if( chrRes != null )
		{
			yield return null;
		}
		WaitForSeconds wait = new WaitForSeconds(0.0f);
		while(chrRes.mbLoadOptionListEnd == false)
		{
			yield return wait;
		}

		while(chrRes.mbLoadOptionListEnd == true)
		{
			if(chrRes.mLoadOptionResCount >= chrRes.mLoadOptionInfoCount)
				break;
			yield return wait;
		}

		yield return null;
	}
	
	private EnhancedEnumerator waitLoadCharacterSystemResource(CharacterSystemResource chrRes)
	{
		return _waitLoadCharacterSystemResource(chrRes).AsEnhanced();
	}
	
	/// <summary>
	/// Waits until LoadEndCount reaches CreateCount + 1. Example: an entry requested twice has
	/// CreateCount 1, so this waits until two chains have raised LoadEndCount.
	/// </summary>
	private IEnumerator _waitLoadCharacterSystemResource( CharacterSystemResource chrRes )
	{
		if( chrRes != null )
		{
			yield return null;
		}
		WaitForSeconds wait = new WaitForSeconds(0.0f);
		
		while(chrRes.CreateCount+1 > chrRes.LoadEndCount)
		{
			yield return wait;
		}
	}

	/// <summary>
	/// For example, Name "abc" becomes the key "support/support_abc.assetbundle".
	/// loadSupportResource uses the same key, so this must be called first or that method does
	/// nothing.
	/// </summary>
	public	void	loadSupportAssetBundle( string Name )
	{
		if (Name == string.Empty)
			return;

		string assetName = "support/support_" + Name + ".assetbundle";
		
		CharacterSystemResource chrRes = _CreateCharacterSystemResource(assetName );
		if( chrRes != null )
		{
			// Only the first request for this key starts the bundle open; later requests just
			// raise CreateCount and share the same handle.
			if( chrRes.CreateCount == 0 )
			{
				LoadCount++;
				CoroutineManager.BeginParallelizer(parallelCallback)
					.Add(
					CoroutineManager.BeginSerializer()
					.Add( ResourceLoader.LoadAssetBundlePPF(assetName),
					     (handle) =>
					     {
							// On failure the flag and LoadEndCount are set before breaking the
							// chain, so both _waitLoadAssetBundle and LoadEndCount waiters can
							// finish. On success only the handle is stored; LoadEndCount is raised
							// later by loadSupportResource.
							AssetBundleHandleBase skillHandle = handle as AssetBundleHandleBase;
							if( skillHandle == null )
							{
								chrRes.mbHandleLoadFaild = true;
								chrRes.LoadEndCount++;
								return new CoroutineManager.Break();
							}
							chrRes.handle = skillHandle;
							return null;
						}))
					.AsStart("SkillBundle Load"+LoadCount);
			}
		}
	}

	/// <summary>
	/// Loads the effect, audio and shot lists for a support bundle that loadSupportAssetBundle has
	/// registered. The chain waits for the handle first, and its last callback raises LoadEndCount
	/// to mark this support entry as complete.
	/// </summary>
	public void loadSupportResource( string Name )
	{
		if (Name == string.Empty)
			return;

		string assetName = "support/support_" + Name + ".assetbundle";
		
		//assetbundleの作成が終了しているかどうかのチェック
		CharacterSystemResource chrRes = _GetCharacterSystemResource(assetName );
		if( chrRes != null )
		{
			LoadCount++;

			CoroutineManager.BeginParallelizer(parallelCallback)
				.Add(
				CoroutineManager.BeginSerializer()
				.Add( CoroutineManager.Coroutine(()=>{return waitLoadAssetBundle(chrRes);} ), null )//Assetbundleの生成まで
				.Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("EffectListSUPPORT_"+Name);}),//EffectList
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				.Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AudioListSUPPORT_"+Name);}),//Audio
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				.Add(
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("ShotListSUPPORT_"+Name);}),//Shot
				     (at)=>{chrRes.addChildListAsset(at);
				     chrRes.LoadEndCount++;
				     return null;}))
				.AsStart("SupportResouse Load"+LoadCount);
		}
	}

	/// <summary>
	/// The effect bundle is opened before the skill bundle in the same serial chain. Its handle is
	/// stored without a null check, while a failed skill bundle sets the failure flag and
	/// LoadEndCount and breaks the chain.
	/// </summary>
	public void loadSkillAssetBundle(string skillName , string effectName = "")
	{
		if(skillName == string.Empty)
			return;
		string assetName = "skill/" + skillName + ".assetbundle";
		
		string effectassetName = "effects/character/" + effectName + ".assetbundle";
		CharacterSystemResource chrRes = _CreateCharacterSystemResource(assetName );
		
		if( chrRes != null )
		{
			if( chrRes.CreateCount == 0 )
			{
				LoadCount++;
				CoroutineManager.BeginParallelizer(parallelCallback)
					.Add(
				    CoroutineManager.BeginSerializer()
				    .Add( ResourceLoader.LoadAssetBundlePPF(effectassetName),
				         (handle) =>
				         {
							AssetBundleHandleBase effecthandle = handle as AssetBundleHandleBase;
							chrRes.effecthandle = effecthandle;
							return null;
						})
				    .Add( ResourceLoader.LoadAssetBundlePPF(assetName),
				         (handle) =>
				         {
							AssetBundleHandleBase skillHandle = handle as AssetBundleHandleBase;
							if( skillHandle == null )
							{
								chrRes.mbHandleLoadFaild = true;
								chrRes.LoadEndCount++;
								return new CoroutineManager.Break();
							}
							chrRes.handle = skillHandle;
							return null;
						}))
					.AsStart("SkillBundle Load"+LoadCount);
			}
		}
	}

	/// <summary>
	/// Fills a skill entry from its open bundle. chrRes_User is the character bundle for chrData;
	/// the later steps wait for it and for createChrResource's option loads. For that reason,
	/// createChrResource for the same character must run, or this chain waits on the option
	/// counters.
	/// </summary>
	public void loadSkillResource(string skillName , CharacterData chrData)
	{
		if(skillName == string.Empty)
			return;
		string assetName = "skill/" + skillName;

		string bodyassetName = "character/ch1"+chrData.mTypeId+".assetbundle";
		CharacterSystemResource chrRes = _GetCharacterSystemResource(assetName );
		CharacterSystemResource chrRes_User = _GetCharacterSystemResource(bodyassetName );
		
		if( chrRes != null )
		{		
			{
				// The chain runs in this order: wait for the skill bundle, load seven lists,
				// instantiate the camera, then wait for the character bundle and its options, and
				// finally start one more animator load per option.
				LoadCount++;
				CoroutineManager.BeginParallelizer(parallelCallback)
					.Add(
				    CoroutineManager.BeginSerializer()
				    .Add( CoroutineManager.Coroutine(()=>{return waitLoadAssetBundle(chrRes);} ), null )//Assetbundleの生成まで
					.Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("Animator"+skillName);}),//Animator
				     (at)=>{ chrRes.addChildListAsset(at);
					 return null;
					})
					.Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("ActionList"+skillName);}),//ActionList
				     (at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AtkList"+skillName);}),//AttackList
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				    .Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AnimList"+skillName);}),//AnimationList
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				    .Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("EffectList"+skillName);}),//EffectList
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				    .Add( 
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AudioList"+skillName);}),//Audio
				     (at)=>{chrRes.addChildListAsset(at);return null;})
					.Add(
				     CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("ShotList"+skillName);}),//Shot
				     (at)=>{chrRes.addChildListAsset(at);return null;})
				    .Add(
					     CoroutineManager.Coroutine(()=>
					     {
					        string cameraAssetName = "Camera"+skillName;
					        // Synchronous LoadAsset is used here instead of LoadAssetAsync, so the
					        // camera asset is loaded even when a same-named object is already in
					        // childList.
					        return chrRes.handle.LoadAsset<GameObject>(cameraAssetName);
				        }),
				         (at)=>{
					        string cameraAssetName = "Camera"+skillName;
					        AssetBundleAssetObject obj = at as AssetBundleAssetObject;
					        
					        if( obj != null )
					        {
						        GameObject go= obj.Asset as GameObject;
						        if( null != go )
						        {
							        // The camera is kept as an inactive instance under the entry's
							        // gobj and in childList, so createGameObject can hand it out
							        // later by name. When the handle is an AssetBundleHandle, the
							        // handle is also attached to the instance.
							        GameObject gObj = (GameObject)GameObject.Instantiate( go );
							        
							        if( chrRes.handle is AssetBundleHandle )
							        {
								        AssetBundleHandleBehaviour behaviour = gObj.AddComponent<AssetBundleHandleBehaviour>();
								        behaviour.Handle = chrRes.handle as AssetBundleHandle;
							        }
							        
							        gObj.name = cameraAssetName;
							        gObj.SetActive (false);
							        gObj.transform.SetParent (chrRes.gobj.transform, false);
							        chrRes.childList.Add (gObj);
						        }
					        }
							// This is the first LoadEndCount raise for a skill chain; the option
							// step below raises it a second time.
							chrRes.LoadEndCount++;
					        return null;})
					
				    	.Add( CoroutineManager.Coroutine(()=>{return waitLoadAssetBundle(chrRes_User);} ), null )//UserのAssetbundleの生成まで
						.Add( CoroutineManager.Coroutine(()=>{return waitLoadCharacterResorce(chrRes_User);} ), null )//UserのAssetbundleの生成まで
						.Add( CoroutineManager.Coroutine(
							()=>{
				            if(chrRes_User != null)
				            {//専用モーション取得
					            // Built the same way as in createChrResource. Example: type "234"
					            // and body "3" give "OptionList234_03". int.Parse throws when
					            // mBodyId is not a number.
					            string optionListAssetName = "OptionList"+chrData.mTypeId+string.Format ("_{0:D2}", (int.Parse(chrData.mBodyId)));
					            GameObject optionListGameObject = chrRes_User.getLoadedGameObject( optionListAssetName );
					            if( optionListGameObject != null )
					            {
						            OptionList optionList = optionListGameObject.GetComponent<OptionList>();
						            if( optionList != null )
						            {
							            for(int i = 0 ; i < optionList.mOptionInfo.Count ; i++ )
							            {
								            // One animator per option for this skill. Example:
								            // skill "S1" with option "Wing" loads
								            // "AnimatorS1_Wing". Each load is its own parallel
								            // job, so it is counted in LoadCount but not in
								            // LoadEndCount.
								            string optionanimname = "Animator" + skillName + "_" + optionList.mOptionInfo[i].optionName;
									        LoadCount++;
									        CoroutineManager.BeginParallelizer(parallelCallback)
									        .Add(
										        CoroutineManager.Coroutine(()=>{return chrRes.handle.LoadAsset<GameObject>(optionanimname);} ),//optionanimの生成まで
										        (wat)=>{ chrRes.addChildListAsset(wat);
										        return null;
									        })
									        .AsStart("SkillResouse OptionAnimetor Load"+LoadCount);
							            }
						            }
					            }
						      }
								chrRes.LoadEndCount++;
						      return null;
							})
						))
					.AsStart("SkillResouse Load"+LoadCount);
			}
		}
	}

	/// <summary>
	/// Opens the character model bundle and then its effect bundle in one serial chain. A failure
	/// of either bundle sets the failure flag, raises LoadEndCount and stops the chain. The main
	/// handle is stored before the effect bundle is opened, so _waitLoadAssetBundle can continue
	/// while the effect bundle is still loading.
	/// </summary>
	public void loadCharacterAssetBundle( CharacterData chrData )
	{
		string assetName = "character/ch1"+chrData.mTypeId+".assetbundle";
		string effectassetName = "effects/character/" + chrData.mEftAssetBundleName + ".assetbundle";
		
		CharacterSystemResource chrRes = _CreateCharacterSystemResource(assetName );
		
		//assetbundleの作成が終了しているかどうかのチェック
		if( chrRes != null )
		{
			// Only the first request for this character type opens the bundles; createChr and
			// createChrResource later find the entry by the same path.
			if( chrRes.CreateCount == 0 )
			{
				LoadCount++;
				CoroutineManager.BeginParallelizer(parallelCallback)
					.Add(
				     CoroutineManager.BeginSerializer()
				     .Add( ResourceLoader.LoadAssetBundlePPF(assetName),
				         (handle) =>
				         {
							AssetBundleHandleBase chrHandle = handle as AssetBundleHandleBase;
							if( chrHandle == null )
							{
								chrRes.mbHandleLoadFaild = true;
								chrRes.LoadEndCount++;
								return new CoroutineManager.Break();
							}
							chrRes.handle = chrHandle;
							return null;
						})
				     .Add( ResourceLoader.LoadAssetBundlePPF(effectassetName),
				         (handle) =>
				         {
							AssetBundleHandleBase effecthandle = handle as AssetBundleHandleBase;
							if( effecthandle == null )
							{
								chrRes.mbHandleLoadFaild = true;
								chrRes.LoadEndCount++;
								return new CoroutineManager.Break();
							}
							chrRes.effecthandle = effecthandle;
							return null;
						}))
					.AsStart("Charactet AssetBundle Load"+LoadCount);
			}
		}
	}
	// キャラクターを作る
	//モデルの作成
	public int createChrResource( CharacterData chrData,
	                                   bool      bInstance = false )
	{

		// Example: type "234" and body "3" give the model "mdl1234_03" in
		// "character/ch1234.assetbundle". Does nothing unless loadCharacterAssetBundle has already
		// registered that path, and always returns 0.
		string assetName = "mdl1"+chrData.mTypeId+string.Format ("_{0:D2}", (int.Parse(chrData.mBodyId)));
		string path = "character/ch1"+chrData.mTypeId+".assetbundle";

		CharacterSystemResource chrRes = _GetCharacterSystemResource(path );
		if( chrRes != null )
		{
			LoadCount++;
			CoroutineManager.BeginParallelizer(parallelCallback)
				.Add(
					CoroutineManager.BeginSerializer()
					.Add( CoroutineManager.Coroutine(()=>{return waitLoadAssetBundle(chrRes);} ), null )//Assetbundleの生成まで
					.Add(
					CoroutineManager.Coroutine(
					()=>{
						// With bInstance true, the model is loaded synchronously through the
						// handle every time. Otherwise LoadAssetAsync skips the load when the name
						// is already in childList, which leads to the error log below.
						if(bInstance == true)
						{
							return chrRes.handle.LoadAsset<GameObject>(assetName);
						}
						else
						{
							return chrRes.LoadAssetAsync(assetName);
						}
					} ),
					(at)=>{
						AssetBundleAssetObject obj = at as AssetBundleAssetObject;
						if( obj != null )
						{
							GameObject go= obj.Asset as GameObject;
							if( null != go )
							{
								// The model is kept as an inactive clone under the entry's gobj;
								// createGameObject later activates it, detaches it and removes it
								// from childList.
								GameObject gObj = (GameObject)GameObject.Instantiate( go );
								
								if( chrRes.handle is AssetBundleHandle )
								{
									AssetBundleHandleBehaviour behaviour = gObj.AddComponent<AssetBundleHandleBehaviour>();
									behaviour.Handle = chrRes.handle as AssetBundleHandle;
								}
								
								gObj.name = assetName;
								gObj.SetActive (false);
								gObj.transform.SetParent (chrRes.gobj.transform, false);
								chrRes.childList.Add (gObj);

							}
						}else{
						Debug.LogError( string.Empty + chrRes.gobj.name + " MDL LOAD " + assetName  +  " DATA NOTTING");
						}
						return null;
					})
					.Add( 
					CoroutineManager.Coroutine(()=>{
						string InterassetName;
						InterassetName = "Parameter"+chrData.mTypeId;
						// mParameterId "0" gives "Parameter234", while "5" gives
						// "Parameter234_05"; only values above zero add the two-digit suffix.
						if (int.Parse(chrData.mParameterId) > 0)
							InterassetName = InterassetName + "_" + string.Format("{0:D2}", (int.Parse(chrData.mParameterId)));
						return chrRes.LoadAssetAsync(InterassetName);//Parameter
					}),//Parameter
					(at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
					CoroutineManager.Coroutine(()=>{
						return chrRes.LoadAssetAsync("AtkList"+chrData.mTypeId);
						}),//Atklist
					(at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AnimList"+chrData.mTypeId);}),//AnimationList
					(at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("EffectList"+chrData.mTypeId);}),//EffectList
					(at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("AudioList"+chrData.mTypeId);}),//Audio
					(at)=>{chrRes.addChildListAsset(at);return null;})				    
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("CmnAnimDirects"+chrData.mTypeId);}),//CmnAnimDirect
					(at)=>{chrRes.addChildListAsset(at);return null;})			
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("ActionList"+chrData.mTypeId);}),//ActionList
					(at)=>{chrRes.addChildListAsset(at);return null;})
					.Add( 
					CoroutineManager.Coroutine(()=>{return chrRes.LoadAssetAsync("ShotList"+chrData.mTypeId);}),//Shot
					(at)=>{chrRes.addChildListAsset(at);return null;})
				    .Add(
				    CoroutineManager.Coroutine(()=>{
						string cameraAssetName = "Camera"+chrData.mTypeId;
						if(bInstance == true)
						{
							return chrRes.handle.LoadAsset<GameObject>(cameraAssetName);
						}
						else
						{
							return chrRes.LoadAssetAsync(cameraAssetName);
						}
						}),
				    (at)=>{
							string cameraAssetName = "Camera"+chrData.mTypeId;
							AssetBundleAssetObject obj = at as AssetBundleAssetObject;
							if( obj != null )
							{
								GameObject go= obj.Asset as GameObject;
								if( null != go )
								{
									GameObject gObj = (GameObject)GameObject.Instantiate( go );

									if( chrRes.handle is AssetBundleHandle )
									{
										AssetBundleHandleBehaviour behaviour = gObj.AddComponent<AssetBundleHandleBehaviour>();
										behaviour.Handle = chrRes.handle as AssetBundleHandle;
									}
									
									gObj.name = cameraAssetName;
									gObj.SetActive (false);
									gObj.transform.SetParent (chrRes.gobj.transform, false);
									chrRes.childList.Add (gObj);
								}
							}
						return null;})
					.Add(
					     CoroutineManager.Coroutine(()=>{
						// Builds an inactive AnimatorAction object whose controller is the
						// common-motion controller, with clips replaced from the character's own
						// Animator. It reads CmnAnimDirects from childList, so it depends on the
						// earlier CmnAnimDirects step. Each early return leaves the object in
						// childList without a controller.
						GameObject AnimationResGameObject = new GameObject();
						AnimationResGameObject.name = "AnimatorAction"+chrData.mTypeId;
						Animator animator = AnimationResGameObject.AddComponent<Animator>();
						AnimationResGameObject.transform.parent = chrRes.gobj.transform;
						chrRes.childList.Add(AnimationResGameObject);
						
						AnimatorOverrideController m_AnimatorOvrRanimator = new AnimatorOverrideController();
					
						var bodyResAssetObj = chrRes.handle.LoadAsset<GameObject>("Animator" + chrData.mTypeId);
						GameObject BodyRes = null;
						
						if (bodyResAssetObj != null)
						{
							BodyRes = bodyResAssetObj.Asset as GameObject;
						}

						if (BodyRes == null)
						{
							return null;
						}
					
						Animator bodyAnimator = BodyRes.GetComponent<Animator>();
							
						if (bodyAnimator == null)
						{
							return null;
						}
					
						GameObject WeaponRes = null;
					
						GameObject UserCmnAnim = chrRes.getLoadedGameObject("CmnAnimDirects"+chrData.mTypeId);
						if(UserCmnAnim == null)
						{ return false; }
						CmnAnimDirects CmnAnim = UserCmnAnim.GetComponent<CmnAnimDirects>();

						if (CmnAnim != null)
						{
							// The common motion index picks the shared controller by name; for
							// example index 7 gives "AnimatorCmn07", loaded from ActionSystem's
							// common bundle handle.
							path = string.Format("AnimatorCmn{0:D2}", CmnAnim.mSubstance.mCmnMotionParam.CmnMotIndex);

							var weaponResAssetObj = ActionSystem.Instance.battleCmnHundle.LoadAsset<GameObject>(path);
							if (weaponResAssetObj != null)
							{
								WeaponRes = weaponResAssetObj.Asset as GameObject;
							}
						}
					
						if (WeaponRes == null)
						{
							return null;
						}
						
						Animator weaponAnimator = WeaponRes.GetComponent<Animator>();
						#region カスタムアニメ設定
						var bodyAnimationClips   = bodyAnimator.runtimeAnimatorController;
						
						// ベースとして使用するアニメーターのコントローラを取得
						var weaponController = weaponAnimator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
						
						// 残りのパーツのアニメーターのクリップを上書きする
						if (weaponController != null && bodyAnimationClips != null)
						{
							// ベースとして使用するアニメーターの複製を作成し、その他のコントローラの
							// アニメーションクリップを利用したアニメーションを行えるように
							// クリップを入れ替える
							var controller = new AnimatorOverrideController();
							// The new override controller shares the common controller's base, so
							// its original clip names are the ones compared below.
							controller.runtimeAnimatorController = weaponController.runtimeAnimatorController;
							controller.name = string.Format("CharactorActionAnim_" + chrData.mTypeId);
							
							// オーバライド設定のリストを取得する
							var overrides = weaponController.clips;
							
							// リソースのアニメーションクリップの中でベースのアニメーターのアニメーションクリップと
							// 同名の物が見つかったら使用できるようにリストを更新している
							foreach (var srcClip in bodyAnimationClips.animationClips)
							{
								// The body clip's name is mapped to a common clip name from its
								// characters 8 to 12. Example: "abcdefgh12345x" gives "mot12345".
								// Each body clip name therefore needs at least 13 characters, or
								// Substring throws.
								var clipName = "mot" + srcClip.name.Substring(8, 5);
								for (var i = 0; i < controller.clips.Length; ++i)
								{
									if (controller.clips[i].originalClip.name == clipName)
									{
										// The slot is found by position in controller.clips and
										// written into overrides at the same index; only the first
										// matching slot is replaced.
										overrides[i].overrideClip = srcClip;
										break;
									}
								}
							}
							
							// The modified overrides are assigned back as a whole to take effect;
							// the replaced entries are then placed on the new object's Animator.
							controller.clips = overrides;
							animator.runtimeAnimatorController = controller;
						}
					
						#endregion
					
						AnimationResGameObject.SetActive(false);


						return null;
						}),
				    null)
					.Add( 
					CoroutineManager.Coroutine(()=>{
						//専用モーション取得
						string optionListAssetName = "OptionList"+chrData.mTypeId+string.Format ("_{0:D2}", (int.Parse(chrData.mBodyId)));
						return chrRes.LoadAssetAsync(optionListAssetName);

						}),//OptionList
					( at ) =>
						{
						// The OptionList asset is stored in childList so loadSkillResource can
						// read it. mLoadOptionInfoCount is set before the per-option jobs start,
						// so waiters compare the finished count with the full total.
						GameObject optionListGameObject = null;
						AssetBundleAssetObject obj = at as AssetBundleAssetObject;
						if( obj != null )
						{
							optionListGameObject = obj.Asset as GameObject;
							chrRes.childList.Add(optionListGameObject);
						}
						if( optionListGameObject != null )
						{
							OptionList optionList = optionListGameObject.GetComponent<OptionList>();
							if( optionList != null )
							{
								chrRes.mLoadOptionInfoCount = optionList.mOptionInfo.Count ;
								for(int i = 0 ; i < optionList.mOptionInfo.Count ; i++ )
								{
									// Example: option "Wing" with body "3" loads the model
									// "mdlWing_03" and the animator "OptionAnimatorWing".
									// createOption later looks up both names.
									string optionmdlname = "mdl" + optionList.mOptionInfo[i].optionName + string.Format ("_{0:D2}", (int.Parse(chrData.mBodyId)));
									string optionanimname = "OptionAnimator" + optionList.mOptionInfo[i].optionName;
									
									LoadCount++;
									CoroutineManager.BeginParallelizer(parallelCallback)
										.Add(
										CoroutineManager.BeginSerializer()
										.Add( CoroutineManager.Coroutine(
											()=>{
											if(bInstance == true)
											{
												return chrRes.handle.LoadAsset<GameObject>(optionmdlname);
											}
											else
											{
												return chrRes.LoadAssetAsync(optionmdlname);
											}
											}
											),//optionmdlの生成まで
										    (wat)=>{AssetBundleAssetObject optionObj = wat as AssetBundleAssetObject;
												if( optionObj != null )
												{
													GameObject go= optionObj.Asset as GameObject;
													if( null != go )
													{
														GameObject gObj = (GameObject)GameObject.Instantiate( go );
														
														if( chrRes.handle is AssetBundleHandle )
														{
															AssetBundleHandleBehaviour behaviour = gObj.AddComponent<AssetBundleHandleBehaviour>();
															behaviour.Handle = chrRes.handle as AssetBundleHandle;
														}
														
														gObj.name = optionmdlname;
														gObj.transform.SetParent(chrRes.gobj.transform,false);
														gObj.SetActive (false);
														chrRes.childList.Add (gObj);
													}
												}
												return null;})
									    .Add( 
									    CoroutineManager.Coroutine(()=>{return chrRes.handle.LoadAsset<GameObject>(optionanimname);}),//optionanimの生成まで
									    (wat)=>{ chrRes.addChildListAsset(wat);
											return null;})
									    .Add( CoroutineManager.Coroutine(()=>{
										// The finished count rises only after both the model and
										// the animator step of this option have run.
										chrRes.mLoadOptionResCount++;
										return null;})
										)//optionModelまで）
										)
										.AsStart("Characer Load"+LoadCount);
								}
							}
						}
						// LoadEndCount rises even when the OptionList is missing, so a character
						// without options still counts as loaded.
						chrRes.LoadEndCount++;
						return null;
						})
						.Add( CoroutineManager.Coroutine(()=>{
						// This runs after the option jobs have been started but not necessarily
						// finished; _waitLoadCharacterResorce covers the rest through the option
						// counters.
						chrRes.mbLoadOptionListEnd = true;
						return null;})
						)//optionModelまで）
				)
				.AsStart("Characer Load"+LoadCount);
		}
		return 0;
	}
	
	/// <summary>
	/// Passed to each parallelizer started in this class. Lowering LoadCount here balances the
	/// increment made just before each start.
	/// </summary>
	private object parallelCallback()
	{
		LoadCount--;
		return null;
	}
	
	/// <summary>
	/// True when no counted job is outstanding; it also returns true for a negative count.
	/// </summary>
	public bool CheckCharacterResourceLoadEnd()
	{	
		var result = true;
		if(LoadCount > 0)
		{
			result = false;
		}
		return result;
	}
	

	/// <summary>
	/// Finds the first entry whose gobj name contains path and takes the pooled inactive object
	/// with this exact name. If none is pooled, a fresh instance is made from the bundle. The
	/// result is activated, detached and removed from childList, so each pooled object is handed
	/// out only once. Returns null when no entry matches or nothing can be loaded.
	/// </summary>
	public GameObject createGameObject( string path , Vector3 pos , Quaternion rot , string name = "" , bool relative = true )
	{
		for( int i = 0 ; i < ChrResList.Count ; ++i )
		{
			if( ChrResList[i].gobj.name.IndexOf(path) >= 0 )
			{
				var go = ChrResList[i].getLoadedGameObject(name);
				if( go == null )
				{
					var obj = ChrResList[i].handle.LoadAsset<GameObject>(name);
					if( obj != null )
					{
						GameObject reso= obj.Asset as GameObject;
						if( reso != null )
						{
							 go = GameObject.Instantiate( reso );
							 go.name = name;
						}
					}
				}

				if( go != null )
				{
					go.SetActive(true);
					go.transform.parent = null;
					ChrResList[i].childList.Remove(go);
					return go;
				}

			}
		}
		return null;
	}

	/// <summary>
	/// Searches the registered entries without removing anything, and returns the component of the
	/// first child with this exact name. The result is often the uninstantiated bundle asset added
	/// by addChildListAsset. Returns null when there is no instance, no match or no such component.
	/// </summary>
	public static T loadResource<T>(string path , string name ) where T : Component
	{
		if( CharacterSystem.Instance != null )
		{
			for( int i = 0 ; i < CharacterSystem.Instance.ChrResList.Count ; ++i )
			{
				var resource = CharacterSystem.Instance.ChrResList[i];
				if( resource.gobj.name.IndexOf(path) >= 0 )
				{
					for( int j = 0 ; j < resource.childList.Count ; ++j )
					{
						if(resource.childList[j].name == name )
						{
							var go = resource.childList[j];
							return go.GetComponent<T>();
						}
					}
				}
			}
		}
		return null;

	}
	
	// キャラクターを作る
	//モデルの作成
	public GameObject createChr( GameObject prefab,
		                              ChrDefine.eTeam  teamID,
	                                  CharacterData chrData,
	                                  bool preload = false,
	                                  uint chrflag=0,
	                                  uint enemyflag=0)
	{
		// The asset name and bundle path must match those used in createChrResource, because
		// createGameObject looks up the pooled model by both.
		string assetName = "mdl1"+chrData.mTypeId+string.Format ("_{0:D2}", (int.Parse(chrData.mBodyId)));
		
		string path = string.Empty + "Character/ch1"+chrData.mTypeId + "/"+ assetName;
		var assetPath = "character/ch1"+chrData.mTypeId+".assetbundle";
		Debug.Log(path+string.Empty);
		GameObject go = null;
		//すでにキャラ生成が入っていれば
		if(prefab != null )
		{
			// A passed-in object is reused as is, and its skinned renderers are turned back on;
			// without a prefab, the pooled model from createChrResource is taken.
			go = prefab;
			//表示させる
			SkinnedMeshRenderer[] child = go.GetComponentsInChildren< SkinnedMeshRenderer >();
			for( int i = 0 ; i < child.Length ; ++i )
			{
				child[i].enabled = true;
			}
		}
		else
		{
			go = createGameObject(assetPath, Vector3.zero , Quaternion.identity , assetName );
		}
		Debug.Log( "createChr_" + chrData.mChrID + " _ " + preload + " __ " + path );
		// With preload set, the object is returned before a CharacterCore is attached or the
		// character is registered.
		if(preload == true)
		{
			return go;
		}
		if( go != null )
		{


			// goにCharacterCoreコンポーネントを付加する
			CharacterCore core = go.AddComponent<CharacterCore>();
			// The flags are OR-ed onto the new core, so bits already set stay set. When enemy flag
			// bit 1u is set, an extra bit is also set in mNotF.
			Utility.orFLAG(ref core.mChrF, chrflag);
			Utility.orFLAG(ref core.mEnemyF, enemyflag);
			if( Utility.tstFLAG(core.mEnemyF, 1u) )
				Utility.orFLAG(ref core.mNotF, 2097152u);
			
			
			//敵なら　敵と認識させる
			if(teamID == ChrDefine.eTeam.NUM)
			{ core.transform.tag = "Tango_chr"; }
			else
			{ core.transform.tag = string.Format(((int)teamID+1) + "P_chr"); }
			
			//固有IDを付加
			core.mUniqueId = ++( mUniqueIdCnt );
			//チームIDを保存
			core.mTeamId = (int)teamID;
			// The pad id takes the same value as the team id here; InstantiateChr does not set it.
			core.mPadId = (int)teamID;
			//タイプIDを保存
			core.mType = int.Parse(chrData.mTypeId);
			//ボディーIDを保存
			core.mBody = int.Parse(chrData.mBodyId);
			core.mUseParamId = int.Parse(chrData.mParameterId);

			//共有データーを受け渡し
			core.CharacterInfoData = chrData;
			
			// Derived from the unique id: id 0 gives side -1 and front 1, and id 1 gives side 1
			// and front -1. Each later id keeps rising by 2.
			core.mPlayerSide = -1 + ((int)(core.mUniqueId * 2));
			core.mFrontVec = core.mPlayerSide * -1;
			core.isMoveShadow = false;
			
			core.mProcessLevel = ChrDefine.eProcessLevel.STANDARD;
			
			// Team values not listed fall into the first case, so they are parented under team1P
			// and added to its list.
			switch(teamID)
			{
			case ChrDefine.eTeam._ALFA:
				//Team分け
				default:
				go.transform.parent = mTeam1P.transform;
				
				//Teamリストにも追加
				mTeam1P_List.Add(core);
				break;
			case ChrDefine.eTeam._BRAVO:
				//Team分け
				go.transform.parent = mTeam2P.transform;
				
				//Teamリストにも追加
				mTeam2P_List.Add(core);
				break;
			case ChrDefine.eTeam._CHARLIE:
				//Team分け
				go.transform.parent = mTeam3P.transform;
				
				//Teamリストにも追加
				mTeam3P_List.Add(core);
				break;
			case ChrDefine.eTeam._DELTA:
				//Team分け
				go.transform.parent = mTeam4P.transform;
				
				//Teamリストにも追加
				mTeam4P_List.Add(core);
				break;
			case ChrDefine.eTeam.NUM:
				//Team分け
				go.transform.parent = mTeamEnemy.transform;
				
				//Teamリストにも追加
				mTeamEnemy_List.Add(core);
				break;
			}
				//キャラコアにあるGameObject登録リストに追加
				mChrList.Add( go );
				//キャラコアにあるキャラクター登録リストに追加
				Debug.Log(  " コアに追加 " + core.name );
				mChrCtrlList.Add(core);
				// -----------------------------------------
			if(core.mUniqueId > mMaxUniqueId)
			{
				mMaxUniqueId = core.mUniqueId;

				// Runs only when this id is higher than any seen so far, so ActionSystem is told
				// once per new highest id.
				ActionSystem.Instance.countHitSlow();
			}
		}
		return go;
	}


	//インスタンスする際に必要な初期設定を行ったの使用、現状チャラクター一体ずつ
	public GameObject InstantiateChr(GameObject baseChr, ChrDefine.eTeam  teamID, int chrId, uint chrflag=0 , uint enemyflag=0 , CharacterData chrData = null)
	{
		// When no data is given, it is built from the master character table by chrId, with burst
		// and just guard both set to 1.
		if(chrData == null)
		{
			// Mdel作成のためのキャラクターデータ取得	
			App.MasterData.Character characterMasterTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
			// CharacterIDで検索掛けてそのCharacterデータの時を取得
			App.MasterData.Character.CharacterInfo basicData = characterMasterTable.GetCharacterInfoFromID(chrId);

			chrData = new CharacterData ();
			chrData.mChrID            = basicData.charaId;
			chrData.mAttribute        = basicData.attribute;
			chrData.mEftAssetBundleName        = basicData.eftAssetBundle;
			chrData.mTypeId           = basicData.typeId;
			chrData.mBodyId           = basicData.bodyId;
			chrData.mParameterId      = basicData.paramaterId;
			chrData.mName             = basicData.name;
			chrData.mHp               = basicData.hpBase;
			chrData.mAttack           = basicData.atkBase;
			chrData.mDefence          = basicData.defBase;
			chrData.mMove             = basicData.moveBase;
			chrData.mCritical         = basicData.criticalBase;
			chrData.mCombo            = basicData.comboMax;
			chrData.mIsBurst          = 1;
			chrData.mIsJustGuard      = 1;
		}
			
		// The base object's name is kept and restored after cloning, since Unity names a clone
		// with a "(Clone)" suffix.
		string assetName = baseChr.name;
		GameObject go = GameObject.Instantiate(baseChr);

		//非表示になっていたものなら戻す（ベースキャラクタの場合は）
		//表示させる
		SkinnedMeshRenderer[] child = go.GetComponentsInChildren< SkinnedMeshRenderer >();
		for( int i = 0 ; i < child.Length ; ++i )
		{
			child[i].enabled = true;
		}


		if( go != null )
		{
			// goにCharacterCoreコンポーネントを付加する
			CharacterCore core = go.AddComponent<CharacterCore>();

			if(teamID == ChrDefine.eTeam.NUM)
			{ core.transform.tag = "Tango_chr"; }
			else
			{ core.transform.tag = string.Format(((int)teamID+1) + "P_chr"); }

			//固有IDを付加
			core.mUniqueId = ++( mUniqueIdCnt );
			//チームIDを保存
			core.mTeamId = (int)teamID;
			//タイプIDを保存
			core.mType = int.Parse(chrData.mTypeId);
			//ボディーIDを保存
			core.mBody = int.Parse(chrData.mBodyId);
			core.mUseParamId = int.Parse(chrData.mParameterId);
			
			//共有データーを受け渡し
			core.CharacterInfoData = chrData;
			
			Utility.orFLAG(ref core.mChrF, chrflag);
			Utility.orFLAG(ref core.mEnemyF, enemyflag);
			if( Utility.tstFLAG(core.mEnemyF, 1u) )
				Utility.orFLAG(ref core.mNotF, 2097152u);

			core.mPlayerSide = -1 + ((int)(core.mUniqueId * 2));
			core.mFrontVec = core.mPlayerSide * -1;
			core.isMoveShadow = false;
		
			core.mProcessLevel = ChrDefine.eProcessLevel.STANDARD;
			
			go.name = assetName;
			// Unlike createChr, this switch uses the integer team id: 0 to 3 are the four player
			// teams, 4 is the enemy team, and any other value falls into team1P.
			switch(core.mTeamId)
			{
			case 0:
				//Team分け
			default:
				go.transform.parent = mTeam1P.transform;
				
				//Teamリストにも追加
				mTeam1P_List.Add(core);
				break;
			case 1:
				//Team分け
				go.transform.parent = mTeam2P.transform;
				
				//Teamリストにも追加
				mTeam2P_List.Add(core);
				break;
			case 2:
				//Team分け
				go.transform.parent = mTeam3P.transform;

				//Teamリストにも追加
				mTeam3P_List.Add(core);
				break;
			case 3:
				//Team分け
				go.transform.parent = mTeam4P.transform;
				
				//Teamリストにも追加
				mTeam4P_List.Add(core);
				break;
			case 4:
				//Team分け
				go.transform.parent = mTeamEnemy.transform;
				
				//Teamリストにも追加
				mTeamEnemy_List.Add(core);
				break;
			}

			//キャラコアにあるGameObject登録リストに追加
			mChrList.Add( go );
			//キャラコアにあるキャラクター登録リストに追加
			mChrCtrlList.Add(core);
			// -----------------------------------------
			if(core.mUniqueId > mMaxUniqueId)
			{
				mMaxUniqueId = core.mUniqueId;
				
				ActionSystem.Instance.countHitSlow();
			}

		}
		return go;
	}

	
	
	// キャラクターを削除
	public void DestroyCharacter( GameObject gObj )
	{
		// Unregisters the character from its team list, CharacterPost and both global lists, then
		// destroys the object. Without a CharacterCore it only logs an error and leaves the object
		// alive.
		CharacterCore chCore = gObj.GetComponent<CharacterCore>();
		if(chCore != null)
		{
			RemoveTeamList(chCore);
			if( mChrPost != null )
			{ 
				mChrPost.RemoveCharacterList(chCore);
			}
			mChrCtrlList.Remove(chCore);
			mChrList.Remove(gObj);
			
			GameObject.Destroy(gObj);
			gObj = null;
		}else
		{
			AppDbg.Debug.LogError("CharacterCore is Null");
		}
	}
	//チームリストから消す
	public void RemoveTeamList(CharacterCore core)
	{
		// Picks the list from the stored mTeamId, so the character is found only if mTeamId still
		// names the list it was added to. Ids outside 0 to 4 are removed from the team1P list.
		if(core != null)
		{
			switch(core.mTeamId)
			{
			case 0:
				//Team分け
			default:
				mTeam1P_List.Remove(core);
				break;
			case 1:
				//Team分け
				mTeam2P_List.Remove(core);
				break;
			case 2:
				//Team分け
				mTeam3P_List.Remove(core);
				break;
			case 3:
				//Team分け
				mTeam4P_List.Remove(core);
				break;
			case 4:
				//Team分け
				mTeamEnemy_List.Remove(core);
				break;
			}
		}else
		{
			AppDbg.Debug.LogError("CharacterCore is Null");
		}
	}
	
	// キャラクター情報を返す
	// プレハブ
	public static string createDir( int type ) { return "chr/pl" + string.Format ("{0:D4}", type ); }
	// オーナー人形
	public static string createOwnerDir( int type ) { return "chr/owner" + string.Format ("{0:D4}", type ); }
	// キャラクタパラメータプレハブ
	public static string createParamPrefabPath( int type ) { return "chr/pl" + string.Format( "{0:D4}/Parameter", type ) + string.Format ("{0:D4}", type ); }
	// キャラクタパラメータ
	public static string createParamDir( int type ) { return "character/ch1" + string.Format ("{0:D4}", type ); }
	// キャラクタパラメータ2
	public static string createSKillParamDir( int type ) { return "skill/"; }
	
	// キャラクタパラメータ2
	public static string createSupportParamDir( int type ) { return "support/"; }
		
	// キャラクタオーナー情報
	public static string createParamOwnerDir( int type ) { return "Param/Character/owner" + string.Format ("{0:D4}", type ); }

	//モデルオプションを取得
	public static string createModelOptionDir( int type ) { return "character/ch1" + string.Format ("{0:D4}", type ); }
	
	//一人目のプレイヤー情報を返す
	public void getCurrentChar(int uniqueId , ref GameObject Result)
	{
		//IDからキャラクター取得
		Result = null;
		// mChrCtrlList and mChrList are walked by the same index, relying on both being added to
		// and removed from together. Result stays null when no core has the id.
		for( int i = 0 ; i < mChrCtrlList.Count && i < mChrList.Count ; ++i )
		{
			CharacterCore core = mChrCtrlList[i];
			if( !ReferenceEquals(core, null) && core.mUniqueId == uniqueId )
			{
				Result = mChrList[i];
				break;
			}
		}
	}
	
	//一人目のモンスター情報を返す
	public void getCurrentCharCore(int uniqueId , ref CharacterCore Result)
	{
		//IDからキャラクター取得
		Result = mChrCtrlList.Find( core => core.mUniqueId == uniqueId );
	}
	
	//指定したチームに含まれるキャラクターのリストを返す
	public void getTeamCurrentCharCore(ChrDefine.eTeam teamId , ref CharacterCore Result)
	{
		// Returns the first member of the team, or null for an unknown team or an empty team.
		List<CharacterCore> ctrl = getTeamMemberList(teamId);
		if(ctrl != null && ctrl.Count > 0)
		{
			Result = ctrl[0];
		}else{
			Result = null;
		}
	}
	//指定したチームに含まれるキャラクターのリストを返す
	public List<CharacterCore> getTeamMemberList(ChrDefine.eTeam teamId)
	{
		// Returns the live team list, not a copy, or null for team values not listed.
		List<CharacterCore> cores;

		//リストを選択
		switch(teamId)
		{
		case ChrDefine.eTeam._ALFA:
			cores = mTeam1P_List;
			break;
		case ChrDefine.eTeam._BRAVO:
			cores = mTeam2P_List;
			break;
		case ChrDefine.eTeam._CHARLIE:
			cores = mTeam3P_List;
			break;
		case ChrDefine.eTeam._DELTA:
			cores = mTeam4P_List;
			break;
		case ChrDefine.eTeam.NUM:
			cores = mTeamEnemy_List;
			break;
		default:
			cores = null;
			break;
		}
		
		return cores;
	}
	//指定したチームの敵メンバーリストをリストで返す
	public void getEnemyMemberList(ChrDefine.eTeam teamId , ref List<CharacterCore> list , bool activeCheck = true )
	{
		// 指定したチームに含まれない他のチームIDを敵とする
		list.Clear();
		// Clears the caller's list, then appends every member of the four other teams; an unknown
		// team leaves the list empty.
		switch(teamId)
		{
		case ChrDefine.eTeam._ALFA:
			// 指定したチームに含まれない他のチームIDを敵とする
			setEnemyMemberList(mTeam2P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam3P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam4P_List,ref list,activeCheck);
			setEnemyMemberList(mTeamEnemy_List,ref list,activeCheck);
			break;
		case ChrDefine.eTeam._BRAVO:
			// 指定したチームに含まれない他のチームIDを敵とする
			setEnemyMemberList(mTeam1P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam3P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam4P_List,ref list,activeCheck);
			setEnemyMemberList(mTeamEnemy_List,ref list,activeCheck);
			break;
		case ChrDefine.eTeam._CHARLIE:
			// 指定したチームに含まれない他のチームIDを敵とする
			setEnemyMemberList(mTeam1P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam2P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam4P_List,ref list,activeCheck);
			setEnemyMemberList(mTeamEnemy_List,ref list,activeCheck);
			break;
		case ChrDefine.eTeam._DELTA:
			// 指定したチームに含まれない他のチームIDを敵とする
			setEnemyMemberList(mTeam1P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam2P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam3P_List,ref list,activeCheck);
			setEnemyMemberList(mTeamEnemy_List,ref list,activeCheck);
			break;
		case ChrDefine.eTeam.NUM:
			// 指定したチームに含まれない他のチームIDを敵とする
			setEnemyMemberList(mTeam1P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam2P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam3P_List,ref list,activeCheck);
			setEnemyMemberList(mTeam4P_List,ref list,activeCheck);
			break;
		default:
			break;
		}
	}
	//指定したチームの敵メンバーリストをリストで返す(INDEX NUMBER 指定無視)
	private void setEnemyMemberList(List<CharacterCore> cores , ref List<CharacterCore> list , bool activeCheck )
	{
		// Appends without clearing the list. With activeCheck set, only objects whose own active
		// flag is on are kept, whatever their parents' state.
		foreach(CharacterCore core in cores)
		{
			if(activeCheck == false || core.gameObject.activeSelf == true )
			{
				list.Add(core);
			}
		}
	}

	public GameObject createOption(int type , int body ,GameObject parent, ChrDefine.eJoint joint , string name )
	{
		// Example: type 12, body 3 and name "Wing" look in "character/ch10012" for "mdlWing_03".
		// These names match what createChrResource pooled for that option.
		string path = createModelOptionDir(type);
		string mdpath = path + "/mdl" + name + string.Format( "_{0:D2}",body);
		string batchpath = createParamDir(type);
		//Res の生成
		GameObject go = createGameObject( path , 
		                                  Vector3.zero, 
		                                  Quaternion.identity,
		                                 "mdl" + name + string.Format( "_{0:D2}",body));
		if( parent != null && go != null )
		{
			//コンポーネントを付加する
			OptionCtrl opt = go.AddComponent<OptionCtrl>();
			
			Animator anm = go.GetComponent<Animator>();
			//アニメーターがnullでなければ
			if( anm != null )
			{
				mdpath = "OptionAnimator" + name;
				// The matching OptionAnimator was added to childList by createChrResource; its
				// controller is copied both to the new Animator and to OptionCtrl as its default.
				Animator bindanm = CharacterSystem.loadResource<Animator>(path,mdpath);
				if( bindanm != null )
				//アニメーターにリソースのアニメーターの情報を継承させる（アニメーション情報）
				{
					anm.runtimeAnimatorController = bindanm.runtimeAnimatorController;
					opt.DefaultAnimatorController = bindanm.runtimeAnimatorController;
				}
			}
			
			//座標やサイズはいじらずにしておく
			
			//Parentの保存しておく
			Vector3 tempPos = go.transform.localPosition;
			// Setting transform.parent keeps the world pose and changes the local values, so the
			// clone's own local values are saved here and written back after parenting.
			Quaternion tempRot = go.transform.localRotation;
			Vector3 tempScale = go.transform.localScale;
			
			// Childの親をParentに設定する // Localは変更したい時はそこで設定するように。
			Transform target = parent.transform.Find(ChrDefine.JointTbl(joint).jpath);
			
			// When the joint path is not found under parent, the option attaches to the parent
			// itself.
			if (target != null)
			{
				go.transform.parent = target;// LocalPos,Rot,Scaleはイジラない
			}
			else
			{
				go.transform.parent = parent.transform;// LocalPos,Rot,Scaleはイジラない
			}
			
			//Parentの設定を戻す
			go.transform.localPosition = tempPos;
			go.transform.localRotation = tempRot;
			go.transform.localScale    = tempScale;
		}
		return go;
	}
	private void DebugMessage( string message )
	{
		
	}//DebugMessage
	
	
	//方向からプレイヤーの向きを取得する
	public Quaternion GetPlayerSide( ePLAYER_SIDE side )
	{
		// NONE and any other value return the identity rotation.
		switch(side)
		{
		case ePLAYER_SIDE.SIDE_1P:
			return mPlayerSide[0];
		case ePLAYER_SIDE.SIDE_2P:
			return mPlayerSide[1];
		case ePLAYER_SIDE.SIDE_3P:
			return mPlayerSide[2];
		case ePLAYER_SIDE.SIDE_4P:
			return mPlayerSide[3];
		}
		return Quaternion.identity;
	}
	//指定チーム有しているリストを消去する
	public void TeamListClear( ChrDefine.eTeam teamId )
	{
		// Only the team list is emptied; the characters stay in the global lists and in the scene.
		switch(teamId)
		{
		case ChrDefine.eTeam._ALFA:
			mTeam1P_List.Clear();
			break;
		case ChrDefine.eTeam._BRAVO:
			mTeam2P_List.Clear();
			break;
		case ChrDefine.eTeam._CHARLIE:
			mTeam3P_List.Clear();
			break;
		case ChrDefine.eTeam._DELTA:
			mTeam4P_List.Clear();
			break;
		case ChrDefine.eTeam.NUM:
			mTeamEnemy_List.Clear();
			break;
		}
	}


	//リソースのチェック
	public static string GetPathName(string src)
	{
		// Returns the six characters starting at the first "pl". Example: "chr/pl0001" gives
		// "pl0001". It returns an empty string when "pl" is missing or fewer than six characters
		// follow it.
		int index = src.IndexOf("pl");
		if ((index < 0) || ((src.Length - index) < 0X06))
		{
			//エラー
			return string.Empty; 
		}
		return src.Substring(index, 0X06);
	}

}
