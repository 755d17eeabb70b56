using System;
using System.Xml.Serialization;

namespace Pelneto.CezihWebServices
{
	public static class FenmeNexWsConvention
	{
		public const String PatientsListDelimiter = ",";
		public const String ResultsListDelimiter = ",";
		public const String OtisliPacijentiListDelimiter = ",";
		public const String ListaEKartonaDelimiter = ",";
		public const String EKartonFilesDelimiter = ",";

		public const String NeuspjesnoObradjeniRacuniDelimiter = ",";
		public const String NeuspjesnoObradjeniRacuniFileExt = ".csv";

		public const string ObavijestiListDelimiter = ",";

		public const String OtisliPacijentiFileExt = ".unl";
		public const String ActionOk = "ok";
		public const String ActionFailed = "fail";

		// default vrijednosti koje nam trebaju za konfiguraciju
		public const int MinInternetTransferSpeed = 256;//kbps;
		public const int InternetTransferSpeedFactor = 5;
		public const int MaxExpectedDownloadFileSize = 1 * 1024 * 1024; //1MB
		public const int MaxExpectedDownloadKartonSize = 10 * 1024 * 1024; //10MB
		public const int MinCezihTimeout = 10 * 1000;

		public const int CezihWsTimeoutNotSpecified = -2;
		public const int CezihWsTimeoutInfinite = -1;
		public const int CezihWsTimeoutDefault = 10 * 60 * 1000; //10 min

		public const String ValidationResultFileExtension = ".txt";
		public const String EncryptedKartonFileExtension = ".xml.enc";
		public const String KartonFileExtension = ".xml";
		public const String CezihWsGetObavijestiListDefaultRegex = ".+";
		public const string NewsFolder = "news";

		public const int MaxReceivedMessageSize = 10 * 1024 * 1024;    // 10MB	
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public enum ArhivirajEKartonResponse
	{
		SUCCESS,
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public enum ArhivirajOtisliPacijentiResponse
	{
		SUCCESS,
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public enum ArhivirajRezultatObradeResponse
	{
		SUCCESS,
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public enum UploadResponse
	{
		SUCCESS,
	}

}
