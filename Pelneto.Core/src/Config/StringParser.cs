using Pelneto.Core.Types;
using System;

namespace Pelneto.Config
{
    /// <summary>
    /// Instance ovog razreda koriste se u razredu API-ja, radi parsiranja ulaznih, tekstualnih stringova.
    /// Mogu se koristiti i za interne parsiranje teksta, izvan domene razreda API-ja, no nije to i priljagodeno za tu specifičnu svrhu.
    /// </summary>
    public class StringParser : IStringParser
    {
        /// <summary>
        /// A value that is empty or fails to parse falls back to defaultValue. An empty or
        /// unparseable default gives TimeSpan.Zero, never an exception.
        /// </summary>
        public TimeSpan ParseTimeInterval(string timeIntervalValue, string defaultValue)
        {
            if (!string.IsNullOrWhiteSpace(timeIntervalValue) && TimeInterval.TryParse(timeIntervalValue, out TimeSpan ti))
            {
                return ti;
            }

            if (string.IsNullOrWhiteSpace(defaultValue))
            {
                return TimeSpan.Zero;
            }
            else
            {
                if (TimeInterval.TryParse(defaultValue, out TimeSpan ti1))
                {
                    return ti1;
                }

                return TimeSpan.Zero;
            }
        }
    }
}
