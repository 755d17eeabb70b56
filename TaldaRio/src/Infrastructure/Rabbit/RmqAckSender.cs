/*
 * Builds acknowledgement messages for file transfers and RacIzv transfers and publishes them over
 * RabbitMQ through IRmqWrapper. There are four methods, one for each header or content ack type.
 * Each stamps the current UTC time as a Python-style ISO string and the station id from the
 * conventions. Each then sends to the same to-server exchange, routing key, expiration timeout and
 * durability setting, all taken from IRmqConventions. A failed send is logged as an error and the
 * Result is returned unchanged, so retrying is left to the caller.
 */
using FenmeNexWs;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;

namespace TaldaRio.Infrastructure.Rabbit;

public class RmqAckSender : IRmqAckSender
{
    /// <summary>
    /// Supplies the station id and every exchange, routing, expiry and durability setting, so
    /// changing the destination of all four acks happens in one place.
    /// </summary>
    private readonly IRmqConventions    _rmqConventions;
    /// <summary>
    /// Does the actual publish; its Result is passed straight back to the callers of this class.
    /// </summary>
    private readonly IRmqWrapper        _rmqWrapper;
    private readonly ILogger            _logger;

    public RmqAckSender(IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, ILogger logger)
    {
        _rmqConventions = rmqConventions;
        _rmqWrapper     = rmqWrapper;
        _logger         = logger;
    }

    /// <summary>
    /// Acknowledges a file header. errorCode and errorMessage default to empty strings, so a caller
    /// that passes neither sends an ack whose error fields are empty.
    /// </summary>
    public Result SendFileHeaderAck(string userId, string fileID, string errorCode = "", string errorMessage = "")
    {
        OdooFileHeaderAck ack = new OdooFileHeaderAck
        {
            CurrentTs       = DateTimeHelper.PyIsoDateTimeUtcNow(),
            StationId       = _rmqConventions.StationId,
            UserId          = userId,
            Id              = fileID,
            ErrorCode       = errorCode,
            ErrorMessage    = errorMessage,
        };

        // Logged before the send, so a hang or exception inside SendMessage still leaves a trace
        // of which ack was attempted.
        _logger.LogDebug($"Prije slanja OdooFileHeaderAck Id={ack.Id} ErrorCode={ack.ErrorCode}");
            
        var rezultat    = _rmqWrapper.SendMessage(
            ack, 
            _rmqConventions.ToServerMessageExchangeName, 
            _rmqConventions.ToServerMessageRoutingKey, 
            _rmqConventions.ToServerMessageExpirationTimeout,
            exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable);

        // A failure is only logged here; there is no retry, and the same Result object goes back
        // to the caller.
        if (rezultat.Failure)
        {
            _logger.LogError($"OdooFileHeaderAck Id={ack.Id} error={rezultat.Error}");
        }

        return rezultat;
    }

    /// <summary>
    /// Acknowledges one part of a file. partNo is a string and is copied unchanged into Part, so
    /// the caller decides its format (for example "3").
    /// </summary>
    public Result SendFileContentAck(string userId, string fileID, string partNo, string errCode = "", string errMsg="")
    {
        OdooFileContentAck ack = new OdooFileContentAck
        {
            CurrentTs       = DateTimeHelper.PyIsoDateTimeUtcNow(),
            StationId       = _rmqConventions.StationId,
            UserId          = userId,
            Id              = fileID,
            Part            = partNo,
            ErrorCode       = errCode,
            ErrorMessage    = errMsg
        };

        _logger.LogDebug($"Prije slanja OdooFileContentAck Id={ack.Id} partNo={ack.Part} ErrorCode={ack.ErrorCode}");

        var rezultat = _rmqWrapper.SendMessage(
            ack,
            _rmqConventions.ToServerMessageExchangeName,
            _rmqConventions.ToServerMessageRoutingKey,
            _rmqConventions.ToServerMessageExpirationTimeout,
            exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable);

        if (rezultat.Failure)
        {
            _logger.LogError($"OdooFileContentAck Id={ack.Id} partNo={ack.Part} error={rezultat.Error}");
        }

        return rezultat;
    }

    /// <summary>
    /// Same flow as SendFileHeaderAck, but the operation name is also carried in RacIzvOp so the
    /// receiver can tell which RacIzv operation the ack belongs to.
    /// </summary>
    public Result SendRacIzvHeaderAck(string userId, string id, string racIzvOp, string errorCode = "", string errorMessage = "")
    {
        var ack = new Oe2RacIzvHeaderAck
        {
            CurrentTs    = DateTimeHelper.PyIsoDateTimeUtcNow(),
            StationId    = _rmqConventions.StationId,
            UserId       = userId,
            Id           = id, 
            RacIzvOp     = racIzvOp,
            ErrorCode    = errorCode,
            ErrorMessage = errorMessage,
        };

        // racIzvOp is placed in both log lines so failures can be told apart per operation.
        _logger.LogDebug($"Prije slanja Oe2RacIzvHeaderAck {racIzvOp} Id={ack.Id} ErrorCode={ack.ErrorCode}");

        var rezultat = _rmqWrapper.SendMessage(
            ack,
            _rmqConventions.ToServerMessageExchangeName,
            _rmqConventions.ToServerMessageRoutingKey,
            _rmqConventions.ToServerMessageExpirationTimeout,
            exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable);

        if (rezultat.Failure)
        {
            _logger.LogError($"Oe2RacIzvHeaderAck {racIzvOp} Id={ack.Id} error={rezultat.Error}");
        }

        return rezultat;
    }

    /// <summary>
    /// Acknowledges one part of a RacIzv transfer. It combines the operation name of the header ack
    /// with the part number of the file content ack.
    /// </summary>
    public Result SendRacIzvContentAck(string userId, string id, string racIzvOp, string partNo, string errorCode = "", string errorMessage = "")
    {
        var ack = new Oe2RacIzvContentAck
        {
            CurrentTs    = DateTimeHelper.PyIsoDateTimeUtcNow(),
            StationId    = _rmqConventions.StationId,
            UserId       = userId,
            Id           = id,
            RacIzvOp     = racIzvOp,
            Part         = partNo,
            ErrorCode    = errorCode,
            ErrorMessage = errorMessage
        };

        _logger.LogDebug($"Prije slanja Oe2RacIzvContentAck {racIzvOp} Id={ack.Id} partNo={ack.Part} ErrorCode={ack.ErrorCode}");

        var rezultat = _rmqWrapper.SendMessage(
            ack,
            _rmqConventions.ToServerMessageExchangeName,
            _rmqConventions.ToServerMessageRoutingKey,
            _rmqConventions.ToServerMessageExpirationTimeout,
            exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable);

        if (rezultat.Failure)
        {
            _logger.LogError($"Oe2RacIzvContentAck {racIzvOp} Id={ack.Id} partNo={ack.Part} error={rezultat.Error}");
        }

        return rezultat;
    }
}
