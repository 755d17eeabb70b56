/*
 * Result holders for registry queries and document retrieval: each class takes every value in its
 * constructor and exposes it through get-only properties. JaldenoAdhocQueryResponseDTO nests a
 * JaldenoRegistryResponseTypeDTO for status and errors, its response slots, and a list of
 * RegistryObjectsDTO, each with its own ResponseSlotsDTO list.
 * JaldenoRetrieveDocumentSetResponseTypeDTO pairs the same status type with
 * JaldenoDocumentResponseDTO entries. No constructor checks or copies its arguments, so nulls pass
 * through and lists, arrays and byte buffers stay shared with whoever built them; editing one
 * afterwards changes the DTO.
 */
using System.Collections.Generic;

namespace Pelneto.JaldenoClient
{
    /// <summary>
    /// One RegistryError of a registry response, as the ITI clients hand it to TelriVia (JSON to the server).
    /// </summary>
    public class JaldenoRegistryErrorDTO
    {
        public string ErrorCode { get; }
        public string Value { get; }
        public string Location { get; }
        public string CodeContext { get; }
        public string Severity { get; }

        /// <summary>
        /// Values are stored as given, null included; Severity and ErrorCode stay free text with no
        /// check against any code list.
        /// </summary>
        public JaldenoRegistryErrorDTO(string errorCode, string value, string location, string codeContext, string severity)
        {
            ErrorCode = errorCode;
            Value = value;
            Location = location;
            CodeContext = codeContext;
            Severity = severity;
        }
    }

    /// <summary>
    /// HighestSeverity is stored apart from the errors' own Severity values, and the constructor
    /// does not derive one from the other.
    /// </summary>
    public class JaldenoRegistryResponseTypeDTO
    {
        public string Status { get; }
        public string RequestId { get; }
        public string HighestSeverity { get; }
        public List<JaldenoRegistryErrorDTO> RegistryErrors { get; }

        public JaldenoRegistryResponseTypeDTO(string status, string requestId, string highestSeverity, List<JaldenoRegistryErrorDTO> registryErrors)
        {
            Status = status;
            RequestId = requestId;
            HighestSeverity = highestSeverity;
            RegistryErrors = registryErrors;
        }
    }

    public class ResponseSlotsDTO
    {
        public string Name { get; }
        public string SlotType { get; }
        /// <summary>
        /// ValueList keeps the order of the array passed in.
        /// </summary>
        public string[] ValueList { get; }

        public ResponseSlotsDTO(string name, string slotType, string[] valueList)
        {
            Name = name;
            SlotType = slotType;
            ValueList = valueList;
        }
    }

    /// <summary>
    /// Carries only the id, home and slots; there is no field for which kind of registry object it
    /// came from.
    /// </summary>
    public class RegistryObjectsDTO
    {
        public string Id { get; }
        public string Home { get; }
        public List<ResponseSlotsDTO> Slots { get; }

        public RegistryObjectsDTO(string id, string home, List<ResponseSlotsDTO> slots)
        {
            Id = id;
            Home = home;
            Slots = slots;
        }
    }

    public class JaldenoAdhocQueryResponseDTO
    {
        public JaldenoRegistryResponseTypeDTO JaldenoResponse { get; }
        public List<ResponseSlotsDTO> ResponseSlots { get; }
        /// <summary>
        /// Counts are strings, so each keeps the exact text it was built with, and a caller parses
        /// it when a number is needed.
        /// </summary>
        public string TotalResultCount { get; }
        public string StartIndex { get; }
        public List<RegistryObjectsDTO> RegistryObjects { get; }

        public JaldenoAdhocQueryResponseDTO(JaldenoRegistryResponseTypeDTO jaldenoResponse, List<ResponseSlotsDTO> responseSlots,
            string totalResultCount, string startIndex, List<RegistryObjectsDTO> registryObjects)
        {
            JaldenoResponse = jaldenoResponse;
            ResponseSlots = responseSlots;
            TotalResultCount = totalResultCount;
            StartIndex = startIndex;
            RegistryObjects = registryObjects;
        }
    }

    public class JaldenoDocumentResponseDTO
    {
        public string RepositoryUniqueId { get; }
        public string HomeCommunityId { get; }
        public string DocumentUniqueId { get; }
        public string NewDocumentUniqueId { get; }
        public string NewRepositoryUniqueId { get; }
        public string MimeType { get; }
        /// <summary>
        /// Document is the byte array passed in, not a copy; MimeType is the only description of
        /// its content held here.
        /// </summary>
        public byte[] Document { get; }

        public JaldenoDocumentResponseDTO(string repositoryUniqueId, string homeCommunityId, string documentUniqueId, string newDocumentUniqueId, string newRepositoryUniqueId, string mimeType, byte[] document)
        {
            RepositoryUniqueId = repositoryUniqueId;
            HomeCommunityId = homeCommunityId;
            DocumentUniqueId = documentUniqueId;
            NewDocumentUniqueId = newDocumentUniqueId;
            NewRepositoryUniqueId = newRepositoryUniqueId;
            MimeType = mimeType;
            Document = document;
        }
    }

    public class JaldenoRetrieveDocumentSetResponseTypeDTO
    {
        public JaldenoRegistryResponseTypeDTO JaldenoResponse { get; }
        public List<JaldenoDocumentResponseDTO> Documents { get; }

        public JaldenoRetrieveDocumentSetResponseTypeDTO(JaldenoRegistryResponseTypeDTO jaldenoResponse, List<JaldenoDocumentResponseDTO> documents)
        {
            JaldenoResponse = jaldenoResponse;
            Documents = documents;
        }
    }
}
