/*
 * Numbers the operations named in CezihWsActions. Unknown is 0, the default value of an unset
 * field.
 */
namespace Pelneto.CezihWebServices
{
	public enum CezihWsMessage
	{
		Unknown = 0,

		Echo = 1,
		UploadFile = 2,

		GetResultsList = 3,
		GetResult = 4,
		ArchiveResult = 5,

		GetPatientsList = 6,
		GetPatients = 7,
		GetLastPatients = 8,

		GetOtisliPacijentiList = 9,
		GetOtisliPacijenti = 10,
		ArchiveOtisliPacijenti = 11,

		GetListaEKartona = 12,
		GetEKarton = 13,
		ArchiveEKarton = 14,

		GetNeuspjesnoObradjeniRacuni = 15,

		GetObavijestiList = 16,
		GetObavijest = 17,

		/// <summary>
		/// The invoice and report operations start at 101, leaving a gap after 17.
		/// </summary>
		ZaprimanjeRacuna = 101,
		StatusRacuna = 102,
		ZaprimanjeIzvjestaja = 103,
		StatusIzvjestaja = 104,
		PromjenaPostojecegIzvjestaja = 105
	}
}
