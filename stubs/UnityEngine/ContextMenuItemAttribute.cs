// Stands in for the Unity engine: UnityEngine.ContextMenuItemAttribute (an editor attribute; it does nothing here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class ContextMenuItemAttribute : PropertyAttribute
	{
		public ContextMenuItemAttribute(string name, string function)
		{
		}
	}
}
