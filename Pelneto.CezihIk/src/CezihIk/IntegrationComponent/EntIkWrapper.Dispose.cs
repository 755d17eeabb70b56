using System;

namespace CezihIk.IntegrationComponent
{
    public partial class EntIkWrapper
    {
        /// <summary>
        /// Stops the agent's message handling once; the single instance is released so that a new
        /// wrapper can be made.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing) _hcAgent?.StopMessageHandling();
            if (ReferenceEquals(s_singleInstance, this)) s_singleInstance = null;
            _disposed = true;
        }
    }
}
