namespace ServiceReference1 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IInfoOthers")]
    public interface IInfoOthers {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoOthers/DohvatiOthers", ReplyAction="http://tempuri.org/IInfoOthers/DohvatiOthersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNedostupnaUslugaOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaNedostupnaUslugaOsiguravateljaF" +
            "ault", Name="GreskaNedostupnaUslugaOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresniParametri), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaPogresniParametriFault", Name="GreskaPogresniParametri", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataSifraOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaNeprepoznataSifraOsiguravateljaFault" +
            "", Name="GreskaNeprepoznataSifraOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeautoriziraniKorisnik), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaNeautoriziraniKorisnikFault", Name="GreskaNeautoriziraniKorisnik", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaUslugeOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaUslugeOsiguravateljaFault", Name="GreskaUslugeOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaInternaPogreska), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaInternaPogreskaFault", Name="GreskaInternaPogreska", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNepravilniPodaciOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersGreskaNepravilniPodaciOsiguravateljaFault" +
            "", Name="GreskaNepravilniPodaciOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        System.Threading.Tasks.Task<ServiceReference1.OsigStatus> DohvatiOthersAsync(string osiguravateljsifra, string pacijentoib);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDan", ReplyAction="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNepravilniPodaciOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaNepravilniPodaciOsiguravateljaF" +
            "ault", Name="GreskaNepravilniPodaciOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaInternaPogreska), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaInternaPogreskaFault", Name="GreskaInternaPogreska", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresniParametri), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaPogresniParametriFault", Name="GreskaPogresniParametri", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataSifraOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaNeprepoznataSifraOsiguravatelj" +
            "aFault", Name="GreskaNeprepoznataSifraOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNedostupnaUslugaOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaNedostupnaUslugaOsiguravate" +
            "ljaFault", Name="GreskaNedostupnaUslugaOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeautoriziraniKorisnik), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaNeautoriziraniKorisnikFault", Name="GreskaNeautoriziraniKorisnik", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaUslugeOsiguravatelja), Action="http://tempuri.org/IInfoOthers/DohvatiOthersNaDanGreskaUslugeOsiguravateljaFault", Name="GreskaUslugeOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        System.Threading.Tasks.Task<ServiceReference1.OsigStatus> DohvatiOthersNaDanAsync(string osiguravateljsifra, string pacijentoib, System.DateTime dan);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoOthers/AutorizacijaOthers", ReplyAction="http://tempuri.org/IInfoOthers/AutorizacijaOthersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznatiBrojKartice), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaNeprepoznatiBrojKarticeFa" +
            "ult", Name="GreskaNeprepoznatiBrojKartice", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataSifraOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaNeprepoznataSifraO" +
            "siguravateljaFault", Name="GreskaNeprepoznataSifraOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeautoriziraniKorisnik), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaNeautoriziraniKorisnikF" +
            "ault", Name="GreskaNeautoriziraniKorisnik", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresniParametri), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaPogresniParametriFault", Name="GreskaPogresniParametri", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNepravilniPodaciOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaNepravilniPodaciOsiguravateljaF" +
            "ault", Name="GreskaNepravilniPodaciOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNedostupnaUslugaOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaNedostupnaUslugaOsiguravateljaFa" +
            "ult", Name="GreskaNedostupnaUslugaOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaUslugeOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaUslugeOsiguravateljaFault" +
            "", Name="GreskaUslugeOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaInternaPogreska), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaInternaPogreskaFault", Name="GreskaInternaPogreska", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresnaSifraUstanove), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersGreskaPogresnaSifraUstanoveFault" +
            "", Name="GreskaPogresnaSifraUstanove", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        System.Threading.Tasks.Task<ServiceReference1.AutStatus> AutorizacijaOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string ustanovasifra);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacy", ReplyAction="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeautoriziraniKorisnik), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaNeautoriziraniKorisnikFault", Name="GreskaNeautoriziraniKorisnik", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataSifraOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaNeprepoznataSifraOsiguravateljaFault", Name="GreskaNeprepoznataSifraOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresniParametri), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaPogresniParametriFault", Name="GreskaPogresniParametri", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNedostupnaUslugaOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaNedostupnaUslugaOsiguravateljaFault", Name="GreskaNedostupnaUslugaOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznatiBrojKartice), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaNeprepoznatiBrojKarticeFault", Name="GreskaNeprepoznatiBrojKartice", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNepravilniPodaciOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaNepravilniPodaciOsiguravateljaFault", Name="GreskaNepravilniPodaciOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaUslugeOsiguravatelja), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaUslugeOsiguravateljaFault", Name="GreskaUslugeOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaInternaPogreska), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaInternaPogreskaFault" +
            "", Name="GreskaInternaPogreska", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresnaSifraUstanove), Action="http://tempuri.org/IInfoOthers/AutorizacijaOthersPharmacyGreskaPogresnaSifraUstanoveFault", Name="GreskaPogresnaSifraUstanove", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        System.Threading.Tasks.Task<ServiceReference1.AutStatus> AutorizacijaOthersPharmacyAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string recsb, string erecid, string ustanovasifra);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoOthers/StornoOthers", ReplyAction="http://tempuri.org/IInfoOthers/StornoOthersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaUslugeOsiguravatelja), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaUslugeOsiguravateljaFault", Name="GreskaUslugeOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaInternaPogreska), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaInternaPogreskaFault", Name="GreskaInternaPogreska", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNepravilniPodaciOsiguravatelja), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNepravilniPodaciOsiguravateljaFault" +
            "", Name="GreskaNepravilniPodaciOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeautoriziraniKorisnik), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNeautoriziraniKorisnikFault", Name="GreskaNeautoriziraniKorisnik", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaPogresniParametri), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaPogresniParametriFault", Name="GreskaPogresniParametri", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataSifraOsiguravatelja), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNeprepoznataSifraOsiguravateljaF" +
            "ault", Name="GreskaNeprepoznataSifraOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNedostupnaUslugaOsiguravatelja), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNedostupnaUslugaOsiguravateljaF" +
            "ault", Name="GreskaNedostupnaUslugaOsiguravatelja", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznataTransakcija), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNeprepoznataTransakcijaFault", Name="GreskaNeprepoznataTransakcija", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceReference1.GreskaNeprepoznatiBrojKartice), Action="http://tempuri.org/IInfoOthers/StornoOthersGreskaNeprepoznatiBrojKarticeFault", Name="GreskaNeprepoznatiBrojKartice", Namespace="http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
        System.Threading.Tasks.Task<ServiceReference1.StornoStatus> StornoOthersAsync(string osiguravateljsifra, string pacijentoib, string brojkartice, System.DateTime dattrosak, decimal transiznos, short transtip, string autkod);
    }
}
