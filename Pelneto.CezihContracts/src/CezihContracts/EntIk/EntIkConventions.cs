/*
 * Holds the fixed settings that the EntIk configuration classes share, and maps message-type name
 * strings to CezihMessage values. The constructor sets every value once, and the properties have
 * private setters, so an instance cannot change after construction. ProviderConfig,
 * OrganizationConfig and SendingApplicationConfig each take an IEntIkConventions and copy their
 * identifiers, prefix or address from it when they are constructed. Changing a value here changes
 * what those objects carry. GetMessageType is a plain dictionary lookup with no fallback.
 */
using System;
using System.Collections.Generic;
using CezihContracts.Metadata;
namespace CezihContracts.EntIk;
public class EntIkConventions :  IEntIkConventions
{
    /// <summary>
    /// Each key is spelled exactly like the CezihMessage member it maps to. The default string
    /// comparer is ordinal and case-sensitive, so "racun" does not find Racun. The collection
    /// initializer calls Add, so a duplicated key would make construction throw. A type with no
    /// entry here cannot be resolved by GetMessageType.
    /// </summary>
    private readonly Dictionary<string, CezihMessage> _xmlDocumentElement
       = new Dictionary<string, CezihMessage>
         {
             { "UputnicaLijecnickomPovjerenstvu", CezihMessage.UputnicaLijecnickomPovjerenstvu },
             { "PrijavaMaligneNeoplazme", CezihMessage.PrijavaMaligneNeoplazme },
             { "IzvjesceOPosjetuOsiguravajucemDrustvu", CezihMessage.IzvjesceOPosjetuOsiguravajucemDrustvu },
             { "Racun", CezihMessage.Racun },
             { "HZJZIzvjesceNakonPosjetaLijecniku", CezihMessage.HZJZIzvjesceNakonPosjetaLijecniku },
             { "PrijedlogZaProvodjenjeNjegeUKuci", CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci },
             { "SkraceniPompidouObrazac", CezihMessage.SkraceniPompidouObrazac },
             { "PrijavaOzljedeBolesti", CezihMessage.PrijavaOzljedeBolesti },
             { "PrijavaNepozeljnihPojavaPriImunizaciji", CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji },
             { "PrijavaZarazneBolesti", CezihMessage.PrijavaZarazneBolesti },
             { "Storno", CezihMessage.Storno },
             { "ReceptHRV", CezihMessage.ReceptHRV },
             { "UputnicaULabPZZ2", CezihMessage.UputnicaULabPZZ2 },
             { "UzorciZaUputnicaULabPZZ", CezihMessage.UzorciZaUputnicaULabPZZ },
             { "IzvjesceOBolovanju", CezihMessage.IzvjesceOBolovanju },
             { "IzvjesceOPosjetuLijecnikuOpceMedicine", CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine },
             { "IzvjesceOPosjetuLijecnikuGinekologu", CezihMessage.IzvjesceOPosjetuLijecnikuGinekologu },
             { "IzvjesceOPosjetuStomatologu", CezihMessage.IzvjesceOPosjetuStomatologu },
             { "IzvjesceOPosjetuLijecnikuPedijatru", CezihMessage.IzvjesceOPosjetuLijecnikuPedijatru },
             { "SKZZIBOLUputnica2", CezihMessage.SKZZIBOLUputnica2 },
             { "ZahtjevZaPreuzimanjeSKZZIBOLUputnica2", CezihMessage.ZahtjevZaPreuzimanjeSKZZIBOLUputnica2 },
             { "ZahtjevZaSKZZIBOLUputnica2", CezihMessage.ZahtjevZaSKZZIBOLUputnica2 },
             { "OdgovorNaSKZZIBOLUputnica2", CezihMessage.OdgovorNaSKZZIBOLUputnica2 },
             { "ZahtjevZaPreuzimanjemReceptHRV", CezihMessage.ZahtjevZaPreuzimanjemReceptHRV },
             { "OdgovorNaReceptHRV", CezihMessage.OdgovorNaReceptHRV },
             { "OdgovorNaUputnicaULabPZZ2", CezihMessage.OdgovorNaUputnicaULabPZZ2 },
             { "SKZZIBOLUputnica_NMW", CezihMessage.SKZZIBOLUputnica_NMW },
             { "KomunikacijskaPoruka", CezihMessage.KomunikacijskaPoruka },
             { "EPomagalaZahtjev", CezihMessage.EPomagalaZahtjev },
             { "EPomagalaIsporuka", CezihMessage.EPomagalaIsporuka },
             { "EPomagalaDohvat", CezihMessage.EPomagalaDohvat },
             { "EPomagalaRezervacija", CezihMessage.EPomagalaRezervacija },
             { "EFizikalnaTerapijaUKuciZahtjev", CezihMessage.EFizikalnaTerapijaUKuciZahtjev },
             { "EFizikalnaTerapijaUKuciDohvat", CezihMessage.EFizikalnaTerapijaUKuciDohvat },
             { "EFizikalnaTerapijaUKuciIzvrsenje", CezihMessage.EFizikalnaTerapijaUKuciIzvrsenje },
             { "ENjegaUKuciZahtjev", CezihMessage.ENjegaUKuciZahtjev },
             { "ENjegaUKuciDohvat", CezihMessage.ENjegaUKuciDohvat },
             { "ENjegaUKuciRezervacija", CezihMessage.ENjegaUKuciRezervacija },
             { "ENjegaUKuciIzvrsenje", CezihMessage.ENjegaUKuciIzvrsenje }
         };
    
    public EntIkConventions()
    {
        InstanceIdentifierPrefix = "APLIK_";
        // TimeSpan(0, 1, 0) takes hours, minutes and seconds, so this value and the next are one
        // minute each.
        IgnoreCommunicationErrorTimeSpan = new TimeSpan(0, 1, 0);
        Send2CytaviaSupportTimeSpan = new TimeSpan(0, 1, 0);
        // Five minutes.
        FailedMessagesHandlingTimeSpan = new TimeSpan(0, 5, 0);
        // Ten seconds, the shortest interval set here.
        PauseMessageSenderAfterCommunicationProblem = new TimeSpan(0, 0, 10);
        // Both polling intervals, for new messages and for status, are one minute.
        CheckNewMessageInterval = new TimeSpan(0, 1, 0);
        CheckStatusInterval = new TimeSpan(0, 1, 0);
        // The four-argument overload starts with days, so this is 14 days, not 14 hours.
        MessageExpiryInterval = new TimeSpan(14, 0, 0, 0);
        MaxRetriesOnSignatureError = 3;
        // Unlike the TimeSpan settings around it, this is a bare int with no unit attached.
        SleepAfterSignatureError = 1000;
        LicenseStorageFolder = "license";
        // Copied unchanged into SendingApplicationConfig.TelecommunicationAddress.
        PelnetoTelecommunicationAddress = "https://www.vendor.example";
        LicenceFileName = "hcagent.license";
        // ProviderConfig prepends this prefix to a provider's phone number in its
        // TelecommunicationAddress setter.
        TelecommunicationAddressPrefix = "tel:+";
        // These dotted identifiers are opaque strings. SendingApplicationConfig copies the first,
        // ProviderConfig the second, and OrganizationConfig the last two.
        SendingApplicationUniqueIdentifier = "2.16.840.1.113883.2.7.7";
        ProviderUniqueIdentifier = "2.16.840.1.113883.2.7.1.1";
        HCOrganizationUniqueIdentifier = "2.16.840.1.113883.2.7.3.1.3";
        HCOrganizationUniqueIdentifierExt = "2.16.840.1.113883.2.7.1.4";
        // All three delimiters are a comma but are separate properties, so changing one leaves the
        // others as they are.
        AuthorDelimiter = ",";
        RecipientDelimiter = ",";
        ErrorDetailsDelimiter = ",";
    }

    public CezihMessage GetMessageType(string forMessageType)
    {
        // Indexer lookup: an unknown name throws KeyNotFoundException, a null name throws
        // ArgumentNullException, and there is no default CezihMessage. The dictionary is private,
        // so callers have no way to test a name first.
        return _xmlDocumentElement[forMessageType];
    }
    
    /// <summary>
    /// Only the constructor assigns these, so every instance of this class carries the same values.
    /// </summary>
    public TimeSpan MessageExpiryInterval { get; private set; }
    public TimeSpan IgnoreCommunicationErrorTimeSpan { get; private set; }
    public TimeSpan FailedMessagesHandlingTimeSpan { get; private set; }
    public TimeSpan Send2CytaviaSupportTimeSpan { get; private set; }
    public TimeSpan PauseMessageSenderAfterCommunicationProblem { get; private set; }
    public int MaxRetriesOnSignatureError { get; private set; }
    public int SleepAfterSignatureError { get; private set; }
    public string LicenseStorageFolder { get; private set; }
    public string PelnetoTelecommunicationAddress { get; private set; }
    public string AuthorDelimiter { get; private set; }
    public string RecipientDelimiter { get; private set; }
    public string ErrorDetailsDelimiter { get; private set; }
    public string LicenceFileName { get; private set; }
    public string TelecommunicationAddressPrefix { get; private set; }
    public string InstanceIdentifierPrefix { get; private set; }
    public string SendingApplicationUniqueIdentifier { get; private set; }
    
    public string ProviderUniqueIdentifier { get; private set; }
    public string HCOrganizationUniqueIdentifier { get; private set; }
    public string HCOrganizationUniqueIdentifierExt { get; private set; }
    public TimeSpan CheckStatusInterval { get; private set; }
    public TimeSpan CheckNewMessageInterval { get; private set; }
}
