/*
 * A key and string value, copied into a request by APIRequest.InitParam.
 */
namespace Zenlavan.WebAPI
{
	/// <summary>
	/// リクエストパラメータ 1 件
	/// </summary>
	public class APIParam
	{
		public string Key;
		public string Value;

		public APIParam( string key, string value )
		{
			Key = key;
			Value = value;
		}
	}
}
