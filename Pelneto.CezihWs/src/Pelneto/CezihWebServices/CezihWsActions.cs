/*
 * Gives each client operation a fixed string name, grouped by the service area it belongs to;
 * CezihWsMessage lists the same operations as numbered enum members.
 */
namespace Pelneto.CezihWebServices
{
	public static class CezihWsActions
	{
		public const string OpEcho = "Echo";

		public const string OpUploadFile = "UploadFile";
		public const string OpGetResultsList = "GetResultsList";
		public const string OpGetResult = "GetResult";
		public const string OpArchiveResult = "ArchiveResult";

		public const string OpGetPatientsList = "GetPatientsList";
		public const string OpGetPatients = "GetPatients";
		public const string OpGetLastPatients = "GetLastPatients";

		public const string OpGetOtisliPacijentiList = "GetOtisliPacijentiList";
		public const string OpGetOtisliPacijenti = "GetOtisliPacijenti";
		public const string OpArchiveOtisliPacijenti = "ArchiveOtisliPacijenti";

		public const string OpGetListaEKartona = "GetListaEKartona";
		public const string OpGetEKarton = "GetEKarton";
		public const string OpArchiveEKarton = "ArchiveEKarton";

		public const string OpGetNeuspjesnoObradjeniRacuni = "GetNeuspjesnoObradjeniRacuni";

		/// <summary>
		/// These two strings drop the Get prefix that their constant and enum names carry, so text
		/// built from the enum names would not match them.
		/// </summary>
		public const string OpGetObavijestiList = "ObavijestiList";
		public const string OpGetObavijest = "Obavijesti";

		/// <summary>
		/// The last five strings are the same as the operation names of the racizv SOAP service in
		/// RacuniWSSoap12.
		/// </summary>
		public const string OpZaprimanjeRacuna = "ZaprimanjeRacuna";
		public const string OpStatusRacuna = "StatusRacuna";
		public const string OpZaprimanjeIzvjestaja = "ZaprimanjeIzvjestaja";
		public const string OpStatusIzvjestaja = "StatusIzvjestaja";
		public const string OpPromjenaPostojecegIzvjestaja = "PromjenaPostojecegIzvjestaja";
	}
}
