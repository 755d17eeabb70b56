/*
 * Forwards each named request to the web service client, times the call, and turns the client's
 * result into a response that echoes the request's identifiers. Exec is the single entry point: it
 * checks the operation name against the CezihWsMessage enum, finds or creates a per-operation
 * statistic, runs the matching private method, then records a call or an error and publishes a
 * SentMessageToCezihWs on the message hub. Every private method reads the request, calls one
 * client method and hands the outcome to MapIResultToCezihWsResponse. The statistics dictionary
 * persists across calls and is exposed through GetMessageStats.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Pelneto.CezihWebServices;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using EasyNetQ;
using Easy.MessageHub;
using FenmeNexWs;
using TaldaRio.Infrastructure;

namespace TaldaRio
{
    public class CezihWsProxy : ICezihWsProxy
    {
        private readonly ICezihWsClient _cezihWsClient;
        private readonly string _stationId;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Keyed by the enum member's name and filled lazily by Exec, with one entry for each
        /// distinct operation that passes the enum check.
        /// </summary>
        private readonly Dictionary<string, ITimeOperationStat> _messageStats;

        public CezihWsProxy(string stationId, ICezihWsClient cezihWsClient, IMessageHub messageHub)
        {
            _stationId = stationId;
            _cezihWsClient = cezihWsClient;
            _messageHub = messageHub;
            _messageStats = new Dictionary<string, ITimeOperationStat>();
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers see later updates and any
        /// change they make reaches this proxy.
        /// </summary>
        public Dictionary<string, ITimeOperationStat> GetMessageStats()
        {
            return _messageStats;
        }

        public CezihWsResponse Exec(CezihWsRequest request)
        {
            Preconditions.CheckNotNull(request, "request");

            // An operation must pass two gates: it must parse as a CezihWsMessage and it must
            // match a case in the switch below. Enum.TryParse is case-sensitive here, so "echo" is
            // rejected at this step.
            if (!Enum.TryParse(request.Op, out CezihWsMessage cezihWsMessage))
                return new CezihWsResponse{
                    Id = request.Id,
                    StationId = _stationId,
                    UserId = request.UserId,
                    ErrorCode = "ERR_UNKNOWN_REQUEST",
                    ErrorMessage = string.Empty,
                    Op = request.Op,
                    Params = request.Params,
                    Result = string.Empty
                };

            // The statistic is created before the switch runs, so an enum member that falls to the
            // default case still gets an entry that never records a call or an error.
            var operationName = cezihWsMessage.ToString();
            if (!_messageStats.TryGetValue(operationName, out var messageStat))
            {
                messageStat = new TimeOperationStat(operationName);
                _messageStats.Add(operationName, messageStat);
            }

            CezihWsResponse cezihWsResponse = null;
            // The timing covers only the client call and the response mapping.
            var timer = new Stopwatch();
            timer.Restart();
            switch (request.Op)
            {
                case "Echo":
                    cezihWsResponse = Echo(request);
                    break;
                case "ArchiveResult":
                    cezihWsResponse = ArchiveResult(request);
                    break;
                case "GetLastPatients":
                    // GetLastPatients, GetPatients and GetResult are each given an empty file
                    // name.
                    var fileNameLastPatient = string.Empty;
                    cezihWsResponse = GetLastPatients(request, fileNameLastPatient);
                    break;
                case "GetPatients":
                    var fileNamePatient = string.Empty;
                    cezihWsResponse = GetPatients(request, fileNamePatient);
                    break;
                case "GetPatientsList":
                    cezihWsResponse = GetPatientsList(request);
                    break;
                case "GetResult":
                    var fileName = string.Empty;
                    cezihWsResponse = GetResult(request, fileName);
                    break;
                case "GetResultsList":
                    cezihWsResponse = GetResultsList(request);
                    break;
                case "UploadFile":
                    cezihWsResponse = UploadFile(request);
                    break;
                case "GetOtisliPacijentiList":
                    cezihWsResponse = ListaOtisliPacijentiList(request);
                    break;
                case "GetOtisliPacijenti":
                    cezihWsResponse = OtisliPacijenti(request);
                    break;
                case "ArchiveOtisliPacijenti":
                    cezihWsResponse = ArhivirajOtisliPacijenti(request);
                    break;
                default:
                    // A message name this proxy does not serve (e.g. GetEKarton) is answered as an
                    // unknown request.
                    return new CezihWsResponse{
                        Id = request.Id,
                        StationId = _stationId,
                        UserId = request.UserId,
                        ErrorCode = "ERR_UNKNOWN_REQUEST",
                        ErrorMessage = string.Empty,
                        Op = request.Op,
                        Params = request.Params,
                        Result = string.Empty
                    };
            }
            // The default case returns early, so unserved operations skip both the statistics
            // update and the hub publish.
            timer.Stop();
            // Only an exact, case-sensitive "ok" records a duration. A client failure, which
            // mapping turns into "fail", and any other code count as an error with no time
            // recorded.
            if (cezihWsResponse.ErrorCode == "ok")
                messageStat.AddCall(timer.Elapsed);
            else
                messageStat.AddError();

            // Published for every served operation, whether it succeeded or failed. Duration()
            // takes the absolute value of the elapsed time.
            _messageHub.Publish(new SentMessageToCezihWs {
                Id = request.Id,
                Op = request.Op,
                Params = request.Params,
                Last = timer.Elapsed.Duration(),
                UserId = request.UserId,
                ErrorCode = cezihWsResponse.ErrorCode
            });

            return cezihWsResponse;
        }

        private CezihWsResponse UploadFile(CezihWsRequest request)
        {
            // Params is passed to the client unchanged as the payload.
            var xml = request.Params;
            var result = _cezihWsClient.UploadFile(xml);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse GetLastPatients(CezihWsRequest request, string fileName)
        {
            var result = _cezihWsClient.GetLastPatients(fileName);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse GetResult(CezihWsRequest request, string fileName)
        {
            var xml = request.Params;
            var result = _cezihWsClient.GetResult(xml, fileName);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse GetPatients(CezihWsRequest request, string fileName)
        {
            var xml = request.Params;
            var result = _cezihWsClient.GetPatients(xml, fileName);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse ArchiveResult(CezihWsRequest request)
        {
            var xml = request.Params;
            var result = _cezihWsClient.ArchiveResult(xml);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse GetResultsList(CezihWsRequest request)
        {
            // Params is not used for this call; the client is given an empty string, although
            // Params is still echoed back in the response.
            var result = _cezihWsClient.GetResultsList("");

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse GetPatientsList(CezihWsRequest request)
        {
            var result = _cezihWsClient.GetPatientsList("");

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse Echo(CezihWsRequest request)
        {
            var xml = request.Params;
            var result = _cezihWsClient.Echo(xml);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse ListaOtisliPacijentiList(CezihWsRequest request)
        {
            var xml = request.Params;
            var result = _cezihWsClient.GetOtisliPacijentiList(xml);

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse OtisliPacijenti(CezihWsRequest request)
        {
            var xml = request.Params;
            var result = _cezihWsClient.GetOtisliPacijenti(xml, "");

            return MapIResultToCezihWsResponse(request, result);
        }

        private CezihWsResponse ArhivirajOtisliPacijenti(CezihWsRequest request)
        {
            var xml = request.Params;
            var result = _cezihWsClient.ArchiveOtisliPacijenti(xml);

            return MapIResultToCezihWsResponse(request, result);
        }

        /// <summary>
        /// Id, UserId, Op and Params are copied from the request, and StationId comes from the
        /// constructor. On success the error code, message and result come from the client's value.
        /// On failure the code is "fail", the message is result.Error and the result is empty. For
        /// example, a failed result whose Error is "timeout" yields ErrorCode "fail", which Exec
        /// then counts as an error.
        /// </summary>
        private CezihWsResponse MapIResultToCezihWsResponse(CezihWsRequest request, Result<ICezihWsResult> result)
        {
            if (result.Success)
            {
                var value = result.Value;
                return new CezihWsResponse
                {
                    Id = request.Id,
                    StationId = _stationId,
                    UserId = request.UserId,
                    ErrorCode = value.ErrorCode,
                    ErrorMessage = value.ErrorMessage,
                    Op = request.Op,
                    Params = request.Params,
                    Result = value.Result
                };
            }
            else
            {
                return new CezihWsResponse
                {
                    Id = request.Id,
                    StationId = _stationId,
                    UserId = request.UserId,
                    ErrorCode = "fail",
                    ErrorMessage = result.Error,
                    Op = request.Op,
                    Params = request.Params,
                    Result = string.Empty
                };
            }
        }
    }
}
