// Stands in for the Unity engine: UnityEngine.ExecuteInEditMode (an editor attribute; it does nothing here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
