// Stands in for the Unity engine: UnityEngine.ParticleSystem (Unity 5 members). Nothing is emitted, so the count
// stays 0; the settings are kept. With no asset to say otherwise a system does not loop, so an effect ends.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startDelay;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool loop;
		public float playbackSpeed = 1f;
		public bool playOnAwake = true;

		public int particleCount
		{
			get { return 0; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Pause()
		{
		}

		public void Clear()
		{
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
		}
	}
}
