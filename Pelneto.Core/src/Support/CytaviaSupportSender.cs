/*
 * Configures the base sender unchanged, then stores the application name under parameter key "n"
 * so that sent payloads include it.
 */
using System;
using System.Collections.Generic;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.ProblemReporter;

namespace Pelneto.Support
{
    [Obsolete("Use AlmReportHandler")]
    public class CytaviaSupportSender : CytaviaSupportSenderBase, ICytaviaSupportSender
    {
        public CytaviaSupportSender(IProgramContextSimple context, Dictionary<string, string> additionalReporterParameters = null, string defaultMsg1 = "", string defaultMsg2 = "", string defaultMsg3 = "", Uri problemUri = null) : base(context, additionalReporterParameters, defaultMsg1, defaultMsg2, defaultMsg3, problemUri)
        {
            // Add, unlike the indexer the base uses, throws ArgumentException if
            // additionalReporterParameters already held an "n" key.
            ProblemReporterParameters.Add("n", context.ApplicationName);
        }
    }
}
