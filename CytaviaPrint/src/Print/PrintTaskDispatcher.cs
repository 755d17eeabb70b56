/*
 * Routes report files to print queues, one queue per report type. The constructor maps the label,
 * A4, A5 and A3 definitions from the context. Configure keeps the definitions that have a printer
 * name and builds one IPrintRequestQueue for each through the injected factory.
 * SendFileToPrintQueue classifies a file by its full name, fills a PrintTaskData from that type's
 * definition and enqueues it; when no queue fits, it publishes UnknownPrintQueueMessage instead.
 * RunConsumers and StopConsumers start and stop every queue, and ReportStats merges their
 * statistics by report type.
 */
using System;
using System.Collections.Generic;
using Pelneto.Config;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using CytaviaPrint.Infrastructure;
using CytaviaPrint.Infrastructure.PrintProvider;
using CytaviaPrint.Stats;
using CytaviaPrint.StartUp;
using Easy.MessageHub;
// ReSharper disable UnusedAutoPropertyAccessor.Local
// ReSharper disable UnusedMemberInSuper.Global
#pragma warning disable 1591

namespace CytaviaPrint.Print
{
  public interface IPrintTaskDispatcher : IDisposable
  {
    void RunConsumers();
    void StopConsumers();
    bool SendFileToPrintQueue(IFileInfo request);
    Dictionary<ReportTypeEnum, IStatsData> ReportStats();
  }

  public class PrintTaskDispatcher : IPrintTaskDispatcher
{
    private bool _disposed;

    #region DI

    private readonly IMessageHub _messageHub;
    private readonly ISelectPrintQueueStrateqy _selectPrintQueueStrateqy;
    /// <summary>
    /// Called once for each configured report type with that type and its definition; it returns
    /// the queue that serves the type.
    /// </summary>
    private readonly Func<ReportTypeEnum, PrintQueueDefinition, IPrintRequestQueue> _getPrintRequestQueue;

#endregion

    private Dictionary<ReportTypeEnum, IPrintRequestQueue> FileQueues { get; set; }
    private Dictionary<ReportTypeEnum, PrintQueueDefinition> ReportTypeToPrintQueueDefinition { get; set; }

    public PrintTaskDispatcher(ICytaviaPrintContext context,
      IMessageHub messageHub,
      ISelectPrintQueueStrateqy selectPrintQueueStrateqy,
      Func<ReportTypeEnum, PrintQueueDefinition, IPrintRequestQueue> getPrintRequestQueue)
    {
      Preconditions.CheckNotNull(context, nameof(context));
      _messageHub = messageHub;
      _selectPrintQueueStrateqy = selectPrintQueueStrateqy;
      _getPrintRequestQueue = getPrintRequestQueue;
      var reportTypeToPrintQueueDefinition = new Dictionary<ReportTypeEnum, PrintQueueDefinition>
      {
        { ReportTypeEnum.label, context.ReportLabel },
        { ReportTypeEnum.a4, context.ReportA4 },
        { ReportTypeEnum.a5, context.ReportA5 },
        { ReportTypeEnum.a3, context.ReportA3 },
      };
      Configure(reportTypeToPrintQueueDefinition);
    }

    /// <summary>
    /// A factory passed here replaces the injected one for this call only.
    /// </summary>
    private void Configure(Dictionary<ReportTypeEnum, PrintQueueDefinition> reportTypeToPrintQueueDefinition,
      Func<ReportTypeEnum, PrintQueueDefinition, IPrintRequestQueue> getPrintRequestQueue = null)
    {
      if (getPrintRequestQueue == null)
      {
        getPrintRequestQueue = _getPrintRequestQueue;
      }
      ReportTypeToPrintQueueDefinition = new Dictionary<ReportTypeEnum, PrintQueueDefinition>();
      foreach (var keyValue in reportTypeToPrintQueueDefinition)
      {
        var queueDefinition = keyValue.Value;
        // A definition with a blank printer name gets no queue. For example, if
        // ReportA5.PrinterName is empty, a5 files are later answered with UnknownPrintQueueMessage
        // and false.
        if (!string.IsNullOrWhiteSpace(queueDefinition.PrinterName))
        {
          ReportTypeToPrintQueueDefinition[keyValue.Key] = queueDefinition;
        }
      }
      // Both dictionaries are rebuilt, so a repeat call replaces the queue set without stopping
      // the old queues.
      FileQueues =
        new Dictionary<ReportTypeEnum, IPrintRequestQueue>(ReportTypeToPrintQueueDefinition.Count);
      foreach (var keyValue in ReportTypeToPrintQueueDefinition)
      {
        var reportType = keyValue.Key;
        var queueDefinition = keyValue.Value;
        FileQueues[reportType] = getPrintRequestQueue(reportType, queueDefinition);
      }
    }

    public void RunConsumers()
    {
      foreach (var printRequestQueue in FileQueues.Values)
      {
        printRequestQueue.RunConsumer();
      }
    }

    public void StopConsumers()
    {
      foreach (var printRequestQueue in FileQueues.Values)
      {
        printRequestQueue.StopConsumer();
      }
    }

    public bool SendFileToPrintQueue(IFileInfo request)
    {
      Preconditions.CheckNotNull(request, nameof(request));
      var reportType = _selectPrintQueueStrateqy.SelectReportType(request.FullName);
      if (reportType == ReportTypeEnum.unknown)
      {
        _messageHub.Publish(new UnknownPrintQueueMessage
        {
          FileName = request.FullName
        });
        return false;
      }
      // A type that the strategy recognises but that has no configured printer is treated like an
      // unknown one.
      if (!FileQueues.ContainsKey(reportType))
      {
        _messageHub.Publish(new UnknownPrintQueueMessage
        {
          FileName = request.FullName
        });
        return false;
      }
      if (!FileQueues.TryGetValue(reportType, out var fileQueue))
      {
        _messageHub.Publish(new UnknownPrintQueueMessage
        {
          FileName = request.FullName
        });
        return false;
      }

      // Always present when FileQueues has the key, because both dictionaries are filled from the
      // same kept definitions.
      var def = ReportTypeToPrintQueueDefinition[reportType];
      var printTaskData = new PrintTaskData
      {
        FileInfo = request,
        FileName = request.FullName,
        ReportType = reportType,
        PaperName = def.PaperName,
        PrintMethod = def.PrintMethod,
        PageOrientation = def.Orientation,
        PaperSourceName = def.PaperSourceName
      };
      // True means the job was queued, not printed. The print outcome arrives later as a
      // PrintResultMessage from the queue.
      return fileQueue.ProducePrintTask(printTaskData);
    }

    public Dictionary<ReportTypeEnum, IStatsData> ReportStats()
    {
      var res = new Dictionary<ReportTypeEnum, IStatsData>();
      foreach (var fileQueue in FileQueues.Values)
      {
        var queueReportStats = fileQueue.ReportStats;
        // Several queues may report the same type, so their values are summed per type.
        foreach (var reportType in queueReportStats.Keys)
        {
          var queueStatsData = queueReportStats[reportType];
          if (res.ContainsKey(reportType))
          {
            var resStatsData = res[reportType];
            // Example: label Count 3 from one queue and 2 from another gives a new StatsData named
            // label with Count 5. ErrorsCount, TotalElapsed and TotalSize add up the same way.
            var statsData = new StatsData(reportType.ToString())
            {
              Count = resStatsData.Count + queueStatsData.Count,
              ErrorsCount = resStatsData.ErrorsCount + queueStatsData.ErrorsCount,
              TotalElapsed = resStatsData.TotalElapsed + queueStatsData.TotalElapsed,
              TotalSize = resStatsData.TotalSize + queueStatsData.TotalSize,
            };
            res[reportType] = statsData;
          }
          else
          {
            // The first entry seen for a type is stored as the queue returned it.
            res[reportType] = queueStatsData;
          }
        }
      }
      return res;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_disposed == true)
      {
        return;
      }
      // Runs whether or not disposing is true. It only stops the consumers through StopConsumers
      // and does not dispose the queues themselves.
      StopConsumers();
      _disposed = true;// Indicate that the instance has been disposed.
    }
  }
}
