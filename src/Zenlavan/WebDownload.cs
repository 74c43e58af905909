/*
 * Streams an HTTP GET response into a file on a thread-pool task that the constructor starts,
 * while the caller polls the progress and completion properties. The byte counters are written
 * with Interlocked and the completion flag is volatile, so another thread can read them while the
 * task runs. IsCompleted becomes true after success, a non-success status, an exception or
 * cancellation, and a set ErrorMessage marks failure.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zenlavan
{
	/// <summary>
	/// Downloads a URL into a file in the background; poll IsCompleted
	/// </summary>
	public class WebDownload : IDisposable
	{
		/// <summary>
		/// One client serves every download; certificates go to CertificateValidationManager when
		/// its instance exists, otherwise only an error-free chain passes.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient( new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = ( request, cert, chain, errors ) =>
				CertificateValidationManager.IsInstance ? CertificateValidationManager.Instance.Validate( request.RequestUri.Host, errors ) : errors == System.Net.Security.SslPolicyErrors.None
		} );

		private System.Threading.CancellationTokenSource _cancel = new System.Threading.CancellationTokenSource();
		private long _receivedBytes;
		private long _totalBytes = -1;
		private volatile bool _isCompleted;

		public WebDownload( string url, string filename )
		{
			Task.Run( () => download( url, filename ) );
		}

		public long Progress_ReceivedBytes { get { return System.Threading.Interlocked.Read( ref _receivedBytes ); } }
		// -1 while the size is unknown
		public long Progress_TotalBytes { get { return System.Threading.Interlocked.Read( ref _totalBytes ); } }
		public string ErrorMessage { get; private set; }
		public bool IsCompleted { get { return _isCompleted; } }
		public bool IsError { get { return _isCompleted && ErrorMessage != null; } }

		private async Task download( string url, string filename )
		{
			try
			{
				using( HttpResponseMessage response = await _client.GetAsync( url, HttpCompletionOption.ResponseHeadersRead, _cancel.Token ) )
				{
					if( !response.IsSuccessStatusCode )
					{
						ErrorMessage = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					// A response without Content-Length leaves the total at -1.
					System.Threading.Interlocked.Exchange( ref _totalBytes, response.Content.Headers.ContentLength ?? -1 );
					using( Stream src = await response.Content.ReadAsStreamAsync() )
					using( FileStream dst = new FileStream( filename, FileMode.Create, FileAccess.Write ) )
					{
						byte[] buffer = new byte[64 * 1024];
						int size;
						// Reads 64 KiB chunks until a read returns 0; cancellation from Dispose
						// throws, and the catch below records it.
						while( 0 < ( size = await src.ReadAsync( buffer, 0, buffer.Length, _cancel.Token ) ) )
						{
							dst.Write( buffer, 0, size );
							System.Threading.Interlocked.Add( ref _receivedBytes, size );
						}
					}
				}
			}
			catch( Exception e )
			{
				ErrorMessage = e.Message;
			}
			finally
			{
				// Set in finally so completion is reported on every path, including the early
				// return on a non-success status.
				_isCompleted = true;
			}
		}

		// Stops a running download
		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}
