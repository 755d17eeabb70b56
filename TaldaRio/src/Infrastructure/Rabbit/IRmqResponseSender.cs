/*
 * Worker started by Run that queues ToOeResponse items and takes the file header and content acks.
 */
using System;
using FenmeNexWs;

namespace TaldaRio.Infrastructure.Rabbit
{
    public interface IRmqResponseSender : IDisposable
    {
        void Run();
        bool EnqueueResponse(ToOeResponse request);
        void CezihWsFileHeaderAckAction(ResponseHeaderAck cezihWsFileHeaderAck);
        void CezihWsFileContentAckAction(ResponseContentAck cezihWsFileContentAck);
    }
}
