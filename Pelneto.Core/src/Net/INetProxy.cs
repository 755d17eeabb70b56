namespace Pelneto.Net
{
	/// <summary>
	/// Network proxy (HTTP/FTP) settings, as NetProxy holds them.
	/// </summary>
	public interface INetProxy
	{
		string Address { get; set; }
		int Port { get; set; }
		string UserName { get; set; }
		string UserDomain { get; set; }
		string UserPassword { get; set; }
		bool UseProxy { get; set; }
		bool ProxyAuthorize { get; set; }
	}
}
