namespace Pelneto.HzzoWs.InfoOthersServiceReference {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class InfoOthersClient : System.ServiceModel.ClientBase<IInfoOthers>, IInfoOthers {
        
        public InfoOthersClient() {
        }
        
        public InfoOthersClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public InfoOthersClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InfoOthersClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InfoOthersClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public OsigStatus DohvatiOthers(string osiguravateljsifra, string pacijentoib) {
            return base.Channel.DohvatiOthers(osiguravateljsifra, pacijentoib);
        }
        
        public System.Threading.Tasks.Task<OsigStatus> DohvatiOthersAsync(string osiguravateljsifra, string pacijentoib) {
            return base.Channel.DohvatiOthersAsync(osiguravateljsifra, pacijentoib);
        }
        
        public OsigStatus DohvatiOthersNaDan(string osiguravateljsifra, string pacijentoib, System.DateTime dan) {
            return base.Channel.DohvatiOthersNaDan(osiguravateljsifra, pacijentoib, dan);
        }
        
        public System.Threading.Tasks.Task<OsigStatus> DohvatiOthersNaDanAsync(string osiguravateljsifra, string pacijentoib, System.DateTime dan) {
            return base.Channel.DohvatiOthersNaDanAsync(osiguravateljsifra, pacijentoib, dan);
        }
        
        public AutStatus AutorizacijaOthers(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string ustanovasifra) {
            return base.Channel.AutorizacijaOthers(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, ustanovasifra);
        }
        
        public System.Threading.Tasks.Task<AutStatus> AutorizacijaOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string ustanovasifra) {
            return base.Channel.AutorizacijaOthersAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, ustanovasifra);
        }
        
        public AutStatus AutorizacijaOthersPharmacy(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string recsb, string erecid, string ustanovasifra) {
            return base.Channel.AutorizacijaOthersPharmacy(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, recsb, erecid, ustanovasifra);
        }
        
        public System.Threading.Tasks.Task<AutStatus> AutorizacijaOthersPharmacyAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string recsb, string erecid, string ustanovasifra) {
            return base.Channel.AutorizacijaOthersPharmacyAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, recsb, erecid, ustanovasifra);
        }
        
        public StornoStatus StornoOthers(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string autkod) {
            return base.Channel.StornoOthers(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, autkod);
        }
        
        public System.Threading.Tasks.Task<StornoStatus> StornoOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string autkod) {
            return base.Channel.StornoOthersAsync(osiguravateljsifra, pacijentoib, brojkartice, dattrosak, transiznos, transtip, autkod);
        }
    }
}
