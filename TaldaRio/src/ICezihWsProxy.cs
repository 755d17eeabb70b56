/*
 * Executes one CezihWsRequest synchronously and returns its response, and also gives timing
 * statistics keyed by string.
 */
using System.Collections.Generic;
using FenmeNexWs;
using Pelneto.Core;

namespace TaldaRio
{
    public interface ICezihWsProxy
    {
        CezihWsResponse Exec(CezihWsRequest request);
        Dictionary<string, ITimeOperationStat> GetMessageStats();
    }
}
