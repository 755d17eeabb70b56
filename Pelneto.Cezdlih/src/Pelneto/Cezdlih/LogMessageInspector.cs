/*
 * Logs each outgoing SOAP request and its reply as XML text through logger.LogDebug2, tagging both
 * with the same new Guid so the pair can be matched in the log.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;
using Pelneto.Log;

namespace Pelneto.Cezdlih;

public class LogMessageInspector(ILogger logger)
    : IClientMessageInspector
{
    public void AfterReceiveReply(ref Message reply, object correlationState)
    {
        var text = correlationState?.ToString();
        WriteToLog(ref reply, "Response: " + text + "\n");
    }

    public object BeforeSendRequest(ref Message request, IClientChannel channel)
    {
        // The Guid returned here comes back to AfterReceiveReply as correlationState, which prints
        // it after "Response:".
        var guid = Guid.NewGuid();
        WriteToLog(ref request, string.Format("Request: {0}\n", guid));
        return guid;
    }

    private void WriteToLog(ref Message request, string prefix)
    {
        // A Message can be read only once, so it is buffered: one copy is written out for logging
        // and a fresh copy replaces the caller's message, which could not be sent or read
        // otherwise.
        var messageBuffer = request.CreateBufferedCopy(Int32.MaxValue);
        var message = messageBuffer.CreateMessage();
        request = messageBuffer.CreateMessage();
        messageBuffer.Close();

        // With no resolver, loading the XML does not fetch external DTDs or entities.
        var myXmlDocument = new XmlDocument { XmlResolver = null };

        var buffer = new MemoryStream();
        using (var writer = XmlWriter.Create(buffer))
        {
            message.WriteMessage(writer);
            writer.Flush();
            buffer.Position = 0;
            using var xmlReader = XmlReader.Create(buffer, new XmlReaderSettings { XmlResolver = null });
            myXmlDocument.Load(xmlReader);
        }

        logger.LogDebug2(prefix + myXmlDocument.OuterXml);
    }
}
