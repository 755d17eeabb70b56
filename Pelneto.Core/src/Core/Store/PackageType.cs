using Pelneto.Util;

namespace Pelneto.Core.Store
{
   /// <summary>
   /// Namjerno klase umjesto enum-a da bi mogle odmah da se koriste
   /// </summary>
   public class PackageAp3 : PackageType
   {
      public PackageAp3() : base(PackageConventions.PackageAp3Extension, PackageTypeEnum.PackageAp3)
      {
      }
   }

   /// <summary>
   /// Namjerno klase umjesto enum-a da bi mogle odmah da se koriste
   /// </summary>
   public class PackageApf : PackageType
   {
      public PackageApf() : base(PackageConventions.PackageApfExtension, PackageTypeEnum.PackageApf)
      {
      }
   }

   /// <summary>
   /// The type's extension is stored without a leading dot; the dot is added by PackageConventions.
   /// </summary>
   public class PackageType
   {
      public PackageTypeEnum PackageTypeEnum { get; }

      public string FileExtension { get; }

      public PackageType(string fileExtension, PackageTypeEnum packageType)
      {
         FileExtension = fileExtension;
         PackageTypeEnum = packageType;
      }
   }
}
