using Pelneto.Extensions;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// problem is 257, apart from the others, so only the named values should be relied on.
    /// Synonyms share the value of the lower-case name and are ordered so that Enum.ToString()
    /// still returns it: ToString names the report folder and file extension and is the report
    /// type sent to ALM (SyreLia AlmReportCollector reads .fatal/.exception/.problem files as
    /// FatalReport/ExceptionReport/ProblemReport).
    /// </summary>
    public enum AlmReportEnum
    {
        Undefined = unknown,
        None = unknown,
        unknown = 0,

        Fatal = fatal,
        FatalReport = fatal,
        fatal = 1,

        Exception = exception,
        ExceptionReport = exception,
        exception = 2,

        Problem = problem,
        ProblemReport = problem,
        ProblemExtend = problem, // Problem | ProblemExtend == problem
        problem = 0x00000101, // 257 
        Code257 = problem,

        // aktivnosti/obavijesti (noviji Pelneto.Core): zasebni bitovi, Email | Vanjski se kombiniraju
        AlarmOnly = 0x00001000,
        Alm = 0x00002000,
        Diagnostic = 0x00004000,
        Email = 0x00008000,
        Error = 0x00010000,
        ErrorAll = 0x00020000,
        Jaldeno = 0x00040000,
        Misconfiguration = 0x00080000,
        PrijavaZarazneBolesti = 0x00100000,
        ReportAndNotify = 0x00200000,
        RestExternalError = 0x00400000,
        Vanjski = 0x00800000
    }
}
