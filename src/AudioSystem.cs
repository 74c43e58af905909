/*
 * Plays battle sounds through AppSoundManager. StartPauseBGM remembers the playing BGM and stops
 * it, and EndPauseBGM replays it once. StopBGM clears the remembered name, so a later EndPauseBGM
 * plays nothing.
 */
using App;
using Zenlavan;

/// <summary>
/// バトルの音。AppSoundManagerで鳴らし、ポーズ中はBGMを止めて戻す
/// </summary>
public class AudioSystem : LocalSystem<AudioSystem>
{
	private string mPauseBGM;

	public void PlaySE(string name)
	{
		SingletonGO<AppSoundManager>.Instance.PlaySE(name);
	}

	// キャラのボイス(カテゴリはキャラの音源に設定済み)
	public void PlayCharacterVoice(string name, CriAtomSource source)
	{
		SingletonGO<AppSoundManager>.Instance.PlaySE(name);
	}

	public void StopBGM()
	{
		mPauseBGM = null;
		SingletonGO<AppSoundManager>.Instance.StopBGM();
	}

	public void StartPauseBGM()
	{
		mPauseBGM = SingletonGO<AppSoundManager>.Instance.PlayingBGM;
		SingletonGO<AppSoundManager>.Instance.StopBGM();
	}

	public void EndPauseBGM()
	{
		// The name is cleared after the replay, so a second EndPauseBGM call plays nothing.
		if (!string.IsNullOrEmpty(mPauseBGM)) SingletonGO<AppSoundManager>.Instance.PlayBGM(mPauseBGM);
		mPauseBGM = null;
	}
}
