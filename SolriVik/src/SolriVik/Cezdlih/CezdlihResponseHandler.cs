/*
 * Sends a stored response back as a StandardResponse and records that it went out.
 * SendStandardResponseAsync can first write the response to the repository. It then converts the
 * response with StorageAdapter using the context's station id and publishes it through the
 * response sender. On a send failure it logs and returns a failed Result prefixed with op. On
 * success it stamps SentToOeTs, updates the stored record, emits a processing-statistics event
 * over the IPC client and logs completion.
 */
using System;
using System.Threading.Tasks;
using Pelneto.Cezdlih;
using Pelneto.CezdlihStorage;
using Pelneto.FailureHandling;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Util;
using SolriVik.StartUp;

namespace SolriVik.Cezdlih
{
    public class CezdlihResponseHandler : ICezdlihResponseHandler
    {
        private readonly IBrasaVelContext _context;
        private readonly IIpcClient _ipcClient;
        private readonly IRmqCezdlihResponseSender _rmqCezdlihResponseSender;
        private readonly ICezdlihRepository _storageHandler;
        private readonly ILogger _logger;

        public CezdlihResponseHandler(
            IBrasaVelContext context,
            IIpcClient ipcClient,
            IRmqCezdlihResponseSender rmqCezdlihResponseSender,
            ICezdlihRepository storageHandler)
        {
            _context = context;
            _logger = _context.Logger;

            _ipcClient = ipcClient;
            _rmqCezdlihResponseSender = rmqCezdlihResponseSender;
            _storageHandler = storageHandler;
        }

        public async Task<Result> SendStandardResponseAsync(
            StorageResponseDTO storageResponse,
            string op,
            TimeSpan last,
            bool writeResponse = false)
        {
            // A failed write is only logged; the method still goes on to convert and send the
            // response.
            if (writeResponse)
            {
                var ws = _storageHandler.WriteResponse(storageResponse);
                if (ws.Failure)
                {
                    _logger.LogError($"{op} {ws.Error}");
                }
            }

            var standardResponse = StorageAdapter
                .StorageResponseToStandardResponse(storageResponse, _context.StationId);

            //***** send prepared StandardResponse to destination
            var sr = await _rmqCezdlihResponseSender.SendStandardResponseAsync(standardResponse)
                .ConfigureAwait(false);
            // Returning here skips the timestamp, the repository update and the event, so an
            // undelivered response never gets this call's sent time.
            if (sr.Failure)
            {
                _logger.LogError($"{op} {sr.Error}");
                return Result.Fail($"{op} {sr.Error}");
            }

            // The format yields a 14-digit UTC stamp, year first and seconds last.
            storageResponse.SentToOeTs = DateTimeHelper.IsoDateTimeUtcNow("yyyyMMddHHmmss");
            _storageHandler.UpdateResponse(storageResponse);

            // The event carries the caller's last value, EX_OK, and the stored PorukaId, request
            // type and Id, so it can be tied back to the stored response.
            _ipcClient.SendCytaviaEvent(
                Pelneto.CytaviaEvent.CytaviaEventCategory.PROCESIRANJE,
                Pelneto.CytaviaEvent.CytaviaEventType.STATISTIKA_CEKANJE,
                DateTime.UtcNow,
                last,
                Pelneto.Core.CytaviaExitStatus.EX_OK,
                storageResponse.PorukaId,
                string.Empty,
                storageResponse.CezdlihRequest,
                storageResponse.Id);

            _logger.LogInfo($"{op} finish message handling");
            return Result.Ok();
        }
    }
}
