/*
 * Sends a machine review to the ALM service as JSON. ReviewSender copies the fields it needs from
 * a CytaviaReview into the flat Review DTO, builds the endpoint URI from the ALM base, "review"
 * and the ALM version, then POSTs it. A send counts as successful only when the service answers
 * 200 OK and the response carries the X-aplilegion header. Every failure comes back as a failed
 * Result rather than an exception.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Pelneto.Core.Alm;
using Pelneto.Core;
using Pelneto.Log;
using Pelneto.FailureHandling;
using Pelneto.Review;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace VallaNia
{
    /// <summary>
    /// Property names here become the JSON field names that Json.NET writes for the POST body.
    /// </summary>
    public class Review
    {
        public string ReviewId { get; set; }
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
        public string Os { get; set; }
        public string Windows { get; set; }
        public string Net { get; set; }
        public string Cpu { get; set; }
        public string Network { get; set; }
        public string Storage { get; set; }
        public string Printer { get; set; }
        public string Version { get; set; }
    }

    public class ReviewSender
    {
        private readonly Uri _almUri;
        private readonly string _almVersion;
        private readonly ILogger _logger;
        private readonly string _stationId;
        private readonly string _machineGuid;
        private readonly string _appVersion;
        private readonly string _userAgent;
        private readonly HttpClient _httpClient;
        private readonly CancellationToken _ct;
        /// <summary>
        /// Each sender gets its own HttpClient, with the User-Agent and an Accept of
        /// application/json set once as default headers for every request.
        /// </summary>
        public ReviewSender(Uri almUri, string almVersion, string stationId, string machineGuid, string appVersion, string userAgent, ILogger logger, CancellationToken ct)
        {
            _almUri = almUri;
            _almVersion = almVersion;
            _stationId = stationId;
            _machineGuid = machineGuid;
            _appVersion = appVersion;
            _userAgent = userAgent;
            _logger = logger;
            _ct = ct;
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", _userAgent);
            _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// StationId, MachineGuid and Version come from the sender's constructor arguments, not
        /// from the review. The remaining fields are copied from the review, for example WindowsOs
        /// into Windows and Disk into Storage.
        /// </summary>
        private string SerializeReview(CytaviaReview review)
        {
            Review postData = new Review
            {
                ReviewId = review.ReviewId, 
                StationId = _stationId,
                MachineGuid = _machineGuid,
                Os = review.Os,
                Windows = review.WindowsOs,
                Net = review.DotNetVersion,
                Cpu =review.Cpu,
                Network = review.Network,
                Storage = review.Disk,
                Printer = review.Printer,
                Version = _appVersion
            };
            return JsonConvert.SerializeObject(postData);
        }

        private Result<Uri> GetUri()
        {
            return AlmHelper.CreateUri(_almUri, "review", _almVersion);
        }


        /// <summary>
        /// A URI failure returns before any request is made. A non-200 status returns its name as
        /// the error, for example "NotFound".
        /// </summary>
        public async Task<Result> SendAsync(CytaviaReview review)
        {
            string op = "ReviewSender.SendAsync";
            var urlResult = GetUri();
            if (urlResult.Failure)
            {
                _logger.LogError($"{op} {urlResult.Error}");
                return Result.Fail(urlResult.Error);
            }

            var url = urlResult.Value;
            var content = new StringContent(SerializeReview(review), System.Text.Encoding.UTF8, "application/json");
            try
            {
                using (new HttpsHelper(_logger, true))
                {
                    _logger.LogDebug($"{op} before calling '{url}'");
                    // Cancelling the token throws an OperationCanceledException. The catch below
                    // turns it into a failed Result with its message.
                    var response = await _httpClient.PostAsync(url, content, _ct).ConfigureAwait(false);
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                        return Result.Fail(response.StatusCode.ToString());
                    }

                    if (!response.Headers.Contains("X-aplilegion"))
                    {
                        string err = op + " response.Headers missing X-aplilegion";
                        _logger.LogError(err);
                        return Result.Fail<string>(err);
                    }

                    // The body is read only so it can be written to the debug log, and it does not
                    // affect the result.
                    var responseData = await response.Content.ReadAsStringAsync();
                    _logger.LogDebug($"{op} result: '{responseData}'");
                    return Result.Ok();
                }
            }
            catch (Exception httpException)
            {
                _logger.LogException(op, httpException);
                return Result.Fail(httpException.Message);
            }
        }
    }
}
