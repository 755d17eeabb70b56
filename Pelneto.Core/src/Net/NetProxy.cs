using Pelneto.Ini;
using System.Net.NetworkInformation;


namespace Pelneto.Net
{
	/// <summary>
	/// Network proxy (HTTP/FTP) settings.
	/// </summary>
	public class NetProxy : INetProxy
	{
		/// <summary>
		/// Proxy server name, e.g. my.mycompany.firewall
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// Proxy server port.
		/// </summary>
		public int Port { get; set; }

		/// <summary>
		/// Proxy user name.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Proxy user domain.
		/// </summary>
		public string UserDomain { get; set; }

		/// <summary>
		/// Gets or sets the user password.
		/// </summary>
		/// <value>The user password.</value>
		public string UserPassword { get; set; }

		/// <summary>
		/// Set to <c>true</c> to use proxy server.
		/// </summary>
		public bool UseProxy { get; set; }

		/// <summary>
		/// Set to <c>true</c> to use when proxy server requires authorization.
		/// </summary>
		public bool ProxyAuthorize { get; set; }
	}
}
