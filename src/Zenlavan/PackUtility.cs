using System;
using System.Security.Cryptography;
using System.Text;

namespace Zenlavan
{
	/// <summary>
	/// Keyed encoding shared by pack files, master data, user data and save files
	/// </summary>
	public class PackUtility
	{
		public enum Version
		{
			Default = 0,
		}

		/// <summary>
		/// Encodes or decodes data[offset..offset+length] in place with a keystream made from the key
		/// (SHA-256 of UTF-8 key + 4-byte little-endian block counter). With cryptEx each byte is also
		/// chained to the previous encoded byte, so encrypt and decrypt differ.
		/// </summary>
		public static bool CryptDataFromKey( bool encrypt, byte[] data, int offset, int length, string key, bool cryptEx = false, Version version = Version.Default )
		{
			if( data == null || key == null || offset < 0 || length < 0 || data.Length - offset < length ) return false;

			byte[] seed = Encoding.UTF8.GetBytes( key );
			byte[] input = new byte[seed.Length + 4];
			Buffer.BlockCopy( seed, 0, input, 0, seed.Length );
			byte[] stream = null;
			byte prev = 0;
			using( SHA256 sha = SHA256.Create() )
			{
				for( int i = 0; i < length; ++i )
				{
					if( (i & 31) == 0 )
					{
						int block = i >> 5;
						for( int b = 0; b < 4; ++b ) input[seed.Length + b] = (byte)(block >> (b * 8));
						stream = sha.ComputeHash( input );
					}
					byte src = data[offset + i];
					byte dst = (byte)(src ^ stream[i & 31]);
					if( cryptEx )
					{
						dst ^= prev;
						prev = encrypt ? dst : src;
					}
					data[offset + i] = dst;
				}
			}
			return true;
		}

		/// <summary>
		/// XOR with a xorshift32 keystream seeded by the key; applying it twice restores the data
		/// </summary>
		public static void CryptXOR( byte[] data, int offset, int length, uint key )
		{
			if( data == null ) return;
			uint x = key != 0 ? key : 0x9E3779B9u;
			for( int i = offset, end = Math.Min( data.Length, offset + length ); i < end; ++i )
			{
				x ^= x << 13;
				x ^= x >> 17;
				x ^= x << 5;
				data[i] ^= (byte)x;
			}
		}
	}
}
