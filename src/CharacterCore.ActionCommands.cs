/*
 * Turns named commands into character state: it looks up attack, animation, effect and audio
 * parameters by name, swaps animation components, orients the character and refreshes its
 * collision spheres. Each lookup checks the character's own list first and then each skill
 * controller's list in order, taking the first match; an attack lookup instead uses the shared
 * game parameter list when mEt2F bit 0x100 is set and that list exists. Attack setup fills
 * mColAtkList and mSupportColAtk and starts mAtkCtrl; updateCollision later refreshes those
 * spheres along with the damage and push spheres. Many branches test bits in the character's flag
 * words through Utility.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CharacterCore : MonoBehaviour
{
	//------------------------------------------------
	public void CHRATK_SET(string paramName)
	{
		// Without the character's own attack list nothing is looked up, not even the skill or
		// shared lists, so the attack is never started.
		if (mAtkList == null) {
			LogError("CHRATK_SET ATK List ");
			return;
		}

		ChrParam.AtkParam atkParam = null;

		// The shared list is used only when all three conditions hold; a name missing there is not
		// looked for in the character's own or skill lists.
		if (Utility.tstFLAG( mEt2F, 0x100u ) &&
		    App.LocalSystem<ActionSystem>.Instance != null &&
		    App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null) {

			atkParam = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam (paramName);

		} else {

			atkParam = mAtkList.getAtkParam (paramName);
			if (atkParam == null) {

				// Skill controllers are searched in list order and the first one that knows the
				// name wins, so a name defined in two skills resolves to the earlier one.
				List<CharacterSkillCtrl> skilllist = getSkillCtrlList ();

				for (int i = 0; i < skilllist.Count; i++) {

					atkParam = skilllist [i].mAtkList.getAtkParam (paramName);

					if (atkParam != null)
						break;
				}
			}
		}

		if (atkParam == null) {
			LogError("CHRATK_SET Not Found!! " + paramName);
			return;
		}

		// The previous attack's spheres are dropped first, so mColAtkList indices line up with
		// atkParam.mColAtkList indices in the loop below; the cnt indexing depends on this.
		mColAtkList.Clear();
		mSupportColAtk = null;
		GameObject parent = gameObject;
		// An option object is used as the sphere parent only when the index is within
		// mOptionObjList; an out-of-range index falls back to the character itself.
		if(atkParam.mbAtkAttachOption && atkParam.mAttackOption < mOptionObjList.Count){
			parent = mOptionObjList[atkParam.mAttackOption];
		}

		// 当たり判定範囲.
		float fRadiusScale = 1.0f;
		
		// 範囲拡大バフチェック
		CheckBuff( ChrParam.BuffElement.eBuffType.COL_UP_ATK );
		// Every buff drawer coefficient is multiplied in, e.g. 1.2 and 1.5 give a scale of 1.8;
		// with no entries the scale stays 1.0.
		foreach (var d in mStatus.mBuffDrawer) {
			fRadiusScale *= d.mBuffCoeff;
		}

		int cnt = 0;
		foreach( Collision.HIT_SPHERE c in atkParam.mColAtkList )
		{
			// When attached to an option object the sphere's joint is set to J_HANDL on the stored
			// HIT_SPHERE itself, before the geometry is built from it.
			if(parent != gameObject){
				c.joint = ChrDefine.eJoint.J_HANDL;
			}
			mColAtkList.Add( new Collision.GeomSphere( c , parent ) );
			mColAtkList[cnt].radius *= fRadiusScale;

			// A named joint is applied only to a sphere with no joint, only when a non-empty name
			// exists at the same index and only when JointDictionary has that name; otherwise the
			// sphere keeps its default path.
			if (c.joint == ChrDefine.eJoint.J_NULL && atkParam.mPeculiarJointList.Count > cnt && !atkParam.mPeculiarJointList[cnt].Equals (string.Empty) ) {
				if (JointDictionary.ContainsKey( atkParam.mPeculiarJointList[cnt] )) {
					mColAtkList [cnt].mJointPath = JointDictionary [atkParam.mPeculiarJointList [cnt]];
				}
			}
			cnt = cnt + 1;
		}
		// The support sphere is scaled by the same buff factor as the main spheres.
		if (atkParam.mbUseColAtkSupport) {
			mSupportColAtk = new Collision.GeomSphere (atkParam.mSupportColAtk, parent);
			mSupportColAtk.radius *= fRadiusScale;
		}
		// The flag words are built from the per-life-state parameter list; the damage list id is
		// only overwritten when that list exists, otherwise the previous id stays.
		ChrParam.AtkParamList atkParamList = atkParam.getAtkParamList(mLifeState);
		uint _AtkF = AtkCtrl.setupAtkF( atkParamList );
		uint _AtrF = AtkCtrl.setupAtrF( atkParamList );
		uint _ThrF = AtkCtrl.setupThrF( atkParamList );

		if (atkParamList != null) {
			mColDamageListId = atkParamList.ColDamageListId;
		}


		int power = atkParam.mAtkParamList.Power;
		// With mAn2F bit 0x20 set, PowerKenki replaces Power.
		if (Utility.tstFLAG( mAn2F, 0x20u )) power = atkParam.mAtkParamList.PowerKenki;
		
		// The delay passed is DelayFrame-1, so the attack becomes active one frame earlier than
		// the stored delay; the interval is converted from frames by dividing by fps.
		mAtkCtrl.start(paramName, atkParam, atkParam.DelayFrame-1, atkParam.LifeFrame,
			power, _AtkF, _AtrF, _ThrF,
			atkParam.PowLv, atkParam.Point, atkParam.AddCombo, atkParam.MaxCombo,
			atkParam.Interval/*frame*/ / App.LocalSystem<AppSystem>.Instance.fps,
			atkParam.mAtkParamList.GaugeRate,
			atkParam.mAtkParamList.GaugeRate2,
			atkParam.mAtkParamList.SousaiPriority
		);
		// The animation number is recorded on the attack controller, NONE when no animation
		// component is active, and the animation gets the parameter with its repeat count reset.
		mAtkCtrl.AtkAnimNo = ( mCurrentAnim != null ) ? mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE;
		if(mCurrentAnim != null){
			mCurrentAnim.mNowAtkParam = atkParam;
			mCurrentAnim.mNowRepeat = 0;
		}
	}
	
	
	//------------------------------------------------
	public void CHRATK_SETNOW(string paramName)
	{
		// Same lookup and sphere setup as CHRATK_SET; the difference is in the start call below.
		if(mAtkList == null){
			LogError("CHRATK_SET ATK List ");
			return;
		}

		ChrParam.AtkParam atkParam = null;

		if (Utility.tstFLAG( mEt2F, 0x100u ) &&
		    App.LocalSystem<ActionSystem>.Instance != null &&
		    App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null) {

			atkParam = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam (paramName);

		} else {

			atkParam = mAtkList.getAtkParam (paramName);
			if (atkParam == null) {

				List<CharacterSkillCtrl> skilllist = getSkillCtrlList ();

				for (int i = 0; i < skilllist.Count; i++) {

					atkParam = skilllist [i].mAtkList.getAtkParam (paramName);

					if (atkParam != null)
						break;
				}
			}
		}

		if (atkParam == null) {
			LogError("CHRATK_SET Not Found!! " + paramName);
			return;
		}
		
		mColAtkList.Clear();
		mSupportColAtk = null;
		GameObject parent = gameObject;
		if(atkParam.mbAtkAttachOption && atkParam.mAttackOption < mOptionObjList.Count){
			parent = mOptionObjList[atkParam.mAttackOption];
		}

		// 当たり判定範囲.
		float fRadiusScale = 1.0f;
		
		// 範囲拡大バフチェック
		CheckBuff( ChrParam.BuffElement.eBuffType.COL_UP_ATK );
		foreach (var d in mStatus.mBuffDrawer) {
			fRadiusScale *= d.mBuffCoeff;
		}

		int cnt = 0;
		foreach( Collision.HIT_SPHERE c in atkParam.mColAtkList )
		{
			if(parent != gameObject){
				c.joint = ChrDefine.eJoint.J_HANDL;
			}
			mColAtkList.Add( new Collision.GeomSphere( c , parent ) );
			mColAtkList[cnt].radius *= fRadiusScale;
			if (c.joint == ChrDefine.eJoint.J_NULL && atkParam.mPeculiarJointList.Count > cnt && !atkParam.mPeculiarJointList[cnt].Equals (string.Empty) ) {
				if (JointDictionary.ContainsKey( atkParam.mPeculiarJointList[cnt] )) {
					mColAtkList [cnt].mJointPath = JointDictionary [atkParam.mPeculiarJointList [cnt]];
				}
			}
			cnt = cnt + 1;
		}
		if (atkParam.mbUseColAtkSupport) {
			mSupportColAtk = new Collision.GeomSphere (atkParam.mSupportColAtk, parent);
			mSupportColAtk.radius *= fRadiusScale;
		}
		ChrParam.AtkParamList atkParamList = atkParam.getAtkParamList(mLifeState);
		uint _AtkF = AtkCtrl.setupAtkF( atkParamList );
		uint _AtrF = AtkCtrl.setupAtrF( atkParamList );
		uint _ThrF = AtkCtrl.setupThrF( atkParamList );

		if (atkParamList != null) {
			mColDamageListId = atkParamList.ColDamageListId;
		}

		int power = atkParam.mAtkParamList.Power;
		if (Utility.tstFLAG( mAn2F, 0x20u )) power = atkParam.mAtkParamList.PowerKenki;

		// Starts with zero delay instead of DelayFrame-1, then runs Execute once with this frame's
		// DeltaTime so the attack is live in the current frame.
		mAtkCtrl.start(paramName, atkParam, 0, atkParam.LifeFrame,
			power, _AtkF, _AtrF, _ThrF,
			atkParam.PowLv, atkParam.Point, atkParam.AddCombo, atkParam.MaxCombo,
			atkParam.Interval/*frame*/ / App.LocalSystem<AppSystem>.Instance.fps,
		    atkParam.mAtkParamList.GaugeRate,
		    atkParam.mAtkParamList.GaugeRate2,
		    atkParam.mAtkParamList.SousaiPriority
		);
		mAtkCtrl.AtkAnimNo = ( mCurrentAnim != null ) ? mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE;
		mAtkCtrl.Execute(DeltaTime);
		if(mCurrentAnim != null){
			mCurrentAnim.mNowAtkParam = atkParam;
			mCurrentAnim.mNowRepeat = 0;
		}
	}
	
	/// <summary>
	/// Like the one-argument CHRATK_SETNOW but with the lifetime passed in instead of
	/// atkParam.LifeFrame, and without writing the parameter or repeat count to the current
	/// animation.
	/// </summary>
	public void CHRATK_SETNOW(string paramName, float life)
	{
		if(mAtkList == null){
			LogError("CHRATK_SET ATK List ");
			return;
		}
		
		ChrParam.AtkParam atkParam = null;

		if (Utility.tstFLAG( mEt2F, 0x100u ) &&
		    App.LocalSystem<ActionSystem>.Instance != null &&
		    App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null) {

			atkParam = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam (paramName);

		} else {

			atkParam = mAtkList.getAtkParam (paramName);
			if (atkParam == null) {

				List<CharacterSkillCtrl> skilllist = getSkillCtrlList ();

				for (int i = 0; i < skilllist.Count; i++) {

					atkParam = skilllist [i].mAtkList.getAtkParam (paramName);

					if (atkParam != null)
						break;
				}
			}
		}

		if (atkParam == null) {
			LogError("CHRATK_SET Not Found!! " + paramName);
			return;
		}
		
		mColAtkList.Clear();
		mSupportColAtk = null;
		GameObject parent = gameObject;
		if(atkParam.mbAtkAttachOption && atkParam.mAttackOption < mOptionObjList.Count){
			parent = mOptionObjList[atkParam.mAttackOption];
		}

		// 当たり判定範囲.
		float fRadiusScale = 1.0f;
		
		// 範囲拡大バフチェック
		CheckBuff( ChrParam.BuffElement.eBuffType.COL_UP_ATK );
		foreach (var d in mStatus.mBuffDrawer) {
			fRadiusScale *= d.mBuffCoeff;
		}

		int cnt = 0;
		foreach( Collision.HIT_SPHERE c in atkParam.mColAtkList )
		{
			if(parent != gameObject){
				c.joint = ChrDefine.eJoint.J_HANDL;
			}
			mColAtkList.Add( new Collision.GeomSphere( c , parent ) );
			mColAtkList[cnt].radius *= fRadiusScale;
			if (c.joint == ChrDefine.eJoint.J_NULL && atkParam.mPeculiarJointList.Count > cnt && !atkParam.mPeculiarJointList[cnt].Equals (string.Empty) ) {
				if (JointDictionary.ContainsKey( atkParam.mPeculiarJointList[cnt] )) {
					mColAtkList [cnt].mJointPath = JointDictionary [atkParam.mPeculiarJointList [cnt]];
				}
			}
			cnt = cnt + 1;
		}
		if (atkParam.mbUseColAtkSupport) {
			mSupportColAtk = new Collision.GeomSphere (atkParam.mSupportColAtk, parent);
			mSupportColAtk.radius *= fRadiusScale;
		}
		ChrParam.AtkParamList atkParamList = atkParam.getAtkParamList(mLifeState);
		uint _AtkF = AtkCtrl.setupAtkF( atkParamList );
		uint _AtrF = AtkCtrl.setupAtrF( atkParamList );
		uint _ThrF = AtkCtrl.setupThrF( atkParamList );

		if (atkParamList != null) {
			mColDamageListId = atkParamList.ColDamageListId;
		}

		int power = atkParam.mAtkParamList.Power;
		if (Utility.tstFLAG( mAn2F, 0x20u )) power = atkParam.mAtkParamList.PowerKenki;

		// The caller's life value replaces the stored LifeFrame; the delay is zero as in the other
		// immediate variant.
		mAtkCtrl.start(paramName, atkParam, 0, life,
		               power, _AtkF, _AtrF, _ThrF,
		               atkParam.PowLv, atkParam.Point, atkParam.AddCombo, atkParam.MaxCombo,
		               atkParam.Interval/*frame*/ / App.LocalSystem<AppSystem>.Instance.fps,
		               atkParam.mAtkParamList.GaugeRate,
		               atkParam.mAtkParamList.GaugeRate2,
		               atkParam.mAtkParamList.SousaiPriority
		               );
		mAtkCtrl.AtkAnimNo = ( mCurrentAnim != null ) ? mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE;
		mAtkCtrl.Execute(DeltaTime);
	}
	//------------------------------------------------
	public void CHRATK_SET_THROW(string _paramNameF, string _paramNameB)
	{
		// Only the first name is used; it goes to SetAtkReserve rather than starting an attack
		// here.
		SetAtkReserve(_paramNameF);
	}

	//------------------------------------------------
	public void CHRANIM_SET(string paramName)
	{
		// Animation lookup follows the same order as attacks (own list, then skill lists) but has
		// no shared-list branch.
		if(mAnimList == null){
			LogError("CHRANIM_SET ANIM LIST ");
			return;
		}
		
		ChrParam.AnimParam animParam = mAnimList.getAnimParam(paramName);
		if(animParam == null){
			List<CharacterSkillCtrl> skilllist = getSkillCtrlList();
			
			for (int i = 0; i < skilllist.Count; i++)
			{
				animParam = skilllist[i].mAnimList.getAnimParam(paramName);
				
				if(animParam != null)
					break;
			}
		}
		
		if(animParam == null){
			LogError("CHRANIM_SET Not Found!! " + paramName);
			return;
		}
		
		// The found parameters are copied into mAnimParam, and its take-on frame sets the take-on
		// stiffness.
		mAnimParam.Set(animParam);
		setTakeOnStiffTime(animParam.TakeOnFrame);
		
		// mEtcF bit 0x4000 mirrors FOOTTAKEON_ON on every call, so it is cleared for animations
		// without the option.
		if(animParam.FOOTTAKEON_ON) {
			Utility.orFLAG( ref mEtcF, 0x4000u );
		}else{
			Utility.clrFLAG( ref mEtcF, 0x4000u );
		}
	}
	//------------------------------------------------
	public void CHREFFECT_SET(string paramName, bool bTargetEffectList = false)
	{
		// With bTargetEffectList set and a target present, both the effect list and the skill
		// lists searched come from the target character instead of this one.
		EffectList ELSP = mEffectList;
		List<CharacterSkillCtrl> SkillCtrlList = getSkillCtrlList();
		if (bTargetEffectList && mTargetChrCore != null)
		{
			ELSP = mTargetChrCore.mEffectList;
			SkillCtrlList = mTargetChrCore.getSkillCtrlList();
		}

		if(ELSP == null){
			LogError("CHREFFECT_SET EFFECT LIST ");
			return;
		}

		ChrParam.EffectParam effectParam = ELSP.getEffectParam(paramName);
		if(effectParam == null){

			for (int i = 0; i < SkillCtrlList.Count; i++)
			{
				effectParam = SkillCtrlList[i].mEffectList.getEffectParam(paramName);
				
				if(effectParam != null)
					break;
			}
		}

		if(effectParam == null){
			LogError("CHREFFECT_SET Not Found!! " + paramName);
			return;
		}

		// The result is copied into this character's mEffectParam even when it came from the
		// target's lists.
		mEffectParam.Set(effectParam);
	}
	
	//------------------------------------------------
	public void CHRAUDIO_SET(string paramName)
	{
		if(mAudioList == null){
			LogError("CHRAUDIO_SET AUDIO LIST ");
			return;
		}
		
		ChrParam.AudioParam audioParam = mAudioList.getAudioParam(paramName);
		if(audioParam == null){
			
			// Audio lookup walks mSkillCtrlList directly rather than getSkillCtrlList, in list
			// order, stopping at the first match.
			foreach (var skl in mSkillCtrlList){
				audioParam = skl.mAudioList.getAudioParam(paramName);
				
				if(audioParam != null)
					break;
			}
		}
		
		if(audioParam == null){
			LogError("CHRAUDIO_SET Not Found!! " + paramName);
			return;
		}
		
		mAudioParam.Set(audioParam);
		
	}
	
	//------------------------------------------------
	// チェコンボ技出し指定.
	public void CHRCTRL_SET_TAKEONTYPE(int no)
	{
		// Stores the take-on animation number used for the combo move.
		mAnmNoTakeon = no;
	}

	//------------------------------------------------
	// 青,紫オーラの指定.
	public void CHRCTRL_SET_AOMUKE(bool flag)
	{
		// Bits 0x1 and 0x2 are cleared first so exactly one of them is set afterwards: 0x1 for
		// true, 0x2 for false.
		Utility.clrFLAG( ref mEtcF , 0x3u );
		if(flag){
			Utility.orFLAG( ref mEtcF , 0x1u );
		}else{
			Utility.orFLAG( ref mEtcF , 0x2u );
		}
	}
	
	//------------------------------------------------
	// スタン継続フレームを指定.
	public void CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF type)
	{
		// The stored result is reset to NONE each time a new stiffness type is watched.
		mStiffWait = type;
		mStiffWaitRes = ChrDefine.eSTIFF.NONE;
	}
	
	//------------------------------------------------
	public void SET_NDMGTIMER(float timer)
	{
		// The timer is divided by DiffFPS, so the same argument gives a shorter stored value at a
		// higher DiffFPS.
		mNDmgTimer = timer / App.LocalSystem<AppSystem>.Instance.DiffFPS;
	}
	//------------------------------------------------
	public void SET_NADVGTIMER(float timer)
	{
		// Uses the same DiffFPS division as SET_NDMGTIMER.
		mNAdvGTimer = timer / App.LocalSystem<AppSystem>.Instance.DiffFPS;
	}
	//------------------------------------------------
	
	public void HANDL(HandList.HANDTYPE type) {
		// Turns on only the hand renderer whose index equals the enum value and turns off the
		// rest; null slots are skipped.
		if( mHandRenderLeft == null ) {
			return;
		}

		// The loop reads a fixed eight slots, so the renderer array is expected to hold at least
		// eight entries.
		for( int i = 0; i < 8; ++i ) {
			if( mHandRenderLeft[i] != null ) {
				if( (int)type != i ) {
					mHandRenderLeft[i].enabled = false;
				}
				else {
					mHandRenderLeft[i].enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Right-hand counterpart of HANDL with the same eight-slot loop.
	/// </summary>
	public void HANDR(HandList.HANDTYPE type) {
		if( mHandRenderRight == null ) {
			return;
		}

		for( int i = 0; i < 8; ++i ) {
			if( mHandRenderRight[i] != null ) {
				if( (int)type != i ) {
					mHandRenderRight[i].enabled = false;
				}
				else {
					mHandRenderRight[i].enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Eye renderers: the one at the enum's index is enabled and all others disabled, over the
	/// array's actual length.
	/// </summary>
	public void FACE_EYE(FaceList.EYETYPE type) {
		if( mFaceRenderEye == null ) {
			return;
		}

		for( int i = 0; i < mFaceRenderEye.Length; ++i ) {
			if( mFaceRenderEye[i] != null ) {
				if( (int)type != i ) {
					mFaceRenderEye[i].enabled = false;
				}
				else {
					mFaceRenderEye[i].enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Eye-line renderers, chosen by index in the same way as FACE_EYE.
	/// </summary>
	public void FACE_EYELINE(FaceList.EYELINETYPE type) {
		if( mFaceRenderEyeLine == null ) {
			return;
		}

		for( int i = 0; i < mFaceRenderEyeLine.Length; ++i ) {
			if( mFaceRenderEyeLine[i] != null ) {
				if( (int)type != i ) {
					mFaceRenderEyeLine[i].enabled = false;
				}
				else {
					mFaceRenderEyeLine[i].enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Mouth renderers, chosen by index in the same way as FACE_EYE.
	/// </summary>
	public void FACE_MOUTH(FaceList.MOUTHTYPE type) {
		if( mFaceRenderMouth == null ) {
			return;
		}

		for( int i = 0; i < mFaceRenderMouth.Length; ++i ) {
			if( mFaceRenderMouth[i] != null ) {
				if( (int)type != i ) {
					mFaceRenderMouth[i].enabled = false;
				}
				else {
					mFaceRenderMouth[i].enabled = true;
				}
			}
		}
	}

	//------------------------------------------------
	// アニメーションの待ち判定.
	public bool isAnmWait(ChrDefine.eAnmWait type)
	{
		// Returns true while the given condition is still pending; STOP always waits and an
		// unlisted type never does.
		bool bWait = false;
		switch( type ) {
		case ChrDefine.eAnmWait.STOP:
			bWait = true;
			break;
		case ChrDefine.eAnmWait.TAKEON:
			// Take-on waits while mPrgF bit 0x4 is set or while combined vertical speed is above
			// 0.0001, i.e. still moving upward.
			if( Utility.tstFLAG( mPrgF, 0x4u ) ) bWait = true;
			if( mYSpd + mOtherYSpd > 0.0001f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.FALL:
			// Fall waits on bit 0x4 only while bit 0x1000 is clear, plus the same upward-speed
			// test as TAKEON.
			if( Utility.tstFLAG( mPrgF, 0x4u ) && !Utility.tstFLAG( mPrgF, 0x1000u ) ) bWait = true;
			if( mYSpd + mOtherYSpd > 0.0001f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.ATKEND:
			if( !mAtkCtrl.isEnd() ) bWait = true;
			break;
		case ChrDefine.eAnmWait.ATKHIT:
			// Waits until the attack ends, but stops waiting early once either bit of 0x50 appears
			// in mPrgF.
			if( !mAtkCtrl.isEnd() && !Utility.tstFLAG( mPrgF, 0x50u ) ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFDMG:
			if( mStiffDmg > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFGUARD:
			if( mStiffGuard > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFUKEMI:
			if( mStiffUkemi > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFDOWN:
			if( mStiffDown > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFTAKEON:
			if( mStiffTakeOn > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.IKDMG:
			// IK damage waits while either the in or the out IK timer is still positive.
			if( mInIKTime > 0.0f || mOutIKTime > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFSOUSAI:
			if( mStiffSousai > 0.0f ) bWait = true;
			break;
		case ChrDefine.eAnmWait.STIFFRUSHTIME:
			if( mStiffRushTime > 0.0f ) bWait = true;
			break;
		}
		return bWait;
	}

	//------------------------------------------------
	// アニメーションによるコントロール関係.
	//------------------------------------------------
	// アニメの指定.
	public void animReq(string reqName , bool bForce = false, bool bForceExec = false )
	{
		// mChrF bit 0x8 is a one-shot force request: it forces this call and is cleared so the
		// next call is not forced.
		if (Utility.tstFLAG (mChrF, 0x8u)) {
			bForce = true;
			Utility.clrFLAG (ref mChrF, 0x8u);
		}


		// Unless forced, a request for an animation whose component is already on the object is
		// ignored, so the running animation is not restarted.
		if(!bForce && gameObject.GetComponent(reqName)){
			return;
		}
		
		// The default animator controller is restored before every switch.
		SetRuntimeAnimatorController( mDefaultAnimatorController );
		
		if(mCurrentAnim)
			mAnimNoOld = mCurrentAnim.getAnimNo();
		
		// The outgoing animation clears its cut-in and is told the new name before it is
		// destroyed; Unity's Destroy completes after the current update, and the reference is
		// nulled at once.
		if(mCurrentAnim){
			mCurrentAnim.ForceClearCutin();
			mCurrentAnim.ChangeAnm(reqName);
		
			Destroy(mCurrentAnim);
			mCurrentAnim = null;
		}
		
		// reqName must be a type name that System.Type.GetType can resolve to an AnimBase
		// subclass; otherwise mCurrentAnim is null and the error branch logs the name.
		mCurrentAnim = gameObject.AddComponent(System.Type.GetType(reqName)) as AnimBase;
		
		if(mCurrentAnim != null){
			// Owner is assigned before anmInit and the Init calls so the new animation can reach
			// this character during its setup.
			mCurrentAnim.Owner = this;
			anmInit();
			mCurrentAnim.Init();
			mCurrentAnim.InitAfter();

			if (bForceExec) {
				mCurrentAnim.Exec();	
			}
			
			//ネット
			if(GameInformation.isOnline() && isActionSystemGSTEP_Battle() && mCurrentAnim != null && mNet != null)
			{	
				// In an online battle only the locally controlled player or a CPU sends its state,
				// so each character is sent by one side.
				if(mUniqueId == CharacterSystem.mPlayerNo || isCPU())
				{
					mNet.sendNetChara(this);
				}
			}
		}else{
			LogError("エラー: " + reqName);
		}
	}

	public void animReqSkill(string reqName , bool bForce = false, bool bForceExec = false )
	{
		bool bCutin = false;

		bool bCutinProj = false;
		// A cut-in applies only to skills whose anime type is EXATTACK00 or EXANTIAIRATTACK00, and
		// only when mChrF bit 0x10000000 is set.
		if (	mNowSkillAction != null &&
		    	(	mNowSkillAction.mSkillAnimeType == ChrDefine.eANIMTYPE.EXATTACK00
		   	|| 	mNowSkillAction.mSkillAnimeType == ChrDefine.eANIMTYPE.EXANTIAIRATTACK00)) {
			bCutinProj = true;
		}

		if (mNowSkillAction != null && bCutinProj &&
		    Utility.tstFLAG (mChrF, 0x10000000u)) {
			bCutin = true;
		}

		// In the cut-in case reqName is ignored and AnimSKILL_CUTIN00 is requested with the same
		// force options.
		if (bCutin) {
			animReq ("AnimSKILL_CUTIN00", bForce, bForceExec);
		} else {
			animReq (reqName, bForce, bForceExec);
		}
	}
	//------------------------------------------------
	// アニメーション情報の取得.
	public AnimBase CurrentAnim
	{
		get {return mCurrentAnim; }
	}
	
	//------------------------------------------------
	// 現在のアニメ番号を取得.
	public AnimBase.eANIMNO CurrentAnimNo
	{
		get {
			if(CurrentAnim != null)
				return CurrentAnim.getAnimNo();
			else
				return AnimBase.eANIMNO.NONE;
		}
	}

	public float getCameraDirDeg()
	{
		// Returns 0 when there is no action system or game camera.
		if (!App.LocalSystem<ActionSystem>.isInstance ()) {
			return 0.0f;
		}
		if (App.LocalSystem<ActionSystem>.Instance.GameCamera == null)
			return 0.0f;
		
		Vector3 cameraPos = App.LocalSystem<ActionSystem>.Instance.GameCamera.transform.position;
		Vector3 targetVector = cameraPos - transform.position;
		
		Vector3 f = targetVector.normalized;
		// Atan2(x, z) gives the yaw from the +Z axis; a camera straight along +X gives 90 degrees,
		// one along -Z gives 180.
		float rad = Mathf.Atan2(f.x, f.z);
		float deg = rad * Mathf.Rad2Deg;
		return deg;
	}

	//------------------------------------------------
	// ロールカメラ方向.
	public void rollCamera(float _fOfs = 0.0f)
	{
		float _rad = getCameraDirDeg();
		// Faces the character toward the camera around Y only, plus the offset.
		transform.rotation = Quaternion.Euler(0.0f,_rad+_fOfs,0.0f);
	}
	
	//------------------------------------------------
	// ロールターゲット方向.
	public void rollTarget(float _fOfs = 0.0f)
	{
		GameObject Target = null;
		
		// A CPU aims at its target controller's object when it has one; a player aims at
		// mLockonTarget, which may be null.
		if (isCPU())
		{
			if (mCPU.mTCtrl != null)
			{
				Target = mCPU.mTCtrl.gameObject;
			}
		}else{
			Target = mLockonTarget;
		}
		
		
		Vector2 stickAngleOut;
		// In VS quests with mChrF bit 0x10000000 set, no sword-clash success and no swipe input,
		// the facing comes from the lever direction added to the overhead camera's base direction
		// instead of the target.
		if (Utility.tstFLAG (mChrF, 0x10000000u) && App.LocalSystem<ActionSystem>.Instance.mQuestMode == QuestDefine.eTYPE.VS && !mKengekiSuccess && !isSwipeWorkInput (out stickAngleOut, true)) {
			
			//俯瞰カメラの方向から角度を計算（返事を頂く～の演出）
			Vector3 angle = Vector3.zero;			
			ActionTopCamera cam = App.LocalSystem<ActionSystem>.Instance.GameCamera;
			float bdirection = cam.GetBaseDirection ();
			angle.y = mInput.mLeverDirection + bdirection;
			
			transform.rotation = Quaternion.Euler (angle);
			
			setupYREV ();
			return;
		}

		// With no target the rotation is left unchanged, but setupYREV still runs.
		if( Target != null )
		{
			// Same Atan2(dx, dz) yaw as getCameraDirDeg, measured from this character to the
			// target.
			float _rad = Mathf.Atan2(Target.transform.position.x - transform.position.x, Target.transform.position.z - transform.position.z) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(new Vector3(0,_rad,0));
		}
		

		
		setupYREV();
	}
	
	//------------------------------------------------
	// ロールターゲット方向.
	public void rollThrowTarget(float _fOfs = 0.0f)
	{
		// Faces the thrown character when one is set; otherwise rotation is untouched.
		if( ThrowChr != null )
		{
			GameObject Target = ThrowChr.gameObject;
			float _rad = Mathf.Atan2(Target.transform.position.x - transform.position.x, Target.transform.position.z - transform.position.z) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(new Vector3(0,_rad,0));
		}
		
		
		
		setupYREV();
	}
	
	//------------------------------------------------
	// SelectTargetを見る
	public void rollSelectPos(Vector3 Pos, float _fOfs = 0.0f)
	{
		// Yaw toward a world position using the same Atan2(dx, dz) formula.
		float _rad = Mathf.Atan2(Pos.x - transform.position.x, Pos.z - transform.position.z) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(new Vector3(0,_rad,0));
		
		
		
		setupYREV();
	}
	
	//------------------------------------------------
	// ロールアバター方向(一フレームのみ).
	public void rollSetAngle(Vector3 _Angle, bool _initReturn = false)
	{
		// The rotation before the change is saved in mAnimOldRotation; the angle is added to the
		// local Euler angles, and _initReturn marks that the old rotation should be restored.
		mAnimOldRotation = transform.rotation;
		transform.localEulerAngles += _Angle;
		if(_initReturn) mAnimInitOldRotation = true;
	}

	//------------------------------------------------
	// 向いてる方向を指定.
	public void setupYREV()
	{
		// Unless mNo2F bit 0x00100000 is set, mPrgF bit 0x00400000 is made a copy of bit
		// 0x00200000, the bit isPadRev reads.
		if( !Utility.tstFLAG( mNo2F, 0x00100000u ) )
		{
			if( Utility.tstFLAG( mPrgF, 0x00200000u ) )
				Utility.orFLAG( ref mPrgF, 0x00400000u );
			else
				Utility.clrFLAG( ref mPrgF, 0x00400000u );
		}
	}

	public void SetFrontVec(CharacterCore.eFightDistMode mode = CharacterCore.eFightDistMode.BOTH, bool bAbs = false) {
		// Does nothing unless the current FightDistMode shares a bit with mode; the default BOTH
		// is meant to pass either distance mode.
		if (!Utility.tstFLAG( (uint)this.FightDistMode , (uint)mode)) {
			return;
		}
		if (this.FightDistMode == CharacterCore.eFightDistMode.SHORT) {
			// At short range the front direction is the opposite of the player side, e.g. side 1
			// gives -1.
			mFrontVec = mPlayerSide * -1;
		} else if (this.FightDistMode == CharacterCore.eFightDistMode.LONG) {
			if (!bAbs) {
				//入力があるなら.
				//入力方向へ向く.
				if (	Mathf.Abs(mFrontVecInput) > 0
				    ) {
					mFrontVec = mFrontVecInput;
				}
			} else {
				// With bAbs the absolute input value is always taken, including zero.
				mFrontVec = mFrontVecInputAbs;
			}
		}
	}
	//------------------------------------------------
	public void RotCorrect()
	{
	}
	
	//------------------------------------------------
	bool isPrgDefault(){
		// False when any bit of these masks is set in its flag word, true only when all four are
		// clear.
		if( Utility.tstFLAG( mNotF, 0x02000000u ) )	return false;
		if( Utility.tstFLAG( mAnmF, 0xF8000008u ) )	return false;
		if( Utility.tstFLAG( mAn2F, 0xFFFFFF9Du ) ) return false;
		if( Utility.tstFLAG( mChrF, 0x00000400u ) ) return false;
		return true;
	}
	
	//------------------------------------------------
	bool isActOK()
	{
		bool bOk = false;
		
		// The checks run in order and any one match allows action.
		if(Utility.tstFLAG( mPrgF, 0x00000001u))
		{
			//落下が終わった瞬間。
			bOk = true;
		}else if(Utility.tstFLAG( mEtcF, 0x20000000u))
		{
			//通常よろめき時。
			bOk = true;
		}else if(!Utility.tstFLAG( mAnmF, 0x00000020u) &&
		         Utility.tstFLAG( mPrgF, 0x01000000u))
		{
			//ダメージ以外の何かをしていて着地した時。
			bOk = true;
		}
		return bOk;
	}
	
	public bool isPadRev()
	{
		// True while mPrgF bit 0x00200000 is set.
		return (Utility.tstFLAG( mPrgF, 0x00200000u )?true:false);
	}

	//============================================
	// 自動ターン.
	private void AutoTurn()
	{
	}
	
	//------------------------------------------------
	private void updateCollision()
	{
		// Attack spheres are refreshed first, then damage, then push.
		updateColAtk();
		updateColDmg();
		updateColPush();
	}
	
	//============================================
	// 食らい判定
	private void updateColDmg()
	{
		// The damage sphere list is rebuilt only when the category name changed and the generator
		// returned a list; null entries are skipped, and a null list leaves the old spheres in
		// place.
		if (mColDamageListName != mColDamageListNameOld) {
			List<Collision.GeomSphere> list = GenerateColDamageCategoryGeomList (mColDamageListName);
			if (list != null) {
				
				mColDamageList.Clear ();
				Collision.GeomSphere sph = null;
				
				for (int i = 0; i < list.Count; ++i) {
					sph = list [i];
					if (sph == null) {
						continue;
					}
					mColDamageList.Add (sph);
				}
			}
		}
		for (int i = 0; i < mColDamageList.Count; ++i)
		{
			mColDamageList[i].Update();
		}
		
		// The old name and id are stored after every update, so a change triggers exactly one
		// rebuild.
		mColDamageListNameOld = mColDamageListName;
		mColDamageListIdOld = mColDamageListId;
		
		mColThrowField.Update();
	}
	
	//============================================
	// 相手を押す判定　※ここでやると回転してしまうので外積で回します。
	private void updateColPush()
	{
		// With mAnmF bit 0x20 set the airborne push sphere list is used, otherwise the ground
		// list.
		if (Utility.tstFLAG (mAnmF, 0x00000020u)) {
			updateColPushShpere(ref mStatus.Param.mCollisions.mColPushAirList);
		} else {
			updateColPushShpere(ref mStatus.Param.mCollisions.mColPushList);
		}

		for (int i = 0; i < mColPushList.Count; ++i)
		{
			mColPushList[i].Update();
		}
		// mPushList is emptied and PushNormal reset each update; push between characters is
		// resolved elsewhere with a cross product.
		mPushList.Clear();

		// 押し交換処理は外積を使用するため、ここでは判定をしなくなった。
		PushNormal = Vector3.zero;
	}
	
	void updateColPushShpere(ref List<Collision.HIT_SPHERE> _pushList){
		if (_pushList == null) {
			return;	
		}

		// mColPushList is resized to the source count: growing appends new spheres, shrinking
		// removes from the front; e.g. 3 to 5 adds 2, 5 to 2 removes the first 3.
		if(mColPushList.Count < _pushList.Count){
			int Size = _pushList.Count - mColPushList.Count;
			if(Size > 0){
				for(int i = 0; i < Size; ++i){
					mColPushList.Add( new Collision.GeomSphere(this.gameObject) );
				}
			}
		}else if(mColPushList.Count > _pushList.Count){
			int Size = mColPushList.Count - _pushList.Count;
			
			if(Size > 0){
				for(int i = 0; i < Size; ++i){
					mColPushList.RemoveAt(0);
				}
			}
		}
		
		int colCnt = 0;
		
		Collision.HIT_SPHERE s = null;
		// Indices follow the source list, so a null entry still uses its slot and that sphere
		// keeps its previous data.
		for (int i = 0; i < _pushList.Count; ++i)
		{
			s = _pushList[i];
			int idx = colCnt;
			colCnt ++;
			if (s == null) {
				continue;
			}
			if(idx < mColPushList.Count){
				mColPushList[idx].setData(s);
				
				// The parent is reset to this object for any sphere whose parent differs.
				if(mColPushList[idx].mParent != this.gameObject){
					mColPushList[idx].mParent = this.gameObject;
				}
			}
		}
	}
	
	
	//============================================
	// 当たり判定
	private void updateColAtk()
	{
		if (mColAtkList == null) {
			return;	
		}
		
		for (int i = 0; i < mColAtkList.Count; ++i)
		{
			mColAtkList[i].Update();
		}
		// The support sphere is updated only when the current attack created one.
		if (mSupportColAtk != null) {
			mSupportColAtk.Update();
		}
	}
	//============================================
	// 自分の攻撃判定と相手の食らい判定でチェック。
	public void checkColAtkVsColAtkCol()
	{
		if (mColAtkList == null) {
			return;
		}
		if (mColAtkList.Count == 0) {
			return;	
		}
		// Checking requires attack flag bit 0x1 set and bit 0x100 clear, a non-empty sphere list
		// and at least one target.
		if (!Utility.tstFLAG (mAtkCtrl.Flag, 0x3u)) {
			return;	
		}
		if (!Utility.tstFLAG (mAtkCtrl.Flag, 0x1u)) {
			return;	
		}
		if (Utility.tstFLAG (mAtkCtrl.Flag, 0x100u)) {
			return;	
		}
		// Targets are passed by reference so AtkHitCheckSousai can work on this character's list
		// directly.
		if (mTargetList.Count > 0) {
			// このchrの攻撃判定との当たり判定チェック.
			AtkHitCheckSousai(ref mTargetList);
		}
	}
}
