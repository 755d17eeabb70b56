/*
 * Forwards four kinds of Jaldeno requests (ITI41, ITI43, ITI57, ITI18) to matching client classes
 * and publishes each outcome over RabbitMQ as a reply keyed by the request's ServerId. Each Send
 * method makes up to three attempts with growing pauses between them. It records per-type timing
 * and error counts in _messageStats and keeps the request in _messageInProcess while an attempt
 * runs. A success or a final failure goes to one of three private response senders, which build a
 * JaldenoClientResponse or JaldenoAdhocQueryResponse with the Create builders and publish it to
 * the to-server exchange named by IRmqConventions. The caller's token is checked between attempts
 * and cancels pauses, while a linked source that StopRequest cancels is passed to every client and
 * read by IsJaldenoReady.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.JaldenoClient;
using Pelneto.Rabbit;
using Pelneto.Util;
using Newtonsoft.Json;

namespace Pelneto.Jaldeno
{
    /// <summary>
    /// Per-request state shared between calls is kept in two ConcurrentDictionary instances; the
    /// class owns only the linked cancellation source and releases it on Dispose.
    /// </summary>
    public class JaldenoSender : IJaldenoSender
    {
        private readonly string _stationId;
        private readonly string _userId;

        private readonly ILogger _logger;
        private readonly bool _logXmlEnabled;

        private readonly IAlmReportFileHandler _almReporter;

        private readonly RuntimeEnvironment _runEnvironment;
        private readonly X509Certificate2 _cert;

        private readonly CancellationToken _ct;

        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;

        /// <summary>
        /// Filled once in the constructor and never added to afterwards. Each successful attempt
        /// adds its duration and each failed attempt adds one error, so a request that fails all
        /// three attempts counts three errors.
        /// </summary>
        private readonly ConcurrentDictionary<JaldenoRequest, ITimeOperationStat> _messageStats;

        // key = ServerId, value = MessageAdded datum i vrijeme prijema poruke s RMQ
        private readonly ConcurrentDictionary<string, DateTime> _messageInProcess;
        /// <summary>
        /// Linked to the constructor token, so it is cancelled either by that token or by
        /// StopRequest. Its Token is passed to every client instance created by the send methods.
        /// </summary>
        private readonly CancellationTokenSource _cts;

        /// <summary>
        /// Set only when Dispose(true) runs, so any later Dispose call returns at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// A null certificate is accepted here; IsJaldenoReady then reports the sender as not ready
        /// rather than the constructor failing.
        /// </summary>
        public JaldenoSender(RuntimeEnvironment runEnvironment, string stationId, string userId, X509Certificate2 cert,
            IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, IAlmReportFileHandler almReporter,
            bool logXmlEnabled, ILogger logger, CancellationToken ct)
        {
            _runEnvironment = runEnvironment;
            _stationId = stationId;
            _userId = userId;
            _cert = cert;
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _almReporter = almReporter;
            _logXmlEnabled = logXmlEnabled;
            _logger = logger;

            _ct = ct;

            _messageStats = new ConcurrentDictionary<JaldenoRequest, ITimeOperationStat>();
            var jaldenoMessageTypes = Enum.GetValues(typeof(JaldenoRequest));
            // Starts at index 1, so the first declared value of JaldenoRequest gets no stats entry.
            // The send methods index _messageStats directly for ITI41, ITI43, ITI57 and ITI18, so
            // none of those may become the first enum value, or the lookup throws
            // KeyNotFoundException.
            for (var i = 1; i < jaldenoMessageTypes.Length; i++)
            {
                var jaldenoMessageType = (JaldenoRequest) jaldenoMessageTypes.GetValue(i);
                // Each stat is named after the enum value's text, for example "ITI41" for
                // JaldenoRequest.ITI41.
                _messageStats[jaldenoMessageType] =
                    new TimeOperationStat(jaldenoMessageType.ToString()); // inicijalizacija da nema av svih
            }

            _messageInProcess = new ConcurrentDictionary<string, DateTime>();
            _cts = CancellationTokenSource.CreateLinkedTokenSource(_ct);
        }

        /// <summary>
        /// Returns the dictionary instance itself, not a copy, so a caller holding it sees counts
        /// change as later sends complete.
        /// </summary>
        public IReadOnlyDictionary<JaldenoRequest, ITimeOperationStat> GetMessageStats()
        {
            return _messageStats;
        }

        /// <summary>
        /// Also a live view. An entry appears when an attempt starts and is removed on success,
        /// final failure, exception or the between-attempt stop check. Two concurrent requests with
        /// the same ServerId share one entry, and whichever finishes first removes it.
        /// </summary>
        public IReadOnlyDictionary<string, DateTime> GetMessageInProcess()
        {
            return _messageInProcess;
        }

        private string _lastJaldenoNotifyText = string.Empty;

        /// <summary>
        /// The certificate is checked first, so a missing certificate is reported even after a
        /// stop. The linked source's state covers both StopRequest and the outer token. The outcome
        /// text is stored on every call, including an empty string when the sender is ready.
        /// </summary>
        public bool IsJaldenoReady(bool logIt, out string errorDescription)
        {
            errorDescription = _cert == null ? "nema certifikata" : _cts.IsCancellationRequested ? "StopRequested" : string.Empty;
            _lastJaldenoNotifyText = errorDescription;
            if (logIt && errorDescription.Length > 0)
                _logger.LogInfo($"JaldenoSender.IsJaldenoReady: {errorDescription}");
            return errorDescription.Length == 0;
        }

        /// <summary>
        /// Returns the text from the latest IsJaldenoReady call, or an empty string if it has not
        /// been called yet.
        /// </summary>
        public string GetLastJaldenoNotifyText() => _lastJaldenoNotifyText;

        /// <summary>
        /// Cancels only the linked source. Clients receive its token and IsJaldenoReady turns
        /// false, but IsStopRequested reads the outer token and does not change after this call.
        /// </summary>
        public void StopRequest()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Checked before the first attempt, at the top of each attempt and before each pause
        /// between attempts.
        /// </summary>
        private bool IsStopRequested => _ct.IsCancellationRequested;

        /// <summary>
        /// Sends an ITI41 message with signer, CDA document and document entry UUID. The returned
        /// Result is the outcome of publishing the reply to the server, or a failure for a null
        /// request, a stop or an exception.
        /// </summary>
        public async Task<Result> SendJaldenoMessageITI41Async(JaldenoITI41Request request)
        {
            // Rejected before anything else, because building the op text already reads
            // request.ServerId.
            if (request == null)
                return Result.Fail("Message is null");

            var op = $"SendJaldenoMessageITI41Async id={request.ServerId}";
            _logger.LogInfo($"{op} start message handling");

            if (IsStopRequested)
                return Result.Fail("StopRequested");

            // Attempts left; the loop below makes three attempts in all.
            var retries = 3;

            try
            {
                var stopWatch = new Stopwatch();

                // A new client is built for every call and gets the linked token, so StopRequest
                // cancels the token that this client instance holds.
                var client = new Pelneto.JaldenoClient.ITI41(_runEnvironment, _cert, _almReporter, _logger,
                    _logXmlEnabled, _cts.Token);

                Result<JaldenoRegistryResponseTypeDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije SendAsync");

                    // Restarted per attempt, so the recorded duration covers only the successful
                    // attempt and not earlier failures or pauses.
                    stopWatch.Restart();
                    // Overwritten on each attempt, so the stored time is when the latest attempt
                    // started.
                    _messageInProcess[request.ServerId] = DateTime.UtcNow;

                    result = await client.SendAsync(request.SignerMbo, request.MessageITI41, request.MessageCDA,
                        request.DocumentEntryUUID).ConfigureAwait(false);

                    if (result.Success)
                    {
                        _messageStats[JaldenoRequest.ITI41].AddCall(stopWatch.Elapsed);
                        // Removed before the response is published, so a slow queue send does not
                        // show up as an in-process JALDENO call.
                        _messageInProcess.TryRemove(request.ServerId, out _);

                        // The publish outcome becomes the method's result. The finish log line is
                        // not written on this path.
                        return await SendRegistryResponseAsync(request.ServerId, result);
                    }
                    else
                    {
                        _messageStats[JaldenoRequest.ITI41].AddError();
                    }

                    // Worked example: the first failure leaves 2, the second leaves 1 and the
                    // third leaves 0 and ends the loop, so no pause follows the last attempt.
                    if (--retries <= 0)
                        break;

                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(request.ServerId, out _);
                        return Result.Fail("CancellationRequested");
                    }

                    // The pause grows with each failure: 2000*(3-2)=2000 ms after the first and
                    // 2000*(3-1)=4000 ms after the second. If the outer token is cancelled,
                    // Task.Delay throws and the catch turns that into a failed Result.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                // After three failures the last failed result is still published, so the server
                // receives an error reply carrying that attempt's error text.
                _messageInProcess.TryRemove(request.ServerId, out _);
                var reult = await SendRegistryResponseAsync(request.ServerId, result);
                _logger.LogInfo($"{op} finish message handling");
                return reult;
            }
            catch (Exception ex)
            {
                // Exceptions from the client, the pause or the publish end up here. No reply is
                // published on this path, and the in-process entry is cleared so it does not
                // linger.
                _logger.LogException(op, ex);
                _messageInProcess.TryRemove(request.ServerId, out _);
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Same retry, statistics and response scheme as SendJaldenoMessageITI41Async, using the ITI43
        /// client and a retrieve-document-set response.
        /// </summary>
        public async Task<Result> SendJaldenoMessageITI43Async(JaldenoITI43Request request)
        {
            if (request == null)
                return Result.Fail("Message is null");

            var op = $"SendJaldenoMessageITI43Async id={request.ServerId}";
            _logger.LogInfo($"{op} start message handling");

            if (IsStopRequested)
                return Result.Fail("StopRequested");

            var retries = 3;

            try
            {
                var stopWatch = new Stopwatch();

                // The ITI43 client is built with the same arguments as the ITI41 client.
                var client = new Pelneto.JaldenoClient.ITI43(_runEnvironment, _cert, _almReporter, _logger, _logXmlEnabled, _cts.Token);
                Result<JaldenoRetrieveDocumentSetResponseTypeDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije SendAsync");

                    stopWatch.Restart();
                    _messageInProcess[request.ServerId] = DateTime.UtcNow;

                    // ITI43 takes only the signer and the message. The retrieved documents come
                    // back inside the DTO and are serialized by
                    // SendRetrieveDocumentSetResponseAsync.
                    result = await client.SendAsync(request.SignerMbo, request.MessageITI43)
                        .ConfigureAwait(false);

                    if (result.Success)
                    {
                        _messageStats[JaldenoRequest.ITI43].AddCall(stopWatch.Elapsed);
                        _messageInProcess.TryRemove(request.ServerId, out _);

                        // The success reply carries both the registry response and the document
                        // list as JSON.
                        return await SendRetrieveDocumentSetResponseAsync(request.ServerId, result);
                    }
                    else
                    {
                        _messageStats[JaldenoRequest.ITI43].AddError();
                    }

                    if (--retries <= 0)
                        break;

                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(request.ServerId, out _);
                        return Result.Fail("CancellationRequested");
                    }

                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(request.ServerId, out _);
                // As with ITI41, the last failure is still published as an error reply for this
                // ServerId.
                var reult = await SendRetrieveDocumentSetResponseAsync(request.ServerId, result);
                _logger.LogInfo($"{op} finish message handling");
                return reult;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
                _messageInProcess.TryRemove(request.ServerId, out _);
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Same retry, statistics and response scheme as SendJaldenoMessageITI41Async, using the ITI57
        /// client.
        /// </summary>
        public async Task<Result> SendJaldenoMessageITI57Async(JaldenoITI57Request request)
        {
            if (request == null)
                return Result.Fail("Message is null");

            var op = $"SendJaldenoMessageITI57Async id={request.ServerId}";
            _logger.LogInfo($"{op} start message handling");

            if (IsStopRequested)
                return Result.Fail("StopRequested");

            var retries = 3;

            try
            {
                var stopWatch = new Stopwatch();

                var client = new Pelneto.JaldenoClient.ITI57(_runEnvironment, _cert, _almReporter, _logger,
                    _logXmlEnabled, _cts.Token);

                Result<JaldenoRegistryResponseTypeDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije SendAsync");

                    stopWatch.Restart();
                    _messageInProcess[request.ServerId] = DateTime.UtcNow;

                    // Returns the same registry response DTO type as ITI41, so the reply reuses
                    // SendRegistryResponseAsync and carries no document payload.
                    result = await client.SendAsync(request.SignerMbo, request.MessageITI57).ConfigureAwait(false);
                    if (result.Success)
                    {
                        _messageStats[JaldenoRequest.ITI57].AddCall(stopWatch.Elapsed);
                        _messageInProcess.TryRemove(request.ServerId, out _);

                        return await SendRegistryResponseAsync(request.ServerId, result);
                    }
                    else
                    {
                        _messageStats[JaldenoRequest.ITI57].AddError();
                    }

                    if (--retries <= 0)
                        break;

                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(request.ServerId, out _);
                        return Result.Fail("CancellationRequested");
                    }

                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(request.ServerId, out _);
                var reult = await SendRegistryResponseAsync(request.ServerId, result);
                _logger.LogInfo($"{op} finish message handling");
                return reult;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
                _messageInProcess.TryRemove(request.ServerId, out _);
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Same retry scheme as SendJaldenoMessageITI41Async, using the ITI18 client; the reply is an
        /// ad hoc query response.
        /// </summary>
        public async Task<Result> SendJaldenoMessageITI18Async(JaldenoITI18Request request)
        {
            if (request == null)
                return Result.Fail("Message is null");

            var op = $"SendJaldenoMessageITI18Async id={request.ServerId}";
            _logger.LogInfo($"{op} start message handling");

            if (IsStopRequested)
                return Result.Fail("StopRequested");

            var retries = 3;

            try
            {
                var stopWatch = new Stopwatch();

                var client = new Pelneto.JaldenoClient.ITI18(_runEnvironment, _cert, _almReporter, _logger,
                    _logXmlEnabled, _cts.Token);

                Result<JaldenoAdhocQueryResponseDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        return Result.Fail("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije SendAsync");

                    stopWatch.Restart();
                    _messageInProcess[request.ServerId] = DateTime.UtcNow;

                    // Only the signer and the ITI18 message are sent; paging and result data come
                    // back in the ad hoc DTO.
                    result = await client.SendAsync(request.SignerMbo, request.MessageITI18).ConfigureAwait(false);
                    if (result.Success)
                    {
                        _messageStats[JaldenoRequest.ITI18].AddCall(stopWatch.Elapsed);
                        _messageInProcess.TryRemove(request.ServerId, out _);

                        // The reply goes out as a JaldenoAdhocQueryResponse, a different message
                        // type from the one the other three request kinds publish.
                        return await SendAdhocQueryResponseAsync(request.ServerId, result);
                    }
                    else
                    {
                        _messageStats[JaldenoRequest.ITI18].AddError();
                    }

                    if (--retries <= 0)
                        break;

                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(request.ServerId, out _);
                        return Result.Fail("CancellationRequested");
                    }

                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(request.ServerId, out _);
                var reult = await SendAdhocQueryResponseAsync(request.ServerId, result);
                _logger.LogInfo($"{op} finish message handling");
                return reult;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
                _messageInProcess.TryRemove(request.ServerId, out _);
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Builds one JaldenoClientResponse from either the error text or the serialized DTO and
        /// publishes it to the exchange, routing key and queue named by _rmqConventions. All three
        /// response senders pass the same numeric and flag arguments.
        /// </summary>
        private async Task<Result> SendRegistryResponseAsync(string serverId, Result<JaldenoRegistryResponseTypeDTO> result)
        {
            var op = $"JaldenoSender.SendRegistryResponseAsync(ServerId={serverId})";

            JaldenoClientResponse msg = null;
            if (!result.Success)
            {
                msg = CreateResponse(serverId, result.Error);
            }
            else
            {
                // A failure while building or serializing becomes an error reply, so the server
                // still gets a message for this ServerId.
                try
                {
                    msg = CreateResponse(serverId, result.Value);
                }
                catch (Exception ex)
                {
                    _logger.LogException(op, ex);
                    msg = CreateResponse(serverId, ex.Message);
                }
            }

            _logger.LogInfo($"{op} prije poruke JaldenoClientResponse");
            // The publish Result is returned to the calling Send method unchanged.
            return await _rmqWrapper.SendMessageAsync(msg, _rmqConventions.ToServerMessageExchangeName, _rmqConventions.ToServerMessageRoutingKey, 0, 3,
                    _rmqConventions.ToServerMessageExchangeDurable, _rmqConventions.ToServerMessageQueueName, 0, false, false)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Same flow as SendRegistryResponseAsync, but a success message carries both the registry
        /// response and the documents list as JSON.
        /// </summary>
        private async Task<Result> SendRetrieveDocumentSetResponseAsync(string serverId, Result<JaldenoRetrieveDocumentSetResponseTypeDTO> result)
        {
            var op = $"JaldenoSender.SendRetrieveDocumentSetResponseAsync(ServerId={serverId})";

            JaldenoClientResponse msg = null;
            if (!result.Success)
            {
                msg = CreateResponse(serverId, result.Error);
            }
            else
            {
                // Also covers a null result.Value.JaldenoResponse or Documents, which would surface
                // here as an exception turned into an error response.
                try
                {
                    // This call also covers a null JaldenoResponse or Documents, since any
                    // exception raised here is turned into an error reply.
                    msg = CreateResponse(serverId, result.Value.JaldenoResponse, result.Value.Documents);
                }
                catch (Exception ex)
                {
                    _logger.LogException(op, ex);
                    msg = CreateResponse(serverId, ex.Message);
                }
            }

            _logger.LogInfo($"{op} prije poruke JaldenoClientResponse");
            return await _rmqWrapper.SendMessageAsync(msg, _rmqConventions.ToServerMessageExchangeName, _rmqConventions.ToServerMessageRoutingKey, 0, 3,
                    _rmqConventions.ToServerMessageExchangeDurable, _rmqConventions.ToServerMessageQueueName, 0, false, false)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a JaldenoAdhocQueryResponse instead of a JaldenoClientResponse. StartIndex and
        /// TotalResultCount are passed on as strings without parsing.
        /// </summary>
        private async Task<Result> SendAdhocQueryResponseAsync(string serverId, Result<JaldenoAdhocQueryResponseDTO> result)
        {
            var op = $"JaldenoSender.SendAdhocQueryResponseAsync(ServerId={serverId})";

            JaldenoAdhocQueryResponse msg = null;
            if (!result.Success)
            {
                msg = CreateAdhocQueryResponse(serverId, result.Error);
            }
            else
            {
                try
                {
                    // All five DTO parts are read inside the try, so a failure reading or
                    // serializing any of them yields an error reply instead of a partial one.
                    msg = CreateAdhocQueryResponse(serverId, result.Value.JaldenoResponse, 
                        result.Value.ResponseSlots, result.Value.RegistryObjects,
                        result.Value.StartIndex, result.Value.TotalResultCount);
                }
                catch (Exception ex)
                {
                    _logger.LogException(op, ex);
                    msg = CreateAdhocQueryResponse(serverId, ex.Message);
                }
            }

            _logger.LogInfo($"{op} prije poruke JaldenoClientResponse");
            return await _rmqWrapper.SendMessageAsync(msg, _rmqConventions.ToServerMessageExchangeName, _rmqConventions.ToServerMessageRoutingKey, 0, 3,
                    _rmqConventions.ToServerMessageExchangeDurable, _rmqConventions.ToServerMessageQueueName, 0, false, false)
                .ConfigureAwait(false);
        }


        /// <summary>
        /// Error-only message: RegistryResponseJson and the other payload fields stay unset.
        /// </summary>
        private JaldenoClientResponse CreateResponse(string serverId, string error)
        {
            // ClientTs is stamped when the message is built, just before publishing, not when the
            // request arrived.
            return new JaldenoClientResponse
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _userId,
                StationId = _stationId,
                Error = error
            };
        }

        /// <summary>
        /// Success message for registry-only replies; Error stays unset.
        /// </summary>
        private JaldenoClientResponse CreateResponse(string serverId, JaldenoRegistryResponseTypeDTO response)
        {
            return new JaldenoClientResponse
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _userId,
                StationId = _stationId,
                RegistryResponseJson = JsonConvert.SerializeObject(response)
            };
        }

        /// <summary>
        /// Newtonsoft serializes a null documents list to the JSON text "null" rather than
        /// throwing.
        /// </summary>
        private JaldenoClientResponse CreateResponse(string serverId, JaldenoRegistryResponseTypeDTO response,
            List<JaldenoDocumentResponseDTO> documents)
        {
            return new JaldenoClientResponse()
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _userId,
                StationId = _stationId,
                RegistryResponseJson = JsonConvert.SerializeObject(response),
                DocumentsJson = JsonConvert.SerializeObject(documents)
            };
        }

        /// <summary>
        /// Error variant of the ad hoc reply; only the identity fields, timestamp and Error are
        /// filled.
        /// </summary>
        private JaldenoAdhocQueryResponse CreateAdhocQueryResponse(string serverId, string error)
        {
            return new JaldenoAdhocQueryResponse()
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _userId,
                StationId = _stationId,
                Error = error
            };
        }

        /// <summary>
        /// Each list is serialized into its own JSON string field, while the two paging values are
        /// copied as given.
        /// </summary>
        private JaldenoAdhocQueryResponse CreateAdhocQueryResponse(string serverId, JaldenoRegistryResponseTypeDTO response,
            List<ResponseSlotsDTO> responseSlots, List<RegistryObjectsDTO> registryObjects,
            string startIndex, string totalResultCount)
        {
            return new JaldenoAdhocQueryResponse()
            {
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ServerId = serverId,
                UserId = _userId,
                StationId = _stationId,
                RegistryResponseJson = JsonConvert.SerializeObject(response),
                ResponseSlots = JsonConvert.SerializeObject(responseSlots),
                RegistryObjects = JsonConvert.SerializeObject(registryObjects),
                StartIndex = startIndex,
                TotalResultCount = totalResultCount
            };
        }

        /// <summary>
        /// Disposes managed resources and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops once disposal has completed.
            if (_disposed)
                return;

            if (disposing)
            {
                // Only the linked source is released here. The logger, certificate and RMQ wrapper
                // passed to the constructor are not disposed by this class.
                _cts.GuardedDispose();
                _logger.LogInfo("JaldenoSender.Dispose finished");
                _disposed = true;
            }
        }
    }
}
