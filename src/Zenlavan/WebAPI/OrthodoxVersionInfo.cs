/*
 * Reads the data version from the second element of a version array, or falls back to an empty
 * string.
 */
using LitJson;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// 配列形式のバージョン情報 [ アプリバージョン, データバージョン ]
	/// </summary>
	public class OrthodoxVersionInfo : VersionInfo
	{
		public string DataVersion { get; private set; }

		public OrthodoxVersionInfo( JsonData jd ) : base( jd )
		{
			// Null, non-array, one-element or null second entry all give string.Empty; e.g.
			// ["1.2","34"] gives "34".
			DataVersion = ( jd != null && jd.IsArray && jd.Count > 1 && jd[1] != null ) ? jd[1].ToString() : string.Empty;
		}
	}
}
