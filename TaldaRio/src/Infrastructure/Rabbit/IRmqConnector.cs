/*
 * Connection to the message broker in both directions. Send methods publish to the server and each
 * returns a Result. Set methods register one callback for each incoming message type, and Consume
 * starts receiving.
 */
using FenmeNexWs;
using Pelneto.FailureHandling;
using System;

namespace TaldaRio.Infrastructure.Rabbit
{
    public interface IRmqConnector : IDisposable
    {
        IRmqConventions RmqConventions { get; }

        // ToServer
        Result SendLogin();
        Result SendReady();
        Result SendLogout();
        /// <summary>
        /// Reports a failure to the server with a code from FenmeNexWsErrors and readable text.
        /// </summary>
        Result SendError(string errorCode, string errorMessage);

        /// <summary>
        /// Headers and contents go through separate calls, and each kind has its own ack callback
        /// below.
        /// </summary>
        Result SendRacIzv2oeHeader(RacIzv2oeHeader message);
        Result SendRacIzv2oeContent(RacIzv2oeContent message);
        Result SendCezihWsFileHeader(CezihWsFileHeader message);
        Result SendCezihWsFileContent(CezihWsFileContent message);
        Result SendCezihWsResponse(CezihWsResponse message);

        // ToClient
        void SetOe2RacIzvHeaderAction(Action<Oe2RacIzvHeader> onOe2RacIzvHeader);
        void SetOe2RacIzvContentAction(Action<Oe2RacIzvContent> onOe2RacIzvContent);

        void SetRacIzv2oeHeaderAckAction(Action<RacIzv2oeHeaderAck> onRacIzv2oeHeaderAck);
        void SetRacIzv2oeContentAckAction(Action<RacIzv2oeContentAck> onRacIzv2oeContentAck);

        /// <summary>
        /// Unlike the other callbacks, this one returns a value: the response to the incoming
        /// request.
        /// </summary>
        void SetCezihWsRequestAction(Func<CezihWsRequest, CezihWsResponse> onCezihWsRequest);
        void SetOeFileHeaderAction(Action<OdooRequestHeader> onOeFileHeader);
        void SetOeFileContentAction(Action<OdooRequestContent> onOeFileContent);
        void SetCezihWsFileHeaderAckAction(Action<ResponseHeaderAck> onCezihWsFileHeaderAck);
        void SetCezihWsFileContentAckAction(Action<ResponseContentAck> onCezihWsFileContentAck);

        void SetActionRequestAction(Action<ActionRequest> onActionRequest);

        void RegisterSendFile2oeAction(Func<CezihWsResponse, bool> sendFile2oe);

        Result Consume();
    }
}
