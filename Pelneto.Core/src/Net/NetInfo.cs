using System.Net.NetworkInformation;

namespace Pelneto.Net
{
	/// <summary>
	/// Informacije o lokalnom PCu - mreža.
	/// </summary>
	public class NetInfo
	{
		/// <summary>
		/// Testira da li je lokalna IP adresa OK (pinga iz PINGa).
		/// </summary>
		/// <returns><c>true</c>, ako je IP OK, <c>false</c> ako neje.</returns>
		public static bool IamOk()
		{
			// Loopback only shows that the local network stack answers; the 5 ms timeout is short
			// because the reply never leaves the machine.
			return PingOk("127.0.0.1", 5);
		}

		/// <summary>
		/// Pings the specified host name or address - test da li server
		/// postoji.
		/// </summary>
		/// <param name="hostNameOrAddress">Host name or address.</param>
		/// <returns>True, ako je pingable, odnosno od njega dobijemo
		/// response.</returns>
		public bool PingOk(string hostNameOrAddress)
		{
			// Without a positive DefaultPingTimeout the platform's default ping timeout is used.
			return DefaultPingTimeout > 0 ? PingOk(hostNameOrAddress, DefaultPingTimeout) : PingOkPlatformTimeout(hostNameOrAddress);
		}

		/// <summary>
		/// Pings the specified host name or address - test da li server
		/// postoji.
		/// </summary>
		/// <param name="hostNameOrAddress">Host name or address.</param>
		/// <param name="timeout">Vrijeme najvise ocekivanja (u milisekundama).</param>
		/// <returns>True, ako je pingable, odnosno od njega dobijemo
		/// response.</returns>
		public static bool PingOk(string hostNameOrAddress, int timeout)
		{
			// Any failure, such as an unresolvable host name, a null or empty host, or a timeout
			// out of range, is reported as false rather than thrown.
			try
			{
				using (Ping pinger = new Ping())
				{
					PingReply reply = pinger.Send(hostNameOrAddress, timeout);

					// A reply with a status other than Success, such as TimedOut, also yields
					// false.
					if (reply == null)
					{
						return false;
					}
					return reply.Status == IPStatus.Success;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Ispituje da li je mreza raspoloziva, pingajuci poznate javne servere.
		/// </summary>
		/// <returns><c>true</c>, ako se barem jedan server odazove, <c>false</c> inace.</returns>
		public bool NetOk()
		{
			// Servers are tried in order and the loop stops at the first success, so when the
			// network is down every entry costs a full timeout.
			foreach (string server in _pingKnownServers)
			{
				if (PingOk(server))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Pings the host with the platform's default ping timeout.
		/// </summary>
		/// <param name="hostNameOrAddress">Host name or address.</param>
		/// <returns>True, ako je pingable.</returns>
		private static bool PingOkPlatformTimeout(string hostNameOrAddress)
		{
			try
			{
				using (Ping pinger = new Ping())
				{
					PingReply reply = pinger.Send(hostNameOrAddress);
					return reply != null && reply.Status == IPStatus.Success;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the default ping timeout. U millisekundama.
		/// </summary>
		/// <value>The default ping timeout.</value>
		public int DefaultPingTimeout
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the computer's DNS host name.
		/// </summary>
		/// <value>The name of the host.</value>
		public string HostName
		{
			get
			{
				// Read lazily and cached for the lifetime of this instance, so later renames of
				// the host or domain are not seen.
				if (_ipProperties == null)
				{
					_ipProperties = IPGlobalProperties.GetIPGlobalProperties();
				}

				return _ipProperties.HostName;
			}
		}

		/// <summary>
		/// Gets the domain in which the local computer is registered.
		/// </summary>
		/// <value>The name of the domain.</value>
		public string DomainName
		{
			get
			{
				if (_ipProperties == null)
				{
					// Shares the cache with HostName; whichever property is read first fills it.
					_ipProperties = IPGlobalProperties.GetIPGlobalProperties();
				}

				return _ipProperties.DomainName;
			}
		}

		/// <summary>
		/// Gets netowrk interfaces.
		/// </summary>
		/// <returns>The network interfaces.</returns>
		public static NetworkInterface[] NetworkInterfaces()
		{
			// A fresh array is returned on every call; nothing is cached.
			return NetworkInterface.GetAllNetworkInterfaces();
		}

		/// <summary>
		/// Known external public servers (www.vlada.hr, etc.).
		/// </summary>
		private readonly string[] _pingKnownServers = new string[]
		{
			"195.29.150.3",
			"www.dyndns.org",
			"www.vendor.example",
			"zg1.ntp.carnet.hr",
			"www.vlada.hr",
			"www.microsoft.hr",
			"www.mvps.org",
		};

		/// <summary>
		/// IP Network properties.
		/// </summary>
		private IPGlobalProperties _ipProperties;
	}
}
