/*
 * Installs its callback as the process-wide ServicePointManager certificate check when it is
 * constructed. A certificate without errors always passes. With errors, it passes only if
 * validation was enabled and the trusted list holds "*" or the request's host. Host names are
 * matched exactly through List.Contains, so letter case matters.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Zenlavan
{
	/// <summary>
	/// Validation of https server certificates: with validation enabled a certificate with
	/// errors is accepted only for a trusted host name ("*" trusts every host)
	/// </summary>
	public class CertificateValidationManager : Singleton<CertificateValidationManager>, ISingleton
	{
		private List<string> _trustedHostNames = new List<string>();
		private bool _enabled;

		public CertificateValidationManager()
		{
			// The static property is replaced, so the callback applies to every HttpWebRequest in
			// the process.
			ServicePointManager.ServerCertificateValidationCallback = validateCallback;
		}

		public void AddTrustedHostName( string hostName )
		{
			lock( _trustedHostNames )
			{
				if( !_trustedHostNames.Contains( hostName ) ) _trustedHostNames.Add( hostName );
			}
		}

		public void EnableCertificateValidation( bool enable )
		{
			_enabled = enable;
		}

		public bool Validate( string host, SslPolicyErrors errors )
		{
			if( errors == SslPolicyErrors.None ) return true;
			if( !_enabled ) return false;
			lock( _trustedHostNames )
			{
				return _trustedHostNames.Contains( "*" ) || ( host != null && _trustedHostNames.Contains( host ) );
			}
		}

		private bool validateCallback( object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors )
		{
			HttpWebRequest request = sender as HttpWebRequest;
			// Senders other than HttpWebRequest give a null host, so only a "*" entry can accept
			// their certificates when they have errors.
			return Validate( request != null ? request.RequestUri.Host : null, errors );
		}
	}
}
