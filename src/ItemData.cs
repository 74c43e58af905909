/*
 * Serializable item table. Each ItemInfo names an item, says whether its effect is shared with the
 * team, and lists parameters (type, frame duration, coefficient, count) that ItemCore copies and
 * applies on pickup.
 */
using UnityEngine;
using System.Collections.Generic;

// アイテム情報のテーブル
public class ItemData : MonoBehaviour {

	public enum eItemType {
		LIFE_RECOVER,
		ATK_UP,
		SPD_UP_ATK,
		SPD_UP_MOVE,
		COL_UP_ATK,
		DMG_CUT,
		SP_RECOVER,
		SUPERARMOR,
		BOMBTIME_LONG,
		BOMBTIME_SHORT
	}
	
	[System.Serializable]
	public class ItemParam{
		public eItemType	mItemType;
		public float		mItemFrame;
		public float		mItemCoeff;
		public int			mItemCount;
		public ItemParam(eItemType type, float frame, float coeff, int count){
			mItemType	= type;
			mItemFrame	= frame;
			mItemCoeff	= coeff;
			mItemCount	= count;
		}
	}

	[System.Serializable]
	public class ItemInfo{
		public string		mItemName;
		public bool			mToEveryone			= false;
		public List<ItemParam> mItemParamList	= new List<ItemParam>();
	}

	public List<ItemInfo>	mItemInfoList		= new List<ItemInfo>();
}
