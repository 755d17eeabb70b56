/*
 * Sends problem reports. The constructor stores the context, logger and default messages, copies
 * extra reporter parameters, and writes station, machine, address, logger and version settings
 * into static ProblemReporterFactory members. Send2CytaviaSupportAsync logs the description, fills
 * empty messages from the defaults and merges the stored parameters into the payload. It then
 * refreshes the review identifiers from the last review in the data folder and hands a Problem to
 * the reporter from the factory. SetDefaultMsg and SetDefaultAdditionalReporterParameters change
 * the stored defaults between sends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.ProblemReporter;
using Pelneto.Review;

namespace Pelneto.Support
{
    [Obsolete("Use AlmReportHandler")]
    public class CytaviaSupportSenderBase : ICytaviaSupportSender
    {
        protected Dictionary<string, string> ProblemReporterParameters { get; private set; }
        protected ILogger Logger { get; private set; }
        protected IProgramContextSimple MyContext { get; private set; }

        protected string DefaultMsg1 { get; set; }
        protected string DefaultMsg2 { get; set; }
        protected string DefaultMsg3 { get; set; }

        public CytaviaSupportSenderBase(IProgramContextSimple context,
            Dictionary<string, string> additionalReporterParameters = null,
            string defaultMsg1 = "",
            string defaultMsg2 = "",
            string defaultMsg3 = "",
            Uri problemUri = null)
        {
            context.CheckNotNull(nameof(context));

            MyContext = context;
            Logger = context.Logger;

            DefaultMsg1 = defaultMsg1;
            DefaultMsg2 = defaultMsg2;
            DefaultMsg3 = defaultMsg3;

            if (problemUri == null)
            {
                problemUri = new Uri("https://reports.example/api_v6/problem.php");
            }

            ProblemReporterParameters = new Dictionary<string, string>();

            if (additionalReporterParameters != null)
            {
                foreach (var val in additionalReporterParameters)
                {
                    ProblemReporterParameters[val.Key] = val.Value;
                }
            }

            // These are static assignments, so constructing another sender with a different
            // context replaces the station, machine, address, logger and version for every
            // instance.
            ProblemReporterFactory.StationId = context.StationId;
            ProblemReporterFactory.MachineGuid = context.MachineGuid;
            ProblemReporterFactory.Uri = problemUri;
            ProblemReporterFactory.Logger = Logger;
            ProblemReporterFactory.ProgramVersion = context.ApplicationVersion;
        }

        /// <param name="description">Naziv greške koja se šalje</param>
        /// <param name="msg1">Try close msg.1</param>
        /// <param name="msg2">Try close msg.2</param>
        /// <param name="msg3">Try close msg.3</param>
        /// <param name="postPayload">Dodatni logovi</param>
        public async Task<bool> Send2CytaviaSupportAsync(string description, string msg1 = "", string msg2 = "", string msg3 = "", Dictionary<string, string> postPayload = null)
        {
            // The description is logged as an error before any other step, even if the send later
            // fails.
            Logger.LogError(description);

            if (string.IsNullOrWhiteSpace(msg1))
            {
                msg1 = DefaultMsg1;
            }

            if (string.IsNullOrWhiteSpace(msg2))
            {
                msg2 = DefaultMsg2;
            }

            if (string.IsNullOrWhiteSpace(msg3))
            {
                msg3 = DefaultMsg3;
            }

            // Checked a second time so that when both the argument and DefaultMsg3 are blank, msg3
            // falls back to the application name and version joined by a space.
            if (string.IsNullOrWhiteSpace(msg3))
            {
                msg3 = MyContext.ApplicationName + " " + MyContext.ApplicationVersion;
            }

            // A null or empty payload is replaced by the stored parameter dictionary itself.
            // Otherwise the caller's dictionary is modified in place, and stored parameters
            // overwrite caller values that share a key.
            if (postPayload == null || postPayload.Count == 0)
            {
                postPayload = ProblemReporterParameters;
            }
            else
            {
                if (ProblemReporterParameters.Count > 0)
                {
                    foreach (var val in ProblemReporterParameters)
                    {
                        postPayload[val.Key] = val.Value;
                    }
                }
            }

            var reviewParser = new ReviewParser(Logger);

            var reviewData = reviewParser.GetLastReviewData(MyContext.DataFolder);

            // A failed review lookup is only logged. The send still goes ahead with the factory's
            // review settings left as they are.
            if (!reviewData.Success)
            {
                Logger.LogError(reviewData.Error);
            }
            else
            {
                var review = reviewData.Value;

                // Review values are adopted only when the context has no machine GUID or its GUID
                // matches the review's. On a mismatch the previous LastReviewId stays. With a
                // blank context GUID, the review's GUID replaces the one the constructor set.
                if (!string.IsNullOrWhiteSpace(MyContext.MachineGuid) && MyContext.MachineGuid != review.MachineGuid)
                {
                    Logger.LogError("CytaviaSupportSenderBase.Send2CytaviaSupportAsync MachineGuid nije jednak onom u LastReview datoteci. Potreban novi review.");
                }
                else
                {
                    ProblemReporterFactory.LastReviewId = review.ReviewId;
                    ProblemReporterFactory.MachineGuid = review.MachineGuid;
                }
            }

            return await
                ProblemReporterFactory.GetProblemReporter()
                    .SendAsync(new Problem(description, msg1, msg2, msg3), postPayload)
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Blank arguments leave their default unchanged, so defaults can be updated one at a time
        /// but never cleared through this method.
        /// </summary>
        public void SetDefaultMsg(string msg1 = "", string msg2 = "", string msg3 = "")
        {
            if (!string.IsNullOrWhiteSpace(msg1))
            {
                DefaultMsg1 = msg1;
            }

            if (!string.IsNullOrWhiteSpace(msg2))
            {
                DefaultMsg2 = msg2;
            }

            if (!string.IsNullOrWhiteSpace(msg3))
            {
                DefaultMsg3 = msg3;
            }
        }

        /// <summary>
        /// Merges into the existing parameters rather than replacing them. Matching keys are
        /// overwritten, and a null argument does nothing.
        /// </summary>
        public void SetDefaultAdditionalReporterParameters(Dictionary<string, string> additionalReporterParameters)
        {
            if (additionalReporterParameters != null)
            {
                foreach (var val in additionalReporterParameters)
                {
                    ProblemReporterParameters[val.Key] = val.Value;
                }
            }
        }
    }
}
