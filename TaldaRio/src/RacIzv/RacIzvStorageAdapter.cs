/*
 * Converts RacIzv requests and responses into the record types of Pelneto.CezihWsStorage, and
 * turns a stored response back into a RacIzvResponse. The operation is stored as its integer value
 * and cast back on the way out. Timestamps are written as Python-style ISO strings. The sent time
 * of a request, and the time a response was sent to Oe, start as a zero string.
 */
using System;
using Pelneto.FileSystem;
using Pelneto.Util;
using static System.Globalization.CultureInfo;

namespace TaldaRio.RacIzv;

public static class RacIzvStorageAdapter
{
    public static Pelneto.CezihWsStorage.Request CreateStorageRequest(RacIzvRequest request)
    {
        DateTime currDtm = DateTime.UtcNow;

        string storageRequestJson;
        // Picks what is stored as RequestJson by operation. StatusIzvjestaja stores the
        // IzvjestajId and StatusRacuna stores the SifraUstanove. Every other operation stores the
        // full text of the assembled file, which must therefore exist when this runs.
        if (request.RacIzvOp == RacIzvOp.StatusIzvjestaja)
        {
            storageRequestJson = request.IzvjestajId;
        }
        else if (request.RacIzvOp == RacIzvOp.StatusRacuna)
        {
            storageRequestJson = request.SifraUstanove;
        }
        else
        {
            storageRequestJson = request.AssembledFileName.ReadAllText();
        }

        return new Pelneto.CezihWsStorage.Request
        {
            Id                = request.Id,
            RacIzvOp          = (int)request.RacIzvOp,
            ServerRequestTs   = DateTimeHelper.PyIsoDateTime(request.RequestTs),
            UserId            = request.UserId,
            RequestJson       = storageRequestJson,
            RequestReceivedTs = DateTimeHelper.PyIsoDateTime(currDtm),
            RequestSentTs     = 0.ToString(CurrentCulture), // sent time still unknown, will be updated later (when response received from Cezih WS)
        };
    }

    public static Pelneto.CezihWsStorage.Response CreateStorageResponse(RacIzvResponse response)
    {
        var currDtm = DateTime.UtcNow;

        return new Pelneto.CezihWsStorage.Response
        {
            Id                = response.Id,
            RacIzvOp          = (int)response.RacIzvOp,
            UserId            = response.UserId,
            Result            = response.Result,
            ErrorCode         = response.ErrorCode,
            ErrorMessage      = response.ErrorMessage,
            ResponseReceivedTs= DateTimeHelper.PyIsoDateTime(currDtm),
            SentToOeTs        = 0.ToString(CurrentCulture),
        };
    }

    /// <summary>
    /// SifraUstanove and IzvjestajId are not part of the stored response, so the rebuilt
    /// RacIzvResponse leaves them null, along with its header and content acks.
    /// </summary>
    public static RacIzvResponse CreateRacIzvResponse(Pelneto.CezihWsStorage.Response response)
    {
        // An integer that matches no RacIzvOp member still casts without error, and RacIzvSender's
        // switch would skip such a value.
        var op = (RacIzvOp)response.RacIzvOp;

        return new RacIzvResponse
        {
            Id           = response.Id,
            RacIzvOp     = op,
            UserId       = response.UserId,
            ErrorCode    = response.ErrorCode,
            ErrorMessage = response.ErrorMessage,
            Result       = response.Result,
        };
    }
}
