/*
 * Plays camera animations for cutscenes and exposes the animated pose as camera parameters. Each
 * loaded or supplied object becomes a Player entry, and callers address it by its index in
 * mPlayerList. PlayDemo selects a clip and starts it. Update marks the clip complete once its time
 * reaches its length, and stops it if asked. LateUpdate copies the animated object's transform
 * into the stored values that the getters return. The getters return neutral defaults for a bad
 * index or when no clip has been selected.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DemoCamera {
	
	[System.Serializable]
	public class Player
	{
		public Animation	Anim;
		public AnimationState	State;
		public bool				isEndStop;
		
		/// <summary>
		/// Applied after the animated rotation in updateParam (rotation * rotOffset), so it turns
		/// the camera in the animated object's local frame.
		/// </summary>
		public Quaternion	rotOffset;
		
		// カメラアニメーションに適応されているパラメータ
		public Vector3		position;
		public Quaternion	rotation;
		
		public float nearClipPlane;
		public float farClipPlane;
		public float fieldOfView;
		
		/// <summary>
		/// Snapshot of the Animation's states built by createList. PlayDemo's number indexes this
		/// list, so SortList changes which clip a number names.
		/// </summary>
		public List<AnimationState>	List = new List<AnimationState>();
		/// <summary>
		/// Cleared by playAnim and set again by update when the clip ends. IsComplete still reports
		/// false until a clip has been selected.
		/// </summary>
		public bool				isComplete = true;
	}

	public List<Player> mPlayerList = new List<Player>();

	public void Update()
	{
		foreach ( Player player in mPlayerList ) update ( player );
	}

	public void LateUpdate( bool isAnimationTime = false, int no = -1 )
	{
		foreach ( Player player in mPlayerList ) updateParam( player, isAnimationTime, no );
	}

	public int LoadPrefab(string path, Quaternion offs, GameObject parent = null)
	{
		// The count before adding equals the new entry's index, e.g. 0 for the first loaded
		// prefab.
		int ret = mPlayerList.Count;
		
		Player player = new Player();
		
		if ( player != null )
		{
			GameObject obj = AppSystem.createGameObject( path, Vector3.zero, Quaternion.identity, string.Empty, true );
			
			if ( obj != null )
			{
				if ( parent != null )
				{
					obj.transform.parent = parent.transform;
				}
				
				mPlayerList.Add( player );
				player.Anim = obj.GetComponent<Animation>();
				
				// Must come after Anim is assigned, since createList enumerates Anim.
				createList( player );
				
				player.rotOffset = offs;
			}
		}
		else
		{
			return -1;
		}
		
		return ret;
	}
	
	// オブジェクト設定
	public int SetPrefab(GameObject obj, Quaternion offs, GameObject parent = null)
	{
		if ( obj == null ) return -1;
		
		int ret = mPlayerList.Count;
		
		Player player = new Player();
		
		if ( player != null )
		{			
			if ( obj != null )
			{
				if ( parent != null )
				{
					obj.transform.parent = parent.transform;
				}
				
				mPlayerList.Add( player );
				player.Anim = obj.GetComponent<Animation>();
				
				createList( player );
				
				player.rotOffset = offs;
			}
		}
		else
		{
			return -1;
		}
		
		return ret;
	}

	/// <summary>
	///	アニメーションリストを取得＆生成
	/// </summary>
	/// <param name="no"></param>
	public void CreateList( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.Anim == null ) return;
		
		createList( player );
	}
	
	public void SortList( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.Anim == null ) return;
		
		sortList( player );
	}
	
	
	// 位置
	public Vector3 GetPosition(int no = 0)
	{
		Player player = getPlayer( no );
		
		// State stays null until a PlayDemo call succeeds, so the getters below return their
		// defaults for a loaded but never played entry.
		if ( player == null || player.State == null ) return Vector3.zero;
		
		return player.position;
	}
	
	// 回転
	public Quaternion GetRotation(int no = 0)
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return Quaternion.identity;
		
		return player.rotation;
	}
	
	// ニアークリッピング
	public float GetNearClipPlane( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return 0.0f;
		
		return player.nearClipPlane;
	}
	
	// ファークリッピング
	public float GetFarClipPlane( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return 0.0f;
		
		return player.farClipPlane;
	}
	
	// 視野角
	public float GetFieldOfView( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return 0.0f;
		
		return player.fieldOfView;
	}
	
	// 再生中かチェック
	public bool IsPlaying( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return false;
		
		return player.Anim.isPlaying;
	}
	
	// 終了かを調べます
	public bool IsComplete( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return false;
		
		return player.isComplete;
	}
	
	// 再生時間を取得します
	public float GetTime( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return 0.0f;
		
		return player.State.time;
	}
	
	// 再生時間を変更します
	public void SetTime( float time, int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return;
		
		player.State.time = time;
	}
	
	// 再生速度を取得します
	public float GetSpeed( int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return 0.0f;
		
		return player.State.speed;
	}
	
	// 再生速度を変更します
	public void SetSpeed( float speed, int no = 0 )
	{
		Player player = getPlayer( no );
		
		if ( player == null || player.State == null ) return;
	
		player.State.speed = speed;
	}
	
	// アニメーション番号からアニメーションの長さを取得します
	public float GetLength( int anmNum, int no = 0 , bool isState = true)
	{
		Player player = getPlayer( no );
		
		// Passing isState false allows reading clip lengths before any clip has been played.
		if ( player == null || ( null == player.State && true == isState) ) return 0.0f;
		
		if ( anmNum < 0 || anmNum >= player.List.Count ) return 0.0f;
		
		AnimationState state = player.List[anmNum];
		
		return state.length;
	}
	
	// アニメーション名からアニメーションの長さを取得します
	public float GetLength( string anmName, int no = 0 , bool isState = true)
	{
		Player player = getPlayer( no );
		
		if ( player == null || ( null == player.State && true == isState) ) return 0.0f;
		
		AnimationState state = player.Anim[anmName];
		
		if ( state == null ) return 0.0f;
		
		return state.length;
	}
	
	// 演出再生（引数はアニメーションナンバー
	public float PlayDemo(int no, int anmNum, bool endStop = false)
	{
		Player player = getPlayer( no );
		
		if ( player == null ) { Debug.LogError("No Load Camera Animation"); return 0.0f; }
		
		if ( anmNum < 0 || anmNum >= player.List.Count )
		{
			Debug.LogError( "No Animation Number : " + anmNum ); return 0.0f;
		}
		
		player.State = player.List[anmNum];
		player.isEndStop = endStop;
		
		return playAnim( player );
	}
	
	// 演出再生（引数はアニメーション名
	public float PlayDemo(int no, string anmName, bool endStop = false)
	{
		Player player = getPlayer( no );
		
		if ( player == null ) { Debug.LogError("No Load Camera Animation"); return 0.0f; }
		
		// Lookup by name uses the Animation directly, so it does not depend on List order or on
		// createList having run.
		player.State = player.Anim[anmName];
		if (player.State == null)
		{
			Debug.LogError( "No Animation : " + anmName ); return 0.0f;
		}
		
		player.isEndStop = endStop;
		
		return playAnim( player );
	}
	
	private void update( Player player )
	{
		if ( player.State == null || player.Anim.isPlaying == false ) return;

		// The time > 0 check skips a state whose time is still 0. For a 2.0 s clip, completion is
		// flagged once time reaches 2.0.
		if ( player.State.time > 0.0f && player.State.time >= player.State.length )
		{
			// Without isEndStop only the flag changes and the Animation keeps playing.
			if ( true == player.isEndStop ) player.Anim.Stop();
			
			player.isComplete = true;
		}				
	}
	
	private void updateParam( Player player, bool isAnimationTime, int no )
	{
		// Values are copied only while playing, so after a stop the getters keep the last animated
		// pose.
		bool playing = player.Anim.isPlaying;
		
		if ( false == playing ) return;
		
		player.position = player.Anim.gameObject.transform.position;
		player.rotation = player.Anim.gameObject.transform.rotation * player.rotOffset;
		
		// Scaleでクリッピングパラメーターを保持
		player.nearClipPlane = player.Anim.gameObject.transform.localScale.x;
		player.farClipPlane = player.Anim.gameObject.transform.localScale.y;
		player.fieldOfView = player.Anim.gameObject.transform.localScale.z;
	}
	
	private Player getPlayer( int no )
	{
		// This is the bounds check shared by the public accessors: a negative or too-large number
		// gives null, which callers turn into their defaults.
		if ( no < 0 || no >= mPlayerList.Count )
			return null;
		
		return mPlayerList[ no ];
	}
	
	private float playAnim( Player player )
	{
		// Stopping before Play restarts a clip that is already playing.
		player.Anim.Stop();
		player.Anim.Play( player.State.name );
		player.isComplete = false;
		
		// The length goes back to PlayDemo's caller; PlayDemo's error paths return 0 instead.
		return player.State.length;
	}
	
	private void createList( Player player )
	{
		// Clearing first keeps repeated calls from duplicating states.
		player.List.Clear();
		foreach (AnimationState animState in player.Anim)
		{
			player.List.Add( animState );
		}
	}
	
	private void sortList( Player player )
	{
		player.List.Sort(
			delegate( AnimationState l, AnimationState r )
			{
				// Orders clips by name, ascending, with string.Compare's culture-aware comparison.
				return string.Compare(l.name, r.name);
			}
		);	
	}
}
