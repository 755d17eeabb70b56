using System.Collections.Generic;

namespace Pelneto.CezihWebServices
{
    /// <summary>
    /// The default file-name prefixes and error tables of the CEZIH WS clients. The first commit
    /// holds no error codes of the services, so the tables start empty and a lookup of an unknown
    /// code gives an empty description, as the clients expect.
    /// </summary>
    public class CezihWsClientConvention : ICezihWsClientConvention
    {
        public string PatientsFilePrefix => "pacijenti_";
        public string RezultatObradeFilePrefix => "rezultat_";
        public string NeuspjesnoObradjeniRacuniFilePrefix => "neuspjesno_obradjeni_racuni_";

        public Dictionary<string, string> CezihWsErrors { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> RacuniWsSecurityErrors { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> RacuniWsErrors { get; } = new Dictionary<string, string>();
    }
}
