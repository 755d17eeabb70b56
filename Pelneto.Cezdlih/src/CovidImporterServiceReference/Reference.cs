using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pelneto.CezihContracts;
using CovidImporterServiceReference;

namespace CovidImporterServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Test", Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer")]
    internal class Test {
        
        private string oznakaTestaField;
        
        private string osmboField;
        
        private string osoibField;
        
        private string osimeField;
        
        private string osprezimeField;
        
        private System.DateTime osdatrodField;
        
        private string osdrzField;
        
        private string dzusiftestField;
        
        private System.DateTime dattestField;
        
        private System.DateTime datrezField;
        
        private int rezField;
        
        private int VrTestIdField;
        
        private int TproizIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string oznakaTesta {
            get {
                return this.oznakaTestaField;
            }
            set {
                this.oznakaTestaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        internal string osmbo {
            get {
                return this.osmboField;
            }
            set {
                this.osmboField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        internal string osoib {
            get {
                return this.osoibField;
            }
            set {
                this.osoibField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        internal string osime {
            get {
                return this.osimeField;
            }
            set {
                this.osimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        internal string osprezime {
            get {
                return this.osprezimeField;
            }
            set {
                this.osprezimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        internal System.DateTime osdatrod {
            get {
                return this.osdatrodField;
            }
            set {
                this.osdatrodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        internal string osdrz {
            get {
                return this.osdrzField;
            }
            set {
                this.osdrzField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        internal string dzusiftest {
            get {
                return this.dzusiftestField;
            }
            set {
                this.dzusiftestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        internal System.DateTime dattest {
            get {
                return this.dattestField;
            }
            set {
                this.dattestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        internal System.DateTime datrez {
            get {
                return this.datrezField;
            }
            set {
                this.datrezField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        internal int rez {
            get {
                return this.rezField;
            }
            set {
                this.rezField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=11)]
        internal int VrTestId {
            get {
                return this.VrTestIdField;
            }
            set {
                this.VrTestIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        internal int TproizId {
            get {
                return this.TproizIdField;
            }
            set {
                this.TproizIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Odgovor", Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer")]
    internal class Odgovor {
        
        private bool GreskaField;
        
        private string PorukaField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        internal bool Greska {
            get {
                return this.GreskaField;
            }
            set {
                this.GreskaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Poruka {
            get {
                return this.PorukaField;
            }
            set {
                this.PorukaField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class ImportTestaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ImportTesta", Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer", Order=0)]
        public CovidImporterServiceReference.ImportTestaRequestBody Body;
        
        public ImportTestaRequest() {
        }
        
        public ImportTestaRequest(CovidImporterServiceReference.ImportTestaRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer")]
    internal class ImportTestaRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CovidImporterServiceReference.Test test;
        
        public ImportTestaRequestBody() {
        }
        
        public ImportTestaRequestBody(CovidImporterServiceReference.Test test) {
            this.test = test;
        }
    }
}
