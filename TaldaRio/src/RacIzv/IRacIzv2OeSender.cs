/*
 * Outbound RacIzv response worker: Run starts it, responses are queued, and header and content
 * acks are passed back to it.
 */
using System;
using FenmeNexWs;
using Pelneto.FailureHandling;

namespace TaldaRio.RacIzv
{
    public interface IRacIzv2OeSender : IDisposable
    {
        void Run();
        Result EnqueueResponse(RacIzvResponse response);
        void OnHeaderAck(RacIzv2oeHeaderAck headerAck);
        void OnContentAck(RacIzv2oeContentAck contentAck);
    }
}
