/*
 * Holds fixed user-facing message texts and the default tooltip for the GUI, along with the states
 * a notify icon can show.
 */
#nullable enable

namespace SyreLia.GUI
{
    internal static class GuiConvention
    {
        /// <summary>
        /// Only this message ends with a newline, so any text joined after it starts on a new line.
        /// </summary>
        public const string MsgCancelToExit = "Za izlaz iz programa izaberite Cancel\n";
        public const string MsgOkAfterVpnConnected = "Kad je program pokrenut i veza uspostavljena, pritisnite OK";
        public const string MsgRetryVpnConnected = "Kad je veza uspostavljena, pritisnite Retry";
        public const string MsgIgnoreVpnConnection = "Za nastavak rada bez Ceziha, pritisnite Ignore";
        public const string MsgAbortToExit = "Za izlaz iz programa izaberite Abort";
        public const string DefaultTooltip = "Pelneto Manager";
    }
    /// <summary>
    /// None is listed first, so an unset NotifyIconStatus, whose value is 0, reads as None.
    /// </summary>
    internal enum NotifyIconStatus
    {
        None,
        OK,
        Problem,
    }
}
