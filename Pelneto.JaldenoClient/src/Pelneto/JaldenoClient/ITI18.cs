/*
 * Runs an XDS.b registry stored query (ITI-18). The caller's query XML is deserialized into an
 * AdhocQueryRequest and sent through a registry client from ClientCommon. The reply is flattened
 * into DTOs, with null strings replaced by empty strings. Parse, fault and transport errors never
 * escape: each is reported, logged and returned as a failed Result. The channel is closed, or
 * aborted, whenever it was created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.Log;
using PrijavaZarazneBolesti.XDSbRegistry;
using PrijavaZarazneBolesti.XDSbRepository;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Pelneto.JaldenoClient
{
    /// <summary>
    /// Find document references ITI-18
    /// </summary>
    public class ITI18 : ClientCommon
    {
        /// <summary>
        /// Registry endpoint, fixed for the life of the instance.
        /// </summary>
        private readonly string _send2url;
        /// <summary>
        /// Static because building an XmlSerializer is costly; its Deserialize method is
        /// thread-safe, so concurrent calls can share it.
        /// </summary>
        private static readonly XmlSerializer s_iTI18Serializer = new XmlSerializer(typeof(AdhocQueryRequest));

        public ITI18(RuntimeEnvironment runEnvironment, X509Certificate2 certificate2, IAlmReportFileHandler almReporter, ILogger logger, bool logXmlEnabled, CancellationToken ct)
            : base(certificate2, almReporter, logger, logXmlEnabled, ct)
        {
            // Only Production selects the production address; every other RuntimeEnvironment value
            // selects the test address.
            if (runEnvironment == RuntimeEnvironment.Production)
            {
                _send2url = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRegistry";
            }
            else
            {
                _send2url = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRegistry";
            }
        }

        public async Task<Result<JaldenoAdhocQueryResponseDTO>> SendAsync(string signerMBO, string messageITI18)
        {
            // op carries the whole request XML and prefixes every log entry written by this call.
            var op = "ITI18.SendAsync signerMBO=" + signerMBO + " messageITI18=" + messageITI18;

            try
            {
                // Malformed XML or a wrong root element throws InvalidOperationException here,
                // before any client exists, and is handled by the outer catch.
                AdhocQueryRequest request = (AdhocQueryRequest)s_iTI18Serializer.Deserialize(new StringReader(messageITI18));
                DocumentRegistry_PortTypeClient client = GetDocumentRegistryClient(signerMBO, _send2url, "DocumentRegistry_ServiceSoapBinding");

                try
                {
                    // Only the AdhocQueryResponse body of the reply is used; if it is null, the
                    // next line throws and the general inner catch returns a failure.
                    var response = (await client.DocumentRegistry_RegistryStoredQueryAsync(request).ConfigureAwait(false)).AdhocQueryResponse;

                    // When the reply has no error list, highestSeverity is empty and
                    // FromRegistryErrorList2 returns an empty list.
                    string highestSeverity = response.RegistryErrorList?.highestSeverity ?? string.Empty;
                    JaldenoRegistryResponseTypeDTO jaldenoRegistryResponse = new JaldenoRegistryResponseTypeDTO(response.status ?? string.Empty, response.requestId ?? string.Empty, highestSeverity, JaldenoReponseConverter.FromRegistryErrorList2(response.RegistryErrorList));
                    List<ResponseSlotsDTO> responseSlots = new List<ResponseSlotsDTO>();
                    if (response.ResponseSlotList != null)
                    {
                        foreach (SlotType1 slot in response.ResponseSlotList)
                        {
                            // ValueList is passed on as received and may be null.
                            responseSlots.Add(new ResponseSlotsDTO(slot.name ?? string.Empty, slot.slotType ?? string.Empty, slot.ValueList));
                        }
                    }
                    var registryObjects = new List<RegistryObjectsDTO>();
                    // Either the list or its Items may be missing. A query with no matches yields
                    // an empty registryObjects list, not null.
                    if (response.RegistryObjectList?.Items != null)
                    {
                        foreach (IdentifiableType idType in response.RegistryObjectList.Items)
                        {
                            var idSlots = new List<ResponseSlotsDTO>();
                            // An object without slots gets an empty slot list.
                            foreach (SlotType1 slot in idType.Slot ?? Array.Empty<SlotType1>())
                            {
                                idSlots.Add(new ResponseSlotsDTO(slot.name ?? string.Empty, slot.slotType ?? string.Empty, slot.ValueList));
                            }
                            registryObjects.Add(new RegistryObjectsDTO(idType.id ?? string.Empty, idType.home ?? string.Empty, idSlots));
                        }
                    }

                    // totalResultCount and startIndex stay strings and are empty when the reply
                    // omits them.
                    JaldenoAdhocQueryResponseDTO jaldenoAdhocQueryResponseDTO = new JaldenoAdhocQueryResponseDTO(jaldenoRegistryResponse, responseSlots, response.totalResultCount ?? string.Empty, response.startIndex ?? string.Empty, registryObjects);
                    return Result.Ok(jaldenoAdhocQueryResponseDTO);
                }
                catch (FaultException fe)
                {
                    // For a SOAP fault, the caller receives the serialized fault rather than only
                    // its message, and the report uses the request category instead of the
                    // transport one.
                    string errorDesc = Utility.SerializeFaultException(fe);

                    AlmReporter.WriteAlmReport(fe, AlmCategory.JALDENO_Request_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    Logger.LogException(op, fe);

                    return Result.Fail<JaldenoAdhocQueryResponseDTO>(errorDesc);
                }
                catch (Exception ex)
                {
                    // Catches any other error from the call or from mapping the reply. The log
                    // entry gets the suffix prihvat odgovora, which marks failures after the
                    // request was sent.
                    AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                    Logger.LogException(op + " prihvat odgovora", ex);

                    return Result.Fail<JaldenoAdhocQueryResponseDTO>(ex.Message);
                }
                finally
                {
                    // Close can throw on a faulted channel, and Abort then releases it without
                    // waiting. Because this runs in finally, it never replaces the Result already
                    // chosen.
                    try { client.Close(); } catch { client.Abort(); }
                }
            }
            catch (Exception ex)
            {
                // Reached for deserialization errors and for failures while building the client;
                // no channel exists yet, so there is nothing to close.
                AlmReporter.WriteAlmReport(ex, AlmCategory.PrijavaZarazneBolesti_Transport_Error, "", "", "", default, null, AlmReportEnum.Jaldeno);
                Logger.LogException(op, ex);

                return Result.Fail<JaldenoAdhocQueryResponseDTO>(ex.Message);
            }
        }
    }
}
