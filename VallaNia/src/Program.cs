/*
 * Entry point that installs the global exception handler and then parses the command line. When
 * parsing succeeds, it runs the chosen action and the legion's disk cleaner. The review step only
 * runs for the "review" verb, but cleaning runs after every successful parse, whichever verb was
 * given. The process always ends through Environment.Exit, using the CytaviaExitStatus from
 * parsing as its exit code.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TorneVan.ExceptionHandlers;
using VallaNia.DiskCleaner;
using VallaNia.Startup;
using Pelneto.Core;
using Pelneto.Review;
using Pelneto.Extensions;

namespace VallaNia
{
    internal static class Program
    {
        public static async Task Main(string[] args)
        {
            // The handler is registered before parsing, so failures during CLI handling are also
            // caught. Its logger is attached later, inside ParseCli.
            GlobalExceptionsHandler.AddHandler("VallaNia", Legion.Cytavia, true, "44399FC2-5579-4057-9C3A-92354E348325", false);
            VallaNiaContext ctx = new VallaNiaContext();
            var exitCode = ctx.ParseCli(args);
            if (exitCode == CytaviaExitStatus.NoError)
            {
                if (ctx.ThisProgramLegion == Legion.Alaska)
                {
                    // A MachineGuid failure is only logged, and execution continues with whatever
                    // MachineGuid the context holds.
                    var machineGuidResult = ctx.CheckMachineGuid();
                    if (machineGuidResult.Failure)
                    {
                        var msg = "*** Ne mogu postaviti MachineGuid. ***";
                        ctx.Logger.LogInfo("VallaNia " + msg);
                    }
                }

                if (ctx.ActionToExecute == "review")
                {
                    CytaviaReview review = new CytaviaReview(ctx.Logger, ctx.MachineGuid, ctx.StationId, ctx.PostRewievUri, ctx.ApplicationVersion);
                    review.Create();
                    if (ctx.ThisProgramLegion == Legion.Cytavia)
                    {
                        // Cytavia posts the review as JSON to the ALM service; Alaska uses
                        // review.Send instead.
                        var rs = new ReviewSender(ctx.AlmUri, ctx.AlmVersion, ctx.StationId, ctx.MachineGuid, ctx.ApplicationVersion, WebHelper.CreateUserAgent(ctx.ApplicationName, ctx.ApplicationVersion), ctx.Logger, ctx.MainCancellationToken);
                        var sendReviewResult = await rs.SendAsync(review).ConfigureAwait(false);
                        // The review is saved to the data folder only after a successful send. A
                        // failed send leaves nothing saved.
                        if (sendReviewResult.Success)
                        {
                            // spremi da se ne šalje na provjeru prečesto
                            review.Save(ctx.DataFolder);
                        }
                    }

                    if (ctx.ThisProgramLegion == Legion.Alaska)
                    {
                        CytaviaExitStatus httpStatus = review.Send();
                        if (httpStatus == CytaviaExitStatus.NoError)
                        {
                            // spremi da se ne šalje na provjeru prečesto
                            review.Save(ctx.DataFolder);
                        }
                    }
                }

                // The two legion checks are separate ifs. For any other legion value, no cleaner
                // runs.
                if (ctx.ThisProgramLegion == Legion.Cytavia)
                {
                    CytaviaDataCleaner cytaviaDataCleaner = new CytaviaDataCleaner(ctx);
                    cytaviaDataCleaner.Run();
                }

                if (ctx.ThisProgramLegion == Legion.Alaska)
                {
                    AwOrdDataCleaner awOrdCleaner = new AwOrdDataCleaner(ctx);
                    awOrdCleaner.Run();
                }
            }

            Environment.ExitCode = (int) exitCode;
            ctx.Logger.LogInfo($"VallaNia kraj {exitCode}");
            // Environment.Exit ends the process at once with the exit code set just above.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
