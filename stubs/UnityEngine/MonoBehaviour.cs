// Stands in for the Unity engine: UnityEngine.MonoBehaviour, a script with messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken, m_started;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The message method of this name (no parameters, or one when withArg is set), private ones of base classes too.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			Dictionary<string, MethodInfo> cache;
			if (!s_methods.TryGetValue(type, out cache))
				s_methods[type] = cache = new Dictionary<string, MethodInfo>();
			string key = withArg ? name + "/1" : name;
			MethodInfo m;
			if (cache.TryGetValue(key, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == (withArg ? 1 : 0))
					{
						m = mi;
						break;
					}
				}
			}
			return cache[key] = m;
		}

		internal bool Message(string name)
		{
			return Call(FindMethod(GetType(), name, false), null);
		}

		internal bool Call(MethodInfo m, object[] args)
		{
			if (m == null)
				return false;
			try
			{
				IEnumerator e = m.Invoke(this, args) as IEnumerator;
				if (e != null)
					StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutine.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopAllCoroutines()
		{
			Coroutine.StopWhere(c => c.m_owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.AddInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
