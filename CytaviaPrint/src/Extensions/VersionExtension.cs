namespace CytaviaPrint.Extensions
{
   /// <summary>
   /// The program's version as the context and the IPC report it.
   /// </summary>
   public static class VersionExtension
   {
      public const string CurrentVersion = "25.02.01";
      public const string BranchAndSha = CurrentVersion + "+Branch.main";
   }
}
