/*
 * A handle to one BGM by name. Stop stops the manager's BGM only while that same name is still the
 * one playing, and does nothing when no manager exists.
 */
using Zenlavan;

namespace App
{
	/// <summary>
	/// 再生したBGMの操作ハンドル
	/// </summary>
	public class SoundPlayBack
	{
		private readonly string _name;

		public SoundPlayBack( string name )
		{
			_name = name;
		}

		/// <summary>
		/// このBGMがまだ鳴っていれば止める
		/// </summary>
		public void Stop()
		{
			AppSoundManager manager = SingletonGO<AppSoundManager>.GetInstance( false );
			if( manager != null && manager.PlayingBGM == _name ) manager.StopBGM();
		}
	}
}
