/*
 * Loads a root prefab on Awake and keeps its "cmn" child, under which treasure objects are created
 * and later gathered. CreateTreasure parents a new object there, attaches the treasure component
 * and its effect, then sets pose and contents. GetTreasureList reads them back from that same
 * child, so both need Awake to have run first.
 */
using UnityEngine;

using System.Collections.Generic;

public class StgObjSystem : App.LocalSystem<StgObjSystem>
{
	public StgObjSystem()
	{
	}

	protected override void Awake()
	{
		GameObject child = AppSystem.createGameObject("stgobj/STGOBJ_Root", Vector3.zero, Quaternion.identity, "STGOBJ_Root", true);
		
		if( child != null )
		{
			mCMN = child.transform.FindChild("cmn").gameObject;
			
			child.isStatic = true;
		}
		else
		{
			Debug.LogError("STGOBJ_Root Not Found!!");
		}
	}
	
	void Update()
	{
	}
	
	// 宝箱
	public StgObj_Treasure CreateTreasure( Vector3 Pos, Vector3 Rot, ItemData.eItemType ItemType, float itemLife )
	{
		GameObject newObj = new GameObject("TREASURE");
		AddList(newObj);
		StgObj_Treasure stgTreasure = newObj.AddComponent<StgObj_Treasure>();	
		if( stgTreasure == null )
		{
			Object.Destroy(newObj);
			newObj = null;
			return null;
		}
		
		GameObject eft = EffectSystem.Instance.CreateEffect("eff_cm_0850_00", newObj, "TresureEft", false, false);
		
		stgTreasure.SetMyEft(eft);
		
		// Set after parenting in AddList, so this position and rotation are relative to the cmn
		// object.
		newObj.transform.localPosition = new Vector3( Pos.x, Pos.y, Pos.z );
		newObj.transform.localRotation = Quaternion.Euler(Rot);
		
		stgTreasure.contentItemType = (int)ItemType;
		stgTreasure.contentItemLife = itemLife;
		
		return stgTreasure;
	}

	void AddList( GameObject obj )
	{
		obj.transform.parent = mCMN.transform;
	}
	
	public void GetTreasureList(ref List<GameObject> list)
	{
		// With no argument this skips inactive treasures.
		StgObj_Treasure[] trs = mCMN.GetComponentsInChildren<StgObj_Treasure>();
		for( int i=0;i<trs.Length;++i )
		{
			// Appends without clearing, so entries already in the list stay.
			list.Add(trs[i].gameObject);
		}
	}
	
	private GameObject mCMN;
}
