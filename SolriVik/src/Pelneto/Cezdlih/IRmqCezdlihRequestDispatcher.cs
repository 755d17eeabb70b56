/*
 * Declares a disposable dispatcher that consumes incoming requests and hands each one to the async
 * callback registered for its type. Fifteen setters each store one callback. They cover the
 * Cezdlih request types plus the Enarucivanje list request and the CovidImporter request, whose
 * types come from the imported namespaces. Every callback returns a FailureHandling.Result, which
 * is the same result type ConsumeAsync reports.
 */
using System;
using System.Threading.Tasks;
using Pelneto.CovidImporter;
using Pelneto.Enarucivanje;

namespace Pelneto.Cezdlih
{
    public interface IRmqCezdlihRequestDispatcher : IDisposable
    {
        Task<FailureHandling.Result> ConsumeAsync();
        /// <summary>
        /// Each setter takes a Func returning a Task of Result, so a handler reports success or
        /// failure asynchronously through the Result.
        /// </summary>
        void SetOnLagerRequestAction(Func<LagerRequest, Task<FailureHandling.Result>> onLagerRequest);
        void SetOnNarudzbaRequestAction(Func<NarudzbaRequest, Task<FailureHandling.Result>> onNarudzbaRequest);
        /// <summary>
        /// Unlike most setters, this name has no Action suffix, as do the Enarucivanje and
        /// CovidImporter setters; implementers must match each name exactly as declared.
        /// </summary>
        void SetOnObavijestOCijepljenjuRequest(Func<ObavijestOCijepljenjuRequest, Task<FailureHandling.Result>> onObavijestOCijepljenjuRequest );
        void SetOnObavijestONedolazakNaCijepljenjeRequestAction(
            Func<ObavijestONedolazakNaCijepljenjeRequest, Task<FailureHandling.Result>>
                onObavijestONedolazakNaCijepljenjeRequest);
        void SetOnOtpisRequestAction(Func<OtpisRequest, Task<FailureHandling.Result>> onOtpisRequest);
        void SetOnOtpremnicaRequestAction(Func<OtpremnicaRequest, Task<FailureHandling.Result>> onOtpremnicaRequest);
        void SetOnPreuzimanjeOtpremniceRequestAction(
            Func<PreuzimanjeOtpremniceRequest, Task<FailureHandling.Result>> onPreuzimanjeOtpremniceRequest);
        void SetOnPreuzimanjePlanaImunizacijeRequestAction(Func<PreuzimanjePlanaImunizacijeRequest, Task<FailureHandling.Result>> onPreuzimanjePlanaImunizacijeRequest);
        void SetOnPrijavaNuspojaveCijepljenjaRequestAction(
            Func<PrijavaNuspojaveCijepljenjaRequest, Task<FailureHandling.Result>>
                onPrijavaNuspojaveCijepljenjaRequest);
        void SetOnPrimkaRequestAction(Func<PrimkaRequest, Task<FailureHandling.Result>> onPrimkaRequest);
        void SetOnSlanjePlanaImunizacijeRequestAction(Func<SlanjePlanaImunizacijeRequest, Task<FailureHandling.Result>> onSlanjePlanaImunizacijeRequest);
        void SetOnUpitOCijepnomKartonuOsobeRequestAction(Func<UpitOCijepnomKartonuOsobeRequest, Task<FailureHandling.Result>> onUpitOCijepnomKartonuOsobeRequest);
        void SetOnOtkazivanjeObavijestOCijepljenjeRequestAction(
            Func<OtkazivanjeObavijestOCijepljenjeRequest, Task<FailureHandling.Result>>
                onOtkazivanjeObavijestOCijepljenjeRequest);

        void SetOnEnarucivanjeListaNarucenihRequest(Func<EnarucivanjeListaNarucenihRequest, Task<FailureHandling.Result>> onEnarucivanjeListaNarucenihRequest);

        void SetOnCovidImporterRequest(Func<CovidImporterRequest, Task<FailureHandling.Result>> onCovidImporterRequest);

    }
}
