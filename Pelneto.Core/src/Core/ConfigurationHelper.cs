/*
 * Turns raw configuration text into durations, first removing surrounding quotes with
 * ConfigurationParser.GetString and then reading the rest with TimeInterval.TryParse. Unlike the
 * static parser, it holds an injected logger, which records text that cannot be read and the
 * exception path of the millisecond conversion.
 */
using System;
using System.Runtime.CompilerServices;
using Pelneto.Core.Types;
using Pelneto.Log;

namespace Pelneto.Core
{
    public class ConfigurationHelper
    {
        private readonly ILogger _logger;

        public ConfigurationHelper(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the parsed interval as whole milliseconds, with the fraction dropped by the int
        /// cast. Unreadable text returns defaultValue without being logged.
        /// </summary>
        public int GetIntervalInMs(string value, int defaultValue = 0)
        {
            value = ConfigurationParser.GetString(value);
            if (!TimeInterval.TryParse(value, out TimeSpan parsedValue))
            {
                return defaultValue;
            }

            try
            {
                return (int) parsedValue.TotalMilliseconds;
            }
            catch (Exception e)
            {
                _logger.LogException("ConfigurationHelper.GetIntervalInMs: " + value, e);
            }

            return defaultValue;
        }

        public TimeSpan GetTimeSpan(string value, string defaultValue = "")
        {
            value = ConfigurationParser.GetString(value);
            // TimeInterval.TryParse takes an empty text as zero; a missing setting gets the default.
            if (!string.IsNullOrWhiteSpace(value) && TimeInterval.TryParse(value, out TimeSpan parsedValue))
            {
                return parsedValue;
            }

            string className = $"ConfigurationHelper.GetTimeSpan";

            if (!string.IsNullOrWhiteSpace(value))
                _logger.LogError($"{className}: ne prepoznajem TimeInterval: {value}");

            // A value that is present but unreadable is logged above and then falls back here as
            // well. A defaultValue that is itself unreadable yields TimeSpan.Zero and logs a
            // second error.
            if (!TimeInterval.TryParse(defaultValue, out parsedValue))
            {
                parsedValue = TimeSpan.Zero;
                _logger.LogError($"{className}: ne prepoznajem defaultValue za TimeInterval: {defaultValue}");
            }

            return parsedValue;
        }
    }
}
