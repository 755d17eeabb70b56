using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Log;

namespace TorneVan.ExceptionHandlers
{
    /// <summary>
    /// Process-wide unhandled exception handler for the desktop programs; hands every call on to
    /// Pelneto.Core.UnhandledExceptionHandler, which holds the state.
    /// </summary>
    public static class GlobalExceptionsHandler
    {
        public static void AddHandler(string internalName, Legion legion, bool useSingleInstance, string myGuid, bool globalMutex)
        {
            UnhandledExceptionHandler.AddHandler(internalName, legion, useSingleInstance, myGuid, globalMutex);
        }

        public static void SetLogger(ILogger logger)
        {
            UnhandledExceptionHandler.SetLogger(logger);
        }

        public static void SetAlmReporter(IAlmReportFileHandler almReportHandler)
        {
            UnhandledExceptionHandler.SetAlmReporter(almReportHandler);
        }
    }
}
