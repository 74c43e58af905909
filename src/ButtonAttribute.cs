using System;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif


[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
	#region Constructor

	public ButtonAttribute( string function, string name, params object[]parameters)
	{
		Function = function;
		Name = name;
		Parameters = parameters;
	}

	#endregion


	#region Properties

	public string Function
	{
		get;
		private set;
	}

	public string Name
	{
		get;
		private set;
	}

	public object[] Parameters
	{
		get;
		private set;
	}

	#endregion
}
