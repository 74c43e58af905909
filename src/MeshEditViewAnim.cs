using UnityEngine;
using System.Collections.Generic;
using Zenlavan;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Reflection;			// 型エラー対策

/// <summary>
/// メッシュエディタアニメーション表現
/// </summary>
[ExecuteInEditMode]
public class MeshEditViewAnim : MonoBehaviour
{
	//------------------------------------------
	// 定数定義
	//------------------------------------------
	//------------------------------------------
	// public
	//------------------------------------------
	public int			Fps			= 30;	// 基準フレーム値(初期値30fps)
	
	[DisableAttribute]	public int			AnimNoMax				= 0;			// 再生順番最大(読み込み専用)
	public int			AnimNo					= -1;			// 再生順番(-1ならランダム)
	[HideInInspector]	public int			AnimNoOld				= -1;			// 再生順番
	public string		AnimPlayName			= string.Empty;	// 再生アニメーション名
	[DisableAttribute]	public float		AnimLength				= 1f;	// 再生アニメーション長(読み込み専用)
	public bool			isPlayReset				= true;			// 再生時、リセットする
	public bool			isPlaySimulate			= false;		// パーティクル再生時、コントロール再生する
	[HideInInspector]	public float		PlayTime;			// 再生プログレス
	[HideInInspector]	public float		UpdateDeltaTime;	// パーティクル経過時間
	[HideInInspector]	public bool			isPlaying;
	public float		Speed			= 1f;				// 再生速度
	
	public Transform	WatchTrans	= null;				// 監視対象

	[HideInInspector]	public Utility.SimpleRingBuffer<Vector3>	mPositionLog;	// 座標ログ
	public Vector3[]	PositionLog;
	
	[HideInInspector]	public EffectEditManager	EffectMgr;		// effect管理
	//------------------------------------------
	// private
	//------------------------------------------
	private UnityEngine.SceneManagement.Scene		mScene;							// scene情報
	public TimeControl	TimeCtrl;						// 時間コントロール
	[HideInInspector]	public float		DeltaTime;		// 経過時間
	//================================================================
	// overload
	//================================================================
	//------------------------------------------
	// 
	//------------------------------------------
	protected void			OnEnable()
	{
		if ( !Application.isPlaying ) {
			if ( null != TimeCtrl )	TimeCtrl.Destroy();
			TimeCtrl				= new TimeControl( 0f, 1f, (float)(Fps), true, true, false );
			TimeCtrl.Speed			= Speed;
			TimeCtrl.isPlayReset	= isPlayReset;
			mPositionLog			= new Utility.SimpleRingBuffer<Vector3>( 60 );
			
			mScene					= UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		}
		
		EffectEditManager.mMeshEditViewAnim	= this;
		
		EffectMgr				= (EffectEditManager)FindObjectOfType<EffectEditManager>();
	}
	
	//------------------------------------------
	// 
	//------------------------------------------
	protected void			Start()
	{
		if ( App.LocalSystem<AppSystem>.isInstance() ) {
			Fps					= (int)(App.LocalSystem<AppSystem>.Instance.fps);
		}else{
			// fps記録
			Application.targetFrameRate	= Fps;
		}

		// 1fps時間
		DeltaTime				= 1f / (float)Fps;
		
		if ( Application.isPlaying ) {
			if ( null != TimeCtrl )	TimeCtrl.Destroy();
			TimeCtrl				= new TimeControl( 0f, 1f, (float)(Fps), true, true, false );
			TimeCtrl.Speed			= Speed;
			TimeCtrl.isPlayReset	= isPlayReset;
			mPositionLog			= new Utility.SimpleRingBuffer<Vector3>( 60 );
			
			mScene					= UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		}
	}
	
	//------------------------------------------
	// 
	//------------------------------------------
	protected void			Update()
	{
		bool	isChange			= false;
		if ( null != TimeCtrl ) {
			if ( TimeCtrl.DeltaTime <= 0f )	TimeCtrl.SetDeltaTime( Fps );
			isChange				= TimeCtrl.Update();
			PlayTime				= TimeCtrl.CurrentTime;
			UpdateDeltaTime			= TimeCtrl.UpdateDeltaTime;
			
			if ( isChange ) {
				if ( Application.isPlaying ) {
					if ( mScene.name.Equals("editor") ) PlayTimeCtrl();
				}else{
					PlayTimeCtrl();
				}
			} else if ( isPlaying != TimeCtrl.isPlaying ) {
				if ( Application.isPlaying && mScene.name.Equals("editor") && !TimeCtrl.isPlaying )	StepTime( true );
			}
			isPlaying				= TimeCtrl.isPlaying;
		}
		
		if ( null != WatchTrans ) {
			if ( isChange || isPlaying ) {
				mPositionLog.SetBuffer( WatchTrans.position );
			}
		}
	}
	
	//------------------------------------------
	// 
	//------------------------------------------
	protected void			OnValidate()
	{
		if( Fps < 1 )			Fps = 1;
		DeltaTime				= 1f / (float)Fps;
		
		if (Speed < 0f)			Speed = 0f;
		else if(Speed > 10f)	Speed = 10f;
		
		if ( null != TimeCtrl ) {
			TimeCtrl.SetDeltaTime( Fps );
			TimeCtrl.Speed			= Speed;
			TimeCtrl.isPlayReset	= isPlayReset;
		}
	}
	
	//------------------------------------------
	// 
	//------------------------------------------
	protected void			OnDestroy()
	{
		if ( null != TimeCtrl ) {
			TimeCtrl.Destroy();
			TimeCtrl				= null;
		}
		
		EffectEditManager.mMeshEditViewAnim	= null;
	}
	
	//------------------------------------------
	// 
	//------------------------------------------
	void OnRenderObject()
	{
		if ( Camera.current.CompareTag( App.TagNames.MainCamera ) ) {
			Color	color		= new Color( 0.1f, 0.1f, 0.1f );
			
			Vector3	start = new Vector3(-5f, 0f, 0f);
			Vector3	end = new Vector3(5f, 0f, 0f);
			AppDebug.DrawLine( start, end, color );	// X軸
			
			start = new Vector3(0f, 0f, -5f);
			end = new Vector3(0f, 0f, 5f);
			AppDebug.DrawLine( start, end, color );	// Z軸
			
			start = new Vector3(-5f, 0f, -5f);
			end = new Vector3(5f, 0f, 5f);
			AppDebug.DrawBoxXZ( start, end, color );	// XZ枠
		}
	}
	
	//================================================================
	// public
	//================================================================
	// 監視対象オブジェクト取得
	public void GetWatchTransform()
	{
	}
	
	
	//================================================================
	// private
	//================================================================
	private void		PlayTimeCtrl()
	{
		if ( TimeCtrl.isPlayingReq ) {
			// 巻き戻し
			Play();
		} else {
			if ( !TimeCtrl.isPlaying ) {
				if ( TimeCtrl.isFwdReq ) {
					// コマ送り
					UpdateDeltaTime	= TimeCtrl.DeltaTime * TimeCtrl.Speed;
					if ( !Application.isPlaying )		StepTime( true );
				} else {
					// Play
					Play( true );
				}
				
				if ( Application.isPlaying )	StepTime( true );
			}
		}
	}
	
	//-------------------------------------------
	// すべて再生
	//-------------------------------------------
	private void		PlayAll( bool isPause, bool isPlay=true )
	{
		AnimNoMax				= 0;
		// 再生オブジェクト調査
		List<string>	animationStateNames = new List<string>();
		Animator[]		animeNames			= FindObjectsOfType<Animator>();
		AnimLength				= 10f;
		bool			isFirst	= true;
		for ( int ii=0; ii<animeNames.Length; ii++ ) {
			Animator	anim	= animeNames[ii];
			if ( !anim.gameObject.activeInHierarchy )	continue;
			animationStateNames.Clear();	// 名前をクリア
			
			// アニメーター毎コントローラー
			RuntimeAnimatorController	rac		= anim.runtimeAnimatorController;
			if ( null == rac ) {
				Debug.Log( "no runtimeAnimatorController " + anim.name );
				continue;
			}
			
			foreach( AnimationClip clip in rac.animationClips ) {
				animationStateNames.Add( clip.name );
			}
			if ( AnimNoMax < animationStateNames.Count )	AnimNoMax	= animationStateNames.Count;
			
			// アニメーション対象取得
			int				animNo	= AnimNo;
			AnimationClip	m_clip	= null;
			if ( animNo < 0 || animNo >= animationStateNames.Count ) {
				AnimatorStateInfo	state	= anim.GetCurrentAnimatorStateInfo(0);
				for ( int jj=0; jj<animationStateNames.Count; jj++ ) {
					if ( state.IsName( animationStateNames[jj] ) ) {
						animNo	= jj;
						break;
					}
				}
			}
			if ( animationStateNames.Count > 0 && animNo >= 0 && animNo < animationStateNames.Count )	m_clip	= rac.animationClips[animNo];

			if ( null != m_clip ) {
				// 最大長取得
				if ( isFirst || AnimLength < m_clip.length ) {
					isFirst				= false;
					AnimLength			= m_clip.length;
					AnimPlayName		= animationStateNames[animNo];
				}
				
				if ( isPlay ) {
					// 再生
					if ( Application.isPlaying ) {
						anim.PlayInFixedTime( animationStateNames[animNo], -1, PlayTime );
						if( isPause )	{
							anim.speed		= 1f;
							anim.Update( 0f );
							anim.speed		= 0f;
						}else{
							anim.speed		= 1f;
						}
					} else {
						m_clip.SampleAnimation( anim.gameObject, PlayTime );
					}
				}
			}
		}
		animationStateNames.Clear();

		if ( null != TimeCtrl ) TimeCtrl.SetMinMaxTime( 0f, AnimLength );
		
		if ( !isPlay )	return;
		
		// パーティクル再生
		EffectEditManager.PlayParticleSystem( isPause, isPlaySimulate, PlayTime, UpdateDeltaTime );
	}
	
	//-------------------------------------------
	// No.取得
	//-------------------------------------------
	public int GetAnimNo(string name)
	{
		Animator[]		animeNames			= FindObjectsOfType<Animator>();
		foreach( Animator anim in animeNames ) {
			if ( !anim.gameObject.activeInHierarchy ) continue;
			
			RuntimeAnimatorController	rac		= anim.runtimeAnimatorController;
			if ( null == rac ) continue;
			AnimationClip[]				clips	= rac.animationClips;
			for ( int ii=0; ii<clips.Length; ii++ ) {
				AnimationClip		clip	= clips[ii];
				if ( clip.name.Equals(name) )		return ii;
			}
		}
		return -1;
	}
	
	//-------------------------------------------
	// start
	//-------------------------------------------
	public void Play(bool isNoReset=false)
	{
		if ( isPlayReset && !isNoReset )	PlayTime	= 0;
		if ( null != TimeCtrl )				TimeCtrl.CurrentTime	= PlayTime;
		PlayAll( false, true );
	}
	
	//-------------------------------------------
	// アニメーションデータ取得
	//-------------------------------------------
	public void GetAnimData()
	{
		PlayAll( true, false );
	}
		// 時間ステップ
	public void StepTime(bool isPause)
	{
		PlayAll( isPause, true );
	}
	
	public void StepFwd(bool isPause)
	{
	}
	
	public void StepBwd(bool isPause)
	{
	}
}
