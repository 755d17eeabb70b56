/*
 * Maps a file path to a report type by matching only its file name against the regular expression
 * given to the constructor, then parsing the first capture group as a ReportTypeEnum name,
 * ignoring case. A name that fails the match, or whose group names no known report type, is logged
 * as an error and yields ReportTypeEnum.None.
 */
using Pelneto.Log;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace CytaviaPrint.Print
{
    /// <summary>
    /// Služy do decidowania u koju točno queue ide posao za print temeljem pravila zadanog regularnim izrazom.
    /// </summary>
    public class SelectPrintQueueByFileName : ISelectPrintQueueStrateqy
    {
        readonly Regex _regexRule;
        private readonly ILogger _logger;

        /// <param name="logger">logger</param>
        /// <param name="expression">expr</param>
        public SelectPrintQueueByFileName(ILogger logger, string expression)
        {
            _logger = logger;
            // Singleline lets '.' also match newlines; an invalid expression throws here, at
            // construction.
            _regexRule = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
        }

        public ReportTypeEnum SelectReportType(string fileName)
        {
            const string _functionName_ = "SelectPrintQueueByFileName.SelectReportType";
            // The directory is stripped, so for "C:\in\abc_42.pdf" the rule only sees
            // "abc_42.pdf".
            var onlyFileName = Path.GetFileName(fileName);
            var match = _regexRule.Match( onlyFileName );
            if (!match.Success)
            {
                _logger.LogError($"{_functionName_} filename '{fileName}' nije po pravilima. Ignoriram.");
                return ReportTypeEnum.None;
            }
            // The expression must define a first capture group holding the report name; for
            // example, ^([a-z]+)_ on "abc_42.pdf" gives "abc".
            var reportTypeName = match.Groups[1].Value;
            if (!Enum.TryParse<ReportTypeEnum>(reportTypeName, true, out var reportType))
            {
                _logger.LogError($"{_functionName_} filename '{fileName}' je za report '{reportTypeName}' koji nije poznat. Ignoriram.");
                return ReportTypeEnum.None;
            }
            _logger.LogDebug($"{_functionName_} filename '{fileName}' je report '{reportType}'");
            return reportType;
        }
    }
}
