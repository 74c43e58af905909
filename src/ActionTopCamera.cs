/*
 * Drives a top-view action camera. Each LateUpdate it takes the player's CharacterCore from
 * ActionSystem, and Apply then poses the transform for CamMode: normal follow with a lock-on
 * target camera, quest, queued cut-ins, animation-driven drama clips, or a manually driven debug
 * view. Other systems switch modes through request methods such as StartCutinCamera, ReqCamera and
 * StartDemoCamera, which store the previous mode in the nested helper objects so the camera can
 * return to it. Apply detects a mode change by comparing CamMode with CamModeOld, runs the old
 * helper's End and the new helper's Begin, and picks snap or easing for that frame. Update
 * advances drama playback before LateUpdate applies poses, and nothing runs until ActionSystem has
 * loaded and holds at least one character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App;

/// <summary>
/// アクションカメラ
/// </summary>
public class ActionTopCamera : ActionCamera {
	[HeaderAttribute("<< ActionTopCamera >>")]
	public CharacterCore TargetCore;
	/// <summary>
	/// Set through bWarp. On the next Apply without a mode change it forces one snapping frame and
	/// is then cleared.
	/// </summary>
	private bool mbWarp;
	private bool mbEntryCam;
	private bool mbGameSet;
	private bool mbGameSetCam;
	private bool mbGameSetReset;
	private bool mbCharacterChange;
	/// <summary>
	/// Upper bound that clampDist uses for every distance set through SetDist or SetAutoDistance;
	/// it is also copied into the cut-in helper's FocusInWait when an entry starts.
	/// </summary>
	public float CAM_DISTMAX;
	public Vector3 CAM_DEFPOS;
	private float FOV_MAX = 50f;
	private float DIST_SLIDER_MIN = 10f;
	private float DIST_SLIDER_MAX = (29.5f);
	private string[] dramaAnimCheck;
	private GameObject subCamera;

	public bool bWarp {
		set {
			mbWarp = value;
		}
		get {
			return mbWarp;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {

		// Runs the base ActionCamera setup for the Top type before Start touches baseParam and
		// mBaseCamera.
		Init( ActionCamera.eType.Top );
		
		// An empty scene object is created on wake-up and kept in subCamera.
		subCamera = new GameObject("SubCamera");
	}

	void OnDestroy() {
	}

	// Use this for initialization
	void Start () {
		// Clears the game-set state, sets mPlayerNo to -1 and restores the base field of view, so
		// each run begins in a plain follow state.
		mbWarp = false;
		mbGameSet = false;
		mbGameSetCam = false;
		mbDeadRejection = false;
		mAliveCnt = 0;
		mPlayerNo = -1;
		mBaseCamera.fieldOfView = baseParam.FOV_BASE;

		DemoCameraData = new GameObject("DemoCameraData");
		// The fixed time step is kept as a frame time. GetInterRate and GetLinearInterTimeRate
		// fall back to it when Time.deltaTime is zero, and GetInterTimeRate always uses it.
		DeltaTime = Time.fixedDeltaTime;
		dramaCam.Init();

		// Quest mode drops the view offset (CameraPosOffset is zero), while other play copies
		// baseParam.CameraPosOffset. CamModeOld is then matched so the first Apply sees no mode
		// change.
		if (GameInformation.isQuestMode()) {
			CamMode = CAMERA_MODE.QUEST;
			CameraPosOffset = Vector3.zero;
		} else {
			CamMode = CAMERA_MODE.NORMAL;
			CameraPosOffset = baseParam.CameraPosOffset;
		}
		CamModeOld = CamMode;
	}

	// Update is called once per frame
	void Update () {

		// Same four guards as LateUpdate: do nothing until ActionSystem exists, has finished
		// loading and lists at least one character core.
		if ( !App.LocalSystem<ActionSystem>.isInstance() ) { return; }
		if ( !App.LocalSystem<ActionSystem>.Instance.bLoadSetup ) { return; }
		if ( App.LocalSystem<ActionSystem>.Instance.GetChrCoreList() == null ) { return; }
		if ( App.LocalSystem<ActionSystem>.Instance.GetChrCoreList().Count <= 0 ) { return; }

		// mPlaneObj.Start runs before the pause check, so it is called on paused frames too.
		mPlaneObj.Start();
		if ( GetPause() ) {
			return;
		}
		// Drama requests and animation syncing are handled here in Update, before
		// DemoCamera.Update and before LateUpdate reads the clip pose.
		if ( CamMode == CAMERA_MODE.DRAMA ) {
			UpdateDrama();
		}
		DemoCamera.Update();
	}

	void LateUpdate () {
		if (!App.LocalSystem<ActionSystem>.isInstance()) { return; }
		if (!App.LocalSystem<ActionSystem>.Instance.bLoadSetup) { return; }
		if (App.LocalSystem<ActionSystem>.Instance.GetChrCoreList() == null) { return; }
		if (App.LocalSystem<ActionSystem>.Instance.GetChrCoreList().Count <= 0) { return; }

		if (GetPause()) {
			return;
		}
		// ターゲットのセット
		DemoCamera.LateUpdate();
		// With no TargetCore, the character at CharacterSystem.mPlayerNo is taken once it reports
		// mbSetUpEnd. Until then the field is cleared again and the frame ends, so Apply never
		// runs on a character still being set up. An index at or past the end of the list also
		// ends the frame.
		if ( TargetCore == null )
		{
			List<CharacterCore> mlist = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			if (mlist != null)
			{
				if (CharacterSystem.mPlayerNo < mlist.Count)
				{
					TargetCore = mlist[ CharacterSystem.mPlayerNo ];
					if ( TargetCore == null )
					{
						return;
					}
					if ( !TargetCore.mbSetUpEnd )
					{
						TargetCore = null;
						return;
					}
				}
				else
				{
					return;
				}
			}
		} else if (mbGameSetReset) {
			// After a game-set reset the camera re-targets the player character only while it is
			// alive, and turns baseParam.Direction to the character's yaw. The flag stays raised,
			// retrying every frame, until the player is alive.
			List<CharacterCore> mlist = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			if ( mlist != null )
			{
				CharacterCore chrCore = mlist[ CharacterSystem.mPlayerNo ];
				if ( !chrCore.isDead( false ) )
				{
					TargetCore = chrCore;
					_target = TargetCore.transform;
					baseParam.Direction = _target.rotation.eulerAngles.y;
					mbGameSetReset = false;
				}
			}
		} else {
			// A pending changeCharacter request is handled the same way but keeps the current
			// direction; it waits while the player character is dead.
			if (mbCharacterChange) {
				List<CharacterCore> mlist = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
				if ( mlist != null )
				{
					CharacterCore chrCore = mlist[ CharacterSystem.mPlayerNo ];
					if ( !chrCore.isDead( false ) )
					{
						TargetCore = chrCore;
						_target = TargetCore.transform;
						mbCharacterChange = false;
					}
				}
			}
		}

		// ターゲット存在チェック
		if ( TargetCore != null )
		{
			// 最初のターゲット設定
			if ( _target == null )
			{
				// First frame with a target: direction goes to 0 and Apply(true) snaps the camera
				// instead of easing from its old pose. SetDistSlider only returns baseParam.Dist
				// and changes nothing.
				_target = TargetCore.transform;
				baseParam.Direction = 0.0f;
				SetDistSlider(0.75f, baseParam);
				if ( _target != null )
				{
					// カメラ移動計算
					Apply(true);
					UpdateDitherFade();
				}
			}
			else
			{
				// Normal frames ease toward the target, then the dither fade check runs against
				// the new camera position.
				Apply();

				// ディザフェードの更新
				UpdateDitherFade();
			}
		}
	}

	#region ユーティリティ
	/// <summary>
	/// 原点からの位置を取得
	/// </summary>
	private Vector3 GetPos( Transform trans, bool enablePosY = false )
	{
		// Returns the transform's world position. Unless enablePosY is set, y is forced to 0 so
		// the camera tracks the ground point. Example: (3, 2, 5) becomes (3, 0, 5).
		if (enablePosY)
		{
			return new Vector3(trans.position.x, trans.position.y, trans.position.z);
		}
		return new Vector3(trans.position.x, 0.0f, trans.position.z);
	}

	/// <summary>
	/// オフセット込みの位置を取得
	/// </summary>
	public Vector3 GetPos()
	{
		// Returns the ground point (y = 0) of the current look target, or the origin when there is
		// none. DbgCamera.Begin builds its center from this.
		if ( _target == null )
		{
			return Vector3.zero;
		}
		return GetPos( _target );
	}


	/// <summary>
	/// 一時停止中か
	/// </summary>
	private bool GetPause()
	{
		// クエスト中or一時停止中のみスキップ
		if ( CamMode == CAMERA_MODE.NORMAL || CamMode == CAMERA_MODE.QUEST )
		{
			// NORMAL, QUEST and DEBUG modes never report a pause, so only CUTIN and DRAMA frames
			// can be skipped.
			return false;
		}
		else if ( CamMode == CAMERA_MODE.DEBUG )
		{
			return false;
		}
		// ポーズ中はスキップ
		else if ( PauseBase.GetPause() || 
			(App.LocalSystem<ActionSystem>.Instance.getSystemRate( 0 ) <= float.Epsilon && !App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbHitStopOnlyParty)
			|| PadCore.GetSyncPause() 
		)
		{
			// CUTIN and DRAMA frames stop while PauseBase or the pad sync pause is active. They
			// also stop while system rate 0 is at or below float.Epsilon, unless the game
			// parameters limit hit stop to the party.
			return true;
		}
		return false;
	}

	#endregion ユーティリティ

	#region リクエスト
	/// <summary>
	/// 初手のステージ設定
	/// </summary>
	/// <param name="stageNo"></param>
	public void InitStage( int stageNo )
	{
	}
	#endregion リクエスト

	#region ターゲット処理
	/// <summary>
	/// ターゲットを変更
	/// </summary>
	public void ChangeTransformTarget(CharacterCore target)
	{
		// Only swaps the character. The look transform _target stays until ChangeTarget is called,
		// which is why ReqWinnerCamera and ReqFinishCamera follow this with ChangeTarget(null).
		TargetCore = target;
	}

	/// <summary>
	/// カメラのターゲット変更
	/// 入力なしで元に戻す
	/// </summary>
	public void ChangeTarget( GameObject target = null )
	{
		// A null argument returns the look target to TargetCore's transform, so TargetCore must be
		// set in that case. A GameObject makes the camera look at that object instead, as cut-ins
		// and demo clips do.
		if ( target == null )
		{
			_target = TargetCore.transform;
		}
		else
		{
			_target = target.transform;
		}
	}
	#endregion ターゲット処理

	#region カメラ状態処理
	// カメラ内判定押し出し処理
	public void GetViewportToWorldPoint( float z, out Vector3 lTop, out Vector3 rDown, bool zAbs = false )
	{
		// Distance along the view axis is the camera's negated local z plus z, or -z alone when
		// zAbs is set. Example: local z -20 and z 0 give 20.
		float camDist = -transform.localPosition.z + z;
		if (zAbs)
		{
			camDist = -z;	// Absだったらz値をそのまま入れる
		}
		// The z component of forward scaled by that distance becomes the viewport depth. Example:
		// forward (0, -0.71, 0.71) and distance 20 give a depth of about 14.2.
		Vector3 camZoomVec = transform.forward * camDist; // カメラ(forwardベクトル)*distで位置算出
		// lTop receives viewport corner (0, 0) and rDown corner (1, 1), both at that depth.
		lTop = mBaseCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, camZoomVec.z ) );
		rDown = mBaseCamera.ViewportToWorldPoint( new Vector3( 1f, 1f, camZoomVec.z ) );
	}

	public bool IsCameraInside( Vector3 pos, float OffsX = 0f, float OffsY = 0f )
	{
		Vector3 lTop, rDown;
		GetViewportToWorldPoint( 0f, out lTop, out rDown );

		// pos counts as inside when it lies between the corners from GetViewportToWorldPoint(0),
		// narrowed by OffsX on each side in x and by OffsY in y. The z of pos is not checked.
		if ( pos.x < lTop.x + OffsX) return false;
		if (pos.x > rDown.x - OffsX) return false;
		if (pos.y < lTop.y + OffsY) return false;
		if (pos.y > rDown.y - OffsY) return false;

		return true;
	}

	#endregion カメラ状態処理

	#region 演出
	/// <summary>
	/// 登場カメラセット
	/// カメラ計算はSetUpEndできた時なのでここでできない
	/// </summary>
	public void SetEntryCamera(bool bExec = true, GameObject target = null)
	{
		// Only switches the look target and stores the flag; the pose is computed later, after the
		// character finishes setup.
		ChangeTarget(target);
		mbEntryCam = bExec;
	}

	public float SetEntryDemoCamera(CharacterCore chr)
	{
		// Plays demo clip 1 in the character's own camera slot, hiding other characters and
		// effects as StartDemoCamera does. It then hides stage parts through StageDispControl and
		// returns the clip length for that slot, so the caller can time the entry.
		StartDemoCamera(chr, chr.mCameraPlayerNo, 1, false);
		App.LocalSystem<ActionSystem>.Instance.StageDispControl(false, "_Demo_Off", false, false);
		mbEntryCam = true;
		return GetDramaLength(-1, false);
	}

	public void EndEntryDemoCamera(CharacterCore chr)
	{
		// EndDemoCamera restores the characters and effects. StageDispControl is called with the
		// same arguments as at the start.
		EndDemoCamera(chr);
		App.LocalSystem<ActionSystem>.Instance.StageDispControl(false, "_Demo_Off", false, false);
		mbEntryCam = false;
	}

	/// <summary>
	/// カットインカメラの発動
	/// </summary>
	public void StartCutinCamera(GameObject target, Vector3 pos, float rate = 1.0f, float focusIn = 0.25f, float focus = 0.25f, float focusOut = 0.15f)
	{
		// カットイン用カメラが同時発動しないように別枠に
		// カットイン用探索メソッドでひっかかるのを回避
		if (cutCam.CheckGameObject(target))
		{
			// A target already in the queue is ignored, so one object never holds two cut-in
			// entries.
			return;
		}
		// カットでない場でのカットイン
		if (!IsCutinLimit(target.transform.position))
		{
			// IsCutinLimit returns true, so this check lets every position through.
			return;
		}

		// Entries queue in order and ApplyCutin plays them one at a time. OldMode is stored only
		// on the first request, so after a chain of cut-ins the camera returns to the mode that
		// was active before the first one.
		cutCam.AddGameObject(target, pos, rate, focusIn, focus, focusOut);
		if (CamMode != CAMERA_MODE.CUTIN)
		{
			cutCam.OldMode = CamMode;
		}
		CamMode = CAMERA_MODE.CUTIN;
	}

	public void EndCutinCamera(GameObject target)
	{
		// Only an entry that has started is flagged for ending; CutinEnd removes it on the next
		// cut-in frame. An entry still waiting in the queue is left alone and will still play.
		CutinCameraParameter obj = cutCam.GetGameObject(target);
		if (obj != null)
		{
			if (obj.Start)
			{
				obj.EndReq = true;
			}
		}
	}

	public void StartDemoCutinCamera(GameObject target, int skill = 0)
	{
		// Maps the skill level to a demo camera slot: 0 or negative gives 1, exactly 2 gives 3,
		// and any other positive value gives 2 (1 → 2, 3 → 2). The character's mType is used as
		// the clip number.
		int no = 1;
		if(skill == 2) {
			no = 3;
		} else { 
			if(skill > 0) {
				no = 2;
			} 
		}
		// Objects without a CharacterCore are ignored.
		CharacterCore chr = target.GetComponent<CharacterCore>();
		if (chr != null)
		{
			StartDemoCamera(chr, no, chr.mType);
		}
	}
	public void EndDemoCutinCamera(GameObject target)
	{
		CharacterCore chr = target.GetComponent<CharacterCore>();
		if (chr != null)
		{
			EndDemoCamera(chr);
		}
	}

	/// <summary>
	/// モーションビューワでキャラ情報をデモ用のカメラクリップに
	/// 呼んだ後にリクエストしないとBothがおかしくなる
	/// </summary>
	public void StartDemoCamera(CharacterCore chr, int no, int animNo, bool isStartPos = false, bool isOther = false, bool isShadow = false)
	{
		// 勝者ポーズ中

		if (dramaCam.ReqGObj != null)
		{
			// Only one demo request at a time. A second call while ReqGObj is set, or any call
			// during a cut-in, is ignored.
			return;
		}
		if (CamMode == CAMERA_MODE.CUTIN)
		{
			return;
		}
		ChangeTarget(chr.gameObject);
		// The character's yaw is passed as the clip direction, so ApplyDrama turns the clip to the
		// way the character faces. ApplyDrama checks completion only while ReqGObj is null, so
		// this clip ends through EndDemoCamera.
		ReqCamera(no, animNo, chr.transform.rotation.eulerAngles.y, true);
		dramaCam.isTargetSync = true;
		dramaCam.ReqGObj = chr.gameObject;
		chr.setBoundsLocal(100f, false, null);
		// Freezes the character's position at request time. ApplyDrama uses it instead of the live
		// position when isStartPos is set.
		dramaCam.dramaStartPos = chr.transform.position;	// セットアップでないのでWorldで返してくれるはず
		dramaCam.isStartPos = isStartPos;
		dramaCam.isOther = isOther;
		// Unless isOther is set, every other character moves to the Water layer with its whole
		// hierarchy, gets a flag in mNo2F and has its position saved. Effects, common items and
		// shots are hidden from mBaseCamera. EndDemoCamera undoes each of these.
		if (!dramaCam.isOther)
		{
			// キャラを見やすくする
			List<CharacterCore> coreList = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			for (int i = 0; i < coreList.Count; i++)
			{
				if (coreList[i] == chr)
				{
					chr.isShadow = isShadow;
					Utility.orFLAG(ref coreList[i].mNo2F, 0x08000000U);     // シャドウなしで描画
				}
				else
				{
					// GetComponentsInChildren includes the root transform, so the character object
					// itself changes layer as well.
					Transform[] childs = coreList[i].GetComponentsInChildren<Transform>();
					foreach (var child in childs)
					{
						child.gameObject.layer = App.ObjectLayer.Water;
					}
					Utility.orFLAG(ref coreList[i].mNo2F, 0x00400000U);
					coreList[i].SavePosition(coreList[i].transform.position, false);
				}
			}

			// エフェクトを非表示に
			// ユニークなエフェクトも非表示に

			App.LocalSystem<EffectSystem>.Instance.SetCmnEffectVisible(mBaseCamera, false);
			App.LocalSystem<EffectSystem>.Instance.SetExEffectVisible(mBaseCamera, false);
			App.LocalSystem<ItemSystem>.Instance.SetCmnVisible(mBaseCamera, false);

			// 衝突のON/OFF
			App.LocalSystem<ActionSystem>.Instance.StartDemoCutinCamera();

			// ショット
			App.LocalSystem<ShotSystem>.Instance.SetVisible(chr, mBaseCamera, false);
		}
	}

	/// <summary>
	/// 特定クリップの終了
	/// </summary>
	public void EndDemoCamera(CharacterCore chr)
	{
		if (dramaCam.ReqGObj == null)
		{
			return;
		}
		// The argument is replaced by the requesting character, so callers may pass null, as
		// ReqFinishCamera does.
		chr = dramaCam.ReqGObj.GetComponent<CharacterCore>();
		dramaCam.ReqGObj = null;
		// Restoring the saved mode lets the next Apply see the change and run dramaCam.End, which
		// puts back the rotation and field of view.
		CamMode = dramaCam.OldMode;
		chr.setBoundsLocal(100f, true, null);
		if (!dramaCam.isOther)
		{
			// キャラを見やすくする
			List<CharacterCore> coreList = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList();
			for (int i = 0; i < coreList.Count; i++)
			{
				if (coreList[i] == chr)
				{
					chr.isShadow = true;
					Utility.clrFLAG(ref coreList[i].mNo2F, 0x08000000U);
				}
				else
				{
					Transform[] childs = coreList[i].GetComponentsInChildren<Transform>();
					foreach (var child in childs)
					{
						// Other characters go to the Character layer, whatever layer they had
						// before, and their saved positions are released with
						// SavePosition(Vector3.zero, true).
						child.gameObject.layer = App.ObjectLayer.Character;
					}
					Utility.clrFLAG(ref coreList[i].mNo2F, 0x00400000U);
					coreList[i].SavePosition(Vector3.zero, true);
				}
			}

			// エフェクトを表示に

			App.LocalSystem<EffectSystem>.Instance.SetCmnEffectVisible(mBaseCamera, true);
			App.LocalSystem<EffectSystem>.Instance.SetExEffectVisible(mBaseCamera, true);
			App.LocalSystem<ItemSystem>.Instance.SetCmnVisible(mBaseCamera, true);

			// 衝突のON/OFF
			App.LocalSystem<ActionSystem>.Instance.EndDemoCutinCamera();

			// ショット
			App.LocalSystem<ShotSystem>.Instance.SetVisible(chr, mBaseCamera, true);
		}
	}

	public bool IsCutinLimit(Vector3 pos)
	{
		return true;
	}
	#endregion 演出

	#region 各カメラ処理
	/// <summary>
	/// サブカメラのデプスをリセットする
	/// </summary>
	public void ResetSubPlayerCamera()
	{
		// Every registered sub player camera gets depth 1.
		foreach(var cam in subPlayerCamera)
		{
			cam.mBaseCamera.depth = 1;
		}
	}
	#endregion 各カメラ処理

	#region ターゲット強制処理
	public bool IsTarget(CharacterCore core)
	{
		// Compares by mUniqueId, so a different CharacterCore instance with the same id also
		// matches. TargetCore must be set.
		if(TargetCore.mUniqueId == core.mUniqueId)
		{
			return true;
		}
		return false;
	}
	#endregion ターゲット強制処理


	#region デモ用

	public float GetDramaLength(int type, bool isState = true)
	{
		if (DemoCamera != null)
		{
			// A negative type means the clip last requested through ReqCamera. The length comes
			// from DemoCamera for the current player slot, and 0 is returned when there is no
			// DemoCamera.
			if (type < 0)
			{
				type = dramaCam.AnimNo;
			}
			return DemoCamera.GetLength(type, (int)dramaCam.PlayerNo, isState);
		}
		return 0.0f;
	}

	public void ReqCamera(int no, int animNo, float direction, bool isCompleteEnd = true)
	{
		// Cut-ins take priority: a drama request during CUTIN is dropped.
		if (CamMode == CAMERA_MODE.CUTIN)
		{
			return;
		}
		// Fills in the drama state. bPlay is a one-shot request that UpdateDrama turns into
		// DemoCamera.PlayDemo on the next Update. OldMode is kept from the first request, so
		// chained requests return to the mode in use before the first drama.
		dramaCam.PlayerNo = (DramaCameraDefine.ePLAYER)no;
		dramaCam.AnimNo = animNo;
		dramaCam.isCompleteEnd = isCompleteEnd;
		dramaCam.bPlay = true;
		dramaCam.Direction = direction;
		if (CamMode != CAMERA_MODE.DRAMA)
		{
			dramaCam.OldMode = CamMode;
		}
		CamMode = CAMERA_MODE.DRAMA;
	}

	public void ReqWinnerCamera(CharacterCore chr, float direction)
	{
		// Slot 0 with the character's mType as the clip, no completion end and no animation sync.
		// The clip runs until the character raises the mPrgF bit that ApplyDrama checks, or until
		// the mode is changed from outside.
		ReqCamera(0, chr.mType, direction, false);
		dramaCam.isTargetSync = false;
		ChangeTransformTarget(chr);
		ChangeTarget(null);
	}

	public void ReqFinishCamera(CharacterCore winner = null)
	{
		// UI objects hidden in quest mode when the match finishes.
		string[] UIList = 
		{
			"UI_layout_pro",
			"player_Mark",
			"UI_layout_popup_pause",
			"UI_layout_cmn_fade",
		};

		// Any running demo clip is closed first, restoring characters and effects.
		EndDemoCamera(null);
		if (GameInformation.isQuestMode())
		{
			// クエスト

			App.LocalSystem<UISystem>.Instance.SetActiveUI(UIList, false);

			// 勝者がいる場合カメラ演出初期化
			if (winner != null)
			{
				ReqWinnerCamera(winner, 0);
			}
		}
		else
		{
			// 対戦

			CharacterCore chr = null;
			// Versus: counts the living characters and keeps the last one seen. Only when exactly
			// one is alive does the camera turn to it and mark the game as set; with two or more
			// alive nothing changes.
			mAliveCnt = 0;
			foreach (CharacterCore core in App.LocalSystem<ActionSystem>.Instance.GetChrCoreList())
			{
				if (!core.isDead( false ))
				{
					chr = core;
					++mAliveCnt;
				}
			}
			if (mAliveCnt == 1)
			{
				ChangeTransformTarget(chr);
				ChangeTarget(null);
				mbGameSet = true;
				mbDeadRejection = true;
			}
		}
	}
	#endregion デモ用

	#region カメラ計算
	/// <summary>
	/// 適用
	/// </summary>
	private void Apply( bool bStart = false )
	{
		// On a mode change, the old mode's helper End restores what its Begin saved, then the new
		// mode's Begin runs. bStart makes this frame snap to the new pose, except when leaving or
		// entering CUTIN, whose own timers handle the move. Leaving CUTIN or DRAMA also points the
		// camera back at TargetCore.
		if ( CamModeOld != CamMode )
		{
			bStart = true;
			// 終了処理
			if ( CamModeOld == CAMERA_MODE.CUTIN )
			{
				cutCam.End( this );

				// ターゲットをニュートラルに
				ChangeTarget();
				bStart = false;
			}
			else if ( CamModeOld == CAMERA_MODE.DRAMA )
			{
				dramaCam.End( this );

				// ターゲットをニュートラルに
				ChangeTarget();
			}
			else if ( CamModeOld == CAMERA_MODE.DEBUG )
			{
				dbgCam.End( this );
			}

			// 開始処理
			if ( CamMode == CAMERA_MODE.CUTIN )
			{
				cutCam.Begin( this );
				bStart = false;
			}
			else if ( CamMode == CAMERA_MODE.DRAMA )
			{
				dramaCam.Begin( this );
			}
			else if ( CamMode == CAMERA_MODE.DEBUG )
			{
				dbgCam.Begin( this );
			}

			// Because CamModeOld is stored here, End and Begin run once per change, comparing only
			// the old mode and the current one even if CamMode changed several times in between.
			CamModeOld = CamMode;
		}
		// モードが上記で変わっていなくてもワープ命令が来た場合はスルー
		else if ( mbWarp )
		{
			// A warp request gives one snapping frame and is then cleared.
			bStart = true;
			mbWarp = false;
		}
		// inter is always 1. centerInter is CenterInterRate on normal frames and 1 on snap frames,
		// so the center either closes part of the gap or jumps. Example: with the default 0.5, a
		// gap of 4 shrinks to 2 after one frame.
		float inter = 1.0f;
		float centerInter = 1.0f;
		if ( !bStart )
		{
			centerInter = CenterInterRate;
		}
		switch ( CamMode )
		{
			case CAMERA_MODE.NORMAL:
				ApplyNormal( inter, centerInter );
				break;
			case CAMERA_MODE.QUEST:
				ApplyQuest( inter, centerInter );
				break;
			case CAMERA_MODE.CUTIN:
				ApplyCutin( inter, centerInter );
				break;
			case CAMERA_MODE.DRAMA:
				ApplyDrama( inter, centerInter );
				break;
			case CAMERA_MODE.DEBUG:
				ApplyDebug( inter, centerInter );
				break;
		}

	}

	/// <summary>
	/// キャラ被り防止のためのライン引き
	/// </summary>
	private void UpdateDitherFade()
	{
		// Casts from the target toward the camera against floor, wall and object layers. Every hit
		// that carries DitherFadeAnm gets ChangeCulling, once per frame.
		Vector3 dir = mBaseCamera.transform.position - _target.transform.position;
		Ray ray = new Ray(_target.transform.position, dir);
		int layerMask = App.ObjectLayerMask.FillFloor | App.ObjectLayerMask.FillWall | App.ObjectLayerMask.FillObject;
		RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, layerMask);
		for (int i = 0; i < hits.Length; ++i)
		{
			DitherFadeAnm dfa = hits[i].transform.GetComponent<DitherFadeAnm>();
			if (dfa != null)
			{
				dfa.ChangeCulling();
			}
		}
	}

	/// <summary>
	/// 一フレームの補間率取得
	/// </summary>
	private float GetInterRate( float speed )
	{
		// Returns deltaTime × speed capped at 1; a zero deltaTime falls back to DeltaTime.
		// Example: deltaTime 0.016 and speed 5 give 0.08.
		float speedTime = Time.deltaTime;
		// エディタ中pauseだとDetlaTimeが0のためカメラがイカれる（wait中の時間が加算される）。
		// その対策としてここだけ何らかの値がないと動かないため、初期化の値で代用
		if ( speedTime == 0.0f )
		{
			speedTime = DeltaTime;
		}
		float interRate = speedTime * speed;
		if ( interRate > 1.0f )
		{
			interRate = 1.0f;
		}
		return interRate;
	}

	/// <summary>
	/// 継続時間に沿った補正（速度補正が強い）
	/// </summary>
	private float GetInterTimeRate( float time, float interRate = 1.0f )
	{
		// Scales the remaining time by interRate and works out to 2 × DeltaTime / (time +
		// DeltaTime), capped at 1, so the rate grows as the remaining time shrinks. Example: with
		// DeltaTime 0.02, time 0.25 gives about 0.148 and time 0.02 gives 1. ApplyCutin calls it
		// only while the remaining time is positive.
		time *= interRate;
		float speed = time * ( time + DeltaTime ) * 0.5f;
		float ret = DeltaTime / speed * time;
		if ( ret > 1.0f )
		{
			ret = 1.0f;
		}
		return ret;
	}

	/// <summary>
	/// 継続時間に沿った線形補正
	/// </summary>
	private float GetLinearInterTimeRate(float time)
	{
		float speedTime = Time.deltaTime;
		// エディタ中pauseだとDetlaTimeが0のためカメラがイカれる（wait中の時間が加算される）。
		// その対策としてここだけ何らかの値がないと動かないため、初期化の値で代用
		if (speedTime == 0.0f)
		{
			speedTime = DeltaTime;
		}
		// Fraction of the remaining time this frame covers, capped at 1. Example: deltaTime 0.016
		// with 0.25 s left gives 0.064; once less than one frame remains it is 1.
		float ret = speedTime / time;
		if (ret > 1.0f)
		{
			ret = 1.0f;
		}
		return ret;
	}

	private float GetLerp( float src, float target, float inter )
	{
		// Moves src toward target by the fraction inter. Gaps under 0.0001 snap to target, so
		// repeated easing ends exactly on it. Example: src 10, target 20, inter 0.3 gives 13.
		float diff = target - src;
		// 差の絶対値が小さいときは補間しない
		if ( Mathf.Abs( diff ) < 0.0001f )
		{
			return target;
		}
		return src + diff * inter;
	}

	private Vector3 GetLerp( Vector3 src, Vector3 target, float inter )
	{
		// Works per component, so each axis snaps on its own.
		return new Vector3( GetLerp( src.x, target.x, inter ), GetLerp( src.y, target.y, inter ), GetLerp( src.z, target.z, inter ) );
	}

	#region 距離
	public float GetDist( BaseParameter param = null )
	{
		if ( param == null )
		{
			param = baseParam;
		}
		return param.Dist;
	}

	public float GetOldDist( BaseParameter param = null )
	{
		if ( param == null )
		{
			param = baseParam;
		}
		return param.OldDistance;
	}

	private float clampDist(float dist)
	{
		// Keeps distances within [1, CAM_DISTMAX], checking the upper bound first. Example with
		// CAM_DISTMAX 30: 45 becomes 30 and 0.5 becomes 1.
		if ( dist > CAM_DISTMAX )
		{
			dist = CAM_DISTMAX;
		}
		else if ( dist < 1.0f )
		{
			dist = 1.0f;
		}
		return dist;
	}

	public float SetDist( float dist, BaseParameter param = null, bool bSet = true )
	{
		if ( param == null )
		{
			param = baseParam;
		}
		dist = clampDist( dist );

		// With bSet false the clamped value is only returned. Otherwise the previous Dist is
		// stored in OldDistance before it is overwritten.
		if ( bSet )
		{
			param.OldDistance = param.Dist;
			param.Dist = dist;
		}
		return dist;
	}

	public float SetDistSlider(float val, BaseParameter param = null)
	{
		return baseParam.Dist;
	}

	public float GetDistSlider( BaseParameter param = null )
	{
		return baseParam.Dist;
	}

	public bool isAutoDistance()
	{
		return baseParam.AutoDistance;
	}

	public void SetAutoDistance( float inter, float dist )
	{
		// Starts easing toward a clamped distance; a non-positive inter keeps the previous
		// DistanceInterRate. calcAutoDistance does the stepping each frame from UpdateNormal and
		// UpdateTargetCamera.
		baseParam.AutoDistance = true;
		if ( inter > 0.0f )
		{
			baseParam.DistanceInterRate = inter;
		}
		baseParam.TargetDistance = clampDist( dist );
		baseParam.OldDistance = baseParam.Dist;
	}

	private void calcAutoDistance( BaseParameter param )
	{
		// Each call moves Dist by the remaining gap times DistanceInterRate, at least 0.01 in
		// size, and lands exactly on TargetDistance once within 0.01. Example: Dist 20, target 15,
		// rate 0.1 gives 19.5, then 19.05. A rate of 0 leaves AutoDistance raised but inactive.
		if ( param.AutoDistance && param.DistanceInterRate > 0.0f )
		{
			const float limit = 0.01f;
			float sa = param.TargetDistance - param.Dist;
			if ( Mathf.Abs( sa ) < limit )
			{
				param.AutoDistance = false;
				param.Dist = param.TargetDistance;
			}
			else
			{
				sa *= param.DistanceInterRate;
				if ( sa < 0.0f )
				{
					if ( sa > -limit )
					{
						sa = -limit;
					}
				}
				else if ( sa < limit )
				{
					sa = limit;
				}
				param.Dist += sa;
			}
		}
	}
	#endregion 距離

	#region 水平角
	/// <summary>
	/// 方角を設定
	/// 左方向が正
	/// </summary>
	public void SetBaseDirection( float direction )
	{
		// The previous value is kept in OldDirection. Direction is in degrees and is applied as a
		// rotation about world up in UpdateNormal.
		baseParam.OldDirection = baseParam.Direction;
		baseParam.Direction = direction;
	}

	/// <summary>
	/// 方角を取得
	/// </summary>
	public float GetBaseDirection()
	{
		return baseParam.Direction;
	}

	/// <summary>
	/// 今までの方向を取得
	/// </summary>
	public float GetBaseOldDirection()
	{
		return baseParam.OldDirection;
	}

	public bool isAutoDirection()
	{
		return baseParam.AutoDirection;
	}

	public void SetAutoDirection( float inter, float direction )
	{
		baseParam.AutoDirection = true;
		if ( inter > 0.0f )
		{
			baseParam.DirectionInterRate = inter;
		}
		baseParam.TargetDirection = direction;
		baseParam.OldDirection = baseParam.Direction;
	}

	public void SetAutoDirection( float inter, GameObject from, GameObject to )
	{
		baseParam.AutoDirection = true;
		if ( inter > 0.0f )
		{
			baseParam.DirectionInterRate = inter;
		}
		// Yaw in degrees from the horizontal offset between the two objects: 0 along +z, 90 along
		// +x. Example: from (0, 0, 0) to (1, 0, 1) gives 45.
		float directionTarget = Mathf.Atan2( to.transform.position.x - from.transform.position.x, to.transform.position.z - from.transform.position.z ) * Mathf.Rad2Deg;
		baseParam.TargetDirection = directionTarget;
		baseParam.OldDirection = baseParam.Direction;
	}
	
	private void calcAutoDirection( BaseParameter param )
	{
		// Same stepping as calcAutoDistance, but in degrees with a 1-degree limit, using the value
		// returned by Utility.GetDiffAngle. Example: a difference of 30 at rate 0.5 moves
		// Direction by 15 this call. A rate of 1 moves by the whole difference at once.
		if ( param.AutoDirection && param.DirectionInterRate > 0.0f )
		{
			const float limit = 1.0f;
			float sa = Utility.GetDiffAngle( param.TargetDirection, param.Direction, false );
			if ( Mathf.Abs( sa ) < limit )
			{
				param.AutoDirection = false;
				param.Direction = param.TargetDirection;
			}
			else
			{
				sa *= param.DirectionInterRate;
				if ( sa < 0.0f )
				{
					if ( sa > -limit )
					{
						sa = -limit;
					}
				}
				else if ( sa < limit )
				{
					sa = limit;
				}
				param.Direction += sa;
			}
		}
	}
	#endregion 水平角

	#region シェイク
	/// <summary>
	/// 揺れを追加
	/// </summary>
	private void SetShake()
	{
		// Adds the shake offset on top of the position the mode has just computed.
		if ( shake_cs.IsShake() )
		{
			Vector3 rand = shake_cs.GetRandomShake();
			transform.position = new Vector3( transform.position.x + rand.x, transform.position.y + rand.y, transform.position.z + rand.z );
		}
	}
	#endregion シェイク

	#region カメラ位置計算
	/// <summary>
	/// カメラ距離から座標計算
	/// </summary>
	public Vector3 GetCameraPosition( float dist, float angleDist )
	{
		// Offset in the pivot's frame: height angleDist and dist behind along -z. UpdateNormal
		// then orbits it by Angle and Direction.
		return new Vector3( 0.0f, angleDist, -dist );
	}

	public Vector3 GetCameraOffset( Vector3 camOffs, float direction )
	{
		// Rotates camOffs about world up by direction degrees. Example: (0, 0, 1.2) at 90 becomes
		// (1.2, 0, 0).
		Matrix4x4 m = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( new Vector3( 0.0f, direction, 0.0f ) ), Vector3.one );
		return m.MultiplyPoint3x4( camOffs );
	}

	public Vector3 GetCameraOffset( bool isUseBase = false )
	{
		Matrix4x4 m = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( new Vector3( 0.0f, baseParam.Direction, 0.0f ) ), Vector3.one );
		// isUseBase picks baseParam.CameraPosOffset over the CameraPosOffset that Start sets,
		// which is zero in quest mode.
		if ( isUseBase )
		{
			return m.MultiplyPoint3x4( baseParam.CameraPosOffset );
		}
		return m.MultiplyPoint3x4( CameraPosOffset );
	}
	#endregion カメラ位置計算

	#region モード別処理
	/// <summary>
	/// 通常カメラの位置と向きを更新
	/// </summary>
	public void UpdateNormal( GameObject obj, Vector3 pos, Vector3 camPos, BaseParameter param )
	{
		// TARGET places the camera from the ground point but looks at the full position. POS looks
		// at the ground point, and NONE and ALL use the position as given. In every case the
		// camera first looks at the point, then orbits the pivot by Angle about world x and by
		// Direction about world up.
		if ( baseParam.FollowType == BaseParameter.eFollowType.TARGET )
		{
			Vector3 groundPos = pos;
			groundPos.y = 0.0f;
			groundPos += camPos;
			obj.transform.position = groundPos;
		}
		else
		{
			obj.transform.position = pos + camPos;
		}
		// Auto distance and direction step after the position is placed. The new Direction feeds
		// the rotations below in this frame, while the new Dist reaches the camera through the
		// caller on the next frame.
		calcAutoDistance( param );
		calcAutoDirection( param );
		if ( baseParam.FollowType == BaseParameter.eFollowType.TARGET )
		{
			obj.transform.LookAt( pos );
			Vector3 pivot = pos;
			pivot.y = 0.0f;
			obj.transform.RotateAround( pivot, Vector3.right, param.Angle );
			obj.transform.RotateAround( pivot, Vector3.up, param.Direction );
		}
		else if ( baseParam.FollowType == BaseParameter.eFollowType.POS )
		{
			Vector3 pivot = pos;
			pivot.y = 0.0f;
			obj.transform.LookAt( pivot );
			obj.transform.RotateAround( pivot, Vector3.right, param.Angle );
			obj.transform.RotateAround( pivot, Vector3.up, param.Direction );
		}
		else
		{
			obj.transform.LookAt( pos );
			obj.transform.RotateAround( pos, Vector3.right, param.Angle );
			obj.transform.RotateAround( pos, Vector3.up, param.Direction );
		}
	}

	/// <summary>
	/// 通常モード
	/// </summary>
	private void ApplyNormal( float inter, float centerInter )
	{
		// Once TargetCore's target has bit 0x1 set in mEnemyF, the target camera is switched on;
		// this function never clears it.
		bool enablePosY = false;
		BaseParameter param = baseParam;
		// 敵をターゲットしたらターゲットカメラへ
		if ( TargetCore != null && TargetCore.mTargetChrCore != null && Utility.tstFLAG( TargetCore.mTargetChrCore.mEnemyF, 0x00000001U ) && !targetCamera.bActive )
		{
			targetCamera.bActive = true;
		}
		// Any FollowType other than NONE keeps the target's height, scaled by YFollowRate (1 keeps
		// it, 0.5 halves it).
		if ( param.FollowType != BaseParameter.eFollowType.NONE )
		{
			enablePosY = true;
		}
		Vector3 center = GetPos( _target, enablePosY );
		if ( enablePosY )
		{
			center.y = center.y * param.YFollowRate;
		}
		bool usePlane = true;
		// When TargetCore has the 0x00010000 bit of mEtcF, a hit on mPlaneObj replaces the
		// center's x and z while y stays.
		if ( !Utility.tstFLAG( TargetCore.mEtcF, 0x00010000U ) )
		{
			usePlane = false;
		}
		Vector3 hitPos;
		if ( usePlane && mPlaneObj.IsHitPlane( center, out hitPos ) )
		{
			center.x = hitPos.x;
			center.z = hitPos.z;
		}
		CameraCenter = center;
		// With the target camera active, the lock-on pose replaces the follow pose, but only while
		// both a target character and a lock-on target exist. Otherwise the position is left as it
		// was and only shake is added.
		if ( targetCamera.bActive )
		{
			if ( TargetCore != null && TargetCore.mTargetChrCore != null && TargetCore.mLockonTarget != null )
			{
				UpdateTargetCamera( gameObject, baseParam );
			}
		}
		else
		{
			// With isCenterInter on, the center eases by centerInter; snap frames, where
			// centerInter is 1, jump straight to the target.
			if ( isCenterInter && centerInter < 1.0f )
			{
				CenterInterPos = GetLerp( CenterInterPos, CameraCenter, centerInter );
			}
			else
			{
				CenterInterPos = CameraCenter;
			}
			float dist = param.Dist;
			// During a successful clash the follow distance shrinks. A count divisible by 3,
			// including 0, uses KengekiDistRateCnt3, other counts use KengekiDistRate, and an
			// active cut-in name display also uses KengekiDistRate. Example with defaults: Dist 20
			// at count 3 gives 10, and InterDistParam eases 20 → 17 → 14.9.
			if ( TargetCore.kengekiSuccsess )
			{
				if ( TargetCore.mKengekiCount % 3 == 0 )
				{
					dist *= baseParam.KengekiDistRateCnt3;
				}
				else
				{
					dist *= baseParam.KengekiDistRate;
				}
			}
			else if ( App.LocalSystem<ActionSystem>.Instance.ActSysUI.mCutInExName.CheckCutInUpdate() )
			{
				dist *= baseParam.KengekiDistRate;
			}
			InterDistParam = GetLerp( InterDistParam, dist, baseParam.KengekiInterRate );
			CameraPos = GetCameraPosition( InterDistParam, 0.0f );
			UpdateNormal( gameObject, CenterInterPos, CameraPos, baseParam );
			// The view offset is turned by the current Direction so it keeps the same place
			// relative to the view.
			transform.position += GetCameraOffset( param.CameraPosOffset, param.Direction );
		}
		SetShake();
	}

	/// <summary>
	/// ターゲットカメラの更新
	/// </summary>
	public void UpdateTargetCamera( GameObject obj, BaseParameter param )
	{
		bool enablePosY = true;
		// Smooths the player's full position with mTC_interRate, or with mTC_interRateAtk while
		// TargetCore has any of bits 0x3800 in mAnmF. A rate of 1 or more takes the position
		// directly.
		float posInterRate = baseParam.mTC_interRate;
		if ( Utility.tstFLAG( TargetCore.mAnmF, 0x00003800U ) )
		{
			posInterRate = baseParam.mTC_interRateAtk;
		}
		if ( posInterRate < 1.0f )
		{
			targetCamera.mPosInter = GetLerp( targetCamera.mPosInter, GetPos( TargetCore.transform, enablePosY ), posInterRate );
		}
		else
		{
			targetCamera.mPosInter = GetPos( TargetCore.transform, enablePosY );
		}
		Vector3 selfPos = targetCamera.mPosInter;
		Vector3 lockonPos = GetPos( TargetCore.mLockonTarget.transform, enablePosY );
		Vector3 toTarget = lockonPos - selfPos;
		Vector3 lockonFlat = lockonPos;
		Vector3 selfFlat = selfPos;
		lockonFlat.y = 0.0f;
		selfFlat.y = 0.0f;
		Vector3 flatDiff = lockonFlat - selfFlat;
		// 近すぎる場合は更新しない
		if ( flatDiff.magnitude < 0.1f )
		{
			// When player and lock-on target are within 0.1 horizontally the heading is undefined.
			// The camera keeps its previous pose, and auto distance and direction do not step.
			return;
		}
		Vector3 forward = toTarget;
		forward.y = 0.0f;
		// camTargetDist is the horizontal distance, and mYAngle the elevation toward the lock-on
		// target in degrees.
		targetCamera.camTargetDist = forward.magnitude;
		targetCamera.mYAngle = Vector3.Angle( toTarget, forward );
		forward.Normalize();
		toTarget.Normalize();
		// Cross(forward, up) points to the left of forward; forward +z gives side -x. Positive x
		// offsets therefore move left.
		Vector3 side = Vector3.Cross( forward, Vector3.up );
		Vector3 up = Vector3.up;
		vecWork1 = toTarget;
		vecWork2 = side;
		vecWork3 = up;
		Vector3 targetOffset = param.mTC_TargetOffset;

		// 距離による高さの割合
		targetCamera.mYPosRate = baseParam.mTC_DistYPosRateMIN;
		// Height rate by horizontal distance: RateMIN below mTC_DistYPosMin, RateMAX at or beyond
		// Max, linear in between. Example with defaults: distance 3 is halfway, so 2.5 + 0.5 × (1
		// − 2.5) = 1.75.
		if ( targetCamera.camTargetDist >= baseParam.mTC_DistYPosMin )
		{
			if ( targetCamera.camTargetDist >= baseParam.mTC_DistYPosMax )
			{
				targetCamera.mYPosRate = baseParam.mTC_DistYPosRateMAX;
			}
			else
			{
				float rate = ( targetCamera.camTargetDist - baseParam.mTC_DistYPosMin ) / ( baseParam.mTC_DistYPosMax - baseParam.mTC_DistYPosMin );
				targetCamera.mYPosRate = baseParam.mTC_DistYPosRateMIN + rate * ( baseParam.mTC_DistYPosRateMAX - baseParam.mTC_DistYPosRateMIN );
			}
		}
		targetCamera.mYTargetRate = baseParam.mTC_DistYTargetRateMIN;
		// The look height rate follows the same scheme with its own limits. Defaults give 1.0 up
		// close and 0.5 from 5 units, and 0.75 at distance 3.
		if ( targetCamera.camTargetDist >= baseParam.mTC_DistYTargetMin )
		{
			if ( targetCamera.camTargetDist >= baseParam.mTC_DistYTargetMax )
			{
				targetCamera.mYTargetRate = baseParam.mTC_DistYTargetRateMAX;
			}
			else
			{
				float rate = ( targetCamera.camTargetDist - baseParam.mTC_DistYTargetMin ) / ( baseParam.mTC_DistYTargetMax - baseParam.mTC_DistYTargetMin );
				targetCamera.mYTargetRate = baseParam.mTC_DistYTargetRateMIN + rate * ( baseParam.mTC_DistYTargetRateMAX - baseParam.mTC_DistYTargetRateMIN );
			}
		}

		// カメラ位置
		Vector3 posOffset = param.mTC_Offset;
		// The position offset follows the same clash rules as ApplyNormal's distance and is eased
		// into KengekiInterOffset with mTC_KengeiInterRate.
		if ( TargetCore.kengekiSuccsess )
		{
			if ( TargetCore.mKengekiCount % 3 == 0 )
			{
				posOffset = param.mTC_KengeiCnt3Offset;
			}
			else
			{
				posOffset = param.mTC_KengeiOffset;
			}
		}
		else if ( App.LocalSystem<ActionSystem>.Instance.ActSysUI.mCutInExName.CheckCutInUpdate() )
		{
			posOffset = param.mTC_KengeiOffset;
		}
		KengekiInterOffset = GetLerp( KengekiInterOffset, posOffset, param.mTC_KengeiInterRate );
		// Offset x runs along side and z toward the lock-on target, from the smoothed player
		// position. Height is the player's height times mYPosRate; when the target is above, it is
		// also reduced by (1 − toTarget.y) and lowered by 2 × toTarget.y. The offset y is added
		// and the result never drops below mTC_YDist_POSLIMIT. Example: player height 0, offset y
		// 2 and toTarget.y 0.2 give 1.6.
		Vector3 work = side * KengekiInterOffset.x + forward * KengekiInterOffset.z;
		work += selfPos;
		if ( toTarget.y > 0.0f )
		{
			work.y *= targetCamera.mYPosRate * ( 1.0f - toTarget.y );
		}
		else
		{
			work.y *= targetCamera.mYPosRate;
		}
		work.y += KengekiInterOffset.y;
		if ( toTarget.y > 0.0f )
		{
			work.y -= toTarget.y * 2.0f;
		}
		if ( work.y < param.mTC_YDist_POSLIMIT )
		{
			work.y = param.mTC_YDist_POSLIMIT;
		}
		targetCamera.mWork = work;
		obj.transform.position = targetCamera.mWork;

		// 注視点
		CharacterCore playerCore = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[ CharacterSystem.mPlayerNo ];
		// During a clash, while the player has bit 0x2000 of mAnmF, or during a cut-in camera, the
		// camera looks beside the player, with the side offset shifted by mLookatInterOffset.
		// Otherwise it looks at the lock-on target with height scaled by mYTargetRate. Entering
		// the first case starts a blend of mLookatInterKengekiTime, or none for the anim bit or
		// cut-in; leaving it starts a blend of mLookatInterNormalTime.
		if ( playerCore != null && ( TargetCore.kengekiSuccsess || Utility.tstFLAG( playerCore.mAnmF, 0x00002000U ) || App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay ) )
		{
			if ( !mbLookatInterKengeki )
			{
				mbLookatInterKengeki = true;
				mLookatInterTime = mLookatInterKengekiTime;
				if ( Utility.tstFLAG( playerCore.mAnmF, 0x00002000U ) || App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay )
				{
					mLookatInterTime = 0.0f;
				}
				mLookatInterTimer = mLookatInterTime;
			}
			mbLookatInterNormal = false;
			work = side * ( targetOffset.x + mLookatInterOffset ) + forward * targetOffset.z;
			work += playerCore.transform.position;
		}
		else
		{
			if ( mbLookatInterKengeki )
			{
				if ( !mbLookatInterNormal )
				{
					mbLookatInterNormal = true;
					mLookatInterTime = mLookatInterNormalTime;
					mLookatInterTimer = mLookatInterTime;
				}
				mbLookatInterKengeki = false;
			}
			work = side * targetOffset.x + forward * targetOffset.z;
			work += lockonPos;
			work.y *= targetCamera.mYTargetRate;
		}
		work.y += targetOffset.y;
		// While the lock-on target has the tested mAnmF and mPrgF bits and TargetCore lacks bits
		// 0x3000 of mAnmF, the look height stays at last frame's value.
		if ( TargetCore != null && TargetCore.mTargetChrCore != null && !Utility.tstFLAG( TargetCore.mAnmF, 0x00003000U ) && Utility.tstFLAG( TargetCore.mTargetChrCore.mAnmF, 0x00020000U ) && Utility.tstFLAG( TargetCore.mTargetChrCore.mPrgF, 0x00000004U ) )
		{
			work.y = mLookatOldY;
		}
		mLookatOldY = work.y;
		// Blends from last frame's look point with rate = 1 − timer / time. Example: time 0.5,
		// after 0.1 s the timer is 0.4 and the rate 0.2. A zero time also sets the timer to 0, so
		// this branch and its division are skipped.
		if ( mLookatInterTimer > 0.0f )
		{
			mLookatInterTimer -= Time.deltaTime;
			if ( mLookatInterTimer < 0.0f )
			{
				mLookatInterTimer = 0.0f;
			}
			float rate = 1.0f - mLookatInterTimer / mLookatInterTime;
			mLookatInterPos.x = Mathf.Lerp( targetCamera.mTargetWork.x, work.x, rate );
			mLookatInterPos.y = Mathf.Lerp( targetCamera.mTargetWork.y, work.y, rate );
			mLookatInterPos.z = Mathf.Lerp( targetCamera.mTargetWork.z, work.z, rate );
		}
		else
		{
			mLookatInterPos = work;
		}
		obj.transform.LookAt( mLookatInterPos );
		targetCamera.mTargetWork = mLookatInterPos;
		// Auto direction fed with the camera's own yaw at rate 1 makes baseParam.Direction follow
		// the lock-on view, so the follow pose used later starts from the same heading.
		SetAutoDirection( 1.0f, obj.transform.rotation.eulerAngles.y );
		calcAutoDistance( param );
		calcAutoDirection( param );
	}

	/// <summary>
	/// クエストモード
	/// </summary>
	private void ApplyQuest( float inter, float centerInter )
	{
		// Ground-level center, eased as in normal mode, with no height follow, clash zoom, plane
		// or lock-on handling. The offset comes from CameraPosOffset, which is zero in quest mode.
		CameraCenter = GetPos( _target );
		if ( isCenterInter && centerInter < 1.0f )
		{
			CenterInterPos = GetLerp( CenterInterPos, CameraCenter, centerInter );
		}
		else
		{
			CenterInterPos = CameraCenter;
		}
		CameraPos = GetCameraPosition( baseParam.Dist, 0.0f );
		UpdateNormal( gameObject, CenterInterPos, CameraPos, baseParam );
		transform.position += GetCameraOffset( CameraPosOffset, baseParam.Direction );
		SetShake();
	}

	/// <summary>
	/// カットインモード
	/// </summary>
	private void ApplyCutin( float inter, float centerInter )
	{
		// With the queue empty the camera returns to the mode saved on the first request. Apply
		// then calls cutCam.End on the next frame, restoring the saved pose.
		if ( cutCam.Count() == 0 )
		{
			CamMode = cutCam.OldMode;
			return;
		}
		// CutinStart picks the first unstarted entry when none is running, resets the camera to
		// the saved pose and loads that entry's timers.
		cutCam.CutinStart( this );
		if ( !cutCam.isCutinReq() )
		{
			return;
		}
		Vector3 targetPos = GetPos( _target );
		// focusPos is the cut-in target's ground position plus the entry offset turned by the
		// target's rotation (TargetPos).
		Vector3 focusPos = targetPos + cutCam.TargetPos;
		float lookRate = 0.0f;
		// Three timed phases follow. Focus-in eases toward focusPos with GetInterTimeRate while
		// turning to the target; hold stays on focusPos fully facing it; focus-out eases back to
		// the saved position and rotation. After all three the pose is restored and the entry's
		// end is requested.
		if ( cutCam.FocusInTime > 0.0f )
		{
			// 寄り
			float rate = GetInterTimeRate( cutCam.FocusInTime, cutCam.FocusRate );
			cutCam.TransPos = GetLerp( cutCam.TransPos, focusPos, rate );
			lookRate = GetLinearInterTimeRate( cutCam.FocusInTime );
			// While the camera's world z is above FocusInWait, which is CAM_DISTMAX at entry
			// start, the turn toward the target runs at half speed.
			if ( transform.position.z > cutCam.FocusInWait )
			{
				lookRate *= 0.5f;
			}
			cutCam.FocusInTime -= Time.deltaTime;
		}
		else if ( cutCam.FocusTime > 0.0f )
		{
			// 停止
			cutCam.TransPos = focusPos;
			lookRate = 1.0f;
			cutCam.FocusTime -= Time.deltaTime;
		}
		else if ( cutCam.FocusOutTime > 0.0f )
		{
			// 戻り
			float rate = GetInterTimeRate( cutCam.FocusOutTime, cutCam.FocusRate );
			cutCam.TransPos = GetLerp( cutCam.TransPos, cutCam.TransBuff, rate );
			transform.rotation = Quaternion.Lerp( transform.rotation, cutCam.RotBuff, rate );
			cutCam.FocusOutTime -= Time.deltaTime;
		}
		else
		{
			cutCam.TransPos = cutCam.TransBuff;
			transform.rotation = cutCam.RotBuff;
			cutCam.CutinEndReq();
		}
		transform.position = cutCam.TransPos;
		if ( lookRate > 0.0f )
		{
			Quaternion rotOld = transform.rotation;
			// The look point takes focusPos's height, and lookRate blends from the previous
			// rotation toward facing it.
			targetPos.y = focusPos.y;
			transform.LookAt( targetPos );
			transform.rotation = Quaternion.Lerp( rotOld, transform.rotation, lookRate );
		}
		// Removes an entry flagged by CutinEndReq or EndCutinCamera and clears the current one, so
		// the next frame can start another.
		cutCam.CutinEnd();
	}

	/// <summary>
	/// ドラマカメラの再生更新
	/// </summary>
	private void UpdateDrama()
	{
		// Init leaves bPlayOld false, so a true bPlay set by ReqCamera starts PlayDemo here once
		// and is cleared at once.
		if ( dramaCam.bPlayOld != dramaCam.bPlay )
		{
			dramaCam.bPlay = false;
			DemoCamera.PlayDemo( (int)dramaCam.PlayerNo, dramaCam.AnimNo, false );
		}
		// ターゲットのアニメーションと同期
		if ( dramaCam.isTargetSync && _target != null )
		{
			// The first playing Animation state on the target sets the clip's time, keeping camera
			// and motion in step. isDramaAnimation accepts every state.
			Animation anim = _target.GetComponent<Animation>();
			if ( anim != null )
			{
				AnimationState playState = null;
				foreach ( AnimationState state in anim )
				{
					if ( anim.IsPlaying( state.name ) && isDramaAnimation( state ) )
					{
						playState = state;
						break;
					}
				}
				if ( playState != null )
				{
					DemoCamera.SetTime( playState.time, (int)dramaCam.PlayerNo );
				}
			}
		}
		// Turning isAbsTime on saves the current speed and freezes the clip so that AbsTime sets
		// its time each frame. Turning it off restores the saved speed.
		if ( dramaCam.isAbsTimeOld != dramaCam.isAbsTime )
		{
			dramaCam.isAbsTimeOld = dramaCam.isAbsTime;
			if ( dramaCam.isAbsTime )
			{
				dramaCam.SpeedBuff = DemoCamera.GetSpeed( (int)dramaCam.PlayerNo );
				DemoCamera.SetSpeed( 0.0f, (int)dramaCam.PlayerNo );
			}
			else
			{
				DemoCamera.SetSpeed( dramaCam.SpeedBuff, (int)dramaCam.PlayerNo );
			}
		}
		if ( dramaCam.isAbsTime )
		{
			DemoCamera.SetTime( dramaCam.AbsTime, 0 );
		}
	}

	private bool isDramaAnimation( AnimationState state )
	{
		return true;
	}

	/// <summary>
	/// ドラマモード
	/// </summary>
	private void ApplyDrama( float inter, float centerInter )
	{
		// Clip poses are relative to the target's full position, or to the position saved at
		// request time when isStartPos is set.
		Vector3 basePos = GetPos( _target, true );
		if ( dramaCam.isStartPos )
		{
			basePos = dramaCam.dramaStartPos;
		}
		// Requests made without StartDemoCamera (ReqGObj null) end on their own: when the target's
		// CharacterCore has bit 0x80 of mPrgF, or when isCompleteEnd is set and the clip is
		// complete. Returning the old mode lets Apply call dramaCam.End on the next frame.
		if ( dramaCam.ReqGObj == null )
		{
			bool isEnd = false;
			CharacterCore chr = _target.GetComponent<CharacterCore>();
			if ( chr != null && Utility.tstFLAG( chr.mPrgF, 0x00000080U ) )
			{
				isEnd = true;
			}
			if ( isEnd || ( dramaCam.isCompleteEnd && DemoCamera.IsComplete( (int)dramaCam.PlayerNo ) ) )
			{
				CamMode = dramaCam.OldMode;
				return;
			}
		}
		if ( DemoCamera.IsPlaying( (int)dramaCam.PlayerNo ) )
		{
			// The clip's rotation and position are turned by dramaCam.Direction about world up,
			// then placed at basePos. Example: clip position (0, 2, -5) at Direction 90 becomes
			// (-5, 2, 0) from the base.
			Quaternion demoRot = DemoCamera.GetRotation( (int)dramaCam.PlayerNo );
			Quaternion dirRot = Quaternion.AngleAxis( dramaCam.Direction, Vector3.up );
			Matrix4x4 m = Matrix4x4.identity;
			transform.rotation = dirRot * demoRot;
			Vector3 demoPos = DemoCamera.GetPosition( (int)dramaCam.PlayerNo );
			m.SetTRS( Vector3.zero, dirRot, Vector3.one );
			Vector3 rotPos = m.MultiplyPoint3x4( demoPos );
			transform.position = rotPos + basePos;
			float fov = DemoCamera.GetFieldOfView( (int)dramaCam.PlayerNo );
			// A clip field of view of 1 or less is ignored and the current one is kept.
			if ( fov > 1.0f )
			{
				mBaseCamera.fieldOfView = fov;
			}
		}
		else
		{
			// Without a playing clip the camera sits at basePos + Eye looking at basePos + Tgt,
			// with the base field of view. Begin sets both heights to 1.5 and Eye 5 units along
			// +z.
			CameraCenter = basePos + dramaCam.Tgt;
			CameraPos = basePos + dramaCam.Eye;
			mBaseCamera.fieldOfView = baseParam.FOV_BASE;
			transform.position = CameraPos;
			transform.LookAt( CameraCenter );
		}
		SetShake();
	}

	/// <summary>
	/// デバッグモード
	/// </summary>
	private void ApplyDebug( float inter, float centerInter )
	{
		// GetDelta(1) pans, GetDelta(2) moves in depth (x minus y), GetDeltaScroll times Rate
		// changes the distance (at least 0.1), and GetDelta(0) orbits. Scaled moves under 0.01 are
		// ignored. The camera is placed along the direction saved by dbgCam.Begin, then rotated
		// about the center by Angle and Direction.
		DebugCameraInput.Update();
		// 平行移動
		Vector2 move = DebugCameraInput.GetDelta( 1 ) * 0.01f;
		if ( Mathf.Abs( move.x ) >= 0.01f )
		{
			dbgCam.PosDelta.x += move.x;
		}
		if ( Mathf.Abs( move.y ) >= 0.01f )
		{
			dbgCam.PosDelta.y -= move.y;
		}
		Vector2 depth = DebugCameraInput.GetDelta( 2 ) * 0.01f;
		float depthDelta = depth.x - depth.y;
		if ( Mathf.Abs( depthDelta ) >= 0.01f )
		{
			dbgCam.PosDelta.z += depthDelta;
		}
		CameraCenter = dbgCam.Center + dbgCam.PosDelta;
		// 距離
		dbgCam.Dist -= DebugCameraInput.GetDeltaScroll() * dbgCam.Rate;
		if ( dbgCam.Dist < 0.1f )
		{
			dbgCam.Dist = 0.1f;
		}
		CameraPos = CameraCenter + dbgCam.Rot * dbgCam.Dist;
		// 回転
		Vector2 rot = DebugCameraInput.GetDelta( 0 ) * 0.1f;
		if ( Mathf.Abs( rot.x ) >= 0.01f )
		{
			dbgCam.Direction += rot.x;
		}
		if ( Mathf.Abs( rot.y ) >= 0.01f )
		{
			dbgCam.Angle += rot.y;
		}
		transform.position = CameraPos;
		transform.LookAt( CameraCenter );
		transform.RotateAround( CameraCenter, Vector3.right, dbgCam.Angle );
		transform.RotateAround( CameraCenter, Vector3.up, dbgCam.Direction );
	}
	#endregion モード別処理

	/// <summary>
	/// 初期状態
	/// </summary>
	[Serializable]
	public class BaseParameter
	{
		/// <summary>
		/// 使用する補間形式
		/// </summary>
		public enum eFollowType
		{
			/// <summary>
			/// NONE tracks the ground point without height. POS keeps the height but looks at the
			/// ground point below it. TARGET places the camera from the ground point but looks at
			/// full height, and ALL keeps height throughout.
			/// </summary>
			NONE,
			ALL,
			POS,
			TARGET
		}
		/// <summary>
		/// 画角
		/// </summary>
		public float FOV_BASE = 25.0f;
		/// <summary>
		/// 方角。左が正
		/// </summary>
		public float Direction;
		/// <summary>
		/// 距離
		/// </summary>
		public float Dist = 20.0f;
		/// <summary>
		/// Distance multipliers during a clash (every third count uses Cnt3), and the easing rate
		/// toward the zoomed distance.
		/// </summary>
		public float KengekiDistRate = 0.7f;
		public float KengekiDistRateCnt3 = 0.5f;
		public float KengekiInterRate = 0.3f;
		/// <summary>
		/// 見下ろし角
		/// </summary>
		public float Angle = 45.0f;
		/// <summary>
		/// 注視点から上に表示するためのオフセット値
		/// </summary>
		public Vector3 CameraPosOffset = new Vector3( 0.0f, 0.0f, 1.2f );
		/// <summary>
		/// Multiplies the followed height when FollowType is not NONE.
		/// </summary>
		public float YFollowRate = 1.0f;
		/// <summary>
		/// 水平方向の自動方向調整
		/// </summary>
		public bool AutoDirection;
		/// <summary>
		/// 水平方向の自動方向補正割合
		/// </summary>
		public float DirectionInterRate;
		/// <summary>
		/// 水平方向の自動方向補正目標値
		/// </summary>
		public float TargetDirection;
		/// <summary>
		/// 水平方向の自動方向補正前方向
		/// </summary>
		public float OldDirection;
		/// <summary>
		/// 距離の自動調整
		/// </summary>
		public bool AutoDistance;
		/// <summary>
		/// 距離の自動調整割合
		/// </summary>
		public float DistanceInterRate;
		/// <summary>
		/// 距離の自動調整目標値
		/// </summary>
		public float TargetDistance;
		/// <summary>
		/// 距離の自動調整前距離
		/// </summary>
		public float OldDistance;
		/// <summary>
		/// 使用する追尾目標
		/// </summary>
		public eFollowType FollowType;

		// 注目対象オフセット設定
		public Vector3 mTC_Offset = new Vector3(0.25f, 2, 4);
		/// <summary>
		/// These offsets are in the lock-on frame: x to the left, y up, z toward the lock-on
		/// target. The DistY limits and rates set how camera and look heights scale with horizontal
		/// distance.
		/// </summary>
		public Vector3 mTC_TargetOffset = new Vector3(-0.1f, 1, 0.0f);
		public float mTC_DistYPosMin = 1;
		public float mTC_DistYPosMax = 5.0f;
		public float mTC_DistYPosRateMIN = (5.0f / 2.0f);
		public float mTC_DistYPosRateMAX = 1;
		public float mTC_DistYTargetMin = 1.0f;
		public float mTC_DistYTargetMax = 5.0f;
		public float mTC_DistYTargetRateMIN = 1.0f;
		public float mTC_DistYTargetRateMAX = 0.5f;
		public float mTC_YDist_POSLIMIT = 0.25f;
		public float mTC_interRate = 0.5f;
		public float mTC_interRateAtk = 0.15f;
		public float mTC_KengeiDistRate = 0.2f;
		public float mTC_KengeiInterRate = 0.3f;
		public Vector3 mTC_KengeiOffset = Vector3.zero;
		public Vector3 mTC_KengeiCnt3Offset = Vector3.zero;
	}

	/// <summary>
	/// カットイン処理に必要なカメラ情報
	/// カメラ自体を頻繁に使われる
	/// </summary>
	[Serializable]
	public class CutinCameraParameter
	{
		/// <summary>
		/// One queued cut-in: target, offset in the target's frame, focus rate and the three phase
		/// lengths in seconds. Start marks it as taken by CutinStart, and EndReq asks CutinEnd to
		/// remove it.
		/// </summary>
		public GameObject Target;
		public Vector3 Pos;
		public float FocusRate;
		public float FocusInTime;
		public float FocusTime;
		public float FocusOutTime;
		public bool Start;
		public bool EndReq;
		public CutinCameraParameter( GameObject obj, Vector3 pos, float rate, float focusIn, float focus, float focusOut )
		{
			Target = obj;
			Pos = pos;
			FocusRate = rate;
			FocusInTime = focusIn;
			FocusTime = focus;
			FocusOutTime = focusOut;
			Start = false;
			EndReq = false;
		}
	}

	/// <summary>
	/// カットインカメラ
	/// </summary>
	[Serializable]
	public class CutinCamera
	{
		public Utility.MinMax Limit;
		/// <summary>
		/// Pose saved when CUTIN mode begins. Every entry starts from it, and End restores it.
		/// </summary>
		private Vector3 transBuff;
		public Vector3 TransBuff
		{
			get
			{
				return transBuff;
			}
		}
		private Quaternion rotBuff;
		public Quaternion RotBuff
		{
			get
			{
				return rotBuff;
			}
		}
		public Vector3 TargetPos = Vector3.zero;
		private Vector3 transPos;
		public Vector3 TransPos
		{
			get
			{
				return transPos;
			}
			set 
			{
				transPos = value;
			}
		}

		// カットインカメラは同時に発動しない！

		private List<CutinCameraParameter> TargetList = new List<CutinCameraParameter>();
		/// <summary>
		/// Entry currently playing, or null between entries. TargetList holds it until CutinEnd
		/// removes it.
		/// </summary>
		private CutinCameraParameter CutObj;
		/// <summary>
		/// Working copies of the current entry's timers, counted down by ApplyCutin.
		/// </summary>
		public float FocusRate;
		public float FocusInWait;
		public float FocusInTime;
		public float FocusTime;
		public float FocusOutTime;
		public CAMERA_MODE OldMode;

		public void Begin( ActionTopCamera Base )
		{
			transBuff = Base.transform.position;
			rotBuff = Base.transform.rotation;
			CutObj = null;
		}
		public void End( ActionTopCamera Base )
		{
			Base.transform.position = transBuff;
			Base.transform.rotation = rotBuff;
		}

		public void CutinStart( ActionTopCamera Base )
		{
			if ( CutObj != null )
			{
				return;
			}
			foreach ( CutinCameraParameter core in TargetList )
			{
				if ( !core.Start )
				{
					CutObj = core;
					Base.ChangeTarget( core.Target );
					FocusRate = core.FocusRate;
					FocusInTime = core.FocusInTime;
					FocusTime = core.FocusTime;
					FocusOutTime = core.FocusOutTime;
					CutObj.Start = true;
					// The entry offset is turned by the target's rotation once at start, so later
					// turning of the target does not move the focus.
					Matrix4x4 m = Matrix4x4.TRS( Vector3.zero, CutObj.Target.transform.rotation, Vector3.one );
					TargetPos = m.MultiplyPoint3x4( core.Pos );

					// Each entry starts from the saved pose, not from where the previous entry
					// left the camera.
					Base.transform.position = transBuff;
					Base.transform.rotation = rotBuff;
					transPos = transBuff;
					FocusInWait = Base.CAM_DISTMAX;
					CharacterCore chrCore = core.Target.GetComponent<CharacterCore>();
					if (chrCore != null)
					{
						chrCore.setBoundsLocal(100f, false, null);
					}
					return;
				}
			}
		}

		public bool isCutinReq()
		{
			if( CutObj == null )
			{
				return false;
			}
			return true;
		}

		public void CutinEndReq()
		{
			if ( CutObj != null )
			{
				CutObj.EndReq = true;
			}
		}

		public void CutinEnd()
		{
			// Runs only while an entry is current; ApplyCutin reaches it only after isCutinReq.
			if ( CutObj.EndReq )
			{
				CharacterCore chrCore = CutObj.Target.GetComponent<CharacterCore>();
				if (chrCore != null)
				{
					chrCore.setBoundsLocal(100f, true, null);
				}
				TargetList.Remove( CutObj );
				CutObj = null;
			}
		}

		public int Count()
		{
			return TargetList.Count;
		}

		/// <summary>
		/// カットイン対象を追加
		/// </summary>
		public void AddGameObject( GameObject obj, Vector3 pos, float rate, float focusIn, float focus, float focusOut )
		{
			// Duplicates are not checked here; StartCutinCamera checks before adding.
			TargetList.Add( new CutinCameraParameter( obj, pos, rate, focusIn, focus, focusOut ) );
		}

		/// <summary>
		/// 登録済みのカットイン対象か
		/// </summary>
		public bool CheckGameObject( GameObject chk )
		{
			foreach ( CutinCameraParameter core in TargetList )
			{
				if ( core.Target == chk )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// カットイン情報取得
		/// </summary>
		public CutinCameraParameter GetGameObject(GameObject chk)
		{
			foreach (CutinCameraParameter core in TargetList)
			{
				if (core.Target == chk)
				{
					return core;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// ドラマカメラ
	/// </summary>
	[Serializable]
	public class DramaCamera
	{
		/// <summary>
		/// Drama clip state: slot and clip number, the one-shot play request, sync and
		/// absolute-time controls, the yaw applied to the clip, the fallback Eye/Tgt and the mode
		/// to return to.
		/// </summary>
		public DramaCameraDefine.ePLAYER PlayerNo;
		public int AnimNo;
		public bool bPlay;
		[HideInInspector]
		public bool bPlayOld;
		public bool isCompleteEnd;
		public bool isTargetSync;
		public GameObject ReqGObj;
		public bool isOther;
		public float AbsTime;
		[HideInInspector]
		public float SpeedBuff;
		public bool isAbsTime;
		[HideInInspector]
		public bool isAbsTimeOld;
		public float Direction;
		private Quaternion RotBuff;
		private float FovBuff;
		public Vector3 Tgt = Vector3.zero;
		public Vector3 Eye = Vector3.zero;
		public CAMERA_MODE OldMode;
		public bool isStartPos;
		public Vector3 dramaStartPos;

		public void Init()
		{
			// Called from Start. Clears requests but keeps PlayerNo, AnimNo and OldMode.
			bPlay = false;
			bPlayOld = bPlay;
			ReqGObj = null;
			isAbsTime = false;
			dramaStartPos = Vector3.zero;
			isStartPos = false;
		}

		public void Begin( ActionTopCamera Base )
		{
			// Saves rotation and field of view for End; position is not saved or restored.
			RotBuff = Base.transform.rotation;
			FovBuff = Base.mBaseCamera.fieldOfView;
			Eye.y = Tgt.y = 1.5f;
			Eye.z = 5.0f;
		}

		public void End( ActionTopCamera Base )
		{
			Base.transform.rotation = RotBuff;
			Base.mBaseCamera.fieldOfView = FovBuff;
		}
	}

	/// <summary>
	/// ターゲットカメラ
	/// </summary>
	[Serializable]
	public class TargetCamera
	{
		/// <summary>
		/// Lock-on state. bActive selects the lock-on pose in ApplyNormal; mPosInter is the
		/// smoothed player position and mTargetWork last frame's look point, both carried between
		/// frames.
		/// </summary>
		public bool bActive = false;
		public Vector3 CameraInterPos = Vector3.zero;
		public float mYAngle;
		public Vector3 mWork = new Vector3(0.0f, 0.0f, 0.0f);
		public Vector3 mPosInter = new Vector3(0.0f, 0.0f, 0.0f);
		public Vector3 mTargetWork = new Vector3(-0.0f, 0.0f, 0.0f);
		public float mYPosRate;
		public float mYTargetRate;
		public float camTargetDist = 0.0f;
		public float camMoveDist = 0.0f;
		public float camMoveOneDist = 0.0f;
		public Vector3 mMoveCamVec = Vector3.zero;
		void init()
		{
			bActive = false;
		}
	}

	/// <summary>
	/// デバッグカメラ
	/// </summary>
	[Serializable]
	public class DbgCamera
	{
		/// <summary>
		/// Distance change per scroll unit.
		/// </summary>
		public float Rate = 10.0f;
		[HideInInspector]
		public Vector3 Center = Vector3.zero;
		public Vector3 PosDelta;
		[HideInInspector]
		public Vector3 Pos = Vector3.zero;
		[HideInInspector]
		public Vector3 Rot = Vector3.zero;
		public float Direction;
		public float Angle;
		public float Dist;
		private Quaternion RotBuff;
		public void Begin( ActionTopCamera Base )
		{
			RotBuff = Base.transform.rotation;
			// Measures the current camera against the target's ground point plus the rotated view
			// offset, keeping direction (Rot) and length (Dist) separately and zeroing pan and
			// rotation. A camera sitting on the center gives Dist 0.
			Center = Base.GetPos() + Base.GetCameraOffset();
			Pos = Base.transform.position;
			Rot = Pos - Center;
			Dist = Vector3.Magnitude( Rot );
			Rot = Rot.normalized;
			PosDelta = Vector3.zero;
			Direction = 0;
			Angle = 0;
		}
		public void End( ActionTopCamera Base )
		{
			// Only the rotation is restored on leaving debug mode.
			Base.transform.rotation = RotBuff;
		}
	}
	#endregion カメラ計算

	[HeaderAttribute("<< 各種切り替え >>")]
	public CAMERA_MODE CamMode;
	/// <summary>
	/// Mode seen by the last Apply; any difference from CamMode triggers End and Begin.
	/// </summary>
	private CAMERA_MODE CamModeOld;
	/// <summary>
	/// Raised by ReqFinishCamera when one character remains, and cleared by Start.
	/// </summary>
	public bool mbDeadRejection;
	private int mAliveCnt;
	private int mPlayerNo;
	/// <summary>
	/// Eased follow distance that ApplyNormal actually uses.
	/// </summary>
	public float InterDistParam;
	public float InterDistParamTarget;
	/// <summary>
	/// Eased look center for normal and quest modes.
	/// </summary>
	public Vector3 CenterInterPos = Vector3.zero;
	public bool isCenterInter = true;
	/// <summary>
	/// Fraction of the center gap closed per normal frame.
	/// </summary>
	public float CenterInterRate = (0.5f);
	public float TargetCameraDirection = (0.5f);
	public BaseParameter baseParam;
	public CutinCamera cutCam;
	public DramaCamera dramaCam;
	public TargetCamera	targetCamera;
	public DbgCamera dbgCam;
	// カットインの途中付近でキーを離したときにカメラだけキーを押したときのものにする
	public Vector3 KengekiInterOffset = Vector3.zero;
	public Vector3			KengekiInterOffsetParam = Vector3.zero;
	private bool isCutinInter;
	private float cutinInterFlame;
	private float cutinInterFlameMax;
	public Vector3 vecWork1 = Vector3.zero;
	public Vector3 vecWork2 = Vector3.zero;
	public Vector3 vecWork3 = Vector3.zero;
	public Vector3 CutinInterPos = Vector3.zero;
	public Vector3 CutinInterPosOffset = Vector3.zero;
	public Vector3 CutinInterTargetPos = Vector3.zero;

	/// <summary>
	/// Called through Start in each Update and tested in ApplyNormal.
	/// </summary>
	public PlaneObj			mPlaneObj = new PlaneObj();
	
	/// <summary>
	/// Look height of the last lock-on frame, reused while the hold condition in UpdateTargetCamera
	/// applies.
	/// </summary>
	private float mLookatOldY = 0;

	/// <summary>
	/// Blend timer and its length for look-point switches; the timer counts down in seconds.
	/// </summary>
	private float mLookatInterTimer = 0;
	private float mLookatInterTime = 0;
	public float mLookatInterKengekiTime = 0.5f;
	public float mLookatInterNormalTime = 0.5f;
	/// <summary>
	/// Extra side shift of the look point beside the player during a clash; since side points left,
	/// a negative value moves it right.
	/// </summary>
	public float mLookatInterOffset = -0.5f;
	public Vector3			mLookatInterPos = Vector3.zero;

	/// <summary>
	/// Which look-point case ran last frame, so each switch starts its blend only once.
	/// </summary>
	bool					mbLookatInterKengeki = false;
	bool					mbLookatInterNormal = false;

	/// <summary>
	/// サブカメラ
	/// </summary>
	List<PlayerCamera> subPlayerCamera = new List<PlayerCamera>();

	/// <summary>
	/// キャラ変更のフラグ
	/// </summary>
	public void changeCharacter()
	{
		// Handled in LateUpdate once the player character is alive.
		mbCharacterChange = true;
	}

	/// <summary>
	/// カットインモード開始
	/// </summary>
	/// <param name="flame">再度キャラクターを見る際のスピード。フレーム数のはずだが曖昧</param>
	public void startCutinInterNormal(float flame)
	{
		// Stores the current position, that position minus the view offset turned by Direction,
		// and that position minus the unturned follow offset (0, 0, -Dist), which shifts it +Dist
		// along world z. Example: position (0, 10, -20) with Dist 20 gives (0, 10, 0).
		isCutinInter = true;
		cutinInterFlame = 0;
		cutinInterFlameMax = flame;
		CutinInterPos = transform.position;

		CutinInterPosOffset = CutinInterPos - GetCameraOffset(CameraPosOffset, baseParam.Direction);
		CutinInterTargetPos = CutinInterPos - GetCameraPosition(baseParam.Dist, 0.0f);
	}

	/// <summary>
	/// カメラモード
	/// </summary>
	public enum CAMERA_MODE
	{
		/// <summary>
		/// NORMAL and QUEST follow the player, CUTIN plays queued cut-ins, DRAMA plays demo clips
		/// and DEBUG is driven by hand. Only CUTIN and DRAMA stop while paused.
		/// </summary>
		NORMAL,
		QUEST,
		CUTIN,
		DRAMA,
		DEBUG
	}
}
