using UnityEngine;

namespace App
{
	/// <summary>
	/// Layer numbers of the project's named layers.
	/// </summary>
	public static class ObjectLayer
	{
		public static readonly int Default = LayerMask.NameToLayer("Default");
		public static readonly int Water = LayerMask.NameToLayer("Water");
		public static readonly int Layer3D = LayerMask.NameToLayer("Layer3D");
		public static readonly int Character = LayerMask.NameToLayer("Character");
	}
}
