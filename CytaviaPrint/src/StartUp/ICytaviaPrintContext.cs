/*
 * Declares the settings the print program reads from its context: the document folder, one print
 * queue per report size and for labels, document retention, its own and the manager's addresses,
 * and the manager ping switch.
 */
using System;
using Pelneto.Config;
using Pelneto.Core;

namespace CytaviaPrint.StartUp
{
   public interface ICytaviaPrintContext : IProgramContextSimple
   {
      string DocumentPath { get; }

      PrintQueueDefinition ReportA3 { get; }
      PrintQueueDefinition ReportA4 { get; }
      PrintQueueDefinition ReportA5 { get; }
      PrintQueueDefinition ReportLabel { get; }

      TimeSpan DocumentsExpireInterval { get; }
      int DocumentsToKeep { get; }

      string MyNetMqAddress { get; }
      string ManagerAddress { get; }

      TimeSpan DeletePrintedDocumentsInterval { get; }
      bool PingManagerEnabled { get; }
   }
}
