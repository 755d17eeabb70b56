/*
 * Takes incoming request header and content messages. SetEnqueueSignAction supplies the delegate
 * that accepts an Oe2CezihRequest; ToCezihWsFileSender.EnqueueFileTask has that signature.
 */
using System;
using FenmeNexWs;
using TaldaRio.FileFilter;

namespace TaldaRio.Infrastructure.Rabbit;

public interface IRmqRequestReceiver
{
    void RequestHeaderAction(OdooRequestHeader oeFileRequest);
    void RequestContentAction(OdooRequestContent rmqMessage);
    void SetEnqueueSignAction(Func<Oe2CezihRequest, bool> enqueueSignAction);
}
