/*
 * StgObj forwards LateUpdate to the virtual PeculiarUpdate and keeps one effect object in MyEft.
 * StgObj_Treasure uses that hook to look for attacks near it, first from alfa team members and
 * then from shots. The first hit calls EvHitAtk, which clears HitCheck, replaces the effect and
 * may drop an item. Later updates only count endFrame down, then destroy the effect and the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

// -----------------------------------------------------------------------------------------------
public class StgObj : MonoBehaviour
{
	protected GameObject MyEft = null;

	// Use this for initialization
	void Start()
	{
	}
	// Update is called once per frame
	void Update()
	{
	}
	void LateUpdate()
	{
		PeculiarUpdate();
	}

	public virtual void PeculiarUpdate()
	{
	}

	// エフェクトが出続ける方法を見つけてないので、それまでの処理
	public void SetMyEft(GameObject eft)
	{
		MyEft = eft;
	}
}

// -----------------------------------------------------------------------------------------------
public class StgObj_Treasure : StgObj
{
	public float contentItemLife;	//アイテムの消失までの時間

	public int contentItemType = -1;
	private bool HitCheck = true;
	float endFrame = 30;

	public override void PeculiarUpdate()
	{
		if (HitCheck == false)
		{
			// endFrame counts frames, since deltaTime times fps turns seconds into frames; 30
			// lasts half a second at 60 fps.
			endFrame -= Time.deltaTime * AppSystem.Instance.fps;
			if (0 > endFrame)
			{
				Object.Destroy(MyEft);
				MyEft = null;		// ＤＯＮＴＤＥＳＴＲＯＹなエフェクトは消去する（個別のＤＥＳＴＲＯＹ設定ではダメ）環境を作る
				Object.Destroy(gameObject);
			}
			return;
		}

		// ユニットチェック
		foreach (CharacterCore c in CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._ALFA))
		{
			if (Utility.tstFLAG(c.mAtkCtrl.Flag, 1u) == false
				|| c.mbSupport == true)
			{
				continue;
			}

			foreach (Collision.GeomSphere atk in c.GetColAtkList())
			{
				// Triggers when the sphere's surface comes within 1.5 units of the treasure; the
				// shot test below checks only each capsule's start point mWPosS.
				if (Vector3.Distance(atk.mWPos, transform.position) - atk.radius < 1.5f)
				{
					EvHitAtk();
					return;
				}
			}
		}


		// shotチェック////////////////////////////	
		List<ShotCore> shotCoreList = new List<ShotCore>();

		ShotSystem.Instance.GetShotCoreList(0, -1, ref shotCoreList);
		foreach (ShotCore s in shotCoreList)
		{
			if (Utility.tstFLAG(s.mAtkCtrl.Flag, 1u) == false
				|| s.mOwner.mbSupport)
			{

				continue;
			}



			foreach (Collision.GeomCapsule sInfo in s.mColAtkList)
			{
				//割と適当だけど、こんなんでいいでしょ。。
				if (Vector3.Distance(sInfo.mWPosS, transform.position) - sInfo.radius < 1.5f)
				{
					EvHitAtk();
					return;
				}

			}
		}
		

	}

	public void EvHitAtk()
	{
		HitCheck = false;

		Object.Destroy(MyEft);
		MyEft = EffectSystem.Instance.CreateEffect("eff_cm_0851_00", gameObject, "TresureEft", false, false);

		if (contentItemType >= 0)
		{
			// contentItemType indexes these eight names. The default -1 drops nothing, and 8 or
			// more returns with only the effect swapped.
			string[] itemName = { "LIFE_RECOVER", "ATK_UP", "ATK_SPEEDUP", "MOVE_SPEEDUP", "COL_UP_ATK", "DMG_CUT", "SP_RECOVER", "SUPERARMOR" };

			if (contentItemType >= itemName.Length)
			{
				return;
			}
			ItemSystem.Instance.CreateItem(itemName[contentItemType], gameObject.transform.position, ActionSystem.Instance.mGameParameter.mItemRadius, contentItemLife, ItemCore.eItemAction.DROP, Vector3.zero);

		}
	}

	public void DispEffect(bool disp)
	{
		if (MyEft != null)
		{
			MyEft.SetActive(disp);
		}
	}

}
