/*
 * Sends one problem report to the ALM service: the JSON text is posted to an endpoint built from
 * the context's ALM proxy, and the response body comes back as a successful result. Every failure
 * is returned as a failed result rather than thrown. This includes cancellation, blank input, a
 * missing proxy, a bad URI, a non-200 status, a missing marker header and any exception. A single
 * HttpClient with fixed headers is built in the constructor and shared by every call.
 */
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SyreLia.Alm
{
    public class AlmProblemReporter : IAlmProblemReporter
    {
        private readonly ISyreLiaContext _context;
        private readonly CancellationToken _ct;
        private readonly string _userAgent;
        /// <summary>
        /// Created once per reporter and reused for every SendAsync call, so the User-Agent and
        /// JSON Accept headers set in the constructor go out with each request.
        /// </summary>
        private readonly HttpClient _httpClient;

        public AlmProblemReporter(ISyreLiaContext context, string userAgent, CancellationToken ct)
        {
            _context = context;
            _ct = ct;
            _userAgent = userAgent;
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", _userAgent);
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async Task<Result<string>> SendAsync(AlmReportEnum reportType, string jsonData)
        {
            // The token given at construction is checked here before any work and is also passed
            // to PostAsync. A cancellation during the request therefore surfaces as an exception
            // handled by the general catch below, not by this early return.
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<string>("CancellationRequested");
            }
            if (string.IsNullOrWhiteSpace(jsonData))
            {
                return Result.Fail<string>("Message is null");
            }

            var almProxy = _context.AlmController.AlmProxy;
            if (almProxy == null)
            {
                return Result.Fail<string>("Message is null");
            }
            // The endpoint is built from the proxy's base URI and version plus the fixed resource
            // name "problem"; if that fails, its error is passed through unchanged.
            var uriResult = GetUri(almProxy.AlmUri, almProxy.AlmVersion);
            if (uriResult.Failure)
            {
                return Result.Fail<string>(uriResult.Error);
            }

            DefaultConfigSimple.SetDefaultCurrentThreadName("AlmProblemReporter");

            Uri uri = uriResult.Value;
            string op = $"{nameof(AlmProblemReporter)}.{nameof(SendAsync)}";
            try
            {
                StringContent data = new StringContent(jsonData, Encoding.UTF8, "application/json");
                using (new HttpsHelper(_context.Logger, true))
                {
                    _context.Logger.LogDebug2($"{op} before calling '{uri}'");

                    HttpResponseMessage response = await _httpClient.PostAsync(uri, data, _ct).ConfigureAwait(false);
                    // Only exactly 200 counts as success; other 2xx codes such as 201 or 204 fail
                    // with the status name as the error text.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        _context.Logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                        return Result.Fail<string>(response.StatusCode.ToString());
                    }

                    // A 200 reply still fails unless it carries the X-aplilegion header; only the
                    // header's presence is checked, not its value.
                    if (!response.Headers.Contains("X-aplilegion"))
                    {
                        string err = $"{op} response.Headers missing X-aplilegion";
                        _context.Logger.LogError(err);
                        return Result.Fail<string>(err);
                    }

                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    _context.Logger.LogDebug2($"{op} result: '{text}'");
                    return Result.Ok(text);
                }
            }
            catch (HttpRequestException ex)
            {
                // Transport errors get their message from the shared helper. All other exceptions,
                // including cancellation during the post, are logged under op and return their own
                // message.
                return Result.Fail<string>(Infrastructure.ExceptionHelpers.HandleHttpRequestException(ex));
            }
            catch (Exception ex)
            {
                _context.Logger.LogException(op, ex);
                return Result.Fail<string>(ex.Message);
            }
        }

        private static Result<Uri> GetUri(Uri almUri, string almVersion)
        {
            return AlmHelper.CreateUri(almUri, "problem", almVersion);
        }
    }
}
