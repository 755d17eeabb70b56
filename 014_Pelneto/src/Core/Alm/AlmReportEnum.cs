using Pelneto.Extensions;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// problem is 257, apart from the others, so only the named values should be relied on.
    /// </summary>
    public enum AlmReportEnum
    {
        unknown,
        fatal,
        exception,

        problem = 0x00000101 // 257 
    }
}
