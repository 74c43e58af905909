// Stands in for the Unity engine: UnityEngine.AudioSource. No sound is made; the settings are kept.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;

		// A clip has no length here, so it has played through at once.
		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
			time = 0f;
		}

		public void Stop()
		{
		}
	}
}
