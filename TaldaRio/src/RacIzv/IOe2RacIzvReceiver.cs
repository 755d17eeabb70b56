/*
 * Callbacks for incoming RacIzv header and content messages, matching the setters on
 * IRmqConnector.
 */
using FenmeNexWs;

// ReSharper disable InconsistentNaming

namespace TaldaRio.RacIzv
{
    public interface IOe2RacIzvReceiver
    {
        void OnOe2RacIzvHeader(Oe2RacIzvHeader header);
        void OnOe2RacIzvContent(Oe2RacIzvContent content);
    }
}
