// Stands in for the Unity engine: UnityEngine.AsyncOperation; the player loop steps it once a frame until done.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		// Called once a frame; true when the work is finished.
		internal Func<AsyncOperation, bool> m_step;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;

		internal AsyncOperation(Func<AsyncOperation, bool> step)
		{
			m_step = step;
			PlayerLoop.s_ops.Add(this);
		}

		internal bool Tick()
		{
			if (!isDone && m_step(this))
			{
				isDone = true;
				progress = 1f;
			}
			return isDone;
		}
	}
}
