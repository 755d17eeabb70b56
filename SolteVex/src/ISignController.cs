/*
 * Disposable signing controller with Run and an EnqueueSignTask method that takes sign tasks and
 * returns a bool.
 */
using Pelneto.Core;
using System;

namespace SolteVex
{
	namespace Signature
	{
		public interface ISignController : IDisposable
		{
			void Run();
			bool EnqueueSignTask(SignTaskData request);
		}
	}
}
