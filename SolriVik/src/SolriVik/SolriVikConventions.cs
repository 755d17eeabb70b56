/*
 * Holds shared constants and a run contract: a 5000 ms wait between response checks, a -1 sentinel
 * for an unspecified maximum wait, error code strings, and a disposable call centre whose run
 * returns a CytaviaExitStatus.
 */
using System;
using System.Threading.Tasks;
using Pelneto.Core;
using SolriVik.Cezdlih;

namespace SolriVik
{
    public static class SolriVikConventions
    {
        public const int WaitBetweenResponseCheckInMs = 5 * 1000;
        public const int MaxWaitForCezdlihResponseNotSpecified = -1;
    }

    public static class FenmeNexWsErrors
    {
        public const string UnknownRequest = "ERR_UNKNOWN_REQUEST";
        public const string UnknownAction = "ERR_UNKNOWN_ACTION";
        public const string DuplicateRequest = "ERR_DUPLICATE_REQUEST";
        public const string WrongCardId = "ERR_WRONG_CARD_ID";
    }

    public interface ICallCentre : IDisposable
    {
        Task<CytaviaExitStatus> CallCentreRunAsync();
    }
}
