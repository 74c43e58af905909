// Stands in for CRIWARE ADX2: CriAtomExCategory. No sound plays; category volumes are kept (1 until set).
using System.Collections.Generic;

public static class CriAtomExCategory
{
	static Dictionary<string, float> sVolumes = new Dictionary<string, float>();

	public static float GetVolume(string name)
	{
		float volume;
		return sVolumes.TryGetValue(name, out volume) ? volume : 1f;
	}

	public static void SetVolume(string name, float volume)
	{
		sVolumes[name] = volume;
	}
}
