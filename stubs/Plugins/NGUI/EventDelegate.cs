// Stands in for NGUI: EventDelegate, a callback given as a delegate or as a method name on a script.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public object obj;
	}

	MonoBehaviour mTarget;
	MethodInfo mMethod;
	Callback mCallback;
	public Parameter[] parameters;

	// One parameter slot for each parameter of the named method.
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethod = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		parameters = new Parameter[mMethod == null ? 0 : mMethod.GetParameters().Length];
		for (int i = 0; i < parameters.Length; i++)
			parameters[i] = new Parameter();
	}

	EventDelegate(Callback call)
	{
		mCallback = call;
	}

	void Execute()
	{
		if (mCallback != null)
			mCallback();
		else if (mMethod != null && mTarget)
			mMethod.Invoke(mTarget, System.Array.ConvertAll(parameters, p => p.obj));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		list.Add(ev);
	}

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate ev in list.ToArray())
			ev.Execute();
	}
}
