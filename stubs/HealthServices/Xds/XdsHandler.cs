// Stand-in for the CEZIH XDS.b document registry and repository (ITI-18, 41, 43, 57) under /WS/IHE:
// SOAP 1.2 in (inline or MTOM/XOP), SOAP 1.2 out (MTOM packaged when the request was). It keeps the
// document entries it is given (DataFolder/entries/<entryUUID>.xml, the ExtrinsicObject as registered)
// and the documents (DataFolder/documents/<uniqueId>), answers stored queries from the entries,
// retrieves from the documents and applies metadata updates; errors as RegistryErrorList. The
// WS-Security header of a request is not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace HealthServices.Xds
{
    public sealed class XdsHandler : ServiceHandler
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope", Wsa = "http://www.w3.org/2005/08/addressing",
            Rim = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0", Rs = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0",
            Query = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0", XdsB = "urn:ihe:iti:xds-b:2007";
        private const string UniqueIdScheme = "urn:uuid:2e82c1f6-a085-4c72-9da3-8640a32e42ab", PatientIdScheme = "urn:uuid:58a6f841-87b3-4a3e-92fd-a8ffeff98427",
            FindDocuments = "urn:uuid:14d4debf-8f97-4251-9a74-a90016b0af0d", GetDocuments = "urn:uuid:5c4f972b-d56b-40ac-a5fc-c8ca9b40b9d4",
            Status = "urn:oasis:names:tc:ebxml-regrep:StatusType:", Response = "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:";

        public override string Path => "/WS/IHE";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var mtom = (request.ContentType ?? "").StartsWith("multipart/related", StringComparison.OrdinalIgnoreCase);
            var envelope = XDocument.Parse((mtom ? Unpack(request.Body, request.ContentType) : request.BodyText).TrimStart('\uFEFF'));
            var body = envelope.Root.Element(Soap + "Body").Elements().First();
            var errors = new List<XElement>();
            XElement answer;
            string action;
            switch (request.Path.TrimEnd('/'))
            {
                case "/WS/IHE/XDS_DocumentRepository":
                    answer = RegistryResponse(Rs + "RegistryResponse", ProvideAndRegister(body, errors), errors);
                    action = "urn:ihe:iti:2007:ProvideAndRegisterDocumentSet-bResponse";
                    break;
                case "/WS/IHE/XDS_DocumentRepository43":
                    answer = Retrieve(body, errors);
                    action = "urn:ihe:iti:2007:RetrieveDocumentSetResponse";
                    break;
                case "/WS/IHE/XDS_DocumentRegistry":
                    answer = StoredQuery(body, errors);
                    action = "urn:ihe:iti:2007:RegistryStoredQueryResponse";
                    break;
                case "/WS/IHE/XDS_UpdateDocumentSet":
                    answer = RegistryResponse(Rs + "RegistryResponse", Update(body, errors), errors);
                    action = "urn:ihe:iti:2010:UpdateDocumentSetResponse";
                    break;
                default:
                    response.Status = 404;
                    response.SetText("no XDS.b service at " + request.Path, "text/plain");
                    return;
            }

            var reply = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XAttribute(XNamespace.Xmlns + "a", Wsa),
                new XElement(Soap + "Header", new XElement(Wsa + "Action", action),
                    new XElement(Wsa + "RelatesTo", (string)envelope.Root.Element(Soap + "Header")?.Element(Wsa + "MessageID"))),
                new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting);
            if (!mtom)
            {
                response.SetText(reply, "application/soap+xml; charset=utf-8");
                return;
            }

            const string boundary = "xds-stand-in-boundary";
            // Retrieved documents stay inline as base64 in the root part, and no attachment parts
            // are written, even when the reply is MTOM-packaged. An XDS.b repository sends each
            // retrieved document as a separate xop:Include attachment in an MTOM reply.
            response.SetText($"--{boundary}\r\nContent-ID: <root.message@xds>\r\nContent-Type: application/xop+xml; charset=utf-8; type=\"application/soap+xml\"\r\n\r\n{reply}\r\n--{boundary}--\r\n",
                $"multipart/related; type=\"application/xop+xml\"; boundary=\"{boundary}\"; start=\"<root.message@xds>\"; start-info=\"application/soap+xml\"");
        }

        /// <summary>ITI-41: each ExtrinsicObject is registered with the Document of the same id, stored by its uniqueId.</summary>
        private bool ProvideAndRegister(XElement request, List<XElement> errors)
        {
            var documents = request.Elements(XdsB + "Document").ToDictionary(d => (string)d.Attribute("id"), d => Convert.FromBase64String(d.Value));
            var entries = request.Descendants(Rim + "ExtrinsicObject").ToList();
            foreach (var id in documents.Keys.Where(id => entries.All(e => (string)e.Attribute("id") != id)))
                errors.Add(Error("XDSMissingDocumentMetadata", "no DocumentEntry for the document", id));
            // Only the entry id and uniqueId are checked here. An XDS.b registry also rejects a
            // patient id it does not know and validates the rest of the metadata.
            foreach (var entry in entries)
            {
                var id = (string)entry.Attribute("id");
                var uniqueId = UniqueId(entry);
                if (!documents.TryGetValue(id ?? "", out var document))
                    errors.Add(Error("XDSMissingDocument", "no document for the DocumentEntry", id));
                else if (string.IsNullOrEmpty(uniqueId))
                    errors.Add(Error("XDSRegistryMetadataError", "DocumentEntry without uniqueId", id));
            }
            if (errors.Count > 0)
                return false;

            foreach (var entry in entries)
            {
                var document = documents[(string)entry.Attribute("id")];
                // A document with a uniqueId that is already stored is overwritten without
                // comparing hashes. An XDS.b registry rejects a resubmitted uniqueId with
                // different content as XDSNonIdenticalHash.
                File.WriteAllBytes(FilePath("documents", UniqueId(entry)), document);
                entry.SetAttributeValue("status", Status + "Approved");
                entry.AddFirst(Slot("size", document.Length.ToString()),
                    Slot("hash", BitConverter.ToString(SHA1.Create().ComputeHash(document)).Replace("-", "").ToLowerInvariant()));
                entry.Save(FilePath("entries", (string)entry.Attribute("id") + ".xml"));
            }
            return true;
        }

        /// <summary>ITI-43: each requested document by its uniqueId, with the mime type its entry gives.</summary>
        private XElement Retrieve(XElement request, List<XElement> errors)
        {
            var found = new List<XElement>();
            foreach (var wanted in request.Elements(XdsB + "DocumentRequest"))
            {
                var uniqueId = (string)wanted.Element(XdsB + "DocumentUniqueId");
                var file = FilePath("documents", uniqueId ?? "");
                if (string.IsNullOrEmpty(uniqueId) || !File.Exists(file))
                {
                    errors.Add(Error("XDSDocumentUniqueIdError", "no such document", uniqueId));
                    continue;
                }
                var entry = Entries().FirstOrDefault(e => UniqueId(e) == uniqueId);
                found.Add(new XElement(XdsB + "DocumentResponse", wanted.Element(XdsB + "HomeCommunityId"), wanted.Element(XdsB + "RepositoryUniqueId"),
                    new XElement(XdsB + "DocumentUniqueId", uniqueId), new XElement(XdsB + "mimeType", (string)entry?.Attribute("mimeType") ?? "text/xml"),
                    new XElement(XdsB + "Document", Convert.ToBase64String(File.ReadAllBytes(file)))));
            }
            var status = errors.Count == 0 ? "Success" : found.Count > 0 ? "PartialSuccess" : "Failure";
            return new XElement(XdsB + "RetrieveDocumentSetResponse", RegistryResponse(Rs + "RegistryResponse", status, errors), found);
        }

        /// <summary>ITI-18: FindDocuments (patient id, optional status list) and GetDocuments (entryUUIDs or uniqueIds).</summary>
        private XElement StoredQuery(XElement request, List<XElement> errors)
        {
            var query = request.Element(Rim + "AdhocQuery");
            var slots = query?.Elements(Rim + "Slot").ToDictionary(s => (string)s.Attribute("name"),
                s => s.Descendants(Rim + "Value").SelectMany(v => Regex.Matches(v.Value, "'([^']*)'").Cast<Match>().Select(m => m.Groups[1].Value)).ToList())
                ?? new Dictionary<string, List<string>>();
            List<string> Values(string name) => slots.TryGetValue(name, out var v) ? v : new List<string>();
            IEnumerable<XElement> hits = new XElement[0];
            switch ((string)query?.Attribute("id"))
            {
                case FindDocuments:
                    var patient = Values("$XDSDocumentEntryPatientId").FirstOrDefault();
                    // An empty status list matches every status here, whereas ITI-18 makes
                    // $XDSDocumentEntryStatus a required parameter of FindDocuments. Other
                    // FindDocuments filters, such as class code or creation time, are read into
                    // slots but never applied.
                    var statuses = Values("$XDSDocumentEntryStatus");
                    if (patient == null)
                        errors.Add(Error("XDSStoredQueryParamNumber", "$XDSDocumentEntryPatientId is required", FindDocuments));
                    else
                        hits = Entries().Where(e => e.Elements(Rim + "ExternalIdentifier").Any(x => (string)x.Attribute("identificationScheme") == PatientIdScheme && (string)x.Attribute("value") == patient)
                            && (statuses.Count == 0 || statuses.Contains((string)e.Attribute("status"))));
                    break;
                case GetDocuments:
                    var ids = Values("$XDSDocumentEntryEntryUUID");
                    var uniqueIds = Values("$XDSDocumentEntryUniqueId");
                    if (ids.Count + uniqueIds.Count == 0)
                        errors.Add(Error("XDSStoredQueryParamNumber", "$XDSDocumentEntryEntryUUID or $XDSDocumentEntryUniqueId is required", GetDocuments));
                    hits = Entries().Where(e => ids.Contains((string)e.Attribute("id")) || uniqueIds.Contains(UniqueId(e)));
                    break;
                default:
                    errors.Add(Error("XDSUnknownStoredQuery", "unknown stored query", (string)query?.Attribute("id")));
                    break;
            }
            var objectRefs = (string)request.Element(Query + "ResponseOption")?.Attribute("returnType") == "ObjectRef";
            var list = hits.Select(e => objectRefs ? new XElement(Rim + "ObjectRef", new XAttribute("id", (string)e.Attribute("id"))) : e).ToList();
            var answer = RegistryResponse(Query + "AdhocQueryResponse", errors.Count == 0, errors);
            answer.SetAttributeValue("totalResultCount", list.Count);
            answer.Add(new XElement(Rim + "RegistryObjectList", list));
            return answer;
        }

        /// <summary>ITI-57: each ExtrinsicObject is a new version of the Approved entry its lid names; that one is Deprecated.</summary>
        private bool Update(XElement request, List<XElement> errors)
        {
            var entries = Entries().ToList();
            // The first PreviousVersion found anywhere in the request is checked against every
            // entry, and a request without one is accepted. In ITI-57 each entry's HasMember
            // association carries its own PreviousVersion slot, and that slot is required.
            var previous = request.Descendants(Rim + "Slot").Where(s => (string)s.Attribute("name") == "PreviousVersion").SelectMany(s => s.Descendants(Rim + "Value")).Select(v => v.Value).FirstOrDefault();
            var updates = new List<(XElement, XElement)>();
            foreach (var entry in request.Descendants(Rim + "ExtrinsicObject"))
            {
                var lid = (string)entry.Attribute("lid");
                var current = entries.FirstOrDefault(e => ((string)e.Attribute("lid") ?? (string)e.Attribute("id")) == lid && (string)e.Attribute("status") == Status + "Approved");
                var version = (string)current?.Element(Rim + "VersionInfo")?.Attribute("versionName") ?? "1";
                if (current == null)
                    errors.Add(Error("XDSMetadataUpdateError", "no Approved DocumentEntry with this logical id", lid));
                else if (previous != null && previous != version)
                    errors.Add(Error("XDSMetadataVersionError", $"PreviousVersion {previous} is not the current version {version}", lid));
                else
                    updates.Add((current, entry));
            }
            if (errors.Count > 0 || updates.Count == 0)
                return errors.Count == 0;

            foreach (var (current, entry) in updates)
            {
                current.SetAttributeValue("status", Status + "Deprecated");
                current.Save(FilePath("entries", (string)current.Attribute("id") + ".xml"));
                var version = int.Parse((string)current.Element(Rim + "VersionInfo")?.Attribute("versionName") ?? "1") + 1;
                entry.SetAttributeValue("status", Status + "Approved");
                entry.Elements(Rim + "VersionInfo").Remove();
                entry.Add(new XElement(Rim + "VersionInfo", new XAttribute("versionName", version)));
                entry.Save(FilePath("entries", (string)entry.Attribute("id") + ".xml"));
            }
            return true;
        }

        private IEnumerable<XElement> Entries() =>
            Directory.Exists(System.IO.Path.Combine(DataFolder, "entries"))
                ? Directory.GetFiles(System.IO.Path.Combine(DataFolder, "entries"), "*.xml").Select(f => XElement.Load(f))
                : new XElement[0];

        private static string UniqueId(XElement entry) =>
            (string)entry.Elements(Rim + "ExternalIdentifier").FirstOrDefault(x => (string)x.Attribute("identificationScheme") == UniqueIdScheme)?.Attribute("value");

        private string FilePath(string kind, string name)
        {
            var folder = System.IO.Path.Combine(DataFolder, kind);
            Directory.CreateDirectory(folder);
            return System.IO.Path.Combine(folder, string.Concat(name.Select(c => System.IO.Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c)));
        }

        private static XElement Slot(string name, string value) =>
            new XElement(Rim + "Slot", new XAttribute("name", name), new XElement(Rim + "ValueList", new XElement(Rim + "Value", value)));

        private static XElement Error(string code, string context, string location) =>
            new XElement(Rs + "RegistryError", new XAttribute("errorCode", code), new XAttribute("codeContext", context),
                new XAttribute("location", location ?? ""), new XAttribute("severity", "urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error"));

        private static XElement RegistryResponse(XName name, bool success, List<XElement> errors) =>
            RegistryResponse(name, success ? "Success" : "Failure", errors);

        private static XElement RegistryResponse(XName name, string status, List<XElement> errors) =>
            new XElement(name, new XAttribute("status", Response + status),
                errors.Count == 0 ? null : new XElement(Rs + "RegistryErrorList", new XAttribute("highestSeverity", "urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error"), errors));

        /// <summary>The root part of an MTOM (multipart/related) message with each xop:Include replaced by its part, as base64.</summary>
        private static string Unpack(byte[] body, string contentType)
        {
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            // Mono's MTOM writer puts the MIME headers (and the boundary) at the top of the body.
            var boundary = Regex.Match(contentType + "\n" + text.Substring(0, Math.Min(text.Length, 1000)), "boundary=\"?([^\";\r\n]+)\"?").Groups[1].Value;
            var parts = text.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--"))
                .Select(p => p.Substring(p.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4).TrimEnd('\r', '\n'))
                .ToList();
            var ids = text.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--"))
                .Select(p => Regex.Match(p, "Content-ID:\\s*<([^>]+)>", RegexOptions.IgnoreCase).Groups[1].Value).ToList();
            var root = Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(parts[0]));
            return Regex.Replace(root, "<(\\w+:)?Include[^>]*href=\"cid:([^\"]+)\"[^>]*?(/>|>\\s*</(\\w+:)?Include>)", m =>
                Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(parts[ids.IndexOf(Uri.UnescapeDataString(m.Groups[2].Value))])));
        }
    }
}
