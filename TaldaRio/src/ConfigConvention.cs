/*
 * Holds fixed service endpoints for the live and test environments, plus a timeout, a default file
 * lifetime and a content-size limit.
 */
using System;

namespace TaldaRio
{
    public class ConfigConvention 
    {
        public Uri CezihWsUri { get; } = new Uri("https://portal.cezih.hr/CezihWs/ws");
        public Uri TestCezihWsUri { get; } = new Uri("https://portal.cezih.hr/CezihWsTest/ws");
        public Uri RacuniWsUri { get; } = new Uri("https://ws.cezih.hr:15443/racizv");
        public Uri TestRacuniWsUri { get; } = new Uri("https://certws.cezih.hr:49443/racizv");
        public const int CezihTimeout = 600_000;
        public const string DefaultMinFileLifetime = "7d";
        /// <summary>
        /// 50 * 1024 evaluates to 51200.
        /// </summary>
        public const int DefaultMaxRacIzvContentSize = 50 * 1024;
    }
}
