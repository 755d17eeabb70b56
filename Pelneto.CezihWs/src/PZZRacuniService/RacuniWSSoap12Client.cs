namespace PZZRacuniService {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RacuniWSSoap12Client : System.ServiceModel.ClientBase<RacuniWSSoap12>, RacuniWSSoap12 {
        
        public RacuniWSSoap12Client() {
        }
        
        public RacuniWSSoap12Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RacuniWSSoap12Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RacuniWSSoap12Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RacuniWSSoap12Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZaprimanjeRacunaResponse RacuniWSSoap12.ZaprimanjeRacuna(ZaprimanjeRacunaRequest request) {
            return base.Channel.ZaprimanjeRacuna(request);
        }
        
        public byte[] ZaprimanjeRacuna(byte[] jsonZahtjev) {
            ZaprimanjeRacunaRequest inValue = new ZaprimanjeRacunaRequest();
            inValue.Body = new ZaprimanjeRacunaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            ZaprimanjeRacunaResponse retVal = ((RacuniWSSoap12)(this)).ZaprimanjeRacuna(inValue);
            return retVal.Body.ZaprimanjeRacunaResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ZaprimanjeRacunaResponse> RacuniWSSoap12.ZaprimanjeRacunaAsync(ZaprimanjeRacunaRequest request) {
            return base.Channel.ZaprimanjeRacunaAsync(request);
        }
        
        public System.Threading.Tasks.Task<ZaprimanjeRacunaResponse> ZaprimanjeRacunaAsync(byte[] jsonZahtjev) {
            ZaprimanjeRacunaRequest inValue = new ZaprimanjeRacunaRequest();
            inValue.Body = new ZaprimanjeRacunaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            return ((RacuniWSSoap12)(this)).ZaprimanjeRacunaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusRacunaResponse RacuniWSSoap12.StatusRacuna(StatusRacunaRequest request) {
            return base.Channel.StatusRacuna(request);
        }
        
        public byte[] StatusRacuna(string sifraUstanove) {
            StatusRacunaRequest inValue = new StatusRacunaRequest();
            inValue.Body = new StatusRacunaRequestBody();
            inValue.Body.sifraUstanove = sifraUstanove;
            StatusRacunaResponse retVal = ((RacuniWSSoap12)(this)).StatusRacuna(inValue);
            return retVal.Body.StatusRacunaResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<StatusRacunaResponse> RacuniWSSoap12.StatusRacunaAsync(StatusRacunaRequest request) {
            return base.Channel.StatusRacunaAsync(request);
        }
        
        public System.Threading.Tasks.Task<StatusRacunaResponse> StatusRacunaAsync(string sifraUstanove) {
            StatusRacunaRequest inValue = new StatusRacunaRequest();
            inValue.Body = new StatusRacunaRequestBody();
            inValue.Body.sifraUstanove = sifraUstanove;
            return ((RacuniWSSoap12)(this)).StatusRacunaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZaprimanjeIzvjestajaResponse RacuniWSSoap12.ZaprimanjeIzvjestaja(ZaprimanjeIzvjestajaRequest request) {
            return base.Channel.ZaprimanjeIzvjestaja(request);
        }
        
        public byte[] ZaprimanjeIzvjestaja(byte[] jsonZahtjev) {
            ZaprimanjeIzvjestajaRequest inValue = new ZaprimanjeIzvjestajaRequest();
            inValue.Body = new ZaprimanjeIzvjestajaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            ZaprimanjeIzvjestajaResponse retVal = ((RacuniWSSoap12)(this)).ZaprimanjeIzvjestaja(inValue);
            return retVal.Body.ZaprimanjeIzvjestajaResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ZaprimanjeIzvjestajaResponse> RacuniWSSoap12.ZaprimanjeIzvjestajaAsync(ZaprimanjeIzvjestajaRequest request) {
            return base.Channel.ZaprimanjeIzvjestajaAsync(request);
        }
        
        public System.Threading.Tasks.Task<ZaprimanjeIzvjestajaResponse> ZaprimanjeIzvjestajaAsync(byte[] jsonZahtjev) {
            ZaprimanjeIzvjestajaRequest inValue = new ZaprimanjeIzvjestajaRequest();
            inValue.Body = new ZaprimanjeIzvjestajaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            return ((RacuniWSSoap12)(this)).ZaprimanjeIzvjestajaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusIzvjestajaResponse RacuniWSSoap12.StatusIzvjestaja(StatusIzvjestajaRequest request) {
            return base.Channel.StatusIzvjestaja(request);
        }
        
        public byte[] StatusIzvjestaja(string id) {
            StatusIzvjestajaRequest inValue = new StatusIzvjestajaRequest();
            inValue.Body = new StatusIzvjestajaRequestBody();
            inValue.Body.id = id;
            StatusIzvjestajaResponse retVal = ((RacuniWSSoap12)(this)).StatusIzvjestaja(inValue);
            return retVal.Body.StatusIzvjestajaResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<StatusIzvjestajaResponse> RacuniWSSoap12.StatusIzvjestajaAsync(StatusIzvjestajaRequest request) {
            return base.Channel.StatusIzvjestajaAsync(request);
        }
        
        public System.Threading.Tasks.Task<StatusIzvjestajaResponse> StatusIzvjestajaAsync(string id) {
            StatusIzvjestajaRequest inValue = new StatusIzvjestajaRequest();
            inValue.Body = new StatusIzvjestajaRequestBody();
            inValue.Body.id = id;
            return ((RacuniWSSoap12)(this)).StatusIzvjestajaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PromjenaPostojecegIzvjestajaResponse RacuniWSSoap12.PromjenaPostojecegIzvjestaja(PromjenaPostojecegIzvjestajaRequest request) {
            return base.Channel.PromjenaPostojecegIzvjestaja(request);
        }
        
        public byte[] PromjenaPostojecegIzvjestaja(byte[] jsonZahtjev) {
            PromjenaPostojecegIzvjestajaRequest inValue = new PromjenaPostojecegIzvjestajaRequest();
            inValue.Body = new PromjenaPostojecegIzvjestajaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            PromjenaPostojecegIzvjestajaResponse retVal = ((RacuniWSSoap12)(this)).PromjenaPostojecegIzvjestaja(inValue);
            return retVal.Body.PromjenaPostojecegIzvjestajaResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PromjenaPostojecegIzvjestajaResponse> RacuniWSSoap12.PromjenaPostojecegIzvjestajaAsync(PromjenaPostojecegIzvjestajaRequest request) {
            return base.Channel.PromjenaPostojecegIzvjestajaAsync(request);
        }
        
        public System.Threading.Tasks.Task<PromjenaPostojecegIzvjestajaResponse> PromjenaPostojecegIzvjestajaAsync(byte[] jsonZahtjev) {
            PromjenaPostojecegIzvjestajaRequest inValue = new PromjenaPostojecegIzvjestajaRequest();
            inValue.Body = new PromjenaPostojecegIzvjestajaRequestBody();
            inValue.Body.jsonZahtjev = jsonZahtjev;
            return ((RacuniWSSoap12)(this)).PromjenaPostojecegIzvjestajaAsync(inValue);
        }
    }
}
