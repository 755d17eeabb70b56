/*
 * Adds TLS 1.2 to the process-wide allowed protocols and hooks a certificate validation callback
 * into the static ServicePointManager for as long as the instance lives. The callback accepts only
 * certificates with no policy errors, and it logs the issuer and subject of any certificate it
 * rejects. Dispose unhooks the callback, so an instance that is never disposed leaves it, and its
 * logger, attached to static state.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32.SafeHandles;
using Pelneto.Log;

namespace Pelneto.Core {
	// https://confluence.blitline.com/display/BLIT/Force+.NET+4.0%27s+WebClient+to+Use+TLS+1.2+for+API+Requests
	public class HttpsHelper : IDisposable {
		readonly ILogger _logger;
		bool _disposedValue;

		public HttpsHelper( ILogger logger, bool useOldProtocols = true ) {
			_logger = logger;
			// A SecurityProtocol of 0 (SystemDefault) lets the OS choose and is left untouched;
			// otherwise Tls12 is OR-ed onto whatever protocols are already enabled.
			if ( useOldProtocols && ServicePointManager.SecurityProtocol != 0 )
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
			ServicePointManager.ServerCertificateValidationCallback += IsCertificateValid;
		}

		bool IsCertificateValid( object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors ) {
			if ( sslPolicyErrors == SslPolicyErrors.None )
				return true;
			// request.Headers not available here !!! We only need a few items from X509Certificate
			var webRequest = sender as HttpWebRequest;
			if ( webRequest != null ) {
				_logger.LogDebug( "HttpsHelper.IsCertificateValid host=" + webRequest.RequestUri.Host + " cert issuer: " + certificate.Issuer + " subject: " + certificate.Subject );
				return false;
			}
			_logger.LogDebug( "HttpsHelper.IsCertificateValid cert issuer: " + certificate.Issuer + " subject: " + certificate.Subject );
			return false;
		}

		protected virtual void Dispose( bool disposing ) {
			if ( !_disposedValue ) {
				// Only this instance's handler is removed, and the flag makes repeated Dispose
				// calls harmless.
				ServicePointManager.ServerCertificateValidationCallback -= IsCertificateValid;
				_disposedValue = true;
			}
		}

		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );
		}
	}
}
