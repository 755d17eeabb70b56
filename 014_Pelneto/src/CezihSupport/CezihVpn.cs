namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Unknown is the default value (0) of a new variable.
    /// </summary>
    public enum CezihVpn
    {
        Unknown,
        CiscoVPN,
        AnyConnect
    }
}
