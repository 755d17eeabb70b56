using System;
using System.Threading.Tasks;
using Pelneto.Core;

namespace CezihClient
{
	/// <summary>
	/// Represents callcentre contact point in business layer
	/// </summary>
	public interface ICallCentre : IDisposable
	{
		/// <summary>
		/// Finishes with the exit status of the run.
		/// </summary>
		Task<CytaviaExitStatus> CallCentreRunAsync();
		void CallCentreStop();
	}
}
