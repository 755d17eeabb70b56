// The osiginfo ASMX proxy (wsdl.exe output is not in the first commit): written from the calls the
// clients make. Each osigInfoForX call takes one choice element: the MBO, the card number pair
// (BrojOsiguraneOsobe) or the patient's name and birth date (OpceInformacijeOPacijentu).
#pragma warning disable 1591

namespace Pelneto.HzzoWs
{
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name = "osiginfoSoapBinding", Namespace = osiginfo.Ns)]
    public partial class osiginfo : SoapHttpClientProtocol
    {
        /// <summary>
        /// Serves as the binding namespace and as every operation's request and response namespace,
        /// so all SOAP body elements are qualified with it; changing it changes the XML of every
        /// call.
        /// </summary>
        public const string Ns = "http://ws.cezih.hr/osiginfo";

        /// <summary>
        /// The empty first argument sends an empty SOAPAction. The three XmlElement attributes make
        /// Item an XML choice: XmlSerializer names the element by Item's runtime type, so a string
        /// goes out as MBO and an osigInfoForDoctorOpceInformacijeOPacijentu goes out as
        /// OpceInformacijeOPacijentu. The response array is read from Osoba items.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlArrayItem("Osoba", IsNullable = false)]
        public osigInfoOsoba[] osigInfoForDoctor(
            [XmlElement("MBO", typeof(string))]
            [XmlElement("BrojOsiguraneOsobe", typeof(osigInfoForDoctorBrojOsiguraneOsobe))]
            [XmlElement("OpceInformacijeOPacijentu", typeof(osigInfoForDoctorOpceInformacijeOPacijentu))]
            object Item)
        {
            // Invoke serializes the argument array in parameter order and returns the decoded
            // results, with the return value at index 0; a SOAP fault from the service surfaces as
            // a SoapException thrown here.
            return (osigInfoOsoba[])Invoke("osigInfoForDoctor", new[] { Item })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlArrayItem("Osoba", IsNullable = false)]
        public osigInfoOsoba[] osigInfoForBIS(
            [XmlElement("MBO", typeof(string))]
            [XmlElement("BrojOsiguraneOsobe", typeof(osigInfoForBISBrojOsiguraneOsobe))]
            [XmlElement("OpceInformacijeOPacijentu", typeof(osigInfoForBISOpceInformacijeOPacijentu))]
            object Item)
        {
            return (osigInfoOsoba[])Invoke("osigInfoForBIS", new[] { Item })[0];
        }

        /// <summary>
        /// Pharmacy and SKZZ offer only two choices, so a name and birth date cannot be sent to
        /// them.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlArrayItem("Osoba", IsNullable = false)]
        public osigInfoOsoba[] osigInfoForPharmacy(
            [XmlElement("MBO", typeof(string))]
            [XmlElement("BrojOsiguraneOsobe", typeof(osigInfoForPharmacyBrojOsiguraneOsobe))]
            object Item)
        {
            return (osigInfoOsoba[])Invoke("osigInfoForPharmacy", new[] { Item })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlArrayItem("Osoba", IsNullable = false)]
        public osigInfoOsoba[] osigInfoForSKZZ(
            [XmlElement("MBO", typeof(string))]
            [XmlElement("BrojOsiguraneOsobe", typeof(osigInfoForSKZZBrojOsiguraneOsobe))]
            object Item)
        {
            return (osigInfoOsoba[])Invoke("osigInfoForSKZZ", new[] { Item })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public orthopedicAidCheckResponse orthopedicAidCheck(string MBO, string SifraPomagala)
        {
            // Both arguments are sent as plain string elements named after the parameters, and the
            // reply is a single orthopedicAidCheckResponse.
            return (orthopedicAidCheckResponse)Invoke("orthopedicAidCheck", new object[] { MBO, SifraPomagala })[0];
        }

        /// <summary>
        /// DatumSpecified follows the XmlSerializer Specified pattern: XmlIgnore keeps it off the
        /// wire, and when it is false Datum is left out of the request; when it is true, Datum is
        /// written as an xs:date and its time of day is dropped.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlArrayItem("Glavarina", IsNullable = false)]
        public infoGlavarinaResponseGlavarina[] infoGlavarina(string MBO, [XmlElement(DataType = "date")] DateTime Datum, [XmlIgnore] bool DatumSpecified)
        {
            return (infoGlavarinaResponseGlavarina[])Invoke("infoGlavarina", new object[] { MBO, Datum, DatumSpecified })[0];
        }
    }

    /// <summary>
    /// Base of the per-operation card number types; FLID and ID go out as child elements with those
    /// names.
    /// </summary>
    public class BrojOsiguraneOsobe
    {
        public string FLID { get; set; }
        public string ID { get; set; }
    }

    public class OpceInformacijeOPacijentu
    {
        public string Ime { get; set; }
        public string Prezime { get; set; }
        /// <summary>
        /// Typed xs:date, so only the date part of DatumRodjenja is sent.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DatumRodjenja { get; set; }
    }

    /// <summary>
    /// Each operation maps its own subclass into the choice, so callers must pass the subclass that
    /// matches the method. A plain BrojOsiguraneOsobe or another method's subclass matches none of
    /// the mapped types, and XmlSerializer throws.
    /// </summary>
    public class osigInfoForDoctorBrojOsiguraneOsobe : BrojOsiguraneOsobe { }
    public class osigInfoForBISBrojOsiguraneOsobe : BrojOsiguraneOsobe { }
    public class osigInfoForPharmacyBrojOsiguraneOsobe : BrojOsiguraneOsobe { }
    public class osigInfoForSKZZBrojOsiguraneOsobe : BrojOsiguraneOsobe { }
    public class osigInfoForDoctorOpceInformacijeOPacijentu : OpceInformacijeOPacijentu { }
    public class osigInfoForBISOpceInformacijeOPacijentu : OpceInformacijeOPacijentu { }

    /// <summary>
    /// One insured person with the state of the basic (OsnovnoOsiguranje) and supplementary
    /// (DopunskoOsiguranje) insurance.
    /// </summary>
    public class osigInfoOsoba
    {
        /// <summary>
        /// Elements are matched by name: unknown ones are ignored, missing strings stay null, and a
        /// missing DatumRodjenja stays DateTime.MinValue.
        /// </summary>
        public string MBO { get; set; }
        public string OIB { get; set; }
        public string Ime { get; set; }
        public string Prezime { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DatumRodjenja { get; set; }
        public string OsnovnoOsiguranje { get; set; }
        public string DopunskoOsiguranje { get; set; }
        /// <summary>
        /// Unlike DatumRodjenja, VrijediDo is a string, so it keeps whatever text the service
        /// sends.
        /// </summary>
        public string VrijediDo { get; set; }
    }

    public class orthopedicAidCheckResponse
    {
        public string MBO { get; set; }
        public string SifraPomagala { get; set; }
        /// <summary>
        /// A missing Pravo element reads as false.
        /// </summary>
        public bool Pravo { get; set; }
        public string Poruka { get; set; }
    }

    public class infoGlavarinaResponseGlavarina
    {
        public string Djelatnost { get; set; }
        public string SifraLijecnika { get; set; }
        public string Lijecnik { get; set; }
        /// <summary>
        /// DatumOd and DatumDo are kept as the text sent, not parsed as dates.
        /// </summary>
        public string DatumOd { get; set; }
        public string DatumDo { get; set; }
    }

    /// <summary>The async results the generated delegates name (the async calls are not used).</summary>
    public class osiginfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] _results;
        public osiginfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { _results = results; }
        /// <summary>
        /// RaiseExceptionIfNecessary throws before index 0 of the results is read: a
        /// TargetInvocationException around a stored error, or an InvalidOperationException if the
        /// call was cancelled.
        /// </summary>
        public object Result { get { RaiseExceptionIfNecessary(); return _results[0]; } }
    }

    /// <summary>
    /// These subclasses add nothing beyond a distinct type name for each operation.
    /// </summary>
    public class chosenDoctorCompletedEventArgs : osiginfoCompletedEventArgs { public chosenDoctorCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class infoGlavarinaCompletedEventArgs : osiginfoCompletedEventArgs { public infoGlavarinaCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class orthopedicAidCheckCompletedEventArgs : osiginfoCompletedEventArgs { public orthopedicAidCheckCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class osigInfoForBISCompletedEventArgs : osiginfoCompletedEventArgs { public osigInfoForBISCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class osigInfoForDoctorCompletedEventArgs : osiginfoCompletedEventArgs { public osigInfoForDoctorCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class osigInfoForPharmacyCompletedEventArgs : osiginfoCompletedEventArgs { public osigInfoForPharmacyCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class osigInfoForSKZZCompletedEventArgs : osiginfoCompletedEventArgs { public osigInfoForSKZZCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
}

#pragma warning restore 1591
