/*
 * Runs a character's support unit: on each unpaused Update it advances several clocks from the
 * owner's delta time, and in LateUpdate it fires reserved shots and the effect and sound requests
 * whose trigger frame has been reached. Subclasses override Init to reset state and load effect,
 * sound and shot data keyed by SupportCtrl's name, then drive a step machine on AnimStep from
 * Exec. One-shot requests trigger against AnimFramePass; repeating ones trigger against AnimFrame
 * and re-arm when it is back at its start. SavePlayBack and LoadPlayBack snapshot counters and
 * general slots and restore them on the next Exec. Owner and SupportCtrl must be assigned before
 * Start, because Exec reads Owner.DeltaTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App;
using Debug = App.Debug;
using static ChrParam;

/// <summary>
/// 支援共通処理
/// </summary>
public class SupportBase : MonoBehaviour {

	/// <summary>
	/// Snapshot of step, frame counters, animator state and general slots, used to restore a
	/// support after it is re-instantiated.
	/// </summary>
	[System.Serializable]
	public class PlayBackSetting{
		public int AnimStep;
		public float AnimFrame;
		public float AnimFramePass;
		public int MotHash;
		public float NormalizeTime;
		public int[] GeneralI = new int[8];
		public float[] GeneralF = new float[8];
		public bool[] GeneralB = new bool[8];
		
		public PlayBackSetting(){
		}
		
		/// <summary>
		/// Copies element by element into this instance's own arrays, so later changes to the
		/// source snapshot do not reach this one.
		/// </summary>
		public void Set(PlayBackSetting set){
			this.AnimStep = set.AnimStep;
			this.AnimFrame = set.AnimFrame;
			this.AnimFramePass = set.AnimFramePass;
			this.MotHash = set.MotHash;
			this.NormalizeTime = set.NormalizeTime;
			for(int i=0;i<set.GeneralI.Length;i++){
				this.GeneralI[i] = set.GeneralI[i];
				this.GeneralF[i] = set.GeneralF[i];
				this.GeneralB[i] = set.GeneralB[i];
			}
		}
	}

	/// <summary>
	/// Character that supplies the delta time, the transforms used as effect joints, the floor
	/// height and the animator state read when saving.
	/// </summary>
	public CharacterCore Owner;
	/// <summary>
	/// Holds the effect, sound and shot lists and params plus card data; its name is the key for
	/// loading them.
	/// </summary>
	public CharacterCore.CharacterSupportCtrl SupportCtrl;

	public float mAnimTime = 0;			//サポートが生存してる間流れる時間(ループすると0に戻る)
	public float mAnimTimePass = 0;				//延々と生存し続けた時間
	[Tooltip("1フレーム毎にAnimTimeに加算する、実時間")]
	public float mAnimAddTimePerFrame = 0;
	public int mAnimStep = 0;		//現在のステップ
	public float mAnimStepTime = 0;		//現在のステップにおける経過時間
	public float mAnimEndTime = 0;			//最大経過時間(経過しきったら無理やり閉じる)
	public string mAnimReqName = "AnimIDLE";  //request name

	/// <summary>
	/// Origin counters advance at the runtime frame rate (fFps), so their values depend on the
	/// environment, unlike mAnimFrame below.
	/// </summary>
	public float mAnimFrameOrigin = 0;				//サポートが生存してる間流れる時間(ループすると0に戻る)
	public float mAnimFramePassOrigin = 0;				//延々と生存し続けた時間
	public float mAnimEndFrameOrigin = 0;

	/// <summary>
	/// Advances at a fixed 30 per second regardless of frame rate.
	/// </summary>
	public float mAnimFrame = 0;				//サポートが生存してる間流れるフレーム数(ループすると0に戻る)
	public float mAnimFramePass = 0;				//延々と生存し続けたフレーム数
	public float mAnimEndFrame = 0;				//経過し続けるフレーム数(経過しきったら無理やり閉じる)

	public int mEffectStep = 0;								//現在のカットインステップ[AudioList]
	
	/// <summary>
	/// Eight general-purpose slots per type for subclasses; they are saved and restored by the
	/// playback functions.
	/// </summary>
	public int[] mGeneralI = new int[8];
	public float[] mGeneralF = new float[8];
	public bool[] mGeneralB = new bool[8];
	
	public int mNowRepeat = 0;			//繰り返した回数
	/// <summary>
	/// Index of the most recently fired reservation.
	/// </summary>
	public int mNowShot = 0;
	/// <summary>
	/// Index of the next reservation to fire; reservations fire strictly in list order.
	/// </summary>
	public int mNextShot = 0;

	/// <summary>
	/// Shot parameter names, resolved through the shot list only at the moment they fire.
	/// </summary>
	public List<string> mShotReserveList;		//発射弾予約リスト

	public Vector3 mDefaultRotEA;		//デフォルトの回転
	
	public bool isPlayBack = false;			//再インスタンス化用
	public PlayBackSetting mPlayBackSet;

	// Use this for initialization
	void Awake ()
	{
		// Awake resets the clocks and creates the reservation list; Init only clears that list, so
		// it must already exist when shots are reserved.
		mAnimTime = 0;			//サポートが生存してる間流れる時間(ループすると0に戻る)
		mAnimTimePass = 0;				//延々と生存し続けた時間
		mAnimAddTimePerFrame = 0;
		mAnimStep = 0;		//現在のステップ
		mAnimStepTime = 0;		//現在のステップにおける経過時間
		mAnimEndTime = 0;			//最大経過時間(経過しきったら無理やり閉じる)
		mAnimReqName = "AnimIDLE";  //request name

		mAnimFrameOrigin = 0;				//サポートが生存してる間流れる時間(ループすると0に戻る)
		mAnimFramePassOrigin = 0;				//延々と生存し続けた時間
		mAnimEndFrameOrigin = 0;

		mAnimFrame = 0;				//サポートが生存してる間流れるフレーム数(ループすると0に戻る)
		mAnimFramePass = 0;				//延々と生存し続けたフレーム数
		mAnimEndFrame = 0;				//経過し続けるフレーム数(経過しきったら無理やり閉じる)

		mNowRepeat = 0;			//繰り返した回数

		mShotReserveList = new List<string>();
	}
	
	/// <summary>
	/// Exec runs here as well, so time is counted once in Start and again by Update on the first
	/// frame.
	/// </summary>
	void Start(){
		Exec ();
	}
	
	// Update is called once per frame
	void Update () {
		// While paused, neither the clocks nor the shot, effect and sound checks advance.
		if (PauseBase.GetPause() || PadCore.GetSyncPause()) {
			return;
		}
		Exec ();
		ExecAftter ();
	}
	void LateUpdate () {
		if (PauseBase.GetPause() || PadCore.GetSyncPause()) {
			return;
		}
		// LateExec first fires reservations in a loop, so several shots whose delays have passed
		// can fire in the same frame.
		LateExec ();
	}

	/// <summary>
	/// Inits this instance.
	/// </summary>
	public virtual void Init(){
		// mGeneral slots, mEffectStep and mNowRepeat are not reset here, and reservations are
		// cleared, so shot registration must come after base.Init.
		mAnimTime = 0;			//サポートが生存してる間流れる時間(ループすると0に戻る)
		mAnimTimePass = 0;				//延々と生存し続けた時間
		mAnimAddTimePerFrame = 0;
		mAnimStep = 0;		//現在のステップ
		mAnimStepTime = 0;		//現在のステップにおける経過時間
		mAnimEndTime = 0;			//最大経過時間(経過しきったら無理やり閉じる)
		mAnimReqName = "AnimIDLE";  //request name
		
		mAnimFrameOrigin = 0;				//サポートが生存してる間流れる時間(ループすると0に戻る)
		mAnimFramePassOrigin = 0;				//延々と生存し続けた時間
		mAnimEndFrameOrigin = 0;
		
		mAnimFrame = 0;				//サポートが生存してる間流れるフレーム数(ループすると0に戻る)
		mAnimFramePass = 0;				//延々と生存し続けたフレーム数
		mAnimEndFrame = 0;				//経過し続けるフレーム数(経過しきったら無理やり閉じる)

		// Reset the shot cursor so reservations fire again from the first entry.
		mNowShot = 0;
		mNextShot = 0;

		if(mShotReserveList != null) mShotReserveList.Clear();
	}

	/// <summary>
	/// パラメータの読み込みなど他のコンポーネントに依存する初期化
	/// </summary>
	public virtual void InitAfter(){
		// checkAnimParam is also called at the end of each Exec.
		checkAnimParam ();
	}

	/// <summary>
	/// 毎フレーム実行
	/// </summary>
	public virtual void Exec(){
			
		
		//時間のカウント
		float time = Owner.DeltaTime;
		// Kept so subclasses can read the latest frame's delta time.
		mAnimAddTimePerFrame = time;
		
		mAnimTime += time;
		// Once past the end time the clock wraps to one frame's duration rather than zero; with
		// fps 30 and an end time of 2, it drops to about 0.033.
		if (mAnimEndTime > 0 && mAnimTime > mAnimEndTime)mAnimTime = 1f/App.LocalSystem<AppSystem>.Instance.fps;
		
		mAnimTimePass += time;
		
		mAnimStepTime += time;
		
		//1/30(標準30fps)おきに加算
		//フレームは負荷軽減のために最低やね・・
		float frameTime = time * App.LocalSystem<AppSystem>.Instance.fFps;
		// Example: a delta time of 0.05 with fFps 60 adds 3 frames.
		mAnimFrameOrigin += frameTime;
		// Unlike mAnimTime, this counter clamps at its end value instead of wrapping.
		if (mAnimEndFrameOrigin > 0 && mAnimFrameOrigin > mAnimEndFrameOrigin)mAnimFrameOrigin = mAnimEndFrameOrigin;
		
		mAnimFramePassOrigin += frameTime;
		
		//環境に依存しない1秒毎に加算
		mAnimFrame += time * 30f;
		// Example: a delta time of 0.05 adds 1.5 frames; a positive end frame caps the value.
		if (mAnimEndFrame > 0 && mAnimFrame > mAnimEndFrame)mAnimFrame = mAnimEndFrame;
		
		mAnimFramePass += time * 30f;
		
		// Playback is applied after this frame's counting, so restored values replace the time
		// just added.
		if (isPlayBack) {
			PlayBack ();
			isPlayBack = false;
		}

		//void用
		checkAnimParam ();
	}

	/// <summary>
	/// 毎フレーム必ず遅れて実行
	/// LateUpdateでは呼ばない版
	/// </summary>
	public void ExecAftter(){
			
	}

	/// <summary>
	/// 毎フレーム必ず遅れて実行
	/// LateUpdate
	/// </summary>
	public virtual void LateExec(){
		
		//ショット検証
		while (checkShotReserve (AnimFramePass)) {
		}
		
		//エフェクト検証
		EffectParam.EffectRequest req = null;
		// One-shot requests spawn once when AnimFramePass reaches their frame; repeating ones
		// follow AnimFrame.
		for (int i = 0; i < SupportCtrl.mEffectParam.RequestList.Count; i++) {
			req = SupportCtrl.mEffectParam.RequestList [i];
			if (!req.RegularlyGenerate) {
				
				if (req.Finished == true)			continue;
				if (req.Frame < 0f)					continue;
				// A negative frame or an empty path disables a one-shot request.
				if (req.EftPath == string.Empty)	continue;
				
				string eftpath = req.EftPath;
				
				// A stage-only effect on another stage type is marked finished without spawning,
				// so it is never checked again.
				if (req.StgEffect && req.StageType != App.LocalSystem<ActionSystem>.Instance.StageType) {
					req.Finished = true;
				} else {
					//AnimFramePassもある
					if (AnimFramePass >= req.Frame) {

						EftController eftcontroller = null;
						Transform PositionJoint = null;
						// A named joint is found by its path under the owner; otherwise
						// EffectSystem resolves the peculiar joint; without BasisJoint the
						// transform stays null.
						if (req.PositionSetUp.BasisJoint) {
							if (req.PositionSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								PositionJoint = Owner.transform.Find (ChrDefine.JointTbl (req.PositionSetUp.Joint).jpath);
							} else {
								PositionJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.PositionSetUp.PeculiarJoint);
							}
						}
						Transform RotationJoint = null;
						if (req.RotationSetUp.BasisJoint) {
							if (req.RotationSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								RotationJoint = Owner.transform.Find (ChrDefine.JointTbl (req.RotationSetUp.Joint).jpath);
							} else {
								RotationJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.RotationSetUp.PeculiarJoint);
							}
						}
						Transform ScaleJoint = null;
						if (req.ScaleSetUp.BasisJoint) {
							if (req.ScaleSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								ScaleJoint = Owner.transform.Find (ChrDefine.JointTbl (req.ScaleSetUp.Joint).jpath);
							} else {
								ScaleJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.ScaleSetUp.PeculiarJoint);
							}
						}
						//起動
						eftcontroller = LocalSystem<EffectSystem>.Instance.CreateNewEffectBase (	eftpath,
																	PositionJoint, RotationJoint, ScaleJoint,
																	req.PositionSetUp.Follow, req.RotationSetUp.Follow, req.ScaleSetUp.Follow, 
																	req.exEffect);
						// Only applied when the owner currently stands on a floor.
						if (req.bPostionFloor && Owner.mCurrentFloor != ChrDefine.eFLOORTYPE.NONE) {
							LocalSystem<EffectSystem>.Instance.SetFloorHeight (eftcontroller, true, Owner.mFloorY);
						}
						// The joint is passed only when the position is joint-based.
						LocalSystem<EffectSystem>.Instance.SetNewPosOffset (eftcontroller, req.PositionSetUp.Offset, (req.PositionSetUp.BasisJoint?PositionJoint:null));
						LocalSystem<EffectSystem>.Instance.SetNewRotOffset (eftcontroller, req.RotationSetUp.Offset);
						LocalSystem<EffectSystem>.Instance.SetNewSclOffset (eftcontroller, req.ScaleSetUp.Offset);
						if (!req.DisappearSetUp.NoChangeAnm) {
							LocalSystem<EffectSystem>.Instance.SetNewWithAnm (eftcontroller, Owner,req.DisappearSetUp.IgnoreAnm);
						}
						//モーション終了から、指定フレームで消滅
						if (req.DisappearSetUp.EndFrame > 0.0001f) {
							// Values up to 0.0001 count as unset, so zero disables the timed
							// removal.
							LocalSystem<EffectSystem>.Instance.SetNewEndFrame (eftcontroller, Owner, req.DisappearSetUp.EndFrame);
						}
						//攻撃HIT時に強制消滅
						if (req.DisappearSetUp.HitAtk) {
							LocalSystem<EffectSystem>.Instance.SetNewDestoryF (eftcontroller, 4u, Owner);
						}
						if (req.DisappearSetUp.CheckOwnerNoActive) {
							LocalSystem<EffectSystem>.Instance.SetNewDestoryF (eftcontroller, 64u, Owner);
						}
						//モーション終了から、指定フレームで消滅(切り替え時)
						if (req.DisappearSetUp.EndFrame_NextAnm > 0.0001f) {
							LocalSystem<EffectSystem>.Instance.SetNewEndFrame_NextAnm (eftcontroller, Owner, req.DisappearSetUp.EndFrame_NextAnm);
						}
						//過剰エフェクトでの、キャラ用エフェクト消滅
						LocalSystem<EffectSystem>.Instance.SetDestoryCaseEffect(eftcontroller,req.DestroyCase,Owner);
						if (req.overColor.bColorChange) {
							for (int j = 0; j < req.overColor.mColorList.Count; j++) {
								LocalSystem<EffectSystem>.Instance.SetOverrideStartColor (eftcontroller, req.overColor.mColorList[j].objName,  req.overColor.mColorList[j].color);
							}
						}
						//ステージエフェクトは
						if (req.overStgColor.StgEffect_Color && LocalSystem<ActionSystem>.Instance != null) {
							for (int j = 0; j < req.overStgColor.mColorList.Count; j++) {
								LocalSystem<EffectSystem>.Instance.SetOverrideStartColor (eftcontroller, req.overStgColor.mColorList[j].objName, LocalSystem<ActionSystem>.Instance.StageEffectColor);
							}
						}
						//進行速度反映
						LocalSystem<EffectSystem>.Instance.SetRateActive(eftcontroller, req.OwnerRate, req.bHitStop, Owner);
						
						// Prevents the request from spawning again on later frames.
						req.Finished = true;
					}
				}
			} else {
				// A finished repeating request re-arms once the rounded AnimFrame is back at 0 or
				// 1; otherwise it waits.
				if (req.Finished == true) {
					if (AnimFrame < 1.0001f) {
						req.Finished = false;
					} else {
						continue;
					}
				}
				// A negative frame disables the request; the trigger compares against the looping
				// AnimFrame, not AnimFramePass.
				if (req.Frame < 0f)					continue;

				//AnimFsrameもある
				if (AnimFrame >= req.Frame) {
					string eftpath = req.EftPath;
				
					// On a stage mismatch the request is only marked finished, so it re-arms and
					// is checked again next cycle.
					if (req.StgEffect && req.StageType != App.LocalSystem<ActionSystem>.Instance.StageType) {
						req.Finished = true;
					} else {
				
						EftController eftcontroller = null;
						Transform PositionJoint = null;
						if (req.PositionSetUp.BasisJoint) {
							if (req.PositionSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								PositionJoint = Owner.transform.Find (ChrDefine.JointTbl (req.PositionSetUp.Joint).jpath);
							} else {
								PositionJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.PositionSetUp.PeculiarJoint);
							}
						}
						Transform RotationJoint = null;
						if (req.RotationSetUp.BasisJoint) {
							if (req.RotationSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								RotationJoint = Owner.transform.Find (ChrDefine.JointTbl (req.RotationSetUp.Joint).jpath);
							} else {
								RotationJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.RotationSetUp.PeculiarJoint);
							}
						}
						Transform ScaleJoint = null;
						if (req.ScaleSetUp.BasisJoint) {
							if (req.ScaleSetUp.Joint != ChrDefine.eJoint.J_NULL) {
								ScaleJoint = Owner.transform.Find (ChrDefine.JointTbl (req.ScaleSetUp.Joint).jpath);
							} else {
								ScaleJoint = LocalSystem<EffectSystem>.Instance.getChrJointTransform (Owner.gameObject, req.ScaleSetUp.PeculiarJoint);
							}
						}
						//起動
						eftcontroller = LocalSystem<EffectSystem>.Instance.CreateNewEffectBase (	eftpath,
																	PositionJoint, RotationJoint, ScaleJoint,
																	req.PositionSetUp.Follow, req.RotationSetUp.Follow, req.ScaleSetUp.Follow, 
																	req.exEffect);
						if (req.bPostionFloor && Owner.mCurrentFloor != ChrDefine.eFLOORTYPE.NONE) {
							LocalSystem<EffectSystem>.Instance.SetFloorHeight (eftcontroller, true, Owner.mFloorY);
						}
						LocalSystem<EffectSystem>.Instance.SetNewPosOffset (eftcontroller, req.PositionSetUp.Offset, (req.PositionSetUp.BasisJoint?PositionJoint:null));
						LocalSystem<EffectSystem>.Instance.SetNewRotOffset (eftcontroller, req.RotationSetUp.Offset);
						LocalSystem<EffectSystem>.Instance.SetNewSclOffset (eftcontroller, req.ScaleSetUp.Offset);
						// Unlike the one-shot branch, no end-frame, hit or owner-inactive removal
						// settings are applied here.
						if (!req.DisappearSetUp.NoChangeAnm) {
							LocalSystem<EffectSystem>.Instance.SetNewWithAnm (eftcontroller, Owner,req.DisappearSetUp.IgnoreAnm);
						}
						//過剰エフェクトでの、キャラ用エフェクト消滅
						LocalSystem<EffectSystem>.Instance.SetDestoryCaseEffect(eftcontroller,req.DestroyCase,Owner);
						if (req.overColor.bColorChange) {
							for (int j = 0; j < req.overColor.mColorList.Count; j++) {
								LocalSystem<EffectSystem>.Instance.SetOverrideStartColor (eftcontroller, req.overColor.mColorList[j].objName,  req.overColor.mColorList[j].color);
							}
						}
						//ステージエフェクトは
						if (req.overStgColor.StgEffect_Color && LocalSystem<ActionSystem>.Instance != null) {
							for (int j = 0; j < req.overStgColor.mColorList.Count; j++) {
								LocalSystem<EffectSystem>.Instance.SetOverrideStartColor (eftcontroller, req.overStgColor.mColorList[j].objName, LocalSystem<ActionSystem>.Instance.StageEffectColor);
							}
						}
						//進行速度反映
						LocalSystem<EffectSystem>.Instance.SetRateActive(eftcontroller, req.OwnerRate, req.bHitStop, Owner);
					
						req.Finished = true;
					}
				}
				
			}
		}
		//SEのリクエスト検索
		ChrParam.AudioParam.AudioRequest SEreq = null;
		// Sound requests follow the same one-shot and repeating rules as effects.
		for (int i = 0; i < SupportCtrl.mAudioParam.RequestList.Count; i++) {
			SEreq = SupportCtrl.mAudioParam.RequestList [i];
			bool bIsPlay = false;
			if (!SEreq.CycleOccur) {
				
				if (SEreq.Finished == true)		continue;
				if (SEreq.Frame < 0f)			continue;
				// One-shot sounds wait for AnimFramePass to reach their frame.
				if (AnimFramePass < SEreq.Frame)continue;
				
				if(!SEreq.ProbOccur){
					bIsPlay = true;
					SEreq.Finished = true;
				}else{
					// Range(0,100) yields 0 to 99, so a Prob of 30 plays on 30 of the 100 values.
					int rnd01 = UnityEngine.Random.Range(0,100);
					if (SEreq.Prob > rnd01) {
						bIsPlay = true;
					}
					// Finished is set even when the roll fails, so a missed one-shot sound is not
					// retried.
					SEreq.Finished = true;
				}
			} else {
				// Re-arms when the rounded AnimFrame is back at 0 or 1, as for effects.
				if (SEreq.Finished == true) {
					if (AnimFrame < 1.0001f) {
						SEreq.Finished = false;
					} else {
						continue;
					}
				}
				if (SEreq.Frame < 0f)			continue;
				if (AnimFrame < SEreq.Frame)	continue;
				if(!SEreq.ProbOccur){
					bIsPlay = true;
					SEreq.Finished = true;
				}else{
					int rnd01 = UnityEngine.Random.Range(0,100);
					if (SEreq.Prob > rnd01) {
						bIsPlay = true;
					}
					SEreq.Finished = true;
				}
			}
			if(bIsPlay){
				string SEName = SEreq.AudioName;
				// Plays by name through the audio system.
				App.LocalSystem<AudioSystem>.Instance.PlaySE(SEName);
			}
		}
	}

	public virtual void PostExec(){}

	/// <summary>
	/// 再生テスト
	/// </summary>
	public virtual void PlayBack(){
		// Times are rebuilt from the saved frames at 30 per second; for example, frame 45 gives an
		// AnimTime of 1.5. mAnimStepTime, MotHash and NormalizeTime are not applied here.
		this.AnimStep 		= mPlayBackSet.AnimStep;
		this.AnimTime 		= mPlayBackSet.AnimFrame / 30f;
		this.AnimTimePass 	= mPlayBackSet.AnimFramePass / 30f;
		
		// Origin frames are recomputed with fps; with fps 60, an AnimTime of 1.5 gives 90.
		this.mAnimFrameOrigin 		= this.AnimTime 	* App.LocalSystem<AppSystem>.Instance.fps;
		this.mAnimFramePassOrigin 	= this.AnimTimePass * App.LocalSystem<AppSystem>.Instance.fps;
		
		this.AnimFrame 		= mPlayBackSet.AnimFrame;
		this.AnimFramePass 	= mPlayBackSet.AnimFramePass;
		for(int i=0;i<mPlayBackSet.GeneralI.Length;i++){
			this.mGeneralI [i]	= mPlayBackSet.GeneralI [i];
			this.mGeneralF [i]	= mPlayBackSet.GeneralF [i];
			this.mGeneralB [i]	= mPlayBackSet.GeneralB [i];
		}
	}

	//===================
	// サポートアニメチェンジ
	//===================
	/// <summary>
	/// Changes the anm.
	/// </summary>
	public virtual void ChangeAnm(string nextAnm){
	}

	/// <summary>
	/// アニメ同期処理
	/// </summary>
	private void checkAnimParam( ){
	}

	//==========================
	// サポート能力による共通処理
	//==========================
	/// <summary>
	/// カットイン強制終了
	/// </summary>
	public void ForceClearCutin(){
	}
	
	//==========================
	// ステップ展開
	//==========================
	public float AnimTime{get{return mAnimTime;}set{mAnimTime=value;}}
	public float AnimTimePass{get{return mAnimTimePass;}set{mAnimTimePass=value;}}
	public float AnimAddTimePerFrame{get{return mAnimAddTimePerFrame;}set{mAnimAddTimePerFrame=value;}}
	public int AnimStep{get{return mAnimStep;}set{mAnimStep=value;}}
	public float AnimStepTime{get{return mAnimStepTime;}set{mAnimStepTime=value;}}
	/// <summary>
	/// Resets the step clock so subclasses can time each step from zero.
	/// </summary>
	public void NextStep(int step){
		mAnimStep=step;
		mAnimStepTime = 0;
	}

	public string AnimReqName{get{return mAnimReqName;}set{mAnimReqName=value;}}
	public float AnimEndTime{get{return mAnimEndTime;}set{mAnimEndTime=value;}}

	/// <summary>
	/// Readers get whole frames; for example, an internal 2.4 reads as 2.
	/// </summary>
	public float AnimFrame{get{return Mathf.Round(mAnimFrame);}set{mAnimFrame=value;}}
	public float AnimFramePass{get{return Mathf.Round(mAnimFramePass);}set{mAnimFramePass=value;}}
	public float AnimEndFrame{get{return Mathf.Round(mAnimEndFrame);}set{mAnimEndFrame=value;}}

	public void NextEffectStep(int step){
		mEffectStep = step;
	}

	/// <summary>
	/// 再生用・セーブ
	/// </summary>
	public virtual PlayBackSetting SavePlayBack(){
		// A fresh snapshot each call, so earlier returned snapshots are not changed later. Frames
		// are stored already rounded.
		mPlayBackSet = new PlayBackSetting ();
		mPlayBackSet.AnimStep 		= this.AnimStep;
		mPlayBackSet.AnimFrame 		= this.AnimFrame;
		mPlayBackSet.AnimFramePass 	= this.AnimFramePass;
		// Reads the current state of animator layer 0.
		mPlayBackSet.MotHash 		= Owner.keepAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
		mPlayBackSet.NormalizeTime 	= Owner.keepAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		for(int i=0;i<this.mGeneralI.Length;i++){
			mPlayBackSet.GeneralI [i]	= this.mGeneralI [i];
			mPlayBackSet.GeneralF [i]	= this.mGeneralF [i];
			mPlayBackSet.GeneralB [i]	= this.mGeneralB [i];
		}
		return mPlayBackSet;
	}

	/// <summary>
	/// 再生用
	/// </summary>
	public virtual void LoadPlayBack(PlayBackSetting set){
		// Only flags and copies the snapshot; it is applied inside the next Exec.
		this.isPlayBack = true;
		mPlayBackSet = new PlayBackSetting ();
		mPlayBackSet.Set(set);
	}

	/// <summary>
	/// サポートの支援効果
	/// </summary>
	public void SUPPORT_EFFECT_SET(){
		// With no effect list this returns silently; with no entry for this name it logs and
		// leaves the current params unchanged.
		EffectList eftlist = SupportCtrl.mEffectList;
		if (eftlist == null) {
			return;
		}
		EffectParam param = eftlist.getEffectParam (SupportCtrl.name);
		if (param == null) {
			Debug.Log("SUPPORT_EFFECT_SET NONE" + SupportCtrl.name);
			return;
		}
		SupportCtrl.mEffectParam.Set (param);
	}
	
	/// <summary>
	/// アタック系のサウンドを読み込む
	/// </summary>
	public void SUPPORT_AUDIO_SET(){
		AudioList audiolist = SupportCtrl.mAudioList;
		if (audiolist == null) {
			return;
		}
		// Same lookup as for effects, keyed by SupportCtrl's name.
		AudioParam param = audiolist.getAudioParam (SupportCtrl.name);
		if (param == null) {
			Debug.Log("SUPPORT_SOUND_SET NONE" + SupportCtrl.name);
			return;
		}
		
		SupportCtrl.mAudioParam.Set(param);
	}
	
	/// <summary>
	/// サポートの攻撃に関するパラメータをセット
	/// </summary>
	public void SUPPORT_SHOT_SET(){
		// Appends every shot registered for this support's name.
		SetShotReserveList (SupportCtrl.name);
	}
	
	//============================
	// ショット依頼
	//============================
	/// <summary>
	/// 発射弾予約を立てる
	/// </summary>
	/// <returns>The shot reserve.</returns>
	public int SetShotReserve(string name){
		// Returns the index of the new entry.
		mShotReserveList.Add (name);
		return mShotReserveList.Count - 1;
	}
	/// <summary>
	/// パラメータリストから一括登録の場合はこちら
	/// </summary>
	/// <returns>The shot reserve list.</returns>
	public int SetShotReserveList(string name){
		// Returns -1 without a shot list; it also returns -1 when nothing was added to an empty
		// list.
		ShotList shotList = getShotList ();
		if (shotList == null) {
			return -1;
		}
		// Every entry whose ApplyName matches is added, so duplicates add their shots again.
		for(int i=0;i<shotList.mList.Count;i++){
			if (shotList.mList [i].ApplyName == name) {
				for(int j=0;j<shotList.mList [i].paramList.Count;j++){
					SetShotReserve(shotList.mList [i].paramList[j].name);
				}
			}
		}
		return mShotReserveList.Count - 1;
	}
	/// <summary>
	/// ショット検索
	/// </summary>
	public bool checkShotReserve(float animFrame){
		// Fires only the next reservation in order, so a later shot with a shorter delay waits for
		// earlier ones.
		if ((mNextShot < mShotReserveList.Count) && ( animFrame >= getShotList().getShotParam( mShotReserveList[mNextShot] ).delayTime) ) {
			//shotCoreとshotCoreparamを発射する
			ShotCore shot = LocalSystem<ShotSystem>.Instance.CreateShotDelayParam(getShotList().getShotParam( mShotReserveList[mNextShot] ),Owner, 2f);
			// The cursor advances even when no shot is created, so that reservation is skipped.
			if (shot != null) {
				int support_power = 0;
				// Sums every card ability value as the power percentage.
				for (int i = 0; i < this.SupportCtrl.mCardData.mAbilityData.Length; i++) {
					support_power += this.SupportCtrl.mCardData.mAbilityData [i].value;
				}
				if (support_power > 0) {
					int base_power = 100;
					// Power is multiplied by the sum and then divided by 100; for example, power
					// 40 with a sum of 150 becomes 60. A sum of zero or less leaves the power as
					// is.
					shot.mAtkCtrl.Power *= support_power;
					shot.mAtkCtrl.Power /= base_power;
				}
			}
			mNowShot = mNextShot;
			mNextShot++;
			return true;
		}
		return false;
	}
	/// <summary>
	/// 現在のショットリストを取得
	/// </summary>
	/// <returns>The shot list.</returns>
	public ShotList getShotList () {
		// Reservations are looked up by name in this list each time they are checked.
		return SupportCtrl.mShotList;
	}
}
