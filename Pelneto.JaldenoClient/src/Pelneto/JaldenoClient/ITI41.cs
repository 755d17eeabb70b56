/*
 * Submits one CDA document together with its metadata (ITI-41 provide and register). The metadata
 * XML is deserialized and the CDA text is signed with the instance certificate. The signed
 * document is attached as the request's only document and sent through the repository client over
 * the MTOM binding. The registry response is reduced to status, request id, highest severity and
 * errors. Every failure is reported, logged and returned as a failed Result rather than thrown.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.Log;
using PrijavaZarazneBolesti.XDSbRepository;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Pelneto.JaldenoClient
{
    /// <summary>
    /// Provide and register document ITI-41
    /// </summary>
    public class ITI41 : ClientCommon
    {
        /// <summary>
        /// Repository endpoint: the production address only for RuntimeEnvironment.Production, the
        /// test address otherwise.
        /// </summary>
        private readonly string _send2url;
        private static readonly XmlSerializer s_iTI41Serializer = new XmlSerializer(typeof(ProvideAndRegisterDocumentSetRequestType));

        public ITI41(RuntimeEnvironment runEnvironment, X509Certificate2 certificate2, IAlmReportFileHandler almReporter, ILogger logger, bool logXmlEnabled, CancellationToken ct)
            : base(certificate2, almReporter, logger, logXmlEnabled, ct)
        {
            if (runEnvironment == RuntimeEnvironment.Production)
            {
                _send2url = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository";
            }
            else
            {
                _send2url = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository";
            }
        }

        public async Task<Result<JaldenoRegistryResponseTypeDTO>> SendAsync(string signerMBO, string messageITI41, string messageCDA, string documentEntryUUID)
        {
            // op includes the metadata XML but not the CDA text.
            var op = "ITI41.SendAsync signerMBO=" + signerMBO + " messageITI41=" + messageITI41;

            try
            {
                ProvideAndRegisterDocumentSetRequestType request = (ProvideAndRegisterDocumentSetRequestType)s_iTI41Serializer.Deserialize(new StringReader(messageITI41));

                // Signing runs before the client is created, so a signing failure reaches the
                // outer catch without a channel having been opened.
                var cdaSigned = Utility.SignCDAMessage(messageCDA, Certificate2);
                Logger.LogDebug2(op + " after SignCDAMessage");

                // Any Document array that came from messageITI41 is replaced, so the request
                // always carries exactly this one signed document.
                request.Document = new ProvideAndRegisterDocumentSetRequestTypeDocument[1];
                request.Document[0] = new ProvideAndRegisterDocumentSetRequestTypeDocument();
                // documentEntryUUID is passed without a prefix: "1234" becomes "urn:uuid:1234",
                // the id that ties the document to its entry in the metadata.
                request.Document[0].id = "urn:uuid:" + documentEntryUUID;
                request.Document[0].Value = cdaSigned;

                // Uses the same configured MTOM binding name as ITI43.
                DocumentRepository_PortTypeClient client = GetDocumentRepositoryClient(signerMBO, _send2url, "XDSbRepositoryWSSoap12MTOM");
                Logger.LogDebug2(op + " created client");
                
                try
                {
                    var rrt = (await client.DocumentRepository_ProvideAndRegisterDocumentSetbAsync(request).ConfigureAwait(false)).RegistryResponse;
                    string highestSeverity = rrt.RegistryErrorList?.highestSeverity ?? string.Empty;
                    JaldenoRegistryResponseTypeDTO response = new JaldenoRegistryResponseTypeDTO(rrt.status ?? string.Empty, rrt.requestId ?? string.Empty, highestSeverity, JaldenoReponseConverter.FromRegistryErrorList1(rrt.RegistryErrorList));
                    return Result.Ok(response);
                }
                catch (System.Security.Cryptography.CryptographicException cce)
                {
                    Logger.LogException(op ?? "", cce);
                    AlmReporter.WriteAlmReport(cce, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    return Result.Fail<JaldenoRegistryResponseTypeDTO>(cce.Message);
                }
                catch (FaultException fe)
                {
                    // For a SOAP fault, the serialized fault becomes the error text of the failed
                    // Result.
                    string errorDesc = Utility.SerializeFaultException(fe);

                    AlmReporter.WriteAlmReport(fe, AlmCategory.JALDENO_Request_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    Logger.LogException(op, fe);

                    return Result.Fail<JaldenoRegistryResponseTypeDTO>(errorDesc);
                }
                catch (Exception ex)
                {
                    // Any other error from the call or from reading rrt, such as a null
                    // RegistryResponse, ends here.
                    Logger.LogException(op + " prihvat odgovora", ex);

                    AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);

                    return Result.Fail<JaldenoRegistryResponseTypeDTO>(ex.Message);
                }
                finally
                {
                    // Close can throw on a faulted channel; Abort then releases it without
                    // affecting the Result.
                    try { client.Close(); } catch { client.Abort(); }
                }
            }
            catch (Exception ex)
            {
                // Handles deserialization, signing and client-construction errors.
                AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);

                Logger.LogException(op, ex);

                return Result.Fail<JaldenoRegistryResponseTypeDTO>(ex.Message);
            }
        }
    }
}
