/*
 * Wraps the server's version JSON; Clone copies only the wrapper, so the clone shares the same
 * JsonData.
 */
using System;
using LitJson;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// サーバから受け取ったバージョン情報
	/// </summary>
	public class VersionInfo : ICloneable
	{
		protected JsonData data;

		public VersionInfo( JsonData jd )
		{
			data = jd;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
