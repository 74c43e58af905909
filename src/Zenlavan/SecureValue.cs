using System;
using System.IO;

namespace Zenlavan
{
	/// <summary>
	/// A value kept in memory only as its serialized bytes scrambled with a key; CheckIllegal
	/// tells whether the bytes were changed behind its back
	/// </summary>
	public class SecureValue<T> : ISecureBase
	{
		private Func<uint> _key;
		private byte[] _data;
		private uint _sum;

		public SecureValue( Func<uint> key, T value )
		{
			_key = key;
			Value = value;
		}

		public T Value
		{
			get
			{
				byte[] data = (byte[])_data.Clone();
				PackUtility.CryptXOR( data, 0, data.Length, _key() );
				using( MemoryStream stream = new MemoryStream( data ) )
				{
					return (T)CommonUtility.BinaryFormatterDeserialize( stream );
				}
			}
			set
			{
				using( MemoryStream stream = new MemoryStream() )
				{
					CommonUtility.BinaryFormatterSerialize( stream, value );
					_data = stream.ToArray();
				}
				PackUtility.CryptXOR( _data, 0, _data.Length, _key() );
				_sum = sum( _data );
			}
		}

		public bool CheckIllegal()
		{
			return sum( _data ) != _sum;
		}

		private static uint sum( byte[] data )
		{
			uint result = 0;
			foreach( byte b in data ) result = result * 31 + b;
			return result;
		}
	}
}
