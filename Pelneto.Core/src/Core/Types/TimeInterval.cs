/*
 * Converts between TimeSpan values and short human-typed strings such as "1d 2h 3m 4s". Parse and
 * TryParse follow the same steps: empty input gives zero, and standard TimeSpan syntax is tried
 * first. After that, day, hour and minute markers are peeled off the front in that order, and
 * whatever is left is read as seconds. Parse throws PelnetoCoreException on a bad number where
 * TryParse returns false, and ToHumanReadable writes the same form in lower case.
 */
using System;
using System.Globalization;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Parsiranje i ispis vremenskih intervala u obliku npr. 1d 2h 3m 4s.
   ///
   /// Ne podržava ISO 8601
   /// </summary>
   public static class TimeInterval
   {
      /// <summary>
      /// Oznaka za dan
      /// </summary>
      public const char OznakaDana = 'D';

      /// <summary>
      /// Oznaka za sat
      /// </summary>
      public const char OznakaSata = 'H';

      /// <summary>
      /// Oznaka za minutu
      /// </summary>
      public const char OznakaMinuta = 'M';

      /// <summary>
      /// Oznaka za sekundu
      /// </summary>
      public const char OznakaSekunde = 'S';

      /// <summary>
      /// Ne podrzava neke stvari iz ISO 8601
      /// </summary>
      public static TimeSpan Parse(string interval)
      {
         // Null, empty or whitespace input means zero, not an error.
         if (string.IsNullOrWhiteSpace(interval))
         {
            return new TimeSpan(0L);
         }

         // Standard syntax such as "01:30:00" is returned directly. A bare number such as "90" is
         // also accepted here as whole days, so it never reaches the seconds fallback below.
         if (TimeSpan.TryParse(interval, out var ret))
         {
            return ret;
         }

         // Upper-casing lets lower-case markers match the upper-case constants.
         var txt = interval.Trim().ToUpperInvariant();
         var dani = 0;
         var pos = txt.IndexOf(TimeInterval.OznakaDana);
         // pos > 0 requires a number before the marker. Trace for "1d 2h 30m": days read "1" and
         // leave " 2H 30M", hours read " 2", minutes read " 30", and the result is 1 day 2:30:00,
         // because int.TryParse allows the surrounding spaces.
         if (pos > 0)
         {
            // mora postojati broj dana
            if (!int.TryParse(txt.Substring(0, pos), out dani))
            {
               throw new PelnetoCoreException($"U izrazu {interval} ne mogu odrediti broj dana");
            }

            txt = txt.Substring(pos + 1);
         }

         var sati = 0;
         pos = txt.IndexOf(TimeInterval.OznakaSata);
         if (pos > 0)
         {
            if (!int.TryParse(txt.Substring(0, pos), out sati))
            {
               throw new PelnetoCoreException($"U izrazu {interval} ne mogu odrediti broj sati");
            }

            txt = txt.Substring(pos + 1);
         }

         var minute = 0;
         pos = txt.IndexOf(TimeInterval.OznakaMinuta);
         if (pos > 0)
         {
            if (!int.TryParse(txt.Substring(0, pos), out minute))
            {
               throw new PelnetoCoreException($"U izrazu {interval} ne mogu odrediti broj minuta");
            }

            txt = txt.Substring(pos + 1);
         }

         var sekunde = 0;
         if (txt.Length > 0)
         {
            // If an S marker is present, only the number before it is read and any text after it
            // is ignored.
            pos = txt.IndexOf(TimeInterval.OznakaSekunde);
            if (pos > 0)
            {
               // ili postoji oznaka za sekunde
               if (!int.TryParse(txt.Substring(0, pos), out sekunde))
               {
                  throw new PelnetoCoreException($"U izrazu {interval} ne mogu odrediti broj sekundi");
               }
            }
            else if (!int.TryParse(txt, out sekunde))
            {
               throw new PelnetoCoreException($"U izrazu {interval} ne mogu odrediti broj sekundi");
            }
         }

         // The TimeSpan constructor folds over-range parts together, so "90m" gives 1:30:00.
         return new TimeSpan(dani, sati, minute, sekunde);
      }

      public static bool TryParse(string interval, out TimeSpan result)
      {
         // result starts at zero, so the empty-input success below and every false return leave it
         // at zero.
         result = TimeSpan.Zero;
         if (string.IsNullOrWhiteSpace(interval))
         {
            // Unlike a failed parse, empty input counts as success.
            return true;
         }

         if (TimeSpan.TryParse(interval, out result))
         {
            return true;
         }

         var txt = interval.Trim().ToUpperInvariant();
         var dani = 0;
         var pos = txt.IndexOf(TimeInterval.OznakaDana);
         if (pos > 0)
         {
            // mora postojati broj dana
            if (!int.TryParse(txt.Substring(0, pos), out dani))
            {
               return false;
            }

            txt = txt.Substring(pos + 1);
         }

         var sati = 0;
         pos = txt.IndexOf(TimeInterval.OznakaSata);
         if (pos > 0)
         {
            if (!int.TryParse(txt.Substring(0, pos), out sati))
            {
               return false;
            }

            txt = txt.Substring(pos + 1);
         }

         var minute = 0;
         pos = txt.IndexOf(TimeInterval.OznakaMinuta);
         if (pos > 0)
         {
            if (!int.TryParse(txt.Substring(0, pos), out minute))
            {
               return false;
            }

            txt = txt.Substring(pos + 1);
         }

         var sekunde = 0;
         if (txt.Length > 0)
         {
            pos = txt.IndexOf(TimeInterval.OznakaSekunde);
            if (pos > 0)
            {
               // ili postoji oznaka za sekunde
               if (!int.TryParse(txt.Substring(0, pos), out sekunde))
               {
                  return false;
               }
            }
            else if (!int.TryParse(txt, out sekunde))
            {
               return false;
            }
         }

         // Built only after every present part parsed, matching Parse.
         result = new TimeSpan(dani, sati, minute, sekunde);
         return true;
      }

      /// <summary>
      /// Da bi ljudi mogli sami kucati intervale
      /// </summary>
      public static string ToHumanReadable(TimeSpan interval)
      {
         // At most four parts are possible: days, hours, minutes and seconds.
         var sb = new string[4];
         var n = 0;
         if (interval.Days != 0)
         {
            sb[n++] = interval.Days.ToString(CultureInfo.InvariantCulture) + TimeInterval.OznakaDana;
         }

         if (interval.Hours != 0)
         {
            sb[n++] = interval.Hours.ToString("#0", CultureInfo.InvariantCulture) + TimeInterval.OznakaSata;
         }

         if (interval.Minutes != 0)
         {
            sb[n++] = interval.Minutes.ToString("#0", CultureInfo.InvariantCulture) + TimeInterval.OznakaMinuta;
         }

         if (interval.Seconds != 0)
         {
            // Milliseconds are shown as a fraction of the seconds part, so 4 s 250 ms gives
            // "4.250s".
            if (interval.Milliseconds > 0)
            {
               sb[n++] = interval.Seconds.ToString("#0", CultureInfo.InvariantCulture) + '.'
                  + interval.Milliseconds.ToString("000", CultureInfo.InvariantCulture)
                  + TimeInterval.OznakaSekunde;
            }
            else
            {
               sb[n++] = interval.Seconds.ToString("#0", CultureInfo.InvariantCulture) + TimeInterval.OznakaSekunde;
            }
         }
         else if (interval.Milliseconds > 0)
         {
            // With no whole seconds, milliseconds alone give a form such as "0.250s".
            sb[n++] = "0." + interval.Milliseconds.ToString("000", CultureInfo.InvariantCulture)
               + TimeInterval.OznakaSekunde;
         }

         // A zero interval gives an empty string, which Parse reads back as zero.
         return string.Join(" ", sb, 0, n).ToLowerInvariant();
      }
   }
}
