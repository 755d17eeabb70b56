using System;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Unix time defines 1970-01-01 00:00:00 UTC as time zero, and measures how many seconds or milliseconds have passed since then.
   /// </summary>
   public static class UnixTimeStamp
   {
      private static readonly DateTime s_unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

      /// <summary>
      /// The result is truncated toward zero, not rounded.
      /// </summary>
      public static long GetCurrentUnixTimestampMillis()
      {
         return (long)(DateTime.UtcNow - UnixTimeStamp.s_unixEpoch).TotalMilliseconds;
      }

      public static DateTime DateTimeFromUnixTimestampMillis(long millis)
      {
         // The result is always of kind Utc.
         return UnixTimeStamp.s_unixEpoch.AddMilliseconds(millis);
      }

      public static long GetCurrentUnixTimestampSeconds()
      {
         return (long)(DateTime.UtcNow - UnixTimeStamp.s_unixEpoch).TotalSeconds;
      }

      public static DateTime DateTimeFromUnixTimestampSeconds(long seconds)
      {
         return UnixTimeStamp.s_unixEpoch.AddSeconds(seconds);
      }
   }
}
