using System;
using Pelneto.Util;

namespace FenmeNexWs
{
    /// <summary>
    /// Inbound command to the station; every field is a string, so Params and any numbers or
    /// timestamps are parsed by whoever handles Op.
    /// </summary>
    public class CezihWsRequest
    {
        public string Id { get; set; }                              //unique id
        public string CurrentTs { get; set; }                       //IsoDateTimeUtcNow
        public string Op { get; set; }
        public string Params { get; set; }
        public string UserId { get; set; }                          //station his odoo identitiy
    }

    /// <summary>
    /// Reply to a CezihWsRequest; Id and Op let the receiver match it to the request it answers,
    /// and ErrorCode/ErrorMessage carry failure instead of Result.
    /// </summary>
    public class CezihWsResponse
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Op { get; set; }
        public string Params { get; set; }
        public string Result { get; set; }

        /// <summary>
        /// Every response gets a UTC timestamp in ISO form ending in "Z", so callers never have to
        /// set CurrentTs themselves.
        /// </summary>
        public CezihWsResponse()
        {
            // The timestamp is stamped when the object is built, not when it is sent, so a
            // response built early and sent later carries its construction time; a deserializer
            // that sets CurrentTs overwrites this value.
            CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow("Z");
        }
    }

    /// <summary>
    /// One chunk of a file sent from the station; Id ties the chunk to its CezihWsFileHeader and
    /// Part gives its position for reassembly.
    /// </summary>
    public class CezihWsFileContent
    {
        public string CurrentTs { get; set; }                       //CurrentTs odoo side
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string Id { get; set; }                              //unique id per station part 
        public string Part { get; set; }                            //part number
        public string Data { get; set; }                            //compressed and base64 encoded data
        /// <summary>
        /// Per the field comments, the hash is over the original data, so the receiver must decode
        /// and decompress Data before comparing.
        /// </summary>
        public string Hash { get; set; }                            //sha1 hash of original data
    }

    /// <summary>
    /// Announces a chunked file before its parts; Size and PartSize are strings, so the part count
    /// must be parsed out, e.g. Size 250000 with PartSize 100000 gives three parts, the last one
    /// 50000 long.
    /// </summary>
    public class CezihWsFileHeader
    {
        public string CurrentTs { get; set; }                       //CurrentTs odoo side
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string ProductVersion { get; set; }                  //Cezih Station ProductVersion
        public string RuntimeEnvironment { get; set; }              //Environment.OSVersion
        public string Name { get; set; }                            //small id related data type file
        /// <summary>
        /// Every CezihWsFileContent and acknowledgement for this file repeats this Id.
        /// </summary>
        public string Id { get; set; }                              //unique id for any part of this file
        public string Size { get; set; }                            //full file size
        public string PartSize { get; set; }                        //part size for calulation
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Acknowledges one chunk by Id and Part; a filled ErrorCode marks that chunk as failed.
    /// </summary>
    public class ResponseContentAck
    {
        public string CurrentTs { get; set; }                       //CurrentTs station side
        public string UserId { get; set; }                          //station Cezih WS Username
        public string Id { get; set; }                              //unique id per station part 
        public string Part { get; set; }                            //part number
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Acknowledges a file header by Id alone, before any parts are exchanged.
    /// </summary>
    public class ResponseHeaderAck
    {
        public string CurrentTs { get; set; }                       //CurrentTs station side
        public string UserId { get; set; }                          //station Cezih WS Username
        public string Id { get; set; }                              //unique id per station part 
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Same shape as ResponseContentAck plus StationId, so the receiver can tell which station
    /// acknowledged the chunk.
    /// </summary>
    public class OdooFileContentAck
    {
        public string CurrentTs { get; set; }                       //CurrentTs station side
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string Id { get; set; }                              //unique id per station part 
        public string Part { get; set; }                            //part number
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class OdooFileHeaderAck
    {
        public string CurrentTs { get; set; }                       //CurrentTs station side
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string Id { get; set; }                              //unique id per station part 
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Chunk body without station or timestamp fields; the surrounding exchange supplies those.
    /// </summary>
    public class OdooRequestContent
    {
        public string Id { get; set; }                              //unique id per station part 
        public string Part { get; set; }                            //part number
        public string Data { get; set; }                            //compressed and base64 encoded data
        public string Hash { get; set; }                            //sha1 hash of original data
    }

    /// <summary>
    /// Reports a finished action; ActionId and Result are opaque strings whose meaning depends on
    /// the action, as the field comments show for document search.
    /// </summary>
    public class ActionResponse
    {
        public string CurrentTs { get; set; }                       //CurrentTs Action Completed Time
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string ProductVersion { get; set; }                  //Cezih Station ProductVersion
        public string RuntimeEnvironment { get; set; }              //Environment.OSVersion
        public string ActionId { get; set; }                        //Action specific in action request - BatchId if search document
        public string Result { get; set; }                          //Action Result - DocId if search document
    }

    /// <summary>
    /// Error notice; ErrorCode and ErrorMessage are kept as strings even where they hold HTTP
    /// values.
    /// </summary>
    public class Error
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }                       //CurrentTs Action Completed Time
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
        public string ErrorCode { get; set; }                       //Error Code - HTTP
        public string ErrorMessage { get; set; }                    //HTTP Message
        public string ProductVersion { get; set; }                  //Cezih Station ProductVersion
        public string RuntimeEnvironment { get; set; }              //Environment.OSVersion
    }

    public class Logout
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
    }

    public class Ready
    {
        public string CurrentTs { get; set; }                       //NU ISO UTC Now
        public string StationId { get; set; }                       //station id
        public string UserId { get; set; }                          //station Cezih WS Username
    }

    /// <summary>
    /// Chunk of an invoice or report exchange in one direction, matched to its Oe2RacIzvHeader by
    /// Id and ordered by Part.
    /// </summary>
    public class Oe2RacIzvContent
    {
        public string Id { get; set; }
        public string Part { get; set; }
        public string Data { get; set; }
        public string Hash { get; set; }
    }
    /// <summary>
    /// Chunk acknowledgement that echoes RacIzvOp, so the sender can match it to the right
    /// operation as well as to the Id and Part.
    /// </summary>
    public class Oe2RacIzvContentAck
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string RacIzvOp { get; set; }
        public string Part { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Header for that exchange; RacIzvOp names the operation, and Data with Hash can carry a
    /// payload in the header itself.
    /// </summary>
    public class Oe2RacIzvHeader
    {
        public string CurrentTs { get; set; }
        public string Id { get; set; }
        public string RacIzvOp { get; set; }
        public string Size { get; set; }
        public string PartSize { get; set; }
        public string UserId { get; set; }
        public string Data { get; set; }
        public string Hash { get; set; }

    }
    public class Oe2RacIzvHeaderAck
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string RacIzvOp { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Chunk in the opposite direction; unlike Oe2RacIzvContent it carries station, user and
    /// timestamp on every part.
    /// </summary>
    public class RacIzv2oeContent
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Part { get; set; }
        public string Data { get; set; }
        public string Hash { get; set; }
    }
    public class RacIzv2oeContentAck
    {
        public string CurrentTs { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string Part { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Header for the reverse exchange; it can itself report an error through
    /// ErrorCode/ErrorMessage.
    /// </summary>
    public class RacIzv2oeHeader
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string RacIzvOp { get; set; }
        public string Size { get; set; }
        public string PartSize { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Data { get; set; }
        public string Hash { get; set; }

    }
    /// <summary>
    /// Acknowledgement for RacIzv2oeHeader; it has no StationId, unlike the acknowledgements for
    /// the other direction.
    /// </summary>
    public class RacIzv2oeHeaderAck
    {
        public string CurrentTs { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string RacIzvOp { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }


}
