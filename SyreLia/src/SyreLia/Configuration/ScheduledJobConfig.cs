/*
 * Holds the settings for one named scheduled job, with the update packet's name passed to
 * CommonConfig. ParseScheduledJobConfig first applies the common parsing, then reads the cron
 * text, the command path, a run-count limit and a time window. Missing values give an empty cron,
 * a run count of 0 and an unbounded window from DateTimeOffset.MinValue to MaxValue.
 */
using System;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class ScheduledJobConfig : CommonConfig, IScheduledJobConfig
    {
        public string ScheduledJobName { get; }
        public DateTimeOffset NotBefore { get; set; }
        public DateTimeOffset NotAfter { get; set; }
        public TimeSpan RepeatAfter { get; set; }
        public string CronExpressionString { get; set; }
        public int MaxRunCount { get; set; }

        public ScheduledJobConfig(CytaviaUpdatePacket updatePacket, string scheduledJobName, ConfigurationHelper configurationHelper)
            : base(updatePacket.ToString(), configurationHelper)
        {
            ScheduledJobName = scheduledJobName;
        }

        public void ParseScheduledJobConfig(Section section)
        {
            ParseCommonHashTable(section);

            CronExpressionString = ConfigurationParser.GetString(section.Get("cron", ""), "");
            ProgramCommand = ConfigurationParser.GetString(section.Get("path", ""), "");
            MaxRunCount = ConfigurationParser.GetInt(section.Get("max_run_count", ""), 0);
            NotBefore = ConfigurationParser.GetDateTimeOffsetValue(section.Get("not_before", ""), DateTimeOffset.MinValue);
            NotAfter = ConfigurationParser.GetDateTimeOffsetValue(section.Get("not_after", ""), DateTimeOffset.MaxValue);
            RepeatAfter = MyHelper.GetTimeSpan(section.Get("repeat_after", ""), "");
        }
    }
}
