/*
 * Tracks by name the BGM now playing and the last SE, and reads or sets category volumes through
 * CriAtomExCategory. PlayBGM records the name and hands back a new SoundPlayBack for it; ClearAll
 * clears both names.
 */
using Zenlavan;

namespace App
{
	/// <summary>
	/// BGMとSEの再生、カテゴリ音量(CRI Atom)。再生中のBGMと最後のSEを保持する
	/// </summary>
	public class AppSoundManager : SingletonGO<AppSoundManager>
	{
		private const string CATEGORY_BGM = "BGM";

		public string CategorySE		{ get { return "SE"; } }
		public string CategoryPLAYER1	{ get { return "PLAYER1"; } }
		public string CategoryPLAYER2	{ get { return "PLAYER2"; } }
		public string CategoryBoss		{ get { return "BOSS"; } }

		/// <summary>再生中のBGM名(無ければnull)</summary>
		public string PlayingBGM { get; private set; }
		/// <summary>最後に鳴らしたSE名(止めたらnull)</summary>
		public string PlayingSE { get; private set; }

		/// <summary>
		/// BGMを切り替えて再生する
		/// </summary>
		public SoundPlayBack PlayBGM( string name )
		{
			PlayingBGM = name;
			return new SoundPlayBack( name );
		}

		public void StopBGM()
		{
			PlayingBGM = null;
		}

		public void PlaySE( string name )
		{
			PlayingSE = name;
		}

		public void StopSE()
		{
			PlayingSE = null;
		}

		public void SetVolumeBGM( float volume )
		{
			// BGM goes through the private constant and SE through the CategorySE property; both
			// use the same category call.
			CriAtomExCategory.SetVolume( CATEGORY_BGM, volume );
		}

		public float GetVolumeBGM()
		{
			return CriAtomExCategory.GetVolume( CATEGORY_BGM );
		}

		public void SetVolumeSE( float volume )
		{
			CriAtomExCategory.SetVolume( CategorySE, volume );
		}

		public void ClearAll()
		{
			StopBGM();
			StopSE();
		}
	}
}
