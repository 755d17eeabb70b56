namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public partial class CEZDLIHWSSoapClient : System.ServiceModel.ClientBase<CEZDLIHWSSoap>, CEZDLIHWSSoap {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public CEZDLIHWSSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(CEZDLIHWSSoapClient.GetBindingForEndpoint(endpointConfiguration), CEZDLIHWSSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public CEZDLIHWSSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(CEZDLIHWSSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public CEZDLIHWSSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(CEZDLIHWSSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public CEZDLIHWSSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PreuzimanjePlanaImunizacijeResponse> CEZDLIHWSSoap.PreuzimanjePlanaImunizacijeAsync(PreuzimanjePlanaImunizacijeRequest request) {
            return base.Channel.PreuzimanjePlanaImunizacijeAsync(request);
        }
        
        public System.Threading.Tasks.Task<PreuzimanjePlanaImunizacijeResponse> PreuzimanjePlanaImunizacijeAsync(PreuzimanjePlanaImunizacijePreuzimanjePlanaImunizacijeRequest PreuzimanjePlanaImunizacijeRequest1) {
            PreuzimanjePlanaImunizacijeRequest inValue = new PreuzimanjePlanaImunizacijeRequest();
            inValue.PreuzimanjePlanaImunizacijeRequest1 = PreuzimanjePlanaImunizacijeRequest1;
            return ((CEZDLIHWSSoap)(this)).PreuzimanjePlanaImunizacijeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjePlanaImunizacijeResponse> CEZDLIHWSSoap.SlanjePlanaImunizacijeAsync(SlanjePlanaImunizacijeRequest request) {
            return base.Channel.SlanjePlanaImunizacijeAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjePlanaImunizacijeResponse> SlanjePlanaImunizacijeAsync(SlanjePlanaImunizacijeSlanjePlanaImunizacijeRequest SlanjePlanaImunizacijeRequest1) {
            SlanjePlanaImunizacijeRequest inValue = new SlanjePlanaImunizacijeRequest();
            inValue.SlanjePlanaImunizacijeRequest1 = SlanjePlanaImunizacijeRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjePlanaImunizacijeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjeNarudzbenicaResponse> CEZDLIHWSSoap.SlanjeNarudzbenicaAsync(SlanjeNarudzbenicaRequest request) {
            return base.Channel.SlanjeNarudzbenicaAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjeNarudzbenicaResponse> SlanjeNarudzbenicaAsync(SlanjeNarudzbenicaSlanjeNarudzbenicaRequest SlanjeNarudzbenicaRequest1) {
            SlanjeNarudzbenicaRequest inValue = new SlanjeNarudzbenicaRequest();
            inValue.SlanjeNarudzbenicaRequest1 = SlanjeNarudzbenicaRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjeNarudzbenicaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PreuzimanjeOtpremniceResponse> CEZDLIHWSSoap.PreuzimanjeOtpremniceAsync(PreuzimanjeOtpremniceRequest request) {
            return base.Channel.PreuzimanjeOtpremniceAsync(request);
        }
        
        public System.Threading.Tasks.Task<PreuzimanjeOtpremniceResponse> PreuzimanjeOtpremniceAsync(PreuzimanjeOtpremnicePreuzimanjeOtpremniceRequest PreuzimanjeOtpremniceRequest1) {
            PreuzimanjeOtpremniceRequest inValue = new PreuzimanjeOtpremniceRequest();
            inValue.PreuzimanjeOtpremniceRequest1 = PreuzimanjeOtpremniceRequest1;
            return ((CEZDLIHWSSoap)(this)).PreuzimanjeOtpremniceAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjePrimkeResponse> CEZDLIHWSSoap.SlanjePrimkeAsync(SlanjePrimkeRequest request) {
            return base.Channel.SlanjePrimkeAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjePrimkeResponse> SlanjePrimkeAsync(SlanjePrimkeSlanjePrimkeRequest SlanjePrimkeRequest1) {
            SlanjePrimkeRequest inValue = new SlanjePrimkeRequest();
            inValue.SlanjePrimkeRequest1 = SlanjePrimkeRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjePrimkeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ObavijestOPovratuOtpisuCjepivaResponse> CEZDLIHWSSoap.ObavijestOPovratuOtpisuCjepivaAsync(ObavijestOPovratuOtpisuCjepivaRequest request) {
            return base.Channel.ObavijestOPovratuOtpisuCjepivaAsync(request);
        }
        
        public System.Threading.Tasks.Task<ObavijestOPovratuOtpisuCjepivaResponse> ObavijestOPovratuOtpisuCjepivaAsync(ObavijestOPovratuOtpisuCjepivaObavijestOPovratuOtpisuCjepivaRequest ObavijestOPovratuOtpisuCjepivaRequest1) {
            ObavijestOPovratuOtpisuCjepivaRequest inValue = new ObavijestOPovratuOtpisuCjepivaRequest();
            inValue.ObavijestOPovratuOtpisuCjepivaRequest1 = ObavijestOPovratuOtpisuCjepivaRequest1;
            return ((CEZDLIHWSSoap)(this)).ObavijestOPovratuOtpisuCjepivaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjeOtpremniceResponse> CEZDLIHWSSoap.SlanjeOtpremniceAsync(SlanjeOtpremniceRequest request) {
            return base.Channel.SlanjeOtpremniceAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjeOtpremniceResponse> SlanjeOtpremniceAsync(SlanjeOtpremniceSlanjeOtpremniceRequest SlanjeOtpremniceRequest1) {
            SlanjeOtpremniceRequest inValue = new SlanjeOtpremniceRequest();
            inValue.SlanjeOtpremniceRequest1 = SlanjeOtpremniceRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjeOtpremniceAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ObavijestONedolazakNaCijepljenjeResponse> CEZDLIHWSSoap.ObavijestONedolazakNaCijepljenjeAsync(ObavijestONedolazakNaCijepljenjeRequest request) {
            return base.Channel.ObavijestONedolazakNaCijepljenjeAsync(request);
        }
        
        public System.Threading.Tasks.Task<ObavijestONedolazakNaCijepljenjeResponse> ObavijestONedolazakNaCijepljenjeAsync(ObavijestONedolazakNaCijepljenjeObavijestONedolazakNaCijepljenjeRequest ObavijestONedolazakNaCijepljenjeRequest1) {
            ObavijestONedolazakNaCijepljenjeRequest inValue = new ObavijestONedolazakNaCijepljenjeRequest();
            inValue.ObavijestONedolazakNaCijepljenjeRequest1 = ObavijestONedolazakNaCijepljenjeRequest1;
            return ((CEZDLIHWSSoap)(this)).ObavijestONedolazakNaCijepljenjeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ObavijestOCijepljenjeResponse> CEZDLIHWSSoap.ObavijestOCijepljenjeAsync(ObavijestOCijepljenjeRequest request) {
            return base.Channel.ObavijestOCijepljenjeAsync(request);
        }
        
        public System.Threading.Tasks.Task<ObavijestOCijepljenjeResponse> ObavijestOCijepljenjeAsync(ObavijestOCijepljenjeObavijestOCijepljenjeRequest ObavijestOCijepljenjeRequest1) {
            ObavijestOCijepljenjeRequest inValue = new ObavijestOCijepljenjeRequest();
            inValue.ObavijestOCijepljenjeRequest1 = ObavijestOCijepljenjeRequest1;
            return ((CEZDLIHWSSoap)(this)).ObavijestOCijepljenjeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<OtkazivanjeObavijestOCijepljenjeResponse> CEZDLIHWSSoap.OtkazivanjeObavijestOCijepljenjeAsync(OtkazivanjeObavijestOCijepljenjeRequest request) {
            return base.Channel.OtkazivanjeObavijestOCijepljenjeAsync(request);
        }
        
        public System.Threading.Tasks.Task<OtkazivanjeObavijestOCijepljenjeResponse> OtkazivanjeObavijestOCijepljenjeAsync(OtkazivanjeObavijestOCijepljenjeOtkazivanjeObavijestOCijepljenjeRequest OtkazivanjeObavijestOCijepljenjeRequest1) {
            OtkazivanjeObavijestOCijepljenjeRequest inValue = new OtkazivanjeObavijestOCijepljenjeRequest();
            inValue.OtkazivanjeObavijestOCijepljenjeRequest1 = OtkazivanjeObavijestOCijepljenjeRequest1;
            return ((CEZDLIHWSSoap)(this)).OtkazivanjeObavijestOCijepljenjeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaNuspojaveCijepljenjaResponse> CEZDLIHWSSoap.PrijavaNuspojaveCijepljenjaAsync(PrijavaNuspojaveCijepljenjaRequest request) {
            return base.Channel.PrijavaNuspojaveCijepljenjaAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaNuspojaveCijepljenjaResponse> PrijavaNuspojaveCijepljenjaAsync(PrijavaNuspojaveCijepljenjaPrijavaNuspojaveCijepljenjaRequest PrijavaNuspojaveCijepljenjaRequest1) {
            PrijavaNuspojaveCijepljenjaRequest inValue = new PrijavaNuspojaveCijepljenjaRequest();
            inValue.PrijavaNuspojaveCijepljenjaRequest1 = PrijavaNuspojaveCijepljenjaRequest1;
            return ((CEZDLIHWSSoap)(this)).PrijavaNuspojaveCijepljenjaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpitOCijepnomKartonuOsobeResponse> CEZDLIHWSSoap.UpitOCijepnomKartonuOsobeAsync(UpitOCijepnomKartonuOsobeRequest request) {
            return base.Channel.UpitOCijepnomKartonuOsobeAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpitOCijepnomKartonuOsobeResponse> UpitOCijepnomKartonuOsobeAsync(UpitOCijepnomKartonuOsobeUpitOCijepnomKartonuOsobeRequest UpitOCijepnomKartonuOsobeRequest1) {
            UpitOCijepnomKartonuOsobeRequest inValue = new UpitOCijepnomKartonuOsobeRequest();
            inValue.UpitOCijepnomKartonuOsobeRequest1 = UpitOCijepnomKartonuOsobeRequest1;
            return ((CEZDLIHWSSoap)(this)).UpitOCijepnomKartonuOsobeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PreuzimanjeZipResponse> CEZDLIHWSSoap.PreuzimanjeZipAsync(PreuzimanjeZipRequest request) {
            return base.Channel.PreuzimanjeZipAsync(request);
        }
        
        public System.Threading.Tasks.Task<PreuzimanjeZipResponse> PreuzimanjeZipAsync(PreuzimanjeZipPreuzimanjeZipRequest PreuzimanjeZipRequest1) {
            PreuzimanjeZipRequest inValue = new PreuzimanjeZipRequest();
            inValue.PreuzimanjeZipRequest1 = PreuzimanjeZipRequest1;
            return ((CEZDLIHWSSoap)(this)).PreuzimanjeZipAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjeZipResponse> CEZDLIHWSSoap.SlanjeZipAsync(SlanjeZipRequest request) {
            return base.Channel.SlanjeZipAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjeZipResponse> SlanjeZipAsync(SlanjeZipSlanjeZipRequest SlanjeZipRequest1) {
            SlanjeZipRequest inValue = new SlanjeZipRequest();
            inValue.SlanjeZipRequest1 = SlanjeZipRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjeZipAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SlanjeLagerResponse> CEZDLIHWSSoap.SlanjeLagerAsync(SlanjeLagerRequest request) {
            return base.Channel.SlanjeLagerAsync(request);
        }
        
        public System.Threading.Tasks.Task<SlanjeLagerResponse> SlanjeLagerAsync(SlanjeLagerSlanjeLagerRequest SlanjeLagerRequest1) {
            SlanjeLagerRequest inValue = new SlanjeLagerRequest();
            inValue.SlanjeLagerRequest1 = SlanjeLagerRequest1;
            return ((CEZDLIHWSSoap)(this)).SlanjeLagerAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<StatusLijecenjaPacijentaResponseStatusLijecenjaPacijentaResult> StatusLijecenjaPacijentaAsync(StatusLijecenjaPacijentaZahtjevZaStatusLijecenjaPacijenta ZahtjevZaStatusLijecenjaPacijenta) {
            return base.Channel.StatusLijecenjaPacijentaAsync(ZahtjevZaStatusLijecenjaPacijenta);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZainteresiranihResponse> CEZDLIHWSSoap.PrijavaZainteresiranihAsync(PrijavaZainteresiranihRequest request) {
            return base.Channel.PrijavaZainteresiranihAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZainteresiranihResponse> PrijavaZainteresiranihAsync(PrijavaZainteresiranihPrijavaZainteresiranihRequest PrijavaZainteresiranihRequest1) {
            PrijavaZainteresiranihRequest inValue = new PrijavaZainteresiranihRequest();
            inValue.PrijavaZainteresiranihRequest1 = PrijavaZainteresiranihRequest1;
            return ((CEZDLIHWSSoap)(this)).PrijavaZainteresiranihAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<OtkazivanjePrijavaZainteresiranihResponse> CEZDLIHWSSoap.OtkazivanjePrijavaZainteresiranihAsync(OtkazivanjePrijavaZainteresiranihRequest request) {
            return base.Channel.OtkazivanjePrijavaZainteresiranihAsync(request);
        }
        
        public System.Threading.Tasks.Task<OtkazivanjePrijavaZainteresiranihResponse> OtkazivanjePrijavaZainteresiranihAsync(OtkazivanjePrijavaZainteresiranihOtkazivanjePrijavaZainteresiranihRequest OtkazivanjePrijavaZainteresiranihRequest1) {
            OtkazivanjePrijavaZainteresiranihRequest inValue = new OtkazivanjePrijavaZainteresiranihRequest();
            inValue.OtkazivanjePrijavaZainteresiranihRequest1 = OtkazivanjePrijavaZainteresiranihRequest1;
            return ((CEZDLIHWSSoap)(this)).OtkazivanjePrijavaZainteresiranihAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PreuzimanjePrijavaZainteresiranihResponse> CEZDLIHWSSoap.PreuzimanjePrijavaZainteresiranihAsync(PreuzimanjePrijavaZainteresiranihRequest request) {
            return base.Channel.PreuzimanjePrijavaZainteresiranihAsync(request);
        }
        
        public System.Threading.Tasks.Task<PreuzimanjePrijavaZainteresiranihResponse> PreuzimanjePrijavaZainteresiranihAsync(PreuzimanjePrijavaZainteresiranihPreuzimanjePrijavaZainteresiranihRequest PreuzimanjePrijavaZainteresiranihRequest1) {
            PreuzimanjePrijavaZainteresiranihRequest inValue = new PreuzimanjePrijavaZainteresiranihRequest();
            inValue.PreuzimanjePrijavaZainteresiranihRequest1 = PreuzimanjePrijavaZainteresiranihRequest1;
            return ((CEZDLIHWSSoap)(this)).PreuzimanjePrijavaZainteresiranihAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.CEZDLIHWSSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.CEZDLIHWSSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.CEZDLIHWSSoap)) {
                return new System.ServiceModel.EndpointAddress("http://127.0.0.1:84/WebServices/CEZDLIHWS.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.CEZDLIHWSSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://127.0.0.1:84/WebServices/CEZDLIHWS.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            CEZDLIHWSSoap,
            
            CEZDLIHWSSoap12,
        }
    }
}
