namespace Pelneto.Core
{
    /// <summary>
    /// Program family; the lower-case names match the legion text constants.
    /// </summary>
    public enum Legion
    {
        unknown,
        cytavia,
        alaska,
        Pelneto
    }
}
