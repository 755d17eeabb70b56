/*
 * Keeps process-wide reporter settings in static properties and hands out one shared
 * WebProblemReporter built from them. Set the properties before the first GetProblemReporter call:
 * the reporter copies them into readonly fields when it is created and is then cached, so later
 * changes to these properties do not reach it.
 */
using Pelneto.Log;
using System;

namespace Pelneto.ProblemReporter
{
    [Obsolete("Use AlmReportHandler")]
    public static class ProblemReporterFactory
    {
        public static string StationId { get; set; }

        public static Uri Uri { get; set; }

        public static string ProgramVersion { get; set; }

        public static string BuildTechnologyName { get; set; }

        public static ILogger Logger { get; set; }

        public static string MachineGuid { get; set; }

        public static string LastReviewId { get; set; }

        private static IProblemReporter MyProblemReporter { get; set; }

        public static IProblemReporter GetProblemReporter()
        {
            if (MyProblemReporter != null)
            {
                return MyProblemReporter;
            }
            MyProblemReporter = new WebProblemReporter(StationId, MachineGuid, LastReviewId
                , ProgramVersion, BuildTechnologyName, Uri, Logger);

            return MyProblemReporter;
        }
    }
}
