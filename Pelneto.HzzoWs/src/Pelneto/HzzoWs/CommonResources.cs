/*
 * Holds settings and the client certificate shared by the web service callers. The constructor
 * writes service URLs, timeout, logger and certificate into static properties, so each new
 * instance overwrites values that all code reading them sees. The certificate comes from an
 * explicit argument first, else a smart card, else the current user's personal store by subject
 * name. Disposing releases that static certificate and clears the static logger.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Pelneto.CezihSupport;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.Log;

namespace Pelneto.HzzoWs
{
    public class CommonResources : IDisposable
    {
        private readonly IAdvancedSecurityProvider _actualSmartCard;
        public static ILogger Logger { get; set; }
        public string CardId { get; private set; }
        public static X509Certificate2 MyX509Certificate2 { get; private set; }
        public static int HzzoWsTimeout { get; private set; }
        public static string HzzoOsigInfoServiceUrl { get; private set; }
        public static string HzzoInfoOthersServiceUrl { get; private set; }
        private bool _disposed;


        /// <summary>
        /// Only the logger and both URLs are null-checked; userId is used only when neither myCert
        /// nor smartCard is given.
        /// </summary>
        public CommonResources(ILogger logger, string hzzoOsigInfoServiceUrl, string hzzoInfoOthersServiceUrl,
            int hzzoWsTimeout, string userId, IAdvancedSecurityProvider smartCard = null, X509Certificate2 myCert = null)
        {
            Preconditions.CheckNotNull(logger, "logger");
            Preconditions.CheckNotNull(hzzoOsigInfoServiceUrl, "hzzoOsigInfoServiceUrl");
            Preconditions.CheckNotNull(hzzoInfoOthersServiceUrl, "hzzoInfoOthersServiceUrl");

            Logger = logger;

            HzzoOsigInfoServiceUrl = hzzoOsigInfoServiceUrl;
            HzzoInfoOthersServiceUrl = hzzoInfoOthersServiceUrl;
            HzzoWsTimeout = hzzoWsTimeout;
            if (myCert != null)
            {
                MyX509Certificate2 = myCert;
            }
            else if (smartCard != null)
            {
                _actualSmartCard = smartCard;
                // CardId and _actualSmartCard are set only on the smart card path and stay null
                // otherwise.
                CardId = _actualSmartCard.CardId;
                MyX509Certificate2 = _actualSmartCard.GetX509Certificate2();
            }
            else
            {
                MyX509Certificate2 = SetUserCertificate(userId);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private X509Certificate2 SetUserCertificate(string userId)
        {
            var myCert = new Certificate().GetFromStoreBySubjectName(userId, StoreName.My,
                StoreLocation.CurrentUser);

            // A failed store lookup surfaces as a plain Exception carrying the lookup's error
            // text.
            if (myCert.Failure)
            {
                throw new Exception(myCert.Error);
            }

            return myCert.Value;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing; because the certificate is static, disposing one
            // instance also clears it for other instances.
            if (_disposed) return;

            MyX509Certificate2.GuardedDispose();
            MyX509Certificate2 = null;
            Logger = null;
            _disposed = true;
        }
    }
}
