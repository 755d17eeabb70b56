/*
 * Updates document metadata in the registry (ITI-57). The caller's XML is deserialized into a
 * SubmitObjectsRequest and sent through the registry-update client over the SOAP 1.2 binding. The
 * reply's RegistryResponse is reduced to status, request id, highest severity and errors. Fault,
 * transport and parse errors are reported, logged and returned as a failed Result, and the channel
 * is closed or aborted afterwards.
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
using PrijavaZarazneBolesti.XDSbRegistry_ITI57;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Pelneto.JaldenoClient
{
    /// <summary>
    /// ITI-57
    /// </summary>
    public class ITI57 : ClientCommon
    {
        /// <summary>
        /// Update endpoint: the production address only for RuntimeEnvironment.Production, the test
        /// address otherwise.
        /// </summary>
        private readonly string _send2url;
        private static readonly XmlSerializer s_iTI57Serializer = new XmlSerializer(typeof(SubmitObjectsRequest));


        public ITI57(RuntimeEnvironment runEnvironment, X509Certificate2 certificate2, IAlmReportFileHandler almReporter, ILogger logger, bool logXmlEnabled, CancellationToken ct)
            : base(certificate2, almReporter, logger, logXmlEnabled, ct)
        {
            if (runEnvironment == RuntimeEnvironment.Production)
            {
                _send2url = "https://ws.cezih.hr:16443/WS/IHE/XDS_UpdateDocumentSet";
            }
            else
            {
                _send2url = "https://certws.cezih.hr:48443/WS/IHE/XDS_UpdateDocumentSet";
            }
        }

        public async Task<Result<JaldenoRegistryResponseTypeDTO>> SendAsync(string signerMBO, string messageITI57)
        {
            var op = "ITI57.SendAsync signerMBO=" + signerMBO + " messageITI57=" + messageITI57;

            try
            {
                // Invalid XML throws here and is handled by the outer catch.
                SubmitObjectsRequest request = (SubmitObjectsRequest)s_iTI57Serializer.Deserialize(new StringReader(messageITI57));
                DocumentRegistryUpdate_PortTypeClient client = GetDocumentRegistryUpdateClient(signerMBO, _send2url, "DocumentRegistryITI57_Binding_Soap12");
                try
                {
                    // If RegistryResponse is null, the next line throws and the general inner
                    // catch returns a failure.
                    var rrt = (await client.DocumentRegistry_UpdateDocumentSetAsync(request).ConfigureAwait(false)).RegistryResponse;
                    string highestSeverity = rrt.RegistryErrorList?.highestSeverity ?? string.Empty;
                    // Uses FromRegistryErrorList3, because this reply uses the ITI57 proxy
                    // namespace's own error-list type.
                    var response = new JaldenoRegistryResponseTypeDTO(rrt.status ?? string.Empty, rrt.requestId ?? string.Empty, highestSeverity, JaldenoReponseConverter.FromRegistryErrorList3(rrt.RegistryErrorList));
                    return Result.Ok(response);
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
                    AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    Logger.LogException(op + " prihvat odgovora", ex);

                    return Result.Fail<JaldenoRegistryResponseTypeDTO>(ex.Message);
                }
                finally
                {
                    // Close can throw on a faulted channel; Abort then releases it.
                    try { client.Close(); } catch { client.Abort(); }
                }
            }
            catch (Exception ex)
            {
                // Handles deserialization and client-construction errors; no channel exists at
                // this point.
                AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                Logger.LogException(op, ex);

                return Result.Fail<JaldenoRegistryResponseTypeDTO>(ex.Message);
            }
        }
    }
}
