using Pelneto.Core;

namespace CytaviaPrint
{
   /// <summary>
   /// The program's internal name (SyreLia starts it as CytaviaPrint.exe).
   /// </summary>
   internal static class Programs
   {
      public const string CytaviaPrint = CytaviaUpdateConvention.PrintProgramName;
   }
}
