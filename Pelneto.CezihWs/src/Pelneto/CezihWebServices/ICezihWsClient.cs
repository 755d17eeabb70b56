/*
 * Declares the client contract for the CEZIH file-exchange services, plus the per-deployment
 * settings that client depends on. Each operation returns Result<ICezihWsResult> from
 * Pelneto.FailureHandling, which carries the outcome described by ICezihWsResult.
 */
using Pelneto.FailureHandling;
using System.Collections.Generic;

namespace Pelneto.CezihWebServices
{
    public interface ICezihWsClient
    {
        Result<ICezihWsResult> Echo(string message);
        Result<ICezihWsResult> UploadFile(string fullPath);
        /// <summary>
        /// An empty string is the default request here, as in the other list operations.
        /// </summary>
        Result<ICezihWsResult> GetResultsList(string listaRezultataListRequest = "");
        Result<ICezihWsResult> GetResult(string resultName, string fileName = "");
        Result<ICezihWsResult> ArchiveResult(string resultName);
        Result<ICezihWsResult> GetPatientsList(string listaPacijenataListRequest = "");
        Result<ICezihWsResult> GetPatients(string name, string fileName = "");
        Result<ICezihWsResult> GetLastPatients(string fileName = "");
        Result<ICezihWsResult> GetOtisliPacijentiList(string request = "");
        Result<ICezihWsResult> GetOtisliPacijenti(string otisliPacijentiRequest, string fileName = "");
        Result<ICezihWsResult> ArchiveOtisliPacijenti(string imeDatoteke);
        Result<ICezihWsResult> GetListaEKartona(
            string request = "");
        Result<ICezihWsResult> GetEKarton(string eKartonRequest);
        Result<ICezihWsResult> ArchiveEKarton(string eKarton);
        /// <summary>
        /// The dates are passed as strings. The delimiter defaults to the comma in
        /// FenmeNexWsConvention.
        /// </summary>
        Result<ICezihWsResult> GetNeuspjesnoObradjeniRacuni(string datumOdStr, string datumDoStr,
            string fileName = "", string delimiter = FenmeNexWsConvention.NeuspjesnoObradjeniRacuniDelimiter);
        /// <summary>
        /// The default request is the regex ".+" from FenmeNexWsConvention, which matches any name
        /// with at least one character.
        /// </summary>
        Result<ICezihWsResult> GetObavijestiList(string request =
            FenmeNexWsConvention.CezihWsGetObavijestiListDefaultRegex);
        Result<ICezihWsResult> GetObavijest(string imenaDatoteka);
    }

    /// <summary>
    /// Supplies file-name prefixes and three string dictionaries for error texts: one for the
    /// general services, one for racizv security and one for racizv operations.
    /// </summary>
    public interface ICezihWsClientConvention
    {
        string PatientsFilePrefix { get; }
        string RezultatObradeFilePrefix { get; }
        string NeuspjesnoObradjeniRacuniFilePrefix { get; }

        Dictionary<string, string> CezihWsErrors { get; }
        Dictionary<string, string> RacuniWsSecurityErrors { get; }
        Dictionary<string, string> RacuniWsErrors { get; }
    }

}
