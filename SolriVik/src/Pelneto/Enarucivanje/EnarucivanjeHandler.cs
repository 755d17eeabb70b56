/*
 * Fetches the list of booked appointments from the booking web service for one institution, point
 * and date, and publishes the result to the server queue. SendEnarucivanjeListaNarucenihAsync
 * builds the query with CreateParams and CreateUri, calls GetAsync up to three times, and passes
 * the last result to SendResponseAsync. That method checks the body, deserializes it into
 * EnarucivanjeResponse, and lets MangleResultJson move row dates to local time and serialize them
 * again. It then publishes an EnarucivanjeListaNarucenihResponse. A linked cancellation source,
 * owned by the handler and released in Dispose, lets StopRequest or the caller's token stop the
 * retries.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Rabbit;
using Pelneto.Util;
using SolriVik.StartUp;
using Newtonsoft.Json;

namespace Pelneto.Enarucivanje
{
    /// <summary>
    /// The linked source is never reset, so once a handler has been stopped every later request
    /// fails at the stop checks.
    /// </summary>
    public class EnarucivanjeHandler : IEnarucivanjeHandler, IDisposable
    {
        private readonly IBrasaVelContext _context;
        private readonly Log.ILogger _logger;

        /// <summary>
        /// The caller's token. Stop checks and retry delays use the linked source built from it, so
        /// either this token or StopRequest ends a running request.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;

        private readonly Uri _serviceUri;
        private readonly CancellationTokenSource _cts;
        private bool _disposed;

        /// <summary>
        /// The base address is EnarucivanjeUri from the context. The linked source is created here
        /// so that StopRequest never cancels the caller's token itself.
        /// </summary>
        public EnarucivanjeHandler(
            IBrasaVelContext context, 
            IRmqConventions rmqConventions,
            IRmqWrapper rmqWrapper, 
            CancellationToken ct)
        {
            _context = context;
            _logger = _context.Logger;
            _serviceUri = _context.EnarucivanjeUri;
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _ct = ct;
            _cts = CancellationTokenSource.CreateLinkedTokenSource(_ct);
        }

        public void StopRequest()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Reads the linked source; a StopRequest call or the caller's token makes this true.
        /// </summary>
        private bool IsStopRequested => _cts.IsCancellationRequested;

        /// <summary>
        /// A null message, or a stop that is already requested, returns a failure and publishes
        /// nothing. A reply is published only after at least one GET has been made.
        /// </summary>
        public async Task<Result> SendEnarucivanjeListaNarucenihAsync(
            EnarucivanjeListaNarucenihRequest message)
        {
            if (message == null)
            {
                return Result.Fail<EnarucivanjeListaNarucenihResponse>("Message is null");
            }
            
            var op = $"SendEnarucivanjeListaNarucenihAsync id={message.ServerId}";
            
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested)
            {
                return Result.Fail<EnarucivanjeListaNarucenihResponse>($"StopRequested"); 
            }
            
            // There are three attempts in total. After the first failure retries is 2 and the wait
            // is 5000 ms. After the second it is 1 and the wait is 10000 ms. After the third it
            // reaches 0 and the loop ends without waiting.
            var retries = 3;
            try
            {
                Result<string> getResult;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail<EnarucivanjeListaNarucenihResponse>($"CancellationRequested");
                    }
                    
                    // The parameters and the URI are rebuilt from the same message on every
                    // attempt, so each retry requests the identical address.
                    var serviceParams = CreateParams(message.SifraUstanove, message.SifraPunkta, message.ApiKey, message.DatumTermina);
                    var uri = CreateUri(serviceParams);
                    // GetLeftPart(UriPartial.Path) drops the query, so the apiKey carried in the
                    // query does not appear in the log.
                    _logger.LogDebug($"{op} prije {uri.GetLeftPart(UriPartial.Path)}");
                    
                    // GetAsync takes no token, so a stop requested during a call is seen only
                    // after the call returns.
                    getResult = await GetAsync(uri).ConfigureAwait(false);
                    if (getResult.Success)
                    {
                        return await SendResponseAsync(message, getResult);
                    }
                    retries--;
                    if (retries <= 0)
                    {
                        break;
                    }
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail<EnarucivanjeListaNarucenihResponse>($"CancellationRequested");
                    }
                    // If the linked source is cancelled during the wait, the delay throws. The
                    // catch below returns a failure and no reply is sent.
                    await Task.Delay(5000 * (3 - retries), _cts.Token);
                }
                // This is reached after the third failure. The reply carries the last GET error in
                // ErrorMessage and an empty ResultJson.
                var res = await SendResponseAsync(message, getResult);
                _logger.LogInfo($"{op} finish message handling");
                return res;
            }
            catch (Exception e)
            {
                _logger.LogException(op, e);
                return Result.Fail<EnarucivanjeListaNarucenihResponse>(e.Message);
            }
        }

        /// <summary>
        /// ResultJson is filled only when the body deserializes and MangleResultJson succeeds. A
        /// failed GET, a blank body, a reply the service marks unsuccessful, or a parsing exception
        /// each leave ResultJson empty and put the reason in ErrorMessage.
        /// </summary>
        private async Task<Result> SendResponseAsync(EnarucivanjeListaNarucenihRequest message, Result<string> result)
        {
            var op = $"EnarucivanjeHandler.SendResponseAsync(ServerId={message.ServerId})";
            
            EnarucivanjeListaNarucenihResponse response = null;
            if (!result.Success)
            {
                response = CreateResponse(message.ServerId, string.Empty, result.Error);
            }
            else if (string.IsNullOrWhiteSpace(result.Value))
            {
                response = CreateResponse(message.ServerId, string.Empty, "U odgovoru nema podataka");
            }
            else
            {
                try
                {
                    // A body holding the literal JSON null deserializes to null. MangleResultJson
                    // then fails on IsSuccessful and returns the exception message.
                    var enarResponse = JsonConvert.DeserializeObject<EnarucivanjeResponse>(result.Value);
                    var mangleResultJson = MangleResultJson(enarResponse);
                    if (mangleResultJson.Success)
                    {
                        response = CreateResponse(message.ServerId, mangleResultJson.Value, string.Empty);
                    }
                    else
                    {
                        response = CreateResponse(message.ServerId, string.Empty, mangleResultJson.Error);
                    }
                }
                catch (Exception e)
                {
                    _logger.LogException(op, e);
                    response = CreateResponse(message.ServerId, string.Empty, e.Message);
                }
            }
            _logger.LogInfo($"{op} prije poruke EnarucivanjeListaNarucenihResponse" +
                            $" ErrorMessage='{response.ErrorMessage}'");
            // The reply is published with three send retries to the exchange, routing key and
            // queue named by the conventions. The wrapper's Result is returned to the caller.
            return await _rmqWrapper.SendMessageAsync(response,
                _rmqConventions.ToServerMessageExchangeName,
                _rmqConventions.ToServerMessageRoutingKey,
                expirationTimeout: 0, retryCount:3,
                exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable,
                queueName: _rmqConventions.ToServerMessageQueueName).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a GET with gzip and deflate decompression and reads the whole body as text. Any
        /// exception, including the WebException that HttpWebRequest raises for an error status
        /// code, is logged with the path only and returned as a failure instead of being thrown.
        /// </summary>
        private async Task<Result<string>> GetAsync(Uri uri)
        {
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(uri);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                using (var response = (HttpWebResponse) await request.GetResponseAsync())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    return Result.Ok(await reader.ReadToEndAsync());
                }
            }
            catch (Exception e)
            {
                _logger.LogException($"{nameof(GetAsync)} {uri.GetLeftPart(UriPartial.Path)}", e);
                return Result.Fail<string>(e.Message);
            }
        }
        
        /// <summary>
        /// The query is appended after a literal '?', so _serviceUri is expected to carry no query
        /// of its own.
        /// </summary>
        private Uri CreateUri(string serviceParams)
        {
            return new Uri($"{_serviceUri}?{serviceParams}");
        }

        /// <summary>
        /// Values are substituted exactly as passed, without URL encoding. For example, 123, 45, k
        /// and d give sifraUstanove=123&amp;sifraPunkta=45&amp;apiKey=k&amp;datumTermina=d. A null
        /// value removes its placeholder and leaves an empty parameter such as sifraPunkta=.
        /// </summary>
        private static string CreateParams(string sifraUstanove, string sifraPunkta, string apiKey, string datumTermina)
        {
            return ("sifraUstanove={sifraUstanove}" + 
                   "&sifraPunkta={sifraPunkta}" + 
                   "&apiKey={apiKey}" + 
                   "&datumTermina={datumTermina}")
                .Replace("{sifraUstanove}", sifraUstanove)
                .Replace("{sifraPunkta}", sifraPunkta)
                .Replace("{apiKey}", apiKey)
                .Replace("{datumTermina}", datumTermina);
        }

        /// <summary>
        /// ClientTs is stamped when the reply is built. If error is omitted it is an empty string.
        /// </summary>
        private EnarucivanjeListaNarucenihResponse CreateResponse(string serverId, string result, 
            string error = "")
        {
            return new EnarucivanjeListaNarucenihResponse
            {
                ErrorMessage = error,
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _context.UserId,
                StationId = _context.StationId, 
                ResultJson = result
            };
        }
        
        /// <summary>
        /// A reply whose isSuccessful is false is rejected, using errorDescription, or a fixed text
        /// when that is blank. Otherwise each row's dates are rewritten and the whole object is
        /// serialized back under the names given by its JSON attributes. A null object or a null
        /// Data list throws inside the try and comes back as a failure.
        /// </summary>
        private Result<string> MangleResultJson(EnarucivanjeResponse enarResponse)
        {
            try
            {
                if (enarResponse.IsSuccessful == false)
                {
                    var err = (string.IsNullOrWhiteSpace(enarResponse.ErrorDescription)) 
                        ? "enarResponse.IsSuccessful==false" : enarResponse.ErrorDescription;
                    _logger.LogError($"MangleResultJson {err}");
                    return Result.Fail<string>(err);
                }
                var list = enarResponse.Data;
                for (var i = 0; i < list.Count; i++)
                {
                    var row = list[i];
                    // LocalDateTime gives local machine time. Assigning it back keeps the same
                    // instant with the local offset, so 08:00+00:00 on a +01:00 machine becomes
                    // 09:00+01:00.
                    row.DatumRodjenja = row.DatumRodjenja.LocalDateTime;
                    row.DatumTermina = row.DatumTermina.LocalDateTime;

                    // The next appointment date is optional and stays null when it is absent.
                    if (row.DatumSljedecegTermina.HasValue)
                    {
                        row.DatumSljedecegTermina = row.DatumSljedecegTermina.Value.LocalDateTime;
                    }

                    // Writing the row back keeps the change if the element type is a value type,
                    // where row is only a copy.
                    list[i] = row;
                } 
                return Result.Ok(JsonConvert.SerializeObject(enarResponse));
            }
            catch (Exception e)
            {
                _logger.LogException($"MangleResultJson", e);
                return Result.Fail<string>(e.Message);
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work and sets _disposed. A call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _cts?.GuardedDispose();
                _logger.LogInfo($"{nameof(EnarucivanjeHandler)}.{nameof(Dispose)} finished");
                _disposed = true;
            }
        }
    }
}
