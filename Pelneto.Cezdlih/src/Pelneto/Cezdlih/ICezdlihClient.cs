/*
 * Defines the tags that name CEZDLIH operations and the asynchronous contract for calling them.
 * Every ICezdlihClient method returns a Task of Result<T> that wraps a response DTO, so a caller
 * awaits the call and then inspects the Result rather than a raw service reply. Every method
 * except SlanjeZipAsync takes porukaID as its first argument. Every method ends with an optional
 * logXml flag that defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.CovidImporter;
using Pelneto.FailureHandling;

namespace Pelneto.Cezdlih;

/// <summary>
/// Members are numbered implicitly from 0 in declaration order, so inserting or reordering a member
/// shifts the number behind every later name; add new members at the very end if their numeric
/// values are kept anywhere.
/// </summary>
public enum CezdlihRequest
{
    /// <summary>
    /// As the 0 value, None is what an unassigned CezdlihRequest field or default(CezdlihRequest)
    /// holds.
    /// </summary>
    None,
    Lager,
    Narudzba,
    Otpis,
    Otpremnica,
    Primka,
    PreuzimanjeOtpremnice,
    UpitOCijepnomKartonuOsobe,
    ObavijestOCijepljenju,
    ObavijestONedolazakNaCijepljenje,
    PrijavaNuspojaveCijepljenja,
    PreuzimanjePlanaImunizacije,
    SlanjePlanaImunizacije,
    OtkazivanjeObavijestOCijepljenje,

    // SolriVik's operation-stats keys (the names above it also counts under)
    SlanjeLagera,
    SlanjeNarudzbenice,
    ObavijestOCijepljenjuRequest,
    SlanjeOtpremnice,
    SlanjePrimke,
    ObavijestOPovratuOtpisuCjepiva,

    // the tags SolriVik stores and sends back in StandardResponse.CezdlihRequest
    PRIMKA_LAGER_RESPONSE,
    PRIMKA_NARUDZBA_RESPONSE,
    PRIMKA_OTPREMNICA_RESPONSE,
    CEZDLIH_RESPONSE,
    PRIMKA_OTPIS_RESPONSE,
    PRIMKA_ODUSTAO_OD_CIJEPLJENJA_RESPONSE,
    PRIJAVA_NUSPOJAVA_CIJEPLJENJA_RESPONSE,
    SLANJE_PLANA_IMUNIZACIJE_RESPONSE,
    PREUZIMANJE_OTPREMNICA_RESPONSE_WS,
    PREUZIMANJE_PLANA_IMUNIZACIJE_RESPONSE,
    SLANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE,
    OTKAZIVANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE,
    UPIT_CIJEPNI_KARTON_OSOBE_REQUEST_WS,
}

/// <summary>
/// Each method takes plain values and DTOs rather than the generated request wrapper types, and
/// yields a Result-wrapped DTO.
/// </summary>
public interface ICezdlihClient
{
    /// <summary>
    /// The year is passed as the int godina together with sifraUstanove; the reply type is
    /// CezdlihResponsePlanImunizacijeDTO rather than the status DTO that most other methods here
    /// return.
    /// </summary>
    Task<Result<CezdlihResponsePlanImunizacijeDTO>> PreuzimanjePlanaImunizacijeAsync(
        string porukaID,
        int godina,
        string sifraUstanove,
        bool logXml = true);

    /// <summary>
    /// datumDoKadaTrebaPoslatiIspunjeniPlan is nullable and defaults to null, so it may be left
    /// out; because it comes before logXml, turning logging off by position means passing null
    /// explicitly, as in (..., grupeCjepiva, null, false), or naming logXml.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> SlanjePlanaImunizacijeAsync(
        string porukaID,
        string sifraUstanove,
        int godinuZaKojuSeTraziPlan,
        List<GrupaCjepivaDTO> grupeCjepiva,
        DateTime? datumDoKadaTrebaPoslatiIspunjeniPlan = null,
        bool logXml = true);

    /// <summary>
    /// Besides the person, vaccination and institution DTOs, this takes five separate lists
    /// (alergije, lijekovi, oboljenja, preparatiReakcije, reakcije), and oznakaCijepljenja is
    /// passed as an int.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> ObavijestOCijepljenjuAsync(
        string porukaID,
        OsobniPodaciDTO osobniPodaciDTO,
        CijepljenjeDTO cijepljenjeDTO,
        UstanovaDTO ustanovaDTO,
        int oznakaCijepljenja,
        List<AlergijaDTO> alergije,
        List<PodaciOLijekuDTO> lijekovi,
        List<OboljenjaCijepljenjeDTO> oboljenja,
        List<PreparatReakcijaDTO> preparatiReakcije,
        List<ReakcijaDTO> reakcije,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> ObavijestONedolazakNaCijepljenjeAsync(
        string porukaID,
        DateTime planiraniDatumCijepljenja,
        string dozaSlijedCijepljenja,
        int sifraVrsteCjepivo,
        OsobniPodaciDTO necijepljenaOsobaDTO,
        UstanovaDTO ustanovaDTO,
        string napomena,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> PrijavaNuspojaveCijepljenjaAsync(
        string porukaID,
        OsobniPodaciDTO osobniPodaciDTO,
        UstanovaDTO ustanovaDTO,
        PreparatDTO preparatDTO,
        List<OboljenjaCijepljenjeDTO> oboljenja,
        List<PreparatReakcijaDTO> preparatiReakcije,
        List<ReakcijaDTO> reakcije,
        bool logXml = true);

    /// <summary>
    /// The person is identified by the string pair id and idType rather than by a DTO.
    /// </summary>
    Task<Result<CezdlihResponseUpitOCijepnomKartonuOsobeDTO>> UpitOCijepnomKartonuOsobeAsync(
        string porukaID,
        string id,
        string idType,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> SlanjePrimkeAsync(
        string porukaID,
        string sifraUstanove,
        string brojNarudzbenice,
        string brojOtpremnice,
        string brojPrimke,
        List<PrimkaCjepivoDTO> primkeCjepiva,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> SlanjeOtpremniceAsync(
        string porukaID,
        string brojOtpremnice,
        string brojNarudzbenice,
        string sifraUstanovePosiljatelja,
        string sifraUstanovePrimatelja,
        string podaciOSkladistuSKojeSeIzdaje,
        string podaciOSkladistuNaKojeSeIzdaje,
        string podaciOLokacijiSkladista,
        DateTime planiraniDatumDostave,
        DateTime datumOtpremnice,
        List<IzdanoCjepivoZaOtpremnicuDTO> izdanaCjepiva,
        bool logXml = true);

    /// <summary>
    /// When omitted, datumKreiranjaNarudzbenice is DateTime.MinValue, not null, because DateTime is
    /// a non-nullable struct, so an implementation cannot tell an omitted date from an explicit
    /// MinValue; to set logXml by position, a date must be passed first.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> SlanjeNarudzbenicaAsync(
        string porukaID,
        string brojNarudzbenice,
        string podaciOLokacijiSkladista,
        string podaciOSkladistu,
        string sifraUstanoveNarucitelj,
        string sifraUstanoveOdKojegSeNarucuje,
        List<GrupaCjepivaNarudzbeDTO> grupeCjepiva,
        DateTime datumKreiranjaNarudzbenice = default,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> SlanjeLageraAsync(
        string porukaID,
        string sifraUstanove,
        List<LagerDTO> lagerList,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> ObavijestOPovratuOtpisuCjepivaAsync(
        string porukaID,
        string brojObavijestiOPovratuOtpisu,
        DateTime datumObavijestiOPovratuOtpisu,
        int sifraRazloga,
        string sifraUstanovePosiljatelja,
        string sifraUstanovePrimatelja,
        List<VracenaCjepivaDTO> vracenaCjepiva,
        bool logXml = true);

    /// <summary>
    /// The reply is a CezdlihResponseOtpremniceDTO, and the request is keyed by sifraUstanove and
    /// brojNarudzbenice.
    /// </summary>
    Task<Result<CezdlihResponseOtpremniceDTO>> PreuzimanjeOtpremniceAsync(
        string porukaID,
        string sifraUstanove,
        string brojNarudzbenice,
        bool logXml = true);

    Task<Result<OdgovorPreuzimanjeZipDTO>> PreuzimanjeZipAsync(
        string porukaID,
        string sifraUstanove,
        bool logXml = true);

    /// <summary>
    /// This is the only method without porukaID or an institution code; the whole payload is the
    /// zipDatoteka byte array.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> SlanjeZipAsync(
        byte[] zipDatoteka,
        bool logXml = true);

    Task<Result<CezdlihResponseWithStatusDTO>> PrijavaZainteresiranihAsync(
        string porukaID,
        CijepiSeZainteresiranDTO cijepiSeZainteresiranDTO,
        bool logXml = true);

    /// <summary>
    /// The registration is identified only by the int brojPrijave, with no institution code.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> OtkazInteresaAsync(
        string porukaID,
        int brojPrijave,
        bool logXml = true);

    Task<Result<CijepiSeResponsePrijaveDTO>> PreuzimanjePrijavaAsync(
        string porukaID,
        string sifraUstanove,
        DateTime datumPrijave,
        bool logXml = true);

    /// <summary>
    /// This carries two message ids: porukaID for this call and a second one, stornoPorukaID.
    /// </summary>
    Task<Result<CezdlihResponseWithStatusDTO>> OtkazivanjeObavijestOCijepljenjeAsync(
        string porukaID,
        string stornoPorukaID,
        bool logXml = true);
}
