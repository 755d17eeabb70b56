/*
 * Parses the print service's INI section into four report definitions, a document folder and
 * retention settings, and appends matching switches to the ProgramArgs inherited from
 * ServiceConfig. ParsePrintHashTable first runs the base service parsing, which for the Print
 * service adds only the MQ port. It then normalizes each print_*_on value through
 * GetPrintReportDefinition, which parses it and re-emits a compact colon-separated form. Each
 * switch is added only when its value is non-blank, except -C and -E, which are always appended.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Types;
using Pelneto.Extensions;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class PrintConfig : ServiceConfig, IPrintConfig
    {
        public string PrintReportA3 { get; protected set; }
        public string PrintReportA4 { get; protected set; }
        public string PrintReportA5 { get; protected set; }
        public string PrintReportLabel { get; protected set; }
        public string DocumentPath { get; protected set; }
        public TimeSpan PrintDocumentExpireInterval { get; protected set; }
        public string PrintDocumentsToKeep { get; protected set; }
        public TimeSpan PrintDeletePrintedDocumentsInterval { get; protected set; }
        
        public PrintConfig(ConfigurationHelper configurationHelper) : base(CytaviaService.Print, "CytaviaPrint", configurationHelper) { }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public void ParsePrintHashTable(Section section)
        {
            // A null section throws before any property or argument is changed.
            Preconditions.CheckNotNull(section, nameof(section));
            ParseServiceHashTable(section);
            var printA3DefinitionString = section.Get("print_a3_on", "");
            PrintReportA3 = GetPrintReportDefinition(printA3DefinitionString);
            var printA4DefinitionString = section.Get("print_a4_on", "");
            PrintReportA4 = GetPrintReportDefinition(printA4DefinitionString);

            var printA5DefinitionString = section.Get("print_a5_on", "");
            PrintReportA5 = GetPrintReportDefinition(printA5DefinitionString);
            var printLabelDefinitionString = section.Get("print_label_on", "");
            PrintReportLabel = GetPrintReportDefinition(printLabelDefinitionString);

            // When document_path is missing, the folder defaults to "%MyDocuments%\\Downloads",
            // which ConfigurationParser.GetPath resolves.
            DocumentPath = ConfigurationParser.GetPath(section.Get("document_path", ""), "%MyDocuments%\\Downloads");
            // Defaults to one hour when document_expire_interval is absent.
            PrintDocumentExpireInterval = MyHelper.GetTimeSpan(section.Get("document_expire_interval", ""), "1h");
            // Kept as a string with default "3", and appended later with no space, giving " -K3".
            PrintDocumentsToKeep = ConfigurationParser.GetString(section.Get("documents_to_keep", ""), "3");
            // Defaults to one minute when delete_printed_documents_interval is absent.
            PrintDeletePrintedDocumentsInterval = MyHelper.GetTimeSpan(section.Get("delete_printed_documents_interval", ""), "1m");
            if (!string.IsNullOrWhiteSpace(PrintReportA3))
            {
                ProgramArgs += $" --a3 \"{PrintReportA3}\"";
            }

            if (!string.IsNullOrWhiteSpace(PrintReportA4))
            {
                ProgramArgs += $" --a4 \"{PrintReportA4}\"";
            }

            if (!string.IsNullOrWhiteSpace(PrintReportA5))
            {
                ProgramArgs += $" --a5 \"{PrintReportA5}\"";
            }

            if (!string.IsNullOrWhiteSpace(PrintReportLabel))
            {
                ProgramArgs += $" -L \"{PrintReportLabel}\"";
            }

            if (!string.IsNullOrWhiteSpace(DocumentPath))
            {
                ProgramArgs += $" -D \"{DocumentPath}\"";
            }

            if (!string.IsNullOrWhiteSpace(PrintDocumentsToKeep))
            {
                ProgramArgs += $" -K{PrintDocumentsToKeep}";
            }

            // Spaces are stripped from the readable interval so it reaches the program as a single
            // token after -C; the same is done for -E below.
            var timeSpanPrintDeletePrintedDocumentsInterval = TimeInterval.ToHumanReadable(PrintDeletePrintedDocumentsInterval).Replace(" ", "");
            ProgramArgs += $" -C {timeSpanPrintDeletePrintedDocumentsInterval}";
            var timeSpanPrintDocumentExpireInterval = TimeInterval.ToHumanReadable(PrintDocumentExpireInterval).Replace(" ", "");
            ProgramArgs += $" -E {timeSpanPrintDocumentExpireInterval}";
        }

        private string GetPrintReportDefinition(string forReportType)
        {
            // A blank definition returns an empty string, which makes the caller skip that
            // report's switch.
            var definition = ConfigurationParser.GetString(forReportType);
            if (string.IsNullOrWhiteSpace(definition))
            {
                return string.Empty;
            }

            var ctx = $"{nameof(PrintConfig)}.{nameof(GetPrintReportDefinition)} ({forReportType}={definition})";
            var parser = new PrintQueueDefinitionParser();
            var printQueueDefinition = parser.Parse(definition);
            // A definition from which the parser gets no printer name throws ProgramException,
            // aborting the whole section parse.
            if (string.IsNullOrWhiteSpace(printQueueDefinition.PrinterName))
            {
                throw new ProgramException($"{ctx} ne prepoznajem konfiguraciju.");
            }

            // Orientation and print method are shortened to the first letter of their enum names;
            // an enum value named Landscape would become "L".
            var orientation = printQueueDefinition.Orientation.ToString().Substring(0, 1);
            var method = printQueueDefinition.PrintMethod.ToString().Substring(0, 1);
            // The paper source is added as a fifth field only when present; for example, printer
            // P1, orientation L, paper A4 and method X give "P1:L:A4:X".
            if (string.IsNullOrWhiteSpace(printQueueDefinition.PaperSourceName))
            {
                return $"{printQueueDefinition.PrinterName}:{orientation}:{printQueueDefinition.PaperName}:{method}";
            }

            return $"{printQueueDefinition.PrinterName}:{orientation}:{printQueueDefinition.PaperName}:{method}:{printQueueDefinition.PaperSourceName}";
        }
    }
}
