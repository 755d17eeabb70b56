/*
 * Builds web clients with UTF-8 encoding, a millisecond timeout and a user-agent header. It also
 * turns address strings into Uri results, prefixing a scheme when none is given.
 */
using System;
using System.Net;
using System.Text;
using Pelneto.FailureHandling;

namespace Pelneto.Core {
	public static class WebHelper {
		public const string UserAgentHeader = "user-agent";
		public const string OldSchoolUserAgnet = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
		/// <summary>
		/// The value is in milliseconds; CytaviaWebClient applies it to both the request timeout
		/// and the read/write timeout.
		/// </summary>
		public const int WebClientTimeoutMs = 10000;

		/// <summary>
		/// For example, "CytaviaPrint" and "25.02.01" give "CytaviaPrint/25.02.01".
		/// </summary>
		public static string CreateUserAgent( string appName, string appVersion ) {
			return appName + "/" + appVersion;
		}

		public static WebClient GetWebClient( int timeout = WebClientTimeoutMs, string userAgent = OldSchoolUserAgnet )
			=> new CytaviaWebClient { Encoding = Encoding.UTF8, Timeout = timeout, Headers = { { UserAgentHeader, userAgent } } };

		public static Result<Uri> CreateUri( string address, string defaultScheme = "https" ) {
			if ( string.IsNullOrWhiteSpace( address ) ) {
				return Result.Fail<Uri>( "Adresa nije navedena" );
			}

			try {
				if ( address.IndexOf( "://" ) < 0 ) {
					return Result.Ok( new Uri( defaultScheme + "://" + address ) );
				}

				return Result.Ok( new Uri( address ) );
			} catch ( Exception ) {
				return Result.Fail<Uri>( "Adresa '" + address + "' nije korektna" );
			}
		}
	}
}
