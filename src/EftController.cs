/*
 * Drives a spawned particle effect tied to a CharacterCore owner. Update copies the owner's speed
 * or hit-stop rate to the effect's particle systems, its Animator and any EffectUVScroll.
 * LateUpdate advances a lifetime timer, makes the object follow parent transforms or the game
 * camera, and tests the destroyF conditions. When a condition fires, the object is destroyed at
 * once, or, if a destroy effect is set, the follow-up effects are spawned through EffectSystem and
 * a countdown ends the object later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * エフェクトの割り切りが出来る、
 * キャラクター同士の寄り添いが出来る為だけに作成された拡張型とかのつもり
 */
public class EftController : MonoBehaviour {

	/// <summary>
	/// Bit flags for controlF. DEMO_EXEC lets camera and parent placement run even while
	/// mbCutinCamPlay is true. OBJ_CAM_POS and OBJ_CAM_VEC act only when the matching parent branch
	/// does not run.
	/// </summary>
	public struct CONTROLF
	{
		public const UInt32 DEMO_EXEC = 0x1;
		public const UInt32 OBJ_CAM_VEC = 0x2;
		public const UInt32 OBJ_CAM_POS = 0x4;
	};

	/// <summary>
	/// Bit flags for destroyF, each tested on its own in LateUpdate; any one that fires requests
	/// destruction for that frame.
	/// </summary>
	public struct DESTROYF
	{
		public const UInt32 CHANGE_ANM = 0x1;
		public const UInt32 FRAME_ANM = 0x2;
		public const UInt32 HIT_ATK = 0x4;
		public const UInt32 FRAME_NEXTANM = 0x8;
		public const UInt32 KENKI = 0x10;
		public const UInt32 SUP_ATKUP = 0x20;
		public const UInt32 OWNER_NOACTIVE = 0x40;
	};

    public ParticleSystem myParticle;
    public CharacterCore owner;
    public bool bOwnerRate; //<^ オーナーの制御速度で回す場合に指定
    public bool bHitStop;   //<^ システム固有のヒットストップで回す場合に指定
    /// <summary>
    /// Compared with startLifetime, and advanced in LateUpdate at the same rate that Update chose
    /// for playback.
    /// </summary>
    private float timer = 0;
    public bool isParentDestroy = false;

	public Transform	positionParent = null;
	public Transform	rotationParent = null;
	public Transform	scaleParent = null;
	/// <summary>
	/// These latch the first time a parent is followed, so a parent that later reads as null can be
	/// told apart from one never assigned.
	/// </summary>
	private bool	positionParentExist;
	private bool	rotationParentExist;
	private bool	scaleParentExist;

	public Vector3	positionOffset = Vector3.zero;
	public Quaternion	rotationOffset = Quaternion.identity;
	public Vector3	scaleOffset = Vector3.one;

	public bool isDestroyEffect;	// 破棄を行いますか
	public ChrParam.EffectParam destroyEffect;	// 破棄に伴うエフェクト
	private bool isAutoDestroy;		// 破壊処理中
	private float autoDestroyFrame = -1;
	/// <summary>
	/// Captured in each LateUpdate before that frame's follow step, so follow-up effects start
	/// where this object was placed on the previous pass.
	/// </summary>
	private Vector3 destroyPosition = Vector3.zero;
	private Quaternion destroyRotation = Quaternion.identity;
	private Vector3 destroyScale = Vector3.one;
	/// <summary>
	/// Starts true, so the owner's FORCE flag is ignored until the owner has advanced one frame
	/// (DeltaTime above 0.0001). FRAME_NEXTANM sets it back to true.
	/// </summary>
	private bool isOccurFrame = true;

	public bool isFloorY = false;//<!高さは地面に固定する(positionOffsetのyの値を採用し、調整する)
	public float floorHeight = 0;//<!指定された高さ(isFloorYが有効だとposOffsetの高さと、これが合体した値になる)

	public UInt32 controlF;
	public UInt32 destroyF;
	
	public List<string> ignoreAnmNo;	// アニメ更新で変化があった場合、そのアニメ名が含まれていたら破棄しないものとする
	public float checkAnimFrame = 0;							// アニメ指定でのフレーム経過値確認

	public bool nextAnm = false;								// 連鎖検索用
	public float checkAnimFrame_NextAnm = 0;
	
	/// <summary>
	/// NONE means nothing has been recorded yet, so the first recorded number does not count as a
	/// change.
	/// </summary>
	public AnimBase.eANIMNO checkAnmNo = AnimBase.eANIMNO.NONE;
	public AnimBase.eANIMNO checkAnmNoOld = AnimBase.eANIMNO.NONE;
	void Awake()
    {
        // Only a ParticleSystem on this object is taken. Without one, speed sync, the lifetime end
        // and parent following are skipped, while camera placement and owner destroy checks still
        // run.
        myParticle = GetComponent<ParticleSystem>();
    }

    void Update()
    {
		if(myParticle != null && owner != null)
        {
			// bOwnerRate wins when both flags are set. Rates are pushed only when the root
			// playbackSpeed differs, so the child searches run on changes, not every frame.
			// GetComponentsInChildren also returns the root system.
			if (bOwnerRate)
            {
                if (myParticle.playbackSpeed != owner.TotalSpeed)
                {
                    myParticle.playbackSpeed = owner.TotalSpeed;
                    var etes = myParticle.gameObject.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < etes.Length; i++)
                    {
                        etes[i].playbackSpeed = owner.TotalSpeed;
                    }

                    var anim = myParticle.gameObject.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.speed = owner.TotalSpeed;
                    }

					var uvScroll = myParticle.gameObject.GetComponentInChildren<EffectUVScroll>();
					if( (bool)uvScroll ){
						uvScroll.SetTime( owner.TotalSpeed );
					}
				}
			}else if( bHitStop ){

				float hitStopRate = App.LocalSystem<ActionSystem>.Instance.getSystemRate( owner.mUniqueId );
                if (myParticle.playbackSpeed != hitStopRate)
                {
                    myParticle.playbackSpeed = hitStopRate;
                    var etes = myParticle.gameObject.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < etes.Length; i++)
                    {
                        etes[i].playbackSpeed = hitStopRate;
                    }

                    var anim = myParticle.gameObject.GetComponent<Animator>();
                    if (anim != null)
                    {
						anim.speed = hitStopRate;
                    }
					
					var uvScroll = myParticle.gameObject.GetComponentInChildren<EffectUVScroll>();
					if( (bool)uvScroll ){
						uvScroll.SetTime( hitStopRate );
					}
				}
			}
        }
    }

	private void LateUpdate()
	{
		// The method keeps running after this Destroy, because Unity destroys the object only at
		// the end of the frame.
		if ( myParticle != null && myParticle.particleCount == 0 && timer >= myParticle.startLifetime && !myParticle.loop )
		{
			if ( gameObject.transform.parent != null && isParentDestroy )
			{
				Destroy(gameObject.transform.parent.gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
			if( myParticle != null ){
				myParticle.Clear();
			}
		}
		if (bOwnerRate && owner!=null) {
			timer += owner.DeltaTime;
		} else if( bHitStop && owner!=null ){
			timer += App.LocalSystem<AppSystem>.Instance.AppFrame * App.LocalSystem<ActionSystem>.Instance.getSystemRate( owner.mUniqueId );
		}else{
			timer += App.LocalSystem<AppSystem>.Instance.AppFrame;
		}

		// This is the countdown after the follow-up effects were spawned: no more following or
		// destroy checks run. If AppFrame times fps is 1 per frame, a value of 1.0 goes 1 to 0 to
		// -1, and the object is destroyed on the second pass.
		if( isAutoDestroy )
		{
			if (bOwnerRate && owner != null) {
				autoDestroyFrame -= owner.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps;
			} else if( bHitStop && owner != null ){
				autoDestroyFrame -= App.LocalSystem<AppSystem>.Instance.AppFrame * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<ActionSystem>.Instance.getSystemRate( owner.mUniqueId );
			}else{
				autoDestroyFrame -= App.LocalSystem<AppSystem>.Instance.AppFrame * App.LocalSystem<AppSystem>.Instance.fps;
			}
			
			if( autoDestroyFrame < 0 )
			{
				Destroy(gameObject);
				if( myParticle != null ){
					myParticle.Clear();
				}
			}
			return;
		}
		
		if (isDestroyEffect)
		{
			destroyPosition = gameObject.transform.position;
			destroyRotation = gameObject.transform.rotation;
			destroyScale = gameObject.transform.localScale;
		}

		//<!表示位置指定
		if(myParticle != null && positionParent != null){
			if( Utility.tstFLAG( controlF, CONTROLF.DEMO_EXEC ) || App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay == false ){
				// MultiplyVector applies the parent's rotation and scale to positionOffset, but
				// not its translation.
				gameObject.transform.position = positionParent.position + positionParent.localToWorldMatrix.MultiplyVector(positionOffset);
				positionParentExist = true;
			}

			//<!Ｙ座標を地面に固定
			if( isFloorY ){
				if( owner != null && owner.CurrentFloor != ChrDefine.eFLOORTYPE.NONE ){
					floorHeight = owner.mFloorY;
				}
				Vector3 _pos = gameObject.transform.position;
				_pos.y = floorHeight + positionOffset.y;
				gameObject.transform.position = _pos;
			}
		}else
		if( Utility.tstFLAG( controlF, CONTROLF.OBJ_CAM_POS ) ){
			if( Utility.tstFLAG( controlF, CONTROLF.DEMO_EXEC ) || App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay == false ){
				//カメラの視線より1m前方に出る
				Vector3 _forward = App.LocalSystem<ActionSystem>.Instance.GameCamera.transform.forward.normalized;
				Vector3 _cameraPos = App.LocalSystem<ActionSystem>.Instance.GameCamera.transform.position;
				gameObject.transform.position = _cameraPos + _forward * 1.0f;
				Vector3 _off = positionOffset;
				gameObject.transform.position += _off;
			}
		}

		//<!回転
		if(myParticle != null && rotationParent != null){
			// rotationOffset is applied in the parent's local frame.
			gameObject.transform.rotation = rotationParent.rotation * rotationOffset;
			rotationParentExist = true;
		}else
		if( Utility.tstFLAG( controlF, CONTROLF.OBJ_CAM_VEC ) ){
			if( Utility.tstFLAG( controlF, CONTROLF.DEMO_EXEC ) || App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay == false ){
				gameObject.transform.LookAt( App.LocalSystem<ActionSystem>.Instance.GameCamera.transform.position );
				gameObject.transform.rotation = gameObject.transform.rotation * rotationOffset;
			}
		}

		//<!拡縮
		if(myParticle != null && scaleParent != null){
			// Dividing by this object's parent's world scale makes the world scale match
			// scaleParent, so the object must have a parent with non-zero scale. Example:
			// scaleParent scale 2, parent scale 0.5 and scaleOffset 1.5 give a local scale of 6
			// and a world scale of 3.
			gameObject.transform.localScale = new Vector3(scaleParent.lossyScale.x / gameObject.transform.parent.lossyScale.x, scaleParent.lossyScale.y / gameObject.transform.parent.lossyScale.y, scaleParent.lossyScale.z / gameObject.transform.parent.lossyScale.z);
			gameObject.transform.localScale = Vector3.Scale( gameObject.transform.localScale, scaleOffset );
			scaleParentExist = true;
		}

		bool _destroy = false;

		if( owner!=null )
		{
			bool _isAnm = false;
			if(owner.mCurrentAnim != null && checkAnmNo != owner.mCurrentAnim.getAnimNo())
			{
				if(checkAnmNo != AnimBase.eANIMNO.NONE){
					_isAnm = true;
				}
				checkAnmNo = owner.mCurrentAnim.getAnimNo();
			}
	        if (checkAnmNoOld != owner.mAnimNoOld )
			{
				if (checkAnmNoOld != AnimBase.eANIMNO.NONE){
					_isAnm = true;
				}
	            checkAnmNoOld = owner.mAnimNoOld;
	        }
			
			// A forced animation update also counts as a change, but only after isOccurFrame was
			// cleared on an earlier frame.
			if( Utility.tstFLAG( owner.mPrgF, ChrDefine.ePRG_UPDATE_ANMF.FORCE ) && isOccurFrame==false && owner.DeltaTime> 0.0001f ){
				_isAnm = true;
			}
			isOccurFrame = owner.DeltaTime> 0.0001f ? false : isOccurFrame;
			
			if (Utility.tstFLAG( destroyF, DESTROYF.CHANGE_ANM ) && _isAnm )
			{//<!アニメ変わったのでとりあえず破棄
				// isIgnore true means destroy. Only an entry equal to the new animation's enum
				// name prevents it. The list is cleared after each check, so an entry protects
				// against one change only.
				bool isIgnore = true;
				if (ignoreAnmNo != null)
                {
					for( int i=0;i<ignoreAnmNo.Count;++i ){
						if ( checkAnmNo.ToString().Equals(ignoreAnmNo[i]) ){
							isIgnore = false;
                        }
                    }
                    ignoreAnmNo.Clear();
                }

				_destroy = isIgnore;
            }

			// This compares against whatever animation the owner is playing now.
			if (Utility.tstFLAG( destroyF, DESTROYF.FRAME_ANM ) && owner.mCurrentAnim != null && owner.mCurrentAnim.AnimFramePass >= checkAnimFrame ){
				//<!キャラクターに紐づけされたアニメーション再生中、指定フレーム経過で消す(落下ビーム的な)
				_destroy = true;
			}

			if (Utility.tstFLAG( destroyF, DESTROYF.HIT_ATK ) && Utility.tstFLAG( owner.mPrgF, ChrDefine.ePRG_UPDATE_ANMF.HITACT ) ){
				//<!アクション確定ヒットで破棄
				_destroy = true;
			}

			// This works in two stages. The first change sets nextAnm and adds CHANGE_ANM, which
			// is tested earlier in this method and so acts from the next frame. After that,
			// passing checkAnimFrame_NextAnm ends the effect, and so does the next animation
			// change unless SetIgnoreAnmNo is called again.
			if (Utility.tstFLAG( destroyF, DESTROYF.FRAME_NEXTANM )){
				//<!アニメ連鎖指定
				if (!nextAnm){

					//<!破棄フラグが有効になったら何もしない
					nextAnm = _isAnm;
					if (nextAnm == true)
					{
						//<!破棄フラグの付け替え
						Utility.orFLAG(ref destroyF, DESTROYF.CHANGE_ANM);
						if (ignoreAnmNo != null)
						{
							ignoreAnmNo.Clear();
						}

						//<!距離に応じてエフェクトの鳴るタイミングをずらす処理の伏兵対応
						isOccurFrame = true;
					}
				}
				else
				{
					//<!連鎖的に次のアニメが始まった時に指定して消す(溜ビームの霧が残っていると美しくないので)
					if (owner.mCurrentAnim != null && owner.mCurrentAnim.AnimFramePass >= checkAnimFrame_NextAnm)
						_destroy = true;
				}

			}

			// None of the checks clears the request, so any single one firing is enough.
			if (Utility.tstFLAG( destroyF, DESTROYF.KENKI ) && owner != null && owner.tstKenkiRelease() == false ){
				//<!剣気が緩んだ
				_destroy = true;
			}

			if (Utility.tstFLAG( destroyF, DESTROYF.SUP_ATKUP ) && owner != null ){
				List<ChrParam.BuffElement> _buffList = owner.CheckBuff(ChrParam.BuffElement.eBuffType.ATK_UP, -1, null, null, null,true);
				if( _buffList.Count > 0 ){
					_destroy = true;
				}
			}

			if (Utility.tstFLAG( destroyF, DESTROYF.OWNER_NOACTIVE ) && owner != null ){
				if( Utility.tstFLAG( owner.mChrF, 0x1u ) && Utility.tstFLAG( owner.mChrF, 0x20000000u ) ){
					_destroy = true;
				}
			}
		}

		//<!位置指定制御があるに、指定オブジェクトが消えていたら自分も消える
		if(myParticle != null && (positionParentExist || rotationParentExist || scaleParentExist) ){
			// Unity's overloaded null test is also true for a destroyed Transform, so losing a
			// followed parent ends the effect.
			if( positionParentExist && positionParent == null ){
				_destroy = true;
			}

			if( rotationParentExist && rotationParent == null ){
				_destroy = true;
			}

			if( scaleParentExist && scaleParent == null ){
				_destroy = true;
			}
		}

		if (_destroy == true)
		{
			//<!消さずに置き土産を残して、終了する				
			if (isDestroyEffect && destroyEffect != null)
			{//<!設定された置き土産(上昇気流等)の最初のポジションは、最後に記録された値に設定(位置指定とか考えたく無いから)
				// Each request is spawned once, because the countdown branch returns early on
				// later passes. Parents are passed only where BasisJoint is set; the other
				// requests start from the recorded transform.
				for (int i = 0; i < destroyEffect.RequestList.Count; ++i)
				{
					EftController _tmpEffect = null;
					Transform _positionParent = null;
					if (destroyEffect.RequestList[i].PositionSetUp.BasisJoint)
					{
						_positionParent = positionParent;
					}
					Transform _rotationParent = null;
					if (destroyEffect.RequestList[i].RotationSetUp.BasisJoint)
					{
						_rotationParent = rotationParent;
					}
					Transform _scaleParent = null;
					if (destroyEffect.RequestList[i].ScaleSetUp.BasisJoint)
					{
						_scaleParent = scaleParent;
					}
					_tmpEffect = App.LocalSystem<EffectSystem>.Instance.CreateNewEffectBase(
						destroyEffect.RequestList[i].EftPath
						, _positionParent, _rotationParent, _scaleParent
						, destroyEffect.RequestList[i].PositionSetUp.Follow
						, destroyEffect.RequestList[i].RotationSetUp.Follow
						, destroyEffect.RequestList[i].ScaleSetUp.Follow
						, destroyEffect.RequestList[i].exEffect);

					//<!位置指定のパターンが増えるたびにめんどくなるけれど・・・（簡易）
					if( destroyEffect.RequestList[i].PositionSetUp.BasisJoint == false ){
						_tmpEffect.gameObject.transform.position = destroyPosition;
					}
					if( destroyEffect.RequestList[i].RotationSetUp.BasisJoint == false ){
						_tmpEffect.gameObject.transform.rotation = destroyRotation;
					}
					if( destroyEffect.RequestList[i].ScaleSetUp.BasisJoint == false ){
						_tmpEffect.gameObject.transform.localScale = destroyScale;
					}

					if ( destroyEffect.RequestList[i].bPostionFloor && owner != null && owner.mCurrentFloor != ChrDefine.eFLOORTYPE.NONE)
					{
						App.LocalSystem<EffectSystem>.Instance.SetFloorHeight( _tmpEffect, true, owner.mFloorY);
					}
					App.LocalSystem<EffectSystem>.Instance.SetNewPosOffset( _tmpEffect, destroyEffect.RequestList[i].PositionSetUp.Offset, 
					               destroyEffect.RequestList[i].PositionSetUp.BasisJoint ? _positionParent : null);
					App.LocalSystem<EffectSystem>.Instance.SetNewRotOffset( _tmpEffect, destroyEffect.RequestList[i].RotationSetUp.Offset);
					App.LocalSystem<EffectSystem>.Instance.SetNewSclOffset( _tmpEffect, destroyEffect.RequestList[i].ScaleSetUp.Offset);
				}
				// The object is not destroyed here and lives on through the autoDestroyFrame
				// countdown. If isDestroyEffect is set without a destroyEffect, the object is
				// destroyed at once instead.
				isAutoDestroy = true;
			}
			else
			{
				//<!破棄
				Destroy(gameObject);
				if( myParticle != null ){
					myParticle.Clear();
				}
			}
		}
	}

	/**
	 * 指定アニメ無視リスト追加
	 * アニメ切り替え判定条件が有効で、ignoreAnmNoの中にシーケンス名が含まれているなら指定アニメ変更時に破棄されない
	 */
	public void SetIgnoreAnmNo(string ignore)
	{
		if (ignoreAnmNo == null)
		{
			ignoreAnmNo = new List<string>();
		}
		ignoreAnmNo.Add(ignore);
	}

	/**
	 * 破棄実行時の置き土産設定
	 */
	public void SetDestroyEffect(ChrParam.EffectParam param, float frame = 1.0f)
	{
		// Copies param into this controller's own EffectParam, creating it once. The frame value
		// is used only after a destroy condition fires.
		isDestroyEffect = true;
		if (destroyEffect == null)
		{
			destroyEffect = new ChrParam.EffectParam();
		}
		destroyEffect.Set(param);
		autoDestroyFrame = frame;
	}
}
