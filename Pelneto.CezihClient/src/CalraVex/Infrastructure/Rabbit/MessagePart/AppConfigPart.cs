/*
 * Carries a RabbitMQ endpoint; when it is given to RmqWrapper, Server, Port and VHost replace the
 * context's connection values.
 */
using System.Collections.Generic;
using EasyNetQ;
using EasyNetQ.Topology;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace CalraVex.Infrastructure.Rabbit.MessagePart
{
	public class AppConfigPart
	{
	  public string Aid { get; set; }

	  public string Server { get; set; }

	  public int Port { get; set; }

	  public string VHost { get; set; }

	  public string Queue { get; set; }
	}
}
