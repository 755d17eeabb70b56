/*
 * Publishes the assembly title and version strings as public constants, with compiler warnings
 * disabled around the class and restored after it.
 */
namespace Pelneto.CezihContracts.Properties;

#pragma warning disable

public static class CytaviaContractsDll
{
    #region Constants

    public const string Title = "Pelneto.CezihContracts.net48";
    public const string Version = "25.03.01";
    public const string InformationalVersion = "25.03.01";
    public const string Semver = "25.03.01+Branch.main.Sha.c0715d2b6d8dff056f38187a9ba182e65bd93f14";

    #endregion
}

#pragma warning restore
