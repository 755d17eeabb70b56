/*
 * Holds fixed user-facing prompt texts and the VPN_OK and VPN_DOWN status marker strings.
 */
namespace CezihClient
{
	internal static class GuiConvention
	{
		public const string MsgCancelToExit = "Za izlaz iz programa izaberite Cancel\n";
		public const string MsgOkAfterVpnConnected = "Kad je program pokrenut i veza uspostavljena, pritisnite OK";
		public const string VpnOkMessage = "VPN_OK";
		public const string VpnDownMessage = "VPN_DOWN";
	}
}
