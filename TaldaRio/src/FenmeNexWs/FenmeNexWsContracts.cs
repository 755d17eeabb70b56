namespace FenmeNexWs
{
    // The three FenmeNexWs contracts the first commit uses without holding them, with the fields
    // their senders and receivers read and write; every field is a string, as in CezihWsModel.cs.

    /// <summary>
    /// Announces a file the office software sends in parts (OdooRequestContent); FileFilters is a
    /// comma-separated list of filters (e.g. pkcs7) run before the upload.
    /// </summary>
    public class OdooRequestHeader
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }
        public string PartSize { get; set; }
        public string FileFilters { get; set; }
    }

    /// <summary>
    /// A control request from the server, e.g. Login to have the Login sent again.
    /// </summary>
    public class ActionRequest
    {
        public string Id { get; set; }
        public string CurrentTs { get; set; }
        public string ServerId { get; set; }
        public string UserId { get; set; }
        public string Action { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// The station's presence on the bus with the user's certificate data and protocol version.
    /// </summary>
    public class Login
    {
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
}
