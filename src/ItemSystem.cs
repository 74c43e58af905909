/*
 * Creates and tracks battle items under one container object loaded at Awake. CreateItem looks up
 * an item definition by name, builds a GameObject with an ItemCore under the container and
 * configures it. The container can be moved far away to hide every item at once, and all items can
 * be destroyed together.
 */
using UnityEngine;
using System.Collections.Generic;

//============================================================
//
//	戦闘中に出現するアイテム管理
//
//============================================================
public class ItemSystem : App.LocalSystem<ItemSystem>
{
	private		GameObject		mCMN;
	public int mCreateCount;

	public int CreateCount { get { return mCreateCount; } }

	//---------------------------------------------------------
	//	初期化
	//---------------------------------------------------------
	protected override void Awake()
	{
		GameObject rootobj = AppSystem.createGameObject("item/ITEM_Root", Vector3.zero, Quaternion.identity, "ITEM_Root", true);
		if (rootobj != null)
		{
			// The child named cmn becomes the parent of every created item. If the root fails to
			// load, it stays null and CreateItem throws when parenting.
			mCMN			= rootobj.transform.FindChild("cmn").gameObject;
			rootobj.isStatic	= true;
		}
		else
		{
			Debug.LogError("ITEM_Root Not Found!!");
		}
		
		

		mCreateCount = 0;
	}

	private void Update()
	{

	}

	public void CreateItem( string name, Vector3 pos, float radius, float life, ItemCore.eItemAction action, Vector3 destinate, List<Vector3> relay = null )
	{
		//リストから名前参照して、探し出すてきな


		ItemData.ItemInfo info = null;
		string path = "item/ItemData";
		ItemData itemData = AppSystem.loadResource<ItemData>(path, true);
		// Loads ItemData on every call and takes the first entry whose name matches. An unknown
		// name returns without creating anything or changing the count.
		foreach( ItemData.ItemInfo tmp in itemData.mItemInfoList )
		{
			if( name == tmp.mItemName )
			{
				info = tmp;
				break;
			}
		}
		//info取ってこれない場合は生成しない
		if( info == null )
		{
			return;
		}

		GameObject newObj = new GameObject( info.mItemName );
		AddList( newObj );
		//	リストに存在するアイテム情報の生成処理.

		ItemCore itemCore = newObj.AddComponent< ItemCore >();
		if( itemCore == null ) {
			//	破壊
			GameObject.Destroy( newObj );
			newObj	= null;
			return;
		}
		mCreateCount++;

		itemCore.SetItemInfo( info, radius, life );
		itemCore.SetAction( action );
		if( action == ItemCore.eItemAction.FLOATING ) {
			
			itemCore.SetFloating( destinate, relay );
		}
		newObj.transform.localPosition = new Vector3( pos.x, pos.y, pos.z );
	}

	private void AddList( GameObject obj )
	{
		obj.transform.parent = mCMN.transform;
	}

	public void SetCmnVisible( Camera camera, bool isReset )
	{
		if( mCMN == null )
		{
			return;
		}
		if( isReset )
		{
			mCMN.transform.position	= Vector3.zero;
		}
		else
		{
			//ここで条件付けしてフォグを準拠させる勝手に遠ざけておく............
			mCMN.transform.position	= new Vector3( 0.0f, camera.farClipPlane * 10.0f, 0.0f );
		}
	}

	public void ReqItemAllDestroy()
	{
		// The result includes mCMN's own transform, which is skipped; mCreateCount is not reset.
		Transform[] childs = mCMN.GetComponentsInChildren< Transform >();
		foreach( Transform tmp in childs )
		{
			if( tmp.gameObject != mCMN )
			{
				GameObject.Destroy( tmp.gameObject );
			}
		}
	}
}
