/*
 * Contracts for ALM reporting: the reporter sends one JSON report of a type, and the collector
 * opens an interval, gathers reports into its store and sends them, in that order.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using System;
using System.Threading.Tasks;

namespace SyreLia.Alm
{
    public interface IAlmProblemReporter
    {
        Task<Result<string>> SendAsync(AlmReportEnum reportType, string jsonData);
    }

    public interface IAlmReportCollector
    {
        string OpenNewIntervalIfNeeded();
        Task<Result<int>> SendAllFromRepository(TimeSpan almReportExpiryPeriod);
        Task<Result<int>> CollectAllToRepositoryAsync(TimeSpan almReportExpiryPeriod);
    }
}
