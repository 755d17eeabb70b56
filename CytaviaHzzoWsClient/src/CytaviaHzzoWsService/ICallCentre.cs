/*
 * Contract for a disposable runner: RunAsync yields an exit status and GetStats returns a string.
 */
using Pelneto.Core;
using System;
using System.Threading.Tasks;

namespace CytaviaHzzoWsService
{
	public interface ICallCentre : IDisposable
	{
		Task<CytaviaExitStatus> RunAsync();

		string GetStats();
	}
}
