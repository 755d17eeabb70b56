/*
 * Checks two TelriVia helpers directly, with no running process. One converts an XDS.b
 * RegistryErrorList into one DTO per error. The other signs a CDA document with an enveloped XML
 * signature that only the unchanged document passes.
 */
using System.IO;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Pelneto.JaldenoClient;
using PrijavaZarazneBolesti.XDSbRepository;
using Xunit;

namespace TelriVia.Tests
{
  public class RuleTests
  {
    [Fact]
    public void RegistryErrorListBecomesOneDtoPerErrorWithEachFieldInItsPlace()
    {
      // The root attribute lets XmlSerializer read a RetrieveDocumentSetResponse element in the
      // xds-b namespace as RetrieveDocumentSetResponseType.
      var response = (RetrieveDocumentSetResponseType)new XmlSerializer(typeof(RetrieveDocumentSetResponseType), new XmlRootAttribute("RetrieveDocumentSetResponse") { Namespace = "urn:ihe:iti:xds-b:2007" })
        .Deserialize(new StringReader("<RetrieveDocumentSetResponse xmlns=\"urn:ihe:iti:xds-b:2007\"><RegistryResponse xmlns=\"urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0\" status=\"urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Failure\">"
          + "<RegistryErrorList highestSeverity=\"urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error\"><RegistryError errorCode=\"XDSMissingDocument\" codeContext=\"no such document\" location=\"1.2.3.4\" severity=\"urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error\">detail</RegistryError>"
          + "<RegistryError errorCode=\"XDSRepositoryError\"/></RegistryErrorList></RegistryResponse></RetrieveDocumentSetResponse>"));

      // The first error sets every attribute plus text content, and the second sets only
      // errorCode.
      var errors = JaldenoReponseConverter.FromRegistryErrorList1(response.RegistryResponse.RegistryErrorList);

      Assert.Equal(2, errors.Count);
      Assert.Equal("XDSMissingDocument", errors[0].ErrorCode);
      // The element's text content becomes Value.
      Assert.Equal("detail", errors[0].Value);
      Assert.Equal("1.2.3.4", errors[0].Location);
      Assert.Equal("no such document", errors[0].CodeContext);
      Assert.Equal("urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error", errors[0].Severity);
      // An attribute left out comes back as an empty string, not null.
      Assert.Equal("", errors[1].Location);
      // A null list and a list with no errors both give an empty result.
      Assert.Empty(JaldenoReponseConverter.FromRegistryErrorList1(null));
      Assert.Empty(JaldenoReponseConverter.FromRegistryErrorList1(new RegistryErrorList()));
    }

    [Fact]
    public void SignedCdaCarriesAnEnvelopedSignatureThatOnlyTheUntouchedDocumentPasses()
    {
      var certificate = global::Tests.Shared.TestCertificate.Install("CN=Test Potpis, SERIALNUMBER=12345678901");
      var signed = Utility.SignCDAMessage(Xml.Cda, certificate);

      // PreserveWhitespace keeps the bytes exactly as signed; dropping whitespace could change the
      // digest and fail the check.
      var document = new XmlDocument { PreserveWhitespace = true };
      document.LoadXml(Encoding.UTF8.GetString(signed));
      Assert.Equal("Prijava zarazne bolesti", document.DocumentElement["title"].InnerText);
      var signature = new SignedXml(document);
      signature.LoadXml((XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
      // CheckSignature(certificate, true) checks the signature value against that certificate
      // only, without a chain check.
      Assert.True(signature.CheckSignature(certificate, true));

      // Changing the title after signing must make the same check fail, which shows the signature
      // covers the document body.
      document.DocumentElement["title"].InnerText = "Izmijenjeno";
      signature = new SignedXml(document);
      signature.LoadXml((XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
      Assert.False(signature.CheckSignature(certificate, true));
    }
  }
}
