using System;
using System.Runtime.Serialization;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// Base of the response data classes. The fields are serialized as they stand; the
	/// SerializationInfo constructor is the one the data classes chain to.
	/// </summary>
	[Serializable]
	public abstract class SerializationBase
	{
		public SerializationBase() {}

		public SerializationBase( SerializationInfo si, StreamingContext ctx ) {}
	}
}
