/*
 * Parses time interval text into a TimeSpan, with a default also given as text.
 */
using Pelneto.FailureHandling;
using System;

namespace Pelneto.Config
{
    public interface IStringParser
    {
        TimeSpan ParseTimeInterval(string timeIntervalValue, string defaultValue);
    }
}
