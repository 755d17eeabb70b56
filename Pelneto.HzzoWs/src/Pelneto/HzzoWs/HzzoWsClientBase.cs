/*
 * Creates a new osiginfo client for each call, set up with the configured service URL and the
 * client certificate, and sent with pre-authentication on.
 */
#pragma warning disable 1591

namespace Pelneto.HzzoWs
{
    public static class HzzoWsClientBase
    {
        public static osiginfo BuildOsigInfo()
        {
            var client = new osiginfo();
            client.Url = CommonResources.HzzoOsigInfoServiceUrl;
            client.ClientCertificates.Add(CommonResources.MyX509Certificate2);
            client.PreAuthenticate = true;

            // A timeout of -2 or lower keeps the client's own default; -1 and any higher value is
            // set as given.
            var timeout = CommonResources.HzzoWsTimeout;
            if (timeout > -2)
            {
                client.Timeout = timeout;
            }

            return client;
        }
    }
}

#pragma warning restore 1591
