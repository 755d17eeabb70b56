/*
 * Plain property-bag event types for file, message and RacIzv traffic. QuitRequest is published on
 * the message hub by RacIzvSender's worker thread. The data types each carry an Id, a UserId and a
 * TimeSpan Last. The two empty sealed classes carry no data, so the type of the published instance
 * is itself the whole signal.
 */
using System;
using static System.Globalization.CultureInfo;

namespace TaldaRio.Infrastructure;

public class SentFileToOe
{
    public string   Id       { get; set; }       // Oe file Id
    public string   FileName { get; set; }
    public TimeSpan Last     { get; set; }
    public string   UserId   { get; set; }
}

public class ReceivedFileFromOe
{
    public string   Id       { get; set; }       // file ID
    public string   FileName { get; set; }
    public TimeSpan Last     { get; set; }
    public string   UserId   { get; set; }
}

public class SentMessageToCezihWs
{
    public string   Id          { get; set; }
    public string   Op          { get; set; }
    public string   Params      { get; set; }   // Can be file, json
    public TimeSpan Last        { get; set; }
    public string   UserId      { get; set; }
    public string   ErrorCode   { get; set; }
}

/// <summary>
/// Has no members; RacIzvSender.Run publishes a new instance when its loop ends for any reason
/// other than cancellation.
/// </summary>
public sealed class QuitRequest
{}

public sealed class RacIzvReady
{}

/// <summary>
/// The operation is kept here as a raw string (RacIzvOp), unlike the response event below.
/// </summary>
public class ReceivedRacIzvFromOe
{
    public string   Id          { get; set; }   // Oe racIzv Id
    public string   RacIzvOp    { get; set; }
    public TimeSpan Last        { get; set; }
    public string   UserId      { get; set; }
}

public class SentRacIzvResponseToOe
{
    public string                       Id          { get; set; }   // app provided request Id
    /// <summary>
    /// Typed as the RacIzvOp enum, whereas ReceivedRacIzvFromOe keeps the operation as a string, so
    /// converting between the two events needs a parse or cast.
    /// </summary>
    public TaldaRio.RacIzv.RacIzvOp   RacIzvOp    { get; set; }
    public TimeSpan                     Last        { get; set; }
    public string                       UserId      { get; set; }
}
