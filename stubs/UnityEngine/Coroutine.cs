// Stands in for the Unity engine: UnityEngine.Coroutine and the runner of coroutines (nested enumerators).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();
		internal MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		float m_until;
		int m_frame;
		internal bool m_done;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner };
			c.m_stack.Push(routine);
			s_all.Add(c);
			c.Step();
			return c;
		}

		internal static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_all)
			{
				if (match(c))
					c.m_done = true;
			}
		}

		internal void Stop()
		{
			m_done = true;
		}

		bool Ready(bool endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || m_frame == Time.frameCount)
				return false;
			if (m_wait is WaitForSeconds)
				return Time.time >= m_until;
			if (m_wait is Coroutine)
				return ((Coroutine)m_wait).m_done;
			if (m_wait is AsyncOperation)
				return ((AsyncOperation)m_wait).isDone;
			return true;
		}

		void Step()
		{
			m_frame = Time.frameCount;
			while (m_stack.Count > 0 && !m_done)
			{
				IEnumerator e = m_stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					break;
				}
				if (m_done)
					return;
				if (!more)
				{
					m_stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					m_stack.Push((IEnumerator)y);
					continue;
				}
				m_wait = y;
				if (y is WaitForSeconds)
					m_until = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
			m_done = true;
		}

		// Resumes the coroutines whose wait is over: in the frame, or at its end (WaitForEndOfFrame).
		internal static void Tick(bool endOfFrame)
		{
			foreach (Coroutine c in s_all.ToArray())
			{
				if (!c.m_owner)
					c.m_done = true;
				if (!c.m_done && c.Ready(endOfFrame))
					c.Step();
			}
			s_all.RemoveAll(c => c.m_done);
		}
	}
}
