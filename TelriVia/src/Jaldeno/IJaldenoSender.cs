using Pelneto.Core;
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelneto.Jaldeno
{
    /// <summary>
    /// None comes first, so a default JaldenoRequest means no request.
    /// </summary>
    public enum JaldenoRequest
    {
        None,
        ITI18,
        ITI41,
        ITI43,
        ITI57,
    }

    public interface IJaldenoSender : IDisposable
    {
        void StopRequest();

        Task<Result> SendJaldenoMessageITI41Async(JaldenoITI41Request request);
        Task<Result> SendJaldenoMessageITI43Async(JaldenoITI43Request request);
        Task<Result> SendJaldenoMessageITI57Async(JaldenoITI57Request request);
        Task<Result> SendJaldenoMessageITI18Async(JaldenoITI18Request request);

        /// <summary>
        /// Statistics are grouped by request kind; the in-process map is keyed by a string id with
        /// a DateTime.
        /// </summary>
        IReadOnlyDictionary<JaldenoRequest, ITimeOperationStat> GetMessageStats();
        //for debug
        IReadOnlyDictionary<string, DateTime> GetMessageInProcess();

        /// <summary>
        /// Ready when the sender has a certificate and no stop was requested; otherwise
        /// errorDescription (and GetLastJaldenoNotifyText) says why not.
        /// </summary>
        bool IsJaldenoReady(bool logIt, out string errorDescription);
        string GetLastJaldenoNotifyText();
    }
}
