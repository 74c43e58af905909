// Stands in for the Unity engine: UnityEngine.Animation (legacy). It keeps its states by name; with no clips to
// run, a state plays through at once, so nothing counts as playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();

		public bool playAutomatically = true;
		public bool animatePhysics;
		public AnimationCullingType cullingType;

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return false; }
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { name = newName, clip = clip });
		}

		public bool Play()
		{
			return true;
		}

		public bool Play(string animation)
		{
			return this[animation] != null;
		}

		public void CrossFade(string animation, float fadeLength)
		{
		}

		public void Stop()
		{
		}

		public void Stop(string name)
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.GetEnumerator();
		}
	}
}
