#pragma warning disable 1591

namespace ServiceReference1 {
    
    
    /// <summary>
    /// Class <c>InfoOthersClient</c> implements a simple client for the <see cref="IInfoOthers"/> service.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class InfoOthersClient : System.ServiceModel.ClientBase<IInfoOthers>, IInfoOthers {
        /// <summary>
        /// Enumeration <c>EndpointConfiguration</c> defines values used to supply the endpoint configuration 
        /// for the <c>SvcUtil</c> client.
        /// </summary>
        public enum EndpointConfiguration {
            
            WSHttpBinding_IInfoOthers,
            
            BasicHttpBinding_IInfoOthers,
        }
        
        public InfoOthersClient(InfoOthersClient.EndpointConfiguration endpointConfiguration) : 
                base(InfoOthersClient.GetBindingForEndpoint(endpointConfiguration), InfoOthersClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public InfoOthersClient(InfoOthersClient.EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(InfoOthersClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public InfoOthersClient(InfoOthersClient.EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(InfoOthersClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public InfoOthersClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<OsigStatus> DohvatiOthersAsync(string osiguravateljsifra, string pacijentoib) {
            return base.Channel.DohvatiOthersAsync(osiguravateljsifra, pacijentoib);
        }

        public System.Threading.Tasks.Task<OsigStatus> DohvatiOthersNaDanAsync(string osiguravateljsifra, string pacijentoib, System.DateTime dan) {
            return base.Channel.DohvatiOthersNaDanAsync(osiguravateljsifra, pacijentoib, dan);
        }

        public System.Threading.Tasks.Task<AutStatus> AutorizacijaOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string ustanovasifra) {
            return base.Channel.AutorizacijaOthersAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, ustanovasifra);
        }

        public System.Threading.Tasks.Task<AutStatus> AutorizacijaOthersPharmacyAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string recsb, string erecid, string ustanovasifra) {
            return base.Channel.AutorizacijaOthersPharmacyAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, recsb, erecid, ustanovasifra);
        }

        public System.Threading.Tasks.Task<StornoStatus> StornoOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string autkod) {
            return base.Channel.StornoOthersAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, autkod);
        }

        /// <summary>
        /// Asynchronously open the underlying communication channel.
        /// </summary>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <summary>
        /// Asynchronously close the underlying communication channel.
        /// </summary>
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(InfoOthersClient.EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == InfoOthersClient.EndpointConfiguration.WSHttpBinding_IInfoOthers)) {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = ((long)(2147483647L));
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
                result.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
                result.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Certificate;
                return result;
            }
            if ((endpointConfiguration == InfoOthersClient.EndpointConfiguration.BasicHttpBinding_IInfoOthers)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = ((long)(2147483647L));
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                result.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(InfoOthersClient.EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == InfoOthersClient.EndpointConfiguration.WSHttpBinding_IInfoOthers)) {
                return new System.ServiceModel.EndpointAddress("https://servistest.hzzo.hr/InfoOthers/InfoOthers.svc");
            }
            if ((endpointConfiguration == InfoOthersClient.EndpointConfiguration.BasicHttpBinding_IInfoOthers)) {
                return new System.ServiceModel.EndpointAddress("https://servistest.hzzo.hr/InfoOthers/InfoOthers.svc/s11");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
    }
}
#pragma warning restore 1591
