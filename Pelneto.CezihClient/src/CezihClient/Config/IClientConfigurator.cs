/*
 * Holds configuration parts as raw strings, loads them from local storage or requests them, and
 * applies a received CommandToClient message through Config.
 */
using EasyNetQ;
using CezihContracts;

namespace CezihClient.Config
{
  public interface IClientConfigurator
  {
	string AppConfigData { get; }
	string EntIkConfigData { get; }
	string UserData { get; }
	string MedicalFacilityData { get; }
	string StornoConfigData { get; }
	string Ticket { get; }
	void ReadConfigFromLocalStorage();
	void RequestConfig();
	void Config(IMessage<CommandToClient> message, MessageReceivedInfo info);
  }
}
