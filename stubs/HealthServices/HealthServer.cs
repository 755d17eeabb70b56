// Stand-in for the remote health services: an HttpListener on 127.0.0.1 that hands each request
// to the ServiceHandler whose Path starts the request's path (the longest one wins).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace HealthServices
{
    public sealed class HealthServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<ServiceHandler> _handlers;
        private readonly TextWriter _log;

        public int Port { get; }

        public Uri BaseUri { get; }

        /// <summary>port 0 takes a free port; each handler keeps its data in dataFolder/&lt;its path&gt;.
        /// With a certificate (and its private key) it serves HTTPS as host (a name the hosts file points
        /// at 127.0.0.1, e.g. the one a program's fixed URL names).</summary>
        public HealthServer(int port, string dataFolder, TextWriter log = null, X509Certificate2 https = null, string host = "127.0.0.1")
        {
            Port = port > 0 ? port : FindFreePort();
            _log = log ?? TextWriter.Null;
            BaseUri = new Uri((https == null ? "http://" : "https://") + host + ":" + Port + "/");
            if (https != null)
            {
                InstallHttpsCertificate(https, Port);
            }
            _listener.Prefixes.Add(BaseUri.ToString());
            _handlers = typeof(ServiceHandler).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(ServiceHandler)) && !t.IsAbstract)
                .Select(t => (ServiceHandler)Activator.CreateInstance(t))
                .OrderByDescending(h => h.Path.Length)
                .ToList();
            foreach (var handler in _handlers)
            {
                handler.DataFolder = Path.Combine(dataFolder, handler.Path.Trim('/').Replace('/', '_'));
                Directory.CreateDirectory(handler.DataFolder);
            }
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
            var request = new HealthRequest(context.Request);
            var response = new HealthResponse();
            var handler = _handlers.FirstOrDefault(h => request.Path.StartsWith(h.Path, StringComparison.OrdinalIgnoreCase));
            try
            {
                if (handler == null)
                {
                    response.Status = 404;
                    response.SetText("no service at " + request.Path, "text/plain");
                }
                else
                {
                    lock (handler)
                    {
                        handler.Handle(request, response);
                    }
                }
            }
            catch (Exception e)
            {
                response.Status = 500;
                response.SetText(e.ToString(), "text/plain");
            }

            _log.WriteLine($"{request.Method} {context.Request.Url.PathAndQuery} -> {response.Status}");
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                var body = response.Body ?? new byte[0];
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>Mono's HttpListener takes the certificate of an HTTPS port from
        /// ~/.config/.mono/httplistener/PORT.cer and its key from PORT.pvk (a PRIVATEKEYBLOB behind a PVK header).</summary>
        private static void InstallHttpsCertificate(X509Certificate2 certificate, int port)
        {
            var folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(System.IO.Path.Combine(folder, port + ".cer"), certificate.Export(X509ContentType.Cert));
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(certificate.GetRSAPrivateKey().ExportParameters(true));
            var blob = rsa.ExportCspBlob(true);
            using (var pvk = new BinaryWriter(File.Create(System.IO.Path.Combine(folder, port + ".pvk"))))
            {
                foreach (var field in new uint[] { 0xb0b5f11e, 0, 1, 0, 0, (uint)blob.Length })
                {
                    pvk.Write(field);
                }
                pvk.Write(blob);
            }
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

    /// <summary>One service of the stand-in; its Path is the URL path prefix it serves.</summary>
    public abstract class ServiceHandler
    {
        public abstract string Path { get; }

        /// <summary>Where this service keeps what it receives.</summary>
        public string DataFolder { get; set; }

        public abstract void Handle(HealthRequest request, HealthResponse response);
    }

    public sealed class HealthRequest
    {
        internal HealthRequest(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Path = request.Url.AbsolutePath;
            Query = request.QueryString;
            Headers = request.Headers;
            ContentType = request.ContentType;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                Body = buffer.ToArray();
            }
        }

        public string Method { get; }
        public string Path { get; }
        public System.Collections.Specialized.NameValueCollection Query { get; }
        public System.Collections.Specialized.NameValueCollection Headers { get; }
        public string ContentType { get; }
        public byte[] Body { get; }
        public string BodyText => Encoding.UTF8.GetString(Body);
    }

    public sealed class HealthResponse
    {
        public int Status { get; set; } = 200;
        public string ContentType { get; set; } = "text/plain";
        public byte[] Body { get; set; }

        public void SetText(string text, string contentType)
        {
            Body = Encoding.UTF8.GetBytes(text);
            ContentType = contentType;
        }
    }
}
