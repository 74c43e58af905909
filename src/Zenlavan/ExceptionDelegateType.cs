using System;

namespace Zenlavan
{
	/// <summary>
	/// Handler for an exception that ended a coroutine, a scene or a UI callback
	/// </summary>
	public delegate void ExceptionDelegateType( Exception e );
}
