/*
 * Builds the semicolon-separated 'key=value' connection strings and the client-properties
 * dictionary for a RabbitMQ connection. All three CreateConnString overloads always emit host,
 * port, virtualHost, username and password, then append optional entries and join everything in
 * the dictionary's enumeration order. They differ in how an option counts as unset: null strings
 * in the first overload, and negative numbers or blank text in the other two, where the two
 * booleans are always written. SetClientProperties fills blank arguments from the process and the
 * machine before adding every key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

using Pelneto.Util;

namespace Pelneto.Core.RabbitMq
{
    public static class RabbitMqHelper
    {
        #region mandatory
        /// <summary>
        /// These are the key names exactly as they appear in the connection string; prefetchcount
        /// is all lower case, unlike the others.
        /// </summary>
        private const string HostOptionName                 = "host";
        private const string PasswordOptionName             = "password";
        private const string PersistentMessagesOptionName   = "persistentMessages";
        private const string PlatformOptionName             = "platform";
        private const string PortOptionName                 = "port";
        private const string PrefetchcountOptionName        = "prefetchcount";
        private const string ProductOptionName              = "product";
        private const string PublisherConfirmsOptionName    = "publisherConfirms";
        private const string RequestedHeartbeatOptionName   = "requestedHeartbeat";
        private const string TimeoutOptionName              = "timeout";
        private const string UsernameOptionName             = "username";
        private const string VirtualHostOptionName          = "virtualHost";
        #endregion 

        /// <summary>
        /// Takes every option as text and passes it through unchanged, so the caller supplies the
        /// exact format, e.g. 'true' for publisherConfirms.
        /// </summary>
        public static string CreateConnString(
            string server,
            string port,
            string vhost,
            string user,
            string password,
            string requestedHeartBeat=null,
            string timeout = null,
            string prefetchCount = null,
            string publisherConfirms = null,
            string persistentMessages = null)
        {

            // Mandatory values go in even when null or empty, producing e.g. 'password='.
            var accumulator = new Dictionary<string, string>
            {
                { HostOptionName, server },
                { PortOptionName, port },
                { VirtualHostOptionName, vhost },
                { UsernameOptionName, user },
                { PasswordOptionName, password },       
            };

            // Only null leaves an option out here; an empty string still adds 'key=' to the
            // result.
            if (requestedHeartBeat != null)
            {
                accumulator.Add(RequestedHeartbeatOptionName, requestedHeartBeat);
            }
            if (timeout != null)
            {
                accumulator.Add(TimeoutOptionName, timeout);
            }
            if (prefetchCount != null)
            {
                accumulator.Add(PrefetchcountOptionName, prefetchCount);
            }
            if (publisherConfirms != null)
            {
                accumulator.Add(PublisherConfirmsOptionName, publisherConfirms);
            }
            if (persistentMessages != null)
            {
                accumulator.Add(PersistentMessagesOptionName, persistentMessages);
            }

            // Capacity matches the entries already collected, so the list never needs to grow.
            var parts = new List<string>(accumulator.Count);
            foreach (var kvp in accumulator)
            {
                parts.Add($"{kvp.Key}={kvp.Value}");
            }

            // Example: ('mq', '5672', '/', 'u', 'p', timeout: '30') gives
            // 'host=mq;port=5672;virtualHost=/;username=u;password=p;timeout=30'.
            return string.Join(";", parts);
        }


        /// <summary>
        /// https://www.rabbitmq.com/uri-query-parameters.html
        /// </summary>
        public static string CreateConnString(
            string server,
            int port,
            string vhost,
            string user,
            string password,
            int requestedHeartBeat = -1,
            int timeout = -1,
            int prefetchCount = -1,
            bool publisherConfirms = true,
            bool persistentMessages = false,
            string platform = null,
            string product = null)
        {
            // Numbers are formatted with the invariant culture, so the text does not depend on the
            // current culture.
            var accumulator = new Dictionary<string, string>
            {
                { HostOptionName, server },
                { PortOptionName, port.ToString(CultureInfo.InvariantCulture) },
                { VirtualHostOptionName, vhost },
                { UsernameOptionName, user },
                { PasswordOptionName, password },
            };

            // -1, or any other negative value, means unset; 0 is written.
            if (requestedHeartBeat > -1)
            {
                accumulator.Add(RequestedHeartbeatOptionName, requestedHeartBeat.ToString(CultureInfo.InvariantCulture));
            }
            if (timeout > -1)
            {
                accumulator.Add(TimeoutOptionName, timeout.ToString(CultureInfo.InvariantCulture));
            }
            if (prefetchCount > -1)
            {
                accumulator.Add(PrefetchcountOptionName, prefetchCount.ToString(CultureInfo.InvariantCulture));
            }
            
            // bool.ToString gives 'True' or 'False', lowered here to 'true' or 'false'; both flags
            // are written on every call, e.g.
            // '...;publisherConfirms=true;persistentMessages=false'.
            accumulator.Add(PublisherConfirmsOptionName, publisherConfirms.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
            accumulator.Add(PersistentMessagesOptionName, persistentMessages.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

            // Blank or whitespace-only platform and product values are left out.
            if (!string.IsNullOrWhiteSpace(platform))
            {
                accumulator.Add(PlatformOptionName, platform);
            }
            if (!string.IsNullOrWhiteSpace(product))
            {
                accumulator.Add(ProductOptionName, product);
            }

            var parts = new List<string>(accumulator.Count);
            foreach (var kvp in accumulator)
            {
                parts.Add($"{kvp.Key}={kvp.Value}");
            }

            return string.Join(";", parts);
        }

        /// <summary>
        /// Produces the same output as the int-port overload, but takes the host from servers and
        /// moves port last, with a default of 5672, the standard AMQP port.
        /// </summary>
        public static string CreateConnString(
            string servers,
            string vhost,
            string user,
            string password,
            int requestedHeartBeat = -1,
            int timeout = -1,
            int prefetchCount = -1,
            bool publisherConfirms = true,
            bool persistentMessages = false,
            string platform = null,
            string product = null,
            int port = 5672)
        {
            var accumulator = new Dictionary<string, string>
            {
                { HostOptionName, servers },
                { PortOptionName, port.ToString(CultureInfo.InvariantCulture) },
                { VirtualHostOptionName, vhost },
                { UsernameOptionName, user },
                { PasswordOptionName, password },
            };

            if (requestedHeartBeat > -1)
            {
                accumulator.Add(RequestedHeartbeatOptionName, requestedHeartBeat.ToString(CultureInfo.InvariantCulture));
            }
            if (timeout > -1)
            {
                accumulator.Add(TimeoutOptionName, timeout.ToString(CultureInfo.InvariantCulture));
            }
            if (prefetchCount > -1)
            {
                accumulator.Add(PrefetchcountOptionName, prefetchCount.ToString(CultureInfo.InvariantCulture));
            }

            accumulator.Add(PublisherConfirmsOptionName, publisherConfirms.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
            accumulator.Add(PersistentMessagesOptionName, persistentMessages.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

            if (!string.IsNullOrWhiteSpace(platform))
            {
                accumulator.Add(PlatformOptionName, platform);
            }
            if (!string.IsNullOrWhiteSpace(product))
            {
                accumulator.Add(ProductOptionName, product);
            }

            var parts = new List<string>(accumulator.Count);
            foreach (var kvp in accumulator)
            {
                parts.Add($"{kvp.Key}={kvp.Value}");
            }

            return string.Join(";", parts);
        }


        /// <summary>
        /// Vraća <see cref="IDictionary&lt;string, object&gt;"/> koja se koristi za postavljanje <see cref="IConnection.ClientProperties"/>
        /// </summary>
        public static IDictionary<string, object> SetClientProperties(
            string userName,
            string hostname = null,
            bool publisherConfirms = true,
            bool persistentMessages = false,
            int requestedHeartbeat = 10,
            int timeout = 10,
            string applicationNameAndPath = null,
            string version = null,
            string product = null,
            string platform = null,
            string clientApi="Pelneto")
        {
            // Defaults are resolved in order because later ones depend on earlier ones: platform
            // falls back to hostname only after hostname itself has fallen back to the machine
            // name.
            var clientProperties = new Dictionary<string, object>();
            if (string.IsNullOrWhiteSpace(applicationNameAndPath))
            {
                // Element 0 of the command-line arguments is the program's own name or path.
                applicationNameAndPath = Environment.GetCommandLineArgs()[0];
            }

            if (string.IsNullOrWhiteSpace(version))
            {
                // GetExecutingAssembly returns the assembly containing this helper, so the default
                // version is this library's, not the calling application's.
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            // For a bare file name the directory part is empty, and for a root path it is null, so
            // application_location may hold either.
            string applicationName = Path.GetFileName(applicationNameAndPath);
            string applicationLocation = Path.GetDirectoryName(applicationNameAndPath);

            if (string.IsNullOrWhiteSpace(hostname))
            {
                hostname = Environment.MachineName;
            }
            if (string.IsNullOrWhiteSpace(product))
            {
                // Example: a path '/opt/app/worker' with no product gives product 'worker', and
                // with no platform and no hostname, platform becomes the machine name.
                product = applicationName;
            }
            if (string.IsNullOrWhiteSpace(platform))
            {
                platform = hostname;
            }

            clientProperties.Add("client_api", clientApi);
            clientProperties.Add("product", product);
            clientProperties.Add("platform", platform);
            clientProperties.Add("version", version);
            clientProperties.Add("application", applicationName);
            clientProperties.Add("application_location", applicationLocation);
            clientProperties.Add("machine_name", hostname);
            clientProperties.Add("username", userName);
            // Evaluated once, when this method runs.
            clientProperties.Add("connected", DateTimeHelper.IsoDateTimeNowWithTz());
            // Heartbeat and timeout default to 10 and are always written here, unlike the
            // connection strings, where -1 leaves them out.
            clientProperties.Add("requested_heartbeat", requestedHeartbeat.ToString(CultureInfo.InvariantCulture));
            clientProperties.Add("timeout", timeout.ToString(CultureInfo.InvariantCulture));
            // Unlike the connection strings, the booleans here keep bool.ToString's capitalised
            // 'True' and 'False'.
            clientProperties.Add("publisher_confirms", publisherConfirms.ToString(CultureInfo.InvariantCulture));
            clientProperties.Add("persistent_messages", persistentMessages.ToString(CultureInfo.InvariantCulture));

            return clientProperties;
        }
    }
}
