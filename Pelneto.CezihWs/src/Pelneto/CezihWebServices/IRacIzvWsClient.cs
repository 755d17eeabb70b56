/*
 * Exposes the five racizv invoice and report operations with string parameters, whereas
 * RacuniWSSoap12Client takes and returns byte arrays.
 */
using Pelneto.FailureHandling;

namespace Pelneto.CezihWebServices
{
	public interface IRacIzvWsClient
	{
		Result<ICezihWsResult> ZaprimanjeRacuna(string jsonMessage);
		Result<ICezihWsResult> StatusRacuna(string sifraUstanove);
		Result<ICezihWsResult> ZaprimanjeIzvjestaja(string jsonMessage);
		Result<ICezihWsResult> StatusIzvjestaja(string id);
		Result<ICezihWsResult> PromjenaPostojecegIzvjestaja(string jsonMessage);
	}
}
