/*
 * Manages battle visual effects. It preloads effect prefabs from Resources or an asset bundle into
 * a hidden preload parent, keyed by path, and later spawns copies of those templates. The
 * loadPreloadEffect methods walk character effect lists, skill lists, shot lists and common
 * animation directs down to each request path, and skip paths already cached. Spawning either
 * returns an EftController (CreateNewEffectBase) or a plain GameObject with an auto-destroy
 * component (CreateEffect, CreateEffectBase), which the Set helpers then adjust. Hits are queued
 * by reqHitReserve and flushed by execHitReserve into reqHitCmn, which picks an effect from the
 * common hit list, places it and plays a sound. Awake must build the roots before any preload or
 * spawn, and the hit list must be assigned and its base effects preloaded before
 * addPreloadEffectChangeColor runs.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 *  класс для эффектов
 *  базовый контроллер эффектов
 * 
 */

public class EffectSystem : App.LocalSystem<EffectSystem>
{

	private ParticleSystemRenderer   dummycode;
	public  List<UnityEngine.Object> mCmnEffect;

	/// <summary>
	/// Hits queued by reqHitReserve and replayed then emptied by execHitReserve; Awake also empties
	/// it.
	/// </summary>
	public List<hitReserve>       hitReserveList = new List<hitReserve>();	
	/// <summary>
	/// Seen-set for checkPreloadParameter; only the path is used, the instance stored here is
	/// always null.
	/// </summary>
	public List<EffectPreload>    mPreloadParameterList  = new List<EffectPreload>();
	/// <summary>
	/// Path-to-template cache searched linearly by getPreloadEffect; entries are only ever appended
	/// here, so on duplicate keys the first entry wins.
	/// </summary>
	public List<EffectPreload>    mPreloadEffectList     = new List<EffectPreload>();
	/// <summary>
	/// Countdown entries for freshly cached templates; Update decrements them and removes them when
	/// they reach zero.
	/// </summary>
	public List<EffectTrial>      mPreloadTrialList      = new List<EffectTrial>();

	/// <summary>
	/// The "preload" child of EFT_Root; addList parents every cached template under it.
	/// </summary>
	private GameObject mPreload = null;
	/// <summary>
	/// Parent for screen-space effects from CreateEffectBase2D and CreateEffect with is2D; when
	/// null those effects are not reparented to it.
	/// </summary>
	private GameObject effectCamera = null;
	/// <summary>
	/// Default parent for spawned effects and the target of SetCmnEffectVisible; created at the
	/// origin, so a local position under it equals a world position.
	/// </summary>
	private GameObject cmnEffect = null;
	/// <summary>
	/// Parent used instead of cmnEffect when CreateNewEffectBase gets bExEffect, relayered by
	/// SetExEffectVisible.
	/// </summary>
	private GameObject exEffect = null;
	private AudioSource mAudioSource = null;

	/// <summary>
	/// Three slots chosen by substring match of an index string in setCmnAnimeDirect and
	/// getCmnAnimDirect.
	/// </summary>
	public CmnAnimDirects.Substance EFT00_CmnAnimDirects = null;
	public CmnAnimDirects.Substance EFT01_CmnAnimDirects = null;
	public CmnAnimDirects.Substance EFT02_CmnAnimDirects = null;
	
	/// <summary>
	/// Source of getCmnEffectParam; null makes that lookup return null.
	/// </summary>
	public EffectList  EFTCMN_EffectList = null;
	/// <summary>
	/// Common hit table; reqHitCmn reads entry (hit id - 2). While null, reqHitCmn and
	/// addPreloadEffectChangeColor return without doing anything.
	/// </summary>
	private EftHitList EFTCMN_EftHitList = null;
				
	/// <summary>
	/// Copy of every reqHitReserve argument except the sound flag, so execHitReserve can replay the
	/// hit later with the same values.
	/// </summary>
	[System.Serializable]
	public class hitReserve
	{
		
		public EftDefine.eEFTHIT  HitId;
		public CharacterCore      Atk;
		public CharacterCore      Def;
		public Vector3            vPos = Vector3.zero;
		public Vector3            vWay = Vector3.zero;
		public ChrParam.AtkParam  atkParam;
		public string             name = string.Empty;

		public hitReserve(EftDefine.eEFTHIT hitId, CharacterCore atk, CharacterCore def, Vector3 Pos, Vector3 Way, ChrParam.AtkParam atkparam = null, string Name = "")
		{
			HitId	  = hitId;
			Atk	      = atk;
			Def       = def;
			vPos	  = Pos;
			vWay      = Way;
			atkParam  = atkparam;
			name      = Name;
		}
	}

	
	/*
	 * プリロード用クラス
	 */
	[System.Serializable]
	public class EffectPreload
	{
		/// <summary>
		/// Lookup key compared by getPreloadEffect; for colour variants it is the base effect name
		/// plus "KenkiColor", not a loadable path.
		/// </summary>
		public string		path;
		public GameObject 	instance;

		public EffectPreload(string eftPath, GameObject eftInstance)
		{
			path		= eftPath;
			instance	= eftInstance;
		}
	}

	/*
	 * プリロード連続使用用クラス
	 */
	[System.Serializable]
	public class EffectTrial
	{
		/// <summary>
		/// Update calls left before the instance is deactivated; every add in this class starts it
		/// at 2.
		/// </summary>
		public int		   period;
		public GameObject  instance;

		public EffectTrial(int eftperiod, GameObject eftInstance)
		{
			period      = eftperiod;
			instance	= eftInstance;
		}
	}

	/// <summary>
	/// Check-and-mark: returns true if the path was recorded before, otherwise records it and
	/// returns false. The first call for a name gives false and later calls give true, so callers
	/// load each list once. Matching is exact and case-sensitive.
	/// </summary>
	public bool checkPreloadParameter(string path)
	{
		foreach( EffectPreload param in mPreloadParameterList ){
			if(param.path.Equals(path)){
				return true;
			}
		}
		
		mPreloadParameterList.Add( new EffectPreload(path, null) );
		
		return false;
	}

	/// <summary>
	/// Loads each path not yet cached; with a null handle addPreloadEffect falls back to Resources.
	/// A duplicate path in the array is skipped only if its first load succeeded.
	/// </summary>
	public void loadPreloadEffectArray(string[] pathArray, Zenlavan.AssetBundleHandleBase hundle = null)
	{
		for(int i=0;i<pathArray.Length;i++){
			if(getPreloadEffect(pathArray[i]) != null){
				continue;
			}
			addPreloadEffect(pathArray[i], hundle);
		}
	}

	/// <summary>
	/// Preloads everything a character can spawn: its own effect list, each skill's effect list,
	/// its shot list and its common anim directs. A null core does nothing.
	/// </summary>
	public void loadPreloadEffectCharacter(CharacterCore core)
	{
		if(core != null){
			

			// The type is zero-padded to four digits, e.g. mType 12 gives "character/ch10012".
			string chrName = "character/ch1" + string.Format("{0:D4}", core.mType);
			Zenlavan.AssetBundleHandleBase chrBundleHandle = App.LocalSystem<CharacterSystem>.Instance.getCharacterAssetbundleHandle(1, chrName); 

			if(core.getEffectList() != null && !App.LocalSystem<EffectSystem>.Instance.checkPreloadParameter(core.getEffectList().gameObject.name)){
				loadPreloadEffectEffectList(core.getEffectList(), chrBundleHandle);
			}
			
			foreach( CharacterCore.CharacterSkillCtrl skillCtrl in core.getSkillCtrlList() ){
				// Skill names must have at least 11 characters, or Substring throws; those first
				// 11 characters name the bundle to load from.
				string pathPrefix = skillCtrl.mName.Substring(0, 11);

				Zenlavan.AssetBundleHandleBase useHandle = App.LocalSystem<CharacterSystem>.Instance.getCharacterAssetbundleHandle(1, pathPrefix); 
				// When no bundle matches the skill prefix, the character's own bundle is used
				// instead.
				if (useHandle == null){
					Debug.Log("loadPreloadEffectCharacter Not assetload " + pathPrefix);
					useHandle = chrBundleHandle;
				}
				
				if(skillCtrl.mEffectList != null && !App.LocalSystem<EffectSystem>.Instance.checkPreloadParameter(skillCtrl.mEffectList.gameObject.name)){
					loadPreloadEffectEffectList(skillCtrl.mEffectList, useHandle);
				}
			}
			
			// Each list is gated by its GameObject name, so a list shared by several characters is
			// walked only once.
			if(core.getShotList() != null && !App.LocalSystem<EffectSystem>.Instance.checkPreloadParameter(core.getShotList().gameObject.name)){
				loadPreloadEffectShotList(core.getShotList(), chrBundleHandle);
			}
			// Not gated by checkPreloadParameter; repeated calls are still cheap because
			// loadPreloadEffectParam skips cached paths.
			if( core.mCmnAnimDirects != null ){
				loadPreloadEffectCmnAnimDirects( core.mCmnAnimDirects, chrBundleHandle );
			}
		}
	}
	
	public void loadPreloadEffectEffectList(EffectList list, Zenlavan.AssetBundleHandleBase handle = null)
	{
		// A null list is ignored; each param must itself be non-null because
		// loadPreloadEffectParam reads its RequestList.
		if(list != null){
			foreach(ChrParam.EffectParam param in list.mList){
				loadPreloadEffectParam(param, handle);
			}
		}
	}
	
	public void loadPreloadEffectShotList(ShotList list, Zenlavan.AssetBundleHandleBase handle = null)
	{
		if(list != null){
			foreach(ShotList.ShotData shotData in list.mList){
				foreach(ChrParam.ShotParam shotParam in shotData.paramList){
					loadPreloadEffectParam(shotParam.eftParam);
				}
			}
		}
	}
	
	/// <summary>
	/// sub and all 13 of its effect params must be non-null, since each one is dereferenced by
	/// loadPreloadEffectParam.
	/// </summary>
	public void loadPreloadEffectCmnAnimDirects(CmnAnimDirects.Substance sub, Zenlavan.AssetBundleHandleBase handle = null)
	{
		loadPreloadEffectParam( sub.mEftEntry, handle );
		loadPreloadEffectParam( sub.mEftRoundWin, handle );
		loadPreloadEffectParam( sub.mEftWin, handle );
		loadPreloadEffectParam( sub.mEftWalkFront, handle );
		loadPreloadEffectParam( sub.mEftWalkBack, handle );
		loadPreloadEffectParam( sub.mEftStepFront, handle );
		loadPreloadEffectParam( sub.mEftStepBack, handle );
		loadPreloadEffectParam( sub.mEftAerialJump, handle );
		loadPreloadEffectParam( sub.mEftJump, handle );
		loadPreloadEffectParam( sub.mEftDownEscAomuke, handle );
		loadPreloadEffectParam( sub.mEftDownEscUtsubuse, handle );
		loadPreloadEffectParam( sub.mEftDownEscFront, handle );
		loadPreloadEffectParam( sub.mEftDownEscBack, handle );
	}

	/// <summary>
	/// Adds every request path that is not cached yet; the same path in several requests is loaded
	/// only once.
	/// </summary>
	public void loadPreloadEffectParam(ChrParam.EffectParam param, Zenlavan.AssetBundleHandleBase handle = null)
	{
		ChrParam.EffectParam.EffectRequest tmpReq = null;
		for(int j=0;j<param.RequestList.Count;j++){
			tmpReq = param.RequestList[j];
			
			if(getPreloadEffect(tmpReq.EftPath) == null){
				addPreloadEffect(tmpReq.EftPath, handle);
			}
		}
	}
	
	
	/*
	 * 通常のリソース
	 */
	void addPreloadEffect(string path, Zenlavan.AssetBundleHandleBase handle = null)
	{

		// Without a handle the full path is loaded from Resources; a missing resource returns
		// silently and nothing is cached, so a later spawn of that path logs "Not Found".
		if (handle == null) {
			UnityEngine.Object baseObj = Resources.Load(path,typeof(GameObject));
			if(baseObj == null){
				return;
			}
				
			GameObject eftInstance = Instantiate(baseObj) as GameObject;
			if(eftInstance == null){
				Debug.LogError("addPreloadEffect No GameObject : " + path);
				return;
			}
			
			// Template moves under the preload root; mPreload must have been set by Awake.
			addList(eftInstance);
			
			mPreloadEffectList.Add(new EffectPreload(path, eftInstance) );
			// The template is left as instantiated for two Update calls and then deactivated for
			// good. Copies of an inactive object start inactive, which is why every spawn method
			// ends with SetActive(true).
			mPreloadTrialList.Add( new EffectTrial(2, eftInstance) );
		}
		else{		
			// Bundle assets are loaded by the last path segment only, e.g. "a/b/c" loads "c", but
			// the cache key stays the full path.
			string[] strArray = path.Split(new char[] {'/'});
			string loadName = path;
			if (strArray.Length > 1) {
				loadName = strArray[strArray.Length-1];
			}				
			
			// A missing asset, or one that is not a GameObject, returns without caching or
			// logging.
			Zenlavan.AssetBundleAssetObject obj = handle.LoadAsset<GameObject>(loadName);
			if (obj == null) {
				return;
			}				
			GameObject baseObj = obj.Asset as GameObject;
			if (baseObj == null) {
				return;
			}
			
			GameObject eftInstance = Instantiate<GameObject>(baseObj);
			if(eftInstance == null){
				Debug.LogError("addPreloadEffect No GameObject : " + path);
				return;
			}
			
			addList(eftInstance);
			
			mPreloadEffectList.Add(new EffectPreload(path, eftInstance) );
			mPreloadTrialList.Add( new EffectTrial(2, eftInstance) );
		}
	}
	
	/// <summary>
	/// Returns the cached template itself, not a copy, so callers must Instantiate before changing
	/// it. With Log set, a miss is reported as an error.
	/// </summary>
	public GameObject getPreloadEffect(string path, bool Log = false)
	{
		foreach( EffectPreload param in mPreloadEffectList ){
			if(param.path == path){
				return param.instance;
			}				
		}
		if (Log ) {
			Debug.LogError("Not Found PreloadEffect : " + path);
		}


		return null;
	}

	// A copy of the preloaded effect, or null when it was not preloaded (getPreloadEffect logs it).
	GameObject instantiatePreloadEffect(string path)
	{
		GameObject eftBase = getPreloadEffect(path, true);
		return eftBase != null ? Instantiate<GameObject>(eftBase) : null;
	}
	
	/*
	 * キーセイカラー用プリロード
	 */
	public void addPreloadEffectChangeColor()
	{
		// Builds recoloured copies of common hit effects. Each hit entry with a name, an effect
		// name and at least one colour change gets a clone of its base template. In that clone,
		// particle systems whose name equals a targetPath exactly get the new start colour. The
		// clone is cached under the base name plus "KenkiColor", the name reqHitCmn asks for.
		// Calling it again appends duplicates that getPreloadEffect never reaches.
		if(EFTCMN_EftHitList == null){
			return;
		}
	
		EftHitList.hitEffectInfo hitEft = null;	
	
		for(int i=0; i<EFTCMN_EftHitList.mhitEffectList.Count ; i++){
			hitEft =  EFTCMN_EftHitList.mhitEffectList[i];
		
			//ヒットデータが無い（基本的にない）
			if(hitEft.mName == string.Empty){
				continue;
			}
			//エフェクトが無い（基本的にない）
			if(hitEft.mEftName == string.Empty){
				continue;
			}
			//キーセイカラー情報が無い（ほとんどない）
			if(hitEft.mColorInfo == null){
				continue;
			}
		
			//変更情報がない（通常ヒットに関しては変更がないものが多い）
			if(hitEft.mColorInfo.Count <= 0){
				continue;
			}
		
			// Must match the name reqHitCmn builds for the variant.
			string instName = hitEft.mEftName + "KenkiColor";
			
			// The base effect must already be preloaded before this runs; a missing base is logged
			// by getPreloadEffect and the entry is skipped.
			GameObject eftInstance = instantiatePreloadEffect(hitEft.mEftName);
			if(eftInstance == null){
				Debug.LogError("addPreloadEffect No GameObject : " + hitEft.mName);
				continue;
			}
			
			eftInstance.name = instName;
			
			// All colour entries are applied in order, so two entries with the same targetPath
			// leave the later colour.
			for(int j=0;j<hitEft.mColorInfo.Count;j++){
				ParticleSystem[] systems = eftInstance.GetComponentsInChildren<ParticleSystem>();
				for(int k=0;k<systems.Length;k++){
					if(systems[k].name == hitEft.mColorInfo[j].targetPath){
						systems[k].startColor = hitEft.mColorInfo[j].changeColor;
					}
				}
			}
			
			// The variant is cached like any template and gets the same two-frame countdown.
			addList(eftInstance);
			
			mPreloadEffectList.Add(new EffectPreload(instName, eftInstance) );
			mPreloadTrialList.Add( new EffectTrial(2, eftInstance) );
			
		}
		
	}
	
	

	protected override void Awake()
	{
		// A second instance stops here before creating any roots.
		if (!CheckInstance()) {
			return;
		}
		
		// If this fails, mPreload stays null and every later addList dereferences it, so
		// preloading depends on this root.
		GameObject preloadRoot = AppSystem.createGameObject("eft/EFT_Root", Vector3.zero, Quaternion.identity, "EFT_Root", true); 	
		
		if( preloadRoot != null ){
			// The prefab must contain a direct child named "preload".
			mPreload = preloadRoot.transform.FindChild("preload").gameObject;
			//最初からstaticにしておく↓cash疑惑
			preloadRoot.isStatic = true;
		}
		else{
			Debug.LogError("EFT_Root Not Found!!");
		}
		
		this.effectCamera = AppSystem.createGameObject("camera/EffectCamera", Vector3.zero, Quaternion.identity, "EffectCamera", true);

		// Plain new GameObjects sit at the origin with identity rotation and unit scale, which
		// makes local offsets under them world offsets.
		this.cmnEffect = new GameObject("CmnEffect");
		this.exEffect  = new GameObject("ExEffect");		
		this.mAudioSource  = new AudioSource();

		//読み込んだ予約ヒットがあったら、ここで古いものは消しといたほうが無難かな？無難かも
		if(hitReserveList == null){hitReserveList = new List<hitReserve>();}
		// Guarantees an empty queue after Awake, even if serialized data filled the list.
		hitReserveList.Clear();
	}
	
	/// <summary>
	/// Counts down every trial entry once per frame. With a period of 2, the first call leaves 1
	/// and the second reaches 0, which deactivates and drops the entry.
	/// </summary>
	void Update()
	{
		// Removals are collected and applied after the loop, because removing while indexing
		// forward would skip the following entry.
		List<EffectTrial> removesList = new List<EffectTrial>();
		for(int i=0;i<mPreloadTrialList.Count;i++){
			mPreloadTrialList[i].period--;
			if(mPreloadTrialList[i].period <= 0){
				mPreloadTrialList[i].instance.SetActive(false);
				removesList.Add(mPreloadTrialList[i]);
			}
		}
		
		for(int j=0;j<removesList.Count;j++){
			mPreloadTrialList.Remove( removesList[j] );
		}
	}

	/*
	 * エフェクトを生成
	 */
	public EftController CreateNewEffectBase(
		string			eftPath,
		Transform		posParent,
		Transform		rotParent,
		Transform		sclParent,
		bool			posFollow = true,
		bool			rotFollow = true,
		bool			sclFollow = false,
		bool			bExEffect = false,
		ChrParam.EffectParam.EffectRequest	effReq = null
	    )
	{
		// Null when the path was not preloaded; getPreloadEffect logs the miss.
		GameObject eftBase = getPreloadEffect(eftPath, true);
		if(eftBase == null){
			return null;
		}
		
		GameObject effInstance = Instantiate<GameObject>(eftBase);
		if(effInstance == null){
			return null;
		}

		// Only the grouping parent differs between common and ex effects; the world pose is set
		// just below.
		if(bExEffect == false){
			effInstance.transform.parent = cmnEffect.transform;
		}
		else{
			//ワールドカメラを1枚でやりたいので政宗を親にしておく
			effInstance.transform.parent = exEffect.transform;
		}
		// Local pose is reset under the group parent first, so only the supplied transforms
		// override position and rotation.
		effInstance.transform.localPosition = new Vector3 (0, 0, 0);
		effInstance.transform.localRotation = Quaternion.identity;
		effInstance.transform.localScale    = new Vector3 (1, 1, 1);

		if(posParent != null){
			effInstance.transform.position = posParent.position;
		}
		if( rotParent != null ){
			effInstance.transform.rotation = rotParent.rotation;
		}
		// Per-axis division makes the world scale equal sclParent's, e.g. sclParent lossy (2,2,2)
		// under a parent of (1,1,1) gives local (2,2,2). A zero parent axis divides by zero.
		if( sclParent != null ){
			//親のスケールは通常適用されてしまうのでスケールを引いておこう
			effInstance.transform.localScale = new Vector3( (sclParent.lossyScale.x / effInstance.transform.parent.lossyScale.x),
			                                                (sclParent.lossyScale.y / effInstance.transform.parent.lossyScale.y),
			                                                (sclParent.lossyScale.z / effInstance.transform.parent.lossyScale.z) );
		}
		
		// Follow targets are stored only when their flag is set; with the default sclFollow false,
		// scale is copied once and not tracked. A null parent leaves that target null.
		EftController eftCtrl = effInstance.AddComponent<EftController>();
		if(posFollow == true){
			eftCtrl.positionParent = posParent;
		}
		if(rotFollow == true){
			eftCtrl.rotationParent = rotParent;
		}
		if(sclFollow == true){
			eftCtrl.scaleParent    = sclParent;
		}
		
		//政宗の設定
		if( bExEffect == true ){
			// controlF bits are OR-ed: 1 for ex effects, 2 for isParentObjCamVec and 4 for
			// isParentObjCamPos, so all three give 7.
			Utility.orFLAG(ref eftCtrl.controlF, 1u);
		}
		//リクエスト
		if(effReq != null){
			if(effReq.isParentObjCamVec){
				Utility.orFLAG(ref eftCtrl.controlF, 2u);
			}
			if(effReq.isParentObjCamPos){
				Utility.orFLAG(ref eftCtrl.controlF, 4u);
			}
		}
		
		// Activated last, so the controller fields are already set when an inactive copy wakes.
		effInstance.SetActive(true);
		
		return eftCtrl;
	}

	/// <summary>
	/// Shifts the current world position by the offset and stores the raw offset on the controller.
	/// With a parent, the offset is first rotated and scaled by the parent's matrix; MultiplyVector
	/// ignores translation.
	/// </summary>
	public void SetNewPosOffset(EftController eftCtrl, Vector3 posOffset, Transform parent = null)
	{
		if(eftCtrl == null){
			return;
		}
		
		// The parent test uses Unity's object-to-bool conversion, so a destroyed parent counts as
		// absent.
		eftCtrl.gameObject.transform.position = eftCtrl.gameObject.transform.position + (parent ? (parent.localToWorldMatrix.MultiplyVector(posOffset)) : posOffset);
		
		eftCtrl.positionOffset = posOffset;
		
		// With floor snapping on, y is replaced by floorHeight plus the offset y, e.g. floor 0 and
		// offset y 0.5 give 0.5. SetFloorHeight must run before this call for the snap to happen.
		if(eftCtrl.isFloorY){
			Vector3 FloorHeight = eftCtrl.gameObject.transform.position;
			FloorHeight.y = eftCtrl.floorHeight + eftCtrl.positionOffset.y;
			eftCtrl.gameObject.transform.position = FloorHeight;
		}
	}
	
	/// <summary>
	/// Only stores the values; the effect does not move until a later SetNewPosOffset.
	/// </summary>
	public void SetFloorHeight(EftController eftCtrl, bool bFloor, float floorHeight)
	{
		if(eftCtrl == null){
			return;
		}
		
		eftCtrl.isFloorY     = bFloor;
		eftCtrl.floorHeight  = floorHeight;
	}

	public void SetNewRotOffset(EftController eftCtrl, Vector3 rotOffset)
	{
		if(eftCtrl == null){
			return;
		}
		
		// Multiplying on the right rotates about the effect's own axes.
		eftCtrl.gameObject.transform.rotation = eftCtrl.gameObject.transform.rotation * Quaternion.Euler(rotOffset);
		eftCtrl.rotationOffset = Quaternion.Euler(rotOffset);
	}

	public void SetNewSclOffset(EftController eftCtrl, Vector3 sclOffset)
	{
		if(eftCtrl == null){
			return;
		}
		
		// Component-wise multiply of the current local scale, e.g. (2,2,2) by (1,0.5,1) gives
		// (2,1,2). Repeated calls compound, while scaleOffset keeps only the last value.
		eftCtrl.gameObject.transform.localScale  = Vector3.Scale( eftCtrl.gameObject.transform.localScale, sclOffset);
		eftCtrl.scaleOffset    = sclOffset;
	}

	public void SetNewName(EftController eftCtrl, string name)
	{
		if(eftCtrl == null){
			return;
		}
		
		eftCtrl.gameObject.name = name;
	}

	/// <summary>
	/// Unlike the other setters this has no null check, so eftCtrl and its myParticle must exist.
	/// </summary>
	public void SetNewStartDelay(EftController eftCtrl, float delayTime)
	{
		ParticleSystem[] systems = eftCtrl.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems){
			// Adds to each child system's own delay, e.g. 0.2 plus 0.5 gives 0.7.
			system.startDelay  = system.startDelay + delayTime;
		}
		
		// myParticle's lifetime grows by the same delay, and it is restarted explicitly instead of
		// playing on awake.
		eftCtrl.myParticle.startLifetime = eftCtrl.myParticle.startLifetime + delayTime;
		eftCtrl.myParticle.playOnAwake = false;
		eftCtrl.myParticle.Play();
	}

	//無条件消去
	public void SetNewDestoryF(EftController eftCtrl, uint flag, CharacterCore owner)
	{
		if(eftCtrl == null){
			return;
		}
		
		// Bits accumulate and are not cleared here. The owner is set only once, so the first owner
		// passed stays.
		Utility.orFLAG(ref eftCtrl.destroyF, flag);
		if(eftCtrl.owner == null){
			eftCtrl.owner = owner;
		}
	}

	//アニメ変更で削除
	public void SetNewWithAnm(EftController eftCtrl , CharacterCore owner, List<string> ignores = null)
	{
		// owner must be non-null; the current and previous animation numbers are captured now, and
		// each ignored animation is registered one by one.
		SetNewDestoryF(eftCtrl, 1u, owner);
		
		eftCtrl.checkAnmNo = owner.mCurrentAnim.getAnimNo();
		eftCtrl.checkAnmNoOld = owner.mAnimNoOld;
		if(ignores != null){
			for(int i=0;i<ignores.Count;i++){
				eftCtrl.SetIgnoreAnmNo(ignores[i]);
			}
		}
	}
	
	//フレーム数で削除
	public void SetNewEndFrame(EftController eftCtrl, CharacterCore owner, float frame)
	{
		SetNewDestoryF(eftCtrl, 2u, owner);
		eftCtrl.checkAnimFrame = frame;
	}
	
	//アニメ終了から指定フレームで削除
	public void SetNewEndFrame_NextAnm(EftController eftCtrl, CharacterCore owner, float frame)
	{
		// Flag 8 plus the same animation snapshot as SetNewWithAnm, with the frame count stored
		// separately.
		SetNewDestoryF(eftCtrl, 8u, owner);
		
		eftCtrl.checkAnmNo = owner.mCurrentAnim.getAnimNo();
		eftCtrl.checkAnmNoOld = owner.mAnimNoOld;
		
		eftCtrl.checkAnimFrame_NextAnm = frame;
	}
	
	public void SetDestoryCaseEffect(EftController eftCtrl, ChrParam.EffectParam.EffectRequest.eDESTROYCASE destoryCase, CharacterCore owner)
	{
		// NONE and any unlisted case add no flag; KENKI adds 16 and SUP_ATKUP adds 32.
		switch(destoryCase){
		case ChrParam.EffectParam.EffectRequest.eDESTROYCASE.NONE:
		default:
			break;
		case ChrParam.EffectParam.EffectRequest.eDESTROYCASE.KENKI:
			SetNewDestoryF(eftCtrl, 16u, owner);
			break;
		case ChrParam.EffectParam.EffectRequest.eDESTROYCASE.SUP_ATKUP:
			SetNewDestoryF(eftCtrl, 32u, owner);
			break;
		}		
	}	
	
	/*
	 * エフェクト自身に破棄された時のエフェクトを登録
	 */
	public void SetNewDestroyEffect(EftController eftCtrl, ChrParam.EffectParam param)
	{
		eftCtrl.SetDestroyEffect(param, 1);
	}
	
	/// <summary>
	/// Matches by substring, so "Glow" hits both "GlowA" and "BigGlow". An empty name is rejected
	/// because IndexOf("") is 0 and would match every system.
	/// </summary>
	public void SetOverrideStartColor(EftController eftCtrl, string name, Color col)
	{
		if(eftCtrl == null){
			return;
		}
		if(name == string.Empty){
			return;
		}
		
		ParticleSystem[] systems = eftCtrl.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems){
			if(system.name.IndexOf(name) >= 0){
				system.startColor = col;
			}
		}
	}
	public void SetOverrideColorlife(EftController eftCtrl, string name, Gradient grad)
	{
		if(eftCtrl == null){
			return;
		}
		if(name == string.Empty){
			return;
		}
		
		ParticleSystem[] systems = eftCtrl.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems){
			if(system.name.IndexOf(name) >= 0){
				
				system.startColor = new Color(1,1,0,1);
						
			}
		}
	}
	
	
	/// <summary>
	/// Stores both flags as given; the owner follows the same first-set rule as SetNewDestoryF.
	/// </summary>
	public void SetRateActive(EftController eftCtrl, bool bRate, bool bHitStop, CharacterCore owner)
	{
		if(eftCtrl == null){
			return;
		}
		
		eftCtrl.bOwnerRate = bRate;
		eftCtrl.bHitStop   = bHitStop;
		if(eftCtrl.owner == null){
			eftCtrl.owner = owner;
		}
	}

	/*
	 * パーティクルをインスタンスしてくる
	 * ここではスクリプトをつけていないので注意
	 */
	public GameObject CreateEffectBase(string effPath, GameObject parent, ChrDefine.eJoint joint, bool isChild = true, bool bViewport = false)
	{
		GameObject effInstance = instantiatePreloadEffect(effPath);
		if(effInstance == null){
			return null;
		}
		
		// The template's own local pose is saved because assigning transform.parent keeps the
		// world pose. It is reapplied below so the prefab offset stays relative to the new parent.
		Vector3 tmpPos       = effInstance.transform.localPosition;
		Quaternion tmpRot    = effInstance.transform.localRotation;

		if (parent != null) {


			if (joint != ChrDefine.eJoint.J_NULL) {
				// If the joint path is not found, Find returns null and the effect ends up at the
				// scene root.
				effInstance.transform.parent = parent.transform.Find( ChrDefine.JointTbl(joint).jpath );
			}
			else{
				effInstance.transform.parent = parent.transform;
			}

			effInstance.transform.localScale = new Vector3 (1, 1, 1);
	
		}

		effInstance.transform.localPosition = tmpPos;
		effInstance.transform.localRotation = tmpRot;
		
		// Moving to cmnEffect after the pose is set keeps the spawn point at the joint but stops
		// the effect from following it.
		if( isChild == false ){
			effInstance.transform.parent = cmnEffect.transform;
		}
		if (bViewport) {
			effInstance.AddComponent<ViewportEFT>().isParentDestroy = false;			
		}
		else{
			effInstance.AddComponent<AutoDestroyEFT>().isParentDestroy = false;
		}

		
		effInstance.SetActive(true);
		
		return effInstance;
	}

	/// <summary>
	/// Spawns under the effect camera with the template's local pose. Without that camera the copy
	/// stays at the scene root.
	/// </summary>
	public GameObject CreateEffectBase2D(string effPath, bool isChild = true)
	{
		GameObject effInstance = instantiatePreloadEffect(effPath);
		if(effInstance == null){
			return null;
		}
		
		Vector3 tmpPos       = effInstance.transform.localPosition;
		Quaternion tmpRot    = effInstance.transform.localRotation;

		
		if (effectCamera != null) {
			effInstance.transform.parent = effectCamera.transform;
			effInstance.transform.localScale  = new Vector3(1,1,1);
		}
		
		effInstance.transform.localPosition  = tmpPos;
		effInstance.transform.localRotation  = tmpRot;

		if( isChild == false ){
			effInstance.transform.parent = cmnEffect.transform;
		}
		effInstance.AddComponent<AutoDestroyEFT>().isParentDestroy = false;
		
		effInstance.SetActive(true);
		
		return effInstance;
	}

	/*
	 * エフェクトの親、位置、角度調整
	 */
	public GameObject SetEffectParent(ref GameObject effInstance, GameObject parent)
	{
		// A null parent means cmnEffect; the world pose is kept by the parent setter. The ref
		// argument is only read and is returned for chaining.
		if (parent != null) {
			effInstance.transform.parent = parent.transform;
		} else{
			effInstance.transform.parent = cmnEffect.transform;
		}
		
		return effInstance;
	}
	
	public GameObject SetEffectPos(ref GameObject effInstance, Vector3 pos)
	{
		// Additive to the current local position, not absolute; SetEffectRot below likewise
		// composes on the right, and SetEffectScale overwrites.
		effInstance.transform.localPosition += pos;
		return effInstance;
	}
	
	public GameObject SetEffectRot(ref GameObject effInstance, Quaternion rot)
	{
		effInstance.transform.localRotation *= rot;
		return effInstance;
	}
	
	public GameObject SetEffectScale(ref GameObject effInstance, Vector3 scale)
	{
		effInstance.transform.localScale = scale;
		return effInstance;
	}
	
	public GameObject SetEffectName(ref GameObject effInstance, string name)
	{
		effInstance.name = name;
		return effInstance;
	}
	
	/*
	 * エフェクト関連
	 */
	public GameObject SetEffectWithAnm(ref GameObject effInstance, CharacterCore owner)
	{
		// The object must carry AutoDestroyEFT, which CreateEffect and non-viewport
		// CreateEffectBase add. owner must be non-null, and its current animation number is
		// captured now.
		AutoDestroyEFT EffectSC       = (AutoDestroyEFT)effInstance.GetComponent( "AutoDestroyEFT" );
		EffectSC.isAnmChangeDestory   = true;
		EffectSC.owner                = owner;
		EffectSC.anmNo                = owner.mCurrentAnim.getAnimNo();
		return effInstance;
	}
	
	
	/// <summary>
	/// Same delay scheme as SetNewStartDelay, but it restarts the particle system held by
	/// AutoDestroyEFT.
	/// </summary>
	public GameObject SetEffectDelay(ref GameObject effInstance, float delayTime)
	{
		ParticleSystem[] systems = effInstance.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems){
			system.startDelay  = system.startDelay + delayTime;
		}
		
		AutoDestroyEFT EffectSC      	 = (AutoDestroyEFT)effInstance.GetComponent( "AutoDestroyEFT" );
		EffectSC.myParticleSystem.startLifetime = EffectSC.myParticleSystem.startLifetime + delayTime;
		EffectSC.myParticleSystem.playOnAwake = false;
		EffectSC.myParticleSystem.Play();
		
		return effInstance;
	}
	
	
	/*
	 * エフェクトを生成
	 */
	public GameObject CreateEffect(string effPath, GameObject parent, string name = "" , bool isNoChild = false, bool is2D = false)
	{
		// Shorthand with no joint, zero offset and identity rotation.
		return CreateEffect(effPath, parent, ChrDefine.eJoint.J_NULL, string.Empty, Vector3.zero, Quaternion.identity, name, isNoChild, is2D);
	}

	public GameObject CreateEffect(string effPath, GameObject parent, ChrDefine.eJoint joint ,string  jointName = "" , string name = "" , bool isNoChild = false, bool is2D = false) {
		return CreateEffect(effPath, parent, joint, jointName, Vector3.zero, Quaternion.identity, name, isNoChild, is2D);
	}

	/// <summary>
	/// Spawns a copy, parents it to a joint, a named joint, the parent itself, the effect camera or
	/// cmnEffect, and then applies pos and rot on top of the template's local pose. Hit and drop
	/// effects pass a null parent, so pos lands under cmnEffect and acts as a world position.
	/// </summary>
	public GameObject CreateEffect(string effPath, GameObject parent, ChrDefine.eJoint joint , string jointName, Vector3 pos, Quaternion rot, string name = "" , bool isNoChild = false, bool is2D = false)
	{
		// An effect that was not preloaded returns null here.
		GameObject effInstance = instantiatePreloadEffect(effPath);
		if(effInstance == null){
			return null;
		}
		Vector3 tmpPos       = effInstance.transform.localPosition;
		Quaternion tmpRot    = effInstance.transform.localRotation;

		if(effInstance != null){
			
			// With an empty name the copy keeps Unity's "(Clone)" name.
			if (name.Length > 0) {
				effInstance.name = name;
			}

			// cmnEffect is the baseline parent when no other parent applies.
			effInstance.transform.parent = cmnEffect.transform;
			
			if( is2D == false ){
				if (parent != null) {

					if (joint != ChrDefine.eJoint.J_NULL) {
						effInstance.transform.parent = parent.transform.Find( ChrDefine.JointTbl(joint).jpath );
					}
					else{

						// Without a joint enum, the name is resolved through the character's joint
						// dictionary; if that fails, the parent itself is used.
						Transform jointTrans = getChrJointTransform(parent,jointName);
						if (jointTrans != null) {
							effInstance.transform.parent = jointTrans;
						}
						else{
							effInstance.transform.parent = parent.transform;
						}
					}

					effInstance.transform.localScale = new Vector3 (1, 1, 1);
				}
			}
			else{
				if (effectCamera != null) {
					effInstance.transform.parent = effectCamera.transform;
					effInstance.transform.localScale  = new Vector3(1,1,1);
				}
			}
			
			// Offsets compose with the template pose, e.g. template (0,1,0) plus pos (2,0,0) gives
			// (2,1,0).
			effInstance.transform.localPosition   = tmpPos + pos;
			effInstance.transform.localRotation   = tmpRot * rot;

			if( isNoChild == true ){
				effInstance.transform.parent = cmnEffect.transform;
			}
			// Every result gets AutoDestroyEFT, whichever branch placed it.
			effInstance.AddComponent<AutoDestroyEFT>().isParentDestroy = false;
			
			effInstance.SetActive(true);
		}
		
		return effInstance;
	}


	//キャラクター内のJoint名を取得し位置をとって来る(J_NULL用)
	public Transform getChrJointTransform(GameObject parent, string jointName)
	{
		
		if (jointName == string.Empty) { return null; }
		if (parent == null) { return null; }
		CharacterCore chr = parent.transform.GetComponent<CharacterCore>();

		if (chr == null) { return null; }
		if(chr.JointDictionary == null) { return null; }
		if ( ! chr.JointDictionary.ContainsKey(jointName) ) {  return null; }
		string path = chr.JointDictionary[jointName];
		
		Transform transPos = parent.transform.Find(path);

		return transPos;
	}

	/*
	 * ヒットエフェクトのissue
	 */
	public GameObject reqHitReserve(EftDefine.eEFTHIT HitId, CharacterCore Atk, CharacterCore Def, Vector3 vPos, Vector3 vWay, ChrParam.AtkParam atkParam = null, string name = "")
	{
		//ヒットIDが0なら生成されない
		if(HitId == EftDefine.eEFTHIT.NONE){
			return null; 
		}

		if((int)HitId < 1999){
			hitReserve reserveHit =  new hitReserve(HitId, Atk, Def, vPos, vWay, atkParam, name);
			if (reserveHit != null && hitReserveList != null) {
				hitReserveList.Add(reserveHit);			
			}
		}
		return null; 
	}

	/*
	 * 予約ヒットエフェクト発動
	 */
	public void execHitReserve()
	{
		// Replays in queue order with bSndReqParam left false, so replayed hits never play
		// atkParam.hitSE.
		for (int i = 0; i < hitReserveList.Count ; i++) {
			reqHit(hitReserveList[i].HitId , hitReserveList[i].Atk, hitReserveList[i].Def,hitReserveList[i].vPos
			       ,hitReserveList[i].vWay, hitReserveList[i].atkParam, hitReserveList[i].name);
	    }
		hitReserveList.Clear();
	}

	/*
	 * ヒットエフェクトのissue
	 */
	public GameObject reqHit(EftDefine.eEFTHIT HitId, CharacterCore Atk, CharacterCore Def, Vector3 vPos, Vector3 vWay, ChrParam.AtkParam atkParam = null, string name = "", bool bSndReqParam = false)
	{
		//ヒットIDが0なら生成されない
		if(HitId == EftDefine.eEFTHIT.NONE){
			return null; 
		}

		if((int)HitId < 1999){
			// Only IDs below 1999 reach the common handler; others return null.
			return reqHitCmn(HitId,Atk,Def,vPos,vWay,atkParam, bSndReqParam);
		}
		
		return  null;
	}

	/*
	 * 通常ヒットエフェクト
	 * 通常ヒットは固有じゃないので切り換え形式で発動する
	 * CMNBLOW_VARIABLE → PowLvによって BloW W,M,S
	 * 
	 */
	private GameObject reqHitCmn(EftDefine.eEFTHIT HitId, CharacterCore Atk, CharacterCore Def, Vector3 vPos, Vector3 vWay, ChrParam.AtkParam atkParam = null, bool bSndReqParam = false)
	{
		//エフェクトリストがnull
		if(EFTCMN_EftHitList == null){
			return null;
		}
		GameObject effInstance = null;

		//ヒットデータリスト:リストのIDは本enum - 2です、０から始まっているほかに大雑把にはHitIDはAtkPowLvの３列挙とその固有ヒットでざっくり２個
		int hitListNo = 0;
		Quaternion rot = Quaternion.identity;
		
		//SEの退避
		bool bAtkSE = false;
		string hitSE = string.Empty;
		// The attack's own sound replaces the common one only when the caller asks for it and
		// hitSE is not empty.
		if(atkParam != null && atkParam.hitSE != string.Empty && bSndReqParam == true){
			bAtkSE = true;
			hitSE  = atkParam.hitSE;
		}

		
		//回転計算
		if(Atk != null && Def != null){
			float angle = 0;

			
			// Atan2(dx, dz) gives the yaw from attacker to defender, e.g. a defender offset by
			// (1,0,0) gives 90 degrees. Identical positions give 0.
			angle = Mathf.Atan2(Def.transform.position.x - Atk.transform.position.x,Def.transform.position.z - Atk.transform.position.z);
			angle = angle * (180 / Mathf.PI);
		
			rot = Quaternion.Euler(new Vector3(0,angle,0));
		}
		else if(Def != null){
			// Faces opposite the defender; e.g. 270 plus 180 is 450, which wraps to 90.
			// localEulerAngles.y is already in 0 to 360, so only the upper wrap normally fires.
			float angle = Def.transform.localEulerAngles.y + 180;
			if(angle >= 360){
				angle = angle - 360;
			}
			else if(angle < 0){
				angle = angle + 360;
			}
			rot = Quaternion.Euler(new Vector3(0,angle,0));
		}

		//パワーLV別発動補正
		if(atkParam != null)
		{
			// VARIABLE IDs become the W, M or S variant by power level. A null atkParam or any
			// other level leaves the VARIABLE ID, which matches no case below and produces
			// nothing.
			switch(HitId){
			//通常打撃の切り替え
			case EftDefine.eEFTHIT.CMNBLOW_VARIABLE:
				if(atkParam.PowLv == AtkCtrl.ePOWLV.W){
					HitId = EftDefine.eEFTHIT.CMNBLOW_W;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.M){
					HitId = EftDefine.eEFTHIT.CMNBLOW_M;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.S){
					HitId = EftDefine.eEFTHIT.CMNBLOW_S;
				}
				break;
			//通常斬りの切り替え
			case EftDefine.eEFTHIT.CMNSLASH_VARIABLE:
				if(atkParam.PowLv == AtkCtrl.ePOWLV.W){
					HitId = EftDefine.eEFTHIT.CMNSLASH_W;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.M){
					HitId = EftDefine.eEFTHIT.CMNSLASH_M;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.S){
					HitId = EftDefine.eEFTHIT.CMNSLASH_S;
				}
				break;
			//通常射撃の切り換え
			case EftDefine.eEFTHIT.CMNSHOT_VARIABLE:
				if(atkParam.PowLv == AtkCtrl.ePOWLV.W){
					HitId = EftDefine.eEFTHIT.CMNSHOT_W;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.M){
					HitId = EftDefine.eEFTHIT.CMNSHOT_M;
				}
				if(atkParam.PowLv == AtkCtrl.ePOWLV.S){
					HitId = EftDefine.eEFTHIT.CMNSHOT_S;
				}
				break;
			}
		}

		

		//ヒットリスト検索
		if((int)HitId < 19){
			// The table index is the ID minus 2, e.g. ID 5 reads entry 3. IDs of 19 or more skip
			// this check and keep index 0.
			hitListNo = (int)HitId - 2;
			// An out-of-range index or an entry without an effect name returns null without
			// playing a sound.
			if(hitListNo < 0 || hitListNo >= EFTCMN_EftHitList.mhitEffectList.Count){
				return null;
			}
			if(EFTCMN_EftHitList.mhitEffectList[hitListNo].mEftName == string.Empty){
				return null;
			}
		}
		
		/*
		 * エフェクトと効果音のPOP
		 */
		switch(HitId){
		//通常打撃のエフェクトON
		case EftDefine.eEFTHIT.CMNBLOW_W:
		case EftDefine.eEFTHIT.CMNBLOW_M:
		case EftDefine.eEFTHIT.CMNBLOW_S:
		//通常斬りのエフェクトとサウンド
		case EftDefine.eEFTHIT.CMNSLASH_W:
		case EftDefine.eEFTHIT.CMNSLASH_M:
		case EftDefine.eEFTHIT.CMNSLASH_S:
		case EftDefine.eEFTHIT.CMNSOUSAI:
		//参る用
		case EftDefine.eEFTHIT.CMNSLASH_CONTINUE:
		case EftDefine.eEFTHIT.CMNBLOW_CONTINUE:
			EftHitList.hitEffectInfo hitEft = EFTCMN_EftHitList.mhitEffectList[hitListNo];
			
			
			// The KenkiColor variant needs addPreloadEffectChangeColor to have cached it,
			// otherwise CreateEffect logs and returns null. The entry's mColorInfo must be
			// non-null here.
			if(Atk != null && Atk.tstKenkiRelease() == true && hitEft.mColorInfo.Count > 0){
				effInstance = CreateEffect(hitEft.mEftName + "KenkiColor", null, ChrDefine.eJoint.J_NULL, string.Empty, vPos,rot, hitEft.mEftName + "KenkiColor");
			}
			else{
				effInstance = CreateEffect(hitEft.mEftName,null,ChrDefine.eJoint.J_NULL, string.Empty, vPos, rot, hitEft.mEftName);
			}
			
			//SEの発動
			if(bAtkSE == true){
				App.LocalSystem<AudioSystem>.Instance.PlaySE(hitSE);
			}
			else{
				playCmnSE(HitId);
			}
			break;
		case EftDefine.eEFTHIT.CMNSHOT_W:
		case EftDefine.eEFTHIT.CMNSHOT_M:
		case EftDefine.eEFTHIT.CMNSHOT_S:
			// -vWay is used as Euler angles in degrees, not as a direction, e.g. vWay (0,90,0)
			// gives a yaw of -90.
			effInstance = CreateEffect( EFTCMN_EftHitList.mhitEffectList[hitListNo].mEftName, null, ChrDefine.eJoint.J_NULL,  string.Empty,
			                            vPos, Quaternion.Euler((vWay * -1)), EFTCMN_EftHitList.mhitEffectList[hitListNo].mEftName);
			//SEの発動
			if (bAtkSE == true) {
				App.LocalSystem<AudioSystem>.Instance.PlaySE(hitSE);
			}
			else{
				playCmnSE(HitId);
			}
			break;

		// 固有ヒット
		case EftDefine.eEFTHIT.CHR_HITEFT00:
		case EftDefine.eEFTHIT.SKILL_HITEFT00:
			if (atkParam != null && atkParam.hitEftList!=null) {
				// One effect per unique entry; the method returns only the last one created. Each
				// FullName must be preloaded when a colour change is requested, because the
				// returned copy is searched for particle systems.
				foreach(ChrParam.AtkParam.HitEffectUniqueParam param in atkParam.hitEftList) {
					effInstance = CreateEffect(param.FullName, null, ChrDefine.eJoint.J_NULL, string.Empty , vPos, rot, param.Name);
					if (param.SoundPath != string.Empty) {
						App.LocalSystem<AudioSystem>.Instance.PlaySE(param.SoundPath);
					}
					if (param.bAttackColor == false && param.bChangeColor == true &&  param.ChangeColorName != string.Empty)
					{
						foreach(ParticleSystem system in effInstance.GetComponentsInChildren<ParticleSystem>())
						{
							if (system.name.IndexOf(param.ChangeColorName) >= 0) {
								system.startColor = param.ChangeColor;
							}
						}
					}
				}
			}
			// The attack sound plays in addition to any per-entry sounds.
			if (bAtkSE == true) {
				App.LocalSystem<AudioSystem>.Instance.PlaySE(hitSE);
			}
			break;

		// 固有ヒット(サブ)
		case EftDefine.eEFTHIT.CHR_HITEFT01:
		case EftDefine.eEFTHIT.SKILL_HITEFT01:
			if (atkParam != null && atkParam.hitEftListSub !=null) {
				foreach(ChrParam.AtkParam.HitEffectUniqueParam param in atkParam.hitEftListSub) {
					effInstance = CreateEffect(param.FullName, null, ChrDefine.eJoint.J_NULL, string.Empty, vPos, rot, param.Name);
					if (param.SoundPath != string.Empty) {
						App.LocalSystem<AudioSystem>.Instance.PlaySE(param.SoundPath);
					}
					if (param.bAttackColor == false && param.bChangeColor == true &&  param.ChangeColorName != string.Empty)
					{
						foreach(ParticleSystem system in effInstance.GetComponentsInChildren<ParticleSystem>())
						{
							if (system.name.IndexOf(param.ChangeColorName) >= 0) {
								system.startColor = param.ChangeColor;
							}
						}
					}
				}
			}
			if (bAtkSE == true) {
				App.LocalSystem<AudioSystem>.Instance.PlaySE(hitSE);
			}
			break;

		default:
			break;
		}
		
		return effInstance;
	}

	private void playCmnSE(EftDefine.eEFTHIT hitId)
	{
		// One fixed sound per common ID. The continue IDs reuse the weak sounds, all three shot
		// levels share one name, and unlisted IDs play nothing.
		switch(hitId){
		//通常打撃のSE
		case EftDefine.eEFTHIT.CMNBLOW_W:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stroke1");
			break;
		case EftDefine.eEFTHIT.CMNBLOW_M:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stroke2");
			break;
		case EftDefine.eEFTHIT.CMNBLOW_S:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stroke3");
			break;
		//通常斬りのSE
		case EftDefine.eEFTHIT.CMNSLASH_W:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Slash1");
			break;
		case EftDefine.eEFTHIT.CMNSLASH_M:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Slash2");
			break;
		case EftDefine.eEFTHIT.CMNSLASH_S:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Slash3");
			break;
		//通常ガードのSE
		case EftDefine.eEFTHIT.CMNSOUSAI:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_SetOff");
			break;
		//参る用
		case EftDefine.eEFTHIT.CMNSLASH_CONTINUE:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Slash1");
			break;		
		case EftDefine.eEFTHIT.CMNBLOW_CONTINUE:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stroke1");
			break;
		//射撃用SE
		case EftDefine.eEFTHIT.CMNSHOT_W:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stab1");
			break;
		case EftDefine.eEFTHIT.CMNSHOT_M:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stab1");
			break;
		case EftDefine.eEFTHIT.CMNSHOT_S:
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Action_Hit_Stab1");
			break;
		default:
			break;
		}
	}

	/*
	 * 通常Blow音声
	 */
	private void playCmnBlowSE(CharacterCore dmgChr, ChrParam.AtkParam atkParam)
	{
		if(dmgChr == null){
			return;
		}
		
		if(atkParam == null){
			return;
		}
		
		//だめーじSE
		string dmgSE = string.Empty;
		// Weak, medium and strong levels map to one sound each; a null argument or any other level
		// plays nothing.
		switch(atkParam.PowLv){
		case AtkCtrl.ePOWLV.W:
			dmgSE = "012_hit_blow_weak";
			break;
		case AtkCtrl.ePOWLV.M:
			dmgSE = "013_hit_blow_middle";
			break;
		case AtkCtrl.ePOWLV.S:
			dmgSE = "014_hit_blow_strong";
			break;
		default:
			return;
		}
		
		App.LocalSystem<AudioSystem>.Instance.PlaySE(dmgSE);		
	}


	/*
	 * プリロードを管理ストに登録(SetParent的なもので置換え可能かと思われる)
	 */
	private void addList(GameObject obj)
	{
		// Requires Awake to have found the preload child.
		obj.transform.parent = mPreload.transform;
	}
	

	/*
	 * 通常エフェクト表示調整
	 */
	public void SetCmnEffectVisible(Camera camera, bool isReset)
	{
		if(cmnEffect == null){
			return;
		}
		
		if(isReset){
			if( cmnEffect.transform.childCount > 0 ){
				Transform[] childlen = cmnEffect.GetComponentsInChildren<Transform>();
				foreach(Transform child in childlen){
					child.gameObject.layer = App.ObjectLayer.Layer3D;
				}
			}
			cmnEffect.layer = App.ObjectLayer.Layer3D;
		}
		else{
			if( cmnEffect.transform.childCount > 0 ){
				Transform[] childlen = cmnEffect.GetComponentsInChildren<Transform>();
				foreach(Transform child in childlen){
					child.gameObject.layer = App.ObjectLayer.Water;
				}
			}
			cmnEffect.layer = App.ObjectLayer.Layer3D;
		}
	}
	
	//アイテム、ボスゲージ、アイコン系エフェクト
	public void SetExEffectVisible(Camera camera, bool isReset)
	{
		// Same layering as SetCmnEffectVisible, applied to the ex effect group.
		if(exEffect == null){
			return;
		}
		
		if(isReset){
			if( exEffect.transform.childCount > 0 ){
				Transform[] childlen = exEffect.GetComponentsInChildren<Transform>();
				foreach(Transform child in childlen){
					child.gameObject.layer = App.ObjectLayer.Layer3D;
				}
			}
			exEffect.layer = App.ObjectLayer.Layer3D;
		}
		else{
			if( exEffect.transform.childCount > 0 ){
				Transform[] childlen = exEffect.GetComponentsInChildren<Transform>();
				foreach(Transform child in childlen){
					child.gameObject.layer = App.ObjectLayer.Water;
				}
			}
			exEffect.layer = App.ObjectLayer.Layer3D;
		}
	}
	

	
	//通常エフェクト用のアクセッサ
	public EftHitList EftHitList
	{
		// Assigning the table does not build colour variants; addPreloadEffectChangeColor must be
		// called afterwards.
		get{return EFTCMN_EftHitList;}
		set{EFTCMN_EftHitList = value;}
	}
	
	//アニメーションディレクター用のアクセッサ
	public ChrParam.EffectParam getCmnEffectParam(string name)
	{
		if(EFTCMN_EffectList == null){
			return null;
		}
		
		return EFTCMN_EffectList.getEffectParam(name);
		
	}
	
	//アニメーションディレクター用のアクセッサ
	public void setCmnAnimeDirect(string idx, CmnAnimDirects.Substance value)
	{
		// The first matching prefix wins, and an index matching none of them changes nothing. The
		// setter needs the trailing underscore, while the getter below matches without it.
		if(idx.IndexOf("CMN00_") >= 0){
			EFT00_CmnAnimDirects = value;
		}else if (idx.IndexOf("CMN01_") >= 0){
			EFT01_CmnAnimDirects = value;
		}else if(idx.IndexOf("CMN02_") >= 0){
			EFT02_CmnAnimDirects = value;
		}
	}
	
	//アニメーションディレクター用のアクセッサ
	public CmnAnimDirects.Substance getCmnAnimDirect(string idx)
	{
		// An empty or unmatched index returns null; otherwise a substring anywhere in the index
		// selects the slot, e.g. "xCMN01y" returns slot 01.
		if( idx == string.Empty ){
			return null;
		}
		
		if(idx.IndexOf("CMN00") >= 0){
			return EFT00_CmnAnimDirects;
		}
		else if (idx.IndexOf("CMN01") >= 0){
			return EFT01_CmnAnimDirects;
		}
		else if(idx.IndexOf("CMN02") >= 0){
			return EFT02_CmnAnimDirects;
		}
		return null;
	}
	

	/*
	 * ドロップ系エフェクト発生
	 */
	public GameObject reqDropEft(EftDefine.eEFTDROP eftId, CharacterCore Def, Vector3 vPos, Vector3 vWay )
	{	
		GameObject effInstance = null;
		Quaternion rot = Quaternion.identity;

		// Each listed drop spawns its fixed preloaded effect at vPos with no rotation and plays
		// its sound; any other ID returns null and stays silent.
		switch(eftId){
		case EftDefine.eEFTDROP.BRONZE:
			effInstance = CreateEffect("eff_cm_0200_00",null,ChrDefine.eJoint.J_NULL, string.Empty, vPos, rot, "eff_cm_0200_00");
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Drop_Normal");
			break;
		case EftDefine.eEFTDROP.SILVER:
			effInstance = CreateEffect("eff_cm_0201_00",null,ChrDefine.eJoint.J_NULL, string.Empty, vPos, rot, "eff_cm_0201_00");
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Drop_Normal");
			break;
		case EftDefine.eEFTDROP.GOLD:
			effInstance = CreateEffect("eff_cm_0202_00",null,ChrDefine.eJoint.J_NULL, string.Empty, vPos, rot, "eff_cm_0202_00");
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Drop_Rare");
			break;
		default:
			break;
		}
		
		return effInstance;
	}
}
