/*
 * Program context exposing what a client instance needs at run time: environment, smart card, user
 * certificate, RabbitMQ connection parameters, network addresses, manager ping switch and
 * web-service configuration.
 */
using Pelneto.Core;
using Pelneto.CezihSupport;
using System.Security.Cryptography.X509Certificates;

namespace CytaviaHzzoWsService.StartUp
{

	public interface ICytaviaHzzoWsContext : IProgramContextSimple
	{
		RuntimeEnvironment RunEnvironment { get; }

		SmartCardType SmartCardType { get; }

		IAdvancedSecurityProvider SmartCard { get; }

		X509Certificate2 UserCertificate { get; }

		string UserId { get; }

		IRabbitConnectionParams RmqConnectionParams { get; }

		string MyNetMqAddress { get; }

		string ManagerAddress { get; }

		bool PingManagerEnabled { get; }

		IWebServicesConfiguration HzzoWsConfig { get; }
	}
}
