/*
 * Declares a boolean CEZIH VPN check alongside events that signal a VPN problem or an OK state.
 */
using System;
using Pelneto.Core;

namespace CezihClient.Infrastructure;
public interface ICezihConnection
{
    event EventHandler<GenericCancelEventArgs> CezihVpnProblem;
    event EventHandler<EventArgs> CezihVpnOk;
    bool CheckCezihVpn();
}
