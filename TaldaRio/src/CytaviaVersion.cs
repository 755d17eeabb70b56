/*
 * Keeps the program's version strings as compile-time constants and turns off analyzer rule CA1303
 * for the whole module; ThisProgram copies these constants.
 */
using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Globalization", "CA1303:Metode koji nisu u konstantnoj poruci importa ne se prosljeÄ‘uju u parametar",
    Justification = "<NeprevedeneporukeIzkoda>", Scope = "module")]

internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.580707a3afca3350159af04dbd3e739cf39450ad";
}
