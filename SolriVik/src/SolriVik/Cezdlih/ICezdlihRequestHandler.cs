/*
 * Declares a component that sends each of thirteen Cezdlih request kinds asynchronously, reports a
 * Result and offers a StopRequest call. The Enarucivanje and CovidImporter requests that the
 * dispatcher also carries have their own handlers. GetMessageStats maps request types to timing
 * statistics. GetMessageInProcess maps string keys to DateTime values; both are read-only views.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelneto.Cezdlih;
using Pelneto.Core;
using Pelneto.FailureHandling;

namespace SolriVik.Cezdlih
{
    public interface ICezdlihRequestHandler
    {
        void StopRequest();
        IReadOnlyDictionary<CezdlihRequest, ITimeOperationStat> GetMessageStats();
        IReadOnlyDictionary<string, System.DateTime> GetMessageInProcess();
        Task<Result> SendLagerAsync(LagerRequest message);
        Task<Result> SendNarudzbaAsync(NarudzbaRequest message);
        Task<Result> SendObavijestOCijepljenjuRequestAsync(ObavijestOCijepljenjuRequest message);
        Task<Result> SendOtpremnicaAsync(OtpremnicaRequest message);
        Task<Result> SendPrimkaAsync(PrimkaRequest message);
        /// <summary>
        /// Takes an OtpisRequest, matching the dispatcher's SetOnOtpisRequestAction.
        /// </summary>
        Task<Result> SendObavijestOPovratuOtpisuCjepivaAsync(OtpisRequest message);
        Task<Result> SendObavijestONedolazakNaCijepljenjeAsync(ObavijestONedolazakNaCijepljenjeRequest message);
        Task<Result> SendPrijavaNuspojaveCijepljenjaAsync(PrijavaNuspojaveCijepljenjaRequest message);
        /// <summary>
        /// Takes a SlanjePlanaImunizacijeRequest, matching the dispatcher's
        /// SetOnSlanjePlanaImunizacijeRequestAction.
        /// </summary>
        Task<Result> SendPlanImunizacijeAsync(SlanjePlanaImunizacijeRequest message);
        Task<Result> SendPreuzimanjeOtpremniceAsync(PreuzimanjeOtpremniceRequest message);
        Task<Result> SendPreuzimanjePlanaImunizacijeAsync(PreuzimanjePlanaImunizacijeRequest message);
        Task<Result> SendUpitOCijepnomKartonuOsobeAsync(UpitOCijepnomKartonuOsobeRequest message);
        Task<Result> SendOtkazivanjeObavijestOCijepljenjeAsync(OtkazivanjeObavijestOCijepljenjeRequest message);
    }
}
