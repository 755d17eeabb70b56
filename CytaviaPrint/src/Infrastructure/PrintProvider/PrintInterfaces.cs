/*
 * Declares the printing contracts: a provider that prints one file to a named printer and paper,
 * and a disposable queue that accepts print tasks and runs a consumer. Both expose statistics per
 * report type.
 */
using System;
using System.Collections.Generic;
using Pelneto.FileSystem;
using CytaviaPrint.Print;
using CytaviaPrint.Stats;

namespace CytaviaPrint.Infrastructure.PrintProvider
{
    public interface IPrintProvider
    {
        Dictionary<ReportTypeEnum, IStatsData> ReportStats { get; }

        /// <summary>0 when printed, -1 when not.</summary>
        int Print(IFileInfo fileInfo, ReportTypeEnum reportType, string printerName, string paperName, bool landscape = false, string paperSourceName = "");
    }

    public interface IPrintRequestQueue : IDisposable
    {
        Dictionary<ReportTypeEnum, IStatsData> ReportStats { get; }

        bool ProducePrintTask(PrintTaskData request);
        void RunConsumer();
        void StopConsumer();
    }
}
