/*
 * Forwards one COVID test result to the importer service and publishes the outcome to the server
 * queue. SendCovidImporterTestDataAsync builds an ImporterRequestDTO from the incoming request,
 * calls the client up to three times, and passes the last result to SendResponseAsync.
 * SendResponseAsync turns that result into a CovidImporterResponse through CreateResponse and
 * sends it through the message wrapper. The handler and its client share one linked cancellation
 * source, so StopRequest or the caller's token stops the retries. Dispose releases that source.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using SolriVik.StartUp;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Rabbit;
using Pelneto.Util;

namespace Pelneto.CovidImporter
{
    /// <summary>
    /// The linked source is never reset, so once a handler has been stopped it stays stopped and
    /// every later request fails at the stop checks.
    /// </summary>
    public class CovidImporterHandler : ICovidImporterHandler, IDisposable
    {
        private readonly IBrasaVelContext _context;
        private readonly Log.ILogger _logger;
        private readonly ICovidImporterClient _covidImporterClient;

        private readonly CancellationToken _ct;
        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;

        private readonly Uri _serviceUri;
        private readonly CancellationTokenSource _cts;
        private bool _disposed;

        /// <summary>
        /// The linked source lets StopRequest cancel this handler and its client without cancelling
        /// the caller's token. The client receives the linked token, not ct.
        /// </summary>
        public CovidImporterHandler(
            IBrasaVelContext context, 
            X509Certificate2 cert,
            IRmqConventions rmqConventions,
            IRmqWrapper rmqWrapper, 
            CancellationToken ct)
        {
            _context = context;
            _logger = _context.Logger;
            _serviceUri = _context.CovidImporterUri;
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _ct = ct;
            _cts = CancellationTokenSource.CreateLinkedTokenSource(_ct);
            _covidImporterClient = new CovidImporterClient(_serviceUri, cert, 
                _context.AlmReporter, _logger, _context.IsDontEncrypt, _cts.Token);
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
        /// A null request, or a stop that is already requested, returns a failure and publishes
        /// nothing. A reply is published only after the service has been called at least once.
        /// </summary>
        public async Task<Result> SendCovidImporterTestDataAsync(CovidImporterRequest request)
        {
            if (request == null)
            {
                return Result.Fail<CovidImporterResponse>("Message is null");
            }
            
            var op = $"{nameof(SendCovidImporterTestDataAsync)} id={request.ServerId}";
            
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested)
            {
                return Result.Fail<CovidImporterResponse>($"StopRequested"); 
            }
            
            // There are three attempts in total. After the first failure retries is 2 and the wait
            // is 2000 ms. After the second it is 1 and the wait is 4000 ms. After the third it
            // reaches 0 and the loop ends without waiting.
            var retries = 3;
            try
            {
                ImporterRequestDTO requestDTO;
                Result<ImporterResponseDTO> importTestaAsync;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail<CovidImporterResponse>($"CancellationRequested");
                    }
                    // The DTO is rebuilt from the unchanged request on every attempt. VrijemeTesta
                    // is converted with false, and the two date-only fields with true.
                    requestDTO = new ImporterRequestDTO(
                        request.SifraUstanove,
                        request.VrijemeTesta.ToDateTime(false),
                        request.DatumRezultata.ToDateTime(true),
                        request.RezultatTesta,
                        request.VrstaTesta,
                        request.TestId,
                        request.DrzavaPrebivalista,
                        request.Mbo,
                        request.Oib,
                        request.Ime,
                        request.Prezime,
                        request.DatRodjenja.ToDateTime(true), 
                        request.OznakaTesta);
                    
                    _logger.LogDebug($"{op} prije {nameof(_covidImporterClient.ImportTestaAsync)}");
                    importTestaAsync = await _covidImporterClient
                        .ImportTestaAsync(requestDTO, logXml: true)
                        .ConfigureAwait(false);
                    
                    // A successful call is answered at once, and the reply carries whatever Greska
                    // value the service reported.
                    if (importTestaAsync.Success)
                    {
                        return await SendResponseAsync(request, importTestaAsync);
                    }
                    retries--;
                    if (retries <= 0)
                    {
                        break;
                    }
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail<CovidImporterResponse>($"CancellationRequested");
                    }
                    // If the linked source is cancelled during the wait, the delay throws. The
                    // catch below returns a failure and no reply is sent.
                    await Task.Delay(2000 * (3 - retries), _cts.Token);
                }
                // This is reached only after the third failed call. The reply carries the last
                // error with Greska set to true.
                var res = await SendResponseAsync(request, importTestaAsync);
                _logger.LogInfo($"{op} finish message handling");
                return res;
            }
            catch (Exception e)
            {
                _logger.LogException(op, e);
                return Result.Fail<CovidImporterResponse>(e.Message);
            }
        }

        /// <summary>
        /// A failed call becomes Greska true with its error text. A successful call copies Greska
        /// and Poruka from the service DTO. If reading the DTO throws, for example on a null Value,
        /// the exception message is sent with Greska true instead.
        /// </summary>
        private async Task<Result> SendResponseAsync(CovidImporterRequest message, 
            Result<ImporterResponseDTO> result)
        {
            var op = $"CovidImporterHandler.SendResponseAsync(ServerId={message.ServerId})";
            
            CovidImporterResponse response = null;
            if (!result.Success)
            {
                response = CreateResponse(message.ServerId, true, result.Error);
            }
            else
            {
                try
                {
                    var res = result.Value;
                    response = CreateResponse(message.ServerId, res.Greska, res.Poruka);
                }
                catch (Exception exException)
                {
                    _logger.LogException(op, exException);
                    response = CreateResponse(message.ServerId, true, exException.Message);
                }
            }
            _logger.LogInfo($"{op} prije poruke CovidImporterResponse");
            // The reply is published with three send retries to the exchange, routing key and
            // queue named by the conventions. The wrapper's Result is what the caller of the
            // handler gets back.
            return await _rmqWrapper.SendMessageAsync(response,
                _rmqConventions.ToServerMessageExchangeName,
                _rmqConventions.ToServerMessageRoutingKey,
                expirationTimeout: 0, retryCount:3,
                exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable,
                queueName: _rmqConventions.ToServerMessageQueueName).ConfigureAwait(false);
        }

        /// <summary>
        /// ClientTs is stamped when the reply is built, not when the request arrived. If poruka is
        /// omitted it is an empty string.
        /// </summary>
        private CovidImporterResponse CreateResponse(string serverId, bool greska,  string poruka = "")
        {
            return new CovidImporterResponse
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _context.UserId,
                StationId = _context.StationId, 
                Greska = greska,
                Poruka = poruka
            };
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work and sets _disposed. A call with false leaves the
        /// handler to be disposed later.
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
                _logger.LogInfo($"{nameof(CovidImporterHandler)}.{nameof(Dispose)} finished");
                _disposed = true;
            }
        }
    }
}
