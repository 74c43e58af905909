/*
 * Keeps editor preview state for particle effects: it mirrors its inspector settings into static
 * fields shared with a MeshEditViewAnim, and it keeps a list of registered particle systems. Each
 * Update prunes destroyed entries from that list. Whenever the transform's child count differs
 * from the stored count, it clones any child particle system that has no registered copy and
 * parents the clone under a "base" object. StartDelay and SetPrefab walk the children again, pair
 * each one with a registered system by name, and copy start delays recursively through child
 * hierarchies that match. Static methods create or remove the single "EffectView" object and drive
 * every root particle system in the scene to a given play time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトエディタデータ管理
/// </summary>
[ExecuteInEditMode]
public class EffectEditManager : MonoBehaviour
{
	//--------------------------------------------------------
	//	const
	//--------------------------------------------------------
	private const string			BaseName = "(Base)";
	//--------------------------------------------------------
	//	public
	//--------------------------------------------------------
	public static bool				mUVActive = false;				// UV選択
	/// <summary>
	/// Holds the linked view. MeshEditViewAnim assigns itself here when enabled, and OnEnable below
	/// only searches the scene while this is still null.
	/// </summary>
	public static MeshEditViewAnim	mMeshEditViewAnim	= null;		// MeshEditViewAnim
	/// <summary>
	/// ViewAnim hands out mMeshEditViewAnim only while this flag is true. In edit mode, Update
	/// copies isUVTimeViewAnim into it.
	/// </summary>
	public static bool				mIsUVTimeViewAnim	= false;	// UV時間アニメーションON
	/// <summary>
	/// Seconds per frame, computed as 1/mFps; for example, 30 fps gives about 0.0333.
	/// </summary>
	public static float				mDeltaTime;						// 経過時間
	
	public bool						isUVTimeViewAnim	= false;	// UV時間アニメーションON
	public bool						isUVActive;						// UV選択
	public int						Fps = 30;						// フレーム
	
	// tools
	public float					DelayTime;						// 遅延時間
	//--------------------------------------------------------
	//	protected
	//--------------------------------------------------------
	//--------------------------------------------------------
	//	private
	//--------------------------------------------------------
	public  List<ParticleSystem>	mParticleList = new List<ParticleSystem>();	// パーティクルリスト
	/// <summary>
	/// Frame rate shared by every manager. Only the edit-mode branch of Update changes it, copying
	/// from the instance Fps.
	/// </summary>
	public static int				mFps = 30;					// フレーム
	//--------------------------------------------------------
	//	その他
	//--------------------------------------------------------
	private int						ChildCount;					// 子供の数
	/// <summary>
	/// Parent object for the cloned preview systems. It is created in Start and skipped by name
	/// when the children are scanned.
	/// </summary>
	private GameObject				BaseObj;					// ベースオブジェクト
	//================================================================
	/*
	 * プロパティ
	 */
	//================================================================
	//--------------------------------------------------------
	//	getter
	//--------------------------------------------------------
	public static MeshEditViewAnim ViewAnim {
		get{ return mIsUVTimeViewAnim ? mMeshEditViewAnim : null; }
	}
	//================================================================
	/*
	 * overload
	 */
	//================================================================
	protected void				OnEnable()
	{
		// A scene search happens only when no view is linked yet. That search also resets
		// mIsUVTimeViewAnim to false.
		if ( null == mMeshEditViewAnim ) {
			mMeshEditViewAnim		= (MeshEditViewAnim)FindObjectOfType<MeshEditViewAnim>();
			if ( null != mMeshEditViewAnim ) mMeshEditViewAnim.EffectMgr = this;
			mIsUVTimeViewAnim		= false;
		}
		// Uses the static mFps rather than this instance's Fps.
		mDeltaTime				= 1f / mFps;
	}
	
	//-------------------------------------------------------
	
	protected void				OnDestroy()
	{
		mUVActive					= false;
		// Clears the view's back-reference so it does not keep pointing at this destroyed manager.
		if ( null != mMeshEditViewAnim ) mMeshEditViewAnim.EffectMgr = null;
		mMeshEditViewAnim			= null;
		mIsUVTimeViewAnim			= false;
	}
	
	//-------------------------------------------------------
	
	protected void				Start()
	{
		// BaseObj becomes a child of this transform, so transform.childCount includes it, and
		// UpdateParticleList has to skip it by its name "base".
		BaseObj					= new GameObject("base");
		if ( null != BaseObj ) BaseObj.transform.parent = this.transform;
		
	}
	
	//-------------------------------------------------------
	
	protected void				Update()
	{
		// Inspector values are pushed into the statics only in edit mode. In play mode the statics
		// keep whatever values they already have.
		if( !Application.isPlaying ) 
		{
			if( Fps != mFps ) 
			{
				mFps				= Fps;
				mDeltaTime			= 1f / mFps;
			}
			
			if( isUVActive != mUVActive) 
			{
				mUVActive = isUVActive;
			}
			
			if( isUVTimeViewAnim != mIsUVTimeViewAnim) 
			{
				mIsUVTimeViewAnim = isUVTimeViewAnim;
			}
		}
		
		UpdateParticleList();
	}
	
	//-------------------------------------------------------
	
	protected void				OnValidate()
	{
		// Keeping Fps at 1 or more prevents 1f/mFps from dividing by zero. Delays below 0.0001 are
		// snapped to exactly 0.
		if ( Fps < 1 )				Fps	= 1;
		if ( DelayTime < 0.0001f )	DelayTime = 0f;
	}
	
	//================================================================
	/*
	 * static
	 */
	//================================================================
	// インスタンス生成
	public static void			CreateEffectView()
	{
		EffectEditManager	effEdit;
		CreateEffectView( out effEdit );
	}
	public static void			CreateEffectView( out EffectEditManager effEdit )
	{
		effEdit					= null;
		
		// One existing EffectView that is tagged EditorOnly is removed before the new one is made.
		DestroyEffectView();
		
		GameObject	obj			= new GameObject("EffectView");
		if ( null != obj ) {
			// DestroyEffectView checks this tag, so an object named EffectView without the tag is
			// left alone.
			obj.transform.tag	= "EditorOnly";
			effEdit				= obj.AddComponent<EffectEditManager>();
		}
	}
	
	//-------------------------------------------------------
	
	// インスタンス破棄
	public static void			DestroyEffectView()
	{
		GameObject	obj			= GameObject.Find("EffectView");
		if ( null != obj ) {
			if ( "EditorOnly" == obj.transform.tag ) {
				DestroyImmediate(obj);
			}
		}
	}
	
	//-------------------------------------------------------
	
	public static bool			isParticleSystemRoot( ParticleSystem ps )
	{
		// Inactive systems are skipped. A root is a system whose parent has no ParticleSystem, so
		// child systems are moved only through their root.
		if ( !ps.gameObject.activeInHierarchy ) return false;
		
		Transform	ParentTrans	= ps.transform.parent;
		if ( null == ParentTrans ) return true;
		
		return ParentTrans.GetComponent<ParticleSystem>() ? false : true;
		
	}
	
	//-------------------------------------------------------
	
	public static void			PlayParticleSystem( bool isPause, bool isPlaySimulate, float PlayTime, float DeltaTime )
	{
		ParticleSystem[]	pss		= FindObjectsOfType<ParticleSystem>();
		foreach( ParticleSystem ps in pss ) {
			if ( isParticleSystemRoot(ps) ) {
				// In play mode with pause on, simulate advances DeltaTime from the current state
				// and non-simulate pauses. With pause off, the system is either simulated to
				// PlayTime or stopped, and then Play is called.
				if ( Application.isPlaying ) {
					if ( isPause ) {
						if ( isPlaySimulate )	ps.Simulate( DeltaTime, true, false );
						else					ps.Pause();
					} else {
						if ( isPlaySimulate )	ps.Simulate( PlayTime );
						else					ps.Stop();
						ps.Play();
					}
				} else if ( isPause ) {
					// In edit mode with pause on, a system whose hierarchy root has an Animation
					// restarts and simulates to PlayTime, for example 1.5 s. Any other system
					// steps DeltaTime onward from its current state.
					bool	flag		= true;
					if ( ps.transform.parent ) {
						Animation		anim		= ps.transform.parent.root.GetComponent<Animation>();
						if ( anim ) {
							flag	= false;
						}
					}
					if ( flag )	ps.Simulate( DeltaTime, true, false );
					else		ps.Simulate( PlayTime, true, true );
				} else {
					// In edit mode with pause off, every system restarts and is simulated up to
					// PlayTime.
					ps.Simulate( PlayTime, true, true );
				}
			}
		}
	}
	
	//-------------------------------------------------------
	// パブリックメソッド
	//-------------------------------------------------------
	// エディタに渡すパーティクルの登録
	public void					Add(ParticleSystem particle)
	{
		mParticleList.Add(particle);
		// Incrementing ChildCount here leaves it above transform.childCount, so the next
		// UpdateParticleList rescans the children once more.
		ChildCount++;
	}
	
	//=============================================================
	// initialize
	//=============================================================
	private void				Init()
	{
		// Called at the end of SetPrefab so the applied delay offset returns to 0.
		DelayTime	= 0f;
	}
	
	//=============================================================
	// set
	//=============================================================
	private void				UpdateParticleList()
	{
		// 登録パーティクルの削除チェック
		int		i = 0;
		// The index advances only when nothing is removed, because RemoveAt shifts the later items
		// down. Unity's null comparison also catches destroyed systems.
		while( i < mParticleList.Count ) {
			ParticleSystem	Ps			= mParticleList[i];
			if ( null == Ps )	mParticleList.RemoveAt(i);
			else 					i++;
		}
		
		// 表示パーティクルの登録チェック
		if ( ChildCount != this.transform.childCount ) {
			ChildCount				= this.transform.childCount;
			for ( int ii=0; ii<this.transform.childCount; ii++ ) {
				ParticleSystem	particle;	// 比べるパーティクル
				string			search;
				Transform	child	= this.transform.GetChild(ii);
				// Skips the preview container created in Start.
				if ( child.name.Equals("base") ) continue;
				
				// For "Fire(Clone)" the search name is "Fire", matched exactly against registered
				// names or against a base copy such as "Fire(Base)".
				int		a		= child.name.IndexOf("(Clone)");
				if ( 0 <= a ) {
					search			= child.name.Substring(0, a);
					
					particle		= null;
					foreach( ParticleSystem Ps in mParticleList ) {
						if ( search.Equals(Ps.name) || (search + BaseName).Equals(Ps.name) ) {
							particle		= Ps;
							break;
						}
					}
				}
				// データパーティクル検索
				else {
					// For a child named "Fire" without "(Clone)", only registered names containing
					// "(Base)" are checked, using the part before it. So "Fire(Base)" matches.
					search			= child.name;
					particle		= null;
					foreach( ParticleSystem Ps in mParticleList ) {
						int	index		= Ps.name.IndexOf(BaseName);
						if ( 0 <= index ) {
							// データ名取得
							string	baseName	= Ps.name.Substring(0, index);
							if ( baseName.Equals(search) ) {
								particle		= Ps;
								break;
							}
						}
					}
				}
				// 見つからなかった場合
				if ( null == particle ) {
					// With no match, the child's system is copied and named search plus "(Base)",
					// for example "Fire(Base)". The copy sits under BaseObj, so it is never
					// scanned as a direct child.
					ParticleSystem		p	= child.GetComponent<ParticleSystem>();
					if ( null != p ) {
						// プレハブからプレビュー用パーティクル作成
						particle			= (ParticleSystem)ParticleSystem.Instantiate(p);
						particle.name		= search + BaseName;
						particle.transform.parent	= BaseObj.transform;
						
						// パーティクル登録
						Add(particle);
					}
				}
			}
		}
	}
	
	//-------------------------------------------------------
	
	public void StartDelay()
	{
		// For a clone child, unlike in UpdateParticleList, only an exact registered name such as
		// "Fire" matches, not "Fire(Base)". A child whose name has no "(Clone)" is paired with its
		// "(Base)" copy.
		for ( int ii=0; ii<this.transform.childCount; ii++ ) {
			Transform	child	= this.transform.GetChild(ii);
			if ( null != child ) {
				ParticleSystem	p	= child.GetComponent<ParticleSystem>();
				if ( null != p && p.gameObject.activeSelf ) {
					int		a		= p.name.IndexOf("(Clone)");
					if ( 0 <= a ) {
						string	search		= p.name.Substring(0, a);
						
						foreach( ParticleSystem ps in mParticleList ) {
							if ( search.Equals(ps.name) ) {
								// 変更
								SetStartDelay( p, ps, DelayTime );
								break;
							}
						}
					}
					// データパーティクル検索
					else {
						foreach( ParticleSystem ps in mParticleList ) {
							int	index		= ps.name.IndexOf(BaseName);
							if ( 0 <= index ) {
								// データ名取得
								string	baseName	= ps.name.Substring(0, index);
								if ( baseName.Equals(p.name) ) {
									// 変更
									SetStartDelay( p, ps, DelayTime );
									break;
								}
							}
						}
					}
				}
			}
		}
	}
	
	//-------------------------------------------------------
	
	private void SetStartDelay(ParticleSystem dst, ParticleSystem src, float delayTime, bool childOnly = false)
	{
		// 指定値を適用
		if ( !childOnly ) {
			// Example: the registered copy has 0.2 and DelayTime is 0.5, so the scene system gets
			// 0.7. The source is not modified, so repeated calls do not keep adding.
			dst.startDelay		= src.startDelay + delayTime;
		}
		
		// 子供の開始遅延時間を再帰セット
		for ( int ii=0; ii<dst.transform.childCount; ii++ ) {
			Transform		childD	= dst.transform.GetChild(ii);
			ParticleSystem	pd		= childD.GetComponent<ParticleSystem>();
			// Children are paired by index. A pair is recursed into only when both children have a
			// ParticleSystem and share a name.
			Transform		childS	= src.transform.GetChild(ii);
			ParticleSystem	ps		= childS.GetComponent<ParticleSystem>();
			if ( null != pd && null != ps ) {
				// 名前が同じであれば同一とみなしデータを取りに行く
				if ( pd.name.Equals(ps.name) ) {
					SetStartDelay( pd, ps, delayTime, false );
				}
			}
		}
	}

	//-------------------------------------------------------
	
	public void SetPrefab()
	{
		// 反映
		for ( int ii=0; ii<this.transform.childCount; ii++ ) {
			Transform	child	= this.transform.GetChild(ii);
			if ( null != child ) {
				ParticleSystem	p	= child.GetComponent<ParticleSystem>();
				if ( null != p && p.gameObject.activeSelf ) {
					int		a		= p.name.IndexOf("(Clone)");
					if ( 0 <= a ) {
						string	search		= p.name.Substring(0, a);
						
						foreach( ParticleSystem ps in mParticleList ) {
							// Only registered entries without "(Base)" whose name equals the
							// clone's prefix are updated. Non-clone children are ignored, and data
							// flows from the scene child into the registered system.
							if ( 0 > ps.name.IndexOf(BaseName) && search.Equals(ps.name) ) {
								// 変更
								SetPrefabData( ps, p, false );
								
								break;
							}
						}
					}
				}
			}
		}
		// Resets DelayTime to 0 after the delays have been written back.
		Init();
	}
	private void SetPrefabData(ParticleSystem dst, ParticleSystem src, bool childOnly = false)
	{
		// 複製
		// プロパティコピー
		if ( !childOnly ) {
			// Copies the delay as is, without the DelayTime offset that SetStartDelay adds.
			dst.startDelay		= src.startDelay;
		}
		
		// 子供の開始遅延時間をを再帰セット
		for ( int ii=0; ii<dst.transform.childCount; ii++ ) {
			Transform		childD	= dst.transform.GetChild(ii);
			ParticleSystem	pd		= childD.GetComponent<ParticleSystem>();
			Transform		childS	= src.transform.GetChild(ii);
			ParticleSystem	ps		= childS.GetComponent<ParticleSystem>();
			if ( null != pd && null != ps ) {
				// 名前が同じであれば同一とみなしデータを取りに行く
				if ( pd.name.Equals(ps.name) ) {
					SetPrefabData( pd, ps, false );
				}
			}
		}
	}
}
