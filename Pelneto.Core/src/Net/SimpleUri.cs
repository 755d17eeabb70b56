using Pelneto.Core;
using Pelneto.Extensions;
using System;
using System.Globalization;

namespace Pelneto.Net
{
    /// <summary>
    /// Simple URI class, the purpose was to avoid .NET framework URI implementation for,
    /// otherwise, unknown reasons.
    /// </summary>
    public class SimpleUri
	{
		/// <summary>
		/// Fields start empty so the getters never return null, even when parsing sets nothing.
		/// </summary>
		private string _myScheme = string.Empty;
		private string _myServer = string.Empty;
		private string _myAddress = string.Empty;

        private static readonly char[] s_schemeNoise = { '/', ':', ' ' };

        /// <summary>
        /// Directory delimiters.
        /// </summary>
        private static readonly char[] s_directoryDelimiters = new[] { '\\', '/' };

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleUri"/> class.
        /// </summary>
        internal SimpleUri()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleUri"/> class.
        /// </summary>
        /// <param name="uri">URI string.</param>
        public SimpleUri(string uri)
		{
			Preconditions.CheckNotNull(uri, "uri");

			ParseInternal(uri);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleUri"/> class.
		/// </summary>
		/// <param name="server">Server.</param>
		/// <param name="remoteAddress">Remote address.</param>
		public SimpleUri(string server, string remoteAddress)
		{
			Preconditions.CheckNotNull(server, "server");
			Preconditions.CheckNotNull(remoteAddress, "remoteAddress");

			// Leading slashes, colons and spaces are stripped from the address so joining with "/"
			// leaves only one separator.
			ParseInternal(server + "/" + remoteAddress.TrimStart(s_schemeNoise));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleUri"/> class.
		/// </summary>
		/// <param name="scheme">Scheme.</param>
		/// <param name="server">Server.</param>
		/// <param name="remoteAddress">Remote address.</param>
		public SimpleUri(string scheme, string server, string remoteAddress)
		{
			// These property setters normalise their input; null scheme or server throws, and an
			// empty address throws PelnetoCoreException.
			Scheme = scheme;
			Server = server;
			Address = remoteAddress;
		}

        /// <summary>
        /// Returns unix style directory separators (so it is effectively URI encoded if
        /// address containt windows directory sparators).
        /// </summary>
        /// <param name="name">Path to whole information address.</param>
        /// <returns>
        /// String with single '/' directory delimiters.
        /// </returns>
        public static string SetUnixDirectorySeparator(string name)
        {
            Preconditions.CheckNotNull(name, nameof(name));

            // Both backslash and slash are split on and rejoined with '/', so "a\\b/c" becomes
            // "a/b/c"; empty segments are kept, so "a\\\\b" becomes "a//b".
            string[] tokens = name.Split(s_directoryDelimiters);
            string encodedName = string.Join('/'.ToString(CultureInfo.InvariantCulture), tokens);

            return encodedName;
        }

        /// <summary>
        /// Gets the publishing scheme.
        /// </summary>
        /// <value>The scheme.</value>
        public string Scheme
		{
			get
			{
				return _myScheme;
			}

			set
			{
				Preconditions.CheckNotNull(value, nameof(Scheme));

				// Scheme is stored trimmed, lower-case and without a trailing colon, so " HTTP: "
				// becomes "http".
				_myScheme = value.Trim().TrimEnd(':').ToLowerInvariant();
			}
		}

		/// <summary>
		/// Gets the server.
		/// </summary>
		/// <value>The server.</value>
		public string Server
		{
			get
			{
				return _myServer;
			}

			set
			{
				Preconditions.CheckNotNull(value, nameof(Server));

				string s = value.TrimStart(s_schemeNoise);
				int i = s.IndexOf('/');
				// Only the text before the first slash is kept, so "//host/path" gives "host"; a
				// leading slash was already stripped, so the index is never 0 here.
				if (i > 0)
				{
					_myServer = s.Substring(0, i);
				}
				else
				{
					_myServer = s.TrimEnd();
				}
			}
		}

		/// <summary>
		/// Gets the remote address after server-name and a slash.
		/// </summary>
		/// <value>The remote address.</value>
		public string Address
		{
			get
			{
				return _myAddress;
			}

			protected set
			{
				// Unlike Scheme and Server, an empty or whitespace address is rejected, not
				// stored.
				if(string.IsNullOrWhiteSpace(value))
				{
					throw new PelnetoCoreException("Argument 'Address': value must be specified.");
				}

				// Trim all the shit first
				string temp = value.TrimStart(s_schemeNoise).TrimEnd();
				_myAddress = SetUnixDirectorySeparator(temp);
			}
		}

        /// <summary>
        /// Parses the URI to members.
        /// </summary>
        /// <param name="uri">URI string.</param>
        private void ParseInternal(string uri)
		{
			Preconditions.CheckNotNull(uri, "uri");

			// Get's scheme
			string[] schemeSplit = uri.Split(new char[] { ':' }, 2);

			// Without a colon the whole input becomes the scheme and server and address stay
			// empty.
			Scheme = schemeSplit[0];

			if (schemeSplit.Length == 2)
			{
				// The split limit of 2 keeps colons in the rest, so a port as in "host:8080" stays
				// part of the server.
				string serverAddress = schemeSplit[1].TrimStart(s_schemeNoise);
				int i = serverAddress.IndexOf('/');
                // A trailing slash gives an empty address, which is left empty as when there is
                // no slash.
                if (i >= 0)
                {
                    Server = serverAddress.Substring(0, i);
                    string address = serverAddress.Substring(i + 1);
                    if (!string.IsNullOrWhiteSpace(address))
                    {
                        Address = address;
                    }
                }
                else
                {
                    Server = serverAddress;
                }
            }
		}

		/// <summary>
		/// Converts URI to string - writes out the URI.
		/// </summary>
		/// <returns>URI as string.</returns>
		public override string ToString()
		{
			// Always writes "://" and the "/" even when server or address is empty.
			return Scheme + "://" + Server + "/" + Address;
		}

        /// <summary>
        /// Converts URI to system add-on <see cref="Uri"/>.
        /// </summary>
        /// <returns>URI as <see cref="Uri"/>.</returns>
        public Uri ToUri()
		{
			// Throws UriFormatException if the joined string is not a valid absolute URI.
			return new Uri(ToString());
		}
    }
}
