/*
 * Mirrors the owner's attack and shot collision spheres into serializable lists that appear in the
 * Inspector, and writes edits back to the owner. Start imports the spheres. Each Update first
 * exports changed spheres into the owner's parameter lists, then re-imports if the owner's list
 * shapes no longer match the mirror. Entries run attacks first, then shots; an attack has one
 * CollisionParam and a shot has one per part. ColOldList keeps the imported values, so a
 * difference from ColList marks an edit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DispAtkCol : MonoBehaviour {

	public CharacterCore Owner;
	
	[Serializable]
	public class Collisions
	{
		public Collisions(string applyname){
			ApplyName = applyname;
		}
		[HideInInspector] public string ApplyName;
		public List<CollisionParam> paramlist = new List<CollisionParam>();
		[Serializable]
		public class CollisionParam
		{
			/// <summary>
			/// Each sphere is copied into two new HIT_SPHERE objects: ColList for editing, and
			/// ColOldList as the baseline that Export compares against.
			/// </summary>
			public CollisionParam(string name, ref List<Collision.HIT_SPHERE> collist)
			{
				Name = name;
				foreach( var col in collist )
				{
					ColList.Add( new Collision.HIT_SPHERE(col.ofs, col.radius, col.joint) );
					ColOldList.Add( new Collision.HIT_SPHERE(col.ofs, col.radius, col.joint) );
				}
			}
			[HideInInspector] public string Name;
			[HideInInspector] public ChrParam.AtkParam atkParam;
			public List<Collision.HIT_SPHERE> ColList = new List<Collision.HIT_SPHERE>();
			[HideInInspector] public List<Collision.HIT_SPHERE> ColOldList = new List<Collision.HIT_SPHERE>();
		}
	}
	public List<Collisions> collisions = new List<Collisions>();

	void Awake () {
	}
	// Use this for initialization
	void Start () {
		Inport();
	}
	
	// Update is called once per frame
	void Update () {
		Exec();
	}

	/// <summary>
	/// Export runs before the rebuild, so edits made since the last frame reach the owner before
	/// Inport discards the mirror.
	/// </summary>
	public void Exec(){
		Export();
		if( CountCheck() ){
			Inport();
		}
	}
	/// <summary>
	/// The entry index i and the param index k follow the same attack-then-shot order that
	/// CountCheck and ParamUpdate walk; changing it here breaks both.
	/// </summary>
	public void Inport()
	{
		if( Owner == null ){
			return;
		}
		collisions.Clear();
		int i = 0;

		if( Owner.getAtkList() != null )
		{
			for( int j = 0; j < Owner.getAtkList().mList.Count; ++j ){
				var AtkParam = Owner.getAtkList().mList[j];
				collisions.Add( new Collisions(AtkParam.ApplyName) );
				collisions[i].paramlist.Add( new Collisions.CollisionParam( AtkParam.param.Name, ref AtkParam.param.mColAtkList ) );
				// Each attack entry has exactly one param, at index 0.
				collisions[i].paramlist[0].atkParam = AtkParam.param;
				i++;
			}
		}
		if( Owner.getShotList() != null )
		{
			for( int j = 0; j < Owner.getShotList().mList.Count; ++j ){
				var ShotParam = Owner.getShotList().mList[j];
				collisions.Add( new Collisions(ShotParam.ApplyName) );
				// k tracks m, giving one CollisionParam per shot part.
				int k = 0;
				for( int m = 0; m < ShotParam.paramList.Count; ++m ){
					var AtkParam = ShotParam.paramList[m];
					collisions[i].paramlist.Add( new Collisions.CollisionParam( AtkParam.name, ref AtkParam.atkParam.mColAtkList ) );
					collisions[i].paramlist[k].atkParam = AtkParam.atkParam;
					k++;
				}
				i++;
			}
		}
	}
	public void Export()
	{
		if( Owner == null ){
			return;
		}
		for( int j = 0; j < collisions.Count; ++j ){
			for( int k = 0; k < collisions[j].paramlist.Count; ++k ){
				var collisinfo = collisions[j].paramlist[k];
				bool bChange = collisinfo.ColList.Count != collisinfo.ColOldList.Count;
				// A length difference between ColList and ColOldList counts as a change; the
				// comparison is by exact float equality.
				for( int i = 0; !bChange && i < collisinfo.ColList.Count; ++i ){
					if( collisinfo.ColList[i].ofs.x != collisinfo.ColOldList[i].ofs.x ||
						collisinfo.ColList[i].ofs.y != collisinfo.ColOldList[i].ofs.y ||
						collisinfo.ColList[i].ofs.z != collisinfo.ColOldList[i].ofs.z ||
						collisinfo.ColList[i].radius != collisinfo.ColOldList[i].radius ||
						collisinfo.ColList[i].joint != collisinfo.ColOldList[i].joint )
					{
						bChange = true;
						break;
					}
				}
				// The owner's list is rebuilt from ColList with new objects. ColOldList is left
				// unchanged, so the copy repeats every frame until a re-import or ParamUpdate.
				if( bChange ){
					collisinfo.atkParam.mColAtkList.Clear();
					for( int i = 0; i < collisinfo.ColList.Count; ++i ){
						collisinfo.atkParam.mColAtkList.Add( new Collision.HIT_SPHERE(collisinfo.ColList[i].ofs, collisinfo.ColList[i].radius, collisinfo.ColList[i].joint) );
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns true when the mirror's shape differs from the owner's. That happens when the entry
	/// count is not attacks plus shots (2 attacks and 1 shot need 3 entries), an attack entry lacks
	/// exactly one param, a shot's part count differs, or any sphere count differs. Sphere values
	/// are not compared.
	/// </summary>
	public bool CountCheck(){
		if( Owner == null ){
			return false;
		}

		// The list objects convert to bool here, so a missing list counts as zero entries.
		int atkNum = Owner.getAtkList() ? Owner.getAtkList().mList.Count : 0;
		int shotNum = Owner.getShotList() ? Owner.getShotList().mList.Count : 0;
		if( collisions.Count == atkNum + shotNum ){
			int i = 0;
			if( Owner.getAtkList() != null )
			{
				for( int j = 0; j < Owner.getAtkList().mList.Count; ++j ){
					var AtkParam = Owner.getAtkList().mList[j];
					if( collisions[i].paramlist.Count == 1 ){
						if( collisions[i].paramlist[0].ColList.Count != AtkParam.param.mColAtkList.Count ){
							return true;
						}
					}else{
						return true;
					}
					i++;
				}
			}
			if( Owner.getShotList() != null )
			{
				for( int j = 0; j < Owner.getShotList().mList.Count; ++j ){
					var ShotParam = Owner.getShotList().mList[j];
					if( collisions[i].paramlist.Count == ShotParam.paramList.Count ){
						int k = 0;
						for( int m = 0; m < ShotParam.paramList.Count; ++m ){
							var AtkParam = ShotParam.paramList[m];
							if( collisions[i].paramlist[k].ColList.Count != AtkParam.atkParam.mColAtkList.Count ){
								return true;
							}
							k++;
						}
					}else{
						return true;
					}
					i++;
				}
			}
		}else{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Refreshes names, spheres and atkParam references in place, and needs the shape to already
	/// match. Values go to both ColList and ColOldList, so Export sees no change afterward.
	/// </summary>
	public void ParamUpdate()
	{
		if( Owner == null ){
			return;
		}
		int i = 0;

		if( Owner.getAtkList() != null )
		{
			for( int j = 0; j < Owner.getAtkList().mList.Count; ++j ){
				var AtkParam = Owner.getAtkList().mList[j];
				collisions[i].ApplyName = AtkParam.ApplyName;
				collisions[i].paramlist[0].Name = AtkParam.param.Name;
				int c = 0;
				for( int k = 0; k < AtkParam.param.mColAtkList.Count; ++k ){
					var AtkParam2 = AtkParam.param.mColAtkList[k];
					collisions[i].paramlist[0].ColList[c].ofs = AtkParam2.ofs;
					collisions[i].paramlist[0].ColList[c].radius = AtkParam2.radius;
					collisions[i].paramlist[0].ColList[c].joint = AtkParam2.joint;
					collisions[i].paramlist[0].ColOldList[c].ofs = AtkParam2.ofs;
					collisions[i].paramlist[0].ColOldList[c].radius = AtkParam2.radius;
					collisions[i].paramlist[0].ColOldList[c].joint = AtkParam2.joint;
					c++;
				}
				collisions[i].paramlist[0].atkParam = AtkParam.param;
				i++;
			}
		}
		if( Owner.getShotList() != null )
		{
			for( int j = 0; j < Owner.getShotList().mList.Count; ++j ){
				var ShotParam = Owner.getShotList().mList[j];
				collisions[i].ApplyName = ShotParam.ApplyName;
				int k = 0;
				for( int m = 0; m < ShotParam.paramList.Count; ++m ){
					var AtkParam = ShotParam.paramList[m];
					collisions[i].paramlist[k].Name = AtkParam.atkParam.Name;
					int c = 0;
					for( int p = 0; p < AtkParam.atkParam.mColAtkList.Count; ++p ){
						var AtkParam2 = AtkParam.atkParam.mColAtkList[p];
						collisions[i].paramlist[k].ColList[c].ofs = AtkParam2.ofs;
						collisions[i].paramlist[k].ColList[c].radius = AtkParam2.radius;
						collisions[i].paramlist[k].ColList[c].joint = AtkParam2.joint;
						collisions[i].paramlist[k].ColOldList[c].ofs = AtkParam2.ofs;
						collisions[i].paramlist[k].ColOldList[c].radius = AtkParam2.radius;
						collisions[i].paramlist[k].ColOldList[c].joint = AtkParam2.joint;
						c++;
					}
					collisions[i].paramlist[k].atkParam = AtkParam.atkParam;
					k++;
				}
				i++;
			}
		}
	}
}
