using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Xml;
using Pelneto.CezihSupport;
using Pelneto.Log;
using Newtonsoft.Json;

namespace Pelneto.JaldenoClient
{
    public static class Utility
    {
        /// <summary>
        /// The CDA document with an enveloped XmlDsig signature of the whole document by the
        /// certificate's key (TorneVan's XmlSignature), as UTF-8 bytes for the ITI-41 Document.
        /// </summary>
        public static byte[] SignCDAMessage(string messageCDA, X509Certificate2 certificate)
        {
            var cda = new XmlDocument { PreserveWhitespace = true };
            cda.LoadXml(messageCDA);
            var signed = new XmlSignature(new NullLogger()).SignXML(cda, certificate, null, null, SmartCardType.None);
            return Encoding.UTF8.GetBytes(signed.OuterXml);
        }

        /// <summary>
        /// The SOAP fault's code, subcode, reason and detail (as XML) in one JSON text.
        /// </summary>
        public static string SerializeFaultException(FaultException fe)
        {
            var fault = fe.CreateMessageFault();
            string detail = null;
            if (fault.HasDetail)
            {
                using (var reader = fault.GetReaderAtDetailContents())
                {
                    detail = reader.ReadOuterXml();
                }
            }
            return JsonConvert.SerializeObject(new
            {
                Code = fe.Code?.Name,
                SubCode = fe.Code?.SubCode?.Name,
                Reason = fe.Reason?.ToString(),
                Detail = detail
            });
        }
    }
}
