namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Unknown and None share the value 0, so the two cannot be told apart at run time;
    /// OldCezihCard is 1 and AkdshCard is 2.
    /// </summary>
    public enum SmartCardType
    {
        Unknown,
        None = 0,
        OldCezihCard,
        AkdshCard,
        Akd = AkdshCard,
        AkdShCard = AkdshCard,
        Cezih = OldCezihCard
    }
}
