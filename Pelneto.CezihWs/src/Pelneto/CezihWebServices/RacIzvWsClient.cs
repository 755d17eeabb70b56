/*
 * Calls the five operations of the RacIzv SOAP service and wraps each outcome in a Result. Every
 * public method goes through Call, which builds a new client with CreateClient, runs one
 * operation, closes the client and decodes the answer into a CezihWsResult holding the action name
 * and its parameter. On failure the client is aborted and the exception message becomes a failed
 * Result; for security and SOAP faults the message is also looked up in the convention's error
 * tables so the log can show a description.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Text;
using Pelneto.FailureHandling;
using Pelneto.Log;
using PZZRacuniService;

namespace Pelneto.CezihWebServices
{
    /// <summary>
    /// The RacIzv (racuni) service client: SOAP 1.2 over HTTPS with the user's client certificate.
    /// Messages are UTF-8 JSON text here and byte arrays on the wire.
    /// </summary>
    public class RacIzvWsClient : IRacIzvWsClient
    {
        private readonly ILogger _logger;
        private readonly Uri _uri;
        private readonly X509Certificate2 _certificate;
        /// <summary>
        /// Supplies the error-description tables; a default CezihWsClientConvention is used when
        /// none is given.
        /// </summary>
        private readonly ICezihWsClientConvention _convention;

        /// <summary>
        /// No arguments are checked; the certificate is used only for https addresses.
        /// </summary>
        public RacIzvWsClient(ILogger logger, Uri uri, X509Certificate2 certificate, ICezihWsClientConvention convention = null)
        {
            _logger = logger;
            _uri = uri;
            _certificate = certificate;
            _convention = convention ?? new CezihWsClientConvention();
        }

        /// <summary>
        /// The JSON is sent as its UTF-8 bytes, while the unencoded string becomes actionParams of
        /// the result.
        /// </summary>
        public Result<ICezihWsResult> ZaprimanjeRacuna(string jsonMessage) =>
            Call("ZaprimanjeRacuna", jsonMessage, c => c.ZaprimanjeRacuna(Encoding.UTF8.GetBytes(jsonMessage)));

        /// <summary>
        /// Sent as a plain string, not as bytes.
        /// </summary>
        public Result<ICezihWsResult> StatusRacuna(string sifraUstanove) =>
            Call("StatusRacuna", sifraUstanove, c => c.StatusRacuna(sifraUstanove));

        public Result<ICezihWsResult> ZaprimanjeIzvjestaja(string jsonMessage) =>
            Call("ZaprimanjeIzvjestaja", jsonMessage, c => c.ZaprimanjeIzvjestaja(Encoding.UTF8.GetBytes(jsonMessage)));

        public Result<ICezihWsResult> StatusIzvjestaja(string id) =>
            Call("StatusIzvjestaja", id, c => c.StatusIzvjestaja(id));

        public Result<ICezihWsResult> PromjenaPostojecegIzvjestaja(string jsonMessage) =>
            Call("PromjenaPostojecegIzvjestaja", jsonMessage, c => c.PromjenaPostojecegIzvjestaja(Encoding.UTF8.GetBytes(jsonMessage)));

        /// <summary>
        /// client starts as null so that the catch blocks abort it only if CreateClient got far
        /// enough to make one.
        /// </summary>
        private Result<ICezihWsResult> Call(string action, string actionParams, Func<RacuniWSSoap12Client, byte[]> call)
        {
            var op = $"RacIzvWsClient.{action}";
            RacuniWSSoap12Client client = null;
            try
            {
                client = CreateClient();
                _logger.LogDebug2($"{op} start");
                var answer = call(client);
                // Closed only on success; any failure here goes to a catch block, which aborts the
                // client instead.
                client.Close();
                // A null answer becomes empty text, so a successful result always carries a
                // string.
                var text = answer == null ? string.Empty : Encoding.UTF8.GetString(answer);
                return Result.Ok<ICezihWsResult>(new CezihWsResult(action, actionParams, text));
            }
            catch (MessageSecurityException e)
            {
                // Abort rather than Close, because a failed channel cannot be closed cleanly.
                client?.Abort();
                return Fail(op, e, _convention.RacuniWsSecurityErrors);
            }
            catch (FaultException e)
            {
                client?.Abort();
                return Fail(op, e, _convention.RacuniWsErrors);
            }
            catch (Exception e)
            {
                client?.Abort();
                _logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// TryGetValue leaves description null when the message is not a key, and null shows as
        /// empty text; e.g. the unknown message "X" logs error=X, ''. The dictionary must not be
        /// null.
        /// </summary>
        private Result<ICezihWsResult> Fail(string op, Exception e, System.Collections.Generic.Dictionary<string, string> errors)
        {
            errors.TryGetValue(e.Message, out var description);
            _logger.LogError($"{op} error={e.Message}, '{description}'");
            return Result.Fail<ICezihWsResult>(e.Message);
        }

        private RacuniWSSoap12Client CreateClient()
        {
            // The scheme picks the transport: https requires a client certificate, while plain
            // http uses no certificate.
            var https = _uri.Scheme == Uri.UriSchemeHttps;
            HttpTransportBindingElement transport = https
                ? new HttpsTransportBindingElement { RequireClientCertificate = true }
                : new HttpTransportBindingElement();
            // Answers larger than this limit fail in WCF and end in the general catch.
            transport.MaxReceivedMessageSize = FenmeNexWsConvention.MaxReceivedMessageSize;
            // SOAP 1.2 messages as UTF-8 text over the chosen transport.
            var binding = new CustomBinding(
                new TextMessageEncodingBindingElement(MessageVersion.Soap12, Encoding.UTF8),
                transport);
            var client = new RacuniWSSoap12Client(binding, new EndpointAddress(_uri));
            if (https)
            {
                // Attached only for https, where the transport requires it.
                client.ClientCredentials.ClientCertificate.Certificate = _certificate;
            }
            return client;
        }
    }
}
