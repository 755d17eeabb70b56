/*
 * Retrieves documents from a repository (ITI-43). messageITI43 holds the XML of a single
 * DocumentRequest element, which is wrapped in a one-item array and sent. The reply's registry
 * response and each returned document are mapped into DTOs, with null identifiers replaced by
 * empty strings. Errors follow the same path as the other clients: they are reported, logged and
 * returned as a failed Result, and the channel is always closed or aborted.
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
    public class ITI43 : ClientCommon
    {
        private readonly string _send2url;
        /// <summary>
        /// Deserializes a single DocumentRequest element, not a whole RetrieveDocumentSetRequest.
        /// </summary>
        private static readonly XmlSerializer s_iTI43Serializer = new XmlSerializer(typeof(RetrieveDocumentSetRequestTypeDocumentRequest));

        public ITI43(RuntimeEnvironment runEnvironment, X509Certificate2 certificate2, IAlmReportFileHandler almReporter, ILogger logger, bool logXmlEnabled, CancellationToken ct)
            : base(certificate2, almReporter, logger, logXmlEnabled, ct)
        {
            if (runEnvironment == RuntimeEnvironment.Production)
            {
                // Production uses this address; any other environment uses the test address below.
                _send2url = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository43";
            }
            else
            {
                _send2url = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository43";
            }
        }

        public async Task<Result<JaldenoRetrieveDocumentSetResponseTypeDTO>> SendAsync(string signerMBO, string messageITI43)
        {
            var op = "ITI43.SendAsync signerMBO=" + signerMBO + " messageITI43=" + messageITI43;

            try
            {
                RetrieveDocumentSetRequestTypeDocumentRequest rdsrtDocument = (RetrieveDocumentSetRequestTypeDocumentRequest)s_iTI43Serializer.Deserialize(new StringReader(messageITI43));
                // The service method takes an array of document requests, so each call asks for
                // exactly one document.
                RetrieveDocumentSetRequestTypeDocumentRequest[] rdsrtDocuments = { rdsrtDocument };
                DocumentRepository_PortTypeClient client = GetDocumentRepositoryClient(signerMBO, _send2url, "XDSbRepositoryWSSoap12MTOM");

                try
                {
                    var rdsrt = (await client.DocumentRepository_RetrieveDocumentSetAsync(rdsrtDocuments).ConfigureAwait(false)).RetrieveDocumentSetResponse;
                    // A reply without RetrieveDocumentSetResponse or RegistryResponse throws on
                    // the next lines and is returned as a failure by the general inner catch.
                    var rrt = rdsrt.RegistryResponse;
                    string highestSeverity = rrt.RegistryErrorList?.highestSeverity ?? string.Empty;
                    JaldenoRegistryResponseTypeDTO registryResponse = new JaldenoRegistryResponseTypeDTO(rrt.status ?? string.Empty, rrt.requestId ?? string.Empty, highestSeverity, JaldenoReponseConverter.FromRegistryErrorList1(rrt.RegistryErrorList));

                    var documentResponse = new List<JaldenoDocumentResponseDTO>();
                    var docs = rdsrt.DocumentResponse;
                    // When there are no DocumentResponse elements, the result is an empty list,
                    // and the registry response is still returned.
                    if (docs != null)
                    {
                        foreach(var doc in docs)
                        {
                            // The document content is passed on unchanged and may be null.
                            documentResponse.Add(new JaldenoDocumentResponseDTO(doc.RepositoryUniqueId ?? string.Empty, doc.HomeCommunityId ?? string.Empty, doc.DocumentUniqueId ?? string.Empty, doc.NewDocumentUniqueId ?? string.Empty, doc.NewRepositoryUniqueId ?? string.Empty, doc.mimeType ?? string.Empty, doc.Document ));
                        }
                    }

                    JaldenoRetrieveDocumentSetResponseTypeDTO response = new JaldenoRetrieveDocumentSetResponseTypeDTO(registryResponse, documentResponse);
                    return Result.Ok(response);
                }
                catch (FaultException fe)
                {
                    string errorDesc = Utility.SerializeFaultException(fe);

                    AlmReporter.WriteAlmReport(fe, AlmCategory.JALDENO_Request_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    Logger.LogException(op, fe);

                    return Result.Fail<JaldenoRetrieveDocumentSetResponseTypeDTO>(errorDesc);
                }
                catch (Exception ex)
                {
                    AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    // The suffix prihvat odgovora marks errors that occur during or after the
                    // call, as opposed to those in the outer catch.
                    Logger.LogException(op + " prihvat odgovora", ex);

                    return Result.Fail<JaldenoRetrieveDocumentSetResponseTypeDTO>(ex.Message);
                }
                finally
                {
                    // Close can throw on a faulted channel; Abort then releases it.
                    try { client.Close(); } catch { client.Abort(); }
                }
            }
            catch (Exception ex)
            {
                // Handles deserialization and client-construction errors, before any channel
                // exists.
                AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                Logger.LogException(op, ex);

                return Result.Fail<JaldenoRetrieveDocumentSetResponseTypeDTO>(ex.Message);
            }
        }
    }
}
