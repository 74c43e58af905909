using System;
using System.Globalization;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// PHP の DateTime の JSON 表現 (date は UTC の "yyyy-MM-dd HH:mm:ss")
	/// </summary>
	[Serializable]
	public class DateTimePHP
	{
		public string date;

		private static DateTimePHP _serverDate;
		private static TimeSpan _serverOffset;		// サーバ時刻 - 端末時刻

		/// <summary>
		/// サーバの現在時刻。セット時に端末時刻とのずれを覚える
		/// </summary>
		public static DateTimePHP ServerDate
		{
			get { return _serverDate; }
			set
			{
				_serverDate = value;
				_serverOffset = ( value != null ) ? value.Parse() - DateTime.UtcNow : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// サーバ時刻に合わせた現在時刻 (UTC)
		/// </summary>
		public static DateTime AdjustUtcNow
		{
			get { return DateTime.UtcNow + _serverOffset; }
		}

		/// <summary>
		/// UTC の DateTime にする
		/// </summary>
		public DateTime Parse()
		{
			if( string.IsNullOrEmpty( date ) ) return DateTime.MinValue;
			return DateTime.Parse( date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal );
		}

		/// <summary>
		/// 端末のローカル時刻にする
		/// </summary>
		public DateTime LocalTime()
		{
			return Parse().ToLocalTime();
		}
	}
}
