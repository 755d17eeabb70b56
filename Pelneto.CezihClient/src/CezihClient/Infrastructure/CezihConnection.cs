/*
 * Checks that the configured VPN to the Cezih network is installed and connected, and asks the
 * user for help when it is not. CheckCezihVpn makes up to three passes, starting the service and
 * GUI where needed and raising CezihVpnProblem. A subscriber that sets Cancel makes it return
 * false at once. With CezihVpn.Unknown, no check is made and the result is true.
 * AddressChangedCallback re-checks the connection and raises CezihVpnOk or CezihVpnProblem.
 */
using System;
using Pelneto.Core;
using Pelneto.CezihSupport;
using Pelneto.Log;
using TorneVan;

namespace CezihClient.Infrastructure
{

    public class CezihConnection : ICezihConnection
    {
        public event EventHandler<GenericCancelEventArgs> CezihVpnProblem;
        public event EventHandler<EventArgs> CezihVpnOk;

        private readonly CezihVpn _vpnType;
        private readonly ILogger _logger;

        /// <summary>
        /// Returns true when there is no subscriber or no subscriber sets Cancel, so with no
        /// handler attached the passes continue without waiting for the user.
        /// </summary>
        private bool SendCezihVpnProblem(string msg, string vpnName)
        {
            var ev = CezihVpnProblem;
            if (ev != null)
            {
                var ea = new GenericCancelEventArgs(msg);
                ev(this, ea);
                if (ea.Cancel)
                {
                    _logger.LogError(vpnName + " VPN problem: korisnik je odustao od pokretanja servisa !!");
                    return false;
                }
            }
            return true;
        }

        private void SendCezihVpnOk()
        {
            CezihVpnOk?.Invoke(this, new EventArgs());
        }

        public CezihConnection(ILogger logger, CezihVpn vpnType)
        {
            _logger = logger;
            _vpnType = vpnType;
        }

        public bool CheckCezihVpn()
        {
            if (_vpnType == CezihVpn.Unknown)
            {
                return true;
            }

            var vpnName = _vpnType.ToString();
            var path = CiscoVPN.GetInstallPath(_vpnType);

            if (string.IsNullOrWhiteSpace(path))
            {
                _logger.LogError("Nije instaliran: " + vpnName);
                return false;
            }

            // The connection is tested only at the start of each pass, so a connection made during
            // the third pass still ends in false.
            int i = 3;
            while(i > 0)
            {
                if (CiscoVPN.IsConnected(_vpnType))
                {
                    _logger.LogStatus(vpnName + " OK");
                    return true;
                }
                if (!CiscoVPN.IsServiceRunning(_vpnType))
                {
                    if (CiscoVPN.StartService(_vpnType)) //starta se service
                        _logger.LogStatus(vpnName + " pokrenut");
                    else
                    {
                        _logger.LogError("Ne mogu pokrenuti servis: " + vpnName);
                        if(!SendCezihVpnProblem("Molim pokrenite " + vpnName+ " servis\nNpr. iz Control Panela\nZa izlaz iz programa izaberite Cancel\nKad je servis pokrenut pritisnite OK", vpnName))
                        {
                            return false;
                        }
                    }
                }

                if (!CiscoVPN.IsGuiRunning(_vpnType))
                {
                    if (!CiscoVPN.StartGui(_vpnType, null))
                        if (!SendCezihVpnProblem("Molim pokrenite " + vpnName + " GUI\nZa izlaz iz programa izaberite Cancel\nKad je program pokrenut i veza uspostavljena, pritisnite OK", vpnName))
                        {
                            return false;
                        }
                    // Runs whether or not the GUI started, blocking the calling thread for 5
                    // seconds before the next connection check.
                    System.Threading.Thread.Sleep(5000);
                }
                else
                {
                    // The GUI is already running but not connected, so each remaining pass asks
                    // the user to connect.
                    _logger.LogStatus(vpnName + " GUI radi, connection problem");
                    if (!SendCezihVpnProblem("Molim uspostavite vezu prema Cezihu u " + vpnName + " GUI\nZa izlaz iz programa izaberite Cancel\nKad je program pokrenut i veza uspostavljena, pritisnite OK", vpnName))
                    {
                        return false;
                    }
                }

                i--;
            }

            return false;
        }

        /// <summary>
        /// Here the result of SendCezihVpnProblem is discarded, so a Cancel from a subscriber has
        /// no effect.
        /// </summary>
        private void AddressChangedCallback(object sender, System.EventArgs e)
        {
            if (CiscoVPN.IsConnected(_vpnType))
            {
                _logger.LogDebug("AddressChangedCallback: " + _vpnType.ToString() + " VPN je spojen !");
                SendCezihVpnOk();
            }
            else
            {
                _logger.LogError("AddressChangedCallback: " + _vpnType.ToString() + " VPN nije spojen !");
                SendCezihVpnProblem("CiscoVPN nije spojen !\nMolim uspostavite vezu prema Cezihu u CiscoVPN GUI\nZa izlaz iz programa izaberite Cancel\nKad je program pokrenut i veza uspostavljena, pritisnite OK", _vpnType.ToString());
            }
        }

    }
}
