/*
 * Converts between the Cezdlih message types and the storage records: incoming request messages
 * become StorageRequestDTO rows, Cezdlih responses become StorageResponseDTO rows, and a stored
 * response becomes a StandardResponse for a station. Each converter keeps the whole source object
 * as Newtonsoft JSON in ResultJson or RequestJson, copies the message and server identifiers,
 * stamps the current UTC time through DateTimeHelper, and sets a CezdlihRequest tag naming the
 * message kind. The class holds no state, so the methods can be called in any order; the only link
 * between them is that StorageResponseToStandardResponse reads the fields the response converters
 * fill.
 */
using Newtonsoft.Json;
using Pelneto.CezdlihStorage;
using Pelneto.Util;

namespace Pelneto.Cezdlih
{
    public static class StorageAdapter
    {
        /// <summary>
        /// Unlike the other response converters, the tag here is not fixed but taken from
        /// cezdlihRequest as passed, so the caller decides which message kind the stored row
        /// claims. response.PorukaID is read directly, so a null response throws
        /// NullReferenceException before anything is serialized.
        /// </summary>
        public static StorageResponseDTO CezdlihResponseWithStatusToStorageResponse(CezdlihResponseWithStatusDTO response, string userId, string serverId, string cezdlihRequest)
        {
            // SentToOeTs is set to the string "0" rather than a timestamp, and both error fields
            // to empty strings, so a freshly built row carries no error. ResponseReceivedTs is the
            // time of this call, not a time taken from the response.
            StorageResponseDTO storageResponse = new StorageResponseDTO
            {
                Id = serverId,
                PorukaId = response.PorukaID,
                ResultJson = JsonConvert.SerializeObject(response),
                CezdlihRequest = cezdlihRequest,
                UserId = userId,
                ResponseReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                SentToOeTs = "0",
                ErrorCode = string.Empty,
                ErrorMessage = string.Empty
            };
            return storageResponse;
        }

        /// <summary>
        /// Same shape as the converter above, with the tag fixed to
        /// PREUZIMANJE_OTPREMNICA_RESPONSE_WS, the same tag
        /// PreuzimanjeOtpremniceRequestToStorageRequest puts on the matching request row.
        /// </summary>
        public static StorageResponseDTO CezdlihResponseOtpremniceDTOToStorageResponse(CezdlihResponseOtpremniceDTO response, string userId, string serverId)
        {
            // CezdlihRequest.X.ToString() stores the enum member's name, so renaming that member
            // changes the string written to new rows while rows already stored keep the old name.
            StorageResponseDTO storageResponse = new StorageResponseDTO
            {
                Id = serverId,
                PorukaId = response.PorukaID,
                ResultJson = JsonConvert.SerializeObject(response),
                CezdlihRequest = CezdlihRequest.PREUZIMANJE_OTPREMNICA_RESPONSE_WS.ToString(),
                UserId = userId,
                ResponseReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                SentToOeTs = "0",
                ErrorCode = string.Empty,
                ErrorMessage = string.Empty
            };
            return storageResponse;
        }

        /// <summary>
        /// Tag fixed to PREUZIMANJE_PLANA_IMUNIZACIJE_RESPONSE, which
        /// PreuzimanjePlanaImunizacijeRequestToStorageRequest also uses, so both rows of that
        /// exchange share one tag.
        /// </summary>
        public static StorageResponseDTO CezdlihResponsePlanImunizacijeDTOToStorageResponse(CezdlihResponsePlanImunizacijeDTO response, string userId, string serverId)
        {
            StorageResponseDTO storageResponse = new StorageResponseDTO
            {
                Id = serverId,
                PorukaId = response.PorukaID,
                ResultJson = JsonConvert.SerializeObject(response),
                CezdlihRequest = CezdlihRequest.PREUZIMANJE_PLANA_IMUNIZACIJE_RESPONSE.ToString(),
                UserId = userId,
                ResponseReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                SentToOeTs = "0",
                ErrorCode = string.Empty,
                ErrorMessage = string.Empty
            };
            return storageResponse;
        }

        /// <summary>
        /// The tag is UPIT_CIJEPNI_KARTON_OSOBE_REQUEST_WS, and the request converter for this
        /// query sets the same value, so rows of this query cannot be told apart as request or
        /// response by tag alone, only by DTO type.
        /// </summary>
        public static StorageResponseDTO CezdlihResponseUpitOCijepnomKartonuOsobeDTOToStorageResponse(CezdlihResponseUpitOCijepnomKartonuOsobeDTO response, string userId, string serverId)
        {
            // ResultJson holds the complete serialized response, including PorukaID, so that id is
            // stored twice: once in PorukaId and once inside the JSON.
            StorageResponseDTO storageResponse = new StorageResponseDTO
            {
                Id = serverId,
                PorukaId = response.PorukaID,
                ResultJson = JsonConvert.SerializeObject(response),
                CezdlihRequest = CezdlihRequest.UPIT_CIJEPNI_KARTON_OSOBE_REQUEST_WS.ToString(),
                UserId = userId,
                ResponseReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                SentToOeTs = "0",
                ErrorCode = string.Empty,
                ErrorMessage = string.Empty
            };
            return storageResponse;
        }
        /// <summary>
        /// Copies a stored row into the shape sent to a station: Id becomes ServerId; the tag, user
        /// and JSON pass through unchanged; and the stored timestamps and error fields are dropped.
        /// ClientTs is a new reading of the clock taken at conversion, not a copy of
        /// ResponseReceivedTs. A null storageResponse throws when its Id is read.
        /// </summary>
        public static StandardResponse StorageResponseToStandardResponse(StorageResponseDTO storageResponse, string stationId)
        {
            StandardResponse response = new StandardResponse
            {
                StationId = stationId,
                ServerId = storageResponse.Id,
                PorukaId = storageResponse.PorukaId,
                CezdlihRequest = storageResponse.CezdlihRequest,
                UserId = storageResponse.UserId,
                ClientTs = DateTimeHelper.IsoDateTimeUtcNow(),
                ResultJson = storageResponse.ResultJson
            };

            return response;
        }

        /// <summary>
        /// All request converters share this pattern: message.ServerId becomes Id and
        /// message.ServerTs becomes ServerRequestTs without any check, RequestReceivedTs is the
        /// time of the call, and RequestSentTs starts as the string "0". Here the tag is
        /// PRIMKA_LAGER_RESPONSE.
        /// </summary>
        public static StorageRequestDTO LagerRequestToStorageRequest(LagerRequest message, string userId)
        {
            // Example: a LagerRequest with ServerId "s1" and ServerTs "t1" yields a row with Id
            // "s1", ServerRequestTs "t1", RequestSentTs "0", and the current UTC time in
            // RequestReceivedTs.
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIMKA_LAGER_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag PRIMKA_NARUDZBA_RESPONSE; otherwise identical to the Lager converter.
        /// </summary>
        public static StorageRequestDTO NarudzbaRequestToStorageRequest(NarudzbaRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIMKA_NARUDZBA_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag SLANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE.
        /// </summary>
        public static StorageRequestDTO ObavijestOCijepljenjuRequestToStorageRequest(ObavijestOCijepljenjuRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.SLANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag PRIMKA_OTPREMNICA_RESPONSE, distinct from PREUZIMANJE_OTPREMNICA_RESPONSE_WS used by
        /// PreuzimanjeOtpremniceRequestToStorageRequest, so the two otpremnica message kinds stay
        /// apart in storage.
        /// </summary>
        public static StorageRequestDTO OtpremnicaRequestToStorageRequest(OtpremnicaRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIMKA_OTPREMNICA_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// PrimkaRequest rows get the general CEZDLIH_RESPONSE tag, not a PRIMKA_-prefixed one, so
        /// a filter on PRIMKA_ tags would not match them.
        /// </summary>
        public static StorageRequestDTO PrimkaRequestToStorageRequest(PrimkaRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.CEZDLIH_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag PRIMKA_OTPIS_RESPONSE.
        /// </summary>
        public static StorageRequestDTO OtpisRequestToStorageRequest(OtpisRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIMKA_OTPIS_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// ObavijestONedolazakNaCijepljenje messages are stored under
        /// PRIMKA_ODUSTAO_OD_CIJEPLJENJA_RESPONSE; the tag and the message type names differ, so
        /// look for these rows by that tag.
        /// </summary>
        public static StorageRequestDTO ObavijestONedolazakNaCijepljenjeRequestToStorageRequest(ObavijestONedolazakNaCijepljenjeRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,                                           
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIMKA_ODUSTAO_OD_CIJEPLJENJA_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag PRIJAVA_NUSPOJAVA_CIJEPLJENJA_RESPONSE.
        /// </summary>
        public static StorageRequestDTO PrijavaNuspojaveCijepljenjaRequestToStorageRequest(PrijavaNuspojaveCijepljenjaRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PRIJAVA_NUSPOJAVA_CIJEPLJENJA_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag SLANJE_PLANA_IMUNIZACIJE_RESPONSE, distinct from the
        /// PREUZIMANJE_PLANA_IMUNIZACIJE_RESPONSE tag used when a plan is fetched.
        /// </summary>
        public static StorageRequestDTO SlanjePlanaImunizacijeRequestToStorageRequest(SlanjePlanaImunizacijeRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.SLANJE_PLANA_IMUNIZACIJE_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Shares PREUZIMANJE_OTPREMNICA_RESPONSE_WS with
        /// CezdlihResponseOtpremniceDTOToStorageResponse, so the request and response rows of one
        /// fetch carry the same tag and are told apart by DTO type and PorukaId.
        /// </summary>
        public static StorageRequestDTO PreuzimanjeOtpremniceRequestToStorageRequest(PreuzimanjeOtpremniceRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.PREUZIMANJE_OTPREMNICA_RESPONSE_WS.ToString(), 
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Same tag as CezdlihResponsePlanImunizacijeDTOToStorageResponse.
        /// </summary>
        public static StorageRequestDTO PreuzimanjePlanaImunizacijeRequestToStorageRequest(PreuzimanjePlanaImunizacijeRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,                                   
                CezdlihRequest = CezdlihRequest.PREUZIMANJE_PLANA_IMUNIZACIJE_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                    // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag UPIT_CIJEPNI_KARTON_OSOBE_REQUEST_WS, as on the response row for this query.
        /// </summary>
        public static StorageRequestDTO UpitOCijepnomKartonuOsobeRequestToStorageRequest(UpitOCijepnomKartonuOsobeRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.UPIT_CIJEPNI_KARTON_OSOBE_REQUEST_WS.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                     // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }

        /// <summary>
        /// Tag OTKAZIVANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE, separate from
        /// SLANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE used by
        /// ObavijestOCijepljenjuRequestToStorageRequest.
        /// </summary>
        public static StorageRequestDTO OtkazivanjeObavijestOCijepljenjeRequestToStorageRequest(OtkazivanjeObavijestOCijepljenjeRequest message, string userId)
        {
            StorageRequestDTO request = new StorageRequestDTO
            {
                PorukaId = message.PorukaId,
                Id = message.ServerId,
                CezdlihRequest = CezdlihRequest.OTKAZIVANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE.ToString(),
                RequestReceivedTs = DateTimeHelper.IsoDateTimeUtcNow(),
                RequestSentTs = "0",
                ServerRequestTs = message.ServerTs,
                RequestJson = JsonConvert.SerializeObject(message),                     // serijalizacija zaprimljene poruke      
                UserId = userId,
            };
            return request;
        }
    }
}
