/*
 * Sends a problem report to a configured URI as a URL-encoded form POST. SendAsync(IProblem)
 * merges the reporter's own identifiers with the problem's fields and any extra entries into one
 * form string. The private SendAsync posts that string through MakeRequestAsync, and either stage
 * turns URI, web and I/O errors into a logged false result. Success is logged together with the
 * full payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Log;


namespace Pelneto.ProblemReporter
{
    [Obsolete("Use AlmProblemReporter")]
    public class WebProblemReporter : IProblemReporter
    {
        #region Parameters names
        /// <summary>
        /// These one-letter names are the form field keys written into the payload; the receiving
        /// side reads fields by these exact keys.
        /// </summary>
        private const string ProgramVersionParameter = "v";
        private const string BuildTechnologyParameter = "b";
        private const string StationIdParameter = "s";
        private const string IkMsgIdParameter = "i";
        private const string MessageXmlParameter = "x";
        private const string MessageParamsParameter = "p";
        private const string ErrorDescriptionParameter = "e";
        private const string MachineGuidParameter = "m";
        private const string LastReviewIdParameter = "g";
        #endregion Parameters names

        #region Delimiters
        /// <summary>
        /// Together these build an application/x-www-form-urlencoded body: each field becomes
        /// key=value and the fields are joined with '&amp;'.
        /// </summary>
        private const string KeyValueDelimiter = "=";
        private const string ParamsDelimiter = "&";
        #endregion Delimiters

        private readonly Uri _reportUri;

        private readonly string _stationId;
        private readonly string _machineGuid;
        private readonly string _lastReviewId;
        private readonly string _programVersion;
        private readonly string _buildTechnologyName;

        private readonly ILogger _logger;

        public WebProblemReporter(string stationId, string machineGuid, string lastReviewId
            , string programVersion, string buildTechnologyName, Uri uri, ILogger logger)
        {
            _stationId = stationId;
            _machineGuid = machineGuid;
            _lastReviewId = lastReviewId;
            _programVersion = programVersion;
            _buildTechnologyName = buildTechnologyName;
            _reportUri = uri;
            _logger = logger;
            // A blank build technology is replaced with "net48", so the "b" field is never dropped
            // from the payload as blank.
            if (string.IsNullOrWhiteSpace(buildTechnologyName))
            {
                _buildTechnologyName = "net48";
            }
        }

        public async Task<bool> SendAsync(IProblem problem, Dictionary<string, string> postPayload = null)
        {
            // MakePayload reads every property of the problem, so a null problem is checked first.
            Preconditions.CheckNotNull(problem, nameof(problem));
            string payload = MakePayload(problem, postPayload);
            return await SendAsync(payload).ConfigureAwait(false);
        }

        private string MakePayload(IProblem problem, Dictionary<string, string> postPayload = null)
        {
            var values = new Dictionary<string, string>
            {
                { ProgramVersionParameter, this._programVersion},
                { BuildTechnologyParameter, this._buildTechnologyName},
                { StationIdParameter, this._stationId},
                { MachineGuidParameter, this._machineGuid},
                { LastReviewIdParameter,  this._lastReviewId},
                { IkMsgIdParameter, problem.IkMsgId},
                { MessageXmlParameter, problem.MessageXml},
                { MessageParamsParameter, problem.MessageParams},
                { ErrorDescriptionParameter, problem.Description}
            };
            // Extra entries with blank values are skipped. An extra key equal to one of the nine
            // reserved names makes Dictionary.Add throw ArgumentException, which neither SendAsync
            // catches.
            if (postPayload != null)
            {
                foreach (var kvp in postPayload)
                {
                    if (!string.IsNullOrWhiteSpace(kvp.Value))
                        values.Add(kvp.Key, kvp.Value);
                }
            }
            var strValues = new List<string>(values.Count);
            foreach (var kvp in values)
            {
                // Blank fields are left out of the body entirely rather than sent empty. For
                // example, with version "1.2" and a whitespace station id, "v=1.2" is sent and no
                // "s" field appears.
                if (string.IsNullOrWhiteSpace(kvp.Value)) continue;
                // Keys and values are encoded separately, so a value such as "a b&c" becomes
                // "a+b%26c" and cannot break the '&' and '=' structure.
                strValues.Add(HttpUtility.UrlEncode(kvp.Key) + KeyValueDelimiter + HttpUtility.UrlEncode(kvp.Value));
            }
            return string.Join(ParamsDelimiter, strValues);
        }

        private async Task<HttpWebRequest> MakeRequestAsync(string payload, string op)
        {
            HttpWebRequest request;
            try
            {
                // ContentLength must be the UTF-8 byte count, not the character count; for
                // example, "é" is one character but two bytes.
                byte[] byteBuffer = Encoding.UTF8.GetBytes(payload);

                request = (HttpWebRequest)WebRequest.CreateHttp(_reportUri);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteBuffer.Length;

                // Opening and writing the request stream is where connection failures first
                // surface, as WebException or IOException. They are logged and turned into a null
                // request; other exception types propagate to the caller.
                using (var requestStream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await requestStream.WriteAsync(byteBuffer, 0, byteBuffer.Length).ConfigureAwait(false);
                }

            }
            catch (UriFormatException ex)
            {
                _logger.LogException(op + ": " + "The URI was malformed for: " + payload, ex);
                // A null return tells the caller that no request was sent; SendAsync turns it into
                // false.
                return null;
            }
            catch (WebException ex)
            {
                _logger.LogException(op + ": " + "The URI could not be found for: " + payload, ex);
                return null;
            }
            catch (IOException ex)
            {
                _logger.LogException(op + ": " + "The URI could not be found or was malformed for:"
                    + payload, ex);
                return null;
            }

            return request;
        }

        private async Task<bool> SendAsync(string payload)
        {
            // This operation name prefixes every log line written for the exchange.
            const string op = nameof(WebProblemReporter) + "." + nameof(SendAsync);
            // The helper object stays alive across both the request and the response and is
            // disposed only when the whole exchange ends.
            using (new HttpsHelper(_logger, true))
            {
                HttpWebRequest request = await MakeRequestAsync(payload, op).ConfigureAwait(false);
                if (request == null) return false;
                try
                {
                    // HttpWebRequest raises WebException for HTTP error statuses, so reaching the
                    // body read means the server accepted the report.
                    using (var response = await request.GetResponseAsync().ConfigureAwait(false))
                    {
                        using (var responseStream = response.GetResponseStream())
                        {
                            using (var reader = new StreamReader(responseStream))
                            {
                                // Read the whole contents
                                char[] charBuffer = new char[256];
                                // The body is read in 256-character chunks and discarded until
                                // ReadAsync returns 0 at end of stream; only completing the read
                                // matters, not its content.
                                int charCount = await reader.ReadAsync(charBuffer, 0, charBuffer.Length).ConfigureAwait(false);
                                // Read as many bytes as are available
                                while (charCount > 0)
                                {
                                    charCount = await reader.ReadAsync(charBuffer, 0, charBuffer.Length).ConfigureAwait(false);
                                }
                            }
                        }
                    }

                    // Success is logged at info level with the full payload, and true is returned.
                    _logger.LogInfo(op + ": " + payload);
                    return true;
                }
                catch (UriFormatException ex)
                {
                    _logger.LogException(op + ": " + "The URI was malformed for " + payload, ex);
                    return false;
                }
                catch (WebException ex)
                {
                    _logger.LogException(op + ": " + "The URI could not be found for " + payload, ex);
                    return false;
                }
                catch (IOException ex)
                {
                    _logger.LogException(op + ": " + "The URI could not be found or was malformed for " + payload, ex);
                    return false;
                }
            }
        }
    }
}
