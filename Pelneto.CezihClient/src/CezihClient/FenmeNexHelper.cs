/*
 * Forwards results to the FenmeNex message bus through a passed-in connector and raises an ALM
 * report when a send fails. Each send method first checks its connector, item and context for
 * null. It then calls the connector once. On a false result it writes an Email and Vanjski report
 * whose text includes a payload from MakePayload, and it returns the connector's success flag. No
 * state is kept between calls.
 */
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using System.Collections.Generic;

namespace CezihClient
{
    public static class FenmeNexHelper
    {
        /// <summary>
        /// Key under which MakePayload stores the server id.
        /// </summary>
        public const string FenmeNexMsgIdParameter = "a";

        public static bool SendCezihAnswerToFenmeNex(IAnswerTransferData answer,string currentIsoInterval, CalraVex.Infrastructure.Rabbit.IFenmeNexMessageBusConnector myFenmeNexMessageBusConnector, IFenmeNexContext myContext)
        {
            Preconditions.CheckNotNull(myFenmeNexMessageBusConnector, nameof(myFenmeNexMessageBusConnector));
            Preconditions.CheckNotNull(answer, nameof(answer));
            Preconditions.CheckNotNull(myContext, nameof(myContext));
            // The answer's ServerMsgId is both the id passed to the connector and the payload
            // value in the report. currentIsoInterval is not null-checked and only appears in the
            // report text.
            if (!myFenmeNexMessageBusConnector.SendCezihAnswer(answer, answer.ServerMsgId, currentIsoInterval))
            {
                myContext.AlmReporter.WriteAlmReport(
                      $"Ne mogu poslati cezih answer za interval={currentIsoInterval}\r\nServerMsgId={answer.ServerMsgId}\r\nPostPayload={ MakePayload(answer.ServerMsgId)}", AlmCategory.Client, reportType: AlmReportEnum.Email | AlmReportEnum.Vanjski);
                return false;
            }
            return true;
        }

        public static bool SendIkMsgIdToFenmeNex(ICezihMessageEntity message, string currentIsoInterval, CalraVex.Infrastructure.Rabbit.IFenmeNexMessageBusConnector myFenmeNexMessageBusConnector, IFenmeNexContext myContext)
        {
            Preconditions.CheckNotNull(myFenmeNexMessageBusConnector, nameof(myFenmeNexMessageBusConnector));
            Preconditions.CheckNotNull(message, nameof(message));
            Preconditions.CheckNotNull(myContext, nameof(myContext));
            // Unlike the answer path, the connector gets IkMsgId while the report payload is built
            // from ServerId.
            if (!myFenmeNexMessageBusConnector.SendCezihMsgId(message, message.IkMsgId))
            {
                myContext.AlmReporter.WriteAlmReport(
                    $"Ne mogu poslati interval={currentIsoInterval} ikMsgId={message.IkMsgId}\r\nServerMsgId={message.ServerId}\r\nPostPayload={ MakePayload(message.ServerId)}", AlmCategory.Client, reportType: AlmReportEnum.Email | AlmReportEnum.Vanjski);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null, empty or whitespace id; otherwise a one-entry dictionary, e.g.
        /// "42" gives {"a": "42"}.
        /// </summary>
        public static Dictionary<string,string> MakePayload(string serverId)
        {
            if (string.IsNullOrWhiteSpace(serverId))
            {
                return null;
            }
            return new Dictionary<string, string>() { { FenmeNexMsgIdParameter, serverId } };
        }

    }
}
