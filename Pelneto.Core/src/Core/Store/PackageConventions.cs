/*
 * Holds the name parts and file extensions for packages, and joins a "full" or "diff" prefix with
 * the extension carried by a PackageType into compound extensions such as "full.ap3" or
 * "diff.apf".
 */
namespace Pelneto.Core.Store
{
   public static class PackageConventions
   {
      public const string FullPackageName = "full";

      public const string DiffPackageName = "diff";

      public const string PackageAp3Extension = "ap3";

      public const string PackageApfExtension = "apf";

      public const string PackageNameDelimiter = ".";

      public static string MakeFullExtension(PackageType packageType)
      {
         return PackageConventions.FullPackageName + "." + packageType.FileExtension;
      }

      public static string MakeDiffExtension(PackageType packageType)
      {
         return PackageConventions.DiffPackageName + "." + packageType.FileExtension;
      }

      /// <summary>
      /// fullOrDiff is used exactly as given, with no check that it is one of the two names.
      /// </summary>
      public static string MakeExtension(string fullOrDiff, PackageType packageType)
      {
         return fullOrDiff + "." + packageType.FileExtension;
      }
   }
}
