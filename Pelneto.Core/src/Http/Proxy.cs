/*
 * Applies the inherited NetProxy settings to System.Net in three ways: as an IWebProxy, per
 * request through SetProxy, or process-wide through RegisterProxy, which replaces
 * WebRequest.DefaultWebProxy.
 */
using System.Net;

using Pelneto.Extensions;
using Pelneto.Net;

namespace Pelneto.Http
{
  /// <summary>
  /// Proxy settings...
  /// </summary>
  public class Proxy : NetProxy, IWebProxy
  {
    /// <summary>
    /// The proxy's login when it requires authorization.
    /// </summary>
    public ICredentials Credentials { get; set; }

    /// <summary>
    /// The proxy server while UseProxy is true; otherwise requests go direct.
    /// </summary>
    public System.Uri GetProxy(System.Uri destination) => IsBypassed(destination) ? destination : new System.Uri("http://" + Address + ":" + Port);

    /// <summary>
    /// The host is not inspected. Every destination bypasses the proxy when UseProxy is false, and
    /// none does when it is true.
    /// </summary>
    public bool IsBypassed(System.Uri host) => !UseProxy;

    public void SetProxy(HttpWebRequest myHttpWebRequest)
    {
      myHttpWebRequest.CheckNotNull(nameof(myHttpWebRequest));

      // When UseProxy is false, the request keeps whatever proxy it already has, such as the
      // default one.
      if (UseProxy)
      {
        WebProxy myProxy = new WebProxy(Address, Port);

        if (ProxyAuthorize)
        {
          myProxy.Credentials = new NetworkCredential(UserName, UserPassword, UserDomain);
        }

        myHttpWebRequest.Proxy = myProxy;
      }
    }

    /// <summary>
    /// nadjačavanje mrežnih podešavanja koja koristi .net framework
    /// </summary>
    public static void RegisterProxy(string proxy, string user, string password, string domain)
    {
      // A blank proxy string leaves the current default proxy in place. Credentials are attached
      // only when both user and password are non-blank; the domain is optional.
      if (!string.IsNullOrWhiteSpace(proxy))
      {
        // The true argument bypasses the proxy for local addresses, as BypassProxyOnLocal does in
        // the other overload.
        WebProxy defaultProxy = new WebProxy(proxy, true);

        if ((!string.IsNullOrWhiteSpace(user)) && (!string.IsNullOrWhiteSpace(password)))
        {
          if (string.IsNullOrWhiteSpace(domain))
          {
            defaultProxy.Credentials = new NetworkCredential(user, password);
          }
          else
          {
            defaultProxy.Credentials = new NetworkCredential(user, password, domain);
          }
        }

        WebRequest.DefaultWebProxy = defaultProxy;
      }
    }

    public static void RegisterProxy(INetProxy myProxy)
    {
      myProxy.CheckNotNull(nameof(myProxy));

      if (!string.IsNullOrWhiteSpace(myProxy.Address))
      {
        WebProxy defaultProxy = new WebProxy(myProxy.Address, myProxy.Port) { BypassProxyOnLocal = true };

        if ((!string.IsNullOrWhiteSpace(myProxy.UserName)) && (!string.IsNullOrWhiteSpace(myProxy.UserPassword)))
        {
          if (string.IsNullOrWhiteSpace(myProxy.UserDomain))
          {
            defaultProxy.Credentials = new NetworkCredential(myProxy.UserName, myProxy.UserPassword);
          }
          else
          {
            defaultProxy.Credentials = new NetworkCredential(myProxy.UserName, myProxy.UserPassword, myProxy.UserDomain);
          }
        }

        WebRequest.DefaultWebProxy = defaultProxy;
      }
    }
  }
}
