using System;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Period koji je odvojen od točno određenog dana, odnosno čisto na bazi vremena
   /// u vremenskoj zoni u kojoj je null.
   /// </summary>
   public interface ITimePeriod
   {
      /// <summary>
      /// uključujući
      /// </summary>
      DateTimeOffset Start { get; }

      /// <summary>
      /// uključujući
      /// </summary>
      DateTimeOffset End { get; }

      /// <summary>
      /// Da li je {t} dateTime u navedenom intervalu?
      /// Ne uzma u obzir datum nego samo vrijeme
      /// </summary>
      bool Contains(DateTimeOffset t);

      /// <summary>
      /// -1 ako je time manji od Start,
      ///  0 ako je time u intervalu [Start..End]
      ///  1 ako je time veći od End,
      /// </summary>
      int Compare(DateTimeOffset t);

      /// <summary>
      /// Returns true only when Start and End were both set.
      /// </summary>
      bool TryParse(string period);
   }
}
