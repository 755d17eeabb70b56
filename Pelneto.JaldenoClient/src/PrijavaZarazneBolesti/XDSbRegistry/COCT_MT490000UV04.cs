using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {

	
	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.ManufacturedProductOrganization", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04ManufacturedProductOrganization: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private ON nameField;
		private TEL telecomField;
		private string[] nullFlavorField;
		private string classCodeField;
		private string determinerCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(Order=3)]
		public ON name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
				this.RaisePropertyChanged("name");
			}
		}

		[XmlElement(Order=4)]
		public TEL telecom
		{
			get
			{
				return this.telecomField;
			}
			set
			{
				this.telecomField = value;
				this.RaisePropertyChanged("telecom");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlAttribute()]
		public string determinerCode
		{
			get
			{
				return this.determinerCodeField;
			}
			set
			{
				this.determinerCodeField = value;
				this.RaisePropertyChanged("determinerCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Referrer", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Referrer: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private COCT_MT490000UV04HealthCareProvider healthCareProviderField;
		private string[] nullFlavorField;
		private string[] typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(IsNullable=true, Order=3)]
		public COCT_MT490000UV04HealthCareProvider healthCareProvider
		{
			get
			{
				return this.healthCareProviderField;
			}
			set
			{
				this.healthCareProviderField = value;
				this.RaisePropertyChanged("healthCareProvider");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.HealthCareProvider", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04HealthCareProvider: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private II[] idField;
		private CE codeField;
		private COCT_MT490000UV04ProviderPerson healthCareProviderPersonField;
		private string[] nullFlavorField;
		private string[] classCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement("id", IsNullable=true, Order=3)]
		public II[] id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}

		[XmlElement(Order=4)]
		public CE code
		{
			get
			{
				return this.codeField;
			}
			set
			{
				this.codeField = value;
				this.RaisePropertyChanged("code");
			}
		}

		[XmlElement(Order=5)]
		public COCT_MT490000UV04ProviderPerson healthCareProviderPerson
		{
			get
			{
				return this.healthCareProviderPersonField;
			}
			set
			{
				this.healthCareProviderPersonField = value;
				this.RaisePropertyChanged("healthCareProviderPerson");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.ProviderPerson", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04ProviderPerson: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private PN nameField;
		private TEL telecomField;
		private AD addrField;
		private string[] nullFlavorField;
		private string[] classCodeField;
		private string determinerCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(Order=3)]
		public PN name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
				this.RaisePropertyChanged("name");
			}
		}

		[XmlElement(Order=4)]
		public TEL telecom
		{
			get
			{
				return this.telecomField;
			}
			set
			{
				this.telecomField = value;
				this.RaisePropertyChanged("telecom");
			}
		}

		[XmlElement(Order=5)]
		public AD addr
		{
			get
			{
				return this.addrField;
			}
			set
			{
				this.addrField = value;
				this.RaisePropertyChanged("addr");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlAttribute()]
		public string determinerCode
		{
			get
			{
				return this.determinerCodeField;
			}
			set
			{
				this.determinerCodeField = value;
				this.RaisePropertyChanged("determinerCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Consultant", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Consultant: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private COCT_MT490000UV04HealthCareProvider healthCareProviderField;
		private string[] nullFlavorField;
		private string[] typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(IsNullable=true, Order=3)]
		public COCT_MT490000UV04HealthCareProvider healthCareProvider
		{
			get
			{
				return this.healthCareProviderField;
			}
			set
			{
				this.healthCareProviderField = value;
				this.RaisePropertyChanged("healthCareProvider");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Origin", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Origin: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocationField;
		private string[] nullFlavorField;
		private string[] typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(IsNullable=true, Order=3)]
		public COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocation
		{
			get
			{
				return this.serviceDeliveryLocationField;
			}
			set
			{
				this.serviceDeliveryLocationField = value;
				this.RaisePropertyChanged("serviceDeliveryLocation");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Destination", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Destination: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocationField;
		private string[] nullFlavorField;
		private string[] typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(IsNullable=true, Order=3)]
		public COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocation
		{
			get
			{
				return this.serviceDeliveryLocationField;
			}
			set
			{
				this.serviceDeliveryLocationField = value;
				this.RaisePropertyChanged("serviceDeliveryLocation");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Location", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Location: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocationField;
		private string[] nullFlavorField;
		private ParticipationTargetLocation typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(Order=3)]
		public COCT_MT240003UV02ServiceDeliveryLocation serviceDeliveryLocation
		{
			get
			{
				return this.serviceDeliveryLocationField;
			}
			set
			{
				this.serviceDeliveryLocationField = value;
				this.RaisePropertyChanged("serviceDeliveryLocation");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public ParticipationTargetLocation typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.PertinentInformation", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04PertinentInformation: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private INT sequenceNumberField;
		private COCT_MT490000UV04Diagnosis diagnosisField;
		private string[] nullFlavorField;
		private string[] typeCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(Order=3)]
		public INT sequenceNumber
		{
			get
			{
				return this.sequenceNumberField;
			}
			set
			{
				this.sequenceNumberField = value;
				this.RaisePropertyChanged("sequenceNumber");
			}
		}

		[XmlElement(IsNullable=true, Order=4)]
		public COCT_MT490000UV04Diagnosis diagnosis
		{
			get
			{
				return this.diagnosisField;
			}
			set
			{
				this.diagnosisField = value;
				this.RaisePropertyChanged("diagnosis");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.3752.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(TypeName="COCT_MT490000UV04.Diagnosis", Namespace="urn:hl7-org:v3")]
	public class COCT_MT490000UV04Diagnosis: INotifyPropertyChanged
	{
		private CS[] realmCodeField;
		private II typeIdField;
		private II[] templateIdField;
		private CE codeField;
		private ST textField;
		private CE valueField;
		private string[] nullFlavorField;
		private string[] classCodeField;
		private string[] moodCodeField;

		[XmlElement("realmCode", IsNullable=true, Order=0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElement(Order=1)]
		public II typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElement("templateId", IsNullable=true, Order=2)]
		public II[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElement(Order=3)]
		public CE code
		{
			get
			{
				return this.codeField;
			}
			set
			{
				this.codeField = value;
				this.RaisePropertyChanged("code");
			}
		}

		[XmlElement(Order=4)]
		public ST text
		{
			get
			{
				return this.textField;
			}
			set
			{
				this.textField = value;
				this.RaisePropertyChanged("text");
			}
		}

		[XmlElement(Order=5)]
		public CE value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
				this.RaisePropertyChanged("value");
			}
		}

		[XmlAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		[XmlAttribute()]
		public string[] classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlAttribute()]
		public string[] moodCode
		{
			get
			{
				return this.moodCodeField;
			}
			set
			{
				this.moodCodeField = value;
				this.RaisePropertyChanged("moodCode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
