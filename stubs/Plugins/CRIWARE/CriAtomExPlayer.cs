// Stands in for CRIWARE ADX2: CriAtomExPlayer, a sound player (no sound plays).
public class CriAtomExPlayer
{
	public void SetCategory(string name)
	{
	}
}
