/*
 * Runs one pickup item on the field as a per-frame state machine. Awake resets the state. The
 * spawner then fills in the item data with SetItemInfo, chooses the entry step with SetAction and,
 * for floating items, sets a path with SetFloating. While the sync pause is off, StatusUpdate
 * advances one step each frame: it drops or lowers the item, or steers it along its relay points,
 * then shows it and scans characters within mRadius. A pickup applies the item's parameters
 * through GetItem, and the object destroys itself after a short delay or when mLife runs out.
 * Effects are chosen by the first parameter's type.
 */
using UnityEngine;
using System.Collections.Generic;

// フィールドに出現するアイテムの処理.
public class ItemCore : MonoBehaviour {

	/// <summary>
	/// Step order: DROP then DROPWAIT then APPEAR; HERALD then DELAY then FLOATING or APPEAR;
	/// APPEAR then WAIT then GET or DESTROY; GET then DESTROY. Setup starts at HERALD, so that path
	/// runs if SetAction is never called.
	/// </summary>
	enum eStep {
		DROP = 0,
		DROPWAIT,
		HERALD,
		DELAY,
		FLOATING,
		APPEAR,
		WAIT,
		GET,
		DESTROY
	};
	/// <summary>
	/// Drop or herald effect, destroyed when the item reaches APPEAR. It stays null when the
	/// parameter list is empty or the first type has no effect case.
	/// </summary>
	private	GameObject	mHeraldEft	= null;
	/// <summary>
	/// Looping effect from EffectWait, later replaced by the EffectDisappear effect. WAIT destroys
	/// it on pickup.
	/// </summary>
	private	GameObject	mLoopEft	= null;

	/// <summary>
	/// SetAction reads this to choose the start step. DELAY reads it to choose the fall speed and
	/// whether FLOATING follows.
	/// </summary>
	public enum eItemAction {
		NONE,
		FALL,
		FLOATING,
		DROP
	};

	/// <summary>
	/// Created in Setup and filled by SetItemInfo with new ItemParam objects, so it must exist
	/// before SetItemInfo runs.
	/// </summary>
	private		ItemData.ItemInfo	mItemInfo;					// アイテム情報
	private		eStep				mStep			= 0;		// ステータス
	public		eItemAction 		mAction			= 0;		// アクションタイプ
	/// <summary>
	/// Pickup distance, compared against the world-space distance between character and item in
	/// WAIT.
	/// </summary>
	public		float				mRadius			= 0f;		// 取れる範囲
	/// <summary>
	/// Frames left while waiting. It only counts down when positive, so a value of 0 or less means
	/// the item never expires.
	/// </summary>
	public		float				mLife			= 0f;		// 落ちてるアイテムの寿命
	/// <summary>
	/// Reused as the DROPWAIT countdown, which DROP sets to 30.
	/// </summary>
	public		float				mStartFrame		= 0f;		// 開始時のフレーム数
	public		Vector3				mDestinatePos;				// 最終目的地
	public		List<Vector3>		mRelayPos;					// 中継地点（複数可）
	/// <summary>
	/// Index of the next relay point. Once it equals mRelayPos.Count, FLOATING heads for
	/// mDestinatePos.
	/// </summary>
	public		int					mRelayStep		= 0;		// 中継位置ステップ
	/// <summary>
	/// Heading in degrees, measured from +z toward +x, kept between frames to limit turning. It
	/// starts at 0, so a floating item first heads along +z.
	/// </summary>
	public		float				mBeforeAngle	= 0f;		// 前回の進行角度
	/// <summary>
	/// Frames the GET step waits before DESTROY. GetItem sets it.
	/// </summary>
	public		float				mEndFrame		= 0f;		// アイテムが消えるまでのフレーム
	public		bool				mDisappear		= false;	// アイテムが消えるエフェクトを発生済みかどうか

	// 初期化。生成直後に内部情報を初期化
	public virtual void Setup(){
		// Uses fresh instances for the info and the relay list so no data is shared with other
		// items. mLife is not touched here.
		mItemInfo		= new ItemData.ItemInfo();
		mStep			= eStep.HERALD;
		mAction			= eItemAction.NONE;
		mRadius			= 0f;
		mStartFrame		= 0f;
		mDestinatePos	= Vector3.zero;
		mRelayPos		= new List<Vector3>();
		mRelayStep		= 0;
		mBeforeAngle	= 0f;
		mEndFrame		= 0f;
		mDisappear		= false;
	}
	public virtual void Kill(){
		// Unity runs Destroy at the end of the frame, so the rest of the current StatusUpdate
		// still completes.
		Destroy(gameObject);
	}
	void Awake(){
		Setup();
	}
	void Start () {
	
	}

	void Update() {
		// All countdowns and movement live in StatusUpdate, so while the sync pause is on the item
		// freezes completely.
		if(!PadCore.GetSyncPause()){
			StatusUpdate();
		}
	}

	void LateUpdate () {
		if(!PadCore.GetSyncPause()){
		}
	}

	// アイテム情報をセット
	public void SetItemInfo(ItemData.ItemInfo info, float radius, float life){
		// Parameters are appended, not replaced, so calling this twice applies every parameter
		// twice on pickup.
		mItemInfo.mItemName = info.mItemName;
		foreach (ItemData.ItemParam param in info.mItemParamList) {
			mItemInfo.mItemParamList.Add(new ItemData.ItemParam(param.mItemType, param.mItemFrame, param.mItemCoeff, param.mItemCount));
		}
		
		mItemInfo.mToEveryone = info.mToEveryone;

		mRadius = radius;
		mLife = life;
	}

	// アクションをセット
	public void SetAction(eItemAction action){
		mAction = action;

		// NONE skips the herald and the fall and appears at the current height. FALL and FLOATING
		// both herald and then fall in DELAY. DROP plays the drop effect and waits 30 frames.
		switch (action) {
		case eItemAction.NONE:
			mStep = eStep.APPEAR;
			break;
		case eItemAction.FALL:
			mStep = eStep.HERALD;
			break;
		case eItemAction.FLOATING:
			mStep = eStep.HERALD;
			break;
		case eItemAction.DROP:
			mStep = eStep.DROP;
			break;
		default:
			break;
		}
	}

	// 浮遊してる場合の最終移動先座標、中継ポイントをセット
	public void SetFloating(Vector3 destinate, List<Vector3> relay){
		// Relay points are appended after any existing ones. Relay heights are ignored, because
		// FLOATING keeps y at 0.5. Only the final destination's y is used, when the item snaps
		// onto it.
		mDestinatePos = destinate;

		foreach (Vector3 pos in relay) {
			mRelayPos.Add(new Vector3(pos.x, pos.y, pos.z));
		}
	}

	// アイテムを獲得したときの処理
	public void GetItem(CharacterCore getcore){
		// アイテムの対象になるキャラを抽出して配列に格納
		List<CharacterCore> targetlist = new List<CharacterCore>();

		// Shared items go to every member of the picker's team that isEdead(false) rejects as not
		// dead. Other items go to the picker only.
		if (mItemInfo.mToEveryone) {
			foreach (CharacterCore core in App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList((ChrDefine.eTeam)getcore.mTeamId)) {
				if (!core.isDead(false)) {
					targetlist.Add(core);
				}
			}
		} else {
			targetlist.Add(getcore);
		}

		// 対象となるキャラにアイテムを適用
		foreach (CharacterCore core in targetlist) {
			// アイテムを適用する
			foreach (ItemData.ItemParam param in mItemInfo.mItemParamList) {
				// Every parameter is applied to every target. LIFE_RECOVER and SP_RECOVER add
				// directly and clamp to the maximum. The buff types start a timer lasting
				// mItemFrame, using the coefficient and count. The bomb-time types fall to default
				// and do nothing here.
				switch (param.mItemType) {
				case ItemData.eItemType.LIFE_RECOVER:
					// The coefficient is truncated to int. For example, life 90 with max 100 and
					// coeff 25.7 adds 25, giving 115, which the clamp lowers to 100.
					core.mStatus.mLife += (int)param.mItemCoeff;
					if (core.mStatus.mLife > core.mStatus.mMaxLife) {
						core.mStatus.mLife = core.mStatus.mMaxLife;
					}
					App.LocalSystem<ActionSystem>.Instance.ReqFlyTextBuff(core, MultiPurposeTimer.eBUFFSERIAL.LIFE_RECOVER);
					App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0820_00", core.gameObject, ChrDefine.eJoint.J_X, true, false);
					break;

				case ItemData.eItemType.ATK_UP:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.ATK_UP, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				case ItemData.eItemType.SPD_UP_ATK:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.ATKSPD_UP, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				case ItemData.eItemType.SPD_UP_MOVE:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.MOVESPD_UP, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				case ItemData.eItemType.COL_UP_ATK:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.HIT_POINT_UP, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				case ItemData.eItemType.DMG_CUT:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.DMG_CUT, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				case ItemData.eItemType.SP_RECOVER:
					// Skill points take the coefficient as a float with no truncation.
					core.mStatus.mSkillPoint += param.mItemCoeff;
					if (core.mStatus.mSkillPoint > core.mStatus.mMaxSkillPoint) {
						core.mStatus.mSkillPoint = core.mStatus.mMaxSkillPoint;
					}
					break;

				case ItemData.eItemType.SUPERARMOR:
					core.mStatus.startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY.BUFF, (int)MultiPurposeTimer.eBUFFSERIAL.ENDURE, (int)MultiPurposeTimer.ePRIORITY.BUFF_NORMAL, param.mItemFrame, core, 0f, true, param.mItemCoeff, param.mItemCount, false, true, false );
					break;

				default:
					break;
				}
			}
		}

		// The GET step counts this down before the object is destroyed.
		mEndFrame = 10;

		// アイテムゲット回数をアップ
		if( getcore.mCPUProfile != null ){
			getcore.mCPUProfile.AddItemGetCount();
		}
		
		// アイテムゲットモーション
		if (!Utility.tstFLAG(getcore.mAnmF, (uint)ChrDefine.eAnimSituation.NO_ITEMGET)) {
			getcore.animReq("AnimITEMGET", false, false);
		}
	}

	// ドロップ時のエフェクト
	public void EffectDrop(){
		// Chooses an effect from the first parameter only. An empty list, SP_RECOVER or the
		// bomb-time types leave the result null.
		GameObject obj = null;

		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0860_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0861_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0864_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0863_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0865_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0866_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0867_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}

		// Stored in the herald slot so that APPEAR removes it the same way as a herald effect.
		mHeraldEft = obj;
	}

	// 出現する前兆のエフェクト
	public void EffectHerald(){
		GameObject obj = null;

		// Unlike the drop effect, this one also covers both bomb-time types.
		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0840_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0841_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0844_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0843_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0845_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0846_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0847_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_LONG:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0848_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_SHORT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0849_02", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}

		mHeraldEft = obj;
	}

	// 出現時のエフェクト
	public void EffectAppear(){
		// One-shot effect; no reference is kept.
		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0840_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0841_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0844_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0843_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0845_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0842_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0847_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_LONG:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0848_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_SHORT:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0849_03", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}
	}

	// 待機中のエフェクト
	public void EffectWait(){
		GameObject obj = null;

		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0840_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0841_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0844_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0843_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0845_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0846_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0847_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_LONG:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0848_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);

				break;
			case ItemData.eItemType.BOMBTIME_SHORT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0849_00", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}

		// Kept so that WAIT can destroy it on pickup or EffectDisappear can replace it.
		mLoopEft = obj;
	}

	// 消えていくときのエフェクト
	public void EffectDisappear(){
		// ループしているエフェクトを消す
		Destroy(mLoopEft);
		mLoopEft = null;
		
		GameObject obj = null;
		
		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0840_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0841_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0844_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0843_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0845_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0846_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0847_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_LONG:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0848_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				
				break;
			case ItemData.eItemType.BOMBTIME_SHORT:
				obj = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0849_04", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}
		
		// The disappear effect takes the loop slot, so a pickup during the last 90 frames destroys
		// it.
		mLoopEft = obj;
	}

	// ゲット時のエフェクト
	public void EffectGet(){
		// One-shot effect at the item's position, played after GetItem during WAIT.
		if (mItemInfo.mItemParamList.Count > 0) {
			switch(mItemInfo.mItemParamList[0].mItemType){
			case ItemData.eItemType.LIFE_RECOVER:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0840_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.ATK_UP:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0841_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_ATK:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0844_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SPD_UP_MOVE:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0843_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.COL_UP_ATK:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0845_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.DMG_CUT:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0842_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.SP_RECOVER:
				break;
			case ItemData.eItemType.SUPERARMOR:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0847_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_LONG:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0848_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			case ItemData.eItemType.BOMBTIME_SHORT:
				App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0849_01", gameObject, ChrDefine.eJoint.J_NULL, true, false);
				break;
			default:
				break;
			}
		}
	}

	// ステータス処理
	public void StatusUpdate(){
		// Each call handles exactly one step. A transition takes effect on the next frame, except
		// where a step falls through to checks later in the same case.
		switch (mStep) {

		case eStep.DROP:
			EffectDrop();
			// The countdown shrinks by deltaTime times fps each frame, which is 1 per frame when
			// the frame rate matches fps. Starting at 30, it reaches 0 after 30 frames; the strict
			// < 0 test then passes on frame 31.
			mStartFrame = 30;
			mStep = eStep.DROPWAIT;
			break;

		case eStep.DROPWAIT:
			mStartFrame -= Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
			if (mStartFrame < 0) {
				mStep = eStep.APPEAR;
			}
			break;

		case eStep.HERALD:
			EffectHerald();
			// DELAY does not read this counter; it is only reset.
			mStartFrame = 0;
			mStep = eStep.DELAY;
			break;

		case eStep.DELAY:
			// 落下処理
			float height = transform.localPosition.y;
			// The fall is a fixed amount per frame, not scaled by time. For example, from y 2.5
			// without floating, the item reaches 0.5 after about 20 frames, and the next frame
			// computes 0.4 and clamps.
			if (mAction == eItemAction.FLOATING) {
				height -= 0.2f;
			} else {
				height -= 0.1f;
			}

			// Clamps to a rest height of 0.5. FLOATING keeps this height while moving.
			if (height < 0.5f) {
				transform.localPosition = new Vector3(transform.localPosition.x, 0.5f, transform.localPosition.z);

				if (mAction == eItemAction.FLOATING) {
					mStep = eStep.FLOATING;
				} else {
					mStep = eStep.APPEAR;
				}
			} else {
				transform.localPosition = new Vector3(transform.localPosition.x, height, transform.localPosition.z);
			}
			break;

		case eStep.FLOATING:
			bool next = false;
			Vector3 moveVec = Vector3.zero;
			Vector3 targetPos = Vector3.zero;
			
			// ターゲット取得
			if (mRelayPos.Count > mRelayStep) {
				// Relay points are visited in list order before the final destination.
				targetPos = mRelayPos[mRelayStep];
			} else {
				targetPos = mDestinatePos;
			}
			
			// トライ方向処理
			moveVec.x =  (targetPos.x - transform.localPosition.x);
			moveVec.z =  (targetPos.z - transform.localPosition.z);
			// Atan2(x, z) gives the heading from +z toward +x. A target straight along +x gives 90
			// and one along -x gives -90, which the next step turns into 270.
			float angle = Mathf.Atan2(moveVec.x, moveVec.z) * Mathf.Rad2Deg;
			
			if (angle < 0) {
				angle += 360;
			}
			
			// Turn toward the target by at most 2 degrees per frame. The second test handles the
			// wrap at 0/360, so 359 to 1 counts as a 2 degree gap and not 358. Steering is skipped
			// within the turning radius (0.1 step over 2 degrees) of the target, so the item heads
			// straight in and the arrival check below can fire.
			if (Mathf.Abs(angle - mBeforeAngle) > 2.0f
			    && (360 - Mathf.Abs(angle - mBeforeAngle)) > 2.0f
			    && moveVec.magnitude > 0.1f / (2.0f * Mathf.Deg2Rad)) {
				// Turns by the shorter way. For example, a previous heading of 350 and a target of
				// 10 give a difference of -340; its absolute value is 180 or more, so the heading
				// becomes 352 instead of 348.
				if (angle - mBeforeAngle > 0) {
					if (Mathf.Abs(angle - mBeforeAngle) < 180.0f) {
						angle = mBeforeAngle + 2.0f;
					} else {
						angle = mBeforeAngle - 2.0f;
					}
				} else {
					if (Mathf.Abs(angle - mBeforeAngle) < 180.0f) {
						angle = mBeforeAngle - 2.0f;
					} else {
						angle = mBeforeAngle + 2.0f;
					}
				}
				
				// While turning, the move vector is replaced by the clamped heading scaled to
				// length 100. The step below therefore always moves a full 0.1, and arrival cannot
				// trigger mid-turn.
				moveVec.x = Mathf.Sin(angle * Mathf.Deg2Rad) * 100;
				moveVec.z = Mathf.Cos(angle * Mathf.Deg2Rad) * 100;
			}
			
			// The chosen heading is kept whether it was clamped or taken directly from the target.
			mBeforeAngle = angle;

			
			// 距離処理。移動分を計算
			if (moveVec.magnitude > 0.1f) {
				// Scales the move to a fixed 0.1 per frame, not time-scaled. For example, a gap of
				// (3, 0, 4) becomes (0.06, 0, 0.08).
				moveVec *= 0.1f / moveVec.magnitude;
			} else {
				// A target within 0.1 counts as reached; the item snaps to it below instead of
				// stepping.
				next = true;
			}
			
			// 到着チェック
			if (next) {
				if (mRelayPos.Count > mRelayStep) {
					// Snaps to the relay point at rest height and advances the index, so the next
					// frame aims at the following point.
					transform.localPosition = new Vector3(targetPos.x, 0.5f, targetPos.z);
					mRelayStep++;
				} else {
					// The final snap uses the destination's full position, including its y.
					transform.localPosition = targetPos;
					mStep = eStep.APPEAR;
				}
			} else {
				transform.localPosition = new Vector3(transform.localPosition.x + moveVec.x, 0.5f, transform.localPosition.z + moveVec.z);
			}


			break;

		case eStep.APPEAR:
			// Removes the drop or herald effect before the one-shot appear effect and the looping
			// wait effect begin.
			Destroy(mHeraldEft);
			mHeraldEft = null;
			EffectAppear();
			EffectWait();
			mStep = eStep.WAIT;
			break;
			
			
		case eStep.WAIT:
			// The first character that passes every check, in list order, picks the item up.
			List<CharacterCore> corelist = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			foreach(CharacterCore core in corelist){
				// Active 状態でないなら次へ
				if(!core.gameObject.activeSelf ){
					continue;
				}
				// クエスト中は自プレイヤー以外は判定しない.
				if( GameInformation.isQuestMode() && ( core.mTeamId!=0 || core.mbSupport ) ){
					continue;
				}
				// 対象がNPCなら次へ
				if (core.mType >= 1000) {
					continue;
				}
				
				// 対象キャラと範囲内なら（後者はキャラをすり抜けてアイテムゲットする対策）
				if (Vector3.Distance(core.transform.position, transform.position) <= mRadius
				    && !Utility.tstFLAG(core.mAnmF , (uint)ChrDefine.eAnimSituation.BARRIER)) {
					// アイテムを獲得！
					GetItem(core);

					// ループしているエフェクトを消す
					Destroy(mLoopEft);
					mLoopEft = null;
					
					// ゲットしたときのエフェクトを発生
					EffectGet();

					mStep = eStep.GET;
					// This only leaves the character loop; the lifetime countdown below still runs
					// this frame. If mLife also reaches zero now, DESTROY replaces GET.
					break;
				}
			}
			
			if (mLife > 0) {
				mLife -= Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
				// For example, with mLife 300, the disappear effect starts once it falls to 90 or
				// below, and only once because of mDisappear. The item is removed when mLife
				// reaches 0 or below.
				if (mLife <= 0) {
					mStep = eStep.DESTROY;
				} else if (mLife <= 90 && !mDisappear) {
					// 消えるタイミングになったら消えるエフェクトを発生
					EffectDisappear();
					mDisappear = true;
				}
			}
			
			break;

		case eStep.GET:
			mEndFrame -= Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;
			// GetItem sets 10, so at one unit per frame DESTROY follows after about 10 frames.
			if (mEndFrame <= 0) {
				mStep = eStep.DESTROY;
			}
			break;

		case eStep.DESTROY:
			// Destroy is deferred, so this runs at most once before the object is gone.
			Kill();
			break;
			
		default:
			break;
		}
	}

	// アイテム獲得可能かを返す.
	public bool IsGetable(){
		// True only during WAIT, the only step in which pickups are checked.
		return( mStep == eStep.WAIT );
	}
}
