/*
 * Defines the message payloads exchanged with the signing station. A file to sign is announced by
 * SignRequestHeader and then sent as numbered SignRequestContent parts that share its Id. Header
 * and parts are each answered by an ack carrying ErrorCode and ErrorMessage. The signed file comes
 * back the same way, as SignedHeader and SignedContent, acknowledged by SignedHeaderAck and
 * SignedContentAck. Every value, including sizes, part numbers and timestamps, is a string, so
 * both ends must agree on the text format of each one.
 */
namespace SolteVex
{
    // Messages between the office software (Odoo) and SolteVex, JSON on RabbitMQ; the AMQP type is
    // the class name. All fields are strings, as in the sibling TaldaRio model.

    /// <summary>
    /// Announces a file to sign; its parts follow as SignRequestContent with the same Id.
    /// </summary>
    public class SignRequestHeader
    {
        /// <summary>
        /// The same Id appears in the header, every part and every ack, and it is the only link
        /// between them.
        /// </summary>
        public string Id { get; set; }                              //unique id of the file
        public string Name { get; set; }                            //file name in DataPath
        public string UserId { get; set; }
        public string CurrentTs { get; set; }
        /// <summary>
        /// Size and PartSize are text and must be parsed by whoever reassembles the file.
        /// </summary>
        public string Size { get; set; }                            //full file size
        public string PartSize { get; set; }
    }

    public class SignRequestContent
    {
        public string Id { get; set; }
        /// <summary>
        /// Parts are numbered from 1, and the acks echo this number back in their own Part.
        /// </summary>
        public string Part { get; set; }                            //part number from 1
        public string Data { get; set; }                            //base64 of the part
        /// <summary>
        /// The hash is taken over the decoded part bytes, not over the base64 text in Data. A
        /// receiver must therefore decode Data before comparing.
        /// </summary>
        public string Hash { get; set; }                            //sha256 (hex) of the part bytes
    }

    /// <summary>
    /// The ack echoes Id and UserId and adds the StationId of the side that answers. ErrorCode and
    /// ErrorMessage carry any failure.
    /// </summary>
    public class SignRequestHeaderAck
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class SignRequestContentAck
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Names the single part this ack answers, so every part is acknowledged separately.
        /// </summary>
        public string Part { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Announces the signed (.p7m) file sent back; its parts follow as SignedContent.
    /// </summary>
    public class SignedHeader
    {
        /// <summary>
        /// The signed file travels back with its own Name, Size and PartSize. These need not match
        /// the request's.
        /// </summary>
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// ProductVersion and RuntimeEnvironment tell the receiver which build sent the signed
        /// file.
        /// </summary>
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public string Size { get; set; }
        public string PartSize { get; set; }
    }

    public class SignedContent
    {
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string Part { get; set; }
        /// <summary>
        /// Data and Hash follow the same rule as in SignRequestContent: base64 part data, with the
        /// hash taken over the decoded bytes.
        /// </summary>
        public string Data { get; set; }
        public string Hash { get; set; }
    }

    public class SignedHeaderAck
    {
        /// <summary>
        /// Unlike the sign-request acks, the signed-file acks carry no StationId.
        /// </summary>
        public string CurrentTs { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class SignedContentAck
    {
        public string CurrentTs { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public string Part { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ActionRequest
    {
        /// <summary>
        /// ServerId and ServerTs identify the sender and the time of the request. Action holds one
        /// of the ActionDefinitions values as text.
        /// </summary>
        public string ServerId { get; set; }
        public string ServerTs { get; set; }
        public string Action { get; set; }                          //ActionDefinitions
        public string Data { get; set; }
        public string UserId { get; set; }
    }
}

namespace SolteVex.Infrastructure.RabbitMq
{
    // Control messages SolteVex sends (CommandLine has its own Error, so these stand apart).

    public class Login
    {
        /// <summary>
        /// All certificate details here, including validity bounds and thumbprint, travel as text.
        /// The receiver must parse the NotBefore and NotAfter strings to use them as dates.
        /// </summary>
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
        public string UserId { get; set; }
        public string FriendlyName { get; set; }
        public string Version { get; set; }
        public string Subject { get; set; }
        public string Issuer { get; set; }
        public string SerialNumber { get; set; }
        public string NotBefore { get; set; }
        public string NotAfter { get; set; }
        public string Thumbprint { get; set; }
        public string CytaviaProtoVer { get; set; }
    }

    public class Logout
    {
        /// <summary>
        /// Logout carries only the time, station and user.
        /// </summary>
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
    }

    public class Error
    {
        /// <summary>
        /// Besides the error itself, this Error carries ProductVersion and RuntimeEnvironment, so
        /// the report names the build that failed.
        /// </summary>
        public string CurrentTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
    }
}
