using Pelneto.FileSystem;
using Pelneto.Log;
using CytaviaPrint.Stats;
using PdfiumViewer;
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using Pelneto.Extensions;

namespace CytaviaPrint.Infrastructure.PrintProvider
{
    /// <summary>
    /// Prints one PDF at a time, across all queues, through PdfiumViewer and keeps timing statistics
    /// per report type.
    /// </summary>
    public class PdfiumPrint : IPrintProvider
    {
        readonly ILogger _logger;
        static readonly object _requestInProcess = new object();

        /// <summary>
        /// Print indexes this by report type both on success and in the catch block, so every
        /// report type passed in, None included, needs an entry. A missing key in the catch block
        /// escapes the method as an exception.
        /// </summary>
        public System.Collections.Generic.Dictionary<Print.ReportTypeEnum, IStatsData> ReportStats { get; private set; }

        /// <param name="logger"></param>
        public PdfiumPrint(ILogger logger)
        {
            _logger = logger;
            ReportStats = StatsUtil.CreateReportStats();
        }

        /// <summary>
        /// printa PDF datoteku na zadani printer.
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="reportType">report</param>
        /// <param name="printerName">imePrintera</param>
        /// <param name="paperName">imePapira</param>
        /// <param name="landscape">da li je u landscape modu</param>
        /// <param name="paperSourceName">iz kojeg se sve lijevka printati. prazno za default</param>
        public int Print(IFileInfo fileInfo, Print.ReportTypeEnum reportType, string printerName, string paperName, bool landscape = false , string paperSourceName = "")
        {
            Preconditions.CheckNotNull(fileInfo, nameof(fileInfo));
            var fileName = fileInfo.FullName;
            const string _functionName_ = "PdfiumPrint.Print";
            // 0 means printed and -1 means failed; no other value is returned.
            var result = -1;

            _logger.LogDebug($"{_functionName_} start: '{fileName}' -> '{printerName}' (paperName='{paperName}', landscape={landscape}, paperSourceName='{paperSourceName}')");

            var stw = new Stopwatch();
            try
            {
                //apache ne bi trebao bacati ovu funkciju više puta od printa i može biti da prvi print u apache završi i to se prevede u printPdf; pa će oni opet zvati ovu funkciju
                //u tom trenutku će se još izvršavati prva instanca ove funkcije i pelneto će pogunuti, jer nemamo dovoljno resursa za dvije instance printa
                lock (_requestInProcess)
                {
                    // One print at a time for all queues. Timing starts after the lock is taken, so
                    // time spent waiting is not counted.
                    stw.Restart();
                    PrinterSettings printerSettings = new PrinterSettings() { PrinterName = printerName, Copies = 1 };
                    PageSettings pageSettings = new PageSettings(printerSettings) { Margins = new Margins(0, 0, 0, 0), Landscape = landscape };

                    if (!string.IsNullOrWhiteSpace(paperName))
                    {
                        //PaperName smo dobili od print jobera.
                        var papers = printerSettings.PaperSizes;
                        // Names are compared exactly, case included; with no match, the printer's
                        // default paper size stays. The same holds for paper sources below.
                        foreach (PaperSize ps in papers)
                        {
                            if (ps.PaperName == paperName)
                            {
                                pageSettings.PaperSize = ps;
                                break;
                            }
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(paperSourceName))
                    {
                        //PaperSource smo dobili od print jobera.
                        var papers = printerSettings.PaperSources;
                        foreach (PaperSource ps in papers)
                        {
                            if (ps.SourceName == paperSourceName)
                            {
                                pageSettings.PaperSource = ps;
                                break;
                            }
                        }
                    }

                    using (PdfDocument pdfDocument = PdfDocument.Load(fileName))
                    {
                        using (PrintDocument printDocument = pdfDocument.CreatePrintDocument())
                        {
                            printDocument.DocumentName = fileName;
                            printDocument.PrinterSettings = printerSettings;
                            printDocument.DefaultPageSettings = pageSettings;
                            // StandardPrintController prints without the progress dialog that the
                            // default controller shows.
                            printDocument.PrintController = new StandardPrintController();
                            printDocument.Print();
                        }
                    }

                    // Reached only after Print() returns; any failure on the way goes to the
                    // catch, which counts an error instead of a time.
                    result = 0;
                    stw.Stop();
                    ReportStats[reportType].AddCallWithSize(stw.Elapsed, fileInfo.Length);
                    _logger.LogStatus($"{_functionName_} OK '{fileName}' (size: {fileInfo.Length}, time: {stw.Elapsed.ToString(@"hh\:mm\:ss\.fff", System.Globalization.CultureInfo.InvariantCulture)}) -> '{printerName}' (paperName='{paperName}', landscape={landscape}, paperSourceName='{paperSourceName}') (result={result})");
                }
            }
            catch (Exception e)
            {
                stw.Stop();
                ReportStats[reportType].AddError();
                result = -1;
                _logger.LogException($"{_functionName_} ERROR '{fileName}' -> '{printerName}' (paperName='{paperName}', landscape={landscape}, paperSourceName='{paperSourceName}')", e);
            }
            return result;
        }
    }

    public class PrintTaskData
    {
        public string FileName { get; set; }
        public IFileInfo FileInfo { get; set; }
        public Print.ReportTypeEnum ReportType { get; set; }
        public string PaperName { get; set; }
        public string PaperSourceName { get; set; }
        public Pelneto.Config.PrintMethod PrintMethod { get; set; }
        public Pelneto.Config.PageOrientation PageOrientation { get; set; }
    }
}
