/*
 * Holds the outcome of one RacIzv web-service call together with the request identifiers it
 * answers. Create copies Id, UserId, op, SifraUstanove and IzvjestajId from the request, and
 * Result and the error fields from the web-service result. Per-part content acks live in a private
 * dictionary keyed by part number. That dictionary exists only after ClearContentAcks has been
 * called, and SetContentAck relies on this.
 */
using System.Collections.Generic;
using FenmeNexWs;
using Pelneto.CezihWebServices;
using static System.Globalization.CultureInfo;

namespace TaldaRio.RacIzv;

public class RacIzvResponse
{
    public string              Id         { get; set; }
    public RacIzvOp            RacIzvOp   { get; set; }

    public string UserId         { get; set; }
    public string SifraUstanove  { get; set; }
    public string IzvjestajId    { get; set; }

    public string Result        { get; set; }
    public string ErrorMessage  { get; set; }
    public string ErrorCode     { get; set; }

    /// <summary>
    /// Stays null until ClearContentAcks runs, which is why GetContentAck checks for null.
    /// </summary>
    Dictionary<int, RacIzv2oeContentAck> _contentAcksReceived;
    /// <summary>
    /// Returns null both when no acks have been initialised and when the given part has no ack yet,
    /// so callers cannot tell the two cases apart.
    /// </summary>
    public RacIzv2oeContentAck GetContentAck(int part)
    {
        if (_contentAcksReceived == null)
            return null;
        _contentAcksReceived.TryGetValue(part, out var v);
        return v;
    }

    public void ClearContentAcks()
    {
        _contentAcksReceived = new Dictionary<int, RacIzv2oeContentAck>();
    }

    /// <summary>
    /// Overwrites any ack already stored for the same part. ClearContentAcks must have been called
    /// first, because otherwise the dictionary is null.
    /// </summary>
    public void SetContentAck(int part, RacIzv2oeContentAck ack)
    {
        _contentAcksReceived[part] = ack;
    }

    public RacIzv2oeHeaderAck HeaderAck     { get; set; }
    
    /// <summary>
    /// HeaderAck and the content acks are left unset; only identifiers and outcome fields are
    /// filled in.
    /// </summary>
    public static RacIzvResponse Create(RacIzvRequest request, ICezihWsResult result)
    {
        return new RacIzvResponse
        {
            Id              = request.Id,
            UserId          = request.UserId,
            RacIzvOp        = request.RacIzvOp,

            SifraUstanove   = request.SifraUstanove,
            IzvjestajId     = request.IzvjestajId,

            Result          = result.Result,
            ErrorCode       = result.ErrorCode,
            ErrorMessage    = result.ErrorMessage,
        };
    }
}
