namespace Pelneto.Core
{
    /// <summary>
    /// Numbers are fixed per packet: 1 to 14 for services, 101 up for other components, 201 data,
    /// 301 ActiveX; new entries must not reuse a value.
    /// The program name is ToString(), so synonyms are declared in ascending value order next to the
    /// original name, placed so that ToString() still returns it.
    /// </summary>
    public enum CytaviaUpdatePacket
    {
        None = 0,
        CytaviaLoader = 1,
        CytaviaHzzoWsClient = 2,
        TaldaRio = 3,
        CalraVex = 4,
        SolteVex = 5,
        CytaviaPrint = 6,
        VallaNia = 7,
        JalroNex = 8,
        JALRONEX_CORE = JalroNex,
        SYRELIA = SyreLia,
        CytaviaAgent = SyreLia, // manager; nakon instalacije treba restart
        SyreLia = 9,
        ElmeNex = 10,
        FenmeNexCard = 11,
        SolriVik = 12,
        TelriVia = 13,
        CytaviaAlmClient = 14,

        EmuNet = 101,
        ePor = 102,
        ieKartona = 103,
        CytaviaActiveXReg = 104,
        Config = 105,
        CytaviaBookmarkUpdater = 106, // zakazani posao (ScheduledJobConfig: ime programa je ToString())


        AwOrdData = 201,

        CytaviaActiveX = 301
    }
}
