// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController. There are no clips; its asset data may name
// states with the clip that each plays and the clip's length ({"m_states": [{"name": "mot_1000", "clip": "mot10001_1000",
// "length": 0.5}]}), which the Animator plays for that long and animationClips reports.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		internal class State
		{
			public string name, clip;
			public float length;
		}

		[SerializeField]
		List<State> m_states = new List<State>();

		public AnimationClip[] animationClips
		{
			get { return Clips(); }
		}

		internal virtual AnimationClip[] Clips()
		{
			return m_states.ConvertAll(s => new AnimationClip(s.clip, s.length)).ToArray();
		}

		// The state of that name (without its layer), or null
		internal virtual State Find(string state)
		{
			int i = state.LastIndexOf('.');
			return m_states.Find(s => s.name == state.Substring(i + 1));
		}
	}
}
