// Stands in for the Unity engine: UnityEngine.AnimatorOverrideController. As in Unity, it has a pair for each clip of
// its controller, whose override clip, when set, is played in place of the original (asset data: {"m_Controller": PATH}).
using System;

namespace UnityEngine
{
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		[SerializeField]
		RuntimeAnimatorController m_Controller;
		AnimationClipPair[] m_clips;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_clips = null;
			}
		}

		AnimationClipPair[] Pairs()
		{
			if (m_clips == null)
				m_clips = m_Controller != null ? Array.ConvertAll(m_Controller.animationClips, c => new AnimationClipPair { originalClip = c }) : new AnimationClipPair[0];
			return m_clips;
		}

		// A copy, as in Unity: changes reach the controller only when the array is set back.
		public AnimationClipPair[] clips
		{
			get { return Array.ConvertAll(Pairs(), p => new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip }); }
			set { m_clips = value ?? new AnimationClipPair[0]; }
		}

		AnimationClip Override(string clip)
		{
			AnimationClipPair p = Array.Find(Pairs(), c => c.originalClip != null && c.originalClip.name == clip && c.overrideClip != null);
			return p != null ? p.overrideClip : null;
		}

		internal override AnimationClip[] Clips()
		{
			return Array.ConvertAll(m_Controller != null ? m_Controller.animationClips : new AnimationClip[0], c => Override(c.name) ?? c);
		}

		internal override State Find(string state)
		{
			State s = m_Controller != null ? m_Controller.Find(state) : null;
			AnimationClip o = s != null ? Override(s.clip) : null;
			return o == null ? s : new State { name = s.name, clip = o.name, length = o.length };
		}
	}
}
