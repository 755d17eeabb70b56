namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Unknown is the default value (0) of a new variable.
    /// </summary>
    public enum CezihVpn
    {
        // bez VPN provjere (GetVpnCheck "I" / CezihVpnIgnore daju Unknown); ispred Unknown da
        // Enum.ToString() i dalje vraća "Unknown"
        no = Unknown,
        Unknown = 0,
        CiscoVPN,
        AnyConnect
    }
}
