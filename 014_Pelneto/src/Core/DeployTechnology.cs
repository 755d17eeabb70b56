namespace Pelneto.Core
{
    /// <summary>
    /// net481 is 8 and net80 is 6 while net48 is 4, so the values do not follow release order and
    /// must not be compared as versions.
    /// </summary>
    public enum DeployTechnology
    {
        Unknown,
        net45,
        net461,
        net47,
        net48,
        net481 = 8,
        net80 = 6,
    }
}
