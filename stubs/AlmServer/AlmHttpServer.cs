// Stand-in for the ALM server / package store: an HttpListener on 127.0.0.1 that routes each
// request by resource name (the last path segment, with the ".php" of store version 1.0.0 removed)
// to the handler registered for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlmServer
{
    public sealed class AlmHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<AlmRequest, AlmResponse>> _routes =
            new Dictionary<string, Func<AlmRequest, AlmResponse>>(StringComparer.Ordinal);
        private readonly object _gate = new object();
        private readonly TextWriter _log;

        public int Port { get; }

        public Uri BaseUri => new Uri("http://127.0.0.1:" + Port + "/");

        /// <summary>port 0 takes a free port.</summary>
        public AlmHttpServer(int port, TextWriter log = null)
        {
            Port = port > 0 ? port : FindFreePort();
            _log = log ?? TextWriter.Null;
            _listener.Prefixes.Add(BaseUri.ToString());
        }

        /// <summary>The handler for a resource; registering a name again replaces its handler.</summary>
        public Func<AlmRequest, AlmResponse> this[string resource]
        {
            get { lock (_gate) { return _routes.TryGetValue(resource, out var h) ? h : null; } }
            set { lock (_gate) { _routes[resource] = value; } }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private async Task AcceptLoop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            AlmResponse response;
            var resource = ResourceName(context.Request.Url.AbsolutePath);
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var request = new AlmRequest
                {
                    Method = context.Request.HttpMethod,
                    Resource = resource,
                    Query = context.Request.QueryString,
                    Body = body,
                    RemoteAddress = context.Request.RemoteEndPoint?.ToString(),
                };

                var handler = this[resource];
                response = handler == null ? AlmResponse.Text(404, "Nepoznat resurs '" + resource + "'") : handler(request);
            }
            catch (Exception e)
            {
                response = AlmResponse.Text(500, e.Message);
            }

            lock (_log)
            {
                _log.WriteLine($"{DateTime.UtcNow:o} {context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {response.StatusCode} ({response.Body.Length} B)");
                _log.Flush();
            }

            try
            {
                var http = context.Response;
                http.StatusCode = response.StatusCode;
                http.ContentType = response.ContentType;
                foreach (var header in response.Headers)
                {
                    http.Headers[header.Key] = header.Value;
                }

                http.ContentLength64 = response.Body.Length;
                http.OutputStream.Write(response.Body, 0, response.Body.Length);
                http.OutputStream.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>"/cytavia_legion/api_v7/packet_details.php" gives "packet_details".</summary>
        public static string ResourceName(string absolutePath)
        {
            var name = (absolutePath ?? string.Empty).TrimEnd('/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            return name.EndsWith(".php", StringComparison.Ordinal) ? name.Substring(0, name.Length - 4) : name;
        }

        private static int FindFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
