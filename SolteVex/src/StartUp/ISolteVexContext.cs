/*
 * Start-up context extending IProgramContextSimple with runtime environment, smart card and user
 * certificate, user id, data path, RabbitMQ connection parameters and maximum answer wait, NetMQ
 * and manager addresses, and the manager ping switch.
 */
using Pelneto.Core;
using Pelneto.CezihSupport;
using System.Security.Cryptography.X509Certificates;

namespace SolteVex.StartUp
{
	public interface ISolteVexContext : IProgramContextSimple
	{
		RuntimeEnvironment RunEnvironment { get; }
		SmartCardType SmartCardType { get; }
		IAdvancedSecurityProvider SmartCard { get; }
		X509Certificate2 UserCertificate { get; }
		string UserId { get; }
		string DataPath { get; }
		IRabbitConnectionParams RmqConnectionParams { get; }
		int RabbitMqMaxAnswerWait { get; }
		string MyNetMqAddress { get; }
		string ManagerAddress { get; }
		bool PingManagerEnabled { get; }
	}
}
