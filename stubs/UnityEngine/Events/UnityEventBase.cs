// Stands in for the Unity engine: UnityEngine.Events.UnityEventBase, the listener list of an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_Calls = new List<Delegate>();

		internal void Add(Delegate call)
		{
			m_Calls.Add(call);
		}

		internal void Remove(Delegate call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}
	}
}
