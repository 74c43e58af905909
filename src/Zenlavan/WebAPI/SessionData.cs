/*
 * Serializable session strings, each starting empty rather than null; Clone returns a shallow
 * member-by-member copy.
 */
using System;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// セッション情報
	/// </summary>
	[Serializable]
	public class SessionData : ICloneable
	{
		public string session_key = string.Empty;
		public string session_id = string.Empty;
		public string session_id2 = string.Empty;

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
