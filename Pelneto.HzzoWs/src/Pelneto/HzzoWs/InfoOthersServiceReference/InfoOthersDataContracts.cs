// The InfoOthers data contracts (not in the first commit): written from the service contract in
// IInfoOthers.cs. The statuses carry the plainest members their names imply; the faults carry the
// message the service gives.
#pragma warning disable 1591

namespace Pelneto.HzzoWs.InfoOthersServiceReference
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// All ten contracts share this Namespace. DataContractSerializer binds an element only when
    /// both the namespace and the contract name match, and the contract name is the class name
    /// because no Name is set, so editing either one stops that type from deserializing.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
    public class OsigStatus
    {
        /// <summary>
        /// Without Name or Order, each element takes its property name and the wire order is
        /// alphabetical: Osiguran, OsiguravateljSifra, PacijentOib, VrijediDo.
        /// </summary>
        [DataMember] public string OsiguravateljSifra { get; set; }
        [DataMember] public string PacijentOib { get; set; }
        [DataMember] public bool Osiguran { get; set; }
        /// <summary>
        /// Nullable, so an omitted or nil VrijediDo reads as null rather than DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime? VrijediDo { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
    public class AutStatus
    {
        /// <summary>
        /// By the same alphabetical rule, the wire order here is AutKod, Autorizirano, Poruka.
        /// </summary>
        [DataMember] public bool Autorizirano { get; set; }
        [DataMember] public string AutKod { get; set; }
        [DataMember] public string Poruka { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
    public class StornoStatus
    {
        /// <summary>
        /// Wire order is AutKod, Poruka, Stornirano.
        /// </summary>
        [DataMember] public bool Stornirano { get; set; }
        [DataMember] public string AutKod { get; set; }
        [DataMember] public string Poruka { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")]
    public class Greska
    {
        /// <summary>
        /// Base of every fault detail below; as a base data contract, its Poruka is read before any
        /// subclass member.
        /// </summary>
        [DataMember] public string Poruka { get; set; }
    }

    /// <summary>
    /// These subclasses add no members and differ only by contract name, which comes from the class
    /// name, so each name must match the service's fault type exactly.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaInternaPogreska : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNeautoriziraniKorisnik : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNedostupnaUslugaOsiguravatelja : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNepravilniPodaciOsiguravatelja : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNeprepoznataSifraOsiguravatelja : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNeprepoznataTransakcija : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaNeprepoznatiBrojKartice : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaPogresnaSifraUstanove : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaPogresniParametri : Greska { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SvcInfoOthers")] public class GreskaUslugeOsiguravatelja : Greska { }
}

#pragma warning restore 1591
