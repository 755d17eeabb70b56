/*
 * Holds the osiginfo service URL and the timeout given to its constructor; neither value can be
 * changed from outside the class afterwards.
 */
using Pelneto.Core;

namespace Pelneto.HzzoWs
{
    public class HzzoWsConfiguration : IHzzoWsConfiguration
    {
        public string HzzoOsigInfoServiceUrl { get; private set; }
        public int HzzoWsTimeout { get; private set; }

        public HzzoWsConfiguration(string hzzoOsigInfoServiceUrl, int hzzoWsTimeout)
        {
            HzzoOsigInfoServiceUrl = hzzoOsigInfoServiceUrl;
            HzzoWsTimeout = hzzoWsTimeout;
        }
    }
}
