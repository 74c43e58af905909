using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// Compares Unity objects by reference, so that a destroyed object still finds its entry.
	/// </summary>
	public class UnityObjectEqualityComparer : IEqualityComparer<UnityEngine.Object>
	{
		public bool Equals(UnityEngine.Object x, UnityEngine.Object y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(UnityEngine.Object obj)
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}
	}
}
