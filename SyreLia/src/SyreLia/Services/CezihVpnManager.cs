/*
 * Checks that a configured Cisco VPN connection to Cezih is available. It retries up to three
 * times and tries to start the VPN service and GUI when they are not running. Progress and
 * failures are logged, and outcomes are published on the message hub as CezihVpnOk,
 * CezihVpnProblem or CezihVpnNotStartedProblem so that other subscribers can react. The manager
 * also listens for CezihVpnIgnore, which switches the VPN type to no so that later checks succeed
 * at once. Dispose removes that subscription from the hub.
 */
using Pelneto.CezihSupport;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Threading;
using SyreLia.Infrastructure;
using Pelneto.Log;

namespace SyreLia.Services
{
    // CezihVpnManager sadrži logiku provjere poveznice prema Cezih servisima
    internal class CezihVpnManager : ICezihVpnManager
    {
        private bool _disposed;
        /// <summary>
        /// Volatile so that a change made by CezihVpnIgnoreMessage is seen by the next read in
        /// CheckCezihVpn, even across threads.
        /// </summary>
        private volatile CezihVpn _vpnType;
        private readonly ILogger _logger;
        private readonly CancellationToken _ct;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Keeps the tokens returned by Subscribe so that Dispose can unsubscribe each one.
        /// </summary>
        private readonly List<Guid> _subscriptions = new List<Guid>();

        public CezihVpnManager(CezihVpn vpnType, IMessageHub messageHub, ILogger logger, CancellationToken token)
        {
            _vpnType = vpnType;
            _messageHub = messageHub;
            _logger = logger;
            _ct = token;

            // After this subscription the hub holds a reference to this instance until Dispose is
            // called.
            _subscriptions.Add(_messageHub.Subscribe<CezihVpnIgnore>(CezihVpnIgnoreMessage));
        }

        void CezihVpnIgnoreMessage(CezihVpnIgnore m)
        {
            // Once this is set, every later CheckCezihVpn call returns true immediately without
            // touching the VPN.
            _vpnType = CezihVpn.no;
        }

        // metoda koja provjerava da na poslužitelju postoji VPN, da je servis pokrenut, program pokrenut i uspostavljena veza prema Cezihu
        public bool CheckCezihVpn()
        {
            // ako je domena odabrala da ne koristi VPN onda mu ni ne treba
            if (_vpnType == CezihVpn.no)
            {
                return true;
            }

            // The enum name serves as the display name in every log line and published message.
            string vpnName = _vpnType.ToString();

            // ako Cisco VPN program nije instaliran, nema se smisla dalje provoditi rad
            if (string.IsNullOrWhiteSpace(TorneVan.CiscoVPN.GetInstallPath(_vpnType)))
            {
                _logger.LogError($"Nije instaliran: {vpnName}");
                return false;
            }

            // Attempt counter: the loop body runs at most three times (3, 2, 1, then 0 ends it),
            // after which the method returns false.
            int i = 3;
            do
            {
                // Cancellation is checked at the start of each attempt, so a cancel during the 5
                // second wait takes effect on the next pass.
                if (_ct.IsCancellationRequested)
                {
                    _logger.LogError($"{vpnName} prekid rada");
                    return false;
                }

                // If a connection already exists, the check ends successfully without running the
                // service or GUI steps below.
                if (TorneVan.CiscoVPN.IsConnected(_vpnType))
                {
                    _logger.LogStatus($"{vpnName} OK");
                    SendCezihVpnOk();
                    return true;
                }

                if (!TorneVan.CiscoVPN.IsServiceRunning(_vpnType))
                {
                    if (TorneVan.CiscoVPN.StartService(_vpnType))
                    {
                        _logger.LogStatus($"{vpnName} pokrenut");
                    }
                    else
                    {
                        _logger.LogError($"Ne mogu pokrenuti servis: {vpnName}");
                        // Failing to start the service does not stop the loop, and the GUI step
                        // still runs in the same attempt.
                        SendCezihVpnNotStartedProblem(
                            $"Molim pokrenite {vpnName} servis\nNpr. iz Control Panela\nZa izlaz iz programa izaberite Cancel\nKad je servis pokrenut pritisnite OK",
                            vpnName);
                    }
                }

                if (!TorneVan.CiscoVPN.IsGuiRunning(_vpnType))
                {
                    if (!TorneVan.CiscoVPN.StartGui(_vpnType, null))
                    {
                        // zatraži da se pokrene Cisco GUI
                        SendCezihVpnNotStartedProblem(
                            $"Molim pokrenite {vpnName} GUI\nZa izlaz iz programa izaberite Cancel\n Kad je program pokrenut i veza uspostavljena, pritisnite OK",
                            vpnName);
                    }
                    // Gives a freshly started GUI time before the next attempt checks IsConnected.
                    Thread.Sleep(5000);
                }
                else
                {
                    _logger.LogStatus($"{vpnName} GUI radi, connection problem");
                    // When the GUI is up but not connected, no wait follows, so the next attempt
                    // starts right after publishing.
                    SendCezihVpnProblem("Molim uspostavite vezu prema Cezihu u " + vpnName + " GUI\r\nKad je veza uspostavljena, pritisnite Retry\r\nZa nastavak rada bez Ceziha, pritisnite Ignore\r\nZa izlaz iz programa izaberite Abort", vpnName);
                }

                i--;
            }
            while (i>0);

            // Reached after three attempts with no connection detected.
            return false;
        }

        private void SendCezihVpnProblem(string msg, string vpnName)
        {
            _messageHub.Publish(new CezihVpnProblem()
            {
                Msg = msg,
                VpnName = vpnName
            });
        }

        private void SendCezihVpnNotStartedProblem(string msg, string vpnName)
        {
            _messageHub.Publish(new CezihVpnNotStartedProblem()
            {
                Msg = msg,
                VpnName = vpnName
            });
        }

        private void SendCezihVpnOk()
        {
            _messageHub.Publish(new CezihVpnOk());
        }


        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the subscriptions have been removed.
            if (_disposed)
                return;

            if (disposing)
            {
                foreach (var subscription in _subscriptions)
                {
                    _messageHub.Unsubscribe(subscription);
                }
                // The flag is set only on the disposing path.
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
