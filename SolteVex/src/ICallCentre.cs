/*
 * Disposable contract whose RunAsync reports how the program ended as an exit status.
 */
using Pelneto.Core;
using System;
using System.Threading.Tasks;

namespace SolteVex
{
	public interface ICallCentre : IDisposable
	{
		Task<CytaviaExitStatus> RunAsync();
	}
}
