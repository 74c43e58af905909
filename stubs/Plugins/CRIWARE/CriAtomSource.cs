// Stands in for CRIWARE ADX2: CriAtomSource, a sound source component (no sound plays).
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public CriAtomExPlayer player = new CriAtomExPlayer();
}
