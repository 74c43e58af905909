/*
 * Creates, groups and tracks the game's projectiles ("shots") as a single scene-level system. In
 * Awake it spawns one root object with six child groups: a common group, four player teams and an
 * enemy team. Each Create method resolves a ShotParam, instantiates the shot component by type
 * name, parents it under its team group and registers it in a per-team registry. Update prunes the
 * registry of destroyed shots. createSpread spawns child shots from a live shot according to
 * per-entry flags, and SetVisible and RequestAllEnd act on whole team groups at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotSystem : App.LocalSystem<ShotSystem>
{
    /// <summary>
    /// Scale factor held for shots to read through GetDeltaTimeCoef; it starts at 1.0 and nothing
    /// in this class applies it itself.
    /// </summary>
    private float mDeltaTimeCoef = 1.0f;
	
    /// <summary>
    /// Parent groups under SHOT_Root; AddList picks one by team id, and SetVisible and
    /// DestroyTeamShot act on every shot under a group together.
    /// </summary>
    private GameObject mCMN;
    private GameObject mTeam1P;
    private GameObject mTeam2P;
    private GameObject mTeam3P;
    private GameObject mTeam4P;
    private GameObject mTeamEnemy;

    /// <summary>
    /// Registry entry pairing a shot with its owner's unique id; the GameObject-owner overload of
    /// CreateShot stores -1 here.
    /// </summary>
    [System.Serializable]
    public class ShotCoreInfo
    {
        public ShotCoreInfo( int uniqueId, ShotCore core )
        {
            this.mUniqueId = uniqueId;
            this.mCore = core;
        }
        public ShotCore mCore;
        public int mUniqueId = -1;
    }
    /// <summary>
    /// Per-team bucket of registry entries; AddShotCoreList reuses a bucket with a matching
    /// mTeamId, so each team id has at most one.
    /// </summary>
    [System.Serializable]
    public class ShotCoreControl
    {
        public ShotCoreControl( int teamId )
        {
            this.mTeamId = teamId;
        }
        public int mTeamId = -1;
        public List<ShotCoreInfo> mCoreInfoList = new List<ShotCoreInfo>();
    }  

    /// <summary>
    /// Team buckets, created on first registration for a team and dropped by Update once they are
    /// empty.
    /// </summary>
    public List<ShotCoreControl> mShotCtrlList;

    /// <summary>
    /// Gimmick collision object, parented to SHOT_Root itself rather than to a team group, so
    /// DestroyTeamShot does not remove it.
    /// </summary>
    public GameObject shotColForGimmick;

    /// <summary>
    /// Setup runs only when CheckInstance returns true. The six group lookups depend on the
    /// prefab's child names, and FindChild(...).gameObject throws if any child is missing.
    /// </summary>
    protected override void Awake()
    {
        if( this.CheckInstance() == false ) return;

        GameObject shotRoot = AppSystem.createGameObject("shot/SHOT_Root", Vector3.zero, Quaternion.identity, "SHOT_Root");

        if(shotRoot != null){

            this.mCMN      = shotRoot.transform.FindChild("cmn").gameObject;
            this.mTeam1P   = shotRoot.transform.FindChild("team1P").gameObject;
            this.mTeam2P   = shotRoot.transform.FindChild("team2P").gameObject;
            this.mTeam3P   = shotRoot.transform.FindChild("team3P").gameObject;
            this.mTeam4P   = shotRoot.transform.FindChild("team4P").gameObject;
            this.mTeamEnemy= shotRoot.transform.FindChild("teamEnemy").gameObject;

            // Spawned after the groups are found and then re-parented under the root, so it moves
            // with SHOT_Root.
            this.shotColForGimmick = AppSystem.createGameObject("system/Collision/CollisionForGimmick", Vector3.zero, Quaternion.identity, "shotColForGimmick");
            this.shotColForGimmick.transform.parent = shotRoot.transform;

            shotRoot.isStatic = true;
        }else{
            Debug.LogError( "SHOT_Root Not Found!!" );
        }

        // Allocated even when the root prefab failed to load, so registration still works in that
        // case.
        this.mShotCtrlList = new List<ShotCoreControl>();
    }
    
    /// <summary>
    /// Registry entries go stale because shots are destroyed elsewhere; Unity's overloaded == makes
    /// a destroyed ShotCore compare equal to null, and that is what checkNullShot tests.
    /// </summary>
    void Update()
    {   
        // shotCoreのnullチェック
        for (int i = 0; i < this.mShotCtrlList.Count; ++i)
        {
            // Pruning runs per frame, so a shot destroyed after this point in the frame stays
            // listed, comparing as null, until the next Update.
            mShotCtrlList[i].mCoreInfoList.RemoveAll( checkNullShot );
        }

        // Buckets emptied by the pass above are dropped; AddShotCoreList recreates a bucket on
        // demand, so removing it loses nothing.
        if (mShotCtrlList.Count > 0)
            mShotCtrlList.RemoveAll(checkNullControl); 
    }  

    private static bool checkNullShot( ShotCoreInfo info )
    {	
        return info.mCore == null;
    }

    private static bool checkNullControl( ShotCoreControl control )
    {
        return control.mCoreInfoList.Count == 0;
    }

    // SHOTが作成出来るか確認する
    public bool checkBullets( ChrParam.ShotParam param, CharacterCore owner )
    {
        // Shots without a character owner carry no bullet budget and always pass.
        if( owner == null ) return true;

        // A copy shot is charged at its original shot's costs, looked up through the owner. This
        // method only compares values and never lowers the remaining counts. Example:
        // mRemainBullets_M 2 against bulletCost_M 3 returns false, even when the W and S counts
        // are enough.
        if( param.copyShot == true )
        {
            ChrParam.ShotParam rootParam = owner.getShotParam( param.originalShot );  

            if( owner.mStatus.mRemainBullets_W < rootParam.bulletCost_W ) return false;
            if( owner.mStatus.mRemainBullets_M < rootParam.bulletCost_M ) return false;
            if( owner.mStatus.mRemainBullets_S < rootParam.bulletCost_S ) return false;
        }
        else
        {
            if( owner.mStatus.mRemainBullets_W < param.bulletCost_W ) return false;
            if( owner.mStatus.mRemainBullets_M < param.bulletCost_M ) return false;
            if( owner.mStatus.mRemainBullets_S < param.bulletCost_S ) return false;
        }

        return true;
    }

    /// <summary>
    /// Standard creation path: param lookup, bullet check, GameObject parented under the owner's
    /// team group, component added by type name, registration, owner and param setup, placement,
    /// then EvCreateShot. The other character-owned Create methods follow the same sequence with
    /// small changes.
    /// </summary>
    public ShotCore CreateShot( string shotName, CharacterCore owner )
    {
        if( owner == null ) return null;

        ChrParam.ShotParam param = owner.getShotParam(shotName);

        if( param == null ){
            return null;
        }

        if( this.checkBullets( param, owner ) == false ){
            return null;
        }

        GameObject obj = new GameObject( param.name );
        // Parenting happens before the type is resolved, so a failed lookup still leaves the empty
        // object under the team group.
        this.AddList( owner.mTeamId, obj );

        System.Type addType = null;
        // Type.GetType with a bare name searches only the calling assembly and mscorlib, so
        // shotScriptName must name a type found there or be assembly-qualified.
        addType = System.Type.GetType( param.shotScriptName );
        if( addType == null ) return null;

        // The "as" cast returns null when the named component is not a ShotCore, and the new
        // object is then destroyed.
        ShotCore core = obj.AddComponent( addType ) as ShotCore;
        if( core == null ){
            GameObject.Destroy( obj );
            obj = null;
            return null;
        }

        ShotCore shot = core;
        // Registered under the owner's team and unique id, so GetShotCoreList can later find every
        // shot of one character.
        this.AddShotCoreList( owner.mTeamId, owner.mUniqueId, shot );

        shot.SetOwner( owner ); 
        shot.SetNowOwner( owner );                        
        shot.SetShotParam( param );

        // Placement runs after SetShotParam. These two non-delayed overloads pass J_NULL as the
        // direction joint, while the delayed ones pass param.jointWay.
        shot.SetParentOfsQuat( owner, param.jointPos, param.shootPosOfs, ChrDefine.eJoint.J_NULL, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName );

        // Applied after SetParentOfsQuat, so when the flag is set and a target exists the target's
        // position overrides the joint-based placement.
        if( param.bJointTarget == true && owner.mTargetChrCore != null )
        {
            core.transform.position = owner.mTargetChrCore.transform.position;
        }

        // Called last, once owner, param and final position are all set.
        core.EvCreateShot();
        return core;
    }
    
    /// <summary>
    /// Same as CreateShot, except that the caller's offset replaces shootPosOfs for placement.
    /// </summary>
    public ShotCore CreateShotOfs( string shotName, CharacterCore owner, Vector3 ofs )
    {
        if( owner == null ) return null;
        
        ChrParam.ShotParam param = owner.getShotParam(shotName);

        if( param == null ){
            return null;
        }
        
        if( this.checkBullets( param, owner ) == false ){
            return null;
        }
        
        GameObject obj = new GameObject( param.name );
        this.AddList( owner.mTeamId, obj );
        
        System.Type addType = null;
        addType = System.Type.GetType( param.shotScriptName );
        if( addType == null ) return null;
        
        ShotCore core = obj.AddComponent( addType ) as ShotCore;
        if( core == null ){
            GameObject.Destroy( obj );
            obj = null;
            return null;
        }
        
        ShotCore shot = core;
        this.AddShotCoreList( owner.mTeamId, owner.mUniqueId, shot );

        shot.SetOwner( owner ); 
        shot.SetNowOwner( owner );                        
        shot.SetShotParam( param );
        // Written after SetShotParam so that the SetShotParam call does not overwrite the caller's
        // offset.
        shot.mShotParam.shootPosOfs = ofs;

        shot.SetParentOfsQuat( owner, param.jointPos, ofs, ChrDefine.eJoint.J_NULL, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName );

        if( param.bJointTarget == true && owner.mTargetChrCore != null )
        {
            core.transform.position = owner.mTargetChrCore.transform.position;
        }

        core.EvCreateShot();
        return core;
    }

    /// <summary>
    /// Takes the ShotParam directly instead of looking it up by name, which lets callers fire a
    /// param they built or changed themselves.
    /// </summary>
    public ShotCore CreateShotDelayParam( ChrParam.ShotParam param, CharacterCore owner, float delay )
    {
        if( owner == null ) return null;

        if( param == null ) return null;

        if( this.checkBullets( param, owner ) == false ){
            return null;
        }
        
        GameObject obj = new GameObject( param.name );
        this.AddList( owner.mTeamId, obj );
        
        System.Type addType = null;
        addType = System.Type.GetType( param.shotScriptName );
        if( addType == null ) return null;
        
        ShotCore core = obj.AddComponent( addType ) as ShotCore;
        if( core == null ){
            GameObject.Destroy( obj );
            obj = null;
            return null;
        }
        
        ShotCore shot = core;
        this.AddShotCoreList( owner.mTeamId, owner.mUniqueId, shot );

        shot.SetOwner( owner ); 
        shot.SetNowOwner( owner );                        
        shot.SetShotParam( param );
        // Set after SetShotParam, so the caller's delay is the value the shot keeps.
        shot.mDelayTime = delay;

        shot.SetParentOfsQuat( owner, param.jointPos, param.shootPosOfs, param.jointWay, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName );

        if( param.bJointTarget == true && owner.mTargetChrCore != null )
        {
            core.transform.position = owner.mTargetChrCore.transform.position;
        }

        core.EvCreateShot();
        return core;
    }

    /// <summary>
    /// Name-based form of CreateShotDelayParam; the steps after the param lookup are the same.
    /// </summary>
    public ShotCore CreateShotDelay( string shotName, CharacterCore owner, float delay )
    {
        if( owner == null ) return null;

        ChrParam.ShotParam param = owner.getShotParam(shotName);
        if( param == null ) return null;

        if( this.checkBullets( param, owner ) == false ){
            return null;
        }
        
        GameObject obj = new GameObject( param.name );
        this.AddList( owner.mTeamId, obj );
        
        System.Type addType = null;
        addType = System.Type.GetType( param.shotScriptName );
        if( addType == null ) return null;
        
        ShotCore core = obj.AddComponent( addType ) as ShotCore;
        if( core == null ){
            GameObject.Destroy( obj );
            obj = null;
            return null;
        }
        
        ShotCore shot = core;
        this.AddShotCoreList( owner.mTeamId, owner.mUniqueId, shot );

        shot.SetOwner( owner ); 
        shot.SetNowOwner( owner );                        
        shot.SetShotParam( param );
        shot.mDelayTime = delay;

        shot.SetParentOfsQuat( owner, param.jointPos, param.shootPosOfs, param.jointWay, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName );

        if( param.bJointTarget == true && owner.mTargetChrCore != null )
        {
            core.transform.position = owner.mTargetChrCore.transform.position;
        }

        core.EvCreateShot();
        return core;
    }

    /// <summary>
    /// Creation for non-character owners. The owner must carry a ShotList component, since
    /// GetComponent's result is used without a check. No bullet check runs here.
    /// </summary>
    public ShotCore CreateShot( string shotName, GameObject owner )
    {
        if(owner == null) return null;

        ChrParam.ShotParam param = owner.GetComponent<ShotList>().getShotParam(shotName);

        if(param == null){
            return null; 
        }

        GameObject obj = new GameObject(param.name);
        if(obj == null) return null;
        // Team 4 puts the object under the enemy group, while registration below uses team -1, so
        // the hierarchy and the registry disagree for these shots.
        this.AddList( 4, obj );

        System.Type addType = null;
        addType = System.Type.GetType( param.shotScriptName );
        if( addType == null ) return null;

        ShotCore core = obj.AddComponent( addType ) as ShotCore;
        if( core == null ){
            GameObject.Destroy( obj );
            obj = null;
            return null;
        }

        ShotCore shot = core;
        // Team -1 and unique id -1 give these shots their own bucket. A GetShotCoreList query with
        // teamId -1 finds them, and uniqueId -1 matches every entry.
        AddShotCoreList(-1, -1, shot );

        shot.SetOwnerObj( owner );                        
        shot.SetShotParam( param );

        // Unlike the character paths, EvCreateShot runs before placement here.
        shot.EvCreateShot();
        shot.SetParentOfsQuat(owner, param.shootPosOfs, Quaternion.Euler(param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ));

        return core;
    }  

    /// <summary>
    /// Spawns follow-up shots listed in the source shot's original param. Each entry is filtered by
    /// its flags against createMode, placed according to its parent flags, and registered under the
    /// source's original owner.
    /// </summary>
    public ShotCore createSpread( ShotDefine.eSPREAD_CREATE createMode, ShotCore shotCore )
    {
		if( shotCore == null ) return null;

        if( shotCore.mOriginalParam.spredParam.Count <= 0 ) return null;
        
        // Overwritten at every AddComponent attempt, so the method returns the outcome of the last
        // entry that reached that point, not a list of all spawned shots.
        ShotCore ret = null;        	
        for( int i = 0; i < shotCore.mOriginalParam.spredParam.Count; i++ )
        {
            ChrParam.ShotParam.SpredParam spred = shotCore.mOriginalParam.spredParam[i];
            uint setting = spred.spredFlag;

            // Entry names are resolved through mOwner (the original owner), not mNowOwner.
            ChrParam.ShotParam param = shotCore.mOwner.getShotParam(spred.name);            
            if(param == null ) continue;
            
            GameObject obj = new GameObject(param.name);
            if(obj == null) continue;

	        System.Type addType = null;
	        addType = System.Type.GetType( param.shotScriptName );
	        if( addType == null )
	        {
		        UnityEngine.Object.Destroy(obj);
		        obj = null;
	        }
	        else
	        {
                // Entries already marked in mIsSpreadCreate are skipped unless ONE_CREATE_GROUP is
                // set. Index i relies on mIsSpreadCreate lining up with spredParam.
                if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.ONE_CREATE_GROUP) == false && shotCore.mIsSpreadCreate[i] == true )
                {
                    UnityEngine.Object.Destroy(obj);
                    obj = null;
                    continue;
                }
	        		        
                // REQ accepts every entry; each other mode requires its matching flag. Example: an
                // entry with only IS_TIME_CREATE set spawns for TIME and REQ but is skipped for
                // HIT.
                switch( createMode )
                {
                    case ShotDefine.eSPREAD_CREATE.REQ:
                    break;

                    case ShotDefine.eSPREAD_CREATE.TIME:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.IS_TIME_CREATE) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;

                    case ShotDefine.eSPREAD_CREATE.HIT:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.AFTER_HIT_CREATE) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;
                    
                    case ShotDefine.eSPREAD_CREATE.HITFLD:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.AFTER_HITFLD_CREATE) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;
                    
                    case ShotDefine.eSPREAD_CREATE.HITEND:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.AFTER_HIT_CREATE_END) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;
                
                    case ShotDefine.eSPREAD_CREATE.HITFLDEND:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.AFTER_HITFLD_CREATE_END) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;
                
                    case ShotDefine.eSPREAD_CREATE.DAMAGE:
                        if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.AFTER_DAMAGE_CREATE) == false )
                        {
                            UnityEngine.Object.Destroy(obj);
                            obj = null;
                            continue;
                        }
                    break;
                }

				if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.NOT_FLOOR_CREATE ) )
				{ 
                    // With NOT_FLOOR_CREATE set, nothing spawns while the source shot's world y is
                    // below -10.
                    if( shotCore.transform.position.y < -10.0f)
                    {
                        UnityEngine.Object.Destroy(obj);
                        obj = null;
                        continue;
                    }
				}

				// This target is passed to the new shot below.
				CharacterCore target = shotCore.mTarget;
				// HIT_ATTACK takes priority over CREATE_TARGET_OWN_TARGET. It retargets to the
				// last character hit only for HIT or HITEND modes when the source's system flags
				// pass the test; otherwise the source's own target is kept.
				if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.HIT_ATTACK ) )
				{ 
                    if( Utility.tstFLAG(shotCore.mSystemFlag, (uint)(ShotDefine.eSHOT_SFLAG.HIT_ATTACK | ShotDefine.eSHOT_SFLAG.HIT_HAVE) ) == true )
                    {
                        if( (createMode == ShotDefine.eSPREAD_CREATE.HIT || createMode == ShotDefine.eSPREAD_CREATE.HITEND) )
                        {
                            target = shotCore.mLastHitChar;
                        }
                    }
				}
				else if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.CREATE_TARGET_OWN_TARGET ) )
				{ 
                    if( shotCore.mNowOwner != null && shotCore.mNowOwner.mTargetChrCore != null )
                    {
                        target = shotCore.mNowOwner.mTargetChrCore;
                    }
				}

   			    // The hierarchy group follows mNowOwner's team, but registration below uses
   			    // mOwner's team and id, so the two differ when ownership has changed.
   			    this.AddList( shotCore.mNowOwner.mTeamId, obj );
   			
				ret = obj.AddComponent( addType ) as ShotCore;
				if( ret == null ){
					GameObject.Destroy( obj );
					obj = null;
				}			
				else
				{
					ShotCore addShot = ret;

                    AddShotCoreList( shotCore.mOwner.mTeamId, shotCore.mOwner.mUniqueId, addShot );

					addShot.SetOwner( shotCore.mOwner );                        
					addShot.SetNowOwner( shotCore.mOwner );
					addShot.SetShotParam( param );
					addShot.mTarget = target;
		                        
					// The attack animation number is copied from the source shot into the child.
					addShot.mAtkCtrl.AtkAnimNo = shotCore.mAtkCtrl.AtkAnimNo;
					
					// 親以外に配置したい場合は、ここの処理を条件に応じて書き換える
					if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.PARENT_CAHILD_USE) == true ){
                        // Only this branch attaches the child to the original owner's joints. The
                        // branches below pass a null parent and a world position.
                        addShot.SetParentOfsQuat( shotCore.mOwner, param.jointPos, param.shootPosOfs, param.jointWay, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName ); 
                    }else if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.PARENT_NOT_USE ) ){
		                // The param offset is added directly to the source's world position.
		                // Example: source at (5,0,2) with offset (0,1,0) gives (5,1,2). The final
		                // else branch below does the same.
		                Vector3    pos = param.shootPosOfs + shotCore.transform.position;	                		                  
		                addShot.SetParentOfsQuat( null, param.jointPos, pos, param.jointWay, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName ); 
		            }else if( Utility.tstFLAG(setting, (uint)ShotDefine.eSHOT_SPREAD_FLAG.NO_OFFSET_USE ) ){
		                // Spawns exactly at the source's position and reuses the source's
		                // direction joint and rotation offset instead of the child's.
		                addShot.SetParentOfsQuat( null, param.jointPos, shotCore.transform.position, shotCore.mShotParam.jointWay, Quaternion.Euler( shotCore.mShotParam.shootWayOfs.x, shotCore.mShotParam.shootWayOfs.y, shotCore.mShotParam.shootWayOfs.z ), param.jointPosName, param.jointWayName );    
		            }else{
		            	Vector3		pos = param.shootPosOfs + shotCore.transform.position;
		            	addShot.SetParentOfsQuat( null, param.jointPos, pos, param.jointWay, Quaternion.Euler( param.shootWayOfs.x, param.shootWayOfs.y, param.shootWayOfs.z ), param.jointPosName, param.jointWayName ); 
		            }

					addShot.EvCreateShot();
				}
			}
		}

		return ret;
	}
    
    /// <summary>
    /// Team ids 0–3 map to the four player groups and 4 to the enemy group. Any other value, such
    /// as -1, falls to the common group.
    /// </summary>
    private void AddList( int teamId, GameObject obj )
    {      
        switch( teamId ){
        default:    obj.transform.parent = mCMN.transform;      break;
        case 0:     obj.transform.parent = mTeam1P.transform;   break;
        case 1:     obj.transform.parent = mTeam2P.transform;   break;
        case 2:     obj.transform.parent = mTeam3P.transform;   break;
        case 3:     obj.transform.parent = mTeam4P.transform;   break;
        case 4:     obj.transform.parent = mTeamEnemy.transform;   break;
        }
    }

    /// <summary>
    /// Appends to the matching team bucket. If none exists, it adds one and recurses once, and the
    /// second call is guaranteed to find it.
    /// </summary>
    public void AddShotCoreList( int teamId, int uniqueId, ShotCore core )
    {
        foreach (ShotCoreControl mShotCtrl in this.mShotCtrlList)
        {
            if (mShotCtrl.mTeamId == teamId)
            {
                mShotCtrl.mCoreInfoList.Add( new ShotCoreInfo(uniqueId, core) );
                return;
            }
        }

        this.mShotCtrlList.Add( new ShotCoreControl(teamId) );
        this.AddShotCoreList( teamId, uniqueId, core );
    }
    
    /// <summary>
    /// Appends to the caller's list without clearing it. uniqueId -1 matches every shot of the
    /// team, and entries may compare equal to null until the next Update prunes them.
    /// </summary>
    public void GetShotCoreList( int teamId, int uniqueId, ref List<ShotCore> mList )
    {
        for (int i = 0; i < this.mShotCtrlList.Count; ++i)
        {
            ShotCoreControl mShotCtrl = this.mShotCtrlList[i];
            if (mShotCtrl.mTeamId == teamId) 
            {
                for (int j = 0; j < mShotCtrl.mCoreInfoList.Count; ++j)
                {
                    ShotCoreInfo core = mShotCtrl.mCoreInfoList[j];
                    if (uniqueId == -1 || core.mUniqueId == uniqueId)
                    {
                        mList.Add( core.mCore );
                    }
                }
            }  
        }
    }

	public enum eSpredRelation
	{
		NONE,
		BROTHER,
		CHILD,
	}
    
    public void SetDeltaTimeCoef( float rate )
    {
        this.mDeltaTimeCoef = rate;
    }
	
	public float GetDeltaTimeCoef()
	{
		return this.mDeltaTimeCoef;
	}
    
    /// <summary>
    /// When hiding, every group except the given character's team group is moved to hidePos, and
    /// the common group is always moved. Example: farClipPlane 1000 gives a hidePos of (0,10000,0).
    /// </summary>
    public void SetVisible( CharacterCore core, Camera camera, bool isReset)
    {
        Vector3 hidePos = new Vector3(0.0F, camera.farClipPlane * 10.0F, 0.0F);      
        
        GameObject resetTeam = null;
        
        if (isReset) this.mCMN.transform.position = Vector3.zero;
        else this.mCMN.transform.position = hidePos;        
                   
        // A null core, or a team id outside 0–4, leaves resetTeam null, so every group is moved
        // and no per-shot call runs.
        if (core == null || core.mTeamId != 0)
        {
            if (isReset) this.mTeam1P.transform.position = Vector3.zero; 
            else this.mTeam1P.transform.position = hidePos;
        }
        else resetTeam = this.mTeam1P; 
                        
        if (core == null || core.mTeamId != 1)                          
        {
            if (isReset) this.mTeam2P.transform.position = Vector3.zero;
            else this.mTeam2P.transform.position = hidePos;
        }
        else resetTeam = this.mTeam2P;
                      
        if (core == null || core.mTeamId != 2)
        {
            if (isReset) this.mTeam3P.transform.position = Vector3.zero;
            else this.mTeam3P.transform.position = hidePos;
        }
        else resetTeam = this.mTeam3P;
                      
        if (core == null || core.mTeamId != 3)
        {
            if (isReset) this.mTeam4P.transform.position = Vector3.zero;
            else this.mTeam4P.transform.position = hidePos;
        }
        else resetTeam = this.mTeam4P; 
                     
        if (core == null || core.mTeamId != 4)
        {
            if (isReset) this.mTeamEnemy.transform.position = Vector3.zero;
            else this.mTeamEnemy.transform.position = hidePos;
        }
        else resetTeam = this.mTeamEnemy;
        
        // The character's own group is not moved; each of its shots receives hidePos and isReset
        // through SavePosition instead. Every child of that group must have a ShotCore, since
        // GetComponent's result is used without a check.
        if (resetTeam != null)
        {
            for (int i = 0; i < resetTeam.transform.childCount; ++i)
            {
                ShotCore shotCore = resetTeam.transform.GetChild(i).gameObject.GetComponent<ShotCore>();
                shotCore.SavePosition(hidePos, isReset);
            }
        }         
    }
    
    /// <summary>
    /// Destroys the shots under the five team groups but not under the common group; the groups
    /// themselves remain. Registry entries disappear at a later Update, once the destroyed cores
    /// compare as null.
    /// </summary>
    public void RequestAllEnd()
    {
        this.DestroyTeamShot(ref this.mTeam1P );
        this.DestroyTeamShot(ref this.mTeam2P );
        this.DestroyTeamShot(ref this.mTeam3P );
        this.DestroyTeamShot(ref this.mTeam4P );
        this.DestroyTeamShot(ref this.mTeamEnemy );
    }

    public void DestroyTeamShot( ref GameObject team )
    {
        if( team == null ) return;

        // Destroy is deferred until the end of the frame, so destroying children while iterating
        // the transform does not change the children being iterated.
        foreach( Transform child in team.transform ){
            if( child == null ) continue;

            UnityEngine.GameObject.Destroy( child.gameObject );
        }
    }
}
