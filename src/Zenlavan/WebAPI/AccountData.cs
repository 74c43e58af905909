/*
 * Serializable record of the account's strings; Clone returns a shallow member-by-member copy.
 */
using System;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// アカウント情報 (BinaryFormatter で保存される)
	/// </summary>
	[Serializable]
	public class AccountData : ICloneable
	{
		public string app_id;
		public string gameuser_id;
		public string password;
		public string code;
		public string secret_code;
		public string secure_token;

		public object Clone()
		{
			// The fields are all immutable strings, so changing a field on the copy leaves the
			// original unchanged.
			return MemberwiseClone();
		}
	}
}
