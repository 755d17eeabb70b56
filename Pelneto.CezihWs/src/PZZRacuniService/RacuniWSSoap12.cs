using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PZZRacuniService
{
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(Namespace = "https://ws.cezih.hr:15443/racizv", ConfigurationName = "PZZRacuniService.RacuniWSSoap12")]
	public interface RacuniWSSoap12
	{
		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/ZaprimanjeRacuna", ReplyAction = "*")]
		ZaprimanjeRacunaResponse ZaprimanjeRacuna(ZaprimanjeRacunaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/ZaprimanjeRacuna", ReplyAction = "*")]
		Task<ZaprimanjeRacunaResponse> ZaprimanjeRacunaAsync(ZaprimanjeRacunaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/StatusRacuna", ReplyAction = "*")]
		StatusRacunaResponse StatusRacuna(StatusRacunaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/StatusRacuna", ReplyAction = "*")]
		Task<StatusRacunaResponse> StatusRacunaAsync(StatusRacunaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/ZaprimanjeIzvjestaja", ReplyAction = "*")]
		ZaprimanjeIzvjestajaResponse ZaprimanjeIzvjestaja(ZaprimanjeIzvjestajaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/ZaprimanjeIzvjestaja", ReplyAction = "*")]
		Task<ZaprimanjeIzvjestajaResponse> ZaprimanjeIzvjestajaAsync(ZaprimanjeIzvjestajaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/StatusIzvjestaja", ReplyAction = "*")]
		StatusIzvjestajaResponse StatusIzvjestaja(StatusIzvjestajaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/StatusIzvjestaja", ReplyAction = "*")]
		Task<StatusIzvjestajaResponse> StatusIzvjestajaAsync(StatusIzvjestajaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/PromjenaPostojecegIzvjestaja", ReplyAction = "*")]
		PromjenaPostojecegIzvjestajaResponse PromjenaPostojecegIzvjestaja(PromjenaPostojecegIzvjestajaRequest request);

		[OperationContract(Action = "https://ws.cezih.hr:15443/racizv/PromjenaPostojecegIzvjestaja", ReplyAction = "*")]
		Task<PromjenaPostojecegIzvjestajaResponse> PromjenaPostojecegIzvjestajaAsync(PromjenaPostojecegIzvjestajaRequest request);
	}
}
