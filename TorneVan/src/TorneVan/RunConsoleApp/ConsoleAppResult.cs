namespace TorneVan.RunConsoleApp
{
    /// <summary>
    /// What a console program wrote while ConsoleApp.Run ran it.
    /// </summary>
    public class ConsoleAppResult
    {
        /// <summary>
        /// Standard output followed by standard error.
        /// </summary>
        public string Output { get; set; }
    }
}
