using System;

namespace Zenlavan
{
	/// <summary>
	/// Marks an overload that knowingly stands beside a similar one (no effect at run time).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class DisableAmbiguousWarningAttribute : Attribute
	{
	}
}
