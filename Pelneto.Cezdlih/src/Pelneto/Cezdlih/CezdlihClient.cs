/*
 * Sends logistics and vaccination messages to two SOAP endpoints and returns each reply as a
 * Result of a DTO. Each public operation follows the same path. It builds an op label for logging,
 * picks an endpoint through GetUri and gets a newly configured channel from GetClient. It then
 * maps its arguments into a generated request, checks the shared cancellation token, awaits the
 * call and maps the reply into a DTO. Most requests carry a header built from porukaID and the
 * local clock. The only state shared between instances is the static server certificate callback,
 * and each constructor replaces it under a lock.
 */
using Pelneto.Cezih;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Security;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using CezdlihServiceReference;
using static Pelneto.FailureHandling.Result;


namespace Pelneto.Cezdlih;

/// <summary>
/// This is a SOAP client for the logistics and vaccination endpoints. Each public operation opens
/// its own signed channel, maps DTOs to request types, and maps the response header, status and
/// error list back to DTOs. It reports every failure as a Result and does not throw.
/// </summary>
public class CezdlihClient : ICezdlihClient
{
    /// <summary>
    /// Guards the remove, store and add steps on the static callback. Without it, two constructors
    /// running at once could both remove the same old handler and then both add their own, which
    /// would leave two handlers registered.
    /// </summary>
    private static readonly object _callbackLock = new object();
    /// <summary>
    /// Holds the handler that was last added to ServicePointManager, so the next constructor can
    /// remove exactly that delegate. The delegate is bound to an instance, so it keeps that
    /// client's validator, logger and ALM reporter reachable until a newer client replaces it.
    /// </summary>
    private static System.Net.Security.RemoteCertificateValidationCallback _registeredCallback;
    /// <summary>
    /// Created once in the constructor by CreateCezihOk and used only from IsCertificateValid.
    /// </summary>
    private readonly CertificateValidator _certificateValidator;
    private readonly ILogger _logger;
    /// <summary>
    /// Global switch for message XML logging. GetClient combines it with each call's logXml
    /// argument and with the logger level, so passing logXml true cannot turn on logging that this
    /// switch or the level keeps off.
    /// </summary>
    private readonly bool _logXmlEnabled;
    /// <summary>
    /// Logistics endpoint, which GetUri(false) returns.
    /// </summary>
    private readonly Uri _cezdlihWsUri;
    /// <summary>
    /// Vaccination endpoint, which GetUri(true) returns.
    /// </summary>
    private readonly Uri _eVacUri;
    /// <summary>
    /// Client certificate that GetClient puts on each new channel's credentials before
    /// SetCertificate runs.
    /// </summary>
    private readonly X509Certificate2 _certificate2;
    /// <summary>
    /// Receives an entry for each exception caught by an operation and for each server certificate
    /// that the validator rejects.
    /// </summary>
    private readonly IAlmReportFileHandler _almReporter;
    /// <summary>
    /// The three timeouts are passed unchanged to ConnectionHelper.CreateCustomBinding each time
    /// GetClient builds a channel.
    /// </summary>
    private TimeSpan _openTimeout;
    private TimeSpan _sendTimeout;
    private TimeSpan _closeTimeout;
    /// <summary>
    /// The token is fixed when the client is constructed and is shared by all operations. It is
    /// checked before each send, but it is never passed to the service calls.
    /// </summary>
    private readonly CancellationToken _ct;


    /// <summary>
    /// Sends one order with its vaccine groups, which
    /// RequestHelper.CreateNarudzbenicaZahtjevCjepivo maps. When datumKreiranjaNarudzbenice is not
    /// passed, it keeps default(DateTime), which is DateTime.MinValue, and that value goes into the
    /// request as it is because nothing here checks or replaces it.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjeNarudzbenicaAsync(
    string porukaID, string brojNarudzbenice,
    string podaciOLokacijiSkladista, string podaciOSkladistu, string sifraUstanoveNarucitelj,
    string sifraUstanoveOdKojegSeNarucuje, List<GrupaCjepivaNarudzbeDTO> grupeCjepiva, DateTime datumKreiranjaNarudzbenice = default,
    bool logXml = true)
    {
        // The op label, which includes porukaID, starts the debug line, the exception log entry
        // and the cancellation failure text of this call, so all three can be matched to one
        // message.
        var op = "CezdlihClient.SlanjeNarudzbenicaAsync porukaID=" + porukaID;
        // GetUri only returns a field and cannot throw, so reading the endpoint outside the try
        // leaves nothing uncaught.
        var uri = GetUri(false);
        try
        {
            // Disposing the WCF client at the end of the using block closes the channel, and the
            // close is limited by _closeTimeout. If the channel has faulted, the dispose can
            // itself throw, and that exception is also caught below.
            using (var client = GetClient(uri, logXml))
            {
                // The local clock, not UTC, is read once and stamped into the request header. The
                // header time therefore marks when the request was built, which can be earlier
                // than when it is sent.
                var currentDate = DateTime.Now;

                var request = new SlanjeNarudzbenicaSlanjeNarudzbenicaRequest
                {
                    DatumKreiranjaNarudzbenice = datumKreiranjaNarudzbenice,
                    BrojNarudzbenice = brojNarudzbenice,
                    Cjepiva = RequestHelper.CreateNarudzbenicaZahtjevCjepivo(grupeCjepiva),
                    PodaciOLokacijiSkladista = podaciOLokacijiSkladista,
                    PodaciOSkladistu = podaciOSkladistu,
                    SifraUstanoveNarucitelj = sifraUstanoveNarucitelj,
                    SifraUstanoveOdKojegSeNarucuje = sifraUstanoveOdKojegSeNarucuje,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                // Cancellation is checked only once, after the request is built and before the
                // call is sent. A token that is cancelled while the call is in flight does not
                // stop the call, because the token is not passed to the service method.
                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                // The debug line comes after the cancellation check, so a cancelled call writes no
                // debug line and only returns the failed Result.
                _logger.LogDebug2($"{op} prije {nameof(client.SlanjeNarudzbenicaAsync)} uri={uri}");

                // ConfigureAwait(false) means the rest of the method, including the Dispose at the
                // end of the using block, can run on a thread-pool thread and not on the caller's
                // context.
                var result = (await client.SlanjeNarudzbenicaAsync(request).ConfigureAwait(false)).SlanjeNarudzbenicaResult;

                // The response header fields are read without null checks. If the service returns
                // a result with no IdentifikatorOdgovor, a NullReferenceException is thrown, and
                // the catch below turns it into a failed Result.
                return Ok(new CezdlihResponseWithStatusDTO(
        result.IdentifikatorOdgovor.PorukaID,
        result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.IdentifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            // Every failure in this method, including a failure in GetClient, is reported to ALM,
            // logged, and returned as Fail with the exception message. The method never rethrows,
            // so callers have to check the Result and cannot rely on catching exceptions.
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            // The full exception goes to the log under the op label, while the returned Result
            // carries only e.Message. The porukaID and the stack trace are therefore in the log
            // but not in the Result.
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }


    /// <summary>
    /// Sends three document numbers, the institution code and the vaccine lines from
    /// RequestHelper.CreatePrimkaCjepiva. The reply status comes from StatusOdgovor, not
    /// StatusOdgovora as in SlanjeNarudzbenicaAsync, because the generated result types name it
    /// differently. Both end up in the same DTO position.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjePrimkeAsync(
        string porukaID, string sifraUstanove,
        string brojNarudzbenice, string brojOtpremnice, string brojPrimke,
        List<PrimkaCjepivoDTO> primkeCjepiva,
        bool logXml = true)
    {
        var op = "CezdlihClient.SlanjePrimkeAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new SlanjePrimkeSlanjePrimkeRequest
                {
                    BrojNarudzbenice = brojNarudzbenice,
                    BrojOtpremnice = brojOtpremnice,
                    BrojPrimke = brojPrimke, 
                    Cjepiva = RequestHelper.CreatePrimkaCjepiva(primkeCjepiva),
                    SifraUstanove = sifraUstanove,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                // Returning here still leaves the using block, so the client that was built but
                // not used is disposed before the failed Result reaches the caller.
                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.SlanjePrimkeAsync)} uri={uri}");

                // A SOAP fault or transport error comes out of this await as an exception. The
                // using block then disposes the channel, and the catch below turns the exception
                // into a failed Result.
                var result = (await client.SlanjePrimkeAsync(request).ConfigureAwait(false)).SlanjePrimkeResult;

                // An Ok Result only means that a reply arrived and was mapped. Errors that the
                // service reports inside a normal reply are in the list from GetListaGreska, so
                // callers must check that list and the status themselves.
                return Ok(new CezdlihResponseWithStatusDTO(
        result.IdentifikatorOdgovor.PorukaID,
        result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.IdentifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovor,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            // Every operation uses this ALM category except the XmlException branch of
            // UpitOCijepnomKartonuOsobeAsync, which reports under its own category.
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }


    /// <summary>
    /// Fetches data for one order number and institution code. The reply header is read from
    /// Identifikator, not IdentifikatorOdgovor, and the reply has no status field. The DTO
    /// therefore gets the header, the list mapped by ResponseHelper.GetOtpremniceDTO and the error
    /// list.
    /// </summary>
    public async Task<Result<CezdlihResponseOtpremniceDTO>> PreuzimanjeOtpremniceAsync(
        string porukaID, string sifraUstanove,
        string brojNarudzbenice,
        bool logXml = true)
    {
        var op = "CezdlihClient.PreuzimanjeOtpremniceAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PreuzimanjeOtpremnicePreuzimanjeOtpremniceRequest
                {
                    BrojNarudzbenice = brojNarudzbenice,
                    SifraUstanove = sifraUstanove,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate)
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseOtpremniceDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PreuzimanjeOtpremniceAsync)} uri={uri}");

                var result = (await client.PreuzimanjeOtpremniceAsync(request).ConfigureAwait(false)).PreuzimanjeOtpremniceResult;

                return Ok(new CezdlihResponseOtpremniceDTO(
        result.Identifikator.PorukaID,
        result.Identifikator.VrijemeZaprimanjaZahtjeva,
        result.Identifikator.VrijemeSlanja,
        ResponseHelper.GetOtpremniceDTO(result.Otpremnice),
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseOtpremniceDTO>(e.Message);
        }
    }


    /// <summary>
    /// Sends a notice with a reason code, the sender and receiver institution codes and the vaccine
    /// lines from RequestHelper.CreateVracenihOtpisanihCjepiva. sifraRazloga is an int that is
    /// passed without a range check, and the notice date is a required argument with no default.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> ObavijestOPovratuOtpisuCjepivaAsync(
    string porukaID,
    string brojObavijestiOPovratuOtpisu,
    DateTime datumObavijestiOPovratuOtpisu,
    int sifraRazloga,
    string sifraUstanovePosiljatelja,
    string sifraUstanovePrimatelja,
    List<VracenaCjepivaDTO> vracenaCjepiva,
    bool logXml = true)
    {
        var op = "CezdlihClient.ObavijestOPovratuOtpisuCjepivaAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new ObavijestOPovratuOtpisuCjepivaObavijestOPovratuOtpisuCjepivaRequest
                {
                    SifraRazloga = sifraRazloga,
                    VracenihOtpisanihCjepiva = RequestHelper.CreateVracenihOtpisanihCjepiva(vracenaCjepiva),
                    BrojObavijestiOPovratuOtpisu = brojObavijestiOPovratuOtpisu,
                    DatumObavijestiOPovratuOtpisu = datumObavijestiOPovratuOtpisu,
                    SifraUstanovePosiljatelja = sifraUstanovePosiljatelja,
                    SifraUstanovePrimatelja=sifraUstanovePrimatelja,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.ObavijestOPovratuOtpisuCjepivaAsync)} uri={uri}");

                var result = (await client.ObavijestOPovratuOtpisuCjepivaAsync(request).ConfigureAwait(false)).ObavijestOPovratuOtpisuCjepivaResult;
                return Ok(new CezdlihResponseWithStatusDTO(
        result.IdentifikatorOdgovor.PorukaID,
        result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.IdentifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends a document with its number, the order it belongs to, both institution codes, three
    /// warehouse descriptions, two dates and the vaccine lines from
    /// RequestHelper.CreatePopisIzdanihCjepivaZaOtpremnicu.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjeOtpremniceAsync(
    string porukaID, string brojOtpremnice, string brojNarudzbenice,
    string sifraUstanovePosiljatelja, string sifraUstanovePrimatelja,
    string podaciOSkladistuSKojeSeIzdaje, string podaciOSkladistuNaKojeSeIzdaje,
    string podaciOLokacijiSkladista,
    DateTime planiraniDatumDostave, DateTime datumOtpremnice,
    List<IzdanoCjepivoZaOtpremnicuDTO> izdanaCjepiva,
    bool logXml = true)
    {
        var op = "CezdlihClient.SlanjeOtpremniceAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                // PlaniraniDatumDostaveSpecified is always set to true, so the planned delivery
                // date is always serialized, even when the caller passes default(DateTime).
                // DatumOtpremnice is set here without any Specified flag.
                var request = new SlanjeOtpremniceSlanjeOtpremniceRequest
                {
                    BrojNarudzbenice = brojNarudzbenice,
                    DatumOtpremnice = datumOtpremnice,
                    BrojOtpremnice = brojOtpremnice,
                    SifraUstanovePosiljatelja = sifraUstanovePosiljatelja,
                    SifraUstanovePrimatelja = sifraUstanovePrimatelja,
                    PodaciOSkladistuSKojeSeIzdaje = podaciOSkladistuSKojeSeIzdaje,
                    PodaciOSkladistuNaKojeSeIzdaje = podaciOSkladistuNaKojeSeIzdaje,
                    PodaciOLokacijiSkladista = podaciOLokacijiSkladista,
                    PlaniraniDatumDostave = planiraniDatumDostave,
                    PlaniraniDatumDostaveSpecified = true,
                    PopisIzdanihCjepiva = RequestHelper.CreatePopisIzdanihCjepivaZaOtpremnicu(izdanaCjepiva),
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.SlanjeOtpremniceAsync)} uri={uri}");

                var result = (await client.SlanjeOtpremniceAsync(request).ConfigureAwait(false)).SlanjeOtpremniceResult;

                return Ok(new CezdlihResponseWithStatusDTO(
                    result.IdentifikatorOdgovor.PorukaID,
                    result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
                    result.IdentifikatorOdgovor.VrijemeSlanja,
                    result.StatusOdgovora,
                    ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }


    /// <summary>
    /// Sends the stock list of one institution. The contract names differ from this method's name:
    /// it calls client.SlanjeLagerAsync and reads SlanjeLagerResult.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjeLageraAsync(
        string porukaID, string sifraUstanove, List<LagerDTO> lagerList,
        bool logXml = true)
    {
        var op = "CezdlihClient.SlanjeLageraAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                // The stock list is mapped before the request object is made. Mapping errors are
                // caught by the same general handler as call errors.
                var lager = RequestHelper.CreateLager(lagerList);

                var request = new SlanjeLagerSlanjeLagerRequest
                {
                    SifraUstanove = sifraUstanove,
                    Lager = lager,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                // nameof yields the contract method name SlanjeLagerAsync, so the debug line names
                // the service operation, not this method.
                _logger.LogDebug2($"{op} prije {nameof(client.SlanjeLagerAsync)} uri={uri}");

                var result = (await client.SlanjeLagerAsync(request).ConfigureAwait(false)).SlanjeLagerResult;

                // Status is read from StatusOdgovor, as in SlanjePrimkeAsync and SlanjeZipAsync.
                return Ok(new CezdlihResponseWithStatusDTO(
          result.IdentifikatorOdgovor.PorukaID,
          result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
          result.IdentifikatorOdgovor.VrijemeSlanja,
          result.StatusOdgovor,
          ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }


    /// <summary>
    /// Fetches the plan for one year and institution. Unlike in SlanjePlanaImunizacijeAsync, godina
    /// is not checked here, so any int, including 0 or a negative value, is sent to the service.
    /// </summary>
    public async Task<Result<CezdlihResponsePlanImunizacijeDTO>> PreuzimanjePlanaImunizacijeAsync(
        string porukaID, int godina, string sifraUstanove,
        bool logXml = true)
    {
        var op = "CezdlihClient.PreuzimanjePlanaImunizacijeAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PreuzimanjePlanaImunizacijePreuzimanjePlanaImunizacijeRequest
                {
                    Godina = godina,
                    SifraUstanove = sifraUstanove,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponsePlanImunizacijeDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PreuzimanjePlanaImunizacijeAsync)} uri={uri}");

                var result = (await client.PreuzimanjePlanaImunizacijeAsync(request).ConfigureAwait(false)).PreuzimanjePlanaImunizacijeResult;

                // When the reply leaves the deadline unspecified, DateTime.MaxValue is used in its
                // place. That value is later than any real date, so a caller's check such as now >
                // deadline stays false for a plan with no deadline. The plan year from the reply
                // is passed on unchanged.
                return Ok(new CezdlihResponsePlanImunizacijeDTO(
          result.IdentifikatorOdgovor.PorukaID,
          result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
          result.IdentifikatorOdgovor.VrijemeSlanja,
          result.DatumDoKadaTrebaPoslatiIspunjeniPlanSpecified ? result.DatumDoKadaTrebaPoslatiIspunjeniPlan : DateTime.MaxValue,
          result.GodinuZaKojuSeTraziPlan,
          ResponseHelper.GetGrupeCjepiva(result.GrupaCjepiva),
          ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponsePlanImunizacijeDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends the filled plan for one year. It is the only operation here that checks its arguments
    /// before the try, and the only one that builds its whole request outside the using block.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjePlanaImunizacijeAsync(
        string porukaID, string sifraUstanove, int godinuZaKojuSeTraziPlan, List<GrupaCjepivaDTO> grupeCjepiva,
        DateTime? datumDoKadaTrebaPoslatiIspunjeniPlan = null,
        bool logXml = true)
    {
        var op = "CezdlihClient.SlanjePlanaImunizacijeAsync porukaID=" + porukaID;
        // Both precondition checks return before GetUri and before the try block. A failure here
        // is therefore not written to the ALM report or logged as an exception. It only comes back
        // to the caller as a failed Result.
        if (string.IsNullOrWhiteSpace(sifraUstanove))
            return Result.Fail<CezdlihResponseWithStatusDTO>(op + " nije navedena sifraUstanove");
        
        
        // Only the year is checked, and only against a floor of 2020. For example, 2019 fails here
        // without any network call, while 2021 is passed on to the service unchanged.
        if (godinuZaKojuSeTraziPlan < 2020)
        {
            // The failure text names the parameter and the rejected value. For year 2019 it ends
            // with "parametar godinuZaKojuSeTraziPlan=2019", and no channel is created.
            return Result.Fail<CezdlihResponseWithStatusDTO>(
                $"{op} parametar {nameof(godinuZaKojuSeTraziPlan)}={godinuZaKojuSeTraziPlan}");
        }

        var uri = GetUri(false);
        try
        {
            // Unlike the other operations, the request is built before the client is created. An
            // exception thrown while mapping the plan groups therefore happens before any channel
            // is opened, but it is still caught and reported below.
            var currentDate = DateTime.Now;

            var request = new SlanjePlanaImunizacijeSlanjePlanaImunizacijeRequest
            {
                SifraUstanove = sifraUstanove,
                GodinuZaKojuSeTraziPlan = godinuZaKojuSeTraziPlan,
                IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                GrupaCjepiva = RequestHelper.CreateGrupaCjepivaZaPlanImunizacije(grupeCjepiva),
            };

            // The optional deadline is sent only when it is given. The matching Specified flag
            // must be set together with the value, or the serializer leaves the element out of the
            // message.
            if (datumDoKadaTrebaPoslatiIspunjeniPlan != null)
            {
                request.DatumDoKadaTrebaPoslatiIspunjeniPlan = datumDoKadaTrebaPoslatiIspunjeniPlan.Value;
                request.DatumDoKadaTrebaPoslatiIspunjeniPlanSpecified = true;
            }

            using (var client = GetClient(uri, logXml: logXml))
            {
                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.SlanjePlanaImunizacijeAsync)} uri={uri}");

                var result = (await client.SlanjePlanaImunizacijeAsync(request).ConfigureAwait(false)).SlanjePlanaImunizacijeResult;

                return Ok(new CezdlihResponseWithStatusDTO(
          result.IdentifikatorOdgovor.PorukaID,
          result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
          result.IdentifikatorOdgovor.VrijemeSlanja,
          result.StatusOdgovora,
          ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Fetches an archive for one institution. Only the reply header and the raw ZipDatoteka bytes
    /// are returned. No status or error list is mapped, and the bytes are passed on without being
    /// opened or checked.
    /// </summary>
    public async Task<Result<OdgovorPreuzimanjeZipDTO>> PreuzimanjeZipAsync(
    string porukaID, string sifraUstanove,
    bool logXml = true)
    {
        var op = "CezdlihClient.PreuzimanjeZipAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PreuzimanjeZipPreuzimanjeZipRequest
                {
                    SifraUstanove = sifraUstanove,
                    IdentifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate)
                };

                if (_ct.IsCancellationRequested)
                    return Fail<OdgovorPreuzimanjeZipDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PreuzimanjeZipAsync)} uri={uri}");

                var result = (await client.PreuzimanjeZipAsync(request).ConfigureAwait(false)).PreuzimanjeZipResult;

                return Ok(new OdgovorPreuzimanjeZipDTO(
        result.IdentifikatorOdgovor.PorukaID,
        result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.IdentifikatorOdgovor.VrijemeSlanja,
        result.ZipDatoteka));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<OdgovorPreuzimanjeZipDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends an archive that the caller has built. zipDatoteka is not checked, so a null or empty
    /// array goes straight into the generated request.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> SlanjeZipAsync(
        byte[] zipDatoteka,
        bool logXml = true)
    {
        // This operation sends no request header. The op text therefore has no porukaID, and the
        // message ID is taken only from the response.
        var op = "CezdlihClient.SlanjeZipAsync";
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                // Only the archive bytes are sent here. The institution code and message
                // identifier are not added, so anything the service needs must already be inside
                // the archive.
                var request = new SlanjeZipSlanjeZipRequest
                {
                    ZipDatoteka = zipDatoteka
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.SlanjeZipAsync)} uri={uri}");

                var result = (await client.SlanjeZipAsync(request).ConfigureAwait(false)).SlanjeZipResult;

                return Ok(new CezdlihResponseWithStatusDTO(
          result.IdentifikatorOdgovor.PorukaID,
          result.IdentifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
          result.IdentifikatorOdgovor.VrijemeSlanja,
          result.StatusOdgovor,
          ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }

        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// All arguments are stored as given. The timeouts, certificate and log switch then apply to
    /// each channel that GetClient builds. ct becomes the only cancellation signal, so an operation
    /// can be cancelled only through the token passed here, not per call.
    /// </summary>
    public CezdlihClient(Uri cezdlihWsUri, Uri eVacUri, X509Certificate2 certificate2, TimeSpan openTimeout,
        TimeSpan sendTimeout, TimeSpan closeTimeout, IAlmReportFileHandler almReporter, ILogger logger,
        bool logXmlEnabled, CancellationToken ct)
    {
        // The constructor does no null checks. A null URI or certificate shows up only later, when
        // GetClient is called, as a failed Result from that operation.
        _cezdlihWsUri = cezdlihWsUri;
        _eVacUri = eVacUri;
        _certificate2 = certificate2;
        _openTimeout = openTimeout;
        _sendTimeout = sendTimeout;
        _closeTimeout = closeTimeout;
        _almReporter = almReporter;
        _logger = logger;
        _logXmlEnabled = logXmlEnabled;
        _ct = ct;
        // The validator is created once per client and is used by IsCertificateValid for each
        // server certificate that is checked.
        _certificateValidator = CertificateValidator.CreateCezihOk();
        
        
        // The callback is a process-wide static event, so only the handler of the most recently
        // constructed instance stays registered and the previous one is removed. The handler runs
        // for each TLS handshake in the process, not only for calls from this client.
        lock (_callbackLock)
        {
            // Removing the old handler first keeps at most one handler from this class in the
            // event list. On the first construction, _registeredCallback is null and removing it
            // does nothing. The class has no teardown, so the last handler added stays registered
            // for the rest of the process.
            ServicePointManager.ServerCertificateValidationCallback -= _registeredCallback;
            // The method group becomes a new delegate bound to this instance, so later server
            // certificate checks use this instance's validator, logger and ALM reporter.
            _registeredCallback = IsCertificateValid;
            ServicePointManager.ServerCertificateValidationCallback += _registeredCallback;
        }
    }

    /// <summary>
    /// Runs on whatever thread performs a TLS handshake, possibly for several connections at once.
    /// It reads only readonly fields of this instance and keeps no state between calls.
    /// </summary>
    private bool IsCertificateValid(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        // op is used only as the prefix of the error log line and the info log line.
        string op = "CezdlihClient.IsCertificateValid";
        // The validator decides, and this handler only reports the result. A rejection is written
        // as a diagnostic ALM entry with the issuer, subject and SSL policy errors, and returning
        // false aborts the handshake.
        Result result = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
        if (result.Failure)
        {
            // The text is built from the certificate that the server presented, not from
            // _certificate2, so it describes the remote side of the handshake.
            string msg = $"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
            // The empty strings, default and null are passed positionally as they stand. Only the
            // validator's error, the category, the text above and AlmReportEnum.Diagnostic carry
            // information from this handler.
            _almReporter.WriteAlmReport(result.Error, AlmCategory.BusTicketDiagnosticAlm, "", "", msg, default, null, AlmReportEnum.Diagnostic);
            // The log line repeats the validator's error and the same issuer, subject and policy
            // text, so the log and the ALM entry describe the rejection the same way.
            _logger.LogError(op + " Error=" + result.Error + "\n" + msg);
            return false;
        }
        // Every accepted handshake writes an info line.
        _logger.LogInfo(op + " certificate.issuer: " + certificate.Issuer + " subject: " + certificate.Subject);
        return true;
    }

    /// <summary>
    /// true selects the vaccination endpoint, which is used for vaccination notices, their
    /// cancellation and record queries. false selects the logistics endpoint, which is used by all
    /// other operations.
    /// </summary>
    private Uri GetUri(bool eVacUri)
    {
        return eVacUri ? _eVacUri : _cezdlihWsUri;
    }

    /// <summary>
    /// A new channel and binding are built for each operation, so clients are never shared between
    /// concurrent calls. The timeouts and certificate come from the constructor and are the same
    /// for every call.
    /// </summary>
    private CEZDLIHWSSoapClient GetClient(Uri wsUri, bool logXml = true)
    {
        // The address comes from the argument, so one binding setup serves both endpoints, and
        // only GetUri decides which URI is used.
        var client = new CEZDLIHWSSoapClient(ConnectionHelper.CreateCustomBinding(_openTimeout, _sendTimeout,
            _closeTimeout), new System.ServiceModel.EndpointAddress(wsUri));
        // Messages are signed only, not encrypted, at the contract level. Any privacy on the wire
        // has to come from the transport that the custom binding uses.
        client.Endpoint.Contract.ProtectionLevel = System.Net.Security.ProtectionLevel.Sign;
        // The client certificate is assigned to the credentials first. SetCertificate then runs on
        // the configured client, and its failure is turned into an exception so that no call goes
        // out without the certificate.
        client.ClientCredentials.ClientCertificate.Certificate = _certificate2;
        
        // A new WcfCertificateCezdlihClient is made for each channel and is not kept after
        // SetCertificate returns.
        var certifikatClient = new WcfCertificateCezdlihClient();
        Result setResult = certifikatClient.SetCertificate(client);
        if (setResult.Failure)
            throw new Exception("CEZDLIHWSSoapClient.GetClient ne mogu postaviti certifikat");
        
        // Message XML is logged only when all three conditions hold: it is enabled globally, it is
        // requested for this call, and the logger level includes SensitiveData. This matters
        // because the messages carry personal and health data.
        if (_logXmlEnabled && logXml && _logger.LogLevel.HasFlag(LogLevel.SensitiveData))
        {
            // The inspector gets this client's logger, so message XML lands in the same log as the
            // op lines. The behavior is added while the new client has made no call yet, which is
            // required because WCF does not accept endpoint behaviors after the channel opens.
            var logMessInspector = new LogMessageInspector(_logger);
            var behavior = new LogEndpointBehavior(logMessInspector);
            client.Endpoint.Behaviors.Add(behavior);
        }

        // The caller owns the returned client and disposes it in its using block, which closes the
        // channel.
        return client;
    }

    /// <summary>
    /// Sends one registration that CijepiSeRequestHelper.CreatePrijavaZainteresiranih builds from a
    /// single DTO. From here on, the generated types use lower-case identifikatorZahtjev and
    /// identifikatorOdgovor properties, but the header value still comes from
    /// RequestHelper.CreateZaglavljeZahtjevType.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> PrijavaZainteresiranihAsync(
        string porukaID, CijepiSeZainteresiranDTO cijepiSeZainteresiranDTO,
        bool logXml = true)
    {
        var op = "CezdlihClient.PrijavaZainteresiranihAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PrijavaZainteresiranihPrijavaZainteresiranihRequest
                {
                    PrijavaZainteresiranih = CijepiSeRequestHelper.CreatePrijavaZainteresiranih(cijepiSeZainteresiranDTO),
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PrijavaZainteresiranihAsync)} uri={uri}");

                var result = (await client.PrijavaZainteresiranihAsync(request).ConfigureAwait(false)).PrijavaZainteresiranihResult;

                return Ok(new CezdlihResponseWithStatusDTO(
          result.identifikatorOdgovor.PorukaID,
          result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
          result.identifikatorOdgovor.VrijemeSlanja,
          result.StatusOdgovora,
          ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Cancels a registration by its number. The contract call is
    /// OtkazivanjePrijavaZainteresiranihAsync, and brojPrijave is an int sent without any check. It
    /// goes to the endpoint from GetUri(false).
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> OtkazInteresaAsync(string porukaID, int brojPrijave,
        bool logXml = true)
    {
        var op = "CezdlihClient.OtkazInteresaAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new OtkazivanjePrijavaZainteresiranihOtkazivanjePrijavaZainteresiranihRequest
                {
                    BrojPrijave = brojPrijave,
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2(
                    $"{op} prije {nameof(client.OtkazivanjePrijavaZainteresiranihAsync)} uri={uri}");

                var result = (await client.OtkazivanjePrijavaZainteresiranihAsync(request).ConfigureAwait(false)).OtkazivanjePrijavaZainteresiranihResult;

                return Ok(new CezdlihResponseWithStatusDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Fetches registrations for one institution and datumPrijave. The date is sent with whatever
    /// time part the caller gives, because nothing here trims it to a day. The list is mapped by
    /// ResponseHelper.GetCijepiSeZainteresiran and returned together with status and errors.
    /// </summary>
    public async Task<Result<CijepiSeResponsePrijaveDTO>> PreuzimanjePrijavaAsync(string porukaID, string sifraUstanove,
    DateTime datumPrijave, bool logXml = true)
    {
        var op = "CezdlihClient.PreuzimanjePrijavaAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PreuzimanjePrijavaZainteresiranihPreuzimanjePrijavaZainteresiranihRequest
                {
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                    SifraUstanove = sifraUstanove,
                    DatumPrijave = datumPrijave
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CijepiSeResponsePrijaveDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PreuzimanjePrijavaZainteresiranihAsync)} uri={uri}");

                var result = (await client.PreuzimanjePrijavaZainteresiranihAsync(request).ConfigureAwait(false)).PreuzimanjePrijavaZainteresiranihResult;

                return Ok(new CijepiSeResponsePrijaveDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetCijepiSeZainteresiran(result.PrijaveZainteresiranih),
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CijepiSeResponsePrijaveDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends a notice about one person with the planned date, the dose sequence text, an int kind
    /// code, the institution and the free text napomena. The person and the institution are mapped
    /// by CezdlihRequestHelper. The call uses GetUri(false).
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> ObavijestONedolazakNaCijepljenjeAsync(
        string porukaID,
        DateTime planiraniDatumCijepljenja, string dozaSlijedCijepljenja, int sifraVrsteCjepivo,
        OsobniPodaciDTO necijepljenaOsobaDTO, UstanovaDTO ustanovaDTO, string napomena,
        bool logXml = true)
    {
        var op = "CezdlihClient.ObavijestONedolazakNaCijepljenjeAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new ObavijestONedolazakNaCijepljenjeObavijestONedolazakNaCijepljenjeRequest
                {
                    PodaciOUstanovi = CezdlihRequestHelper.CreatePodaciOUstanovi(ustanovaDTO),
                    NecijepljenaOsoba = CezdlihRequestHelper.CreateOsobniPodaciType(necijepljenaOsobaDTO),
                    PlaniraniDatumCijepljenja = planiraniDatumCijepljenja,
                    DozaSlijedCijepljenja = dozaSlijedCijepljenja,
                    SifraVrsteCjepivo = sifraVrsteCjepivo,
                    Napomena = napomena,
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2(
                    $"{op} prije {nameof(client.ObavijestONedolazakNaCijepljenjeAsync)} uri={uri}");

                var result = (await client.ObavijestONedolazakNaCijepljenjeAsync(request).ConfigureAwait(false)).ObavijestONedolazakNaCijepljenjeResult;

                return Ok(new CezdlihResponseWithStatusDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends one report built from a person, an institution, one preparation and three lists, each
    /// mapped by its own CezdlihRequestHelper method inside the using block. An exception from any
    /// of these mappings reaches the general catch and is reported the same way as a transport
    /// failure.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> PrijavaNuspojaveCijepljenjaAsync(
        string porukaID, OsobniPodaciDTO osobniPodaciDTO, UstanovaDTO ustanovaDTO, PreparatDTO preparatDTO,
        List<OboljenjaCijepljenjeDTO> oboljenja, List<PreparatReakcijaDTO> preparatiReakcije,
        List<ReakcijaDTO> reakcije,
        bool logXml = true)
    {
        var op = "CezdlihClient.PrijavaNuspojaveCijepljenjaAsync porukaID=" + porukaID;
        var uri = GetUri(false);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new PrijavaNuspojaveCijepljenjaPrijavaNuspojaveCijepljenjaRequest
                {
                    CijepljenaOsoba = CezdlihRequestHelper.CreateOsobniPodaciType(osobniPodaciDTO),
                    PodaciOUstanovi = CezdlihRequestHelper.CreatePodaciOUstanovi(ustanovaDTO),
                    Oboljenja = CezdlihRequestHelper.CreateOboljenja(oboljenja),
                    PreparatReakcija = CezdlihRequestHelper.CreatePreparatReakcija(preparatiReakcije),
                    Reakcije = CezdlihRequestHelper.CreateReakcijeType(reakcije),
                    Preparat = CezdlihRequestHelper.CreatePreparat(preparatDTO),
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.PrijavaNuspojaveCijepljenjaAsync)} uri={uri}");

                var result = (await client.PrijavaNuspojaveCijepljenjaAsync(request).ConfigureAwait(false)).PrijavaNuspojaveCijepljenjaResult;

                return Ok(new CezdlihResponseWithStatusDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Cancels an earlier notice by sending its ID as StornoPorukaID, with a new porukaID for this
    /// message. stornoPorukaID is not checked, so a null or empty string is sent as given.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> OtkazivanjeObavijestOCijepljenjeAsync(string porukaID,
    string stornoPorukaID, bool logXml = true)
    {
        // Both IDs are put into the op text, so log and ALM entries for a cancellation show which
        // earlier notice it refers to.
        var op = "CezdlihClient.OtkazivanjeObavijestOCijepljenjeAsync porukaID=" + porukaID + " stornoPorukaID=" +
                 stornoPorukaID;
        // Uses the same vaccination endpoint that ObavijestOCijepljenjuAsync sends notices to.
        var uri = GetUri(true);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new OtkazivanjeObavijestOCijepljenjeOtkazivanjeObavijestOCijepljenjeRequest
                {
                    StornoPorukaID = stornoPorukaID,
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2(
                    $"{op} prije {nameof(client.OtkazivanjeObavijestOCijepljenjeAsync)} uri={uri}");

                var result = (await client.OtkazivanjeObavijestOCijepljenjeAsync(request).ConfigureAwait(false)).OtkazivanjeObavijestOCijepljenjeResult;

                return Ok(new CezdlihResponseWithStatusDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Sends one notice with the person, the vaccination, the institution, oznakaCijepljenja and
    /// five lists, all mapped by CezdlihRequestHelper. It shares the CreateOboljenja,
    /// CreatePreparatReakcija and CreateReakcijeType mappings with
    /// PrijavaNuspojaveCijepljenjaAsync, so a change to those helpers affects both messages.
    /// </summary>
    public async Task<Result<CezdlihResponseWithStatusDTO>> ObavijestOCijepljenjuAsync(string porukaID,
        OsobniPodaciDTO osobniPodaciDTO, CijepljenjeDTO cijepljenjeDTO, UstanovaDTO ustanovaDTO, int oznakaCijepljenja,
        List<AlergijaDTO> alergije, List<PodaciOLijekuDTO> lijekovi,
        List<OboljenjaCijepljenjeDTO> oboljenja, List<PreparatReakcijaDTO> preparatiReakcije,
        List<ReakcijaDTO> reakcije,
        bool logXml = true)
    {
        var op = "CezdlihClient.ObavijestOCijepljenjuAsync porukaID=" + porukaID;
        var uri = GetUri(true);
        try
        {
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                var request = new ObavijestOCijepljenjeObavijestOCijepljenjeRequest
                {
                    OznakaCijepljenja = oznakaCijepljenja,
                    CijepljenaOsoba = CezdlihRequestHelper.CreateOsobniPodaciType(osobniPodaciDTO),
                    Cijepljenje = CezdlihRequestHelper.CreateCijepljenjeType(cijepljenjeDTO),
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate),
                    Oboljenja = CezdlihRequestHelper.CreateOboljenja(oboljenja),
                    PodaciAlergije = CezdlihRequestHelper.CreatePodaciAlergije(alergije),
                    PodaciOLijeku = CezdlihRequestHelper.CreatePodaciOLijeku(lijekovi),
                    PodaciOUstanovi = CezdlihRequestHelper.CreatePodaciOUstanovi(ustanovaDTO),
                    PreparatReakcija = CezdlihRequestHelper.CreatePreparatReakcija(preparatiReakcije),
                    Reakcije = CezdlihRequestHelper.CreateReakcijeType(reakcije),
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseWithStatusDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.ObavijestOCijepljenjeAsync)} uri={uri}");

                var result = (await client.ObavijestOCijepljenjeAsync(request).ConfigureAwait(false)).ObavijestOCijepljenjeResult;

                return Ok(new CezdlihResponseWithStatusDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
        }
    }

    /// <summary>
    /// Queries one person's record by an identifier and its kind. The reply is mapped into personal
    /// data, allergies, medicines and the record itself, each by its own ResponseHelper method,
    /// together with status and errors.
    /// </summary>
    public async Task<Result<CezdlihResponseUpitOCijepnomKartonuOsobeDTO>> UpitOCijepnomKartonuOsobeAsync(
        string porukaID,
        string id, string idType,
        bool logXml = true)
    {
        var op = "CezdlihClient.UpitOCijepnomKartonuOsobeAsync porukaID=" + porukaID;
        var uri = GetUri(true);
        try
        {
            // The string is parsed as ItemChoiceType and then cast to ItemChoiceType1. The cast
            // goes by numeric value, not by name, so the two enums must keep the same member
            // order. An unknown idType throws ArgumentException here, which the general catch
            // turns into a failed result.
            var idt = (ItemChoiceType1) Enum.Parse(typeof(ItemChoiceType), idType, true);

            // idType was parsed before this point, so a bad value fails before any channel is
            // created.
            using (var client = GetClient(uri, logXml))
            {
                var currentDate = DateTime.Now;

                // ItemElementName tells the generated choice pattern which element name carries
                // id. Enum.Parse also accepts a numeric string such as "7" even when no member has
                // that value, and such a value reaches this field without a further check.
                var request = new UpitOCijepnomKartonuOsobeUpitOCijepnomKartonuOsobeRequest
                {
                    Item = id,
                    ItemElementName = idt,
                    identifikatorZahtjev = RequestHelper.CreateZaglavljeZahtjevType(porukaID, currentDate)
                };

                if (_ct.IsCancellationRequested)
                    return Fail<CezdlihResponseUpitOCijepnomKartonuOsobeDTO>(op + " CancellationRequested");

                _logger.LogDebug2($"{op} prije {nameof(client.UpitOCijepnomKartonuOsobeAsync)} uri={uri}");

                var result = (await client.UpitOCijepnomKartonuOsobeAsync(request).ConfigureAwait(false)).UpitOCijepnomKartonuOsobeResult;

                return Ok(new CezdlihResponseUpitOCijepnomKartonuOsobeDTO(
        result.identifikatorOdgovor.PorukaID,
        result.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
        result.identifikatorOdgovor.VrijemeSlanja,
        result.StatusOdgovora,
        ResponseHelper.GetOsobniPodaci(result.OsobniPodaci),
        ResponseHelper.GetAlergije(result.PodaciAlergije),
        ResponseHelper.GetLijekovi(result.PodaciOLijeku),
        ResponseHelper.CijepniKarton(result.CijepniKarton),
        ResponseHelper.GetListaGreska(result.ListaGresaka)));
            }
        }
        catch (XmlException xmlEx)
        {
            // This catch comes before the general one because a more specific catch must come
            // first. XML errors are therefore reported under OutboundValidationFailedAlm, and the
            // Result message is "XmlException " followed by the parser's message.
            _almReporter.WriteAlmReport(xmlEx, AlmCategory.OutboundValidationFailedAlm);
            _logger.LogException(op, xmlEx);
            return Result.Fail<CezdlihResponseUpitOCijepnomKartonuOsobeDTO>("XmlException " + xmlEx.Message);
        }
        catch (Exception e)
        {
            _almReporter.WriteAlmReport(e, AlmCategory.BusTicketEgzitWebServiceAlm);
            _logger.LogException(op, e);
            return Result.Fail<CezdlihResponseUpitOCijepnomKartonuOsobeDTO>(e.Message);
        }
    }
}
