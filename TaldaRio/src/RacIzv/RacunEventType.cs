using Pelneto.CytaviaEvent;

namespace TaldaRio.RacIzv
{
    /// <summary>
    /// The RacIzv events TaldaRio reports to the manager, under CytaviaEventType's values for them.
    /// </summary>
    public enum RacunEventType
    {
        OeRac = CytaviaEventType.ReceivedRacIzvFromOdoo,
        OeRacAcq = CytaviaEventType.SentRacIzvToOdoo
    }
}
