/*
 * Turns JSON strings into typed configuration objects; the provider configuration also takes an
 * aid, and AppConfigPart is the type RmqWrapper accepts as an endpoint override.
 */
using CalraVex.Infrastructure.Rabbit.MessagePart;
using CezihContracts.EntIk;
using CezihContracts.Metadata;

namespace CezihClient.Config
{
	public interface IConfigAdapter
	{
		string MedicalActivity { get; }
		UserRole CurrentUserRole { get; }
		IEntIkConfig MakeEntIkConfig(string json);
		AppConfigPart MakeAppConfig(string json);
		IProviderConfig MakeProviderConfig(string json, string aid);
		IMedicalFacilities MakeMedicalFacilites(string json);
		IStornoConfig MakeStornoConfig(string json);
	}
}
