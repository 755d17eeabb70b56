/*
 * Builds the WCF CustomBinding for signed SOAP 1.2 calls: message-level mutual-certificate
 * security over text encoding and an HTTPS transport that demands a client certificate. The caller
 * supplies the three timeouts, and every call returns a new binding.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Pelneto.Cezih
{
    public static class ConnectionHelper
    {
        public static CustomBinding CreateCustomBinding(TimeSpan openTimeout,
                                                        TimeSpan sendTimeout,
                                                        TimeSpan closeTimeout)
        {
            CustomBinding binding = new CustomBinding()
            {
                OpenTimeout = openTimeout,
                SendTimeout = sendTimeout,
                CloseTimeout = closeTimeout
            };
            TextMessageEncodingBindingElement tmebe = new TextMessageEncodingBindingElement()
            {
                MessageVersion = MessageVersion.Soap12
            };
            HttpsTransportBindingElement httpsTransport = new HttpsTransportBindingElement()
            {
                UseDefaultWebProxy = false,
                RequireClientCertificate = true,
                MaxReceivedMessageSize = 10485760
            };
            SecurityBindingElement mutualCertificate = SecurityBindingElement.CreateMutualCertificateBindingElement(MessageSecurityVersion.WSSecurity10WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10);
            mutualCertificate.EnableUnsecuredResponse = true;
            mutualCertificate.IncludeTimestamp = false;
            // Uses CustomIdentitiyVerifier in place of the framework's default identity check.
            mutualCertificate.LocalClientSettings.IdentityVerifier = new CustomIdentitiyVerifier();
          
            // Order matters: WCF expects the security element above the encoder and the transport
            // element last, so changing the Add order breaks channel construction.
            binding.Elements.Add(mutualCertificate);
            binding.Elements.Add(tmebe);
            binding.Elements.Add(httpsTransport);
                        
            return binding;
        }
    }
}
