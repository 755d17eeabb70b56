/*
 * Declares the shared runtime context: environment, smart card and user certificate, scheduler,
 * user id, data path, RabbitMQ connection parameters, VPN check, network addresses and
 * configuration wait timeout. RmqWrapper takes its logger, main cancellation token and connection
 * parameters from it.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Pelneto;
using Pelneto.Core;
using Pelneto.CezihSupport;
using Pelneto.FailureHandling;
using Pelneto.JobScheduler;
using EasyNetQ;

namespace CezihClient
{
  public interface IFenmeNexContext : IProgramContextSimple, IDisposable
  {
	RuntimeEnvironment RunEnvironment { get; }
	SmartCardType SmartCardType { get; }
	X509Certificate2 UserCertificate { get; }
	IAdvancedSecurityProvider SmartCard { get; }
	ICytaviaScheduler CytaviaScheduler { get; }
	string UserId { get; }
	string DataPath { get; }
	IRabbitConnectionParams RmqConnectionParams { get; }

	CezihVpn VpnCheck { get; }

	string MyNetMqAddress { get; }

	string ManagerAddress { get; }

	int ConfigWaitTimeout { get; }

	bool PingManagerEnabled { get; }

	Result ReadSmartCardCertificate(string pin);
  }
}
