using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;

namespace Pelneto.CezihWebServices
{
    /// <summary>
    /// What every CEZIH web service client shares: the answer folder, the service URL, the client
    /// certificate, the timeout and transfer speed, and the file-name convention.
    /// </summary>
    public abstract class WsClientBase
    {
        protected string AnswerFolder { get; }
        protected ILogger Logger { get; }
        protected Uri WsUrl { get; }
        protected X509Certificate SmartCardCertificate { get; }
        protected string CertIssuer { get; }
        protected string CertSubject { get; }
        protected int CezihWsTimeout { get; }
        protected int MinInternetTransferSpeed { get; }
        protected ICezihWsClientConvention MyCezihWsClientConvention { get; }

        protected WsClientBase(string answerFolder, ILogger logger, Uri wsUri, int timeout,
            X509Certificate certificate, string certIssuer, string certSubject,
            ICezihWsClientConvention convention, int internetTransferSpeed)
        {
            AnswerFolder = answerFolder;
            Logger = logger;
            WsUrl = wsUri;
            CezihWsTimeout = timeout;
            SmartCardCertificate = certificate;
            CertIssuer = certIssuer;
            CertSubject = certSubject;
            MyCezihWsClientConvention = convention ?? new CezihWsClientConvention();
            MinInternetTransferSpeed = internetTransferSpeed;
        }

        /// <summary>The answer files of today go to AnswerFolder/yyyyMMdd, made when missing.</summary>
        protected string PrepareDataFolder()
        {
            var folder = Path.Combine(AnswerFolder, DateTimeHelper.IsoDateUtcNow("yyyyMMdd"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
