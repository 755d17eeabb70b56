// HTTPS in front of the stand-in (for services the programs reach over TLS with a client
// certificate): a TcpListener on 127.0.0.1 that does the TLS handshake with the server certificate
// given, asks the client for its certificate, and passes the plain bytes both ways to the HTTP port.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace HealthServices
{
    public sealed class HttpsFront : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly X509Certificate2 _certificate;
        private readonly int _httpPort;

        /// <summary>The subject of the last client certificate presented.</summary>
        public string LastClientCertificate { get; private set; }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public HttpsFront(X509Certificate2 certificate, int httpPort)
        {
            _certificate = certificate;
            _httpPort = httpPort;
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose() => _listener.Stop();

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            using (var http = new TcpClient())
            using (var tls = new SslStream(client.GetStream(), false, (s, c, ch, e) =>
                   {
                       LastClientCertificate = c?.Subject;
                       return true;
                   }))
            {
                try
                {
                    await tls.AuthenticateAsServerAsync(_certificate, true, SslProtocols.Tls12, false).ConfigureAwait(false);
                    await http.ConnectAsync(IPAddress.Loopback, _httpPort).ConfigureAwait(false);
                    var plain = http.GetStream();
                    await Task.WhenAny(ToHttp(tls, plain), plain.CopyToAsync(tls)).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("https: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The request bytes as they come, with the Host header named for the HTTP port, which the
        /// HttpListener matches its prefix on (Latin-1 keeps every byte as it is).
        /// </summary>
        private async Task ToHttp(Stream tls, Stream plain)
        {
            var buffer = new byte[65536];
            int read;
            while ((read = await tls.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                var text = Encoding.GetEncoding(28591).GetString(buffer, 0, read);
                var hostLine = new Regex("\r\nHost: [^\r]*\r\n", RegexOptions.IgnoreCase);
                var bytes = Encoding.GetEncoding(28591).GetBytes(hostLine.Replace(text, "\r\nHost: 127.0.0.1:" + _httpPort + "\r\n"));
                await plain.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            }
        }
    }
}
