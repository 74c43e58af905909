namespace App
{
	/// <summary>
	/// Masks of the layers that the camera fades when they hide the target.
	/// </summary>
	public static class ObjectLayerMask
	{
		public static readonly int FillFloor = Utility.NameToLayerMask("FillFloor");
		public static readonly int FillWall = Utility.NameToLayerMask("FillWall");
		public static readonly int FillObject = Utility.NameToLayerMask("FillObject");
	}
}
