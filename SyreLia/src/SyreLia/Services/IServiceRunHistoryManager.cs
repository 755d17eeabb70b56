/*
 * Internal store of service run history: adds a run with version, start time and exit status, and
 * reads the last run. The start time is a DateTime, not a DateTimeOffset.
 */
#nullable enable

using SyreLia.Storage;
using Pelneto.Core;
using Pelneto.FailureHandling;
using System;
using System.Threading.Tasks;

namespace SyreLia.Services
{
	internal interface IServiceRunHistoryManager
	{
		Task<Result> AddToHistory(CytaviaService service, string version, DateTime start, CytaviaExitStatus result);
		RunHistoryDTO GetLastRunHistory(CytaviaService service);
	}
}
