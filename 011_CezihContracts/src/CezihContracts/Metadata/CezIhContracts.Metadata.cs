namespace CezihContracts.Metadata
{
    /// <summary>
    /// Answer kinds received from the health system; the numeric values are stable codes, so never
    /// renumber existing members.
    /// </summary>
    public enum CezihAnswer
    {
        /// <summary>
        /// Negative values mark answers produced locally rather than received, here for unreadable
        /// XML and for expired messages.
        /// </summary>
        GeneratedAnswerIncorrectXml = -2,
        GeneratedAnswerExpiredMessage = -1,
        /// <summary>
        /// Zero is the default for an unset field, so an uninitialized answer reads as Unknown.
        /// </summary>
        Unknown = 0,
        OdgovorNaInfoOPacijentu = 1,
        OdgovorNaUpitOStatusuPolice = 2,
        PreliminarniOdgovorNaUputnicuLijecnickomPovjerenstvu = 3,
        KonacniOdgovorNaUputnicuLijecnickomPovjerenstvu = 4,
        OdgovorNaPrijavaMaligneNeoplazme = 5,
        OdgovorNaIzvjesceOPosjetuOsiguravajucemDrustvu = 6,
        OdgovorNaRacun = 7,
        OdgovorNaHZJZIzvjesceNakonPosjetaLijecniku = 8,
        PreliminarniOdgovorNaPrijedlogProvodjenjaNjegeUKuci = 9,
        KonacniOdgovorNaPrijedlogProvodjenjaNjegeUKuci = 10,
        OdgovorNaSkraceniPompidouObrazac = 11,
        OdgovorNaPrijavaOzljedeBolesti = 12,
        OdgovorNaUputnicaULabPZZ = 13,
        OdgovorNaSKZZIBOLUputnicu = 14,
        OdgovorNaPrijavaNepozeljnihPojavaPriImunizaciji = 15,
        OdgovorNaRecept = 16,
        OdgovorNaPrijavaZarazneBolesti = 17,
        OdgovorNaStorno = 18,
        SinkroniOdgovorNaReceptHRV = 19,
        OdgovorNaReceptHRV = 20,
        SinkroniOdgovorNaUputnicaULabPZZ2 = 21,
        OdgovorNaUputnicaULabPZZ2 = 22,
        SinkroniOdgovorNaUzorciZaUputnicaULabPZZ = 23,
        OdgovorNaUzorciZaUputnicaULabPZZ = 24,
        OdgovorNaIzvjesceOBolovanju = 25,
        OdgovorNaIzvjesceOPosjetuLijecnikuOpceMedicine = 26,
        OdgovorNaIzvjesceOPosjetuLijecnikuGinekologu = 27,
        OdgovorNaIzvjesceOPosjetuStomatologu = 28,
        OdgovorNaIzvjesceOPosjetuLijecnikuPedijatru = 29,
        SinkroniOdgovorNaSKZZIBOLUputnica2 = 30,
        OdgovorNaSKZZIBOLUputnica2 = 31,
        OdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2 = 32,
        OdgovorNaZahtjevZaSKZZIBOLUputnica2 = 33,
        PrihvatOdgovoraNaSKZZIBOLUputnica2 = 34,
        StornoRequest = 35,
        OdgovorNaZahtjevZaPreuzimanjeReceptHRV = 36,
        PrihvatOdgovoraNaReceptHRV = 37,
        PrihvatOdgovoraNaUputnicaULabPZZ2 = 38,
        CommunicationMessageResponse = 39,
        CommunicationMessageRequestFromG1 = 40,
        EPomagalaOdobrenje = 41,
        EPomagalaOdgovorNaDohvat = 42,
        EPomagalaSinkroniOdgovorNaRezervaciju = 43,
        EPomagalaOdgovorNaIsporuku = 44,
        EPomagalaSinkroniOdgovorNaIsporuku = 45,
        EFTUKSinkroniOdgovorNaZahtjev = 46,
        EFizikalnaTerapijaUKuciOdobrenje = 47,
        EFizikalnaTerapijaUKuciOdgovorNaDohvat = 48,
        EFizikalnaTerapijaUKuciIzvrsenjeOdgovor = 49,
        ENjegaSinkroniOdgovorNaZahtjev = 50,
        ENjegaUKuciOdgovorNaDohvat = 51,
        ENjegaSinkroniOdgovorNaRezervaciju = 52,
        ENjegaUKuciIzvrsenje = 53,
    }

    /// <summary>
    /// Outgoing message kinds; the numbers are independent of CezihAnswer, so a message and its
    /// answer do not share a value.
    /// </summary>
    public enum CezihMessage
    {
        Unknown = 0,
        InfoOPacijentu = 1,
        UpitOStatusuPolice = 2,
        UputnicaLijecnickomPovjerenstvu = 3,
        PrijavaMaligneNeoplazme = 4,
        IzvjesceOPosjetuOsiguravajucemDrustvu = 5,
        Racun = 6,
        HZJZIzvjesceNakonPosjetaLijecniku = 7,
        PrijedlogZaProvodjenjeNjegeUKuci = 8,
        SkraceniPompidouObrazac = 9,
        PrijavaOzljedeBolesti = 10,
        UputnicaULabPZZ = 11,
        SKZZIBOLUputnica = 12,
        PrijavaNepozeljnihPojavaPriImunizaciji = 13,
        Recept = 14,
        PrijavaZarazneBolesti = 15,
        Storno = 16,
        ReceptHRV = 17,
        UputnicaULabPZZ2 = 18,
        UzorciZaUputnicaULabPZZ = 19,
        IzvjesceOBolovanju = 20,
        IzvjesceOPosjetuLijecnikuOpceMedicine = 21,
        IzvjesceOPosjetuLijecnikuGinekologu = 22,
        IzvjesceOPosjetuStomatologu = 23,
        IzvjesceOPosjetuLijecnikuPedijatru = 24,
        SKZZIBOLUputnica2 = 25,
        ZahtjevZaPreuzimanjeSKZZIBOLUputnica2 = 26,
        ZahtjevZaSKZZIBOLUputnica2 = 27,
        /// <summary>
        /// Members 28, 30 and 31 are answers that this side sends back as outgoing messages.
        /// </summary>
        OdgovorNaSKZZIBOLUputnica2 = 28,
        ZahtjevZaPreuzimanjemReceptHRV = 29,
        OdgovorNaReceptHRV = 30,
        OdgovorNaUputnicaULabPZZ2 = 31,
        SKZZIBOLUputnica_NMW = 32,
        KomunikacijskaPoruka = 33,
        EPomagalaZahtjev = 34,
        EPomagalaDohvat = 35,
        EPomagalaRezervacija = 36,
        EPomagalaIsporuka = 37,
        EFizikalnaTerapijaUKuciZahtjev = 38,
        EFizikalnaTerapijaUKuciDohvat = 39,
        EFizikalnaTerapijaUKuciIzvrsenje = 40,
        ENjegaUKuciZahtjev = 41,
        ENjegaUKuciDohvat = 42,
        ENjegaUKuciRezervacija = 43,
        ENjegaUKuciIzvrsenje = 44,
    }

    /// <summary>
    /// Activity codes whose values match the number in the name, so G9 is 9; the numbering has gaps
    /// and missing numbers are not defined.
    /// </summary>
    public enum MedicalActivity
    {
        Unknown = 0,
        G2 = 2,
        G3 = 3,
        G4 = 4,
        G5 = 5,
        G6 = 6,
        G7 = 7,
        G8 = 8,
        G9 = 9,
        G11 = 11,
        G12 = 12,
        G13 = 13,
        G14 = 14,
        G17 = 17,
        G18 = 18,
        G100 = 100,
        G110 = 110,
        G120 = 120,
    }
}
