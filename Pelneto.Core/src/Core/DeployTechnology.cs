namespace Pelneto.Core
{
    /// <summary>
    /// net481 is 8 and net80 is 6 while net48 is 4, so the values do not follow release order and
    /// must not be compared as versions.
    /// </summary>
    public enum DeployTechnology
    {
        None = Unknown,
        Unknown = 0,
        net45,
        net461,
        net47,
        net48,
        net481 = 8,
        net80 = 6,

        // sinonim: DeployTechnologyDetector sve .NET Framework >= 4.5 buildove vraća kao net45
        // (deklariran iza net45 da Enum.ToString() i dalje vraća "net45", koji ide u -B parametar)
        DotNetFramework = net45,
    }
}
