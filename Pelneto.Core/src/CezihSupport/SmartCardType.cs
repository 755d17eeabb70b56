namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Unknown and None share the value 0, so the two cannot be told apart at run time;
    /// OldCezihCard is 1 and AkdshCard is 2.
    /// Synonyms used by newer callers share the value of the original name; members are kept in
    /// ascending value order and each synonym group is ordered so that Enum.ToString() still
    /// returns the original name (the runtime binary-searches the value-sorted name list).
    /// </summary>
    public enum SmartCardType
    {
        Unknown,
        // bez kartice: korisnički certifikat (ProbeSmartCardType vraća None kad nema kartice)
        NoCard = None,
        NotSmartCard = None,
        NotInUse = None,
        None = 0,
        Certificate = None,

        // stara CEZIH kartica
        Cezih = OldCezihCard,
        OldCezihCard = 1,
        Usbtoken = OldCezihCard,

        // A-KD kartica (AkdSHCard.CezihCard.SmartCardType == AkdShCard)
        Akd = AkdshCard,
        AkdshCard = 2,
        AkdSH = AkdshCard,
        AkdShCard = AkdshCard,
        Smartcard = AkdshCard,

        // početni tip prije probe kartice (AdvancedSecurityProvider proba oba tipa)
        AlwaysProbeCard = Preselection,
        Preselection = 3,
        CardReader = Preselection,
        SkiPass = Preselection,
        Hzzo = Preselection,
        Production = Preselection,
        OpenSC = Preselection
    }
}
