/*
 * Runs one TelriVia process per ITI request type and checks the answer it publishes. Job sends a
 * single typed request and reads the first answer with its type. It then quits the process and
 * waits for exit code 0 before checking the answer's fields. Each test differs only in the request
 * type, its body built from the Xml constants, and the expected answer type. Every answer must
 * carry the request's ServerId, the station id, an empty RegistryResponseJson and an error text.
 */
using Xunit;

namespace TelriVia.Tests
{
  /// <summary>
  /// Each ITI request sent over RabbitMQ is answered on from_user-USER with its response type.
  /// Under Mono the XDS.b clients get no binding from TelriVia.exe.config (Mono's CustomBinding(name)
  /// reads no configuration; README), so after its three attempts TelriVia answers with the error.
  /// </summary>
  public class JobTests
  {
    private static Newtonsoft.Json.Linq.JObject Job(string type, object request, string answerType)
    {
      using (var run = new TelriViaRun())
      {
        run.Start();
        // The message type is the request's type name prefixed with Pelneto.Jaldeno.
        run.Send("Pelneto.Jaldeno." + type, request);
        var (gotType, answer) = run.Answer();
        // The quit is sent only after the answer is read, so the process has finished the job
        // before it is told to stop.
        run.Send("Pelneto.Rabbit.ActionRequest", new { ServerId = "q", Action = "Quit", Data = "0", UserId = run.UserId });
        var (code, output) = run.Exit();
        Assert.True(code == 0, output);
        // The answer type checks run after Exit, so the process has already ended whether or not
        // they pass.
        Assert.Equal(answerType, gotType);
        Assert.Equal("srv-1", (string)answer["ServerId"]);
        Assert.Equal("station-1", (string)answer["StationId"]);
        // An empty RegistryResponseJson together with an error text is the failed-answer shape
        // this class expects.
        Assert.Equal("", (string)answer["RegistryResponseJson"]);
        Assert.Contains("Object reference", (string)answer["Error"]);
        return answer;
      }
    }

    [Fact]
    public void StoredQueryIsAnsweredWithAnAdhocQueryResponse()
    {
      Job("JaldenoITI18Request", new { ServerId = "srv-1", SignerMbo = "1", MessageITI18 = Xml.AdhocQuery }, "JaldenoAdhocQueryResponse");
    }

    [Fact]
    public void ProvideAndRegisterIsAnsweredWithAClientResponse()
    {
      Job("JaldenoITI41Request", new { ServerId = "srv-1", SignerMbo = "1", MessageITI41 = Xml.ProvideAndRegister, MessageCDA = Xml.Cda, DocumentEntryUUID = "d1" }, "JaldenoClientResponse");
    }

    [Fact]
    public void RetrieveIsAnsweredWithAClientResponse()
    {
      Job("JaldenoITI43Request", new { ServerId = "srv-1", SignerMbo = "1", MessageITI43 = Xml.DocumentRequest }, "JaldenoClientResponse");
    }

    [Fact]
    public void UpdateIsAnsweredWithAClientResponse()
    {
      Job("JaldenoITI57Request", new { ServerId = "srv-1", SignerMbo = "1", MessageITI57 = Xml.SubmitObjects }, "JaldenoClientResponse");
    }
  }

  /// <summary>
  /// Minimal XML bodies for the requests. Their identifiers and codes are used as written, and Rim
  /// is the shared regrep rim namespace.
  /// </summary>
  internal static class Xml
  {
    public const string Rim = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0";
    /// <summary>
    /// The ampersands inside the patient id value are escaped as &amp;amp; so the string stays
    /// well-formed XML.
    /// </summary>
    public const string AdhocQuery = "<AdhocQueryRequest xmlns=\"urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0\" xmlns:rim=\"" + Rim + "\"><ResponseOption returnType=\"LeafClass\"/>"
      + "<rim:AdhocQuery id=\"urn:uuid:14d4debf-8f97-4251-9a74-a90016b0af0d\"><rim:Slot name=\"$XDSDocumentEntryPatientId\"><rim:ValueList><rim:Value>'P1^^^&amp;2.16.840.1.113883.2.7.50.2.1&amp;ISO'</rim:Value></rim:ValueList></rim:Slot></rim:AdhocQuery></AdhocQueryRequest>";
    public const string SubmitObjects = "<lcm:SubmitObjectsRequest xmlns:lcm=\"urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0\" xmlns:rim=\"" + Rim + "\"><rim:RegistryObjectList>"
      + "<rim:ExtrinsicObject id=\"urn:uuid:d1\" mimeType=\"text/xml\" objectType=\"urn:uuid:7edca82f-054d-47f2-a032-9b2a5b5186c1\"/></rim:RegistryObjectList></lcm:SubmitObjectsRequest>";
    /// <summary>
    /// The ExtrinsicObject id ends in d1, the same value the ITI41 test sends as DocumentEntryUUID.
    /// </summary>
    public const string ProvideAndRegister = "<ProvideAndRegisterDocumentSetRequestType><SubmitObjectsRequest xmlns=\"urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0\" xmlns:rim=\"" + Rim + "\">"
      + "<rim:RegistryObjectList><rim:ExtrinsicObject id=\"urn:uuid:d1\" mimeType=\"text/xml\"/></rim:RegistryObjectList></SubmitObjectsRequest></ProvideAndRegisterDocumentSetRequestType>";
    public const string DocumentRequest = "<RetrieveDocumentSetRequestTypeDocumentRequest><RepositoryUniqueId xmlns=\"urn:ihe:iti:xds-b:2007\">1.2.3</RepositoryUniqueId>"
      + "<DocumentUniqueId xmlns=\"urn:ihe:iti:xds-b:2007\">1.2.3.4</DocumentUniqueId></RetrieveDocumentSetRequestTypeDocumentRequest>";
    /// <summary>
    /// RuleTests also signs this document and reads its title element, so the title must stay a
    /// direct child of the root.
    /// </summary>
    public const string Cda = "<ClinicalDocument xmlns=\"urn:hl7-org:v3\"><id root=\"1.2.3.4\"/><title>Prijava zarazne bolesti</title></ClinicalDocument>";
  }
}
