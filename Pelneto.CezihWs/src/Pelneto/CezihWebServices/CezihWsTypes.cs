/*
 * Defines the XML-serialized request and response types of the CEZIH web service and the
 * event-argument types of its asynchronous completion events. Each field maps to one XML element:
 * plain strings become text elements, byte arrays marked base64Binary become base64 text, arrays
 * marked XmlElement repeat the element with no enclosing container, and DateTime fields typed date
 * carry only the date. CezihWsCompletedEventArgs keeps the raw results array and checks for a
 * stored error or cancellation before it hands out the first result. Each per-operation subclass
 * only forwards its constructor.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Pelneto.CezihWebServices
{
	// The data types of the CEZIH WS proxy (CezihWs.cs) that the first commit does not hold, written
	// from the members CezihWsClient reads and writes; namespace as in the proxy's attributes.

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class UploadRequest
	{
		/// <summary>
		/// Without an attribute it is serialized under the field name.
		/// </summary>
		public string imeDatoteke;
		/// <summary>
		/// XmlSerializer writes the bytes as base64 text; a null array is left out, because
		/// XmlElement is not nullable by default.
		/// </summary>
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	/// <summary>
	/// AnonymousType gives this type no named schema type of its own; its element name comes from
	/// where it is used.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaPacijenataListResponse
	{
		/// <summary>
		/// Each entry becomes its own imeMape element directly under the response; e.g. three names
		/// give three sibling imeMape elements and no array wrapper.
		/// </summary>
		[XmlElement("imeMape")]
		public string[] imeMape;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaPacijenataZipResponse
	{
		/// <summary>
		/// Has the same shape as ListaPacijenataLastZipResponse and RezultatObradeResponse: a name
		/// and base64 bytes.
		/// </summary>
		public string imeDatoteke;
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaPacijenataLastZipResponse
	{
		public string imeDatoteke;
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaRezultataListResponse
	{
		/// <summary>
		/// Repeated imeDatoteke elements, one per file name.
		/// </summary>
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class RezultatObradeResponse
	{
		public string imeDatoteke;
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaEKartonaListResponse
	{
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class EKartonResponse
	{
		/// <summary>
		/// File names and file contents are two separate repeated elements; nothing in the type
		/// ties their counts together.
		/// </summary>
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
		/// <summary>
		/// With byte[][] each inner array becomes its own base64 datoteka element; e.g. two files
		/// give two datoteka elements.
		/// </summary>
		[XmlElement("datoteka", DataType = "base64Binary")]
		public byte[][] datoteka;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaOtisliPacijentiListResponse
	{
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class OtisliPacijentiResponse
	{
		/// <summary>
		/// Holds only bytes, with no file name alongside them.
		/// </summary>
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class NeuspjesnoObradjeniRacuniRequest
	{
		/// <summary>
		/// The date type writes only the calendar date, as yyyy-MM-dd; the time of day is dropped.
		/// </summary>
		[XmlElement(DataType = "date")]
		public DateTime datumOd;
		[XmlElement(DataType = "date")]
		public DateTime datumDo;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class NeuspjesnoObradjeniRacuniResponse
	{
		/// <summary>
		/// Each entry is a repeated file element.
		/// </summary>
		[XmlElement("file")]
		public NeuspjesnoObradjeniRacuniFile[] file;
	}

	/// <summary>
	/// Not anonymous, so this type keeps its own schema type name.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class NeuspjesnoObradjeniRacuniFile
	{
		/// <summary>
		/// Every column is a string array, so each one may repeat, and all values stay as text;
		/// uploadDate, for example, is not parsed as a date.
		/// </summary>
		[XmlElement("ordinal")] public string[] ordinal;
		[XmlElement("fileType")] public string[] fileType;
		[XmlElement("institutionNumber")] public string[] institutionNumber;
		[XmlElement("mbo")] public string[] mbo;
		[XmlElement("status")] public string[] status;
		[XmlElement("statusDescription")] public string[] statusDescription;
		[XmlElement("uploadDate")] public string[] uploadDate;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ListaObavijestiListResponse
	{
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ObavijestRequest
	{
		/// <summary>
		/// The file names asked for, one imeDatoteke element each.
		/// </summary>
		[XmlElement("imeDatoteke")]
		public string[] imeDatoteke;
	}

	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ObavijestResponse
	{
		/// <summary>
		/// One obavijestDatoteka element per returned file.
		/// </summary>
		[XmlElement("obavijestDatoteka")]
		public ObavijestDatoteka[] obavijestDatoteka;
	}

	[Serializable]
	[XmlType(Namespace = "urn:publicid:-:CEZIH:WS-types:1.0")]
	public class ObavijestDatoteka
	{
		/// <summary>
		/// Pairs the name with its bytes in one element, unlike EKartonResponse.
		/// </summary>
		public string imeDatoteke;
		[XmlElement(DataType = "base64Binary")]
		public byte[] datoteka;
	}

	/// <summary>What the proxy's …Completed events hand on: the operation's results.</summary>
	public class CezihWsCompletedEventArgs : AsyncCompletedEventArgs
	{
		/// <summary>
		/// Stored as handed over; only index 0 is ever read.
		/// </summary>
		private readonly object[] _results;

		/// <summary>
		/// Internal, so only this assembly can create these.
		/// </summary>
		internal CezihWsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			_results = results;
		}

		public object Result
		{
			get
			{
				// Throws if the operation failed or was cancelled (the standard
				// AsyncCompletedEventArgs check); otherwise the first entry is returned as object
				// and callers cast it to the response type they expect.
				RaiseExceptionIfNecessary();
				return _results[0];
			}
		}
	}

	/// <summary>
	/// One subclass per operation: each only forwards its constructor, so every handler gets its
	/// own type but the same Result behaviour.
	/// </summary>
	public class echoCompletedEventArgs : CezihWsCompletedEventArgs { internal echoCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class uploadCompletedEventArgs : CezihWsCompletedEventArgs { internal uploadCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaRezultataObradeListCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaRezultataObradeListCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchRezultatObradeCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchRezultatObradeCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class arhivirajRezultatObradeCompletedEventArgs : CezihWsCompletedEventArgs { internal arhivirajRezultatObradeCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaPacijenataListCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaPacijenataListCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaPacijenataZipCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaPacijenataZipCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaPacijenataLastZipCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaPacijenataLastZipCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchOtisliPacijentiListCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchOtisliPacijentiListCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchOtisliPacijentiCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchOtisliPacijentiCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class arhivirajOtisliPacijentiCompletedEventArgs : CezihWsCompletedEventArgs { internal arhivirajOtisliPacijentiCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaEKartonaListCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaEKartonaListCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchEKartonCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchEKartonCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class arhivirajEKartonCompletedEventArgs : CezihWsCompletedEventArgs { internal arhivirajEKartonCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchNeuspjesnoObradjeniRacuniCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchNeuspjesnoObradjeniRacuniCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	public class fetchListaObavijestiListCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchListaObavijestiListCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
	/// <summary>
	/// Last per-operation type; it works like the others.
	/// </summary>
	public class fetchObavijestCompletedEventArgs : CezihWsCompletedEventArgs { internal fetchObavijestCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
}
